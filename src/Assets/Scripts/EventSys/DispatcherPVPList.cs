/*
 * Turns button events from the PvP screen into actions: it switches page states, shows grade and
 * result panels, cycles the lineup, and runs the two steps of matching and starting a match. Awake
 * registers the handlers by event name and OnDestroy unregisters them. Most of the page and popup
 * objects are reached through Info, and a handler does nothing when its object is null. Getting
 * ready goes through EventReady, which may show a warning first, then EventReadyConfirm, which
 * checks the PvP compass before sending the request.
 */
using System.Collections.Generic;
using UnityEngine;
using ContainerSys;

namespace EventSys
{
	public class DispatcherPVPList : DispatcherPopup {

		public DispatcherPVPList()
		{
		}

		protected override void Awake()
		{
			base.Awake();
			
			_init();
		}
	    
		void _init()
		{
			EventKey.RegisterRunable("select_mode", EventSelectMode);
			EventKey.RegisterRunable("pvp_ready", EventReady);
			EventKey.RegisterRunable("pvp_ready_confirm", EventReadyConfirm);
			EventKey.RegisterRunable("pvp_show_result", EventShowResult);
			EventKey.RegisterRunable("show_grade_reward", EventShowGradeReward);
			EventKey.RegisterRunable("show_grade_info", EventShowGradeInfo);
			EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
			EventKey.RegisterRunable("pvp_start", EventStart);
			EventKey.RegisterRunable("cancel_matching", EventCancelMatching);
			EventKey.RegisterRunable("back_to_main_tab", EventBacktoMainTab);
		}
	    
		protected override void Start()
		{
			base.Start();
			
			MusicContainer.single.Play(MusicContainer.MusicName.Serious);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			EventKey.UnregisterRunable("select_mode");
			EventKey.UnregisterRunable("pvp_ready");
			EventKey.UnregisterRunable("pvp_ready_confirm");
			EventKey.UnregisterRunable("pvp_show_result");
			EventKey.UnregisterRunable("show_grade_reward");
			EventKey.UnregisterRunable("show_grade_info");
			EventKey.UnregisterRunable("change_party_idx");
			EventKey.UnregisterRunable("pvp_start");
			EventKey.UnregisterRunable("cancel_matching");
			EventKey.UnregisterRunable("back_to_main_tab");
		}


		/// <summary>
		/// Cancelling matching only closes the top popup here.
		/// </summary>
		private void EventCancelMatching(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.ClosePopup();
		}
	    
		private void EventBacktoMainTab(Transform transUnit, EventKey key)
		{
			if (Info.pgPVPList)
			{
				Info.pgPVPList.state = PagePVPList.EState.eDefault;
			}
		}
	    
		/// <summary>
		/// values[0] is cast straight to a page state, so the numbers sent by the button must match
		/// EState.
		/// </summary>
		private void EventSelectMode(Transform transUnit, EventKey key)
		{
			if (key.values.Length < 1)
			{
				Debug.LogError("Invalid Key cmds");
				return;
			}

			PagePVPList.EState	eState = (PagePVPList.EState) key.values[0];

			if (Info.pgPVPList)
			{
				Info.pgPVPList.state = eState;
			}
		}
	    
		/// <summary>
		/// The matching warning is shown for the first 8 presses only, counted in PlayerPrefs. A
		/// stored 7 shows it and saves 8, and every later press skips to the confirm step.
		/// Answering yes raises "pvp_ready_confirm".
		/// </summary>
		private void EventReady(Transform transUnit, EventKey key)
		{
			int	nPop = PlayerPrefs.GetInt("cnt_warn_pvp_matching", 0);
			
			if (nPop < 8)
			{
				PlayerPrefs.SetInt("cnt_warn_pvp_matching", nPop + 1);
	            
                SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0479"), "pvp_ready_confirm");
			}
			else
			{
				// Null arguments are passed because EventReadyConfirm reads neither of them.
				EventReadyConfirm(null, null);
			}
		}
	    
		/// <summary>
		/// The compass must cover the amount a match consumes, as set in the static settings,
		/// before the ready request is sent.
		/// </summary>
		private void EventReadyConfirm(Transform transUnit, EventKey key)
		{
			if (Info.jAccountInfo.m_sPVPCompass < JData.Settings.m_jDictStaticInfo.m_sPVPCompassConsume)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0414") + " " + Strings.GetSTR("UI0380"));
				return;
			}
	        
			JNetSys.JNetClient.Obj.PVPReady_REQ();
		}
	    
		/// <summary>
		/// Needs a lineup with at least one unit for the selected party. Both failures show the
		/// same message.
		/// </summary>
		private void EventStart(Transform transUnit, EventKey key)
		{
			// unit dec이 선택 되어 있는지 확인
			
			Dictionary<long, JClass.JUnitDequeInfo>	mapUnitinfo = new Dictionary<long, JClass.JUnitDequeInfo>();
			
			if (Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out mapUnitinfo) == false)
			{
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
			
			if (mapUnitinfo.Count <= 0) {
                SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241"));
				return;
			}
	        
			JNetSys.JNetClient.Obj.PVPStart_REQ();
		}
	    
		private void EventShowResult(Transform transUnit, EventKey key)
		{
			if (Info.puPVPHistory != null)
			{
				Info.puPVPHistory.ShowResult();
			}
		}
	    
		private void EventShowGradeReward(Transform transUnit, EventKey key)
		{
			if (Info.pgPVPList != null)
			{
				Info.pgPVPList.ShowGradeReward();
			}
		}
	    
		private void EventShowGradeInfo(Transform transUnit, EventKey key)
		{
			if (Info.pgPVPList != null)
			{
				Info.pgPVPList.ShowGradeInfo();
			}
		}
	    
		/// <summary>
		/// Cycles the lineup index the same way as the PvE dispatcher. With 5 lineups, right turns
		/// 4 into 0 and left turns 0, which becomes 255, into 4. Only the PvP ready popup is
		/// refreshed.
		/// </summary>
		private void EventChangePartyIdx(Transform transUnit, EventKey key)
		{
			if (key.cmds[0] == "right") {
				Info.m_byteSelectedParty++;
				
				if (Info.m_byteSelectedParty >= Info.byMaxLineupCount) {
					Info.m_byteSelectedParty = 0;	
				}
			} else if (key.cmds[0] == "left") {
				Info.m_byteSelectedParty--;
				
				if (Info.m_byteSelectedParty > Info.byMaxLineupCount && Info.m_byteSelectedParty == 255) {
					Info.m_byteSelectedParty = (byte)(Info.byMaxLineupCount - 1);	
				}
			}
			
			if (Info.puPVPReadyUI != null)
			{
				Info.puPVPReadyUI.RefreshPartyInfo();
			}
		}
	}
}
