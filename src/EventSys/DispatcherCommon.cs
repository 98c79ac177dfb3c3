/*
 * Routes named UI events to static handlers and runs the per-frame app loop. InitApp registers
 * every event key with EventKey once and sets up the screen. After that, Update pumps both network
 * clients each frame and turns Escape into the current page's escape handling. Outside the Battle
 * scene, Update also runs three jobs timed by Time.realtimeSinceStartup: a dynamic-data refresh, a
 * chat reconnect attempt and a version check. The timer fields are static and shared by Update and
 * ResetCheckChatConnect, while HandleLog chops exception text into a shared list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EventSys
{
	public class DispatcherCommon
	{
		static bool registered = false;
		static bool init = false;
		public static void InitApp()
		{
			// The init flag turns repeat calls into no-ops, so registration and InitScreen run at
			// most once per process.
			if (init) return;
			init = true;
			_register_all();
			Info.InitScreen();
		}
		public static void Update()
		{
			// Network dispatch runs before the lockAllBtn check, so incoming messages are still
			// processed while all buttons are locked.
			JNetSys.JNetClient.Obj.Dispatch();
			JNetSys.JChatNetClient.Obj.Dispatch();

			if (Info.lockAllBtn)
				return;

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				ContainerSys.SoundContainer.single.Play("clickbutton");
				GUIPage page = SceneSys.JPage.obj.GetCurPage();
				if (page != null)
					page.OnEscapeKey();
			}


			if( Application.loadedLevelName != "Battle" )
			{
				// Refreshes dynamic data at most every 180 seconds, and only while an account UID
				// is set and the default page is showing. Because the timer starts at 0, the first
				// request can fire once realtime passes 180 seconds.
				if( (JNetSys.JNetClient.Obj.m_nAccountUID != -1) && SceneSys.JPage.obj.CheckDefPage() && Time.realtimeSinceStartup - fDynamicCheckTime > 180.0f )
				{
					fDynamicCheckTime = Time.realtimeSinceStartup;
					JNetSys.JNetClient.Obj.DynamicDataUpdate_REQ();
				}

				// Every 30 seconds, retries chat login when no channel is joined (GetJoinChannel
				// below 0) and the account has a positive UID. ResetCheckChatConnect pushes this
				// check back by a full interval.
				if( Time.realtimeSinceStartup - fCheckChatConnectTime > 30.0f )
				{
					fCheckChatConnectTime = Time.realtimeSinceStartup;
					if( JNetSys.JChatNetClient.Obj.GetJoinChannel() < 0 && Info.jAccountInfo != null && Info.jAccountInfo.m_nAccountUID > 0 )
					{
						JNetSys.JChatNetClient.Obj.Login_REQ( Info.jAccountInfo.m_nAccountUID );
					}
				}

				// Each time the Any.timeCheckVersion interval elapses, a new GameObject carrying a
				// CheckVersion component is created to perform the check.
				if (Time.realtimeSinceStartup > timeToCheckVersion + Any.timeCheckVersion)
				{
					timeToCheckVersion = Time.realtimeSinceStartup;
					GameObject _cv = new GameObject("_CheckVersion");
					_cv.AddComponent<CheckVersion>();
				}
			}
		}
		/// <summary>
		/// Only exceptions are kept. The message and then the stack are cut into pieces of at most
		/// 100 characters and appended in order, so a 250-character message yields chunks of 100,
		/// 100 and 50. An empty string still adds one empty entry, because the append happens
		/// before the length test ends the loop.
		/// </summary>
		private static void HandleLog(string logTo, string stackTo, LogType type)
		{
			if (type != LogType.Exception)
				return;

			string strLeft = logTo;
			string strStack = stackTo;
			while (true)
			{
				string strTmp = strLeft;
				if (strTmp.Length > 100)
				{
					strTmp = strTmp.Substring(0, 100);
					strLeft = strLeft.Substring(100, strLeft.Length - 100);
				}
				else
					strLeft = string.Empty;

				// The lock on the list itself serialises appends to the shared static list.
				lock (listExaption)
				{
					listExaption.Add(strTmp);
				}
				if (strLeft.Length == 0)
					break;
			}

			while (true)
			{
				string strTmp = strStack;
				if (strTmp.Length > 100)
				{
					strTmp = strTmp.Substring(0, 100);
					strStack = strStack.Substring(100, strStack.Length - 100);
				}
				else
					strStack = string.Empty;

				lock (listExaption)
				{
					listExaption.Add(strTmp);
				}
				if (strStack.Length == 0)
					break;
			}
		}
		/// <summary>
		/// Its own flag makes later calls return early, whether it is reached through InitApp or
		/// called directly. switch_popup reuses the page-open handler, so it opens a scene by
		/// cmds[0].
		/// </summary>
		public static void _register_all()
		{
			if (registered)
				return;
			registered = true;

			EventKey.RegisterRunable("nothing", EventNothing);
			EventKey.RegisterRunable("audio", EventAudio);
			EventKey.RegisterRunable("page_open", EventPageOpen);
			EventKey.RegisterRunable("page_close", EventPageClose);
			EventKey.RegisterRunable("popup_open", EventPopupOpen);
			EventKey.RegisterRunable("popup_close", EventPopupClose);
			EventKey.RegisterRunable("switch_popup", EventPageOpen);
			EventKey.RegisterRunable("try_app_quit", EventTryAppQuit);
			EventKey.RegisterRunable("try_world_quit", EventTryWorldQuit);
			EventKey.RegisterRunable("app_quit", EventAppQuit);
			EventKey.RegisterRunable("show_skill_tooltip", EventShowSkillTooltip);
			EventKey.RegisterRunable("show_item_tooltip", EventShowItemTooltip);
			EventKey.RegisterRunable("tutorial_click", EventTutorialClick);
			EventKey.RegisterRunable("show_next_reward", EventShowNextReward);
			EventKey.RegisterRunable("try_web_link", EventTryWebLink);
		}

		static void EventNothing(Transform transUnit, EventKey key)
		{
		}
		static void EventPageOpen(Transform transUnit, EventKey key)
		{
			SceneSys.SceneMgr.single.OpenScene(key.cmds[0]);
		}
		static void EventPageClose(Transform transUnit, EventKey key)
		{
			SceneSys.SceneMgr.single.CloseScene();
		}
		static void EventPopupOpen(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.OpenPopup(key.cmds[0]);
		}
		static void EventPopupClose(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.ClosePopup();
		}
		static void EventShowNextReward(Transform transUnit, EventKey key)
		{
			GUIPage page = SceneSys.JPage.obj.GetCurPage();
			if (page == null)
				return;

			if (page.GetType() != typeof(PopupMultipleReward))
				return;

			((PopupMultipleReward)page).ShowNextProduct();
		}
		static void EventAudio(Transform transUnit, EventKey key)
		{
			if (key.PassFilter(transUnit) == false)
				return;

			string strPath = key.cmds[0];
			if (transUnit)
			{
				UnitSys.UnitBuilder comp = transUnit.GetComponent<UnitSys.UnitBuilder>();
				if (comp)
				{
					strPath = strPath.Replace("@t", comp.bone_type);
				}
			}

			ContainerSys.SoundContainer.single.Play(strPath);
		}
		static void EventTryAppQuit(Transform transUnit, EventKey key)
		{
			WeldatoLoginSystem.Obj.BannerFinish();
		}
		static void EventTryWorldQuit(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0184"), "page_close");
		}
		static void EventAppQuit(Transform transUnit, EventKey key)
		{
			Application.Quit();
		}
		static void EventShowSkillTooltip(Transform transUnit, EventKey key)
		{
			// cmds[0] names the skill, and values[0] and values[1] give the tooltip position.
			GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
			if (goTooltip)
			{
				FrameSkillTooltip compSkillTooltip = goTooltip.GetComponent<FrameSkillTooltip>();

				compSkillTooltip.infoSkill = JData.GetSkillInfo(key.cmds[0]);
				compSkillTooltip.pos = new Vector2(key.values[0], key.values[1]);
			}
		}
		static void EventShowItemTooltip(Transform transUnit, EventKey key)
		{
			GameObject goTooltip = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip"));
			if (goTooltip)
			{
				FrameSkillTooltip compSkillTooltip = goTooltip.GetComponent<FrameSkillTooltip>();

				// cmds[0] must parse as a long item id, because long.Parse throws on anything
				// else.
				Info.ItemGetInfo(long.Parse(key.cmds[0]), out compSkillTooltip.infoItem);
				compSkillTooltip.pos = new Vector2(key.values[0], key.values[1]);
			}
		}
		static void EventTryWebLink(Transform transUnit, EventKey key)
		{
			// Returns without opening anything when there is no command or the first one is null
			// or empty.
			if (key.cmds.Length == 0)
				return;

			if (string.IsNullOrEmpty(key.cmds[0]))
				return;

			Application.OpenURL(key.cmds[0]);
		}

		static void EventTutorialClick(Transform transUnit, EventKey key)
		{
			SceneSys.JTuto.obj.Next();
		}

		public static void ResetCheckChatConnect()
		{
			// Restarting the chat timer delays Update's next reconnect check by 30 seconds.
			fCheckChatConnectTime = Time.realtimeSinceStartup;
		}

		static float timeToCheckVersion = 0.0f;
		static float fDynamicCheckTime = 0.0f;
		static float fCheckChatConnectTime = 0.0f;

		#region exception-log
		/// <summary>
		/// Collects the exception chunks appended by HandleLog.
		/// </summary>
		static List<string> listExaption = new List<string>();
		#endregion
	}
}
