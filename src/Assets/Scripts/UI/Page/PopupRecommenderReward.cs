/*
 * Fills the recommender reward panel: Awake removes any existing children of RewardList, then adds
 * one FrameRecommendReward per entry of the reward dictionary, passing each one the entry's level
 * and reward value.
 */
using UnityEngine;
using ContainerSys;
using JClass;
using JDict;

public class PopupRecommenderReward : GUIPageTiny
{
	UISprite m_uiRewardList;

	void Awake()
	{
		m_uiRewardList = Any.GetChild<UISprite>( transform, "RewardList" );

		for( int i = 0; i < m_uiRewardList.transform.childCount; ++i ) 
		{
			GameObject.Destroy( m_uiRewardList.transform.GetChild( i ).gameObject );
		}

		int nIndex = 0;
		foreach( System.Collections.Generic.KeyValuePair<byte, JDictRewardRecommendInfo> kvPair in JData.Reward.dictRewardRecommendInfo )
		{
			GameObject cloneObj = GUIMgr.single.Create( GUIContainer.single.GetGUI( "FrameRecommendReward" ) );
			cloneObj.transform.parent 		= m_uiRewardList.transform;
			// Rows stack 60 units apart going down from y 210, so indices 0, 1 and 2 sit at 210,
			// 150 and 90.
			cloneObj.transform.localPosition= new Vector3( 55, 210 - 60 * nIndex, 0 );
			cloneObj.transform.localScale	= Vector3.one;

			cloneObj.GetComponent<FrameRecommendReward>().SetReward( kvPair.Value.m_byLv, kvPair.Value.m_jDictRewardInfo.m_nValue );

			++nIndex;
		}
	}
}
