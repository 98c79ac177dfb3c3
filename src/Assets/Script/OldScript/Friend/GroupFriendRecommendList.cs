/*
 * Shows friend search results and sends the nickname searches typed into the chat input field.
 * Results arrive through RefreshRecommendFriendList, which builds rows of the recommend kind and
 * hides the not-found message.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;

public class GroupFriendRecommendList : GroupFriendMgr
{
	//친구 관리 - 검색 친구 리스트
	UIInput m_uiInput;
	Transform m_transEmptySearch;

	#region public func
	public void RefreshRecommendFriendList( List<JFriendInfo> listInfo )
	{
		RefreshList( listInfo, ListType.eRecommend );
		ActiveEmptySearchDesc( false );
    }

	//검색어를 찾지 못했을 경우
	public void ActiveEmptySearchDesc( bool bActive )
	{
		// Changes the active state only when it differs from the current one.
		if( m_transEmptySearch != null )
			if( m_transEmptySearch.gameObject.activeSelf != bActive )
				m_transEmptySearch.gameObject.SetActive( bActive );
	}

	/// <summary>
	/// Empty input is ignored. Input longer than 8 characters shows a message box and is left in
	/// the field. Any other input is sent as a nickname search request, and the field is cleared.
	/// </summary>
	public void OnSubmit()
	{
		if( m_uiInput != null )
		{
			if( m_uiInput.value.Length == 0 )
				return;

			if( m_uiInput.value.Length > 8 )
			{
				SceneSys.JPage.obj.MsgBoxConfirm( Strings.GetSTR( "UI0394" ) );
				return;
			}

			JNetSys.JNetClient.Obj.FriendNickSearch_REQ( m_uiInput.value );
			m_uiInput.value = string.Empty;
		}
	}
	#endregion

	protected override void Awake()
	{
		base.Awake();

		Transform trInfo = transform.FindChild( "Info" );
		// An early return here also leaves m_transEmptySearch unset, so the not-found message
		// can't be toggled.
		if( trInfo == null )
			return;

		trInfo = trInfo.FindChild( "ChatInput" );
		if( trInfo == null )
			return;

		m_uiInput = Any.GetChild< UIInput >( trInfo, "Input" );

		m_transEmptySearch = transform.FindChild( "EmptySearchDesc" );
    }
}
