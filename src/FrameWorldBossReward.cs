/*
 * Fills one reward row for a world boss reward grade, found by grade in JData.WorldBoss. Awake
 * caches the labels and icons under the Rank, Reward_1 and Reward_2 children, and SetData writes
 * the rank text, the first reward's sprite and amount, and the second reward's texture, star grade
 * text, type text and amount.
 */
using UnityEngine;

using JClass;
using JDict;

public class FrameWorldBossReward : Frame
{
	UILabel			m_uiRank = null;
	UILabel			m_uiReward_1 = null;
	UILabel			m_uiReward_2 = null;
	
	UISprite 		m_uiRewardIcon_1 = null;
	UITexture 		m_uiRewardIcon_2 = null;
	
	
	/// <summary>
	/// Reward_1 and Reward_2 each act as the icon, and each holds a child label named Val for its
	/// text.
	/// </summary>
	void Awake()
	{
	    m_uiRank = Any.GetChild<UILabel>(transform, "Rank");		
	    m_uiReward_1 = Any.GetChild<UILabel>(transform.FindChild("Reward_1"), "Val");		
		m_uiReward_2 = Any.GetChild<UILabel>(transform.FindChild("Reward_2"), "Val");		
		
		m_uiRewardIcon_1 = Any.GetChild<UISprite>(transform, "Reward_1");		
		m_uiRewardIcon_2 = Any.GetChild<UITexture>(transform, "Reward_2");		
	}
	
	
	public void				SetData(byte byGrade)
	{
		JDictWorldBossRewardInfo		jWorldBossRewardInfo;
		// An unknown grade returns early and leaves the row as it was.
		if(JData.WorldBoss.m_dictWorldBossRewardInfo.TryGetValue(byGrade, out jWorldBossRewardInfo) == false)
			return;
		
		string				strRank = string.Empty;
		// Grades 0 and 1 show the minimum rank. Higher grades show the maximum rank, and
		// m_bPercent picks between two text formats.
		if(byGrade < 2)
		{
			strRank	= Strings.GetSTR("UI0591", jWorldBossRewardInfo.m_byMinRank.ToString() );
		}
		else
		{
			strRank = Strings.GetSTR(jWorldBossRewardInfo.m_bPercent ? "UI0617" : "UI0616", jWorldBossRewardInfo.m_byMaxRank.ToString());
		}
		
		m_uiRank.text						= strRank;
		


		
		string				strSpriteName = JData.GetMoneyTypeSpriteName((EMoneyType)jWorldBossRewardInfo.m_byRewardType1);
		m_uiRewardIcon_1.spriteName			= strSpriteName;
		

		EMoneyType			eType_2 = (EMoneyType)jWorldBossRewardInfo.m_byRewardType2;
		
		// The final text is a star, a grade range, a line break, the type text and the amount, for
		// example "★ 2~4\n<type text> x10" for eUnitCounpon_2_4.
		string				strText_2 = "★ ";
			
		if(eType_2 == EMoneyType.eItemCoupon ||		eType_2 == EMoneyType.eUnitCoupon)
		{
			strText_2 += "3~6";		
		}
		else
		{
			string				strGradeMin = string.Empty;
			
			// Types not listed leave strGradeMin empty, so only the star is shown.
			switch(eType_2)
			{
			case EMoneyType.eUnitCounpon_1:	
			case EMoneyType.eItemCounpon_1:
				strGradeMin = "1";
			break;
			
			case EMoneyType.eUnitCounpon_2:	
			case EMoneyType.eItemCounpon_2:
				strGradeMin = "2";
			break;
			
			case EMoneyType.eUnitCounpon_3:	
			case EMoneyType.eItemCounpon_3:
				strGradeMin = "3";
			break;
			
			case EMoneyType.eUnitCounpon_4:	
			case EMoneyType.eItemCounpon_4:
				strGradeMin = "4";
			break;
	
			case EMoneyType.eUnitCounpon_5:	
			case EMoneyType.eItemCounpon_5:
				strGradeMin = "5";
			break;
			
			case EMoneyType.eUnitCounpon_6:	
			case EMoneyType.eItemCounpon_6:
				strGradeMin = "6";
			break;
			
			case EMoneyType.eUnitCounpon_1_3:
			case EMoneyType.eItemCounpon_1_3:
				strGradeMin = "1~3";
			break;
			
			case EMoneyType.eUnitCounpon_2_4:
			case EMoneyType.eItemCounpon_2_4:
				strGradeMin = "2~4";
			break;

			case EMoneyType.eUnitCounpon_2_5:
			case EMoneyType.eItemCounpon_2_5:
				strGradeMin = "2~5";
			break;
			
			case EMoneyType.eUnitCounpon_4_6:
			case EMoneyType.eItemCounpon_4_6:
				strGradeMin = "4~6";
			break;
			}
			
			strText_2 += strGradeMin;
		}						

		strText_2				=	strText_2 + "\n" + JData.GetMoneyTypeText(eType_2);
		strText_2				=	strText_2 + " x" + jWorldBossRewardInfo.m_nRewardValue2.ToString();

		// The second icon is a texture fetched by sprite name from the texture container, not an
		// atlas sprite like the first.
		strSpriteName										= JData.GetMoneyTypeSpriteName((EMoneyType)jWorldBossRewardInfo.m_byRewardType2);
		m_uiRewardIcon_2.mainTexture						= ContainerSys.UITexContainer.single.GetTex(strSpriteName);
		
		m_uiReward_1.text						= "x" + jWorldBossRewardInfo.m_nRewardValue1.ToString();
		m_uiReward_2.text						= strText_2;
	}

}
