/*
 * Plugin that gives the TanksMod tank the drone tech's nano pistol and Command skills. Awake
 * builds a SCRAP drone from the junk drone and broken gunner prefabs and registers it. It then
 * fills TankOperatorController's drone array and hooks two methods. When the body catalog loads,
 * the hook appends the two skill variants to the tank and adds the drone tech components. It also
 * stores the skill defs and crosshair that the controller compares against. A detour on
 * MeshRuntime.SetModel remaps two model ids before each call.
 */
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using BepInEx.Configuration;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using MonoMod.RuntimeDetour;
using EntityStates.DroneTech;
using EntityStates;
using static R2API.RecalculateStatsAPI;
using IL.RoR2.CameraModes;
using System.Security.Principal;
using RoR2.UI;
using static RoR2.Console;
using HG;
using UnityEngine.Networking;
using RoR2.Skills;
using TanksMod.Modules.Components.BasicTank;
using static RoR2.DroneDisplayThread;
using BepInEx.Bootstrap;
using Assets.Scripts.HudCreator;
using Assets.RoR2.Scripts.Platform;

namespace TankOperator
{
	/// <summary>
	/// Hard dependency: the plugin loads only when the TanksMod plugin is present, and it loads
	/// after it.
	/// </summary>
	[BepInDependency("com.cheesewithholes.TanksMod", BepInDependency.DependencyFlags.HardDependency)]
	[BepInPlugin("com.Jaltazo.TankOperator", "TankOperator", "1.0.0")]
	public class TankOperatorPlugin : BaseUnityPlugin
	{
		/// <summary>
		/// Holds the SetModel detour in a static field for as long as the plugin class is loaded.
		/// </summary>
		public static Hook setModelHook;
		public static Hook hudHook;
		/// <summary>
		/// Both skill defs are filled by BodyCatalog_SetBodyPrefabs and compared by reference in
		/// TankOperatorController.Start, so they stay null until the body catalog loads.
		/// </summary>
		public static SkillDef commandSkillDef;
		public static SkillDef nanoPistolSkillDef;
		/// <summary>
		/// Set in the same catalog hook; the controller uses it as the tank's default crosshair
		/// when the nano pistol is the primary.
		/// </summary>
		public static GameObject operatorCrosshair;

		public void Awake()
		{
			Log.Init(Logger);

			// Each load blocks until the asset is ready, so every prefab can be used on the
			// following lines.
			GameObject gunner = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/DTGunnerDroneMaster.prefab").WaitForCompletion();
			GameObject healer = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/DTHeallingDroneMaster.prefab").WaitForCompletion();
			GameObject hauler = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/DTHaulerDroneMaster.prefab").WaitForCompletion();
			GameObject junkBody = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/JunkDroneBody.prefab").WaitForCompletion();
			GameObject gunnerBody = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/DTGunnerDroneBody.prefab").WaitForCompletion();
			GameObject junkMaster = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/JunkDroneMaster.prefab").WaitForCompletion();
			GameObject brokenGunner = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/DTGunnerDroneBrokenBody.prefab").WaitForCompletion();
			GameObject brokenJunk = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/JunkDroneBroken.prefab").WaitForCompletion();
			
			// The clones give the SCRAP drone its own master, body and broken body, and the junk
			// and gunner prefabs they copy stay unchanged.
			GameObject scrap = PrefabAPI.InstantiateClone(junkMaster, "SCRAP");
			GameObject scrapBody = PrefabAPI.InstantiateClone(junkBody, "SCRAPBody");
			GameObject scrapRepair = PrefabAPI.InstantiateClone(brokenGunner, "SCRAPRepair");

			string name = "SCRAP";
			CharacterBody repairBody = scrapRepair.GetComponent<CharacterBody>();
			repairBody.baseNameToken = name;
			repairBody.portraitIcon = Addressables.LoadAssetAsync<Texture>("RoR2/DLC3/Drones/texJunkDroneIcon.png").WaitForCompletion();

			CharacterBody body = scrapBody.GetComponent<CharacterBody>();
			body.baseNameToken = name;

			// The broken gunner's model is replaced with the broken junk model, while the rest of
			// the broken gunner's components are kept.
			Object.Destroy(scrapRepair.transform.Find("ModelBase").gameObject);
			Object.Instantiate(brokenJunk.transform.Find("ModelBase").gameObject, scrapRepair.transform);

			// The SCRAP body dies with the gunner drone's death state rather than the junk
			// drone's.
			scrapBody.GetComponent<CharacterDeathBehavior>().deathState = gunnerBody.GetComponent<CharacterDeathBehavior>().deathState;

			// The cloned master still points at the junk body until it is repointed here to the
			// SCRAP body.
			scrap.GetComponent<CharacterMaster>().bodyPrefab = scrapBody;
			scrap.AddComponent<MatchOwnerDontDestroyOnLoad>();
			scrap.AddComponent<SetDontDestroyOnLoad>();
			// Gives the master the broken body prefab; with destroyOnBodyDeath false below, the
			// master outlives its body.
			DroneRepairMaster drm = scrap.AddComponent<DroneRepairMaster>();
			drm.brokenBodyPrefab = scrapRepair;
			CharacterMaster cm = scrap.GetComponent<CharacterMaster>();
			cm.destroyOnBodyDeath = false;
			cm.preventGameOver = false;

			// Registers all three clones as content, so the game's catalogs include them.
			ContentAddition.AddBody(scrapRepair);
			ContentAddition.AddBody(scrapBody);
			ContentAddition.AddMaster(scrap);

			// This order fixes the indices used in the controller's drone names: gunner 0, healer
			// 1, hauler 2, SCRAP 3.
			TankOperatorController.drones = [gunner, healer, hauler, scrap];

			// Public and non-public instance flags let the lookup find SetModel whatever its
			// access level.
			MethodInfo setModel = typeof(MeshRuntime).GetMethod("SetModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
			setModelHook = new Hook(setModel, SetModelHook);

			// The skill and component changes wait for this hook, because BasicTankBody can only
			// be found once the catalog holds the body prefabs.
			On.RoR2.BodyCatalog.SetBodyPrefabs += BodyCatalog_SetBodyPrefabs;
        }
		private void BodyCatalog_SetBodyPrefabs(On.RoR2.BodyCatalog.orig_SetBodyPrefabs orig, GameObject[] newBodyPrefabs)
		{
			// The original runs first, so FindBodyPrefab can see the newly set prefabs.
			orig.Invoke(newBodyPrefabs);

			GameObject body = BodyCatalog.FindBodyPrefab("BasicTankBody");


			SkillLocator skillLocator = body.GetComponent<SkillLocator>();
			SkillFamily primary = skillLocator.primary.skillFamily;
			nanoPistolSkillDef = Addressables.LoadAssetAsync<SkillDef>("RoR2/DLC3/Drone Tech/FireNanoPistol.asset").WaitForCompletion();
			// Growing the array by one and writing the last slot appends the variant. For example,
			// a family of 3 becomes 4, with the pistol at index 3.
			System.Array.Resize(ref primary.variants, primary.variants.Length + 1);
			primary.variants[primary.variants.Length - 1] = new SkillFamily.Variant
			{
				skillDef = nanoPistolSkillDef,
				viewableNode = new ViewablesCatalog.Node(nanoPistolSkillDef.skillNameToken, false, null)
			};
			SkillFamily special = skillLocator.special.skillFamily;
			commandSkillDef = Addressables.LoadAssetAsync<DroneTechDroneSkillDef>("RoR2/DLC3/Drone Tech/Command.asset").WaitForCompletion();
			System.Array.Resize(ref special.variants, special.variants.Length + 1);
			special.variants[special.variants.Length - 1] = new SkillFamily.Variant
			{
				skillDef = commandSkillDef,
				viewableNode = new ViewablesCatalog.Node(commandSkillDef.skillNameToken, false, null)
			};

			// Components are added to the catalog prefab, so every tank spawned afterwards carries
			// them.
			body.AddComponent<TankOperatorController>();
			body.AddComponent<DroneTechController>();
			DroneTechRepairQueue dtrq = body.AddComponent<DroneTechRepairQueue>();
			dtrq.healRate = 0.05f;
			GameObject bodyPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drone Tech/DroneTechBody.prefab").WaitForCompletion();
			DroneTechSurvivorUIController dtsuic = body.AddComponent<DroneTechSurvivorUIController>();
			// The component is added empty; a JSON round trip copies the drone tech body's
			// serialized UI settings onto it.
			JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(bodyPrefab.GetComponent<DroneTechSurvivorUIController>()), dtsuic);
			operatorCrosshair = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drone Tech/DroneTechCrosshair.prefab").WaitForCompletion();
		}
		private static void SetModelHook(System.Action<MeshRuntime> orig, MeshRuntime self)
		{
			// Before the original runs, a small gun id of 7 becomes 5 and a special id of 7
			// becomes 2; all other ids pass through unchanged.
			if (self.currentSmallGunId == 7) self.currentSmallGunId = 5;
			if (self.currentSpecialId == 7) self.currentSpecialId = 2;
			orig.Invoke(self);
		}
	}
}
