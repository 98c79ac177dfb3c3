/*
 * Pre-battle popup for a reserved boss fight. Awake registers it in Info.puBossReady and builds a
 * UnitLineup under the party panel. Each focus refreshes the lineup and reads the boss keyed by
 * Info.m_nReserveBossUID from Info.m_dicBossList to fill the 3D model, name, summoner, HP gauge
 * and attribute. Update then counts down the fight's remaining time each frame, and closing resets
 * the reservation to -1.
 */
using JDefine;
using UnityEngine;

public class PopupBossReady : GUIPage
{
	[HideInInspector]
	public bool			bOpen;
	
	private bool 		m_bShowTime;
	private float		m_fRemainTime;
	
	private UnitUIRender 	unit3D;
	private UnitLineup		m_unitLineup;
	private UILabel 		m_uiBossName;
	private UILabel 		m_uiPartyName;
	private	UITexture		m_uiWakeUp;
	private UILabel			m_uiNormal;
	private UILabel			m_uiSummonName;
	private UILabel 		m_uiRemainTime;
	private UILabel 		m_uiRemainTimeDesc;
	private UILabel			m_uiHp;
	private UISprite		m_uiGauge;
	private UISprite		m_uiAttr;
	private UIButtonMessage	m_uiBtnMsg;

	// 초기화
	public void Awake()
	{	
		Info.puBossReady	= this;
		Transform t;	
	
		// 파티정보 부분
		{
			t = transform.FindChild("PartyInfo");
			m_uiPartyName	= Any.GetChild<UILabel>(t, "partyName");
			
			// 유닛들 셋팅
			m_unitLineup = (GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("UnitLineup"))).GetComponent<UnitLineup>();
			m_unitLineup.transform.parent = t.transform;
			m_unitLineup.transform.localScale = new Vector3(1f, 1f, 1f);
			m_unitLineup.transform.localPosition = new Vector3(0f, -15f, 0f);
		}
		
		// 보스 정보 부분
		{
			t = transform.FindChild("BossInfo");
			unit3D = Any.GetChild<UnitUIRender>(t.FindChild("UnitPanel"), "UnitRender");
			unit3D.angleInit = -30f;
			
			m_uiBtnMsg = Any.GetChild<UIButtonMessage>(t, "BtnBossStart");

			Transform nameTr = t.FindChild("BossName");
			m_uiBossName	= Any.GetChild<UILabel>(nameTr, "name");
			m_uiAttr		= Any.GetChild<UISprite>(nameTr, "Attr");
			
			// HP
			m_uiGauge		= Any.GetChild<UISprite>(t, "GaugeHP");
			m_uiHp			= Any.GetChild<UILabel>(m_uiGauge.transform, "ValueHP");
			m_uiWakeUp		= Any.GetChild<UITexture>(m_uiGauge.transform, "WakeUp");
			m_uiNormal		= Any.GetChild<UILabel>(m_uiGauge.transform, "Normal");
			
			m_uiSummonName	= Any.GetChild<UILabel>(t, "SummonName");
			m_uiRemainTime	= Any.GetChild<UILabel>(t, "RemainTime");
			m_uiRemainTimeDesc = Any.GetChild<UILabel>(m_uiRemainTime.transform, "RemainTimeDesc");
			m_uiRemainTimeDesc.text = Strings.GetSTR("UI0190");
		}
	}

	// 열릴때 리프레쉬
	public override void OnOpen()
	{
		base.OnOpen();
	
		if(m_uiPartyName != null) {
			m_uiPartyName.text = Info.GetCurPartyStr();
		}
	}

	// 보일때 리프레쉬
	public override void OnFocus()
	{
		base.OnFocus();

		m_unitLineup.SetParty();
		m_unitLineup.SetState(FramePartySlot.EState.eColliderOff);

		// This only logs; the boss data is still loaded.
		if(Info.m_eCurDunType != JDict.EDunType.eDunBoss) {
			Debug.LogError( "Cannot open BossReady Info.m_eCurDunType != EDunType.eDunBoss!" );
		}

		SetMonRender();
	}	

	public override void OnClose()
	{
		base.OnClose();
		
		Info.m_nReserveBossUID = -1;
	}

	void Update()
	{
		if(m_uiRemainTime && m_bShowTime && m_fRemainTime > 0)
		{
			string strRemainTime = string.Empty;
			
			// m_fRemainTime is a deadline on the Time.timeSinceLevelLoad clock, so the difference
			// is the seconds left.
			float fRemainTime = m_fRemainTime - Time.timeSinceLevelLoad;
			
			if(fRemainTime >= 60)
			{
				int nRemainTime = (int)fRemainTime;
				// Minutes wrap at 60. For example, 125.7 s left gives 2 min 5 s and shows "02'
				// 05\"".
				int nMin = (nRemainTime / 60) % 60;
				int nSec = nRemainTime % 60;
				
				strRemainTime = nMin.ToString("00") +"' "+ nSec.ToString("00") +"\"";
			}
			else if(fRemainTime > 0)
			{
				// Under a minute the display switches to the UI0639 text with "1" instead of
				// counting seconds.
				strRemainTime = Strings.GetSTR("UI0639", "1");
			}
			else
			{
				// At or past the deadline the timer stops, the description switches to UI0183, the
				// label is hidden and its text becomes empty.
				m_fRemainTime = 0f;
				m_uiRemainTimeDesc.text = Strings.GetSTR("UI0183");
				m_uiRemainTime.gameObject.SetActive(false);
				m_bShowTime = false;
			}

			if(m_uiRemainTime.text != strRemainTime)
			{
				m_uiRemainTime.text = strRemainTime;
			}
		}
	}

	public void RefreshUnitLineup()
	{
		m_uiPartyName.text = Info.GetCurPartyStr();
		m_unitLineup.SetParty();
	}

	public void SetRemainTime(long nBossUID)
	{
		m_fRemainTime = Info.GetBossRemainTime(nBossUID);
		
		// A deadline of zero or less leaves m_bShowTime as it was, so Update does not start a
		// countdown for it.
		if(m_fRemainTime > 0)
			m_bShowTime = true;
	}
	
	// 보스 렌더러 셋팅
	private void SetMonRender()
	{
		JClass.JBossListInfo bossList;
		// With no entry for the reserved UID, every boss field keeps what the last focus put
		// there.
		if(!Info.m_dicBossList.TryGetValue(Info.m_nReserveBossUID, out bossList))
		{
			return;
		}
		
		SetRemainTime(bossList.m_nBossUID);
		
		JDict.JDictMonsterInfo monInfo;
		monInfo = JData.GetMonster(bossList.m_sMonsterID);
		{
			if(monInfo != null)
			{
				unit3D.viewMon = true;
				unit3D.infoMon = monInfo;
				unit3D.Refresh();
				
				m_uiBossName.text = "Lv."+ bossList.m_byBossLv + " " + monInfo.m_strName;
			}
		}
		
		m_uiSummonName.text = Strings.GetSTR("UI0181") + " " + bossList.m_strCreatorNick;
		
		// HP
		float fMaxHP = 1f;
		float fRemainHP = 1f;
		if(m_uiHp != null)
		{
			m_uiGauge.color = bossList.m_bAwakening ? new Color(0.25f, 0.55f, 1f, 1f) : new Color(1f, 0.85f, 0.25f, 1f);
			// The HP rate comes from the boss table for this boss level, using the awakened rate
			// when the boss is awakened.
			float fBossHPRate = bossList.m_bAwakening ? JData.Boss.m_dictBossInfo[bossList.m_byBossLv].m_fAwaHPRate
													  : JData.Boss.m_dictBossInfo[bossList.m_byBossLv].m_fHPRate;

			fMaxHP			= Mathf.Max( 0, monInfo.m_nMaxHP * fBossHPRate );
			// Remaining HP is clamped at 0. For example, max HP 10000 at rate 1.5 gives 15000;
			// with 4000 damage, 11000 remains and the gauge fills to about 0.73.
			fRemainHP		= Mathf.Max( 0, fMaxHP - bossList.m_fBossDamage);
			m_uiHp.text = ((int)fRemainHP).ToString("F0")  +" / "+ ((int)fMaxHP).ToString("F0");
		}
		
		m_uiAttr.spriteName = "ELM_"+ Stat.colFull[(int)monInfo.m_eMonAttribute];
		
		if(m_uiGauge != null)
			m_uiGauge.fillAmount = (fRemainHP / fMaxHP);
		
		m_uiWakeUp.gameObject.SetActive(bossList.m_bAwakening);
		m_uiNormal.gameObject.SetActive(!bossList.m_bAwakening);
	}
	
	// 보스전 시작 버튼 On/Off
	public void SetButtonEnable(bool bEnable)
	{
		m_uiBtnMsg.ButtonEnable(bEnable);
	}
}
