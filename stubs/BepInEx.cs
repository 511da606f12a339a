// Stands in for the BepInEx mod loader (host): the plugin attributes, the plugin base class and its log.
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
	public class BepInPlugin(string GUID, string Name, string Version) : Attribute
	{
		public string Name = Name;
	}

	public class BepInDependency(string DependencyGUID, BepInDependency.DependencyFlags Flags) : Attribute
	{
		public enum DependencyFlags { HardDependency = 1 }
	}

	public class BaseUnityPlugin : MonoBehaviour
	{
		/// <summary>
		/// Makes a new log source on every access, while BepInEx creates one per plugin when the
		/// plugin is constructed.
		/// </summary>
		protected ManualLogSource Logger => new(GetType().GetCustomAttribute<BepInPlugin>().Name);
	}
}

namespace BepInEx.Logging
{
	public class ManualLogSource(string sourceName)
	{
		void Log(string level, object data) => Console.WriteLine($"[{level}:{sourceName}] {data}");
		public void LogDebug(object data) => Log("Debug", data);
		public void LogError(object data) => Log("Error", data);
		public void LogFatal(object data) => Log("Fatal", data);
		public void LogInfo(object data) => Log("Info", data);
		public void LogMessage(object data) => Log("Message", data);
		public void LogWarning(object data) => Log("Warning", data);
	}
}

namespace BepInEx.Configuration
{
	public class Unused { }
}

namespace BepInEx.Bootstrap
{
	public class Unused { }
}
