using UnityEngine;
using EventSys;
using JDict;

namespace SceneSys
{
	// Story talks of the JDictStory table, shown in PopupSceneGUITalk when a dungeon reaches their check;
	// the account's m_nStoryHistory is the last story seen, and a story follows the one before it.
	public class JStory
	{
		public static JStory obj = new JStory();

		JDictStoryInfo m_curStory = null;
		int m_nTalk = -1;

		JStory()
		{
			EventKey.RegisterRunable("story_talk_click", EventStoryTalkClick);
		}

		public bool onStory
		{
			get { return m_curStory != null; }
		}

		public void Check(ETutoCheck eCheck, short sDunID, EDunLv eDunLv)
		{
			// A story never starts over a tutorial or another story.
			if (onStory || JTuto.obj.onTutorial)
				return;

			System.Collections.Generic.List<int> listStory = JData.Story.GetStoryIDList(eCheck);
			if (listStory == null)
				return;

			int nHistory = Info.jAccountInfo.m_nStoryHistory;
			foreach (int nStoryID in listStory)
			{
				JDictStoryInfo info = JData.Story.GetStoryInfo(nStoryID);
				if (info.m_sDunID != sDunID || info.m_eDunLv != eDunLv)
					continue;
				// Skips stories already seen and stories whose previous story is unseen. The first
				// match in list order starts.
				if (nStoryID <= nHistory || info.m_nPrevStoryID > nHistory)
					continue;

				m_curStory = info;
				m_nTalk = -1;
				NextTalk();
				return;
			}
		}

		void EventStoryTalkClick(Transform transUnit, EventKey key)
		{
			NextTalk();
		}

		void NextTalk()
		{
			if (m_curStory == null)
				return;

			// m_nTalk starts at -1, so the first call shows talk 0. Going past the last talk
			// closes the popup and finishes.
			++m_nTalk;
			if (m_nTalk >= m_curStory.m_listTalk.Count)
			{
				JPage.obj.CloseGUITalk();
				FinishTalk();
				return;
			}

			if (JPage.obj.GetCurPageName() != "PopupSceneGUITalk")
				JPage.obj.OpenPopup("PopupSceneGUITalk");
			Info.puGUITalk.SetInfo(m_curStory.m_listTalk[m_nTalk]);
		}

		// Ends the story: it counts as seen.
		public void FinishTalk()
		{
			if (m_curStory == null)
				return;

			// Saved locally and sent to the server, so the story is not shown again.
			Info.jAccountInfo.m_nStoryHistory = m_curStory.m_nStoryID;
			JNetSys.JNetClient.Obj.StoryUpdate_REQ(m_curStory.m_nStoryID);
			m_curStory = null;
			m_nTalk = -1;
		}
	}
}
