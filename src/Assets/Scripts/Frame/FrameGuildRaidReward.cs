/*
 * Fills one row of a guild raid reward table for a grade. The nested FrameGuildGrade shows the
 * grade icon and name. The labels show the rank range, the cubic reward count and the gold buff,
 * all from the same guild table entry.
 */
using UnityEngine;

public class FrameGuildRaidReward : Frame {
	private UILabel m_uiRank = null;
	private UILabel m_uiReward = null;
	private UILabel m_uiBuff = null;
	private FrameGuildGrade m_frmGuildGrade = null;


	public FrameGuildRaidReward() {}


	//===============================================================================
	// Override functions
	//===============================================================================
	private void Awake() {
		m_uiRank = Any.GetChild<UILabel>( transform, "Rank" );
		m_uiReward = Any.GetChild<UILabel>( transform.FindChild( "RewardIcon" ), "Reward" );
		m_uiBuff = Any.GetChild<UILabel>( transform.FindChild( "BuffIcon" ), "Buff" );

		m_frmGuildGrade = Any.GetChild<FrameGuildGrade>( transform, "FrameGuildGrade" );
	}

	//===============================================================================
	// Function
	//===============================================================================
	public void SetData( byte byGrade ) {
		JDict.JDictGuildInfo jGuildInfo;
		if( JData.Guild.m_dictGuildInfo.TryGetValue( byGrade, out jGuildInfo ) == false ) {
			return;
		}

		m_frmGuildGrade.SetData( byGrade );

		string strRank = string.Empty;
		// Grades 0 and 1 use the minimum rank with UI0591. Higher grades use the maximum rank with
		// UI0617 when the entry is percent-based, otherwise with UI0616.
		if( byGrade < 2 ) {
			strRank = Strings.GetSTR( "UI0591", jGuildInfo.m_byMinRank.ToString() );
		} else {
			strRank = Strings.GetSTR( ( jGuildInfo.m_bPercent ? "UI0617" : "UI0616" ), jGuildInfo.m_byMaxRank.ToString() );
		}

		m_uiRank.text = strRank;
		// For example, a reward of 3 is shown as x3.
		m_uiReward.text = "x" + jGuildInfo.m_nRewardCubic.ToString();

		// The rate is stored as a fraction, so 0.05 becomes 5 in the UI0592 text. Zero or negative
		// rates show UI0594 instead.
		float fGoldRate = jGuildInfo.m_fAdvGoldRate * 100.0f;
		if( fGoldRate > 0 ) {
			m_uiBuff.text = Strings.GetSTR( "UI0592", fGoldRate.ToString() );
		} else {
			m_uiBuff.text = Strings.GetSTR( "UI0594" );
		}
	}
}
