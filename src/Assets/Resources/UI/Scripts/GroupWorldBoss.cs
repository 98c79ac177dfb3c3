/*
 * Drives a three-tab world boss panel (info, rank, reward) whose visible state follows a two-phase
 * cycle: boss active or waiting for the next spawn. Awake caches child widgets by name.
 * SetWorldBossInfo must run before the panel is useful, because it sets the phase, the boss model
 * and stats, the player's figures, the guide text and the countdown deadline, then opens the info
 * tab. Update counts down against Time.timeSinceLevelLoad and, when the deadline passes, flips
 * m_bGenerate, which enables or disables the start button and decides which rank list RankListREQ
 * requests. Rank rows arrive through SetListRank after that network request, while reward rows are
 * built once from the reward dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

using JClass;
using JDict;
using JNetSys;

public class GroupWorldBoss : MonoBehaviour
{
	/// <summary>
	/// Values double as indexes into m_transTab and m_uiToggleTab, and eMax is both their length
	/// and the "no tab chosen yet" value.
	/// </summary>
	public enum ETabType
	{
		eInfo = 0,
		eRank,
		eReward,
		eMax,
	}
	
	public ETabType m_eCurTabType = ETabType.eMax; 

	public string boss_desc = string.Empty;
	
	private UILabel m_uiWorldBossName = null;
	private UILabel m_uiAtk = null;
	private UILabel m_uiAtkSpd = null;
	private UISprite m_uiAttr = null;
	private UISprite m_uiHighAttr = null;
	private List<FrameSkillInfo> m_listSkill = null;
	
	private UnitUIRender unit3D = null;
	
	private UILabel[] m_uiGuideDesc = null;
	private UILabel m_uiMyPlayCnt = null;
	private UILabel m_uiMyRank = null;
	private UILabel m_uiMyDmg = null;
	private UILabel m_uiRemainTime = null;
	private UIButtonMessage m_uiStartBtn = null;
	
	private UILabel m_uiRankTitle = null;
	
	private UIScrollView m_uiScrollView_Rank = null;
	private UIPanel m_uiPanel_Rank = null;
	
	private GameObject m_objEmptyRank = null;
	private GameObject m_objMoveLeft = null;
	private GameObject m_objMoveRight = null;
	
	
	/// <summary>
	/// Holds the list last passed to RefreshWorldBossRank; it starts as an empty list so ClearRank
	/// can read Count before any ranking has arrived.
	/// </summary>
	private List<JWorldBossRankInfo> m_listRank = null;
	
	private UIScrollView m_uiScrollView_Reward = null;
	private UIPanel m_uiPanel_Reward = null;
	
	private UIToggle[] m_uiToggleTab = null;
	
	private Transform[] m_transTab = null;
	
	/// <summary>
	/// True while the boss is up (start button enabled, current ranking shown), false while waiting
	/// for the next spawn; Update toggles it each time the countdown runs out.
	/// </summary>
	private bool m_bGenerate = false;
	/// <summary>
	/// Set on the first visit to the reward tab so the reward rows are built only once.
	/// </summary>
	private bool m_bRewardOpen = false;	
	
	private byte m_byPlayCnt = 0;
	
	/// <summary>
	/// An absolute deadline on the Time.timeSinceLevelLoad clock, not a duration; zero means no
	/// countdown has been set and Update does nothing.
	/// </summary>
	private float m_fRemainTime = 0f;
	
	private List<JWorldBossRankInfo> m_listWorldBossRankInfo = null;
	
	
	
	/// <summary>
	/// Returns early if any tab group or the Stat group is missing, leaving the later fields null;
	/// the remaining lookups assume their children exist.
	/// </summary>
	void Awake()
	{
		m_transTab = new Transform[(int)ETabType.eMax];
		m_transTab[(int)ETabType.eInfo] = transform.FindChild("GrpBossInfo");
		m_transTab[(int)ETabType.eRank] = transform.FindChild("GrpRank");
		m_transTab[(int)ETabType.eReward] = transform.FindChild("GrpReward");
		
 		if(m_transTab[(int)ETabType.eInfo] == null ||
			m_transTab[(int)ETabType.eRank] == null ||
			m_transTab[(int)ETabType.eReward] == null)
			return;
	
		unit3D = Any.GetChild<UnitUIRender>(transform.FindChild("UnitPanel"), "UnitRender");
		
		unit3D.angleInit = -30.0f;
		
		
		Transform transTabGrp = transform.FindChild("Stat");
		if(transTabGrp == null)
			return;
			
		m_uiAtk = Any.GetChild<UILabel>(transTabGrp, "AtkVal");
		m_uiAtkSpd = Any.GetChild<UILabel>(transTabGrp, "SpdVal");
		m_uiHighAttr = Any.GetChild<UISprite>(transTabGrp, "Attr");
		
		Transform transSkillTabGrp = transTabGrp.FindChild("SkillInfo");
		
		if(transSkillTabGrp)
		{
			m_listSkill = new List<FrameSkillInfo>();
			
			m_listSkill.Add(Any.GetChild<FrameSkillInfo>(transSkillTabGrp, "BtnSkill1"));
			m_listSkill.Add(Any.GetChild<FrameSkillInfo>(transSkillTabGrp, "BtnSkill2"));
			m_listSkill.Add(Any.GetChild<FrameSkillInfo>(transSkillTabGrp, "BtnSkill3"));
		}
		
		m_uiWorldBossName = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eInfo].FindChild("BossName"), "Name");
		m_uiAttr = Any.GetChild<UISprite>(m_transTab[(int)ETabType.eInfo].FindChild("BossName"), "Attr");
		
		Transform transInfoTabGrp = m_transTab[(int)ETabType.eInfo].FindChild("GuideDesc");
		
		if(transInfoTabGrp)
		{
			// Exactly three guide labels; SetWorldBossInfo writes indexes 0 to 2.
			m_uiGuideDesc  = new UILabel[3];
			
			m_uiGuideDesc[0] = Any.GetChild<UILabel>(transInfoTabGrp, "Desc_1");
			m_uiGuideDesc[1] = Any.GetChild<UILabel>(transInfoTabGrp, "Desc_2");
			m_uiGuideDesc[2] = Any.GetChild<UILabel>(transInfoTabGrp, "Desc_3");
		}
		
		m_uiMyPlayCnt = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eInfo].FindChild("MyPlayCnt"), "Val");
		m_uiMyRank = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eInfo].FindChild("MyRank"), "Val");
		m_uiMyDmg = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eInfo].FindChild("MyDamage"), "Val");
		m_uiRemainTime = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eInfo].FindChild("RemainTime"), "Val");
		
		m_uiStartBtn = Any.GetChild<UIButtonMessage>(m_transTab[(int)ETabType.eInfo], "BtnStartWorldBoss");
		
		m_uiRankTitle = Any.GetChild<UILabel>(m_transTab[(int)ETabType.eRank].FindChild("RankDesc"), "static");
		
		m_objEmptyRank = m_transTab[(int)ETabType.eRank].FindChild("EmptyDesc").gameObject;
		
		m_objMoveLeft = m_transTab[(int)ETabType.eRank].FindChild("MoveLeft").gameObject;
		
		m_objMoveRight = m_transTab[(int)ETabType.eRank].FindChild("MoveRight").gameObject;
		
		m_listRank = new List<JWorldBossRankInfo>();
		
		Transform transWorldBossRankTabGrp = m_transTab[(int)ETabType.eRank].FindChild("DraggablePanel");
		
		if(transWorldBossRankTabGrp)
		{
			m_uiScrollView_Rank = Any.GetChild<UIScrollView>(transWorldBossRankTabGrp, "UIDraggablePanel");
			m_uiScrollView_Rank.numMaintainActivate = 6;
			
			m_uiPanel_Rank = Any.GetChild<UIPanel>(transWorldBossRankTabGrp, "UIDraggablePanel");
		}
		
		transWorldBossRankTabGrp = m_transTab[(int)ETabType.eReward].FindChild("DraggablePanel");
		
		if(transWorldBossRankTabGrp)
		{
			m_uiScrollView_Reward = Any.GetChild<UIScrollView>(transWorldBossRankTabGrp, "UIDraggablePanel");
			m_uiScrollView_Reward.numMaintainActivate = 6;
			
			m_uiPanel_Reward = Any.GetChild<UIPanel>(transWorldBossRankTabGrp, "UIDraggablePanel");
		}
		
		m_uiToggleTab = new UIToggle[(int)ETabType.eMax];
		
		m_uiToggleTab[(int)ETabType.eInfo] = Any.GetChild<UIToggle>(transform, "ModeInfo");
		m_uiToggleTab[(int)ETabType.eRank] = Any.GetChild<UIToggle>(transform, "ModeRank");
		m_uiToggleTab[(int)ETabType.eReward] = Any.GetChild<UIToggle>(transform, "ModeReward");	
				
	}
	
	
	/// <summary>
	/// Shows whole days and hours, adding minutes only when under a day and never showing seconds.
	/// Example: 90061 s left gives 1 day, 1 hour, so minutes are dropped; 3700 s left gives 0 days,
	/// so it shows 1 hour 1 minute.
	/// </summary>
	void Update()
	{
		if(m_fRemainTime > 0f)
		{
			float fRemainTime = m_fRemainTime - Time.timeSinceLevelLoad;
			
			if(fRemainTime > 0f)
			{
				string strRemainTime = string.Empty;
				int nRemainTime = (int)fRemainTime;
				
				int nDay = nRemainTime / 60 / 60 / 24;
				int nHour = nRemainTime / 60 / 60 % 24;
				int nMin = nRemainTime / 60 % 60;
				
				if(nDay > 0)
				{
					strRemainTime += nDay.ToString() + Strings.GetSTR("UI0302") + " ";
				}
				strRemainTime += nHour.ToString() + Strings.GetSTR("UI0303") + " ";
				if(nDay == 0)
				{
					strRemainTime += nMin.ToString() + Strings.GetSTR("UI0257") + " ";
				}
				
				// Assigns only when the string differs, so the label is not rewritten every frame.
				if(m_uiRemainTime.text != strRemainTime)
				{
					m_uiRemainTime.text = strRemainTime;
				}
			}
			else
			{
				// On expiry the next deadline depends on the phase just ended: after an active
				// boss it waits the next-generate time, after waiting it runs for the maintain
				// time. Both statics are minutes, hence the factor 60, and the deadline stays
				// positive, so the cycle repeats without limit.
				if(m_bGenerate)
				{
					m_fRemainTime = JData.Statics.m_sWorldBossNextGeneratetime * 60;
					m_bGenerate = false;
				}
				else
				{
					m_fRemainTime = JData.Statics.m_sWorldBossMaintainTime * 60;
					m_bGenerate = true;
				}

				m_fRemainTime = m_fRemainTime + Time.timeSinceLevelLoad;
				
				EnableStartBtn();
			}
		}
	}
	
	
	/// <summary>
	/// sRemainTime is in minutes, e.g. 30 gives a deadline 1800 s from now. m_bGenerate is set
	/// first because SetMonRenderID uses it for the name suffix and RefreshMyInfo enables the start
	/// button from it. The guide labels must exist, since indexes 0 to 2 are written without
	/// checks.
	/// </summary>
	public void SetWorldBossInfo(bool bGenerate, short sMonID, short sRemainTime, 
								 byte byPlayCount, int nRank, int nTotCount, float fPoint)
	{
		m_bGenerate = bGenerate;
		
		m_byPlayCnt = byPlayCount;
		
		m_fRemainTime = sRemainTime * 60 + Time.timeSinceLevelLoad; //분을 초로 변경
		// ShowTooltip later reads this ID to find the boss name and description.
		Info.sExternBossID = sMonID;
		
		SetMonRenderID(sMonID);		
		
		RefreshMyInfo(byPlayCount, nRank, nTotCount, fPoint);
		
		// Integer division truncates: 4320 minutes gives 72 hours and 3 days, while 1439 minutes
		// gives 0 days; the maintain time is likewise cut to whole hours.
		int nRemainGenMin = JData.Statics.m_sWorldBossNextGeneratetime;
 		int nRemainGenHour = nRemainGenMin / 60;
		int nRemainGenDay = nRemainGenHour / 24;

		int nWorldBossMainTainMin = JData.Statics.m_sWorldBossMaintainTime;
		int nWorldBossMainTainHour = nWorldBossMainTainMin / 60;
		
		
		string strRemian = nRemainGenDay.ToString();
		string strPlayConditionHour = nWorldBossMainTainHour.ToString();
		
		m_uiGuideDesc[0].text = Strings.GetSTR("UI0723", strRemian, strPlayConditionHour);
		
		
		
		strPlayConditionHour = JData.Statics.m_sWorldBossAtkUpTimeSection.ToString();;
		// The rate is a fraction shown as a percent, e.g. 0.1 becomes "10".
		string strAtkUp = (JData.Statics.m_fWorldBossAtkUpRate * 100f).ToString();
		
		m_uiGuideDesc[1].text = Strings.GetSTR("UI0724", strPlayConditionHour, strAtkUp);
		
		
		string strPlayerCnt = JData.Statics.m_byWorldBossJoinMaxUser.ToString();
		string strTagetCnt = Info.timeToChangeExternHelperSec.ToString();
		
		m_uiGuideDesc[2].text = Strings.GetSTR("UI0725", strPlayerCnt, strTagetCnt);
		
		
		
		ChangeWorldBossTab(ETabType.eInfo);
	}
	
	
	/// <summary>
	/// Returns before touching any widget if the monster ID is unknown. The name suffix is string
	/// UI0577 while the boss is active, falling back to UI0576 when waiting or when that string is
	/// empty.
	/// </summary>
	private void SetMonRenderID(short sMonID)
	{
		JDictMonsterInfo jMonInfo = JData.GetMonster(sMonID);
		if(jMonInfo == null)
		{
			return;
		}
		
		unit3D.viewMon = true;
		unit3D.infoMon = jMonInfo;
		unit3D.Refresh();
		
		string strBoss = string.Empty;
		
		if(m_bGenerate)
		{
			strBoss = Strings.GetSTR("UI0577");
		}
		
		if(string.IsNullOrEmpty(strBoss))
		{
			strBoss = Strings.GetSTR("UI0576");
		}
		m_uiWorldBossName.text = jMonInfo.m_strName + "( " + strBoss + " )";
		m_uiAtk.text = jMonInfo.m_fAtkPow.ToString();
		m_uiAtkSpd.text = jMonInfo.m_fAtkSpeed.ToString();
		m_uiAttr.spriteName = "ELM_" + Stat.colFull[(int)jMonInfo.m_eMonAttribute];		
		//내 속성과 유리한 속성을 찾아 냄
		
		EUnitAttr eGain = EUnitAttr.eNONE;
		
		if(jMonInfo.m_eMonAttribute == EUnitAttr.eRED)
		{
			eGain = EUnitAttr.eBLUE;
		}
		else if(jMonInfo.m_eMonAttribute == EUnitAttr.eGREEN)
		{
			eGain = EUnitAttr.eRED;
		}
		else if(jMonInfo.m_eMonAttribute == EUnitAttr.eBLUE)
		{
			eGain = EUnitAttr.eGREEN;
		}
		else if(jMonInfo.m_eMonAttribute == EUnitAttr.eWHITE)
		{
			eGain = EUnitAttr.eBLACK;
		}
		else if(jMonInfo.m_eMonAttribute == EUnitAttr.eBLACK)
		{
			eGain = EUnitAttr.eWHITE;
		}
		
		if(eGain == EUnitAttr.eNONE)
		{
			m_uiHighAttr.gameObject.SetActive(false);
		}
		else
		{
			m_uiHighAttr.spriteName = "ELM_" + Stat.colFull[(int)eGain];
		}
				
		// Fills one slot per skill ID in order; slots beyond the monster's skill count are hidden,
		// e.g. a monster with two skills hides the third slot.
		for(int i=0; i<m_listSkill.Count; i++)
		{
			if(jMonInfo.listSkillID.Count <= i)
			{
				m_listSkill[i].gameObject.SetActive(false);
				
				
				continue;
			}
			
			m_listSkill[i].Refresh(JData.GetSkillInfo(jMonInfo.listSkillID[i]), jMonInfo);
			m_listSkill[i].gameObject.SetActive(true);
		}
	}
	
	
	/// <summary>
	/// Ranks within the reward cutoff show as a plain number; worse ranks add a top-percentage
	/// rounded up and clamped to 1..100. Example: rank 250 of 1000 gives ceil(25.0) = 25, so "250
	/// (25%)"; rank 3 of 1000 gives ceil(0.3) = 1%.
	/// </summary>
	private void RefreshMyInfo(byte byPlayCount, int nRank, int nTotCount, float fPoint)
	{
		byte byMaxPlay = JData.Statics.m_byWorldBossMaxJoinCount;
		
		string strMyPlayCnt = byPlayCount.ToString() + " / " + byMaxPlay.ToString();
		
		m_uiMyPlayCnt.text = strMyPlayCnt;
		
		
		int nRewardRank = JData.WorldBoss.GetMaxRewardNumRank();
		
		string strRank = nRank.ToString();
		
		if(nRank > nRewardRank)
		{
			int nPercentage = Mathf.Min(100, Mathf.CeilToInt((float)nRank / (float)nTotCount * 100));
			
			if(nPercentage < 1)
			{
				nPercentage = 1;
			}
			else if(nPercentage > 100)
			{
				nPercentage = 100;
			}
			
			strRank += " (" + nPercentage + "%)";
		}
		
		
		m_uiMyRank.text = strRank;
		
		// Damage is truncated toward zero before display.
		m_uiMyDmg.text = ((int)fPoint).ToString();
		
		EnableStartBtn();
	}
	


	private void EnableStartBtn()
	{
		m_uiStartBtn.ButtonEnable(m_bGenerate);
	}	
	
	
	/// <summary>
	/// Only the chosen toggle stays on and only its group stays active. Choosing the rank tab sends
	/// a network request every time, while the reward tab builds its rows only on the first visit.
	/// </summary>
	public void ChangeWorldBossTab(ETabType eType)
	{
		m_eCurTabType = eType;
		
		for(int i=0; i<m_uiToggleTab.Length; i++)
		{
			if(i == (int)m_eCurTabType )
			{
				m_uiToggleTab[i].value = true;
			}
			else
			{
				m_uiToggleTab[i].value = false;
			}
		}
		
		for(ETabType i=ETabType.eInfo; i<ETabType.eMax; ++i)
		{
			m_transTab[(int)i].gameObject.SetActive(i == m_eCurTabType ? true : false);
		}
		
		switch( eType )
		{
		case ETabType.eInfo:
			break;
		case ETabType.eRank:
			RankListREQ();
			break;
		case ETabType.eReward:
			
			RefreshWorldBossReward();
			
			break;
		}
	}
	
	/// <summary>
	/// While the boss is active the title shows the current ranking with a left arrow to the
	/// previous one; while waiting only the last ranking is requested and no arrow shows. Results
	/// return through SetListRank.
	/// </summary>
	private void RankListREQ()
	{

		m_uiRankTitle.text = m_bGenerate ? Strings.GetSTR("UI0729") : Strings.GetSTR("UI0730") ;
		
		m_objMoveLeft.SetActive(m_bGenerate);
		m_objMoveRight.SetActive(false);
		
		if(m_bGenerate)		
		{
			JNetClient.Obj.WorldBossRankList_REQ();
		}
		else
		{
			JNetClient.Obj.WorldBossLastRankList_REQ();
		}
	}
	
	/// <summary>
	/// Old rows are cleared first, so a null list leaves the view empty and the empty-ranking
	/// marker unchanged. Row pitch is the first row's background height plus 4; if that sprite is
	/// missing the pitch is 0 and every row lands at the same spot.
	/// </summary>
	private void RefreshWorldBossRank(List<JWorldBossRankInfo> listRank)
	{
		ClearRank();
		
		if(listRank == null)
		{
			return;
		}

		m_listRank = listRank;
		
		m_objEmptyRank.SetActive(listRank.Count == 0);
		 

		float fPanelHeight = 0f;
		List<GameObject> items = new List<GameObject>();
		for(int i = 0; i < listRank.Count; i++)
		{
			//UI Set
			GameObject instantiatedObject = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("WorldBossRankItem") );
			instantiatedObject.name = "{index:" + i + "}";
			instantiatedObject.transform.parent = m_uiScrollView_Rank.transform;
			instantiatedObject.AddComponent<UIDragScrollView>().scrollView = m_uiScrollView_Rank;
			items.Add(instantiatedObject);			
			
			WorldBossRankItem scriptInfo = instantiatedObject.GetComponent<WorldBossRankItem>();
			if(scriptInfo)
			{
				scriptInfo.SetData(listRank[i]);
			}
			
			if(i == 0)
			{
				Transform child = instantiatedObject.transform.FindChild("background");
				if(child)
				{
					UISprite sprite = child.GetComponent<UISprite>();
					if(sprite)
					{
						fPanelHeight = sprite.localSize.y + 4f;
					}
				}				
			}
		}

		//아이템 정렬
		float fWidthPos = -10.0f;
		for(int i = 0; i < items.Count; i++)
		{
			// Top-aligns the first row 10 units below the clip top, and each later row sits one
			// pitch lower. Example: clip y 0, height 400, pitch 64: first row y = 0 + (400 - 64) /
			// 2 - 10 = 158, second row 94.
			float fHeightPos = m_uiPanel_Rank.baseClipRegion.y + (m_uiPanel_Rank.baseClipRegion.w - fPanelHeight) * 0.5f - 10.0f;			
			Transform t = items[i].transform;
			t.localPosition = new Vector3(fWidthPos, - (- fHeightPos + (float)i * fPanelHeight) );
		}
	}
	
	/// <summary>
	/// Builds one row per reward entry, passing each a 1-based index cast to byte. The pitch comes
	/// from the row's root sprite plus 8, and unlike the rank list there is no extra 10-unit top
	/// margin.
	/// </summary>
	private void RefreshWorldBossReward()
	{
		if(m_bRewardOpen)
			return;

		m_bRewardOpen = true;
		
		int nTotalSize = JData.WorldBoss.m_dictWorldBossRewardInfo.Count;
		float fPanelHeight = 0.0f;
		List<GameObject> items = new List<GameObject>();
		for(int i = 0; i < nTotalSize; i++)
		{
			//UI Set
			GameObject instantiatedObject = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("FrameWorldBossReward"));
			instantiatedObject.name = "{index:" + i + "}";
			instantiatedObject.transform.parent = m_uiScrollView_Reward.transform;
			instantiatedObject.AddComponent<UIDragScrollView>().scrollView = m_uiScrollView_Reward;
			items.Add(instantiatedObject);			
			
			FrameWorldBossReward scriptInfo = instantiatedObject.GetComponent<FrameWorldBossReward>();
			if(scriptInfo)
			{
				scriptInfo.SetData((byte)(i+1));
			}
			
			
			if(i == 0)
			{
				UISprite sprite = instantiatedObject.GetComponent<UISprite>();
				if(sprite)
				{
					fPanelHeight = sprite.localSize.y + 8f;
				}
			}
		}

		//아이템 정렬
		float fWidthPos = -10.0f;
		for(int i = 0; i < items.Count; i++)
		{
			float fHeightPos = m_uiPanel_Reward.baseClipRegion.y + (m_uiPanel_Reward.baseClipRegion.w - fPanelHeight) * 0.5f;			
			Transform t = items[i].transform;
			t.localPosition = new Vector3(fWidthPos, - (- fHeightPos + (float)i * fPanelHeight) );
		}
	}
	
	
	/// <summary>
	/// Left requests the previous ranking and shows only the right arrow to come back; right
	/// requests the current ranking and shows only the left arrow.
	/// </summary>
	public void MoveRank(bool bLeft)
	{
		m_uiRankTitle.text = bLeft ? Strings.GetSTR("UI0730") : Strings.GetSTR("UI0729");
		
		m_objMoveLeft.SetActive(!bLeft);
		m_objMoveRight.SetActive(bLeft);
		
		if(bLeft)
		{
			JNetClient.Obj.WorldBossLastRankList_REQ();
		}
		else
		{
			JNetClient.Obj.WorldBossRankList_REQ();
		}
	}
	
	
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink during
	/// the loop and indexing from 0 reaches every child.
	/// </summary>
	private void ClearRank()
	{
		if (m_uiScrollView_Rank == null)
			return;

		if (m_listRank.Count > 0)
			m_listRank.Clear();

		for (int i = 0; i < m_uiScrollView_Rank.transform.childCount; i++)
		{
			Destroy(m_uiScrollView_Rank.transform.GetChild(i).gameObject);
		}
	}
	
	
	/// <summary>
	/// Parents a new skill tooltip under transUnit and shows the boss name in an NGUI colour tag
	/// above its description. The description is a string key taken from the first world boss entry
	/// whose monster ID matches Info.sExternBossID; with no match the key is empty.
	/// </summary>
	public void ShowTooltip(Transform transUnit)
	{	
		GameObject instantiatedObject = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("skilltooltip") );
		
		if(instantiatedObject == null)
			return;

		FrameSkillTooltip scriptInfo= instantiatedObject.GetComponent<FrameSkillTooltip>();
		
		scriptInfo.timer = 5f;
		scriptInfo.pos = new Vector2(20, 120);
		
		scriptInfo.transform.parent = transUnit;
		
		string strName = string.Empty;
		string strDesc = string.Empty;
		
		JDictMonsterInfo jMonInfo = JData.GetMonster(Info.sExternBossID);
		if(jMonInfo != null)
		{
			strName = jMonInfo.m_strName;
		}
		
		foreach(KeyValuePair<byte, JDictWorldBossMonInfo> kvp in JData.WorldBoss.m_dictWorldBossMonInfo)
		{
			if(kvp.Value.m_sMonID == Info.sExternBossID)
			{
				strDesc = kvp.Value.m_strDesc;
				break;
			}
		}
		
		scriptInfo.desc = "[ff8844]" + strName + "[-]" + "\n\n" + Strings.GetSTR(strDesc);
	}
	

	/// <summary>
	/// Entry point for rank results; replaces all rank rows.
	/// </summary>
	public void SetListRank(List<JWorldBossRankInfo> listRank)
	{
		RefreshWorldBossRank(listRank);
	}
	
	public byte GetPlayCnt()
	{
		return m_byPlayCnt;
	}

	public ETabType GetWorldBossCurTabType()
	{
		return m_eCurTabType;
	}
}
