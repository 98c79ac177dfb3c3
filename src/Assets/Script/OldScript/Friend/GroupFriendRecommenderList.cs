/*
 * Shows the list of candidate-friend requests with a count label measured against the recommend
 * maximum. RefreshRecommenderList builds the rows through RefreshList, then writes "count / max"
 * and a limit text that both use the same maximum from the static settings.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class GroupFriendRecommenderList : GroupFriendMgr
{
	//친구 관리 - 후보 친구 요청 목록
	UILabel m_uiFriendNum;
	UILabel m_uiLimitNum;

	#region public func
	public void RefreshRecommenderList( List<JFriendInfo> listInfo )
	{
		RefreshList( listInfo, ListType.eRecommender );

		//친구 인원
		m_uiFriendNum.text = listInfo.Count.ToString() + " / " + JData.Settings.m_jDictStaticInfo.m_byRecommendMaxCount.ToString();
		// The limit label is optional and may be absent.
		if( m_uiLimitNum )
			m_uiLimitNum.text = Strings.GetSTR( "UI0670", JData.Settings.m_jDictStaticInfo.m_byRecommendMaxCount.ToString() );
    }
	#endregion

	protected override void Awake()
	{
		base.Awake();

		Transform trInfo = transform.FindChild( "Info" );
		if( trInfo )
		{
			m_uiFriendNum = Any.GetChild< UILabel >( trInfo, "Num" );
			m_uiLimitNum = Any.GetChild< UILabel >( trInfo, "LimitDesc" );
		}
    }
}
