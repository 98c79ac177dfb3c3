/*
 * Shows the end-of-dungeon result popup and animates it in stages. SetInfo computes the gold and
 * exp gains against the account's values and writes the new exp to the account right away. Update
 * moves show from None through Time, Gold, Exp and Item on real time, counting each label up, and
 * the Item stage fills up to three reward slots through ShowNextReward. SkipShowing sets every
 * label to its final value and places all remaining rewards. Both paths end in PlayComplete, which
 * sets the final gauge, enables the buttons and reports tutorial and story checks.
 */
using UnityEngine;
using System.Collections.Generic;
using JClass;
using JDict;
using WorldSys;

public class PopupPVEResult : GUIPage
{
	/************************************************************/
	public enum Show {
		Skip = -1,
		None,		// 연출 없음
		Time,
		Gold,
		Exp,
		Item,
		Max,
	}

	/// <summary>
	/// Awake reads this flag, so it must be set before the component wakes. When it is true, the
	/// exp, gold, level and reward fields stay unassigned, and Update ends the show after the time
	/// stage.
	/// </summary>
	public bool m_bFailed = false;
	UIButtonMessage[] m_uiBtnList = new UIButtonMessage[3];
	UILabel m_uiPlaytime;
	UILabel m_uiExp;
	UILabel m_uiGold;
	UILabel m_uiGoldDesc;
	UILabel m_uiAddGold;
	UILabel m_uiLv;
	UISprite m_uiGauge;
	UILabel m_uiDungeonName;
	UILabel m_uiBonusInfo;
	Transform[] m_trReward = new Transform[3];
	BoxCollider m_bxSkip;
	/// <summary>
	/// Holds the account's exp from before SetInfo overwrote it. The Exp stage counts up from this
	/// value.
	/// </summary>
	int m_nPrevExp;
	int nCurGold = 0;
	int nGainGold = 1369;
	int nAddGainGold = 2132;
	int nGainExp = 2127;
	int secPlay = 100;

	List<JUnitInfo> listUnitInfo;
	List<JItemInfo> listItemInfo;
	bool bItemGet = false;
	bool bAddGold = false;
	bool bFourDigit = false;

	/// <summary>
	/// timeToShow holds the real time at which the current stage began, and each stage measures its
	/// elapsed time from it.
	/// </summary>
	Show show;
	float timeToShow = 0f;
	float timeToPlaySound = 0f;
	int idxToRewardFreeSlot = 0;

	float m_fGoldPosX = 0f;
	Color m_colGoldDesc;
	Color m_colAddGold;
	Vector3 m_posGold;
	/************************************************************/
	public void Awake()
	{
		Info.puPVEResult = this;

		Transform mainFrame = transform.FindChild("MainFrame");
		m_bxSkip = mainFrame.GetComponent<BoxCollider>();

		Transform frameResult = mainFrame.FindChild("FrameResult");
		Transform frameReward = mainFrame.FindChild("FrameReward");

		m_uiPlaytime = Any.GetChild<UILabel>(frameResult, "TimeVal");
		m_uiPlaytime.text = "0' 00\"";

		if (!m_bFailed)
		{
			m_uiExp = Any.GetChild<UILabel>(frameResult, "ExpVal");
			m_uiExp.text = "0";

			m_uiGold = Any.GetChild<UILabel>(frameResult, "GoldVal");
			m_uiGold.text = "0";

			m_uiGoldDesc = Any.GetChild<UILabel>(frameResult, "Gold");

			m_uiAddGold = Any.GetChild<UILabel>(frameResult, "AddGoldVal");
			m_uiAddGold.text = "0";

			m_uiBonusInfo = Any.GetChild<UILabel>(mainFrame, "BonusInfo");
			m_uiBonusInfo.text = Strings.GetSTR("UI0652");
			
			for (int i = 0; i < 3; ++i)
			{
				m_trReward[i] = frameReward.FindChild("Slot" + i.ToString());
			}

			int nLvNow = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
			m_uiLv = Any.GetChild<UILabel>(frameResult, "Lv");
			m_uiLv.text = "Lv." + nLvNow.ToString(); 

			// The gauge shows progress within the current level. The span runs from
			// GetAccountMaxExp(L-1) to GetAccountMaxExp(L). For example, 150 exp between
			// thresholds of 100 and 300 gives 50/200 = 0.25, and a negative result is clamped to
			// 0.
			int nMinExp = JData.Settings.GetAccountMaxExp(nLvNow - 1);
			int nSilJo = JData.Settings.GetAccountMaxExp(nLvNow) - nMinExp;
			int nGaugeExp = Info.jAccountInfo.m_nExp - nMinExp;
			m_uiGauge = Any.GetChild<UISprite>(frameResult, "GaugeExp");
			m_uiGauge.fillAmount = Mathf.Max(0f,((float)nGaugeExp / (float)nSilJo));


			// The bonus layout is used only when the guild grade's gold rate is above 0. The gold
			// caption's colour and the gold label's position are saved here so the Exp stage can
			// fade and slide them from these values.
			if (Info.bJoinGuild && JData.Guild.GetGuildAdvGoldRateByGrade(Info.jAccountInfo.m_jGuildInfo.m_byGuildGrade) > 0f)
			{
				bAddGold = true;

				m_colGoldDesc = new Color(m_uiGoldDesc.color.r, m_uiGoldDesc.color.g, m_uiGoldDesc.color.b, m_uiGoldDesc.color.a);
				m_colAddGold  = new Color(m_uiAddGold.color.r, m_uiAddGold.color.g, m_uiAddGold.color.b, m_uiAddGold.color.a);
				m_posGold = new Vector3(m_uiGold.transform.localPosition.x, m_uiGold.transform.localPosition.y, m_uiGold.transform.localPosition.z);

				m_fGoldPosX = m_posGold.x;

				m_uiAddGold.gameObject.SetActive(true);
				m_uiBonusInfo.text = Strings.GetSTR("UI0653") + Strings.GetSTR("UI0655");
			}
		}

		m_uiDungeonName = Any.GetChild<UILabel>(mainFrame, "DungeonName");

		UIButtonMessage btnReplay = Any.GetChild<UIButtonMessage>(mainFrame, "btnReplay");
		m_uiBtnList[0] = btnReplay;

		UIButtonMessage btnNext = Any.GetChild<UIButtonMessage>(mainFrame, "btnGoNext");
		// Falls back to "btnGoBefore" when "btnGoNext" is missing. SetBtnEnable calls into all
		// three slots, so each one must be found.
		if (btnNext == null) btnNext = Any.GetChild<UIButtonMessage>(mainFrame, "btnGoBefore");
		m_uiBtnList[1] = btnNext;

		UIButtonMessage btnConfirm = Any.GetChild<UIButtonMessage>(mainFrame, "btnConfirm");
		m_uiBtnList[2] = btnConfirm;
		SetBtnEnable(false);
	}

	public override void Start()
	{
		base.Start();

		GameObject resPrefab = ContainerSys.GUIContainer.single.GetGUI("frameresulttitle");
		GameObject objResult = GUIMgr.single.Create(resPrefab);
		FrameResultTitle title = objResult.GetComponent<FrameResultTitle>();
		if (m_bFailed)
		{
			title.title = Strings.GetSTR("UI0396");
		}
		else
		{
			title.title = Strings.GetSTR("UI0079");
		}
		title.final_height = 300f;

		// The spawned local position is read before reparenting and restored after it, so the
		// title keeps that offset under this page.
		Vector3 pos = objResult.transform.localPosition;
		objResult.transform.parent = transform;
		objResult.transform.localPosition = pos;
	}

	/// <summary>
	/// Each enable restarts the show at None, turns off the skip collider until EnableClick is
	/// called, and locks the buttons.
	/// </summary>
	void OnEnable()
	{
		show = Show.None;
		timeToShow = Time.realtimeSinceStartup;

		if (m_bxSkip)
		{
			m_bxSkip.enabled = false;
		}
		SetBtnEnable(false);
	}

	public void EnableClick()
	{
		if (m_bxSkip && !m_bxSkip.enabled)
		{
			m_bxSkip.enabled = true;
		}
	}

	void PlayComplete()
	{
		int nLvNow = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		int nMinExp = JData.Settings.GetAccountMaxExp(nLvNow - 1);
		int nSilJo = JData.Settings.GetAccountMaxExp(nLvNow) - nMinExp;
		int nGaugeExp = Info.jAccountInfo.m_nExp - nMinExp;

		if (m_uiLv)
		{
			m_uiLv.text = "Lv." + nLvNow.ToString();
		}

		if (m_uiGauge)
		{
			m_uiGauge.fillAmount = Mathf.Max(0f,((float)nGaugeExp / (float)nSilJo));
		}

		SetBtnEnable(true);

		if (!m_bFailed)
		{
			SceneSys.JTuto.obj.Check(ETutoCheck.ePVEClear, "TypeAdv");
			SceneSys.JStory.obj.Check(JDict.ETutoCheck.ePVEClear, Info.m_sCurSelectedDunID, Info.m_eCurSelectedDunDiff);
		}

		if (bItemGet)
		{
			SceneSys.JTuto.obj.Check(ETutoCheck.eItemGet, string.Empty);
		}
	}

	void SetBtnEnable(bool bEnable)
	{
		for (int i = 0; i < m_uiBtnList.Length; ++i)
		{
			m_uiBtnList[i].ButtonEnable(bEnable);
		}
	}

	public void SetDunName(short sDungeonID)
	{
		JDictDungeonInfo info;
		if (JData.Dungeon.GetDungeon(sDungeonID, out info))
		{
			m_uiDungeonName.text = "[" + info.m_strChapter + "] " + info.m_strName; 
		}
	}

	public void SetInfo(int nCurGoldTo, int nCurExpTo, List<JUnitInfo> listUnitInfoTo, List<JItemInfo> listItemInfoTo, short sDungeonID, byte byDunLv)
	{
		nCurGold = nCurGoldTo;
		// Gains are measured against the account's current values. For example, nCurGoldTo 5000
		// with 4200 held gives nGainGold 800. Only the account's exp is written here, and the gold
		// total reaches the display later through RefreshGold. This method relies on m_trReward
		// and bAddGold having been set in Awake.
		nGainGold = nCurGold - Info.jAccountInfo.m_nGold;
		nGainExp = nCurExpTo - Info.jAccountInfo.m_nExp;
		m_nPrevExp = Info.jAccountInfo.m_nExp;
		Info.jAccountInfo.m_nExp = nCurExpTo;

		listUnitInfo = listUnitInfoTo;
		listItemInfo = listItemInfoTo;

		bItemGet = listItemInfo.Count > 0;

		secPlay = (int)WorldSys.World.single.timeToFinish;

		// With exactly two rewards, every slot moves 60 to the right and 15 down.
		if (listUnitInfo.Count + listItemInfo.Count == 2)
		{
			for (int i = 0 ; i < 3 ; ++i)
			{
				if (m_trReward[i] == null)
					continue;
				Vector3 pos = m_trReward[i].localPosition;
				pos.x += 60f;
				pos.y -= 15f;
				m_trReward[i].localPosition = pos;
			}
		}	

		// With the guild bonus, the dungeon level's m_nGold is the base gain and the rest is
		// bonus. For example, a gain of 1200 with m_nGold 1000 gives nAddGainGold 200 and
		// nGainGold 1000. bFourDigit is true for a base gain of 1000 or more and selects the
		// longer slide.
		if (bAddGold)
		{
			JDictDunLvInfo lvInfo = JData.Dungeon.GetDunLvInfo(sDungeonID, (EDunLv)byDunLv);
			if (lvInfo != null)
			{
				nAddGainGold = nGainGold - lvInfo.m_nGold;
				nGainGold -= nAddGainGold;

				bFourDigit = ((nGainGold / 100) >= 10);
			}
		}
	}

	void _change_next_show()
	{
		show++;
		timeToShow = Time.realtimeSinceStartup;
	}

	void _play_count_up_sound()
	{
		// Plays the count-up sound at most once every 0.05 seconds of real time.
		if (Time.realtimeSinceStartup < timeToPlaySound + 0.05f)
		{
			return;
		}
		timeToPlaySound = Time.realtimeSinceStartup;
		ContainerSys.SoundContainer.single.Play("countup");
	}

	void Update()
	{
		float lapsed = Time.realtimeSinceStartup - timeToShow;
		switch (show)
		{
		case Show.None:
			{
				if (lapsed > 0.5f)
				{
					_change_next_show();
				}
				break;
			}
		case Show.Time:
			{
				// ratio reaches 1 after one second. With secPlay 125 at ratio 0.5 the label shows
				// 1' 02". After 1.3 seconds a failed run jumps to the end, and any other run
				// starts the Gold stage.
				float ratio = Mathf.Min(1f, lapsed);
				int sec = (int)((float)secPlay * ratio);
				int minute = sec / 60;
				int second = sec % 60;
				string strRet = minute.ToString() + "' " + second.ToString("00") + "\"";
				if (m_uiPlaytime.text != strRet)
				{
					m_uiPlaytime.text = strRet;
					_play_count_up_sound();
				}

				if (lapsed > 1.3f)
				{
					if (m_bFailed)
					{
						SkipShowing();
						break;
					}

					_change_next_show();
				}
				break;
			}
		case Show.Gold:
			{
				if (m_uiGold == null)
					break;
				float ratio = Mathf.Min(1f, lapsed);
				string strRet = ((int)((float)nGainGold * ratio)).ToString();
				if (m_uiGold.text != strRet)
				{
					m_uiGold.text = strRet;
					_play_count_up_sound();
				}

				if (lapsed > 1.3f)
				{
					_change_next_show();

					// When the gold count finishes, the shown gold total is refreshed to nCurGold.
					if (GUIMgr.single)
						GUIMgr.single.RefreshGold(nCurGold);
				}
				break;
			}
		case Show.Exp:
			{
				if (m_uiExp == null)
					break;
				
				float ratio = Mathf.Min(1f, lapsed);
				int nGain = (int)((float)nGainExp * ratio);
				string strRet = "+" + nGain.ToString();
				if (m_uiExp.text != strRet)
				{
					m_uiExp.text = strRet;
					_play_count_up_sound();
				}

				// The level and gauge follow the counted exp, so they can cross level thresholds
				// during the count.
				int nLvNow = JData.Settings.GetAccountLv(m_nPrevExp + nGain);
				strRet = "Lv." + nLvNow.ToString();
				if (m_uiLv.text != strRet)
				{
					m_uiLv.text = strRet;
				}

				int nMinExp = JData.Settings.GetAccountMaxExp(nLvNow - 1);
				int nSilJo = JData.Settings.GetAccountMaxExp(nLvNow) - nMinExp;
				int nGaugeExp = m_nPrevExp + nGain - nMinExp;
				m_uiGauge.fillAmount = Mathf.Max(0f,((float)nGaugeExp / (float)nSilJo));

				// Over the first second the gold caption fades out and the gold value slides left
				// by 175, or by 200 for a four-digit base. From 0.2 seconds on, the bonus label
				// counts up and fades in, reaching its full value and alpha at 1.2 seconds.
				if (bAddGold)
				{
					m_colGoldDesc.a = 1f - ratio;
					m_uiGoldDesc.color = m_colGoldDesc;

					float fXAdd = bFourDigit ? 200f : 175f;
					m_posGold.x = m_fGoldPosX + ratio * -fXAdd;
					m_uiGold.transform.localPosition = m_posGold;

					m_colAddGold.a = 0f;

					if (lapsed > 0.2f)
					{
						ratio = Mathf.Min(1.2f, lapsed);

						strRet = "+" + ((int)((float)nAddGainGold * (ratio - 0.2f))).ToString();
						if (m_uiAddGold.text != strRet)
						{
							m_uiAddGold.text = strRet;
						}

						m_colAddGold.a = (ratio - 0.2f);
						m_uiAddGold.color = m_colAddGold;
					}

					m_uiAddGold.color = m_colAddGold;
				}

				if (lapsed > 1.2f)
				{
					_change_next_show();
				}
				break;
			}
		case Show.Item:
			{
				// After a 0.3 second wait, one reward is placed with a sound, and moving
				// timeToShow forward by 0.4 spaces the placements 0.4 seconds apart. Once no
				// reward remains, show moves to Max, which Update has no case for. PlayComplete
				// runs on every step.
				if (lapsed > 0.3f)
				{
					bool bNext = ShowNextReward();
					if (bNext)
					{
						ContainerSys.SoundContainer.single.Play("equip");
						timeToShow += 0.4f;
					}
					else
					{
						_change_next_show();
					}

					PlayComplete();
				}
				break;
			}
		}
	}

	/// <returns>참이면 있는거 보여준것</returns>
	bool ShowNextReward()
	{
		// Places units before items, taking each list's first entry, removing it and adding it to
		// the account's unit or item dictionary. A new unit ID is added to the unit book as false.
		// Returns false after three slots, when the next slot is missing, or when both lists are
		// empty.
		if (idxToRewardFreeSlot > 2)
			return false;

		if (m_trReward[idxToRewardFreeSlot] == null)
			return false;

		// Gives the slot depth for slots 0, 1 and 2 in that order.
		int[] depth = { 6, 2, 9 };

		if (listUnitInfo != null && listUnitInfo.Count > 0)
		{
			JUnitInfo unitInfo = listUnitInfo[0];

			if (Info.jAccountInfo != null)
			{
				Info.jAccountInfo.m_dictUnit.Add(unitInfo.m_nUnitUID, unitInfo);

                short sUnitID = unitInfo.m_sUnitID;
                if (!Info.jAccountInfo.m_dictUnitBook.ContainsKey(sUnitID))
                {
                    Info.jAccountInfo.m_dictUnitBook.Add(sUnitID, false);
                }
			}

			GameObject res = ContainerSys.GUIContainer.single.GetGUI("FrameLineupSlot");
			GameObject objSlot = GUIMgr.single.Create(res);
			FramePartySlot frame = objSlot.GetComponent<FramePartySlot>();

			frame.SetDepth(depth[idxToRewardFreeSlot]);
			frame.Init(-1, unitInfo.m_nUnitUID);
			frame.slotState = FramePartySlot.EState.eColliderOff;

			objSlot.transform.parent = m_trReward[idxToRewardFreeSlot];
			objSlot.transform.localPosition = Vector3.zero;
            
			EffectSys.EffGUICreator eff = objSlot.GetComponent<EffectSys.EffGUICreator>();            
            eff.eff_name = "reward";
            eff.enabled = true;
	
			listUnitInfo.RemoveAt(0);
			idxToRewardFreeSlot++;
			
			return true;
		}
		else if (listItemInfo != null && listItemInfo.Count > 0)
		{
			JItemInfo itemInfo = listItemInfo[0];

			if (Info.jAccountInfo != null)
			{
				Info.jAccountInfo.m_dictItem.Add(itemInfo.m_nItemUID, itemInfo);
			}

			GameObject res = ContainerSys.GUIContainer.single.GetGUI("FrameItemSlot");
			GameObject objSlot = GUIMgr.single.Create(res);
			FrameItemSlot frame = objSlot.GetComponent<FrameItemSlot>();

			frame.SetDepth(depth[idxToRewardFreeSlot]);
			frame.Init(-1, -1, itemInfo.m_nItemUID);
			Info.m_eItemSlotState = FrameItemSlot.EState.eItemDunReward;

			objSlot.transform.parent = m_trReward[idxToRewardFreeSlot];
			objSlot.transform.localPosition = Vector3.zero;

			EffectSys.EffGUICreator eff = objSlot.GetComponent<EffectSys.EffGUICreator>();
			eff.eff_name = "reward";
			eff.enabled = true;

			listItemInfo.RemoveAt(0);
			idxToRewardFreeSlot++;

			return true;
		}
		return false;
	}

	public void SkipShowing()
	{
		m_bxSkip.enabled = false;
		
		// Skip is below every stage, so each check below passes wherever its label exists, and
		// Update has no case for Skip.
		show = Show.Skip;
		
		if (m_uiPlaytime != null && show <= Show.Time)
		{
			int minute = secPlay / 60;
			int second = secPlay % 60;
			string strRet = minute.ToString() + "' " + second.ToString("00") + "\"";
			m_uiPlaytime.text = strRet;
		}

		if (m_uiGold != null && show <= Show.Gold)
		{
			m_uiGold.text = nGainGold.ToString();

			if (GUIMgr.single)
				GUIMgr.single.RefreshGold(nCurGold);
		}

		if (m_uiExp != null && show <= Show.Exp)
		{
			m_uiExp.text = "+" + nGainExp.ToString();

			if (bAddGold)
			{
				m_colGoldDesc.a = 0f;
				m_uiGoldDesc.color = m_colGoldDesc;

				m_colAddGold.a = 1f;
				m_uiAddGold.color = m_colAddGold;

				float fXAdd = bFourDigit ? 200f : 175f;
				m_posGold.x = m_fGoldPosX + -fXAdd;
				m_uiGold.transform.localPosition = m_posGold;

				m_uiAddGold.text = "+" + nAddGainGold.ToString();
			}
		}

		// Places all remaining rewards at once and plays one sound if any were placed.
		bool bNext = false;
		while (true)
		{
			if (!ShowNextReward())
				break;
			bNext = true;
		}

		if (bNext && show <= Show.Item)
		{
			ContainerSys.SoundContainer.single.Play("equip");
			timeToShow += 0.3f;
		}

		PlayComplete();
	}
}
