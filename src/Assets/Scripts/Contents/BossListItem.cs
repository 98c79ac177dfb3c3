/*
 * Shows one boss entry in a scrolling list. Awake caches the child widgets, Start lets the three
 * buttons pass drags to the list's scroll view, and SetData fills the row from a JBossListInfo
 * plus its monster record. SetData picks a layout by boss state; for a live boss, Update counts
 * down each frame until the deadline passes, then RefreshTimeOver switches the row to its run-away
 * look. SetRewardList must be called before SetData, because a finished boss shows its reward
 * button only when its UID is in that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JDict;

public class BossListItem : Frame
{
	/// <summary>
	/// m_bShowTime and a positive m_fRemainTime together gate the countdown in Update.
	/// m_fRemainTime is compared against Time.timeSinceLevelLoad, so it acts as a deadline on that
	/// clock rather than a duration.
	/// </summary>
	private bool m_bShowTime = false;
	private float m_fRemainTime = 0.0f;

	private UITexture m_uiBossFace;
	private UILabel m_uiSummonName;
	private UILabel m_uiBossName;
	private UILabel m_uiRemainTime;
	private UILabel m_uiRemainTimeDesc;
	private UILabel m_uiHp;
	private UILabel m_uiBtnStartLabel;
	private UISprite m_uiBtnStart;
	private UISprite m_uiGauge;
	private UITexture m_uiWakeUp;

	private UITexture m_uiBackGround;
	private UITexture m_uiStart;
	private UILabel m_uiDescAttr;
	private UISprite m_uiIconAttr;

	private UIButtonMessage m_uiBtnStartMsg;
	private UIButtonMessage m_uiBtnRewardMsg;
	private UIButtonMessage m_uiBtnRecordMsg;

	private Transform transBtnStart;
	private Transform transBtnRecord;
	private Transform transBtnReward;
	private GameObject objBossKill;
	private GameObject objRunAway;
	private GameObject objWakeUp;

	/// <summary>
	/// Boss UIDs whose reward can be claimed; SetRewardList replaces this with the caller's list
	/// object.
	/// </summary>
	private List<long> m_listReward;

	private void Awake()
	{
		// Getting.
		m_uiHp = Any.GetChild<UILabel>(this.transform, "ValueHP");
		m_uiGauge = Any.GetChild<UISprite>(this.transform, "GaugeHP");
		transBtnStart = this.transform.FindChild("BtnBossStart");
		transBtnRecord = this.transform.FindChild("BtnBossRecord");
		transBtnReward = this.transform.FindChild("BtnGetReward");
		objBossKill = this.transform.FindChild("IconBossKill").gameObject;
		objRunAway = this.transform.FindChild("IconRunAway").gameObject;
		objWakeUp = this.transform.FindChild("StrongDeco").gameObject;

		// If any of the three buttons is missing, Awake stops here, so the widgets below and the
		// reward list stay unassigned.
		if(transBtnStart == null || transBtnRecord == null || transBtnReward == null) {
			return;
		}

		m_uiStart = transBtnStart.GetComponent<UITexture>();

		m_uiBossFace = Any.GetChild<UITexture>(this.transform, "BossFace");
		m_uiSummonName = Any.GetChild<UILabel>(this.transform, "SummonName");
		m_uiBossName = Any.GetChild<UILabel>(this.transform, "BossName");
		m_uiRemainTime = Any.GetChild<UILabel>(this.transform, "RemainTime");
		m_uiRemainTimeDesc = Any.GetChild<UILabel>(this.transform, "RemainTimeDesc");

		m_uiBtnStart = Any.GetChild<UISprite>(this.transform, "BtnBossStart");
		m_uiBtnStartLabel = Any.GetChild<UILabel>(transBtnStart,"Label");
		m_uiWakeUp = Any.GetChild<UITexture>(this.transform, "WakeUp");

		m_uiBackGround = Any.GetChild<UITexture>(this.transform, "background");

		m_uiDescAttr = Any.GetChild<UILabel>(this.transform, "DescAttr");

		m_uiIconAttr = Any.GetChild<UISprite>(this.transform, "IconAttr");

		m_uiBtnStartMsg  = Any.GetChild<UIButtonMessage>(this.transform, "BtnBossStart");
		m_uiBtnRewardMsg = Any.GetChild<UIButtonMessage>(this.transform, "BtnGetReward");
		m_uiBtnRecordMsg = Any.GetChild<UIButtonMessage>(this.transform, "BtnBossRecord");

		m_listReward = new List<long>();
	}

	/// <summary>
	/// Each button gets its own UIDragScrollView pointing at the row's scroll view, so a drag that
	/// begins on a button still scrolls the list; the row itself must carry a UIDragScrollView.
	/// </summary>
	public override void Start()
	{
		// 상속받아서 사용할 수 있다.
		m_uiBtnStartMsg.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
		m_uiBtnRewardMsg.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
		m_uiBtnRecordMsg.gameObject.AddComponent<UIDragScrollView>().scrollView = GetComponent<UIDragScrollView>().scrollView;
	}

	private void Update()
	{
		if(m_uiRemainTime && m_bShowTime && m_fRemainTime > 0.0f) {
			string strTimeText = string.Empty;

			// Seconds left until the deadline stored in m_fRemainTime.
			float fRemainTime = m_fRemainTime - Time.timeSinceLevelLoad;

			if(fRemainTime >= 60.0f) {
				int iTime = (int)fRemainTime;
				// Example: 125.7 s left gives iTime 125, iMin 2, iSec 5 and the text 02' 05".
				// Minutes wrap at 60, so 3700 s shows 01' 40".
				int iMin = (int)((float)iTime / 60.0f) % 60;
				int iSec = iTime % 60;

				strTimeText = iMin.ToString("00") + "' " + iSec.ToString("00") + "\"";
			}
			else if(fRemainTime > 0.0f) {
				// 1분 미만일 때 1분 미만 스트링 호출.
				strTimeText = Strings.GetSTR("UI0639", "1");
			}
			else {
				// Zeroing the deadline makes the guard above false, so the time-out handling runs
				// only once; strTimeText stays empty here.
				m_fRemainTime = 0.0f;

				RefreshTimeOver();
			}

			// Writes the label only when the text changes, so an unchanged value is not reassigned
			// every frame.
			if(m_uiRemainTime.text != strTimeText) {
				m_uiRemainTime.text = strTimeText;
			}
		}
	}

	/// <summary>
	/// Puts the row into its expired state, reached from Update when the countdown ends and from
	/// SetData for a boss already timed out. It shows the run-away icon, hides the start and reward
	/// buttons, the timer and the attribute hint, and stops the countdown.
	/// </summary>
	private void RefreshTimeOver()
	{
		objRunAway.SetActive(true);
		ActiveButton(false);
		ActiveRewardBtn(false);
		ActiveTime(false);

		if(m_uiBtnStart && m_uiBtnStartLabel) {
			// Greys the start button and its label to half brightness and disables its collider so
			// it no longer receives clicks.
			m_uiBtnStart.color = new Color(0.5f, 0.5f, 0.5f);
			m_uiBtnStartLabel.color = new Color(0.5f, 0.5f, 0.5f);

			BoxCollider collider = transBtnStart.GetComponent<BoxCollider>();

			if(collider) {
				collider.enabled = false;
			}
		}

		m_uiRemainTimeDesc.text = Strings.GetSTR("UI0183");
		m_uiRemainTime.gameObject.SetActive(false);
		m_bShowTime = false;
		m_uiDescAttr.gameObject.SetActive(false);
		m_uiIconAttr.gameObject.SetActive(false);
	}

	private void ActiveButton(bool bActive)
	{
		transBtnStart.gameObject.SetActive(bActive);
	}

	private void ActiveTime(bool bActive)
	{
	}

	public void ActiveRewardBtn(bool bActive)
	{
		transBtnReward.gameObject.SetActive(bActive);
	}

	public void ActiveFinishBtn(bool bActive)
	{
		objBossKill.SetActive(bActive);
	}

	public void SetData(JClass.JBossListInfo jInfo)
	{
		// The deadline is stored before the monster lookup, so it is updated even when the lookup
		// fails and the rest of the row keeps its previous content.
		m_fRemainTime = Info.GetBossRemainTime(jInfo.m_nBossUID);

		JDict.JDictMonsterInfo jData = null;
		if(JData.MonsterList.TryGetValue(jInfo.m_sMonsterID, out jData) == false) {
			return;
		}

		// Each button sends its event key with the boss UID as the only argument.
		if(m_uiBtnStartMsg) {
			m_uiBtnStartMsg.SetEventKey("boss_ready", new string[] { jInfo.m_nBossUID.ToString() }, null);
		}

		if(m_uiBtnRewardMsg) {
			m_uiBtnRewardMsg.SetEventKey("boss_reward", new string[] { jInfo.m_nBossUID.ToString() }, null);
		}

		if(m_uiBtnRecordMsg) {
			m_uiBtnRecordMsg.SetEventKey("boss_record_list", new string[] { jInfo.m_nBossUID.ToString() }, null);
		}

		if(m_uiBossFace != null) {
			// Falls back to the default icon when GetMonster returns null.
			string strTexName = "iconmondefault";

			JDict.JDictMonsterInfo stMon = JData.GetMonster(jInfo.m_sMonsterID);
			if (null != stMon) 			
				strTexName = stMon.m_strIcon;
			
			Texture tex = ContainerSys.UITexContainer.single.GetTex(strTexName);
			m_uiBossFace.mainTexture = tex;
		}


		string strTex;
		// Texture names join a prefix with Stat.colInitial for the monster's attribute, so the
		// button and the background match the boss attribute.
		strTex = "btnstart" + Stat.colInitial[(int)jData.m_eMonAttribute];
		m_uiStart.mainTexture = ContainerSys.UITexContainer.single.GetTex(strTex);

		{
			EUnitAttr attr = EUnitAttr.eNONE;

			// Maps the boss attribute to the one shown as its counter hint: red to blue, green to
			// red, blue to green, and white and black to each other. Any other value stays eNONE
			// and no sprite is set.
			if (jData.m_eMonAttribute == EUnitAttr.eRED)
				attr = EUnitAttr.eBLUE;
			else if (jData.m_eMonAttribute == EUnitAttr.eGREEN)
				attr = EUnitAttr.eRED;
			else if (jData.m_eMonAttribute == EUnitAttr.eBLUE)
				attr = EUnitAttr.eGREEN;
			else if (jData.m_eMonAttribute == EUnitAttr.eWHITE)
				attr = EUnitAttr.eBLACK;
			else if (jData.m_eMonAttribute == EUnitAttr.eBLACK)
				attr = EUnitAttr.eWHITE;

			if (attr != EUnitAttr.eNONE)
			{
				m_uiIconAttr.spriteName = "ELM_" + Stat.colFull[(int)attr];
				// These activations are overridden further down, where the hint's visibility is
				// set from bAttribute.
				m_uiDescAttr.gameObject.SetActive(true);
				m_uiIconAttr.gameObject.SetActive(true);
			}
		}

		// The awakening flag toggles both awakening decorations and also picks the gauge colour
		// below.
		m_uiWakeUp.gameObject.SetActive(jInfo.m_bAwakening);
		objWakeUp.SetActive(jInfo.m_bAwakening);

		strTex = "panel" + Stat.colInitial[(int)jData.m_eMonAttribute];
		m_uiBackGround.mainTexture = ContainerSys.UITexContainer.single.GetTex(strTex);

		m_uiSummonName.text = Strings.GetSTR("UI0181") + " " + jInfo.m_strCreatorNick;
		if(m_uiBossName != null) {
			m_uiBossName.text = "Lv." + jInfo.m_byBossLv + " " + jData.m_strName;
		}

		// Becomes true only in the play state, so the attribute hint shows only for a boss that
		// can still be fought.
		bool bAttribute = false;

		switch((JClass.EBossState)jInfo.m_byState) {
			case JClass.EBossState.eBOSS_FINISH:
				m_uiRemainTimeDesc.text = Strings.GetSTR("UI0440");
				m_uiRemainTimeDesc.gradientBottom = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				m_uiRemainTimeDesc.gradientTop = new Color(0.4f, 0.85f, 1.0f, 1.0f);
				m_uiRemainTime.text = string.Empty;
				m_bShowTime = false;
				ActiveButton(false);
				ActiveTime(false);

				// The reward button appears only when this boss UID is in m_listReward; otherwise
				// the boss-kill icon shows instead.
				bool bReward = false;

				for(int i=0;i<m_listReward.Count;i++) {
					if(m_listReward[i] == jInfo.m_nBossUID) {
						bReward = true;
						break;
					}
				}

				ActiveRewardBtn(bReward);
				objBossKill.SetActive(!bReward);
				break;
			case JClass.EBossState.eBOSS_PLAY:
				m_uiRemainTimeDesc.text = Strings.GetSTR("UI0190");
				bAttribute = true;
				m_bShowTime = true;
				ActiveButton(true);
				ActiveRewardBtn(false);
				// When the current account summoned this boss, its start button is handed to the
				// tutorial system.
				if (jInfo.m_strCreatorNick == Info.jAccountInfo.m_strNick)
				{
					SceneSys.JTuto.obj.addTutoBtn = transBtnStart;
				}
				break;
			// Any state other than these three leaves the description, buttons and timer as they
			// were.
			case JClass.EBossState.eBOSS_TIME_OUT:
				RefreshTimeOver();
				break;
		}

		m_uiDescAttr.gameObject.SetActive(bAttribute);
		m_uiIconAttr.gameObject.SetActive(bAttribute);

		float fMaxHP = 0;
		float fHP = 0;

		if(m_uiHp != null) {
			// Awakened bosses get a blue gauge, others a yellow one.
			m_uiGauge.color = jInfo.m_bAwakening ? new Color(0.25f, 0.55f, 1.0f, 1.0f) : new Color(1.0f, 0.85f, 0.25f, 1.0f);

			// The rate comes from the boss table keyed by boss level, so that level must be a key
			// or the dictionary indexer throws.
			float fTableHpRate = jInfo.m_bAwakening
				? JData.Boss.m_dictBossInfo[jInfo.m_byBossLv].m_fAwaHPRate
				: JData.Boss.m_dictBossInfo[jInfo.m_byBossLv].m_fHPRate;

			// Example: max HP 10000 with rate 1.5 gives 15000. Damage of 16000 then gives -1000,
			// clamped to 0, so the label reads "0 / 15000".
			fMaxHP = jData.m_nMaxHP * fTableHpRate;
			fHP = fMaxHP - jInfo.m_fBossDamage;

			if(fHP < 0) {
				fHP = 0;
			}

			m_uiHp.text = ((int)fHP).ToString() + " / " + ((int)fMaxHP).ToString();
		}

		if(m_uiGauge != null) {
			// Fill is the remaining share of max HP; for example, 7500 of 15000 gives 0.5.
			float fGaugeRatio = fHP / fMaxHP;
			m_uiGauge.fillAmount = fGaugeRatio;
		}
	}

	/// <summary>
	/// Keeps a reference to the caller's list rather than a copy. Only SetData reads it, so later
	/// changes show at the next SetData call.
	/// </summary>
	public void SetRewardList(List<long> listReward)
	{
		m_listReward = listReward;
	}
}
