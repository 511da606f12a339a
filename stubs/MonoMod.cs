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
		// Per hooked method: runs the hook with an orig that calls the method's own body.
		static readonly Dictionary<MethodBase, Action<object, object[]>> hooks = [];
		[ThreadStatic] static bool runOrig;

		public Hook(MethodBase from, Delegate to)
		{
			Action<object[]> call = values =>
			{
				runOrig = true;
				from.Invoke(from.IsStatic ? null : values[0], from.IsStatic ? values : values[1..]);
			};
			Type origType = to.Method.GetParameters()[0].ParameterType;
			ParameterExpression[] parameters = [.. origType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType))];
			var args = Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object))));
			Delegate orig = Expression.Lambda(origType, Expression.Invoke(Expression.Constant(call), args), parameters).Compile();
			// A second hook on the same method replaces the first here, while MonoMod chains them.
			hooks[from] = (instance, values) => to.DynamicInvoke([orig, .. from.IsStatic ? values : [instance, .. values]]);
			new Harmony("stubs").Patch(from, new HarmonyMethod(typeof(Hook), nameof(Prefix)));
		}

		static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args)
		{
			if (runOrig)
			{
				runOrig = false;
				return true;
			}
			hooks[__originalMethod](__instance, __args);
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
			// Removing a handler does nothing here; in MMHOOK it undoes the hook.
			remove { }
		}
	}
}

namespace IL.RoR2.CameraModes
{
	public class Unused { }
}
