/*
 * Checks the plugin's effects through Host and the stubs. Every test shares one tank prefab and
 * one body catalog, loaded once, and each Host.Spawn call makes a fresh body from them for a given
 * loadout. The tests cover the scrap drone master, the skills added to the tank, what each loadout
 * spawns, where the crosshair rings sit, and how model ids map.
 */
using System.Linq;
using R2API;
using RoR2;
using TanksMod.Modules.Components.BasicTank;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

// The plugin loads once per process, as in the game.
public class Jobs
{
	/// <summary>
	/// Reading the field runs Host's static initializer, so the plugin has loaded before any test,
	/// whatever order they run in.
	/// </summary>
	static Jobs() => _ = Host.tank;

	static RectTransform Ring(GameObject body, bool roll = false)
	{
		TankCrosshair crosshair = body.GetComponent<TankController>().crosshair;
		return (roll ? crosshair.rollRing : crosshair.pitchRing).GetComponent<RectTransform>();
	}

	[Fact]
	public void LoadBuildsScrapApartFromTheJunkDrone()
	{
		GameObject scrap = ContentAddition.masters.Single(), repair = scrap.GetComponent<DroneRepairMaster>().brokenBodyPrefab;
		CharacterMaster master = scrap.GetComponent<CharacterMaster>();
		Assert.Equal(("SCRAPBody", "SCRAPRepair", "SCRAP", false), (master.bodyPrefab.name, repair.name, repair.GetComponent<CharacterBody>().baseNameToken, master.destroyOnBodyDeath || master.preventGameOver));
		Assert.True(repair.transform.Find("ModelBase").Find("mdlJunkDroneBroken"));
		Assert.Equal("Drone.DeathState", master.bodyPrefab.GetComponent<CharacterDeathBehavior>().deathState.typeName);
		// Addressables returns the same cached object for a key, so the scrap master must be a
		// copy: the junk drone master itself stays without a DroneRepairMaster.
		Assert.Null(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC3/Drones/JunkDroneMaster.prefab").WaitForCompletion().GetComponent<DroneRepairMaster>());
	}

	[Fact]
	public void CatalogHookGivesTheTankDroneTech()
	{
		SkillLocator skills = Host.tank.GetComponent<SkillLocator>();
		// Index 3 is a fourth primary after the three that Load builds, just as special index 2 is
		// a third after its two.
		var pistol = skills.primary.skillFamily.variants[3];
		Assert.Equal(("DRONETECH_PRIMARY_NANOPISTOL_NAME", pistol.skillDef.skillNameToken), (pistol.skillDef.skillNameToken, pistol.viewableNode.name));
		Assert.Equal("DRONETECH_SPECIAL_COMMAND_NAME", skills.special.skillFamily.variants[2].skillDef.skillNameToken);
		Assert.Equal(0.05f, Host.tank.GetComponent<DroneTechRepairQueue>().healRate);
		Assert.Equal(24, Host.tank.GetComponent<DroneTechSurvivorUIController>().iconSpacing);
	}

	[Fact]
	public void SpawnFollowsTheLoadout()
	{
		// Loadout 3, 2 is nanopistol with command; loadout 0, 1 is cannon with smoke, which keeps
		// the tank's own crosshair and has neither drones nor the drone UI.
		GameObject body = Host.Spawn(3, 2, 0, 0);
		Assert.Equal("DroneTechCrosshair", body.GetComponent<CharacterBody>()._defaultCrosshairPrefab.name);
		Assert.All(Enumerable.Range(0, 4), i => Assert.True(body.transform.Find("TankDrone" + i).GetComponent<CharacterMaster>()));
		Assert.Equal("SCRAPBody", body.transform.Find("TankDrone3").GetComponent<CharacterMaster>().bodyPrefab.name);
		Assert.True(body.GetComponent<DroneTechSurvivorUIController>());
		body = Host.Spawn(0, 1, 0, 0);
		Assert.Null(body.GetComponent<CharacterBody>()._defaultCrosshairPrefab);
		Assert.False(body.transform.Find("TankDrone0") || body.GetComponent<DroneTechSurvivorUIController>());
	}

	[Fact]
	public void RingsMoveOnceForCommand()
	{
		GameObject body = Host.Spawn(0, 2, 0, 0);
		Assert.Equal((new Vector2(-150, 0), new Vector2(-60, 0)), (Ring(body).anchoredPosition, Ring(body, true).anchoredPosition));
		// Spawn already sent one FixedUpdate; zeroing the pitch ring and sending another shows the
		// rings are placed once, not on every tick.
		Ring(body).anchoredPosition = default;
		body.SendMessage("FixedUpdate");
		Assert.Equal(default, Ring(body).anchoredPosition);
		Assert.Equal(new Vector2(-100, 0), Ring(Host.Spawn(0, 1, 0, 0)).anchoredPosition);
	}

	[Fact]
	public void SetModelHookReplacesIdSeven()
	{
		// Id 7 becomes 5 as a small gun and 2 as a special, while 6 and 3 pass through unchanged.
		Assert.Equal("small gun 5, special 2", Host.Spawn(0, 0, 7, 7).GetComponent<MeshRuntime>().shown);
		Assert.Equal("small gun 6, special 3", Host.Spawn(0, 0, 6, 3).GetComponent<MeshRuntime>().shown);
	}
}
