/*
 * Battle HUD. Awake caches the boost and auto buttons. Start sets up the top-left area by PvP
 * state and dungeon type: a name card, a progress bar, a boss kill timer or an external helper
 * panel. CompleteLoad restores the saved boost and auto settings. Update animates the
 * name/progress flip, eases the progress arrow and counts down the timers. m_timeToBossLimitTime
 * holds either the boss deadline or the helper expiry, both measured in seconds since the level
 * loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldSys;
using UnitSys;
using EffectSys;

public class PageBattle : GUIPage
{
	private float m_timeToBossLimitTime;

	/// <summary>
	/// Turned off once the boss timer runs out, and from the start in guild raid and world boss
	/// dungeons.
	/// </summary>
	private bool m_bBossTimeCheck = true;

	/// <summary>
	/// Set by ChangeExternHelper so the next Update redraws the helper title. The Empty flag tells
	/// that redraw whether there is no helper player to name.
	/// </summary>
	private bool m_bChangeExternHelper;
	private bool m_bChangeExternHelperEmpty;

	private UILabel m_uiLabelBossTime;
	private UILabel m_uiLabelExternNick;
	private UILabel m_uiLabelExternTime;

	private UIButtonMessage m_uiBoostOn;
	private UIButtonMessage m_uiBoostOff;
	private GameObject objBoostEffect;
	private UIButtonMessage m_uiAutoOn;
	private UIButtonMessage m_uiAutoOff;
	private GameObject objAutoEffect;

	/// <summary>
	/// Last World.active_x seen by Update. -1 forces the first progress update.
	/// </summary>
	private int world_active_x = -1;

	// 만약 스킬 버튼이 활성화가 되있을때는 라운지로 나가는 상황을 막기 위한 스킬버튼 목록
	private List<BoxCollider> m_listSkillBtn = new List<BoxCollider>();

	public PageBattle()
	{
	}

	// Initialize
	public void Awake()
	{
		Info.pgBattle = this;
		
		Transform topRight	= transform.Find("MenuTopRight");
		// Buttons
		Transform grpBtn	= topRight.FindChild("grpBoost");
		m_uiBoostOn		= grpBtn.GetChild<UIButtonMessage>( "btnBoostOn" );
		m_uiBoostOff	= grpBtn.GetChild<UIButtonMessage>( "btnBoostOff" );
		// Each Off button carries its own effect object, which CompleteBattle silences.
		objBoostEffect	= m_uiBoostOff.transform.FindChild("effect").gameObject;

		grpBtn			= topRight.FindChild("grpAuto");
		m_uiAutoOn		= grpBtn.GetChild<UIButtonMessage>( "btnAutoOn" );
		m_uiAutoOff		= grpBtn.GetChild<UIButtonMessage>( "btnAutoOff");
		objAutoEffect	= m_uiAutoOff.transform.FindChild("effect").gameObject;

		world_active_x = -1;
		m_listSkillBtn.Clear();
	}
	// Use this for initialization
	public override void Start()
	{
		base.Start();

		Transform topLeft = transform.FindChild("MenuTopLeft");
		UILabel uiLabelDungeon = null;
		m_trDunName = topLeft.FindChild("DungeonName");
		if ( m_trDunName )
		{
			uiLabelDungeon = m_trDunName.GetChild<UILabel>("Label");
		}

		Transform trBossLimit = topLeft.FindChild("BossLimitTime");
		if ( trBossLimit )
		{
			m_uiLabelBossTime = trBossLimit.GetChild<UILabel>("Time");
		}

		Transform uiTransExtern = topLeft.FindChild("JoinExternLimitTime");
		if ( uiTransExtern )
		{
			m_uiLabelExternNick = uiTransExtern.GetChild<UILabel>("Nick");
			m_uiLabelExternTime = uiTransExtern.GetChild<UILabel>("Time");
		}


		m_trProgress = topLeft.FindChild("DunProgress");
		m_trProgArrow = m_trProgress.FindChild("curArrow");

		if( Info.is_pvp )
		{
			if( Info.m_strArenaEnemyNick != null )
			{
				// In PvP, the name card shows the opponent's nick, if one is set.
				uiLabelDungeon.text = "vs " + Info.m_strArenaEnemyNick;
				m_trDunName.gameObject.SetActive(true);
			}
		}
		else
		{
			switch(Info.m_eCurDunType)
			{
			case JDict.EDunType.eDunAdv:
				{
					m_trDunName.gameObject.SetActive(true);

					short sCurID = Info.m_sCurSelectedDunID;
					JDict.JDictDungeonInfo jDunInfo = null;
					if(JData.Dungeon.GetDungeon( sCurID, out jDunInfo))
					{
						// The chapter prefix is left out when it is empty or one of the two listed
						// chapters.
						uiLabelDungeon.text = (!string.IsNullOrEmpty(jDunInfo.m_strChapter)) && (jDunInfo.m_strChapter != "3-32") && (jDunInfo.m_strChapter != "3-33") ? jDunInfo.m_strChapter + " " : string.Empty;
						uiLabelDungeon.text += jDunInfo.m_strName;
					}

					m_trProgress.gameObject.SetActive(true);
				}
				break;
			case JDict.EDunType.eDunBoss:
				{
					trBossLimit.gameObject.SetActive(true);
					// The limit is in minutes and is stored as seconds. Update compares it with
					// Time.timeSinceLevelLoad, so the countdown runs from level load.
					m_timeToBossLimitTime = JData.Statics.m_sBossKillLimitTime * 60;
				}
				break;
			case JDict.EDunType.eDunDim:
				{
					m_trDunName.gameObject.SetActive(true);
					
					short sCurID = Info.m_sCurSelectedWeeklyDunID;
					JDict.JDictDungeonInfo jDunInfo = null;
					if(JData.Dungeon.GetDungeon( sCurID, out jDunInfo))
					{
						uiLabelDungeon.text = jDunInfo.m_strName;
					}
				}
				break;
			case JDict.EDunType.eDunGuildRaid:
			case JDict.EDunType.eDunWorldBoss:
				{
					// These modes use the helper timer instead of the boss timer.
					m_bBossTimeCheck = false;
					uiTransExtern.gameObject.SetActive(true);
					ChangeExternHelperTitle();
				}
				break;
			default:
				if( Info.m_eCurDunType == JDict.EDunType.eDunTower )
				{
					m_trDunName.gameObject.SetActive(true);
					JDict.JDictTowerDungeonInfo jDunInfo = null;
					if(JData.Dungeon.GetTowerDungeon(Info.m_sCurTowerFloor, out jDunInfo))
					{
						uiLabelDungeon.text = Strings.GetSTR("UI0721") + " " + jDunInfo.m_sFloor.ToString() + " " + Strings.GetSTR("UI0722");
					}
				}
				break;
			}
		}
	}

	public void CompleteLoad()
	{
		// Boost stays off when it is not enabled, and the saved flag is cleared to match.
		if (!Info.bBoostEnable && Info.saved_BattleBoost)
			Info.saved_BattleBoost = false;

		m_uiBoostOff.gameObject.SetActive(Info.saved_BattleBoost);
		m_uiBoostOn.gameObject.SetActive(!Info.saved_BattleBoost);
		World.single.BoostBattle(Info.saved_BattleBoost);
		
		bool bOn = PlayerPrefs.GetInt("auto_battle", 0) == 1 ? true : false;
		
		// Auto battle stays off until bit 128 of the tutorial history is set, whatever was saved.
		if ((SceneSys.JTuto.obj.m_unTutoHistory & 128ul) == 0ul)
			bOn = false;
		
		AutoBattle(bOn);
		
		fProgressMoveTo = 0;
	}

	public override void OnHide()
	{
		base.OnHide();
		
		if( m_listSkillBtn != null && m_listSkillBtn.Count > 0 )
		{
			foreach(var skillBtn in m_listSkillBtn)
			{
				// The collider on the current curtain object is kept enabled. All the others are
				// switched off while the page is hidden.
				if( Info.trCurtainObj != null && skillBtn.transform == Info.trCurtainObj )
				{
					if( !skillBtn.enabled )
						skillBtn.enabled = true;
				}
				else
				{
					if( skillBtn.enabled ) // 꺼질 때만 추가.
					{
						skillBtn.enabled = false;
						m_colliderState.Add(skillBtn);
					}
				}
			}
		}
	}

	public void CompleteBattle()
	{
		objAutoEffect.GetComponent<EffGUICreator>().enabled = false;
		objBoostEffect.GetComponent<EffGUICreator>().enabled = false;
	}

	/// <summary>
	/// Applies auto skill and saves the choice. While it is on, the Off button is the one shown.
	/// </summary>
	public void AutoBattle(bool bOn)
	{
		Info.autoSkill = bOn;

		PlayerPrefs.SetInt("auto_battle", bOn ? 1 : 0);

		m_uiAutoOff.gameObject.SetActive(bOn);
		m_uiAutoOn.gameObject.SetActive(!bOn);

	}

	/// <summary>
	/// A request to turn boost on is refused while boost is not enabled. The button pair is swapped
	/// so that the shown one turns the current state off.
	/// </summary>
	public void BoostBattle(bool bOn)
	{
		if (!Info.bBoostEnable && bOn)
			bOn = false;
		
		World.single.BoostBattle(bOn);
		m_uiBoostOff.gameObject.SetActive(bOn);
		m_uiBoostOn.gameObject.SetActive(!bOn);
	}
	
	void Update()
	{
		if( Info.m_eCurDunType == JDict.EDunType.eDunAdv || Info.m_eCurDunType == JDict.EDunType.eDunDim || Info.m_eCurDunType == JDict.EDunType.eDunTower )
		{
			if( !Info.is_pvp )
			{
				// 던전 / 보스 표시 전환
				angleProgress += Time.unscaledDeltaTime * ( must_show_progress ? 250.0f : -250.0f);
				// Unscaled time keeps the flip speed the same under boost. At 250 degrees per
				// second, a full 0 to 180 flip takes 0.72 s.
				angleProgress = Mathf.Clamp(angleProgress, 0.0f, 180.0f );
				
				// Past 90 degrees, the progress bar is shown and turned from -90 to 0; below that,
				// the name card turns from 0 to 90. Together they read as one card flipping.
				if( angleProgress > 90 )
				{
					if( !m_trProgress.gameObject.activeSelf )
						m_trProgress.gameObject.SetActive(true);
					if( m_trDunName.gameObject.activeSelf )
						m_trDunName.gameObject.SetActive(false);
					
					// 진행 바
					if(world_active_x < World.single.boss_interval && world_active_x != World.single.active_x)
					{
						world_active_x = World.single.active_x;
						// The target moves only when the active block changes while still before
						// the boss interval, and it is capped at 1.
						fProgressMoveTo = Mathf.Min(1.0f, World.single.blockProgress);
					}
					
					UpdateProgress();
					m_trProgress.localRotation = Quaternion.AngleAxis ( angleProgress - 180, Vector3.up );
				}
				else
				{
					if( m_trProgress.gameObject.activeSelf )
						m_trProgress.gameObject.SetActive(false);
					if( !m_trDunName.gameObject.activeSelf )
						m_trDunName.gameObject.SetActive(true);
					
					m_trDunName.localRotation = Quaternion.AngleAxis ( angleProgress, Vector3.up );
				}
			}
			// 던전 표시 전환 -- !END!
		}
		// 보스 제한 시간
		if ( Info.m_eCurDunType == JDict.EDunType.eDunBoss && !World.single.appreciateComplete && m_bBossTimeCheck )
		{
			float fBossKillLimitTime = m_timeToBossLimitTime - Time.timeSinceLevelLoad;
			if ( fBossKillLimitTime > 0 )
			{
				string strTime = UpdateTime( fBossKillLimitTime );
				if ( strTime != m_uiLabelBossTime.text )
				{
					m_uiLabelBossTime.text = strTime;
				}
			}
			else
			{
				m_bBossTimeCheck = false;
			}
		}

		// 보스 던전 탈퇴 시간
		if ( Info.m_eCurDunType == JDict.EDunType.eDunGuildRaid || Info.m_eCurDunType == JDict.EDunType.eDunWorldBoss )
		{
			if ( !World.single.appreciateComplete )
			{
				float fExternTime = m_timeToBossLimitTime - Time.timeSinceLevelLoad;
				if ( fExternTime > 0.0f )
				{
					string strTime = UpdateTime( fExternTime );
					if ( strTime != m_uiLabelExternTime.text )
					{
						m_uiLabelExternTime.text = strTime;
					}
				}
			
				// 리퍼유닛 정보 갱신
				if ( m_bChangeExternHelper )
				{
					m_bChangeExternHelper = false;
					ChangeExternHelperTitle();
					
				}
			}
		}		
	}

	private void OnApplicationPause(bool pauseStatus) 
	{
		// Pausing the app during a running battle acts like pressing escape. It does not do this
		// once the result is decided or while packet sending is locked.
		if(pauseStatus && !Info.lockPacketSend && World.single.state != StateBattle.Victory && World.single.state != StateBattle.Fail && World.single.state != StateBattle.WaittingResult )
		{
			OnEscapeKey();
		}
	}
	
	/// <summary>
	/// Formats seconds as MM:SS and drops whole hours. For example, 135 s gives "02:15" and 3725 s
	/// (62 min) gives "02:05".
	/// </summary>
	private string UpdateTime(float fTime)
	{
		string strTime = string.Empty;
		int second = (int)fTime;
		int minute = second / 60;
		int sec = second % 60;
		minute = minute % 60;
		
		int nMinFirst = minute / 10;
		int nMinSecond = minute % 10;
		
		int nSecFirst = sec / 10;
		int nSecSecond = sec % 10;
		
		strTime += nMinFirst.ToString() + nMinSecond.ToString() + ":" + nSecFirst.ToString() + nSecSecond.ToString();
		return strTime;
	}

	// 서포트 유닛 체크
	private bool CheckDieExternHelpers()
	{
		bool bAllDie = true;
		foreach ( var unit in World.single.listFriendly )
		{
			if ( !World.single.FindExternHelper( unit ) )
				continue;
			
			// 서폿유닛들 체크
			if ( unit.state != UnitBattle.State.Die )
			{
				// 체크한 유닛이 살아 있다
				bAllDie = false;
				break;
			}
		}
		
		return bAllDie;
	}
	
	/// <summary>
	/// Looks up the nick of the collegue entry whose account matches external unit nIdx. It gives
	/// an empty string when none matches.
	/// </summary>
	private string FindExternUserNick(int nIdx)
	{
		string strNick = string.Empty;
		
		foreach ( var data in Info.m_listPVECollegueList )
		{
			if ( Info.m_listExternCollegeUnit[nIdx].m_nAccountUID != data.m_nAccountUID )
				continue;
			
			strNick = data.m_strNick;
			break;
		}
		
		return strNick;
	}
	
	private void ChangeExternHelperTitle()
	{
		bool isPlayer = false;
		float pos = 0;
		string strName = Strings.GetSTR("UI0613");

		// With every helper dead, a different fixed string is shown. With a live helper and a
		// non-empty slot, the player's nick is shown shifted 45 units left, next to the visible
		// timer.
		if ( CheckDieExternHelpers() )
		{
			strName = Strings.GetSTR("UI0612");
		}
		else if ( !m_bChangeExternHelperEmpty )
		{
			isPlayer = true;
			pos = -45;
			strName = FindExternUserNick(World.single.curExternUintIdx);
		}

		Vector3 pos1 = m_uiLabelExternNick.transform.localPosition;
		Vector3 pos2;
		pos2 = new Vector3();
		pos2.x = pos;
		pos2.y = pos1.y;
		pos2.z = pos1.z;
		m_uiLabelExternNick.transform.localPosition = pos2;
		m_uiLabelExternNick.text = strName;
		m_uiLabelExternTime.gameObject.SetActive(isPlayer);
	}

	public void ChangeExternHelper(float nTime, bool bEmpty)
	{
		m_bChangeExternHelper = true;
		m_bChangeExternHelperEmpty = bEmpty;
		// Stored as an absolute deadline, so Update can subtract the time since level load. For
		// example, 30 s given at 100 s gives 130.
		m_timeToBossLimitTime = nTime + Time.timeSinceLevelLoad;
	}

	public void AddSkillBtn(Transform trBtn)
	{
		// Only buttons with a BoxCollider are tracked; OnHide toggles these colliders.
		BoxCollider boxC = trBtn.GetComponent<BoxCollider>();
		if( boxC != null )
		{
			m_listSkillBtn.Add(boxC);
		}
	}
	
	public void UpdateProgress()
	{
		if ( fProgressMoveTo != fCurProgress )
		{
			// Moves 10% of the way toward a point just past the target, then clamps to the target.
			// Because of that overshoot it lands on the target exactly. For example, from 0 toward
			// 0.5 the first step gives 0.051.
			fCurProgress += ( fProgressMoveTo + 0.01f - fCurProgress  ) * 0.1f;
			
			if ( fProgressMoveTo < fCurProgress )
			{
				fCurProgress = fProgressMoveTo;
			}

			if ( m_trProgArrow != null )
			{
				// Progress 0 to 1 moves the arrow from x -175 to x 175.
				m_trProgArrow.localPosition = new Vector3( -175 + 350 * fCurProgress, 5f, 0f );
			}
		}
	}

	private Transform m_trDunName;
	private Transform m_trProgress;
	private Transform m_trProgArrow;
	private float fCurProgress;
	private float fProgressMoveTo;

	[HideInInspector]
	public bool must_show_progress;
	private float angleProgress;
}
