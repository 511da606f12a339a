// Stands in for MonoMod's runtime detours and the MMHOOK hook events (library); the detour is handed on to
// Harmony.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using HarmonyLib;

namespace MonoMod.RuntimeDetour
{
	public class Hook
	{
		static readonly Dictionary<MethodBase, Hook> hooks = [];
		// Set while a hook's orig calls the method, so that its own body runs once.
		[ThreadStatic] static bool runOrig;
		readonly MethodBase from;
		readonly Delegate to, orig;

		public Hook(MethodBase from, Delegate to)
		{
			this.from = from;
			this.to = to;
			// orig takes the delegate type of to's first parameter and calls Orig with its arguments.
			Type origType = to.Method.GetParameters()[0].ParameterType;
			ParameterExpression[] parameters = [.. origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType))];
			var args = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
			orig = Expression.Lambda(origType, Expression.Call(Expression.Constant(this), nameof(Orig), null, args), parameters).Compile();
			hooks[from] = this;
			new Harmony("stubs").Patch(from, new HarmonyMethod(typeof(Hook), nameof(Prefix)));
		}

		void Orig(object[] args)
		{
			runOrig = true;
			if (from.IsStatic) from.Invoke(null, args);
			else from.Invoke(args[0], args[1..]);
		}

		static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
		{
			if (runOrig)
			{
				runOrig = false;
				return true;
			}
			Hook hook = hooks[__originalMethod];
			hook.to.DynamicInvoke([hook.orig, .. __originalMethod.IsStatic ? __args : [__instance, .. __args]]);
			return false;
		}
	}
}

namespace On.RoR2
{
	public static class BodyCatalog
	{
		public delegate void orig_SetBodyPrefabs(UnityEngine.GameObject[] newBodyPrefabs);
		public delegate void hook_SetBodyPrefabs(orig_SetBodyPrefabs orig, UnityEngine.GameObject[] newBodyPrefabs);

		public static event hook_SetBodyPrefabs SetBodyPrefabs
		{
			add => new MonoMod.RuntimeDetour.Hook(typeof(global::RoR2.BodyCatalog).GetMethod(nameof(SetBodyPrefabs)), value);
			remove { }
		}
	}
}

namespace IL.RoR2.CameraModes
{
	public class Unused { }
}
