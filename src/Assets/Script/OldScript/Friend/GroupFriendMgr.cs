/*
 * Builds and lays out a scrollable list of friend rows for one of several list kinds, and is the
 * base class for the game-friend, search and candidate lists. RefreshList clears the scroll view
 * and creates one row prefab per JFriendInfo. It keeps only the slot child that matches the list
 * kind, stacks the rows downward from the top of the panel's clip region and shows an empty-list
 * message. m_listFriendInfo and m_listFriendItem are filled in the same order, and rows are named
 * "{index:i}" so RemoveItem can find a row by its position. Subclasses call base.Awake before
 * using either list.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class GroupFriendMgr : MonoBehaviour
{
	//친구 관리 - 게임 내 친구 리스트
	public enum ListType
	{
		eGameFriend = 0,		//게임 친구
		eWaitAccept,			//친구 요청 목록
		eWaitRequest,			//받은 요청 목록
		eRecommend,				//후보친구 리스트
		eRecommender,			//후보친구 요청 목록
		eMax,
	};

	UIScrollView m_uiList;
	UIPanel m_scrollPanel;

    UILabel m_uiEmptyUser;

    Transform m_transEmptyUser;

    /// <summary>
    /// Remembered so that RemoveItem can rebuild the view with the same list kind.
    /// </summary>
    ListType m_eCurListType;

    /// <summary>
    /// After RefreshList this holds the caller's own list object, so later sorts and removals also
    /// change the caller's list.
    /// </summary>
    protected List<JFriendInfo> m_listFriendInfo;
    protected List<FriendListItem> m_listFriendItem;

    protected virtual void Awake()
    {
        Transform trRoot = transform.FindChild( "DraggablePanel" );
		if( trRoot )
		{
			m_uiList = Any.GetChild< UIScrollView >( trRoot, "UIDraggablePanel" );
			m_uiList.numMaintainActivate = 5;

			m_scrollPanel = Any.GetChild< UIPanel >( trRoot, "UIDraggablePanel" );
		}

        m_uiEmptyUser = Any.GetChild< UILabel >( transform, "EmptyDesc" );
        m_transEmptyUser = transform.FindChild( "EmptyDesc" );

        m_listFriendInfo = new List<JFriendInfo>();
        m_listFriendItem = new List<FriendListItem>();
    }

    //아이템 리스트 새로고침
    protected virtual void RefreshList( List<JFriendInfo> listInfo, ListType eType )
    {
        // Set before the null check, so even a null list changes the kind that later RemoveItem
        // calls use.
        m_eCurListType = eType;

        ClearList();

        // A null list leaves the view empty and keeps the previous m_listFriendInfo; the empty
        // message is not updated.
        if( listInfo == null )
            return;

        m_listFriendInfo = listInfo;

        // 1. 인스턴싱 및 자식 설정
		float fItemSize = 0.0f;
		
		List<GameObject> listTemp = new List<GameObject>();

        for (int i = 0; i < listInfo.Count; ++i)
        {
            GameObject item = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameFriendListItem"));
            // The name carries the row index that RemoveItem searches for.
            item.name = "{index:" + i + "}";
            item.transform.parent = m_uiList.transform;
            // Lets a drag that starts on a row scroll the parent view.
            UIDragScrollView uidsv = item.AddComponent<UIDragScrollView>();
            uidsv.scrollView = m_uiList;
			
			Transform target = null;

			switch( eType )
            {
                case ListType.eGameFriend: target = item.transform.FindChild("FriendSlot_Game"); break;
                case ListType.eWaitAccept: target = item.transform.FindChild("FriendSlot_GameInvite_Accept"); break;
                case ListType.eWaitRequest: target = item.transform.FindChild("FriendSlot_GameInvite_Request"); break;
                case ListType.eRecommend: target = item.transform.FindChild("FriendSlot_Recommend"); break;
				case ListType.eRecommender: target = item.transform.FindChild("FriendSlot_Recommender"); break;
            }

            // When the prefab has no slot for this kind, the row stays under the scroll view but
            // is neither positioned nor added to m_listFriendItem.
            if( target == null )
                continue;

            for (int j = 0; j < item.transform.childCount; j++)
            {
                Transform t = item.transform.GetChild(j);
                if (t == null)
                    continue;

                if (t == target)
                    continue;

                // Unity defers Destroy to the end of the frame, so childCount does not shrink
                // while this loop runs.
                Destroy(t.gameObject);
            }
			
			target.gameObject.SetActive( true );
            listTemp.Add(item);
			
			FriendListItem script = target.GetComponent<FriendListItem>();
			if( script != null )
			{
				script.SetData( listInfo[i] );
            }
            // Added even when the slot has no FriendListItem, which keeps the indices aligned with
            // m_listFriendInfo.
            m_listFriendItem.Add(script);

            if (i == 0)
            {
                UISprite spr = item.GetComponent<UISprite>();
                if (spr)
                {
                    // The row height plus a 6-unit gap, measured on the first row only; if that
                    // row has no UISprite the size stays 0 and every row gets the same height.
                    fItemSize = spr.localSize.y + 6;
                }
            }
        }

        if( m_listFriendItem.Count > 0 )
        {
            // Only the first row gets the tutorial button.
            m_listFriendItem[ 0 ].SetTutorialButton();
        }

        float posX = 0; // leftPadding
		if( eType == ListType.eWaitAccept || eType == ListType.eWaitRequest )
			posX = 0;
		else
			posX = -10;

        // posY centres a row of height fItemSize at the top of the clip region. For example, a
        // clip y of 0, a height of 400 and a size of 100 give posY 150, and the loop then places
        // rows at y 150, 50, -50 and so on.
        float posY = m_scrollPanel.baseClipRegion.y + (m_scrollPanel.baseClipRegion.w - fItemSize) * 0.5f;
        for (int i = 0; i < listTemp.Count; ++i)
        {
            Transform item = listTemp[i].transform;
            Vector3 pos = Vector3.zero;
            pos.x += posX;
			// This works out to pos.y = posY - i * fItemSize.
			pos.y -= -posY + i * fItemSize;
            item.localPosition = pos;
        }

		string szStrID = string.Empty;

		// eRecommender matches no case and keeps the empty string.
		switch( eType )
        {
            case ListType.eGameFriend: szStrID = "UI0322"; break;
            case ListType.eWaitAccept: szStrID = "UI0323"; break;
            case ListType.eWaitRequest: szStrID = "UI0324"; break;
            case ListType.eRecommend: szStrID = ""; break;
        }

        if( m_uiEmptyUser != null )
            m_uiEmptyUser.text = Strings.GetSTR( szStrID );

        // The empty message is shown only when the list has no entries.
        if( m_uiEmptyUser != null )
            m_transEmptyUser.gameObject.SetActive( listInfo.Count == 0 );
    }

    /// <summary>
    /// Removes the first entry with this account UID from both lists, destroys its row, then
    /// rebuilds the whole view from the shortened list. A UID that is not found still triggers the
    /// rebuild.
    /// </summary>
    public void RemoveItem( int nUID )
    {
        int index = -1; 
        for( int i = 0; i < m_listFriendInfo.Count; ++i )
        {
            if( m_listFriendInfo[i].m_nAccountUID == nUID )
            {
                m_listFriendInfo.RemoveAt( i );
                m_listFriendItem.RemoveAt( i );
                index = i;
                break;
            }
        }

        if (index > -1)
        {
            string name = "{index:" + index + "}";
            Transform target = m_uiList.transform.FindChild(name);
            if (target)
            {
                Destroy(target.gameObject);
            }
        }
        // The rebuild renames the rows, so the "{index:i}" names match list positions again after
        // the removal.
        RefreshList( m_listFriendInfo, m_eCurListType );

        // Clears the new-friend-request flag once the last pending request is gone.
        if( m_listFriendInfo.Count == 0 && m_eCurListType == ListType.eWaitAccept )
            Info.newReqFriend = false;
    }

	public void ClearList()
	{
        // Without a scroll view nothing is cleared, including m_listFriendItem.
        if( m_uiList == null )
            return;

        if( m_listFriendItem.Count > 0 )
        {
            m_listFriendItem.Clear();
        }

		// Destroyed objects remain until the end of the frame, so counting up to childCount visits
		// every existing row.
		for( int i = 0; i < m_uiList.transform.childCount; ++i )
		{
			Destroy( m_uiList.transform.GetChild( i ).gameObject );
		}
    }
}
