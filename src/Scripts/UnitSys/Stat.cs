using UnityEngine;

/// <summary>
/// Tables and enums of unit attributes, classes, buffs and targeting.
/// Attribute tables are indexed by JDict.EUnitAttr (red, blue, green, white, black),
/// class tables by JDict.EUnitClass, buff tables by the buff type of JDictEffective.m_nType.
/// </summary>
public static class Stat
{
	/// <summary>
	/// Red to Black are 0 to 4 and index every per-attribute table below. Max is their length (5).
	/// None (-1) must be checked before indexing.
	/// </summary>
	public enum UnitAttr : int
	{
		None = -1,
		Red = 0,
		Blue,
		Green,
		White,
		Black,
		Max
	}

	// index of UnitBattle.buffVal
	public enum Type : int
	{
		/// <summary>
		/// These values are buff-type indices, so each must match its place in BuffDesc and
		/// IsBuffRate. 0 to 4 and 12 and 13 have no name here.
		/// </summary>
		CriticalHitChance		= 5,
		CriticalHitPower		= 6,
		UpSkillCharge			= 7,
		GroggySelfRegenerate	= 8,
		SelfRegenerate			= 9,
		LifeUp					= 10,
		AvoidChance				= 11,
		Stun					= 14,
	}

	public enum AutoTargeting : int
	{
		Simple = 0,
		Nearest,
		Center,
		CenterSameZ,
		FeedBack,
		HighAtker,
		LowHP,
		Healer,
		All,
	}

	public enum TargetFilter : int
	{
		None = 0,
		SameAttr,
	}

	public enum BuffType : int
	{
		Unknown = 0,
	}

	/// <summary>
	/// Each per-attribute table keeps UnitAttr order and has five entries.
	/// </summary>
	public static readonly string[] colFull = { "RED", "BLUE", "GRN", "WHT", "BLK" };
	public static readonly string[] colInitial = { "r", "b", "g", "w", "k" };
	public static readonly string[] colInitialUpper = { "R", "B", "G", "W", "K" };
	public static readonly Color[] colAttr = {
		new Color(1f, 0.3f, 0.2f),
		new Color(0.3f, 0.5f, 1f),
		new Color(0.3f, 1f, 0.3f),
		new Color(1f, 1f, 0.9f),
		new Color(0.6f, 0.2f, 0.8f),
	};
	public static readonly string[] codeAttr = { "UI0110", "UI0111", "UI0112", "UI0113", "UI0114" };

	/// <summary>
	/// One entry per class, in codeClassName's order. Texture names such as IconClass plus the
	/// initial are built from it.
	/// </summary>
	public static readonly string[] classIntial = { "GN", "FT", "HN", "MG", "PR" };
	public static readonly string[] codeClassName = { "UI0115", "UI0116", "UI0117", "UI0118", "UI0119" };

	// by buff type, as World applies them: 0 attack, 1 attack rate, 2 normal attack rate, 3/4 damage taken (fixed/rate),
	// 5-11 as Type, 12 counterattack, 13 life steal, 14 stun (its value lengthens the buff: WorldSkillEffect.Duration)
	public static readonly string[] BuffDesc = {
		"UI0132", "UI0133", "UI0134", "UI0135", "UI0136",
		"UI0137", "UI0138", "UI0139", "UI0140", "UI0141",
		"UI0142", "UI0143", "UI0144", "UI0145", "UI0146",
	};
	/// <summary>
	/// One flag per BuffDesc entry, in the same order: true where the buff's value is a rate, false
	/// where it is a fixed amount.
	/// </summary>
	public static readonly bool[] IsBuffRate = {
		false, true, true, false, true,
		true, true, true, true, false,
		false, true, true, true, false,
	};
}
