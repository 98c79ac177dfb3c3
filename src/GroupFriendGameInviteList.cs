/*
 * Invite list with two inside tabs, received requests and sent requests, built on GroupFriendMgr's
 * list handling. SetInsideTabType records the tab and sends the matching list request. The reply
 * goes to RefreshGameFriendInviteList, which maps the recorded tab to a ListType and shows the
 * count against the configured maximum.
 */
using UnityEngine;
using System.Collections.Generic;
using JNetSys;
using JClass;

public class GroupFriendGameInviteList : GroupFriendMgr
{
    public enum InviteInsideTabType
    {
	    eAccept,
	    eRequest,
	    eMax,
    }

    UILabel m_uiReqNum;

    /// <summary>
    /// Stays eMax until a tab is chosen; a refresh before that passes ListType.eMax to the base
    /// list.
    /// </summary>
    InviteInsideTabType m_eCurTabType = InviteInsideTabType.eMax;

    protected override void Awake()
    {
		base.Awake();
        m_uiReqNum = Any.GetChild<UILabel>(transform, "Num");
    }
	
    public void SetInsideTabType(InviteInsideTabType eType)
    {
        m_eCurTabType = eType;
        switch(eType)
        {
        case InviteInsideTabType.eAccept:
            {
	            JNetClient.Obj.FriendListReqToMe_REQ();
            }
	        break;
		    
        case InviteInsideTabType.eRequest:
            {
                JNetClient.Obj.FriendListReqByMe_REQ();
            }
            break;
        }
    }
    
    public void RefreshGameFriendInviteList(List<JFriendInfo> listInfo)
    {
	    ListType eType = ListType.eMax;
		switch(m_eCurTabType)
        {
        case InviteInsideTabType.eAccept:
            eType = ListType.eWaitAccept;
            break;
            
        case InviteInsideTabType.eRequest:
            eType = ListType.eWaitRequest;
            break;
        }
        base.RefreshList(listInfo, eType);
        
        if ( m_uiReqNum )
        {    
            m_uiReqNum.text = listInfo.Count.ToString() + " / " + JData.Statics.m_byFriendReqMaxCount.ToString();
        }
    }
    
    public void RemoveInviteListItem(int nFriendUID)
    {
        RemoveItem(nFriendUID);
        
        if ( m_uiReqNum )
        {    
            // Count taken from the base list after the removal: deleting one of three requests
            // with a maximum of 10 shows "2 / 10".
            m_uiReqNum.text = m_listFriendInfo.Count.ToString() + " / " + JData.Statics.m_byFriendReqMaxCount.ToString();
        }
    }
    
    public InviteInsideTabType GetCurInsideTabType()
    {
        return m_eCurTabType;
    }
}
