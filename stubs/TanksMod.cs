// Stands in for TanksMod (the tank mod this plugin depends on): the tank's crosshair and its model parts.
using UnityEngine;

namespace TanksMod.Modules.Components.BasicTank
{
	public class TankController : MonoBehaviour
	{
		public TankCrosshair crosshair;

		// The mod builds the crosshair when the tank spawns.
		void Start()
		{
			crosshair = new GameObject("TankCrosshair").AddComponent<TankCrosshair>();
			crosshair.pitchRing = Ring("PitchRing", -100);
			crosshair.rollRing = Ring("RollRing", -40);
		}

		static GameObject Ring(string name, float x)
		{
			var ring = new GameObject(name);
			ring.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, 0);
			return ring;
		}
	}

	public class TankCrosshair : MonoBehaviour
	{
		public GameObject pitchRing, rollRing;
	}

	public class MeshRuntime : MonoBehaviour
	{
		public int currentSmallGunId, currentSpecialId;
		public string shown;

		void Start() => SetModel();

		void SetModel() => shown = $"small gun {currentSmallGunId}, special {currentSpecialId}";
	}
}
