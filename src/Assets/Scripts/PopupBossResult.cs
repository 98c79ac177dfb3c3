/*
 * Boss battle result popup that animates in stages. SetInfo fills up to four rank rows and this
 * player's damage. Update then steps through Show values on the realtime clock: a one-second
 * pause, the play time counting up, the damage counting up, then rank rows appearing one by one.
 * After that the confirm button is enabled and the tutorial check runs. SkipShowing jumps straight
 * to the final state, and OnEnable restarts the sequence with the button disabled.
 */
using JDefine;
using System.Collections.Generic;
using UnityEngine;

public class PopupBossResult : GUIPage
{
	/// <summary>
	/// Update advances these by adding 1. Skip (-1) matches no case, so Update idles after a skip,
	/// and Max is the end state reached after Rank.
	/// </summary>
	public enum Show
	{
		Skip		= -1,
		None		= 00,
		Time		= 01,
		Dmg			= 02,
		Rank		= 03,
		Max			= 04
	}

	private struct User
	{
		public GameObject objUser;
		public UILabel uiRank;
		public UILabel uiNick;
		public UILabel uiDamage;
	}

	private BoxCollider					m_bxSkip;

	private UILabel						m_uiDamage;
	private UILabel						m_uiPlayTime;
	private UIButtonMessage				m_uiBtn;
	private List< User > 				m_listUser;

	private int							damage;
	private Show						show;
	private float						timeToShow;
	private float						timeToPlaySound;
	private int							idxToRankSlot;

	public PopupBossResult()
	{
	}

	private void Awake()
	{
		Info.puBossResult = this;
		
		m_listUser = new List<User>();

		Transform trPanel = transform.FindChild("Main");
		if(trPanel == null)
			return;
	
		m_bxSkip = trPanel.GetComponent<BoxCollider>();
		m_uiBtn = Any.GetChild<UIButtonMessage>(trPanel, "btnConfirm");
		
		Transform t = trPanel.FindChild("listbox");
		if(t == null)
			return;
		
		// Rows "rankuser_1" to "rankuser_4" are collected in order; a missing one leaves
		// m_listUser shorter.
		for(int i=1; i<=4; ++i)
		{
			Transform tr = t.FindChild("rankuser_"+ i);
			if(tr)
			{
				User user = new User();
				user.objUser = tr.gameObject;
				user.uiRank = Any.GetChild<UILabel>(tr, "rank");
				user.uiNick = Any.GetChild<UILabel>(tr, "nick");
				user.uiDamage = Any.GetChild<UILabel>(tr, "damage");
				m_listUser.Add( user );
			}
		}
		
		t = trPanel.FindChild("recordbox");
		if(t == null)
			return;
		
		m_uiDamage = Any.GetChild<UILabel>(t, "damage");
		m_uiPlayTime = Any.GetChild<UILabel>(t, "playtime");
		
		m_uiDamage.text = "0";
		m_uiPlayTime.text = "0' 00\"";
	}

	private void OnEnable()
	{
		show		= Show.None;
		timeToShow	= Time.realtimeSinceStartup;

		if(m_bxSkip)
		m_bxSkip.enabled = true;
		
		m_uiBtn.ButtonEnable(false);
	}

	private void PlayComplete()
	{
		m_uiBtn.ButtonEnable(true);
		SceneSys.JTuto.obj.Check(JDict.ETutoCheck.ePVEClear, "TypeBoss");
	}

	public override void Start()
	{
		show		= Show.None;
		timeToShow	= Time.realtimeSinceStartup;
	}

	private void		_change_next_show()
	{
		// Leaving Rank lands on Max, which Update also ignores.
		show		= (Show)(show + 1);
		timeToShow	= Time.realtimeSinceStartup;
	}

	private void		_play_count_up_sound()
	{
		// Throttles the tick to at most one per 0.05 s, so a fast count-up doesn't play a sound
		// every frame.
		if(Time.realtimeSinceStartup < (timeToPlaySound + 0.05f)) return;
		timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play ("countup");
	}
	
	void Update()
	{
		// Time since the current stage began, on the realtime clock, which time scale does not
		// affect.
		float t	= Time.realtimeSinceStartup - timeToShow;

		switch(show)
		{
		case Show.None:
			if(t > 1.0f)
				_change_next_show();
			break;

		case Show.Time:
			{
				float tt= Mathf.Min(1.0f, t);
				// Counts up over the first second, then holds until 1.3 s before moving on. For
				// example, a finish time of 95 s at t = 0.5 shows "0' 47\"".
				int ttt	= (int)(WorldSys.World.single.timeToFinish * tt);
				int min = (ttt / 60);
				int sec = (ttt % 60);
				string strTime = min.ToString() +"' "+ sec.ToString("00") +"\"";
				if(m_uiPlayTime.text != strTime)
				{
					m_uiPlayTime.text = strTime;
					_play_count_up_sound();
				}
					
				if(t > 1.3f)
					_change_next_show();
			}
			break;

		case Show.Dmg:
			{
				float tt= Mathf.Min(1.0f, t);
				string strDam = ((int)(damage * tt)).ToString ();
				if(m_uiDamage.text != strDam)
				{
					m_uiDamage.text = strDam;
					_play_count_up_sound();
				}
				
				if(t > 1.3f)
					_change_next_show();
			}
			break;

		case Show.Rank:
			if(idxToRankSlot < 4)
			{
				// Row i appears once t passes i × 0.3 s. The stage ends at the first row with
				// empty rank text or after four rows.
				if(t > idxToRankSlot * 0.3f)
				{
					if(m_listUser[idxToRankSlot].uiRank.text.Length > 0)
					{
						m_listUser[idxToRankSlot].objUser.SetActive( true );
						_play_count_up_sound ();
						++idxToRankSlot;
					}
					else
					{
						_change_next_show();
						PlayComplete();
					}
				}
			}
			else
			{
				_change_next_show();
				PlayComplete();
			}
			break;
		}
	}

	
	// 보스전 결과를 받음
	public void SetInfo(Dictionary<byte, JClass.JBossDamageInfo> dictInfo, string strTitle)
	{
		// 타이틀
		GameObject objGUIResultTitle = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
		GameObject objResultTitle = GUIMgr.single.Create(objGUIResultTitle);
		FrameResultTitle uiResultTitle = objResultTitle.GetComponent<FrameResultTitle>();
		if(uiResultTitle != null)
		{
			uiResultTitle.title = strTitle;
			uiResultTitle.final_height = 390f;
		}
		
		Vector3 v = objResultTitle.transform.localPosition;
		objResultTitle.transform.parent = transform;
		objResultTitle.transform.localPosition = v;

		byte idxMyPos = 0;
		// The damage comes from the world's fBossDmg, not from the entry. If the nickname is not
		// found, idxMyPos stays 0 and damage keeps its previous value.
		foreach(KeyValuePair< byte, JClass.JBossDamageInfo > pair in dictInfo)
		{
			if(pair.Value.m_strNick == Info.jAccountInfo.m_strNick)
			{
				idxMyPos = pair.Key;
				damage = (int)((float)WorldSys.World.single.fBossDmg);
			}
		}

		bool bMeRankIn4th = false;
		for(int i = 0; i < m_listUser.Count; i++)
		{
			int key = i + 1; // 랭크 순위
			// The fourth row normally shows rank 4, but it shows this player's rank instead when
			// they weren't among the first three; e.g. rank 7 gives rows 1, 2, 3, 7.
			if(i == 3 && bMeRankIn4th == false)
			{
				key = idxMyPos;
			}

			JClass.JBossDamageInfo winner;
			// A missing rank leaves the row untouched, so its rank text can stay empty and stop
			// the Rank stage at that row.
			if(!dictInfo.TryGetValue ((byte)key, out winner))
				continue;

			// 순위 칸
			m_listUser[i].uiRank.text = key.ToString();
			
			// 닉네임 칸
			m_listUser[i].uiNick.text = winner.m_strNick;
			if(winner.m_strNick == Info.jAccountInfo.m_strNick)
			{
				bMeRankIn4th = true; // 본인 순위는 4번째에 그림
				m_listUser[i].uiRank.color = new Color(0f, 1f, 0f, 1f);
				m_listUser[i].uiNick.color = new Color(0f, 1f, 0f, 1f);
			}

			// 본인 데미지로 폰트 길이가 살짝 달라져서.. float는 버리고 int 체크
			int intDamage = (int)winner.m_fDamage;
			
			// 데미지 칸
			m_listUser[i].uiDamage.text = intDamage.ToString();
		}
	}

	public void SkipShowing()
	{
		m_bxSkip.enabled = false;
		// Because show is now Skip (-1), both checks below pass whenever their labels exist, so
		// the time and damage are written at their final values.
		show = Show.Skip;
		
		if(m_uiPlayTime != null && show <= Show.Time) 
		{
			int ttt	= (int)WorldSys.World.single.timeToFinish;
			int min = (ttt / 60);
			int sec = (ttt % 60);
			m_uiPlayTime.text = min.ToString() +"' "+ sec.ToString("00") +"\"";
		}
		if(m_uiDamage != null && show <= Show.Dmg) 
		{
			m_uiDamage.text = damage.ToString();
		}
		{
		  	for(int i = 0; i < 4; ++i)
		  	{
				if(i > (m_listUser.Count - 1)) break;
				// Rows are revealed up to the first one without a rank, the same rows the Rank
				// stage would show.
				if(m_listUser[i].uiRank.text.Length == 0) break;
				m_listUser[i].objUser.SetActive( true );
		  	}
			PlayComplete();
		}
	}
}
