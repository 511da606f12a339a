/*
 * Fits a tank body to the drone tech loadout when it starts. If the primary is the nano pistol,
 * the crosshair is swapped. If the special is the Command skill, the body's repair queue ensures
 * one drone master per prefab in the static drones array; otherwise the drone tech UI controller
 * is removed. The drones array must be filled before Start runs. FixedUpdate then shifts the tank
 * crosshair's pitch and roll rings once.
 */
using BepInEx.Configuration;
using Epic.OnlineServices.Platform;
using EntityStates;
using EntityStates.DroneTech;
using HG;
using RoR2;
using RoR2.Skills;
using TanksMod.Modules.Components.BasicTank;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static RoR2.DroneDisplayThread;
using static RoR2.Skills.EnsureDroneMasterSkillDef;


namespace TankOperator
{
    class TankOperatorController : MonoBehaviour
    {
        /// <summary>
        /// Set after the rings move, so the offset is applied only on the first tick the crosshair
        /// exists.
        /// </summary>
        private bool done = false;
        /// <summary>
        /// True only when the special is the Command skill; FixedUpdate shifts the rings only when
        /// this is set.
        /// </summary>
        private bool command = false;
		public static GameObject[] drones;

		private void Start()
		{

			CharacterBody body = GetComponent<CharacterBody>();
			if (body.skillLocator.primary.baseSkill == TankOperatorPlugin.nanoPistolSkillDef)
			{
				body._defaultCrosshairPrefab = TankOperatorPlugin.operatorCrosshair;
			}
			if (body.skillLocator.special.baseSkill != TankOperatorPlugin.commandSkillDef)
            {
				Destroy(GetComponent<DroneTechSurvivorUIController>());
				return;
			}
			else command = true;
			
			DroneTechRepairQueue queue = GetComponent<DroneTechRepairQueue>();
			for (var i = 0; i < drones.Length; i++)
			{
				InstanceData instance = new() { repairQueue = queue };
				// The name comes from the array index, e.g. index 3 gives "TankDrone3".
				instance.repairMaster = queue.EnsureDroneMasterExistsAndHasBody(drones[i], "TankDrone" + i, instance);
			}
		}
		private void FixedUpdate()
        {
			TankController controller = GetComponent<TankController>();
			if (controller.crosshair && !done && command)
			{
				controller.crosshair.pitchRing.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, 0);
				controller.crosshair.rollRing.GetComponent<RectTransform>().anchoredPosition = new Vector2(-60, 0);
				done = true;
			}
		}
    }
}
