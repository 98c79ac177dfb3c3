/*
 * Runs the home main page. Awake caches labels, sprites, tweens and buttons from fixed child paths
 * and registers the page in Info.pgHome. Update sends a one-time new-check request, then refreshes
 * the fast-battle and guild-buff timers. While this page is current, it also runs the notice,
 * review, guild-message, attendance and achievement checks. Each timer turns a server minute count
 * into an expiry on Time.timeSinceLevelLoad; the Check* methods use it to toggle widgets and the
 * Get* methods use it to build tooltip text. A coupon web view is added on demand, its handlers
 * are attached on show and detached on hide, and it is reopened after the app resumes from pause.
 */
using System.Collections.Generic;
using UnityEngine;
using SceneSys;
using JNetSys;
using JDict;

/// <summary>
/// 홈 > 메인 페이지
/// </summary>

public class PageHome : GUIPage
{
	public WorldHome world;
	/// <summary>
	/// 1 makes CheckReview request the yes/no review box; 2 makes it send the reward request once
	/// timeToReview is 1.5 s old; 0 does nothing.
	/// </summary>
	public int Check_review;
	/// <summary>
	/// Compared with Time.timeSinceLevelLoad in CheckReview, so it must be on that same clock.
	/// </summary>
	public float timeToReview;

	// 계정 정보
	UILabel m_uiNick;
	UILabel m_uiLevel;
	UILabel m_uiExpRate;
	UISprite m_uiExpGauge;
	UISprite m_uiExpGaugeTail;

	/// <summary>
	/// Selects one of the four "New" markers in ActiveNewIcon; eMax matches no case there and
	/// changes nothing.
	/// </summary>
	public enum NewIconType
	{
		ePost = 0,
		eFriend,
		eAchieve,
		eNotice,
		eMax,
	}

	// new icon
	Transform m_transPostNewIcon;
	Transform m_transFriendNewIcon;
	Transform m_transAchieveNewIcon;
	Transform m_transNoticeNewIcon;

	// 98 2X
	Transform m_transEvent2X;	
	/// <summary>
	/// Static, so it is shared by every PageHome instance; once true, Update will not open the
	/// attendance calendar again.
	/// </summary>
	public static bool showAttend = false;

	// 버튼
	Transform m_transSpeedBattle;				// 고속 전투
	Transform m_transGuildBuff;					// 길드 버프
	
	GameObject m_objWebViewBack;				// 웹 뷰 백그라운드
	
	GameObject m_objBtnGuildRaid;
	GameObject m_objBtnWorldBoss;

	GameObject m_objGoogleService;				// 구글 서비스 버튼
	GameObject m_objGoogleServiceToggle;		// 구글 서비스 토글

	// 고속 전투
	float m_fFastBattleExpire = -1f;			// 고속 전투 만료 시간
	UILabel m_uiSpeedBattle;					// 고속 전투 text
	TweenAlpha m_twSpeedBattleAlpha;			// 고속 전투 tween alpha

	// 길드 버프
	float m_fGuildBuffExpire = -1f;				// 길드 버프 만료 시간
	TweenAlpha m_twGuildBuffAlpha;				// 길드 버프 tween alpha

	UniWebView m_uiWebView;						// 웹 뷰
	UILabel m_uiDailyCubic;

	/// <summary>
	/// Stays false until the first Update past 0.1 s sends HomeNewCheck_REQ.
	/// </summary>
	bool	m_bFirstCall;						// 최초 진입 ?
	bool	m_bShowWebView;						// 쿠폰 창 보여줌 ?
	bool	m_bPrevShowWebView;					// 이전에 보여주다가 백그라운드로 갔다 온 경우에 다시노출을 위해서

	/// <summary>
	/// Last minute count seen from the account; it starts at 0, so a server value of 0 never
	/// changes the expiry from -1 and the widget stays hidden.
	/// </summary>
	int 	m_nFastBattleRemainMin;
	int		m_nGuildBuffRemainMin; 

	public void Awake()
	{
		Info.pgHome = this;

		this.keyEscape = "try_app_quit";

		// 메뉴
		Transform trMenuTopLeft = transform.FindChild("MenuTopLeft");
		Transform trAccountInfo = trMenuTopLeft.FindChild("AccountInfo");
		m_uiNick		= Any.GetChild<UILabel>(trAccountInfo, "Nickname");
		m_uiLevel		= Any.GetChild<UILabel>(trAccountInfo, "level");
		m_uiExpGauge	= Any.GetChild<UISprite>(trAccountInfo, "expgaugebar1");
		m_uiExpGaugeTail= Any.GetChild<UISprite>(trAccountInfo, "expgaugebar2");
		m_uiExpRate		= Any.GetChild<UILabel>(trAccountInfo, "exprate");

		// world
		world = WorldHome.single;
				
		// 메뉴상단우
		Transform trMenuTopRight = this.transform.FindChild("MenuTopRight");
		if (trMenuTopRight != null)
		{
			// 편지
			Transform trPostGroup = trMenuTopRight.FindChild("BtnPost");
			if (trPostGroup != null)
				this.m_transPostNewIcon = trPostGroup.FindChild("New");
			
			// 환경설정
			Transform trOptionGroup = trMenuTopRight.FindChild("BtnOption");
			if (trOptionGroup != null)
				this.m_transNoticeNewIcon = trOptionGroup.FindChild("New");

			// 고속 전투
			m_transSpeedBattle = trMenuTopRight.FindChild("SpeedBattleGroup");
			// Unlike the Post and Option lookups, these FindChild calls are unguarded, so
			// SpeedBattleGroup, GuildBuffGroup, BtnGoogle and DailyCubicGroup must exist.
			Transform trSpeedBattle = m_transSpeedBattle.FindChild("SpeedBattle");
			m_uiSpeedBattle	= Any.GetChild<UILabel>(trSpeedBattle, "Label");
			m_twSpeedBattleAlpha = trSpeedBattle.GetComponent<TweenAlpha>();

			// 길드 버프
			m_transGuildBuff = trMenuTopRight.FindChild("GuildBuffGroup");
			m_twGuildBuffAlpha = Any.GetChild<TweenAlpha>(m_transGuildBuff, "GuildBuff");

			m_objGoogleService = trMenuTopRight.FindChild("BtnGoogle").gameObject;
			m_objGoogleServiceToggle = m_objGoogleService.transform.FindChild("child").gameObject;

			// 큐빅 보유량
			Transform trCubic = trMenuTopRight.FindChild("DailyCubicGroup");
			Transform trDailyCubic = trCubic.FindChild("DailyCubic");
			m_uiDailyCubic = Any.GetChild<UILabel>(trDailyCubic, "RemainDay");
		}

		// 메뉴하단좌
		Transform trMenuBottomLeft = this.transform.FindChild("MenuBottomLeft");
		if (trMenuBottomLeft != null)
		{
			// 친구
			Transform trFrindGroup = trMenuBottomLeft.FindChild("BtnFriend");
			if (trFrindGroup != null)
				this.m_transFriendNewIcon = trFrindGroup.FindChild("New");
			
			// 업적
			Transform trAchieveGroup = trMenuBottomLeft.FindChild("BtnAchieve");
			if (trAchieveGroup != null)
				this.m_transAchieveNewIcon = trAchieveGroup.FindChild("New");

			// 길드 레이드
			m_objBtnGuildRaid = trMenuBottomLeft.FindChild("BtnGuildRaid").gameObject;

			// 월드 보스
			m_objBtnWorldBoss = trMenuBottomLeft.FindChild("BtnWorldBoss").gameObject;
		}

		// 메뉴상단좌
		trMenuTopLeft = this.transform.FindChild("MenuTopLeft");
		if (trMenuTopLeft != null)
		{
			// 98 2X
			Transform trCubicGroup = trMenuTopLeft.FindChild("FrameCubic");
			if (trCubicGroup != null)
				m_transEvent2X = trCubicGroup.FindChild("Event2X");
		}

		int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		// The review prompt is armed only when the saved value is 1 and the level is below 9; at
		// level 9 or above, Check_review stays 0.
		if (PlayerPrefs.HasKey("check_review"))
		{
			if (nLv >= 9)
			{
			}
			else if (PlayerPrefs.GetInt("check_review") == 1)
				Check_review = 1;
		}
		// ShowWebViewCoupon returns early when this background is null.
		m_objWebViewBack	= transform.FindChild("WebViewBack").gameObject;

		ActiveEvent2X();
	}

	void Update()
	{
		if (!m_bFirstCall)
		{
			// Waits just over 0.1 s after level load, and the flag limits the request to once per
			// page instance.
			if (Time.timeSinceLevelLoad > 0.1f)
			{
				JNetClient.Obj.HomeNewCheck_REQ();
				m_bFirstCall = true;
			}
		}

		// 고속 전투
		CheckRemainFastBattle();

		// 길드 버프
		CheckRemainGuildBuff();

		if (JPage.obj.pageEnable == false) return;

		CheckNotice();

		GUIPage curPage = JPage.obj.GetCurPage();
		if (curPage == null) return;
		// Exact type match: a subclass of PageHome would not pass.
		if (curPage.GetType() != typeof(PageHome)) return;

		CheckReview();

		// Priority order: guild message, then attendance calendar, then achievements; at most one
		// of them per frame.
		if (Info.strGuildEventMsg.Length > 0)
		{
			JPage.obj.MsgBoxConfirm(Info.strGuildEventMsg);
			// Clearing the message keeps the box from reopening on the next frame.
			Info.strGuildEventMsg = string.Empty;

			// 길드 창설
			if (Info.bJoinGuild == true)
				JData.UpdateGoogleAchieve(EGoogleAchieve.eGUILD_CREATE, true);
		}
		else if (Info.jAccountInfo.m_bAttendView && !showAttend)
		{
			showAttend = true;
			JPage.obj.OpenPopup("PopupCalendar");
		}
		else
			CheckAchieve();
	}

	public override void OnOpen()
	{
		base.OnOpen();

		//현재 길드 버프 사용불가 이미지가 없음... 
		//임시로 설정이 되어있을 경우에만 위치이동함.
		if (Info.bBoostEnable == false && m_transGuildBuff != null)
		{
			// The 120-unit shift is added on every OnOpen call while boosts are disabled, so
			// repeated opens raise the group further.
			Vector3 vPos = new Vector3(m_transGuildBuff.localPosition.x, m_transGuildBuff.localPosition.y, m_transGuildBuff.localPosition.z);
			vPos.y += 120;
			m_transGuildBuff.localPosition = vPos;
		}

		bool bGoogleOpen = false;
		// The Google button is shown, and achievements are synced, only when AndroidGooglePlus
		// reports valid.
		if (AndroidGooglePlus.Obj.IsValid())
		{
			bGoogleOpen = true;
			JData.CheckGoogleAchieve();
		}

		if (m_objGoogleService)
		{
			this.m_objGoogleService.gameObject.SetActive(bGoogleOpen);
		}
	}

	public override void OnFocus()
	{
		base.OnFocus();

		// Every focus refreshes the account labels and the daily cubic counter, then reactivates
		// and reloads the home world.
		RefreshAccountInfo();
		RefreshDailyCubicDay();

		if (world != null && world.gameObject.activeSelf == false)
		{
			world.gameObject.SetActive(true);
		}

		world.ReLoad();
	}

	public override void OnHide()
	{
		base.OnHide();

		if( world != null )
		{
			world.OnHide();
		}
	}

	public void RefreshAccountInfo()
	{
		// nMinExp is the threshold of the previous level and nMaxExp is the width of the current
		// level's span. Example: thresholds 1000 and 1500 with exp 1250 give nCalcExp 250 out of
		// 500, so fGauge = 0.5.
		int nLv = JData.Settings.GetAccountLv(Info.jAccountInfo.m_nExp);
		int nMinExp = JData.Settings.GetAccountMaxExp(nLv-1);
		int nMaxExp = JData.Settings.GetAccountMaxExp(nLv) - nMinExp;
		int nCalcExp = Info.jAccountInfo.m_nExp - nMinExp;

		m_uiNick.text = Info.jAccountInfo.m_strNick;
		// Pads to two digits, e.g. 7 becomes "07".
		m_uiLevel.text = nLv.ToString("00");

		// 실제 경험치 게이지 (%)
		float fGauge = ((float)nCalcExp / (float)nMaxExp);
		fGauge = Mathf.Clamp(fGauge, 0f, 1f);

		// 백그라운드 경험치 게이지
		m_uiExpGauge.fillAmount = 0.18f + (0.82f * fGauge);

		// 경험치 바 끝
		m_uiExpGaugeTail.transform.localPosition = new Vector3(-85f + (169f * fGauge), 23f, 0f);

		m_uiExpRate.text = ((int)(fGauge * 100)).ToString() + "%";
		m_uiExpRate.transform.localPosition = new Vector3(-80f + (fGauge * 90f), 22f, 0f);
	}

	public void ActiveNewIcon(NewIconType eType, bool bActive)
	{
		// Does nothing unless both the post and friend markers were found; the achieve and notice
		// markers are then used without a check of their own.
		if (this.m_transPostNewIcon == null || this.m_transFriendNewIcon == null) 
			return;

		switch (eType)
		{
		case NewIconType.ePost:
			this.m_transPostNewIcon.gameObject.SetActive(bActive);
			break;
		case NewIconType.eFriend:
			this.m_transFriendNewIcon.gameObject.SetActive(bActive);
			break;
		case NewIconType.eAchieve:
			this.m_transAchieveNewIcon.gameObject.SetActive(bActive);
			break;
		case NewIconType.eNotice:
			this.m_transNoticeNewIcon.gameObject.SetActive(bActive);
			break;
		}
	}

	public void ActiveEvent2X()
	{
		if (this.m_transEvent2X == null) 
			return;

		bool bActive = Info.jAccountInfo.m_bFirstBuyCubic;
			
		this.m_transEvent2X.gameObject.SetActive(bActive == false);
	}

	void CheckNotice()
	{
		// Runs at most once until Info._bShowNotice is reset, and waits while a tutorial is
		// active.
		if (Info._bShowNotice == true) return;
		if (JTuto.obj.onTutorial) return;

		Info._bShowNotice = true;

		// The notice hash is compared with the saved "notice_hash" (default -1); a mismatch lights
		// the New marker, but the notice popup opens either way.
		if (Info.GetNoticeHash() != PlayerPrefs.GetInt("notice_hash", -1))
		{
			// New image 출력
			if (Info.pgHome != null)
				Info.pgHome.ActiveNewIcon(NewIconType.eNotice, true);
		}

		Info.eCurOptionTabType = Info.EOptionTabType.eNotice;
		JPage.obj.OpenPopup("PopupOption");
	}

	void CheckReview()
	{
		if (JTuto.obj.onTutorial) return;

		switch (Check_review)
		{
			// Returns at once while still 1, so the box is requested on every frame the home page
			// is current until Check_review changes.
			case 1:
				JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0645"),"write_review","write_review_cancel");
				return;
			case 2:
				// 활성화 되는 시간이 너무 빠르면(리뷰창이 다 닫혔는데 캐쉬보상창이 뜸)차후 리뷰 작성 시점이 변경 될 수도 있기때문에 체크할 필요성 있다.
				if (timeToReview + 1.5f > Time.timeSinceLevelLoad)
					return;
				// Resetting to 0 and saving 3 keeps both this check and Awake's pref-equals-1 test
				// from arming the reward again.
				Check_review = 0;
				PlayerPrefs.SetInt("check_review", 3);
				JNetClient.Obj.ReviewReward_REQ();
				break;
			
		}
	}
	void CheckAchieve()
	{
		if (Info.m_listAchComList.Count == 0) return;
		if (JTuto.obj.onTutorial) return;

		// Completed achievements (short key, byte value) are copied into the popup and the source
		// list is cleared, so each is shown once; ShowNext starts the sequence.
		PopupAchieveResult pop = (PopupAchieveResult)JPage.obj.OpenPopup("PopupAchieveResult");
		pop.listElt.Clear();

		// 팝업 창에 표기
		foreach (KeyValuePair<short, byte> pair in Info.m_listAchComList)
		{
			pop.listElt.Add(new PopupAchieveResult.AchieveElt(pair.Key, pair.Value));
		}
		
		Info.m_listAchComList.Clear();
		pop.ShowNext();
	}

	public void RefreshDailyCubicDay()
	{
		if (m_uiDailyCubic != null)
		{
			string strTemp = "0";
			// A count of 0 shows as "0/30".
			if (Info.jAccountInfo.m_byRemainDay > 0)
				strTemp = Info.jAccountInfo.m_byRemainDay.ToString();

			m_uiDailyCubic.text = strTemp + "/30";
		}
	}

	// 고속 전투에서 살았다만 이벤트
	void CheckRemainFastBattle()
	{
		// Info.jAccountInfo.m_nFastBattleRemainTime 변경시에 갱신
		if (m_nFastBattleRemainMin != Info.jAccountInfo.m_nFastBattleRemainTime)
		{
			m_nFastBattleRemainMin = Info.jAccountInfo.m_nFastBattleRemainTime;
			// Minutes become seconds on the level clock. Example: 5 minutes at t=100 gives expiry
			// 400; blinking starts from t=220 (under 180 s left) and the group hides from t=400.
			// An unchanged count does not restart the timer.
			m_fFastBattleExpire = Time.timeSinceLevelLoad + (m_nFastBattleRemainMin * 60);
			Debug.Log("Set FastBattleTime " + m_nFastBattleRemainMin + "," + m_fFastBattleExpire.ToString());
		}

		if (m_fFastBattleExpire > 0f && m_fFastBattleExpire > Time.timeSinceLevelLoad) 
		{
			// 고속 전투 on
			m_transSpeedBattle.gameObject.SetActive(true);

			if (m_fFastBattleExpire - Time.timeSinceLevelLoad >= 180)
			{
				// 3분이상 남음. 노깜박임.
				if (m_twSpeedBattleAlpha != null && m_twSpeedBattleAlpha.enabled)
					m_twSpeedBattleAlpha.enabled = false;
			}
			else
			{
				// 3분이하 남음. 깜박임.
				if (m_twSpeedBattleAlpha.enabled == false) 
					m_twSpeedBattleAlpha.enabled = true;
			}
		}
		else
		{
			// 고속 전투 off
			m_transSpeedBattle.gameObject.SetActive(false);
		}
	}

	public string GetRemainFastBattle()
	{
		// Info.jAccountInfo.m_nFastBattleRemainTime 변경시에 갱신
		if (m_nFastBattleRemainMin != Info.jAccountInfo.m_nFastBattleRemainTime)
		{
			m_nFastBattleRemainMin = Info.jAccountInfo.m_nFastBattleRemainTime;
			// Same resync as CheckRemainFastBattle, so the text is current even if this runs
			// before Update.
			m_fFastBattleExpire = Time.timeSinceLevelLoad + (m_nFastBattleRemainMin * 60);
			Debug.Log("Set FastBattleTime " + m_nFastBattleRemainMin + "," + m_fFastBattleExpire.ToString());
		}

		string strResult = Strings.GetSTR("UI0651") + "\n";
		if (m_fFastBattleExpire > 0f && m_fFastBattleExpire > Time.timeSinceLevelLoad) 
		{
			// Truncated to whole seconds. Examples: 90000 s is 1500 min, so 25 h ≥ 24 gives "1 day
			// 1 hour"; 4000 s gives 1 hour 6 min; 200 s gives 3 min 20 s. A zero part becomes
			// empty but keeps the separating space.
			int nViewTime = (int)(m_fFastBattleExpire - Time.timeSinceLevelLoad);
			if (nViewTime >= 180)
			{
				// 현재 남은 시간을 시,분,초로 표시해준다.
				// 60분 이상인 경우에는 시,분
				// 60분 이하인 경우에는 분,초

				int nTotalMin = nViewTime / 60;
				int nDaySec = 86400;
				int nHourSec = 3600;
				int nMinSec = 60;

				if (nTotalMin / 60 >= 24)
				{
					int nDay, nHour;

					nDay = nViewTime / nDaySec;
					nHour = (nViewTime % nDaySec) / nHourSec;
					strResult += (nDay > 0 ? nDay.ToString() + Strings.GetSTR("UI0647") : string.Empty) + " " + (nHour > 0 ? nHour.ToString() + Strings.GetSTR("UI0648") : string.Empty);
				}
				else
				{
					if (nTotalMin >= 60)
					{
						int nHour, nMin;

						nHour = nViewTime / nHourSec;
						nMin = (nViewTime % nHourSec) / nMinSec;
						strResult += (nHour > 0 ? nHour.ToString() + Strings.GetSTR("UI0648") : string.Empty) + " " + (nMin > 0 ? nMin.ToString() + Strings.GetSTR("UI0649") : string.Empty);
					}
					else
					{
						int nMinute, nSecond;

						nMinute = nViewTime / nMinSec;
						nSecond = nViewTime % nMinSec;

						strResult += (nMinute > 0 ? nMinute.ToString() + Strings.GetSTR("UI0649") : string.Empty) + " " + (nSecond > 0 ? nSecond.ToString() + Strings.GetSTR("UI0650") : string.Empty);
					}
				}
			}
			else
			{
				// 3분이하 남음. 깜박임.
				strResult += Strings.GetSTR("UI0639", "3");
				if (m_twSpeedBattleAlpha.enabled == false) 
					m_twSpeedBattleAlpha.enabled = true;
			}
		}

		return strResult;
	}

	void CheckRemainGuildBuff()
	{
		// Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime 변경시에 갱신
		if (m_nGuildBuffRemainMin != Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime)
		{
			m_nGuildBuffRemainMin = Info.jAccountInfo.m_jGuildInfo.m_sGuildBuffRemainTime;
			m_fGuildBuffExpire = Time.timeSinceLevelLoad + (m_nGuildBuffRemainMin * 60);
		}

		if (m_fGuildBuffExpire > 0f && m_fGuildBuffExpire > Time.timeSinceLevelLoad) 
		{
			// 길드 버프 on
			m_transGuildBuff.gameObject.SetActive(true);
			
			if (m_fGuildBuffExpire - Time.timeSinceLevelLoad >= 180)
			{
				// 3분이상 남음. 노깜박임.
				if (m_twGuildBuffAlpha != null && m_twGuildBuffAlpha.enabled) 
					m_twGuildBuffAlpha.enabled = false;
			}
			else
			{
				// 3분이하 남음. 깜박임.
				if (m_twGuildBuffAlpha.enabled == false) 
					m_twGuildBuffAlpha.enabled = true;
			}
		}
		else
		{
			// 길드 버프 off
			m_transGuildBuff.gameObject.SetActive(false);
		}
	}

	public string GetRemainGuildBuff()
	{
		string strBuffID = Info.jAccountInfo.m_jGuildInfo.m_strGuildBuffID;
		// Without a buff ID, the tooltip is an empty string.
		if (strBuffID.Length == 0)
			return string.Empty;

		float fValue = 0f;
		JDictBuffEffectInfo jInfo = JData.GetEffectInfo(strBuffID);
		if (jInfo != null)
			fValue = (float)(jInfo.listEffectiveness[0].m_fValue) * 100f;

		string strBuffName = Strings.GetSTR(JData.Guild.GetGuildBuffName(strBuffID));
		string strAmount = Strings.GetSTR("UI0769", fValue.ToString());
		// [ff6600]…[-] is NGUI colour markup around the amount; the remaining time is formatted
		// below it the same way as in GetRemainFastBattle.
		string strResult = strBuffName + " [ff6600]" + strAmount + "[-]\n\n" + Strings.GetSTR("UI0571") + "\n";


		if (m_fGuildBuffExpire > 0f && m_fGuildBuffExpire > Time.timeSinceLevelLoad) 
		{
			int nViewTime = (int)(m_fGuildBuffExpire - Time.timeSinceLevelLoad);
			if (nViewTime >= 180)
			{
				// 현재 남은 시간을 시,분,초로 표시해준다.
				// 60분 이상인 경우에는 시,분
				// 60분 이하인 경우에는 분,초

				int nTotalMin = nViewTime / 60;
				int nDaySec = 86400;
				int nHourSec = 3600;
				int nMinSec = 60;

				if (nTotalMin / 60 >= 24)
				{
					int nDay, nHour;

					nDay = nViewTime / nDaySec;
					nHour = (nViewTime % nDaySec) / nHourSec;
					strResult += (nDay > 0 ? nDay.ToString() + Strings.GetSTR("UI0647") : string.Empty) + " " + (nHour > 0 ? nHour.ToString() + Strings.GetSTR("UI0648") : string.Empty);
				}
				else
				{
					if (nTotalMin >= 60)
					{
						int nHour, nMin;

						nHour = nViewTime / nHourSec;
						nMin = (nViewTime % nHourSec) / nMinSec;

						strResult += (nHour > 0 ? nHour.ToString() + Strings.GetSTR("UI0648") : string.Empty) + " " + (nMin > 0 ? nMin.ToString() + Strings.GetSTR("UI0649") : string.Empty);
					}
					else
					{
						int nMinute, nSecond;

						nMinute = nViewTime / nMinSec;
						nSecond = nViewTime % nMinSec;

						strResult += (nMinute > 0 ? nMinute.ToString() + Strings.GetSTR("UI0649") : string.Empty) + " " + (nSecond > 0 ? nSecond.ToString() + Strings.GetSTR("UI0650") : string.Empty);
					}
				}
			}
			else
			{
				// 3분이하 남음. 깜박임.
				strResult += Strings.GetSTR("UI0639", "3");
				if (m_twGuildBuffAlpha.enabled == false)
					m_twGuildBuffAlpha.enabled = true;
			}
		}

		return strResult;
	}
	
	public void ShowGuildRaidBtn(bool bShow)
	{
		if (m_objBtnGuildRaid)
		{
			m_objBtnGuildRaid.SetActive(bShow);
		}
	}

	public void ShowWorldBossBtn(bool bShow)
	{
		if (m_objBtnWorldBoss)
		{
			m_objBtnWorldBoss.SetActive(bShow);
		}

		// Whenever the guild raid button is active, each call moves the world boss button up 190,
		// whatever bShow is, so the offset builds up over calls.
		if (m_objBtnGuildRaid.activeSelf)
		{
			Vector3 vPos;
			vPos = m_objBtnWorldBoss.transform.localPosition;
			vPos.y += 190f;
			m_objBtnWorldBoss.transform.localPosition = vPos;
		}
	}



	public void ShowWebViewCoupon(bool bShow)
	{
		ShowWebViewCoupon(bShow, null);
	}

	// 쿠폰 웹뷰 노출
	public void ShowWebViewCoupon(bool bShow, UniWebView webView)
	{
		if (m_objWebViewBack == null) return;

		if (m_uiWebView == null)
		{
			// The component is added once and reused on later calls.
			m_uiWebView = gameObject.AddComponent<UniWebView>();
			if (m_uiWebView == null) return;
		}

		if (bShow)
		{
			SetWebViewDelegate(true, null);

			// The top inset is 12% of the original screen height; the other three sides are 1% of
			// height or width.
			UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets((int)(GUIMgr.origin_heightScreen * 0.12), (int)(GUIMgr.origin_widthScreen * 0.01), (int)(GUIMgr.origin_heightScreen * 0.01), (int)(GUIMgr.origin_widthScreen * 0.01));
			m_uiWebView.insets = insets;
			m_uiWebView.url = MakeWebViewUrl();

			// 로드
			m_uiWebView.Load();
		}
		else
		{
			// 닫기
			m_uiWebView.Hide();

			// Also detaches from the passed view, which may be a different object than
			// m_uiWebView.
			SetWebViewDelegate(false, webView);
		}

		m_objWebViewBack.SetActive(bShow);
		// OnApplicationPause reads this flag to decide what to restore.
		m_bShowWebView = bShow;
	}

	// 델리겟 세팅
	void SetWebViewDelegate(bool bSet, UniWebView webView)
	{
		if (bSet)
		{
			m_uiWebView.OnLoadComplete += OnLoadComplete;
			m_uiWebView.OnWebViewShouldClose += OnWebViewShouldClose;
		}
		else
		{
			m_uiWebView.OnLoadComplete -= OnLoadComplete;
			m_uiWebView.OnWebViewShouldClose -= OnWebViewShouldClose;

			if (webView != null)
			{
				webView.OnLoadComplete -= OnLoadComplete;
				webView.OnWebViewShouldClose -= OnWebViewShouldClose;
			}
		}
	}

	// 쿠폰 노출 URL
	string MakeWebViewUrl()
	{
		string strBase			= BundleHelper.GetCouponPath();
		string strPlatformID	= "p=" + BundleHelper.GetPlatformID() + "&";
		string strEtop			= "w=1&";
		string strLanguage		= "L=1&";
		string strUserUID		= "c=" + Info.jAccountInfo.m_nAccountUID.ToString();

		// Result is the coupon path followed by "p=<platform>&w=1&L=1&c=<account UID>".
		strBase = strBase + strPlatformID + strEtop + strLanguage + strUserUID;

		return strBase;
	}
	
	// 로드 성공/실패
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) 
	{
		// The view is shown only after a successful load; a failure closes it and detaches the
		// handlers.
		if (success)
			webView.Show();
		else
			ShowWebViewCoupon(false, webView);
	}
	
	// X 버튼
	bool OnWebViewShouldClose(UniWebView webView)
	{
		// Returns true only for this page's own view, after closing it.
		if (m_uiWebView == webView)
		{
			ShowWebViewCoupon(false, webView);
			return true;
		}

		return false;
	}

	// 포커스 처리
	void OnApplicationPause(bool paused) 
	{
		if (paused) 
		{
			// Remembers whether the coupon view was open, hides it on pause, and on resume shows
			// it again, which rebuilds the URL and reloads.
			m_bPrevShowWebView = m_bShowWebView;
			if (m_bPrevShowWebView) 
			{
				ShowWebViewCoupon(false);
			}
		}
		else
		{
			if (m_bPrevShowWebView) 
			{
				m_bPrevShowWebView = false;
				ShowWebViewCoupon(true);
			}
		}
	}

	// 구글 서비스
	public void ShowGoogleService()
	{
		// Flips the Google child panel each call, only while the service is valid and the panel
		// exists.
		if (AndroidGooglePlus.Obj.IsValid() && m_objGoogleServiceToggle)
		{
			m_objGoogleServiceToggle.SetActive(!m_objGoogleServiceToggle.activeSelf);
		}
	}
}
