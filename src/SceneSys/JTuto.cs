using System.Collections.Generic;
using UnityEngine;
using JDict;

namespace SceneSys
{
	// Tutorial driven by the JDictTuto table: a task starts on its check (scene change, popup open, battle...),
	// shows its steps one by one (talk, pointing curtain, help), and the history bit of its group is kept when the group ends.
	public class JTuto
	{
		public static JTuto obj = new JTuto();

		public ulong m_unTutoHistory = 0;				// history bits of the finished tutorial groups

		JDictTutoInfo m_curTask = null;					// task being shown
		int m_nStep = -1;								// step of m_curTask being shown
		JDictTutoInfo m_pauseTask = null;				// task waiting for the top popup to close
		JDictTutoInfo m_lastTask = null;				// last finished task of a group not yet finished

		Dictionary<string, Transform> m_dicTutoBtn = new Dictionary<string, Transform>();	// buttons a curtain can point at, by name

		public bool onTutorial
		{
			get { return m_curTask != null; }
		}

		public Transform addTutoBtn
		{
			set { m_dicTutoBtn[value.name] = value; }
		}

		public void Check(ETutoCheck eCheck)
		{
			Check(eCheck, string.Empty);
		}

		public void Check(ETutoCheck eCheck, string strVal)
		{
			// No tutorial before an account has logged in (the tables may not be loaded yet either).
			if (onTutorial || m_pauseTask != null || Info.jAccountInfo == null)
				return;

			// The account keeps the bits in an int. Going through uint keeps bit 31 without
			// sign-extending into the upper 32 bits.
			m_unTutoHistory = (uint)Info.jAccountInfo.m_nTutoHistory;		// the logged-in account's history

			foreach (short sTaskID in JData.Tuto.GetTutoListByCheckType(eCheck))
			{
				JDictTutoInfo task = JData.Tuto.GetTutoTask(sTaskID);
				if (!CanStart(task, strVal))
					continue;

				// Only the first task that can start is taken. Over a top-priority popup it is
				// reserved, and CheckPause starts it later.
				if (JPage.obj.isTopPriorty)
				{
					m_pauseTask = task;
					JPage.obj.TutoReserve();
				}
				else
				{
					StartTask(task);
				}
				return;
			}
		}

		bool CanStart(JDictTutoInfo task, string strVal)
		{
			if (task == null)
				return false;
			// A finished group is never shown again, and every required history bit must already
			// be set.
			if ((m_unTutoHistory & task.m_unHistoryID) != 0)
				return false;
			if ((m_unTutoHistory & task.m_unReqHistoryID) != task.m_unReqHistoryID)
				return false;
			if (task.m_sReqLevel > 0 && Info.accountLv < task.m_sReqLevel)
				return false;
			// An empty or "-1" check value matches any value.
			if (!string.IsNullOrEmpty(task.m_strCheckVal) && task.m_strCheckVal != "-1" && task.m_strCheckVal != strVal)
				return false;

			// A group goes on from its last finished task, or begins with its first one.
			if (m_lastTask != null && m_lastTask.m_sGroupID == task.m_sGroupID)
			{
				List<short> listTask = JData.Tuto.m_dicTutoGroup[task.m_sGroupID];
				// Only the task right after the last finished one in the group list may start.
				return listTask.IndexOf(task.m_sTaskID) == listTask.IndexOf(m_lastTask.m_sTaskID) + 1;
			}
			return JData.Tuto.IsStartTask(task.m_sGroupID, task.m_sTaskID);
		}

		void StartTask(JDictTutoInfo task)
		{
			// Steps are shown in m_sSortIdx order. m_nStep at -1 makes Next show step 0.
			task.m_listTuto.Sort((a, b) => a.m_sSortIdx.CompareTo(b.m_sSortIdx));
			m_pauseTask = null;
			m_curTask = task;
			m_nStep = -1;
			Next();
		}

		// The reserved tutorial comes up when the top popup closes; true when the reservation is done with.
		public bool CheckPause()
		{
			if (m_pauseTask == null)
				return true;
			if (JPage.obj.isTopPriorty)
				return false;

			StartTask(m_pauseTask);
			return true;
		}

		// Shows the next step of the task, or ends the task.
		public void Next()
		{
			if (m_curTask == null)
				return;

			++m_nStep;
			if (m_nStep >= m_curTask.m_listTuto.Count)
			{
				FinishTask();
				return;
			}

			JDictTutoTaskInfo step = m_curTask.m_listTuto[m_nStep];
			switch (step.m_eType)
			{
				case ETutoType.eGUITalk:
					if (JPage.obj.GetCurPageName() != "PopupSceneGUITalk")
						JPage.obj.OpenPopup("PopupSceneGUITalk");
					Info.puGUITalk.SetInfo(step);
					break;

				case ETutoType.eCurtainClick:
					ShowCurtain(step);
					break;

				case ETutoType.eHelpInfo:
					ShowHelp(step);
					break;
			}
		}

		// Points at the button of the step; a click on it goes on (UIButtonMessage), any other click breaks the tutorial.
		void ShowCurtain(JDictTutoTaskInfo step)
		{
			JPage.obj.CloseGUITalk();

			Transform target;
			// A name that was never registered, or a destroyed button (Unity's == null), breaks
			// the tutorial instead of pointing at nothing.
			if (!m_dicTutoBtn.TryGetValue(step.m_strObjName, out target) || target == null)
			{
				Debug.LogError("Tutorial button not found: " + step.m_strObjName);
				TutoBreak();
				return;
			}

			Info.strCurtainObj = step.m_strObjName;
			Info.trCurtainObj = target;

			GUIPage page = JPage.obj.GetCurPage();
			// Reuses the curtain popup when it is already the current page.
			if (page.GetComponent<PopupClickCurtain>() == null)
				page = JPage.obj.OpenPopup("PopupClickCurtain");
			page.GetComponent<PopupClickCurtain>().trTarget = target;
		}

		// Opens the help page over the screen and goes on.
		void ShowHelp(JDictTutoTaskInfo step)
		{
			JPage.obj.CloseGUITalk();
			JPage.obj.OpenPopup("PopupHelpInformation");
			Info.puHelpInfo.tipPrefab = step.m_strTipPrefab;

			JDictTipInfo tip;
			if (JData.Tips.m_dicTipList.TryGetValue(step.m_sTipID, out tip))
				Info.puHelpInfo.tipText = Strings.GetSTR(tip.m_strTipText);

			// A help step does not wait for input; the next step follows at once.
			Next();
		}

		void FinishTask()
		{
			JDictTutoInfo task = m_curTask;
			// Cleared before the Check at the end, so that Check is not blocked by onTutorial and
			// can chain the next task.
			m_curTask = null;
			m_nStep = -1;
			JPage.obj.CloseGUITalk();

			// The history bit is set and sent only when the whole group ends. Otherwise m_lastTask
			// remembers where the group goes on.
			if (JData.Tuto.CheckFinishGroup(task.m_sGroupID, task.m_sTaskID))
			{
				m_lastTask = null;
				m_unTutoHistory |= task.m_unHistoryID;
				if (Info.jAccountInfo != null)
					Info.jAccountInfo.m_nTutoHistory = (int)m_unTutoHistory;
				JNetSys.JNetClient.Obj.TutoUpdate_REQ((int)m_unTutoHistory);
			}
			else
			{
				m_lastTask = task;
			}

			// The finished task ID is the check value, so a task can start on the completion of a
			// specific task.
			Check(ETutoCheck.eTutoComplete, task.m_sTaskID.ToString());
		}

		// Stops the tutorial; its group begins again from its first task.
		public void TutoBreak()
		{
			m_curTask = null;
			m_nStep = -1;
			m_pauseTask = null;
			m_lastTask = null;
		}
	}
}
