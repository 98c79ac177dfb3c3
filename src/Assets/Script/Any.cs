global using jarvis;
using UnityEngine;

namespace jarvis
{
	// Shared helpers of the game: child lookup, user options, layers, splines.
	public static class Any
	{
		public enum OptName
		{
			Music = 0,
			Sound,
			Vibration,
			Alarm,
			LowBattery,
			BattleBoost,
			HighQuality,
			UnlookSecretStr,
			ChatAlarmHide,
			QuickSell,
		}

		public enum OPT
		{
			VIBRATION		= (int)OptName.Vibration,
			BATTLE_BOOST	= (int)OptName.BattleBoost,
		}

		public enum OPTION
		{
			bUNLOOK_SECRETSTR	= (int)OptName.ChatAlarmHide,
		}

		// Sprite names of the costs, in the order of JClass.EMoneyType.
		public enum CostSprite
		{
			Gold = 0,
			Cubic,
			AdvCompass,
			BossCompass,
			DimCompass,
			UnitCoupon,
			ItemCoupon,
			FriendPoint,
			FamePoint,
			RedStone,
			BlueStone,
			GreenStone,
			WhiteStone,
			BlackStone,
			RandomBox,
			Cash,
		}

		// A user option, kept in PlayerPrefs.
		public class Option
		{
			public OptName	name;
			public bool		on;

			public Option(OptName name, bool on)
			{
				this.name = name;
				this.on = PlayerPrefs.GetInt("Option" + name, on ? 1 : 0) != 0;
			}

			public void SetState(bool on)
			{
				this.on = on;
				PlayerPrefs.SetInt("Option" + name, on ? 1 : 0);
			}
		}

		public static Option[] options =
		{
			new Option(OptName.Music, true),
			new Option(OptName.Sound, true),
			new Option(OptName.Vibration, true),
			new Option(OptName.Alarm, true),
			new Option(OptName.LowBattery, false),
			new Option(OptName.BattleBoost, false),
			new Option(OptName.HighQuality, true),
			new Option(OptName.UnlookSecretStr, false),
			new Option(OptName.ChatAlarmHide, false),
			new Option(OptName.QuickSell, false),
		};

		public static float timeCheckVersion	= 600f;		// seconds between version checks
		public static float timeWaitNetACK		= 15f;		// seconds to wait for an answer of the server

		// Component T of the child named name (a path may be given) of tr.
		public static T GetChild<T>(this Transform tr, string name) where T : Component
		{
			Transform child = tr.Find(name);
			return child != null ? child.GetComponent<T>() : null;
		}

		public static bool IsHighShadow()
		{
			return options[(int)OptName.HighQuality].on;
		}

		public static void SetLayerChild(Transform tr, int layer)
		{
			tr.gameObject.layer = layer;
			for (int i = 0; i < tr.childCount; ++i)
				SetLayerChild(tr.GetChild(i), layer);
		}

		// Same as SetLayerChild, leaving the bones under "core" as they are.
		public static void SetLayerChildExcludeCore(Transform tr, int layer)
		{
			if (tr.name == "core")
				return;
			tr.gameObject.layer = layer;
			for (int i = 0; i < tr.childCount; ++i)
				SetLayerChildExcludeCore(tr.GetChild(i), layer);
		}

		public static void DestroyChilds(Transform tr)
		{
			for (int i = tr.childCount - 1; i >= 0; --i)
				Object.Destroy(tr.GetChild(i).gameObject);
		}

		// Catmull-Rom spline through p1 (t = 0) and p2 (t = 1).
		public static void CatmullRom(out Vector3 result, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float t2 = t * t;
			float t3 = t2 * t;
			result = 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}

		// Catmull-Rom spline whose second point is the origin.
		public static void CatmullRomSecZero(out Vector3 result, Vector3 p0, Vector3 p2, Vector3 p3, float t)
		{
			CatmullRom(out result, p0, Vector3.zero, p2, p3, t);
		}
	}
}
