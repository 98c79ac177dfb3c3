/*
 * Shows the player's game-friend list on top of the shared row builder in GroupFriendMgr, and adds
 * a friend-count label, a daily-delete limit label, name or connect-time sorting and gift buttons.
 * Both RefreshGameFriendList and SortGameList go through RefreshList, which rebuilds every row
 * from m_listFriendInfo. RefreshSendPointBtn relies on m_listFriendInfo and m_listFriendItem
 * staying aligned by index to update the right row. The gift-all button is enabled whenever at
 * least one row reports a remaining gift time of zero or less.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class GroupFriendGameList : GroupFriendMgr
{
	//친구 관리 - 게임 친구 리스트
	public enum FriendSortType
	{
		eName,
		eConnectTime_Ascend,
		eConnectTime_Descend,
		eMax,
	};

	UILabel m_uiFriendNum;
	UILabel m_uiLimitNum;

    Transform m_transSortIconAscend;
    Transform m_transSortIconDescend;

    UIButtonMessage m_uiBtnAllSend;

    #region public func
    /// <summary>
    /// Rebuilds the rows and then writes the count as "count / max"; for example, 12 friends with a
    /// maximum of 50 give "12 / 50".
    /// </summary>
    public void RefreshGameFriendList( List<JFriendInfo> listInfo )
	{
        RefreshList( listInfo, ListType.eGameFriend );

		//친구 인원
		m_uiFriendNum.text = listInfo.Count.ToString() + " / " + JData.Statics.m_byFriendMaxCount.ToString();
		if( m_uiLimitNum )
			m_uiLimitNum.text = Strings.GetSTR( "UI0289", JData.Settings.m_jDictStaticInfo.m_byFriendDayDelCount.ToString() );

        // Gift All 버튼 관리
        RefreshSendPointAllBtn();
	}
    #endregion

    #region member variable
    /// <summary>
    /// eMax means no sort has been chosen yet, and RefreshTimeSortBtnIcon leaves both time icons
    /// untouched in that state.
    /// </summary>
    FriendSortType m_eCurSortType = FriendSortType.eMax;
    #endregion

    #region member method
    protected override void Awake()
    {
		base.Awake();

		Transform trInfo = transform.FindChild( "Info" );
		if( trInfo )
		{
			m_uiFriendNum = Any.GetChild< UILabel >( trInfo, "Num" );
			m_uiLimitNum = Any.GetChild< UILabel >( trInfo, "LimitDesc" );
		}

        m_uiBtnAllSend = Any.GetChild< UIButtonMessage >( trInfo, "BtnAllSend" );

        Transform trSortTime = trInfo.FindChild( "SortTime" );
        if( trSortTime )
        {
            m_transSortIconAscend = trSortTime.FindChild( "IconAscend" );
            m_transSortIconDescend = trSortTime.FindChild( "IconDescen" );
        }
    }

    /// <summary>
    /// Sorts the stored list in place and then rebuilds every row from it, because rows are created
    /// in list order and sorting alone would not move the existing row objects. eMax matches no
    /// case, so the list keeps its order but is still rebuilt.
    /// </summary>
    public void SortGameList( FriendSortType eSortType )
    {
        m_eCurSortType = eSortType;

        switch( eSortType )
        {
            // string.Compare without a comparison type compares by the current culture.
            case FriendSortType.eName:              m_listFriendInfo.Sort((x, y) => string.Compare(x.m_strNick, y.m_strNick)); break;
            case FriendSortType.eConnectTime_Ascend: m_listFriendInfo.Sort((x, y) => { if(x.m_sLastConnectTime < y.m_sLastConnectTime) return -1; else if(x.m_sLastConnectTime > y.m_sLastConnectTime) return 1; else return 0; }); break;
            // This is the ascending comparison with its signs swapped. Equal times compare as 0,
            // and List.Sort is not stable, so friends with the same time may come out in any
            // order.
            case FriendSortType.eConnectTime_Descend: m_listFriendInfo.Sort((x, y) => { if(x.m_sLastConnectTime > y.m_sLastConnectTime) return -1; else if(x.m_sLastConnectTime < y.m_sLastConnectTime) return 1; else return 0; }); break;
        }

        RefreshTimeSortBtnIcon();
        RefreshGameFriendList( m_listFriendInfo );
    }

    void RefreshTimeSortBtnIcon()
    {
        if( m_transSortIconAscend == null || m_transSortIconDescend == null )
            return;

        // A name sort keeps whichever time icon was shown last; only a time sort changes the
        // icons.
        if( m_eCurSortType == FriendSortType.eName || m_eCurSortType == FriendSortType.eMax )
            return;

        m_transSortIconAscend.gameObject.SetActive( m_eCurSortType == FriendSortType.eConnectTime_Ascend );
        m_transSortIconDescend.gameObject.SetActive( m_eCurSortType == FriendSortType.eConnectTime_Descend );
    }

    /// <summary>
    /// Updates the cached remaining gift seconds for the first friend with this account UID, and
    /// tells the row at the same index; an unknown UID changes nothing.
    /// </summary>
    public void RefreshSendPointBtn( int nFriendUID, int nRemainTime )
    {
        // 리스트에 보내기 선물 남은 시간 업데이트
        for( int i = 0; i < m_listFriendInfo.Count; ++i )
        {
            if( m_listFriendInfo[i].m_nAccountUID == nFriendUID )
            {
                m_listFriendInfo[i].m_nGiftRemainSec = nRemainTime;
                m_listFriendItem[i].RefreshSendPointBtn( nRemainTime );
                break;
            }
        }
    }

    public void RefreshSendPointAllBtn()
    {
        if( m_uiBtnAllSend == null )
            return;

        bool bActive = false;

        // With no rows the loop never runs, so the button stays disabled.
        for( int i = 0; i < m_listFriendItem.Count; ++i )
        {
            if( m_listFriendItem[i].GetGiftRemainSec() <= 0 )
            {
                bActive = true;
                break;
            }
        }

        m_uiBtnAllSend.ButtonEnable( bActive );
    }

    /// <summary>
    /// RemoveItem already rebuilds the rows, so only the count label needs refreshing here, and it
    /// is null-checked.
    /// </summary>
    public void RemoveGameListItem( int nFriendUID )
    {
        RemoveItem( nFriendUID );

        if( m_uiFriendNum )
            m_uiFriendNum.text = m_listFriendInfo.Count.ToString() + " / " + JData.Statics.m_byFriendMaxCount.ToString();
    }

    public FriendSortType GetCurSortType()
    {
        return m_eCurSortType;
    }

    public int GetGameFriendCount()
    {
        return m_listFriendInfo.Count;
    }
    #endregion

}
