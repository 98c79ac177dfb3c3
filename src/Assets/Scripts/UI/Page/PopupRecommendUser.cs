/*
 * Recommender-entry popup: Awake registers it in Info and finds its labels, Start shows the cubic
 * reward as "x<n>", and recommenderNick hands back whatever was typed into the Input label.
 */
using UnityEngine;
using ContainerSys;
using JDefine;

public class PopupRecommendUser : GUIPageTiny 
{
	UILabel m_uiNick;
	UILabel m_uiRewardCnt;

	void Awake()
	{
		Info.puRecommendUser = this;

		Transform tmpTrans = transform.FindChild( "UserID" );
		m_uiNick = Any.GetChild<UILabel>( tmpTrans, "Input" );

		tmpTrans = transform.FindChild( "static1" );
		m_uiRewardCnt = Any.GetChild<UILabel>( tmpTrans, "RewardCnt" );

	}

	public override void Start ()
	{
		base.Start ();	

		if( m_uiRewardCnt != null )
		{
			m_uiRewardCnt.text = "x" + JData.Settings.m_jDictStaticInfo.m_nRecommendCubic.ToString();  
		}
	}


	public string recommenderNick
	{
		get{ return m_uiNick.text; }
	}
}
