using System;
using System.Collections.Generic;
using UnityEngine;

namespace SceneSys
{
	// Switches the scenes of the game (page_open / page_close) and keeps the way back.
	public class SceneMgr : MonoBehaviour
	{
		public enum EState
		{
			None,
			Home,
			UnitList,
			VisitHome,
			Battle,
		}

		// Status of the scene shown: eCharge is the battle, where the chat of the lobby is not shown.
		public static class ESceneStatus
		{
			public const EState eCharge = EState.Battle;
		}

		private static bool created = false;
		private static SceneMgr _instance = null;

		public string currentSceneName = "-1";				// "-1" until a scene is opened through OpenScene
		Stack<string> m_stackSceneHistory = new Stack<string>();

		public static SceneMgr single
		{
			get
			{
				// Found lazily. Unity's bool test is also false for a destroyed instance, which is
				// then looked up again.
				if (!_instance)
					_instance = FindObjectOfType(typeof(SceneMgr)) as SceneMgr;
				return _instance;
			}
		}

		void Awake()
		{
			// The first instance survives scene loads. Copies placed in scenes loaded later
			// destroy themselves.
			if (created)
			{
				DestroyObject(gameObject);
				return;
			}
			created = true;
			DontDestroyOnLoad(gameObject);
		}

		public void OpenScene(string name)
		{
			// Going back to a scene already passed drops what was opened after it.
			if (m_stackSceneHistory.Contains(name))
			{
				// Pops up to and including name, since name becomes the current scene. For
				// example, with the stack Home then UnitList, opening Home leaves it empty.
				while (m_stackSceneHistory.Pop() != name) {}
			}
			else if (currentSceneName != "-1" && currentSceneName != name)
			{
				m_stackSceneHistory.Push(currentSceneName);
			}
			Load(name);
		}

		public void CloseScene()
		{
			// With no history, the current scene stays.
			if (m_stackSceneHistory.Count == 0)
				return;
			Load(m_stackSceneHistory.Pop());
		}

		void Load(string name)
		{
			Debug.Log("Open scene " + name);
			currentSceneName = name;
			Application.LoadLevel(name);
		}

		// The dispatcher of a new scene calls this before its page is set.
		public void PageReset()
		{
			if (JPage.obj)
				JPage.obj.Reset();
		}

		public EState GetState()
		{
			foreach (EState state in Enum.GetValues(typeof(EState)))
			{
				// Matches the scene name against the enum names; any other scene gives None.
				if (state.ToString() == currentSceneName)
					return state;
			}
			return EState.None;
		}

		public bool IsState(EState state)
		{
			return GetState() == state;
		}
	}
}
