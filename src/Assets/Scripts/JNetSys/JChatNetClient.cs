/*
 * Runs a TCP client for the chat server as a lazily created singleton with its own worker thread.
 * Request methods build events and queue them through PushSendEvt; the worker drains that queue
 * every 50 ms, connects when needed, starts asynchronous receiving and sends each event with one
 * write in flight at a time. Incoming bytes are split into length-prefixed frames, decrypted and
 * queued as events. Dispatch removes one per call and routes it to the handler registered for its
 * ID, or to error handling when the server's return code is not OK. Handlers update the shared
 * Info state and the chat UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UtilSys;

namespace JNetSys
{
	/// <summary>
	/// Maps chat-server event IDs to handler methods through the base mapper. The state below is
	/// shared between the worker thread, the socket callbacks and the callers of Dispatch and the
	/// request methods.
	/// </summary>
	internal class JChatNetClient : UtilSys.JEvtMapper
	{
		//Thread
		protected Thread m_thLoop;
		/// <summary>
		/// Target of every connect attempt; set in the constructor and replaced by SetServerIP.
		/// </summary>
		protected IPEndPoint m_ipEndPoint;
		/// <summary>
		/// Current socket: null before the first connect and after SocketClose, and replaced on
		/// each connect attempt, so callbacks compare against it to ignore stale sockets.
		/// </summary>
		protected Socket m_socClient;
		/// <summary>
		/// Set true only by OnConnectResult on success; Connect returns it and SocketClose clears
		/// it. Heartbeats are queued only while it is true.
		/// </summary>
		protected bool m_bConnect;

		/// <summary>
		/// Channel count from the login reply, copied to Info.sMaxChatChannel.
		/// </summary>
		protected short m_sMaxChannelNum;

		//Recv
		protected List<byte> m_listBuff;
		/// <summary>
		/// Length of the frame being assembled, header included; 0 means the next two buffered
		/// bytes are a header still to be read. It is kept across receive calls while a frame is
		/// incomplete.
		/// </summary>
		protected int m_nTotalPacketSize;

		/// <summary>
		/// Time of the last heartbeat check; the loop compares against it on every pass.
		/// </summary>
		protected DateTime m_tTick;

		/// <summary>
		/// Producer side of the outgoing double buffer: PushSendEvt adds here under m_lockObject.
		/// </summary>
		protected Queue<JEvtSys.JEvent> m_queWait = new Queue<JEvtSys.JEvent>();
		/// <summary>
		/// Consumer side, touched only by the worker thread after the swap, so draining it needs no
		/// lock.
		/// </summary>
		protected Queue<JEvtSys.JEvent> m_queProcess = new Queue<JEvtSys.JEvent>();
		protected object m_lockObject = new object();
		/// <summary>
		/// Decoded events from the receive callback, locked on itself and drained by Dispatch.
		/// </summary>
		protected Queue<JEvtSys.JEvent> m_queReceiveEvt = new Queue<JEvtSys.JEvent>();
		/// <summary>
		/// Events handed to the socket; the head is the one currently being written, and a new
		/// write starts only when the queue goes from empty to one.
		/// </summary>
		protected Queue<JEvtSys.JEvent> m_queSend = new Queue<JEvtSys.JEvent>();

		/// <summary>
		/// Cleared by Shutdown; checked by Loop and by each Connect attempt.
		/// </summary>
		protected bool m_bLoopRun = true;
		/// <summary>
		/// Fallback endpoint, used when Info has no usable chat address.
		/// </summary>
		protected string m_strIP = "203.0.113.11";
		protected int m_nPort = 9994;

		protected int m_nAccountUID		= -1;
		/// <summary>
		/// Channel the client is in, -1 when none. SocketClose resets it, which stops heartbeats
		/// until a login or channel-change reply sets it again.
		/// </summary>
		protected short m_sJoinChannel	= -1;


		/// <summary>
		/// Each asynchronous receive fills this from offset 0, so ProcessBuffer must copy the bytes
		/// out before the next BeginReceive.
		/// </summary>
		protected byte[] m_arReveiceBuff = new byte[2048];
		/// <summary>
		/// Signalled by OnConnectResult so Connect can wait for the callback to finish.
		/// </summary>
		protected AutoResetEvent m_evtConnect = new AutoResetEvent(false);
		private static JChatNetClient m_jInstance = null;
		//------------------------------------------------------------------------
		/// <summary>
		/// 생성자
		/// </summary>
		//------------------------------------------------------------------------
		private JChatNetClient()
		{
			// Starts the heartbeat timer at construction, so the first heartbeat check passes 60
			// seconds later.
			m_tTick = DateTime.Now;

			// Uses Info's address only if the string is longer than five characters and the port
			// is positive; otherwise the built-in defaults apply.
			if (Info._ChatIp.Length > 5 && Info._ChatPort > 0)
			{
				IPAddress ipAddress = IPAddress.Parse(Info._ChatIp);
				m_ipEndPoint = new IPEndPoint(ipAddress, Info._ChatPort);
			}
			else
			{
				IPAddress ipAddress = IPAddress.Parse(m_strIP);
				m_ipEndPoint = new IPEndPoint(ipAddress, m_nPort);
			}

			// The worker thread starts as soon as the singleton exists, so the first access to Obj
			// begins the send loop.
			m_thLoop = new Thread(Loop);
			m_thLoop.Name = "JChatNetClient";
			m_thLoop.Start();
		}


		/// <summary>
		/// Registers the handler for each reply or notification ID. Dispatch looks handlers up
		/// here, and an ID without an entry is only logged.
		/// </summary>
		protected override void InitializeJEvtMapper()
		{
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Login_ACK,				OnCHS_Login_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Chat_ACK,				OnCHS_Chat_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Chat_NOT,				OnCHS_Chat_NOT);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_ChangeChannel_ACK,		OnCHS_ChangeChannel_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_UserGetNotice_NOT,		OnCHS_UserGetNotice_NOT);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Guild_Chat_NOT,			OnCHS_Guild_Chat_NOT);

			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Guild_Chat_ACK,			OnCHS_Guild_Chat_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Guild_Chat_Join_ACK,	OnCHS_Guild_Chat_Join_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Guild_Chat_Withdrawal_ACK, OnCHS_Guild_Chat_Withdrawal_ACK);
			m_jevtMapper.Add((int)JEvtSys.EEventID.eCHS_Guild_Chat_Breakup_ACK, OnCHS_Guild_Chat_Breakup_ACK);
		}

		#region Chat
		/// <summary>
		/// Sends the account UID followed by the auth code taken from the main network client; the
		/// field order must match what the server reads.
		/// </summary>
		public void Login_REQ(int nAccountUID)
		{
			short sAuthCode = JNetClient.Obj.GetAuthCode();
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Login_REQ);
			jevt.Write()
				.Put(nAccountUID)
				.Put(sAuthCode);	//no password ==> authcode

			PushSendEvt(jevt);
		}
		/// <summary>
		/// 채팅 메시지 보낸다.
		/// </summary>
		public void Chat_REQ(string strMsg)
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Chat_REQ);
			jevt.Write().Put(strMsg);
			PushSendEvt(jevt);
		}
		/// <summary>
		/// 채널 변경 리퀘스트를 보낸다.
		/// </summary>
		public void ChangeChannel_REQ(short sChannelNum)
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_ChangeChannel_REQ);
			jevt.Write().Put(sChannelNum);
			PushSendEvt(jevt);
		}
		/// <summary>
		/// 로그인 , 현작 채널 정보가 날라 온다.
		/// </summary>
		protected JEvtSys.JError OnCHS_Login_ACK(JEvtSys.JEvent jEvt)
		{
			List<JClass.JChatGuildMsg> listTemp = new List<JClass.JChatGuildMsg>();

			// Reads the joined channel, the channel count and a list of earlier guild messages, in
			// that order.
			jEvt.Read().Get(ref m_sJoinChannel).Get(ref m_sMaxChannelNum).Get(ref listTemp);

			Info.sCurChatChannel = m_sJoinChannel;
			Info.sMaxChatChannel = m_sMaxChannelNum;

			// A guild UID of -1 means no guild: the tab stays normal and the message backlog is
			// ignored.
			if (Info.jAccountInfo.m_jGuildInfo.m_nGuildUID != -1)
			{
				Info.eCurChatTabType = Info.EChatTabType.eChatGuild;

				for (int i = 0; i < listTemp.Count; ++i)
				{
					// Backlog messages are added with the flag true, unlike live guild messages in
					// OnCHS_Guild_Chat_NOT, which pass false.
					SceneSys.JPage.obj.AddGuildChatMsg(listTemp[i], true);
				}

				Info.listGuildChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0563")));
			}
			else
				Info.eCurChatTabType = Info.EChatTabType.eChatNormal;

			//채팅창 들어가있으면.
			if (SceneSys.SceneMgr.single != null && SceneSys.JPage.obj != null && (int)SceneSys.SceneMgr.single.GetState() != (int)ESCENE_STATE.RENDER
				&& SceneSys.JPage.obj.bShowChatBox && Info.listChatContent != null)
			{
				// The system notice and refresh happen only when the scene manager and page exist,
				// the scene is not in RENDER state and the chat box is shown.
				Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0130")));

				if (Info.puChatLargeBox != null)
				{
					Info.puChatLargeBox.RefreshChatChannel();
					Info.puChatLargeBox.RefreshChatBox();
				}
			}

			return JEvtSys.JError.eFRET_OK;
		}
		protected JEvtSys.JError OnCHS_Chat_ACK(JEvtSys.JEvent jEvt)
		{
			return JEvtSys.JError.eFRET_OK;
		}
		/// <summary>
		/// 메시지 수신
		/// </summary>
		protected JEvtSys.JError OnCHS_Chat_NOT(JEvtSys.JEvent jEvt)
		{
			JClass.JChatMsg jMsg = new JClass.JChatMsg();
			jEvt.Read().Get(ref jMsg);

			SceneSys.JPage.obj.AddChatMsg(jMsg);
			return JEvtSys.JError.eFRET_OK;
		}
		protected JEvtSys.JError OnCHS_ChangeChannel_ACK(JEvtSys.JEvent jEvt)
		{
			// Replaces the joined channel with the server's value; normal chat history is cleared
			// before the join notice.
			jEvt.Read().Get(ref m_sJoinChannel);

			Info.sCurChatChannel = m_sJoinChannel;
			Info.listChatContent.Clear();

			PopupChatLargeBox jLargeChatBox = SceneSys.JPage.obj.GetPageComponent<PopupChatLargeBox>();

			// The join notice is added only when the large chat box component is found on the
			// page.
			if (jLargeChatBox)
			{
				jLargeChatBox.SetContentActive(false);
				Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0123", m_sJoinChannel.ToString())));
				jLargeChatBox.RefreshChatChannel();
				jLargeChatBox.RefreshChatBox();
			}

			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// 유저 보상 수령 통지
		/// </summary>
		protected JEvtSys.JError OnCHS_UserGetNotice_NOT(JEvtSys.JEvent jEvt)
		{
			JClass.JUserGetNotice jData = new JClass.JUserGetNotice();
			jEvt.Read().Get(ref jData);

			JClass.JChatMsg jMsg = new JClass.JChatMsg();
			jMsg.m_eType = JClass.EChatType.eShowReward;

			string strLocation = "Unknown";

			// Chooses a location label. Any other location type, or a random buy of another get
			// type, leaves "Unknown".
			switch (jData.m_eLocType)
			{
				case JClass.JUserGetNotice.ELocType.eEvolution:
					strLocation = Strings.GetSTR("UI0008");		// 진화
					break;
				case JClass.JUserGetNotice.ELocType.eInfinitiTop:
					strLocation = Strings.GetSTR("UI0415");		// 인피니티의 탑
					break;
                case JClass.JUserGetNotice.ELocType.eRandomBuy:
                    if( jData.m_eGetType == JClass.JUserGetNotice.EGetType.eUnit )
                        strLocation = Strings.GetSTR("UI0459");      // 유닛 뽑기
                    else if (jData.m_eGetType == JClass.JUserGetNotice.EGetType.eItem)
                        strLocation = Strings.GetSTR("UI0460");      // 아이템 뽑기
                    break;
			}

			string strRewardName = "Unknown";

			switch (jData.m_eGetType)
			{
				case JClass.JUserGetNotice.EGetType.eUnit:
					// The reward ID is narrowed to short for the dictionary lookup; if no entry is
					// found, the name stays "Unknown".
					JDict.JDictUnitInfo dUnit = JData.GetUnitInfo((short)jData.m_nGetID);
					if (dUnit != null)
						strRewardName = Strings.GetSTR("UI0461") + dUnit.m_byGrade + " " + Strings.GetSTR(Stat.codeClassName[(int)dUnit.m_eClass]) + " " + dUnit.m_strName;
					break;
				case JClass.JUserGetNotice.EGetType.eItem:
					JDict.JDictItemInfo dItem = JData.Item.GetItemInfo((short)jData.m_nGetID);
					if (dItem != null)
						strRewardName = Strings.GetSTR("UI0461") + dItem.m_byGrade + " " + dItem.m_strName;
					break;
			}

			// bGet selects which template, UI0458 or UI0457, wraps the reward name, based on the
			// numeric code of its last character. Example: a name ending in 'H' (code 72) gives
			// (72 - 16) % 28 = 0, so bGet is false and UI0457 is used; 'I' (73) gives 1, so UI0458
			// is used.
			bool bGet = true;
			if(strRewardName.Length > 0)
			{
				char endChar = strRewardName[strRewardName.Length - 1];
				bGet = !((endChar - 16) % 28 == 0);
			}

			// The final text is the location sentence and the reward sentence joined by a space.
			jMsg.m_strMsg = Strings.GetSTR("UI0456", jData.m_strNick, strLocation) + " " + Strings.GetSTR(bGet ? "UI0458" : "UI0457", strRewardName);

			SceneSys.JPage.obj.AddChatMsg(jMsg);
			return JEvtSys.JError.eFRET_OK;
		}


        #endregion

        #region Chat Guild
        /// <summary>
        /// 길드 채팅 보낸다.
        /// </summary>
        public void Guild_Chat_REQ(string strMsg)
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_REQ);
			jevt.Write().Put(strMsg);
			PushSendEvt(jevt);
		}

		protected JEvtSys.JError OnCHS_Guild_Chat_ACK(JEvtSys.JEvent jEvt)
		{
			return JEvtSys.JError.eFRET_OK;
		}
		/// <summary>
		/// 길드 채팅 수신
		/// </summary>
		protected JEvtSys.JError OnCHS_Guild_Chat_NOT(JEvtSys.JEvent jEvt)
		{
			JClass.JChatGuildMsg jMsg = new JClass.JChatGuildMsg();
			jEvt.Read().Get(ref jMsg);

			// Live guild message, added with false, unlike the backlog replays in the login and
			// join replies.
			SceneSys.JPage.obj.AddGuildChatMsg(jMsg, false);
			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// 길드 채팅 가입 리퀘스트
		/// </summary>
		public void Guild_Chat_Join_REQ()
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_Join_REQ);
			PushSendEvt(jevt);
		}

		protected JEvtSys.JError OnCHS_Guild_Chat_Join_ACK(JEvtSys.JEvent jEvt)
		{
			string strGuildBuffID = string.Empty;
			List<JClass.JChatGuildMsg> listTemp = new List<JClass.JChatGuildMsg>();

			// Reads the guild buff ID, then the backlog of guild messages.
			jEvt.Read().Get(ref strGuildBuffID).Get(ref listTemp);

			Info.bJoinGuild = true;

			for (int i = 0; i < listTemp.Count; ++i)
			{
				SceneSys.JPage.obj.AddGuildChatMsg(listTemp[i], true);
			}
			string strMessage	= Strings.GetSTR("UI0565", strGuildBuffID);
			// When the chat box is shown, the join message goes to the guild chat list and the
			// large box switches to the guild tab. Otherwise the message appears as a chat alarm.
			if (SceneSys.JPage.obj.bShowChatBox)
			{
				Info.listGuildChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, strMessage));

				if (Info.puChatLargeBox != null)
				{
					Info.puChatLargeBox.EnableGuildChatTab(true);
					Info.puChatLargeBox.ChangeChatTab(Info.EChatTabType.eChatGuild);
					Info.puChatLargeBox.RefreshChatBox();
				}
			}
			else
				SceneSys.JPage.obj.ShowChatAlarm(Info.ChatFrom.System, strMessage);

			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// 가입 승인 통지 [길드장->채팅서버]
		/// </summary>
		public void Guild_Chat_Accept_Join_NOT(int nAccountUID)
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_Accept_Join_NOT);
			jevt.Write().Put(nAccountUID);
			PushSendEvt(jevt);
		}

		public void Guild_Chat_Withdrawal_REQ()
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_Withdrawal_REQ);
			PushSendEvt(jevt);
		}

		protected JEvtSys.JError OnCHS_Guild_Chat_Withdrawal_ACK(JEvtSys.JEvent jEvt)
		{
			// Clears local guild state: the membership flag, the buff ID and the buff time.
			// Dispatch repeats the same steps for the GUILD_NOT_JOIN error.
			Info.bJoinGuild = false;

			Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
			Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;

			string strWithdrawal = Strings.GetSTR("UI0564");
			if (SceneSys.JPage.obj.bShowChatBox)
			{
				// The withdrawal message is added to normal chat only when the large box exists;
				// with the chat box hidden, it becomes an alarm instead.
				if (Info.puChatLargeBox != null)
				{
					Info.puChatLargeBox.ChangeChatTab(Info.EChatTabType.eChatNormal);
					Info.puChatLargeBox.EnableGuildChatTab(false);
					Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, strWithdrawal));
					Info.puChatLargeBox.RefreshChatBox();
				}
			}
			else
				SceneSys.JPage.obj.ShowChatAlarm(Info.ChatFrom.System, strWithdrawal);
			return JEvtSys.JError.eFRET_OK;
		}

		/// <summary>
		/// 길드채팅 강퇴 통지 [길드장->채팅서버]
		/// </summary>
		public void Guild_Chat_Kick_Withdrawal_NOT(int nAccountUID)
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_Kick_Withdrawal_NOT);
			jevt.Write().Put(nAccountUID);
			PushSendEvt(jevt);
		}

		public void Guild_Chat_Breakup_REQ()
		{
			JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Guild_Chat_Breakup_REQ);
			PushSendEvt(jevt);
		}

		protected JEvtSys.JError OnCHS_Guild_Chat_Breakup_ACK(JEvtSys.JEvent jEvt)
		{
			return JEvtSys.JError.eFRET_OK;
		}

		public void Change_Nick_REQ(int nAccountUID)
        {
            JEvtSys.JEvent jevt = new JEvtSys.JEvent(JEvtSys.EEventID.eCHS_Change_NICK_REQ);
            jevt.Write().Put(nAccountUID);
            PushSendEvt(jevt);
        }

		#endregion


		/// <summary>
		/// Creates the instance on first use without locking, which also starts its worker thread.
		/// </summary>
		public static JChatNetClient Obj
		{
			get
			{
				if (m_jInstance == null)
					m_jInstance = new JChatNetClient();

				return m_jInstance;
			}
		}

		/// <summary>
		/// The finalizer stops the worker and closes the socket.
		/// </summary>
		~JChatNetClient()
		{
			Shutdown();
		}

		/// <summary>
		/// 서버 종료
		/// </summary>
		public void Shutdown()
		{
			// The loop sees the cleared flag on its next pass. After 5 seconds the thread is
			// interrupted, which breaks its Sleep, and it gets 1 more second before the socket is
			// closed.
			m_bLoopRun = false;
			if (!m_thLoop.Join(5000))
			{
				m_thLoop.Interrupt();
				m_thLoop.Join(1000);
			}

			SocketClose();
		}
		/// <summary>
		/// 접속 서버 IP를 셋팅한다.
		/// </summary>
		public void SetServerIP(string strIP)
		{
			// Keeps the current port. This only affects the next connect, since an open socket is
			// not touched.
			m_strIP = strIP;

			IPAddress ipAddress = IPAddress.Parse(m_strIP);
			m_ipEndPoint = new IPEndPoint(ipAddress, m_nPort);
		}

		//이벤트 PUSH
		public void PushSendEvt(JEvtSys.JEvent jEvt)
		{
			// Null events are ignored. Events only wait here; the worker sends them on its next
			// pass.
			if (jEvt != null)
			{
				lock (m_lockObject)
				{
					m_queWait.Enqueue(jEvt);
				}
			}
		}
		//LOOP
		protected void Loop()
		{
			try
			{
				while (m_bLoopRun)
				{
					// An event pushed now goes out within about 50 ms, plus any time spent
					// connecting.
					Thread.Sleep(50);
					//-----------
					// 처리 할 이벤트가 있으면 가져온다.
					//-----------
					Queue<JEvtSys.JEvent> queTemp = m_queProcess;
					lock (m_lockObject)
					{
						// Swaps the two queues under the lock, so producers keep filling a fresh
						// queue while this thread drains the other without holding the lock.
						m_queProcess = m_queWait;
						m_queWait = queTemp;
					}
					//-----------
					// 처리 한다. ---여기서 패킷 스타트 한다.
					//-----------
					while (true)
					{
						if (m_queProcess.Count == 0)
							break;
						JEvtSys.JEvent jEvtValue = m_queProcess.Dequeue();
						// Each event connects first if needed; an event is dropped when connecting
						// fails.
						ProcessEvt(jEvtValue);
					}

					//-----------
					// 하트비트 보낸다.
					//-----------
					TimeSpan t = DateTime.Now - m_tTick;
					// The timer resets every 60 seconds. A heartbeat is queued only when connected
					// and in a channel, and it goes out on the next pass.
					if (t.TotalSeconds >= 60)
					{
						m_tTick = DateTime.Now;
						if (m_bConnect && m_sJoinChannel >= 0)
						{
							JEvtSys.JEvent jEvt = new JEvtSys.JEvent(JEvtSys.EEventID.eEIT_CHAT_HEARTBIT_NOT);
							PushSendEvt(jEvt);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception ends the worker thread and is only logged.
				Debug.Log("JTCPServer Loop Exception : " + e.ToString());
			}
		}
		//이벤트 처리
		protected void ProcessEvt(JEvtSys.JEvent jEvt)
		{
			// Connects on the first send, or on the next send after the socket was closed.
			if (m_socClient == null || m_socClient.Connected == false)
			{
				if (!Connect())
					return;

				m_socClient.UseOnlyOverlappedIO = true;

				// Receiving starts once per new connection; OnReceive then re-arms it after each
				// chunk.
				BeginReceive();
			}

			SendEvt(jEvt);
		}

		protected void BeginReceive()
		{
			try
			{
				m_socClient.BeginReceive(m_arReveiceBuff, 0, m_arReveiceBuff.Length, SocketFlags.None, OnReceive, null);
			}
			catch (Exception e)
			{
				Debug.Log("Receive Ex : " + e.ToString());
				SocketClose();
			}
		}

		/// <summary>
		/// Runs on a socket callback thread, not on the worker.
		/// </summary>
		private void OnReceive(IAsyncResult result)
		{
			if (m_socClient == null || !m_socClient.Connected)
				return;

			int nSize = 0;
			try
			{
				nSize = m_socClient.EndReceive(result);
			}
			catch (Exception e)
			{
				Debug.Log("OnReceive EndReceive Ex : " + e.ToString());
				SocketClose();
				return;
			}
			//접속 끊김
			if (nSize == 0)
			{
				// A zero-byte read means the peer closed the connection.
				SocketClose();
			}
			//Recv처리
			else if (ProcessBuffer(nSize))
			{
				//재시도
				if (m_socClient.Connected == false)
					return;
				// Re-arms the receive only after the chunk has been fully copied into m_listBuff,
				// since the next read reuses m_arReveiceBuff.
				BeginReceive();
			}
			else
			{
				//접속 끊김
				SocketClose();
			}
		}
		/// <summary>
		/// Appends the new bytes to the pending list and cuts out each complete frame. A frame
		/// starts with a 2-byte length, read by BitConverter in machine byte order, that counts the
		/// header itself. Example: 30 buffered bytes with a header of 12 give a 10-byte payload,
		/// leave 18 bytes and loop back to read the next header; with exactly 12 buffered, the
		/// frame is handled and the buffer reset; with fewer, it waits. A length below 0 or above
		/// 10 KB, or a failed decode, returns false, and the caller then closes the socket.
		/// </summary>
		protected bool ProcessBuffer(int nReceiveByte)
		{
			try
			{
				//싱글 스레드이긴 하나 동시에 접근할수 있여..
				if (m_listBuff == null)
					m_listBuff = new List<byte>();

				for (int i = 0; i < nReceiveByte; ++i)
				{
					m_listBuff.Add(m_arReveiceBuff[i]);
				}
				Debug.Log("ProcessBuffer : " + nReceiveByte + " m_nTotalPacketSize : " + m_nTotalPacketSize + " m_listBuff Count : " + m_listBuff.Count);

				int nSize = m_listBuff.Count;
				while (nSize >= 2)
				{
					if (m_nTotalPacketSize == 0)
					{
						//패킷의 전체사이즈
						byte[] byTotalTemp = new byte[2];
						m_listBuff.CopyTo(0, byTotalTemp, 0, 2);

						//총량
						m_nTotalPacketSize = BitConverter.ToInt16(byTotalTemp, 0);
						// A length out of range means the stream can no longer be framed.
						if (m_nTotalPacketSize < 0 || m_nTotalPacketSize > 10 * 1024)			//최대 10KB
						{
							return false;
						}
					}

					//완성
					if (nSize == m_nTotalPacketSize)
					{
						//Size 지우고..
						m_listBuff.RemoveRange(0, 2);

						//Data
						byte[] byTemp = m_listBuff.ToArray();
						if (!OnReceiveData(ref byTemp))
							return false;

						// Setting the list to null drops the consumed bytes; it is recreated on
						// the next chunk.
						m_listBuff = null;
						m_nTotalPacketSize = 0;
						break;
					}
					else if (nSize > m_nTotalPacketSize)
					{
						//완성된 패킷만큼 처리
						byte[] byTemp = new byte[m_nTotalPacketSize - 2];
						m_listBuff.CopyTo(2, byTemp, 0, m_nTotalPacketSize - 2);
						m_listBuff.RemoveRange(0, m_nTotalPacketSize);
						if (!OnReceiveData(ref byTemp))
							return false;

						nSize -= m_nTotalPacketSize;
						m_nTotalPacketSize = 0;
					}
					else
					{
						//다음 패킷 기다림
						break;
					}
				}
			}
			catch (Exception e)
			{
				Debug.Log("ProcessBuffer Ex : " + e.ToString());
				return false;
			}

			return true;
		}
		/// <summary>
		/// Decrypts one frame payload, reads a short event ID and a short return code, and keeps
		/// the rest as the event body, which is queued for Dispatch.
		/// </summary>
		protected bool OnReceiveData(ref byte[] byTemp)
		{
			try
			{
				byte[] arDecryptBuff;
				JUtil.DecryptData(byTemp, out arDecryptBuff);

				short nRetValue = -1;
				short nEID = -1;
				JEvtSys.JEventBuff jEvtBuff = new JEvtSys.JEventBuff(arDecryptBuff);
				jEvtBuff.Get(ref nEID).Get(ref nRetValue);

				JEvtSys.JEvent jevt = new JEvtSys.JEvent((JEvtSys.EEventID)nEID);
				jEvtBuff.Get(ref jevt.m_jBuff.m_listBuff);
				jevt.m_eRetValue = (JEvtSys.JError)nRetValue;
				Debug.Log("[RECV: ]" + Convert.ToString(jevt.m_eEventID));
				//------
				lock (m_queReceiveEvt)
				{
					// Locked on the queue itself because Dispatch dequeues from another thread.
					m_queReceiveEvt.Enqueue(jevt);
				}
			}
			catch (Exception e)
			{
				Debug.Log("OnReceiveData Ex : " + e.ToString());
				return false;
			}
			return true;
		}
		//전송
		public void SendEvt(JEvtSys.JEvent jSendEvt)
		{
			// When not connected, the event is only logged and dropped.
			if (m_socClient != null && m_socClient.Connected)
			{
				lock (m_queSend)
				{
					m_queSend.Enqueue(jSendEvt);
					// Starts a write only if the queue was empty before this event. Otherwise
					// OnSend starts it once the writes ahead of it finish, which keeps one write
					// in flight and preserves order.
					if (m_queSend.Count == 1)
					{
						BeginSend(jSendEvt);
					}
				}
			}
			else
			{
				Debug.Log("SendEvt Error not connected : " + jSendEvt.m_eEventID.ToString());
			}
		}

		private void BeginSend(JEvtSys.JEvent evtSend)
		{
			try
			{
				JEvtSys.JEventBuff jBuff = new JEvtSys.JEventBuff();
				// The plain layout is the event ID as a short followed by the body, and the whole
				// is encrypted.
				jBuff.Put((short)evtSend.m_eEventID).Put(evtSend.m_jBuff.m_listBuff);

				byte[] arrPacket = JUtil.EncryptData(jBuff.m_listBuff.ToArray());

				// The length prefix counts the encrypted data plus its own 2 bytes, matching what
				// ProcessBuffer expects. Example: 40 encrypted bytes give a prefix of 42 and a
				// 42-byte frame.
				byte[] byTotalSize = BitConverter.GetBytes((short)(arrPacket.Length + 2));
				byte[] byData = new byte[arrPacket.Length + 2];
				if (byTotalSize.Length != 2)
				{
					Debug.Log("BeginSend Size Error : " + byTotalSize.Length);
					return;
				}
				byData[0] = byTotalSize[0];
				byData[1] = byTotalSize[1];
				for (int i = 0; i < arrPacket.Length; ++i)
				{
					byData[i + 2] = arrPacket[i];
				}
				m_socClient.BeginSend(byData, 0, byData.Length, SocketFlags.None, OnSend, byData);
			}
			catch (Exception e)
			{
				Debug.Log("BeginSend : " + e.ToString());
				SocketClose();
			}
		}
		//데이타 전송 완료
		protected void OnSend(IAsyncResult result)
		{
			if (m_socClient == null || m_socClient.Connected == false)
				return;

			int nSize = 0;
			try
			{
				nSize = m_socClient.EndSend(result);
			}
			catch (Exception e)
			{
				Debug.Log("OnSend EndReceive Ex : " + e.ToString());
				SocketClose();
				return;
			}
			lock (m_queSend)
			{
				// Removes the finished event, then sends the next one via Peek so it stays at the
				// head while in flight.
				if (m_queSend.Count > 0)
					m_queSend.Dequeue();
				// A write of zero or fewer bytes is treated as a lost connection.
				if (nSize <= 0)
				{
					SocketClose();
				}
				else if (m_socClient != null && m_socClient.Connected == true )
				{
					JEvtSys.JEvent jSend = m_queSend.Count == 0 ? null : m_queSend.Peek();
					if (jSend != null)
					{
						BeginSend(jSend);
					}
				}
				else
				{
					SocketClose();
				}
			}
		}
		//소켓 종료
		protected void SocketClose()
		{
			// Shuts down only a connected socket; Close is called either way.
			if (m_socClient != null)
			{
				Debug.Log("JChatNetClient SocketClose " + m_socClient.Connected.ToString());
				if (m_socClient.Connected)
					m_socClient.Shutdown(SocketShutdown.Both);
				m_socClient.Close();
				m_socClient = null;
			}

			m_bConnect = false;

			lock (m_queSend)
			{
				// Pending sends are discarded along with the connection.
				m_queSend.Clear();
			}

			m_sJoinChannel = -1;
		}
		//접속
		protected bool Connect()
		{
			//방어코드 기존 접속 끊기
			if (m_socClient != null)
				SocketClose();

			// Up to three attempts. The counter rises only on failure, and success breaks out.
			for (int i = 0; i < 3; )
			{
				try
				{
					if (m_bLoopRun == false)
					{
						return false;
					}
					// Reset clears any signal left by a callback from an earlier attempt.
					m_evtConnect.Reset();
					m_socClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					IAsyncResult result = m_socClient.BeginConnect(m_ipEndPoint, OnConnectResult, m_socClient);
					// Waits up to 4 seconds for the connect. On timeout the socket is closed and
					// m_socClient cleared first, so OnConnectResult sees a different socket and
					// only logs an error before signalling.
					if (result != null && result.AsyncWaitHandle.WaitOne(4000, true) == false)
					{
						// Connect Time out
						Debug.Log("Connect Time out ");

						Socket socket = m_socClient;
						m_socClient = null;
						socket.Close();

						m_bConnect = false;
					}
					// 여기서 대기한다.
					if (!m_evtConnect.WaitOne(500, true))
					{
						Debug.LogError("m_evtConnect WaitOne Error");
						++i;
						continue;
					}
					if (m_bConnect)
					{
						Debug.Log("Connect Success");
						break;
					}
					else
					{
						Debug.Log("Connecting " + m_bConnect + " " + i);
						++i;
					}
				}
				catch (Exception e)
				{
					Debug.Log("Connect Exception : " + e.ToString());
					++i;
				}
			}

			return m_bConnect;
		}
		/// <summary>
		/// Runs on a callback thread. Only the socket currently in m_socClient updates m_bConnect,
		/// and on a failed EndConnect that socket is closed and cleared. The event is set in both
		/// branches so Connect stops waiting.
		/// </summary>
		protected void OnConnectResult(IAsyncResult result)
		{
			Socket socClient = (Socket)result.AsyncState;
			if (socClient == null)
				return;

			if (m_socClient != null && socClient == m_socClient)
			{
				bool bResult = true;
				try
				{
					socClient.EndConnect(result);
				}
				catch (Exception e)
				{
					if (socClient == m_socClient)
					{
						m_socClient = null;
					}
					socClient.Close();
					bResult = false;

					Debug.Log("OnConnectResult Exception : " + e.ToString());
				}

				m_bConnect = bResult;
			}
			else
			{
				Debug.LogError("OnConnectResult Error");
			}

			m_evtConnect.Set();
		}

		/// <summary>
		/// Handles at most one received event per call, so it must be called repeatedly to drain
		/// the queue. Events with a non-OK return code never reach their handlers and get the error
		/// handling below instead.
		/// </summary>
		public void Dispatch()
		{
			//처리할 이벤트가 없는 경우
			if (m_queReceiveEvt.Count == 0)
				return;

			JEvtSys.JEvent jEvt;
			lock (m_queReceiveEvt)
			{
				jEvt = m_queReceiveEvt.Dequeue();
			}

			bool bForcePopup = false;
			//에러
			if (jEvt.m_eRetValue != JEvtSys.JError.eFRET_OK)
			{
				Debug.LogError("Chat Dispatch Error: " + jEvt.m_eRetValue.ToString() + " " + jEvt.m_eEventID.ToString());

				//MessageBox
				string strMsgCode = string.Empty;

				switch (jEvt.m_eRetValue)
				{
					// For a full channel, nothing is shown unless the scene manager and page
					// exist, the scene is not in RENDER state and the chat box is open.
					case JEvtSys.JError.eFRET_CHAT_NOT_ENOUGH_CHANNEL:
						//채팅창 들어가있으면.
						if (SceneSys.SceneMgr.single == null || SceneSys.JPage.obj == null || (int)SceneSys.SceneMgr.single.GetState() == (int)ESCENE_STATE.RENDER || !SceneSys.JPage.obj.bShowChatBox)
						{
							return;
						}

						if (Info.listChatContent != null)
						{
							Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, Strings.GetSTR("UI0131")));
							if (Info.puChatLargeBox)
							{
								Info.puChatLargeBox.RefreshChatChannel();
								Info.puChatLargeBox.RefreshChatBox();
							}
						}
						break;
					case JEvtSys.JError.eFRET_CHAT_OVERQUICK_NORMAL_CHAT:
						strMsgCode = "UI0107"; // 채팅 도배 메시지
						break;
					case JEvtSys.JError.eFRET_CHAT_GUILD_NOT_JOIN:
						// Same cleanup and message as OnCHS_Guild_Chat_Withdrawal_ACK.
						Info.bJoinGuild = false;
						
						Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID = string.Empty;
						Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime = 0;

						string strWithdrawal = Strings.GetSTR("UI0564");
						if (SceneSys.JPage.obj.bShowChatBox)
						{
							if (Info.listChatContent != null)
							{
								if (Info.puChatLargeBox != null)
								{
									Info.puChatLargeBox.ChangeChatTab(Info.EChatTabType.eChatNormal);
									Info.puChatLargeBox.EnableGuildChatTab(false);
									Info.listChatContent.Add(new Info.ChatContent(Info.ChatFrom.System, strWithdrawal));
									Info.puChatLargeBox.RefreshChatBox();
								}
							}
						}
						else
							SceneSys.JPage.obj.ShowChatAlarm(Info.ChatFrom.System, strWithdrawal);
						break;
					case JEvtSys.JError.eFRET_CHAT_SIMILARITY:
						strMsgCode = "eFRET_CHAT_SIMILARITY"; // 똑같은 채팅 금지
						break;
					default:
						strMsgCode = "UI0109"; // 채팅 바빠요
						break;
				}

				//MessageBox
				if (SceneSys.JPage.obj != null && !bForcePopup)
				{
					// The chosen text is posted into normal chat as a line from SYSTEM.
					JClass.JChatMsg jMsg = new JClass.JChatMsg();

					jMsg.m_eType = JClass.EChatType.eNormal;
					jMsg.m_strNick = "SYSTEM";
					jMsg.m_strMsg = Strings.GetSTR(strMsgCode);

					SceneSys.JPage.obj.AddChatMsg(jMsg);
				}
				else if (SceneSys.JPage.obj != null)
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR(strMsgCode));
				return;
			}
			//------------------------
			// Run
			//------------------------
			EvtFun evtFun = GetEvtHandler((int)jEvt.m_eEventID);
			if (evtFun != null)
			{
				evtFun(jEvt);
			}
			//------------------------
			// Error
			//------------------------
			else
				Debug.LogError("Chat DispatchEvent Error : " + jEvt.m_eEventID.ToString());
		}


		/// <summary>
		/// Read without a lock, while the worker and callback threads can change the value.
		/// </summary>
		public short GetJoinChannel()	{ return m_sJoinChannel; }
		public short GetMaxChannelNum() { return m_sMaxChannelNum; }
	}
}
