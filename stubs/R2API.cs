// Stands in for R2API (library): prefab cloning and the content that a plugin adds to the game.
using System.Collections.Generic;
using UnityEngine;

namespace R2API
{
	public static class PrefabAPI
	{
		public static GameObject InstantiateClone(GameObject g, string nameToSet)
		{
			GameObject clone = Object.Instantiate(g, null);
			clone.name = nameToSet;
			return clone;
		}
	}

	// The host reads these lists when it fills the game's catalogs.
	public static class ContentAddition
	{
		public static readonly List<GameObject> bodies = [], masters = [];

		public static void AddBody(GameObject bodyPrefab) => bodies.Add(bodyPrefab);

		public static void AddMaster(GameObject masterPrefab) => masters.Add(masterPrefab);
	}

	public static class RecalculateStatsAPI { }
}
