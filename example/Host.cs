// Plays the host's part: BepInEx loads the plugin, the game fills its body catalog and spawns a tank.
using System.Linq;
using R2API;
using RoR2;
using RoR2.Skills;
using TankOperator;
using TanksMod.Modules.Components.BasicTank;
using UnityEngine;
using static System.Console;

public static class Host
{
	/// <summary>
	/// Built by Load on first use of Host, so the plugin wakes once per process; Spawn then finds
	/// this same prefab again in the catalog by its name.
	/// </summary>
	public static readonly GameObject tank = Load();

	static GameObject Load()
	{
		var tank = new GameObject("BasicTankBody");
		tank.AddComponent<CharacterBody>();
		SkillLocator skills = tank.AddComponent<SkillLocator>();
		skills.primary = Skill(tank, "TANK_CANNON", "TANK_MINIGUN", "TANK_MORTAR");
		skills.special = Skill(tank, "TANK_BARRAGE", "TANK_SMOKE");
		tank.AddComponent<TankController>();
		tank.AddComponent<MeshRuntime>();
		// The stub's AddComponent sends no Awake, so it is sent by hand, and before
		// SetBodyPrefabs, so that whatever the plugin sets up in Awake is in place when the
		// catalog is filled.
		new GameObject("TankOperator").AddComponent<TankOperatorPlugin>().gameObject.SendMessage("Awake");
		BodyCatalog.SetBodyPrefabs([tank, .. ContentAddition.bodies]);
		return tank;
	}

	static GenericSkill Skill(GameObject body, params string[] tokens)
	{
		GenericSkill skill = body.AddComponent<GenericSkill>();
		// One variant per token, each a SkillDef holding only its name token; token order fixes
		// the index Spawn picks, so TANK_SMOKE is special 1.
		skill.skillFamily = new SkillFamily { variants = tokens.Select(t => new SkillFamily.Variant { skillDef = new SkillDef { skillNameToken = t } }).ToArray() };
		return skill;
	}

	public static GameObject Spawn(int primary, int special, int smallGunId, int specialId)
	{
		GameObject body = Object.Instantiate(BodyCatalog.FindBodyPrefab(tank.name), null);
		SkillLocator skills = body.GetComponent<SkillLocator>();
		// An index past the family's variants throws IndexOutOfRangeException; the tests expect
		// primary to run 0 to 3 and special 0 to 2 once the plugin has loaded.
		skills.primary.baseSkill = skills.primary.skillFamily.variants[primary].skillDef;
		skills.special.baseSkill = skills.special.skillFamily.variants[special].skillDef;
		MeshRuntime mesh = body.GetComponent<MeshRuntime>();
		mesh.currentSmallGunId = smallGunId;
		mesh.currentSpecialId = specialId;
		// Instantiate sends no messages here, so Start and then one FixedUpdate are sent by hand,
		// in Unity's order.
		body.SendMessage("Start");
		body.SendMessage("FixedUpdate");
		return body;
	}

	static void Main(string[] args)
	{
		// Expects four integers, in Spawn's order: primary, special, small gun id, special id;
		// fewer than four throws, and a non-integer throws FormatException.
		int[] n = args.Select(int.Parse).ToArray();
		GameObject body = Spawn(n[0], n[1], n[2], n[3]), crosshair = body.GetComponent<CharacterBody>()._defaultCrosshairPrefab;
		SkillLocator skills = body.GetComponent<SkillLocator>();
		TankCrosshair rings = body.GetComponent<TankController>().crosshair;
		WriteLine($"skills: {skills.primary.baseSkill.skillNameToken}, {skills.special.baseSkill.skillNameToken}");
		WriteLine("crosshair: " + (crosshair ? crosshair.name : "the tank's own"));
		WriteLine("drone masters: " + string.Join(", ", Enumerable.Range(0, 4).Select(i => "TankDrone" + i).Where(d => body.transform.Find(d)).DefaultIfEmpty("none")));
		WriteLine("drone UI: " + (body.GetComponent<DroneTechSurvivorUIController>() ? "kept" : "removed"));
		WriteLine($"rings: pitch {rings.pitchRing.GetComponent<RectTransform>().anchoredPosition}, roll {rings.rollRing.GetComponent<RectTransform>().anchoredPosition}");
		WriteLine("model: " + body.GetComponent<MeshRuntime>().shown);
	}
}
