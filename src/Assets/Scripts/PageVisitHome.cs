/*
 * Shows another player's home. Awake fills the nickname and the two-digit level from the visit
 * fields in Info. Focusing re-enables and reloads the shared WorldVisitHome. Hiding wipes those
 * visit fields so the next visit starts empty.
 */
using UnityEngine;

public class PageVisitHome : GUIPage {
	public WorldVisitHome world;

	private UILabel		lbParty;


	public PageVisitHome() { }
	
	public void Awake( ){
		keyEscape = "page_close";

		world = WorldVisitHome.single;

		// 유저정보
		Transform tid = transform.FindChild("MenuTopLeft");
		Transform tpanel = tid.FindChild("Info");
		if(tpanel)
		{
			UILabel lbNick = Any.GetChild<UILabel>(tpanel, "UserNick");
			if(lbNick)
			{
				lbNick.text = Info.m_strVisitNick;
			}
			UILabel lbLevel = Any.GetChild<UILabel>(tpanel, "Level");
			if(lbLevel)
			{
				// "00" pads the level to two digits, so level 5 shows as "05".
				lbLevel.text = Info.m_byVisitLevel.ToString("00");
			}
		}	

		Transform t = transform.FindChild("ChangeParty");
		Transform tp = t.FindChild("title");
		lbParty = Any.GetChild<UILabel>(tp, "curParty");
	}

	/// <summary>
	/// Index 0 gets its own string; any other index shows the UI0030 text plus the number, e.g. 3
	/// gives "&lt;UI0030&gt; 3".
	/// </summary>
	public void SetPartyName(int idx) 
	{ 
		if(0 == idx) {
			lbParty.text = Strings.GetSTR("UI0039");
		} else {
			lbParty.text = Strings.GetSTR("UI0030")+" "+idx.ToString();
		}
	}
	
	public override void OnFocus()
	{
		base.OnFocus();
		
		if( null!=world )
		if(!world.gameObject.activeSelf)
		{
			world.gameObject.SetActive(true);
		}
		world.ReLoad();
	}
	
	public override void OnHide()
	{
		base.OnHide();
		if(null!=world) world.OnHide();

		Info.m_strVisitNick = string.Empty;
		// The level falls back to 1, not 0, while the name and both unit lists are emptied.
		Info.m_byVisitLevel = 1;
		
		Info.m_listVisitUnitInfo.Clear();
		Info.m_listVisitUnitDequeInfo.Clear();
	}
}
