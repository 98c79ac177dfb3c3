/*
 * Large chat window with a normal tab and a guild tab. OnFocus looks up its widgets again each
 * time, settles which tab is active, and builds a pool of Info.sMaxChatContent chat-label clones
 * once. RefreshChatBox fills the pool from the active tab's message list, and RefreshContentPos
 * stacks the labels bottom-up. OnSubmit sends the input as a speaker item, a normal chat or a
 * guild chat, or logs into the chat server again when no channel is set. ChangeChatTab adds a
 * greeting once per tab.
 */
using System.Collections.Generic;
using ContainerSys;
using JDict;
using JDefine;
using JNetSys;
using SceneSys;
using UnityEngine;

public class PopupChatLargeBox : GUIPage
{
	/// <summary>
	/// Static flag that is set by UseSpeaker and cleared on cancel or after a send. It decides
	/// whether OnSubmit spends a speaker item.
	/// </summary>
	public static bool useSpeaker = false;

	/// <summary>
	/// One entry per tab, recording whether that tab's greeting has already been added. It lasts as
	/// long as this component does.
	/// </summary>
	bool[]					m_bFirstChangeTab;

	UIInput					m_uiInput;
	UILabel					m_uiChannel;
	UILabel					m_uiNumSpeaker;
	UITable					m_uiScrollTable;
	UIPanel					m_scrollPanel;
	UIScrollView			m_scrollView;
	UIScrollBar				m_uiScrollBar;
	
	UIWidget				m_uiDraggablePanel_Widget;		//DraggablePanel widget
	Transform				m_draggablePanel;				//벽
	GameObject				m_objSpeaker;
	GameObject				m_objChangeChannel;
	UIToggle				m_uiAlarmHideToggle;
	UIToggle[]				m_uiToggle;
	

	/// <summary>
	/// Vertical space that RefreshContentPos adds before each message.
	/// </summary>
	float					gap_part = 30.0f;				//채팅 내용 사이의 간격
	/// <summary>
	/// Labels measured wider than this are switched to ShrinkContent and wrapped to this width.
	/// </summary>
	float					widthLimit = 900.0f;

	public GameObject		objPrefab;
	/// <summary>
	/// Index i of this list and of m_listContentChat refer to the same pooled clone.
	/// </summary>
	List<UILabel>			m_listContent = new List<UILabel>();
	List<FrameChat>			m_listContentChat = new List<FrameChat>();

	#region MonoBehaviour override
	void Awake()
	{
		Info.puChatLargeBox = this;

		m_bFirstChangeTab = new bool[(int)Info.EChatTabType.ChatTabMax];
		m_bFirstChangeTab[(int)Info.EChatTabType.eChatNormal] = false;
		m_bFirstChangeTab[(int)Info.EChatTabType.eChatGuild] = false;
	}
	#endregion MonoBehaviour override

	#region GUIPage override
	public override void OnFocus()
	{
		base.OnFocus();

		if (JPage.obj != null)
			JPage.obj.bShowChatBox = true;

		// [UI] Init
		Transform trMode = transform.FindChild("ModeNormal");
		if (trMode == null) return;


		// [UI] Channel
		m_uiChannel = Any.GetChild<UILabel>(trMode, "Label");
		if(m_uiChannel)
		{
			int channel = Info.sCurChatChannel;
			// -1 means no channel is set, and it is shown as channel 0.
			if (channel == -1)
				channel = 0;
			m_uiChannel.text = channel + " " + Strings.GetSTR("UI0454");
		}

		// [UI] Speaker
		Transform trSpeaker = transform.FindChild("BtnSpeaker");
		m_objSpeaker = trSpeaker.gameObject;
		// The count label is only looked up when the button is visible. Otherwise m_uiNumSpeaker
		// can stay null, which is why later updates check it first.
		m_objSpeaker.SetActive(Info.jAccountInfo.m_sSpeakerItemNum > 0);
		m_objChangeChannel = transform.FindChild("BtnChange").gameObject;

		// [UI] Speaker Desc
		if (m_objSpeaker.activeSelf)
		{
			m_uiNumSpeaker = Any.GetChild<UILabel>(trSpeaker, "Label");
			m_uiNumSpeaker.text = Strings.GetSTR("UI0536", Info.jAccountInfo.m_sSpeakerItemNum.ToString());
		}

		// [UI] Input
		trMode = transform.FindChild("ChatInput");
		if (trMode == null) return;
		Transform trInput = trMode.FindChild("Input");
		if(trInput)
		{
			m_uiInput = trInput.GetComponent<UIInput>();
			m_uiInput.onCanceled = OnCanceled;
		}

		// [UI] DraggablePanel
		m_draggablePanel = transform.FindChild("DraggablePanel");
		if (null != m_draggablePanel)
		{
			m_uiDraggablePanel_Widget = m_draggablePanel.GetComponent<UIWidget>();
			if (null != m_uiDraggablePanel_Widget)
			{
				m_uiDraggablePanel_Widget.depth = transform.GetComponent<UIPanel>().depth + 2;
			}
			m_uiScrollBar = Any.GetChild<UIScrollBar>(m_draggablePanel, "VScroll");
			// From here on the field refers to the inner scroll child. The scroll bar came from
			// the outer object, and the pooled clones are parented to this inner one.
			m_draggablePanel = m_draggablePanel.FindChild("UIDraggablePanel");
		}

		if(null != m_draggablePanel)
		{
			m_scrollView = m_draggablePanel.GetComponent<UIScrollView>();
			m_scrollPanel = m_draggablePanel.GetComponent<UIScrollView>().panel;
			// Kept off until RefreshContentPos has placed the labels, and that method enables it
			// again.
			m_scrollView.enabled = false;
		}

		m_uiAlarmHideToggle = Any.GetChild<UIToggle>(transform, "OptHideNormalAlarm");
		if (null != m_uiAlarmHideToggle)
			m_uiAlarmHideToggle.value = Any.options[(int)Options.OptionsKey.ChatAlarmHide].on;

		// Toggle
		m_uiToggle = new UIToggle[(int)Info.EChatTabType.ChatTabMax];
		m_uiToggle[(int)Info.EChatTabType.eChatNormal] = Any.GetChild<UIToggle>(transform, "ModeNormal");
		m_uiToggle[(int)Info.EChatTabType.eChatGuild] = Any.GetChild<UIToggle>(transform, "ModeGuild");

		if(false == Info.bJoinGuild && Info.eCurChatTabType == Info.EChatTabType.eChatGuild)
		{
			// 길드 채팅중에 길드 탈퇴한 경우 일반 채팅으로 바꿔줌
			Info.eCurChatTabType = Info.EChatTabType.eChatNormal;
		}
		
		ChangeTab(Info.eCurChatTabType);
		EnableGuildChatTab(Info.bJoinGuild);

		// 채팅 내용 묶음
		if(objPrefab)
		{
			// A null normal list ends OnFocus here, so HideChatAlarm and RefreshChatBox are
			// skipped.
			if (Info.listChatContent == null) return;

			// The pool is built only on the first focus and reused after that. Its size caps how
			// many messages can be shown.
			if(m_listContent.Count == 0)
			{
				for (int i = 0; i < Info.sMaxChatContent; ++i)
				{
					GameObject clone = GUIMgr.single.Create(objPrefab);
					clone.name = string.Format("chat index:{0}", i);
					clone.transform.parent = m_draggablePanel;
					clone.AddComponent<UIDragScrollView>().scrollView = m_draggablePanel.GetComponent<UIScrollView>();
					m_listContent.Add(clone.GetComponent<UILabel>());
					m_listContentChat.Add(clone.GetComponent<FrameChat>());
					clone.SetActive(false);
				}
			}
		}							 
		
		SceneSys.JPage.obj.HideChatAlarm();

		RefreshChatBox();
	}

	public override void OnHide()
	{
		base.OnHide();

		JPage.obj.bShowChatBox = false;
	}
	#endregion GUIPage override

	/// <summary>
	/// Hides every label, then turns one back on for each message, up to the pool size. Each
	/// message's wrapped text is cached in final and init_final, so measuring, wrapping and the
	/// entry animation happen only the first time a message is shown.
	/// </summary>
	public void RefreshChatBox()
	{
		SetContentActive(false);

		if (m_uiNumSpeaker)
		{
			m_uiNumSpeaker.text = Strings.GetSTR("UI0536", Info.jAccountInfo.m_sSpeakerItemNum.ToString());
		}

		bool bGuildTab = Info.eCurChatTabType == Info.EChatTabType.eChatGuild;
		List<Info.ChatContent> listChatContent = bGuildTab ? Info.listGuildChatContent : Info.listChatContent;
		
		if (listChatContent == null) return;
		
		// 초기화.
		if(listChatContent.Count == 0)
		{
			for (int i = 0; i < m_listContent.Count; ++i)
			{
				if (m_listContent[i].gameObject.activeSelf)
					m_listContent[i].gameObject.SetActive(false);
			}
		}
		else
		{
			int firstInitIndex = -1;
			for (int i = 0; i < m_listContent.Count; ++i)
			{
				if (i >= listChatContent.Count)
					break;

				UILabel	uiLabel = m_listContent[i];
				FrameChat frameChat = m_listContentChat[i];

				Info.ChatContent chat = listChatContent[i];

				// Already measured, so the cached text is reused.
				if (chat.init_final)
				{
					uiLabel.text = chat.final;
				}
				else
				{
					// ResizeFreely lets the label take the text's natural width so it can be
					// measured. If it is wider than 900, the label is fixed at 900 and the wrapped
					// text is kept in chat.final.
					uiLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
					frameChat.SetText(chat.text);
					float labelWidth = uiLabel.width;
					if (labelWidth > widthLimit)
					{
						uiLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
						uiLabel.width = (int)widthLimit;
						uiLabel.Wrap(chat.text, out chat.final);
						uiLabel.text = chat.final;
					}
					else
						chat.final = chat.text;

					chat.init_final = true;

					if (firstInitIndex < 0)
						firstInitIndex = i;

					// Place of this message among the ones being shown for the first time in this
					// pass. For example, with 10 messages and the first new one at index 6, index
					// 8 gets 2/4 = 0.5.
					float fDepthRate = ((float)(i - firstInitIndex) / ((float)listChatContent.Count - firstInitIndex));
					frameChat.StartAni(fDepthRate);
				}

				uiLabel.AssumeNaturalSize();

				// Messages from an earlier day show month/day. Messages from today show
				// hour:minute without zero padding, for example "9:5".
				if (chat.date_time.Date != System.DateTime.Now.Date)
				    frameChat.SetTime(chat.date_time.ToString("MM/dd"));
				else
				    frameChat.SetTime(chat.date_time.ToString("H:m"));

				uiLabel.gameObject.SetActive(true);
			}
		
			RefreshContentPos();
		}
	}

	// 채팅을 모두 ACTIVE OFF 
	public void SetContentActive(bool bActive)
	{
		if (m_listContent == null) return;
		for (int i = 0; i < m_listContent.Count; ++i)
		{
			if (m_listContent[i].gameObject.activeSelf)
				m_listContent[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Starts at the bottom of the clip region and walks pool indices from last to first, adding
	/// the gap, placing the label and then adding its height. The highest index ends up lowest. For
	/// example, a 400-high clip starts at -200, the first label goes to -170, and with height 40
	/// the next starts from -130.
	/// </summary>
	private void RefreshContentPos()
	{
		// Sort
		bool bGuildTab = (Info.eCurChatTabType == Info.EChatTabType.eChatGuild) ? true : false;
		List<Info.ChatContent> listChatContent = bGuildTab ? Info.listGuildChatContent : Info.listChatContent;
		float localPosY = m_scrollPanel.baseClipRegion.w * -0.5f;
		for (int i = (m_listContent.Count - 1); i > -1; --i)
		{
			if (i >= listChatContent.Count)
				continue;

			Info.ChatContent chat = listChatContent[i];
			if (chat == null)
				continue;


			UILabel label = m_listContent[i];
			localPosY += gap_part;
			label.GetComponent<FrameChat>().Refresh(chat.from, localPosY);
			localPosY += label.height;
		}

		m_scrollView.enabled = true;
	}

	public void RefreshChatChannel()
	{
		if(m_uiChannel)
		{
			int channel = Info.sCurChatChannel;
			if (channel == -1)
				channel = 0;
			m_uiChannel.text = channel + " " + Strings.GetSTR("UI0454");
		}

		// Clearing the input after a channel change drops any half-typed text.
		if(m_uiInput)
			m_uiInput.value = string.Empty;
	}

	/// <summary>
	/// Selects the input and disables the speaker button until a send or a cancel.
	/// </summary>
	public void UseSpeaker()
	{
		Debug.Log("Speaker Chat Selected");

		m_uiInput.isSelected = true;
		m_objSpeaker.GetComponent<UIButtonMessage>().ButtonEnable(false);
		useSpeaker = true;
	}

	/// <summary>
	/// Assigned as the input's onCanceled handler in OnFocus.
	/// </summary>
	private void OnCanceled()
	{
		if (m_uiInput == null)
			return;

		useSpeaker = false;
		m_objSpeaker.GetComponent<UIButtonMessage>().ButtonEnable(true);
	}

	public void EndSpeaker()
	{
		Debug.Log("Speaker Chat Released");

		if (m_uiNumSpeaker)
			m_uiNumSpeaker.text = Strings.GetSTR("UI0536", Info.jAccountInfo.m_sSpeakerItemNum.ToString());
	}

	/// <summary>
	/// Empty input returns early. Banned words are replaced in a copy, and the scroll bar is pushed
	/// to the end before anything is sent.
	/// </summary>
	public void OnSubmit()
	{
		if (m_uiInput == null)
			return;

		if (m_uiInput.value.Length == 0)
			return;

		string str = m_uiInput.value;
		Strings.ReplaceBanChat(ref str);

		m_uiScrollBar.value = 1.0f;		

		// With no channel, the text is neither sent nor cleared. A system message is added instead
		// and a chat login request goes out.
		if (Info.sCurChatChannel == -1)
		{
			// 채널 재설정.
			Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0129")));
			RefreshChatChannel();
			RefreshChatBox();

			// 채널 재설정. 채팅 서버에 실제 로그인 루트(로그인 패킷 보냄) 추가.
			JChatNetClient.Obj.Login_REQ(Info.jAccountInfo.m_nAccountUID);
		}
		else
		{
			// Speaker mode wins over the tab and goes through JNetClient instead of the chat
			// client.
			if (useSpeaker)
			{
				JNetClient.Obj.SpeakerItemUse_REQ(str);
			}
			else
			{
				if (Info.eCurChatTabType == Info.EChatTabType.eChatNormal)
				{
					JChatNetClient.Obj.Chat_REQ(str);
				}
				else if (Info.eCurChatTabType == Info.EChatTabType.eChatGuild)
				{
					JChatNetClient.Obj.Guild_Chat_REQ(str);
				}
			}
			m_uiInput.value = string.Empty;
			useSpeaker = false;
			m_objSpeaker.GetComponent<UIButtonMessage>().ButtonEnable(true);
		}
	}

	/// <summary>
	/// Greetings are added only the first time each tab is chosen. The normal greeting includes the
	/// current channel number.
	/// </summary>
	public void ChangeChatTab(Info.EChatTabType eType)
	{
		// 정보 설정
		Info.eCurChatTabType = eType;

		// 첫 접속 인사
		string systemMessage = string.Empty;

		switch(eType)
		{
			case Info.EChatTabType.eChatNormal:
				if(false == m_bFirstChangeTab[(int)Info.EChatTabType.eChatNormal])
				{
					m_bFirstChangeTab[(int)Info.EChatTabType.eChatNormal] = true;
					systemMessage = Strings.GetSTR("UI0123", Info.sCurChatChannel.ToString());
					Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, systemMessage));
				}
				break;
			case Info.EChatTabType.eChatGuild:
				if (false == m_bFirstChangeTab[(int)Info.EChatTabType.eChatGuild])
				{
					m_bFirstChangeTab[(int)Info.EChatTabType.eChatGuild] = true;
					systemMessage = Strings.GetSTR("UI0563");
					Info.listGuildChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, systemMessage));
				}
				break;
			default:
				break;
		}
		
		ChangeTab(eType);
		// Drag amount 1,1 scrolls to the end so the newest messages are in view.
		m_scrollView.SetDragAmount(1.0f, 1.0f, false);

		RefreshChatBox();
	}

	/// <summary>
	/// Updates only the toggles and buttons. The channel button appears only on the normal tab, and
	/// the speaker button only on the normal tab when items are held.
	/// </summary>
	private void ChangeTab(Info.EChatTabType eType)
	{
		m_uiToggle[(int)Info.EChatTabType.eChatNormal].value = eType == Info.EChatTabType.eChatNormal;
		m_uiToggle[(int)Info.EChatTabType.eChatGuild].value = eType == Info.EChatTabType.eChatGuild;

		// 탭에 따른 버튼 구성 차이
		m_objChangeChannel.SetActive(eType == Info.EChatTabType.eChatNormal);																		// 일반 채팅 일 때
		m_objSpeaker.SetActive(eType == Info.EChatTabType.eChatNormal && Info.jAccountInfo.m_sSpeakerItemNum > 0);		//확성기 표시
	}

	public void EnableGuildChatTab(bool bEnable)
	{
		// Both the toggle and its collider are switched, so a disabled guild tab cannot be
		// clicked.
		m_uiToggle[(int)Info.EChatTabType.eChatGuild].enabled = bEnable;
		BoxCollider collider = m_uiToggle[(int)Info.EChatTabType.eChatGuild].transform.GetComponent<BoxCollider>();
		if (null != collider)
		{
			collider.enabled = bEnable;
		}
	}

	public void CheckNormalChatAlarmHide()
	{
		bool bHide = m_uiAlarmHideToggle.value;
		// Saves the hide-alarm toggle into the shared options.
		Any.options[(int)Options.OptionsKey.ChatAlarmHide].SetState(bHide);
	}
}
