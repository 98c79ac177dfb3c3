/*
 * Holds unit-related dictionary records: JAttrStone turns a unit attribute into a localized label,
 * a sprite name and a stone money type, while the other classes are field bags whose constructors
 * set placeholder defaults.
 */
using System.Collections.Generic;
using UtilSys;
using JClass;

namespace JDict
{
public class JAttrStone
{
	private EUnitAttr m_eAttr;
	
	public JAttrStone( EUnitAttr eAttr )
	{
		m_eAttr = eAttr;
	}
	
	public string text
	{
		get
		{
			// Each of the five attributes has its own string key; any other value, such as an
			// unlisted enum member, gets the UI0232 text.
			switch( m_eAttr )
			{
			case EUnitAttr.eRED:
				return Strings.GetSTR("UI0100");
			case EUnitAttr.eBLUE:
				return Strings.GetSTR("UI0101");
			case EUnitAttr.eGREEN:
				return Strings.GetSTR("UI0102");
			case EUnitAttr.eWHITE:
				return Strings.GetSTR("UI0103");
			case EUnitAttr.eBLACK:
				return Strings.GetSTR("UI0104");
			default:
				return Strings.GetSTR("UI0232");
			}
		}
	}
	
	public string spriteName
	{
		get
		{
			switch( m_eAttr )
			{
			case EUnitAttr.eRED:	
				return "ELM_RED";
			case EUnitAttr.eBLUE:	
				return "ELM_BLUE";
			case EUnitAttr.eGREEN:	
				return "ELM_GRN";
			case EUnitAttr.eWHITE:	
				return "ELM_WHT";
			case EUnitAttr.eBLACK:	
				return "ELM_BLK";
			// Unmatched attributes yield the string "-1", not null.
			default:				
				return "-1";
			}
		}
	}
	
	public JClass.EMoneyType moneyType
	{
		get
		{
			switch( m_eAttr )
			{
			case EUnitAttr.eRED:	
				return JClass.EMoneyType.eRedStone;
			case EUnitAttr.eBLUE:	
				return JClass.EMoneyType.eBlueStone;
			case EUnitAttr.eGREEN:	
				return JClass.EMoneyType.eGreenStone;
			case EUnitAttr.eWHITE:	
				return JClass.EMoneyType.eWhiteStone;
			case EUnitAttr.eBLACK:	
				return JClass.EMoneyType.eBlackStone;
			// eMax is returned for any attribute outside the five stones.
			default:	
				return JClass.EMoneyType.eMax;
			}
		}
	}
};

public class JDictUnitInfo
{
	/// member variable
	public short	m_sUnitID;										
	public string	m_strRes;										
	public string	m_strResInitial;								
	public string	m_strIcon;										

	public string	m_strAtkNorAni;									
	public string	m_strAtkNorEvent;

	public char		m_cCharType;									
	public string	m_strBoneType;

	public byte		m_byGrade;										
	public string	m_strTitle;										
	public string	m_strName;										
	public string	m_strEffect;									

	public UtilSys.JInt		m_nMaxHP;								
	public UtilSys.JInt		m_nAtkPow;								
	public UtilSys.JFloat	m_fAtkSpeed;								

	public UtilSys.JFloat	m_fCriRate;										
	public UtilSys.JFloat	m_fCriPower;			

	public string	m_strSkillID1;									
	public string	m_strSkillID2;									

	public string		m_strAttribute;								
	public EUnitAttr	m_eAttribute;

	public string		m_strClass;
	public EUnitClass	m_eClass;

	public bool		m_bOnlyUpg;
	public bool		m_bOnlyExp;

	public float	m_fHeight;

	public string	m_strStory;

	public int fillWidth;
	public int fillVertical;
	/// member func
	public JDictUnitInfo()
	{
		// Only these fields are set, so the other string fields start null.
		m_sUnitID			= -1; 
		m_strRes			= "-"; 
		m_cCharType			= '-'; 
		m_strBoneType		= "-"; 
		m_strName			= "-";
		m_strAttribute		= "-";
		// A fresh record reads as a red, eGN-class unit, so a JAttrStone built from it would give
		// the red stone's text, sprite and money type.
		m_eAttribute		= EUnitAttr.eRED;
		m_strClass			= "-";
		m_eClass			= EUnitClass.eGN;
		m_bOnlyUpg			= false;
		m_bOnlyExp			= false;
	}
};

public class JDictUnitGradeInfo
{
	public byte m_byGrade;
	public byte m_byMaxLv;
	public byte m_byOverLimitCount;

	public int m_nReqEvolutionStone;

	public int m_nUnitBookCubic;

	public UtilSys.JFloat	m_fMaxLvAbility;
	public UtilSys.JFloat	m_fUpgradeStep1Ability;

	public int m_nMaxLvCubic;

	public int m_nMaterialExp;
	public int m_nSellGold;

	public Dictionary<byte, float>	m_dictUpgProb;
	public Dictionary<byte, float>	m_dictUpgFailBonusProb;
	public Dictionary<byte, int>	m_dictReqUpgGold;

	public Dictionary<EUnitAttr, EReward>	m_dictEvolReward;

	public JDictUnitGradeInfo()
	{
		m_byGrade = 0;
		m_byMaxLv = 0;
		m_byOverLimitCount = 0;
		m_nReqEvolutionStone = 0;
		m_nUnitBookCubic = 0;
		m_fMaxLvAbility			= 0.0f;
		m_fUpgradeStep1Ability	= 0.0f;
		m_nMaxLvCubic = 0;
		m_nMaterialExp = 0;
		m_nSellGold = 0;
		// The four maps start empty rather than null, so a grade with no upgrade or evolution rows
		// can still be queried with TryGetValue.
		m_dictUpgProb			= new Dictionary<byte, float>();
		m_dictUpgFailBonusProb	= new Dictionary<byte, float>();
		m_dictReqUpgGold		= new Dictionary<byte, int>();
		m_dictEvolReward		= new Dictionary<EUnitAttr, EReward>();
	}
};

public class JDictUnitLeaderSkillInfo
{
	/// member variable
	public short		m_sLeaderSkillID;
	public byte			m_byGrade;										//--// Grade

	public JDictEffective		m_jEffective		= new JDictEffective();
	public byte			m_byteLeaderCondition;	//--// 어느 머신에서 리더 스킬이 사용되는가? 장착된 머신, 전체 머신, 던전에 참여한 머신?

	/// member func
	public JDictUnitLeaderSkillInfo()
	{
		m_sLeaderSkillID		= -1;
		m_byGrade				= 0;
		// m_jEffective is created by its field initializer, which runs before this body, so its
		// members can be reset here.
		m_jEffective.m_nType = 0;	
		m_jEffective.m_fValue = 0.0f;		
		m_byteLeaderCondition	= 0;
	}
};

public class JDictCostumeInfo
{
	/// member variable
	public short	m_sCostumeID;										//--// 유닛 코스튬 아이디
	public string	m_strResInitial;									//--// 머신 이니셜(G, S, B, PC 등)
	public string	m_strResourceID;									//--// 리소스 이름

	/// member func
	public JDictCostumeInfo()
	{
		// Only the ID gets a sentinel; both string fields stay null until assigned.
		m_sCostumeID	= -1;
	}
};

public class JDictExperienceUnitInfo
{
	/// member variable
	public byte		m_byDimType;
	public short	m_sUnitID;
	public int		m_nUnitExp;
	public byte		m_byUnitUpg;
	public short	m_sLeaderSkillID;

	/// member func
	public JDictExperienceUnitInfo()
	{
		m_byDimType			= 0;
		m_sUnitID			= -1;
		m_nUnitExp			= 0;
		m_byUnitUpg			= 0;
		// The leader skill ID starts at 0 here, while m_sUnitID and JDictUnitLeaderSkillInfo's own
		// ID start at -1.
		m_sLeaderSkillID	= 0;
	}
}

};
