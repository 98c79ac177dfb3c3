/*
 * Shows the mailbox popup, where posts are split into an item tab and a coupon tab and drawn as a
 * scrolling column of PostListItem rows. OnOpen sends the post list request. DivideList takes a
 * full post list, splits it by reward type and shows the current tab through SetListType and
 * RefreshPostList. RefreshPostList rebuilds every row from scratch and lays them out by the height
 * of the first row. SortList and RemoveItem change the shown list in place and then rebuild it, so
 * m_listPostInfo always points at the list on screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JClass;
using JNetSys;
using ContainerSys;
using SceneSys;

public class PopupPostList : GUIPage
{
	UILabel 		m_uiPostCnt		= null;
	UIScrollView	m_uiList		= null;
	UIPanel			m_scrollPanel	= null;
	Transform		m_transGetAllBtn		= null;

	Transform		m_transModeItemNewIcon	= null;
	Transform		m_transModeCouponNewIcon= null;

	GameObject		objEmpty = null;
	GameObject		m_objAscendIcon		= null;
	GameObject		m_objDescendIcon	= null;

	/// <summary>
	/// Item and coupon posts from the last DivideList; these are the lists that are sorted and
	/// drawn.
	/// </summary>
	List<JPostList>			m_listItem		= null;
	List<JPostList>			m_listCoupon	= null;
	/// <summary>
	/// Points at whichever of m_listItem or m_listCoupon is on screen, not at a copy, so removing
	/// from it also shrinks that tab's list and the total count.
	/// </summary>
	List<JPostList>			m_listPostInfo	= null;
	/// <summary>
	/// Runs parallel to m_listPostInfo: entry i is the row built for post i. RemoveItem depends on
	/// the two lists staying index-aligned.
	/// </summary>
	List<PostListItem>		m_listPostContent = null;

	/// <summary>
	/// eMax means no tab or sort has been chosen yet. DivideList uses this to fall back to the item
	/// tab on the first load.
	/// </summary>
	EListType				m_eCurListType	= EListType.eMax;
	ESortType				m_eCurSortType	= ESortType.eMax;

	public enum EListType
	{
		eItem = 0,
		eCoupon,

		eMax,
	}

	public enum ESortType
	{
		eReward = 0,
		eTime,
		eReverseTime,

		eMax
	}

	void Awake()
	{
		// Registers this popup in the shared Info holder so other code can reach it.
		Info.puPostList = this;

		Transform tmpTrans = transform.FindChild( "DraggablePanel" );
		if( tmpTrans )
		{
			m_uiList		= Any.GetChild<UIScrollView>( tmpTrans, "UIDraggablePanel" );
			m_uiList.numMaintainActivate = 5;
			m_scrollPanel	= Any.GetChild<UIPanel>( tmpTrans, "UIDraggablePanel" );

		}
		m_transGetAllBtn = transform.FindChild( "BtnGetAllPost" );

		tmpTrans = transform.FindChild( "ModeItem" );
		if( tmpTrans )
		{
			m_transModeItemNewIcon = tmpTrans.FindChild( "NewIcon" );
		}
		tmpTrans = transform.FindChild( "ModeCoupon" );
		if( tmpTrans )
		{
			m_transModeCouponNewIcon = tmpTrans.FindChild( "NewIcon" );
		}
		objEmpty	= transform.FindChild( "Empty" ).gameObject;
		tmpTrans	= transform.FindChild( "BtnSortTime" );
		if( tmpTrans )
		{
			m_objAscendIcon		= tmpTrans.FindChild( "AscendIcon" ).gameObject;
			m_objDescendIcon	= tmpTrans.FindChild( "DescendIcon" ).gameObject;
		}

		m_uiPostCnt		= Any.GetChild<UILabel>( transform, "Count" );

		m_listItem 		= new List<JPostList>();
		m_listCoupon 	= new List<JPostList>();
		m_listPostInfo 	= new List<JPostList>();
		m_listPostContent = new List<PostListItem>();
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// The new-post badges on the two tab buttons come from the global Info flags, not from the
		// list contents.
		ActiveNewIcon( Info.newPost, Info.newCoupon );

		JNetClient.Obj.PostList_REQ();
	}

	public override void OnClose()
	{
		base.OnClose();

		if( Info.pgHome != null )
		{
			Info.pgHome.ActiveNewIcon( PageHome.NewIconType.ePost, false );
		}

		Info.newPost	= false;
		Info.newCoupon	= false;
	}

	public override void OnFocus()
	{
		base.OnFocus();
	}

	#region List
	/// <summary>
	/// Does nothing on null input. Otherwise it empties all three lists and refills the item and
	/// coupon lists. m_listPostInfo is cleared first because it may point at one of the other two
	/// lists.
	/// </summary>
	public void DivideList( List<JPostList> listInfo )
	{
		if( listInfo == null )
			return;

		m_listItem.Clear();
		m_listCoupon.Clear();
		m_listPostInfo.Clear();

		for( int i = 0; i < listInfo.Count; ++i )
		{
			// 쿠폰 타입 
			if( listInfo[i].m_byRewardType == (byte)EMoneyType.eCoupon_Upgrade ||
				listInfo[i].m_byRewardType == (byte)EMoneyType.eCoupon_Evolve ||
				(listInfo[i].m_byRewardType >= (byte)EMoneyType.eUnitCoupon && 		// Inclusive
				 listInfo[i].m_byRewardType <= (byte)EMoneyType.eItemCounpon_4_6)	// Inclusive
			)
			{
				m_listCoupon.Add( listInfo[i] );
			}
			else
			{
				m_listItem.Add( listInfo[i] );
			}
		}

		// On the first load the item tab is shown. On later reloads the tab the user was on is
		// kept.
		SetListType( m_eCurListType == EListType.eMax ? EListType.eItem : m_eCurListType );
	}

	void ActiveNewIcon( bool bActiveItem, bool bActiveCoupon )
	{
		if( m_transModeItemNewIcon == null || m_transModeCouponNewIcon == null )
			return;

		m_transModeItemNewIcon.gameObject.SetActive( bActiveItem );
		m_transModeCouponNewIcon.gameObject.SetActive( bActiveCoupon );
	}

	public void ActiveGetAllBtn( bool bActive )
	{
		if( m_transGetAllBtn != null && m_transGetAllBtn.gameObject.activeSelf != bActive )
		{
			m_transGetAllBtn.gameObject.SetActive( bActive );
		}
	}

	public void SetListType( EListType eType )
	{
		// For any value other than eItem or eCoupon, the drawn list is left as it was, but the
		// get-all button is still hidden.
		m_eCurListType = eType;
		
		switch( m_eCurListType )
		{
			case EListType.eItem	:	RefreshPostList( m_listItem );		break;
			case EListType.eCoupon	:	RefreshPostList( m_listCoupon );	break;
		}

		// The get-all button is offered only on the item tab.
		ActiveGetAllBtn( eType == EListType.eItem );
	}

	void RefreshPostList( List<JPostList> listInfo )
	{
		// Old rows are cleared even when listInfo is null, so null input leaves the list empty.
		ClearList();

		if( listInfo == null )
			return;

		m_listPostInfo = listInfo;

		objEmpty.SetActive( m_listPostInfo.Count == 0 );
		
		// Scrolls back to the reset position before new rows are placed.
		m_uiList.SetDragAmount( m_uiList.relativePositionOnReset.x, 
								m_uiList.relativePositionOnReset.y, 
								false	);

		float fYValue = 0;
		List<GameObject> listItem = new List<GameObject>();
		// Make List
		for( int i = 0; i < listInfo.Count; ++i )
		{
			GameObject cloneObj = GUIMgr.single.Create( GUIContainer.single.GetGUI( "PostListItem" ) );
			// The "{index:i}" name is the key RemoveItem uses to find a row's object.
			cloneObj.name = "{index:" + i + "}";
			cloneObj.transform.parent = m_uiList.transform;
			cloneObj.AddComponent<UIDragScrollView>().scrollView = m_uiList;
			
			listItem.Add( cloneObj );

			PostListItem itemContent = cloneObj.GetComponent<PostListItem>();
			if( itemContent )
			{
				itemContent.SetData( listInfo[i], this );
			}

			// The component is added even when it is missing, so indices still line up with
			// m_listPostInfo.
			m_listPostContent.Add( itemContent );
			
			if( i == 0 )
			{
				Transform bgTrans = cloneObj.transform.FindChild( "background" );
				if( bgTrans )
				{
					UISprite bgSprite = bgTrans.GetComponent<UISprite>();
					if( bgSprite )
					{
						// Row pitch is the first row's background height plus a 6-unit gap. For
						// example, a 100-high background gives 106. With no background sprite the
						// pitch stays 0 and all rows overlap.
						fYValue = bgSprite.localSize.y + 6;
					}					
				}
			}
		}

		// Set Position
		float fX = -18;
		// Centre of the first row, placed half a row below the top edge of the clip region. With
		// clip y 0, height 600 and pitch 106, fY = (600 - 106) / 2 = 247.
		float fY = m_scrollPanel.baseClipRegion.y + ( m_scrollPanel.baseClipRegion.w - fYValue ) * 0.5f;
		for( int i = 0; i < listItem.Count; ++i )
		{
			Transform trans = listItem[i].transform;
			Vector3 vecPos = Vector3.zero;

			vecPos.x += fX;
			// Works out to y = fY - i * pitch. With the numbers above, rows sit at 247, 141, 35
			// and so on, all at x = -18.
			vecPos.y -= -fY + i * fYValue;

			trans.localPosition = vecPos;
		}

		PostCnt();
	}

	void PostCnt()
	{
		if( m_uiPostCnt != null )
		{
			// The count covers both tabs and is shown against the server limit held in
			// Info.nMaxPostCnt.
			int nCnt = m_listItem.Count + m_listCoupon.Count; 
			m_uiPostCnt.text = nCnt.ToString() + " / " + Info.nMaxPostCnt.ToString();
		}
	}

	void ClearList()
	{
		if( m_uiList == null )
			return;

		if( m_listPostContent.Count > 0 )
		{
			m_listPostContent.Clear();
		}

		// GameObject.Destroy only takes effect at the end of the frame. The child count does not
		// drop during this loop, so indexing by i reaches every child.
		for( int i = 0; i < m_uiList.transform.childCount; ++i )
		{
			GameObject.Destroy( m_uiList.transform.GetChild( i ).gameObject );
		}
	}
	#endregion // List

	public void ClearInfo()
	{
		// m_listCoupon is not cleared here, so the count shown afterwards is the number of coupons
		// still held.
		if( m_listItem.Count > 0 )
		{
			m_listItem.Clear();
		}
		
		if( m_listPostInfo.Count > 0 )
		{
			m_listPostInfo.Clear();
		}

		ClearList();		
		PostCnt();		

		objEmpty.SetActive( m_listPostInfo.Count == 0 );

		ActiveNewIcon( Info.newPost, Info.newCoupon );
	}

	#region Sort
	public void SortList( ESortType eType )
	{
		m_eCurSortType = eType;

		// If no tab has been chosen yet, an empty list is sorted and drawn.
		List<JPostList> listInfo = new List<JPostList>();

		switch( m_eCurListType )
		{
			case EListType.eItem	:	listInfo = m_listItem;		break;
			case EListType.eCoupon	:	listInfo = m_listCoupon;	break;
		}

		// Sorts the tab's own list in place. Posts with equal keys return 0, and because List.Sort
		// is not stable their relative order may change.
		listInfo.Sort( 
			delegate( JPostList x, JPostList y )
			{
				switch( eType )
				{
					case ESortType.eReward			:
												{
													if( x.m_byRewardType != y.m_byRewardType )
													{
														return x.m_byRewardType < y.m_byRewardType ? -1 : 1;
													}
												}
												break;

					case ESortType.eTime			:	
												{
													// eTime puts the least remaining time first.
													// eReverseTime puts the most first. eReward orders
													// by ascending reward-type byte.
													if( x.m_nRemainTime != y.m_nRemainTime )
													{
														return x.m_nRemainTime < y.m_nRemainTime ? -1 : 1;
													}
												}
												break;

					case ESortType.eReverseTime		:	
												{
													if( x.m_nRemainTime != y.m_nRemainTime )
													{
														return x.m_nRemainTime > y.m_nRemainTime ? -1 : 1;
													}
												}	
												break;			
				}

				return 0;
			}
		);

		// eReward shares the descending icon with eReverseTime.
		m_objAscendIcon.SetActive( eType == ESortType.eTime );
		m_objDescendIcon.SetActive( eType == ESortType.eReverseTime || eType == ESortType.eReward );

		RefreshPostList( listInfo );
	}

	#endregion // Sort

	/// <summary>
	/// Builds a row label in one of three forms: "500 &lt;currency&gt;" for plain currencies,
	/// "&lt;coupon step text&gt; x 3&lt;UI0217&gt;" for coupons, and "&lt;type text&gt;
	/// 3&lt;UI0217&gt;" for everything else. The coupon test matches the one in DivideList.
	/// </summary>
	public string MakePostNameVal( byte byRewardType, int nValue )
	{
		string strMakeName = string.Empty;

		if( 
			byRewardType == (byte)EMoneyType.eCubic || 	
			byRewardType == (byte)EMoneyType.ePmc 	||
			byRewardType == (byte) EMoneyType.eLittleBear ||
			byRewardType == (byte)EMoneyType.eAncientGearMedal || // 고대의 기어 연대기 배지
			byRewardType == (byte)EMoneyType.eGoldSmith
		)
		{
			strMakeName = nValue.ToString() + " " + JData.GetMoneyTypeText( (EMoneyType)byRewardType );
        }
        else if (byRewardType == (byte)EMoneyType.eCoupon_Evolve ||
                 byRewardType == (byte)EMoneyType.eCoupon_Upgrade ||
                 (byRewardType >= (byte)EMoneyType.eUnitCoupon && 		// Inclusive
                  byRewardType <= (byte)EMoneyType.eItemCounpon_4_6)	// Inclusive
        )
        {
            strMakeName = MakeUpgradeStepCoupon( (EMoneyType)byRewardType ) + " x " + nValue.ToString() + Strings.GetSTR( "UI0217" );
        }
        else
        {
            strMakeName = JData.GetMoneyTypeText( (EMoneyType)byRewardType ) + " " + nValue.ToString() + Strings.GetSTR( "UI0217" );
        }

		return strMakeName;
	}
	
	// 복불복 항아리 쿠폰 사용처 변경으로 인한 쿠폰 출력 방식 변경
	string MakeUpgradeStepCoupon( EMoneyType eRewardType )
	{
		// Label = UI0792 text + step range + " " + type text. eItemCoupon and eUnitCoupon always
		// show "3~6". A coupon type missing from the switch, such as eCoupon_Upgrade, adds no step
		// text.
		string strCoupon = Strings.GetSTR( "UI0792" ); 			// 강화된 강화서
		
		if( eRewardType == EMoneyType.eItemCoupon ||
		    eRewardType == EMoneyType.eUnitCoupon
		   )
		{
			strCoupon += "3~6";
		}
		else 
		{
			string strUpgradeStep = string.Empty;
			switch( eRewardType )
			{
				case EMoneyType.eUnitCounpon_1:
				case EMoneyType.eItemCounpon_1: 	strUpgradeStep = "1"; 	break;
				case EMoneyType.eUnitCounpon_2:
				case EMoneyType.eItemCounpon_2: 	strUpgradeStep = "2"; 	break;
				case EMoneyType.eUnitCounpon_3:
				case EMoneyType.eItemCounpon_3: 	strUpgradeStep = "3"; 	break;
				case EMoneyType.eUnitCounpon_4:
				case EMoneyType.eItemCounpon_4: 	strUpgradeStep = "4"; 	break;
				case EMoneyType.eUnitCounpon_5:
				case EMoneyType.eItemCounpon_5:		strUpgradeStep = "5";	break;
				case EMoneyType.eUnitCounpon_6:
				case EMoneyType.eItemCounpon_6:		strUpgradeStep = "6";	break;
				
				case EMoneyType.eUnitCounpon_1_3:
				case EMoneyType.eItemCounpon_1_3: 	strUpgradeStep = "1~3"; break;
				case EMoneyType.eUnitCounpon_2_4:
				case EMoneyType.eItemCounpon_2_4: 	strUpgradeStep = "2~4"; break;
				case EMoneyType.eUnitCounpon_2_5:
				case EMoneyType.eItemCounpon_2_5:	strUpgradeStep = "2~5"; break;
				case EMoneyType.eUnitCounpon_4_6:
				case EMoneyType.eItemCounpon_4_6: 	strUpgradeStep = "4~6"; break;
			}
		
			strCoupon += strUpgradeStep;
		}
		
		strCoupon += " " + JData.GetMoneyTypeText( eRewardType );
		
		return strCoupon;
	}

	/// <summary>
	/// Looks up the first post with a matching UID in the shown list and removes both it and its
	/// row component. If no post matches, nothing is removed but the list is still rebuilt.
	/// </summary>
	public void RemoveItem( long nUID )
	{
		int nIndex = -1;
		for( int i = 0; i < m_listPostInfo.Count; ++i )
		{
			if( m_listPostInfo[i].m_nPostUID == nUID )
			{
				m_listPostInfo.RemoveAt( i );
				m_listPostContent.RemoveAt( i );
				nIndex = i;
				break;
			}			
		}
		
		if( nIndex > -1 )
		{
			string strIndex = "{index:" + nIndex + "}";
			
			Transform tmpTrans = m_uiList.transform.FindChild( strIndex );
			if( tmpTrans )
			{
				// The rebuild below destroys every row anyway. Destroying this one by name only
				// takes it out a moment sooner.
				GameObject.Destroy( tmpTrans.gameObject );
			}			
		}
		
		RefreshPostList( m_listPostInfo );			

		// Once a tab is emptied, its new flag is dropped and the badges are updated.
		if( m_listPostInfo.Count == 0 )
		{
			switch( m_eCurListType )
			{
				case EListType.eItem	:	Info.newPost	= false;	break;
				case EListType.eCoupon	:	Info.newCoupon	= false;	break;
			}
			ActiveNewIcon( Info.newPost, Info.newCoupon );
		}
	}

	#region Get
	public EListType GetCurListType()
	{
		return m_eCurListType;
	}

	public ESortType GetCurSortType()
	{
		return m_eCurSortType;
	}
	#endregion // Get
}
