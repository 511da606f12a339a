// Stands in for the game, Risk of Rain 2 (host): the components, catalogs and skills that the plugin touches.
using System.Linq;
using RoR2.Skills;
using UnityEngine;

namespace RoR2
{
	public class CharacterBody : MonoBehaviour
	{
		public string baseNameToken;
		public Texture portraitIcon;
		public GameObject _defaultCrosshairPrefab;
		public SkillLocator skillLocator => GetComponent<SkillLocator>();
	}

	public class CharacterDeathBehavior : MonoBehaviour
	{
		public EntityStates.SerializableEntityStateType deathState;
	}

	public class CharacterMaster : MonoBehaviour
	{
		public GameObject bodyPrefab;
		public bool destroyOnBodyDeath = true, preventGameOver = true;
	}

	public class MatchOwnerDontDestroyOnLoad : MonoBehaviour { }

	public class SetDontDestroyOnLoad : MonoBehaviour { }

	public class DroneTechController : MonoBehaviour { }

	public class DroneRepairMaster : MonoBehaviour
	{
		public GameObject brokenBodyPrefab;
	}

	public static class BodyCatalog
	{
		static GameObject[] bodyPrefabs = [];

		/// <summary>
		/// Only stores the array, while the game's catalog also builds its name and index lookups
		/// from it.
		/// </summary>
		public static void SetBodyPrefabs(GameObject[] newBodyPrefabs) => bodyPrefabs = newBodyPrefabs;

		public static GameObject FindBodyPrefab(string bodyName) => bodyPrefabs.FirstOrDefault(b => b.name == bodyName);
	}

	public class SkillLocator : MonoBehaviour
	{
		public GenericSkill primary, special;
	}

	public class GenericSkill : MonoBehaviour
	{
		public SkillFamily skillFamily;
		public SkillDef baseSkill;
	}

	public static class ViewablesCatalog
	{
		public class Node(string name, bool shouldShowUnviewed, Node parent)
		{
			public string name = name;
		}
	}

	public class DroneTechSurvivorUIController : MonoBehaviour
	{
		public float iconSpacing;
	}

	public class DroneTechRepairQueue : MonoBehaviour
	{
		public float healRate;

		public CharacterMaster EnsureDroneMasterExistsAndHasBody(GameObject masterPrefab, string key, EnsureDroneMasterSkillDef.InstanceData data)
		{
			if (!gameObject.transform.Find(key)) Object.Instantiate(masterPrefab, gameObject.transform).name = key;
			return gameObject.transform.Find(key).GetComponent<CharacterMaster>();
		}
	}

	public class Console { }

	public class DroneDisplayThread { }
}

namespace RoR2.Skills
{
	/// <summary>
	/// A plain class made with new here, whereas the game's SkillDef is a ScriptableObject.
	/// </summary>
	public class SkillDef
	{
		public string skillNameToken;
	}

	public class DroneTechDroneSkillDef : SkillDef { }

	public class EnsureDroneMasterSkillDef : SkillDef
	{
		public class InstanceData
		{
			public DroneTechRepairQueue repairQueue;
			public CharacterMaster repairMaster;
		}
	}

	public class SkillFamily
	{
		public Variant[] variants;

		public struct Variant
		{
			public SkillDef skillDef;
			public ViewablesCatalog.Node viewableNode;
		}
	}
}

namespace EntityStates
{
	public struct SerializableEntityStateType
	{
		public string typeName;
	}
}

namespace EntityStates.DroneTech
{
	public class Unused { }
}

namespace RoR2.UI
{
	public class Unused { }
}

namespace HG
{
	public class Unused { }
}

namespace Assets.Scripts.HudCreator
{
	public class Unused { }
}

namespace Assets.RoR2.Scripts.Platform
{
	public class Unused { }
}

namespace Epic.OnlineServices.Platform
{
	public class Unused { }
}
