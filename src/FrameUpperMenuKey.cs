/*
 * Shows one key counter in the upper menu and regenerates it locally. keyType picks the counter.
 * The remainSec, recoverSec, getKeyCur and getKeyMax switches map that type to Info's remaining
 * seconds, the recovery interval, the account's count and its cap. Update keeps a deadline in sync
 * with Info and, while the timer label is visible, grants a key when the deadline passes and shows
 * the countdown. refreshKey sets that visibility.
 */
using SceneSys;
using UnityEngine;

public class FrameUpperMenuKey : FrameUpperMenuLabel
{
	float m_fRefreshTime;
	int m_nRemainSec;

	UILabel m_uiRemainTime;
	
	JClass.EKeyType m_eKeyType;

	public override void Awake()
	{
		base.Awake();

		m_uiRemainTime = Any.GetChild<UILabel>(transform, "RemainTime");
	}
	
	public JClass.EKeyType keyType
	{
		set
		{
			m_eKeyType = value;
			// The deadline is realtime now plus Info's remaining seconds, and m_nRemainSec
			// remembers the value it was built from.
			m_fRefreshTime = Time.realtimeSinceStartup + remainSec;
			m_nRemainSec = (int)remainSec;
		}
	}
	
	float remainSec
	{
		get
		{
			switch(m_eKeyType)
			{
			case JClass.EKeyType.eKeyAdv:
				return Info.m_nAdvRemainSec;
				
			case JClass.EKeyType.eKeyBoss:
				return Info.m_nBossRemainSec;
				
			case JClass.EKeyType.eKeyPVP:
				return Info.m_nPVPRemainSec;
				
			case JClass.EKeyType.eKeyWeekly:
				return Info.m_nDimRemainSec;
			}
			
			// An unknown type returns -1, which makes Update return early.
			return -1;
		}
	}
	
	int recoverSec
	{
		get
		{
			switch(m_eKeyType)
			{
			case JClass.EKeyType.eKeyAdv:
				// Recovery times are stored in minutes and converted to seconds.
				return JData.Statics.m_sAdvCompassRecTime * 60;
				
			case JClass.EKeyType.eKeyBoss:
				return JData.Statics.m_sBossCompassRecTime * 60;
				
			case JClass.EKeyType.eKeyPVP:
				return JData.Statics.m_sPVPCompassRecTime * 60;
				
			case JClass.EKeyType.eKeyWeekly:
				return JData.Statics.m_sDimCompassRecTime * 60;
			}
			
			// An unknown type never recovers.
			return int.MaxValue;
		}
	}
	
	short getKeyCur
	{
		get
		{
			switch(m_eKeyType)
			{
			case JClass.EKeyType.eKeyAdv:
				return Info.jAccountInfo.m_sAdvCompass;
				
			case JClass.EKeyType.eKeyBoss:
				return Info.jAccountInfo.m_sBossCompass;
				
			case JClass.EKeyType.eKeyPVP:
				return Info.jAccountInfo.m_sPVPCompass;
				
			case JClass.EKeyType.eKeyWeekly:
				return Info.jAccountInfo.m_sDIMCompass;
			}
			
			return 0;
		}
	}
	
	int	getKeyMax
	{
		get
		{
			switch(m_eKeyType)
			{
			case JClass.EKeyType.eKeyAdv:
				return JData.Statics.m_sAdvCompassMax;
				
			case JClass.EKeyType.eKeyBoss:
				return JData.Statics.m_sBossCompassMax;
				
			case JClass.EKeyType.eKeyPVP:
				return JData.Statics.m_sPVPCompassMax;
				
			case JClass.EKeyType.eKeyWeekly:
				return JData.Statics.m_sDimCompassMax;
			}
			
			return 0;
		}
	}

	public void refreshKey()
	{		
		if(getKeyCur >= getKeyMax)
		{
			lbLabel.text = " " + getKeyCur.ToString() + " / " + getKeyMax.ToString();
			m_uiRemainTime.gameObject.SetActive(false);
		}
		else
		{
			lbLabel.text = "x " + getKeyCur.ToString();
			m_uiRemainTime.gameObject.SetActive(true);
		}
	}

	void Update()
	{
		if(remainSec<0) return;

		// When Info's remaining seconds change, for instance after a key is granted, the deadline
		// is rebuilt from the new value.
		if(m_nRemainSec != remainSec) {
			m_fRefreshTime = Time.realtimeSinceStartup + remainSec;
			m_nRemainSec = (int)remainSec;
		}

		if( m_uiRemainTime.gameObject.activeSelf)
		{
			CheckKeyCharge();
			ShowTime();
		}
	}

	void CheckKeyCharge()
	{
		// When the deadline passes below the cap, the count goes up by one and Info's remaining
		// time resets to a full interval. At or above the cap nothing is added. Either way the
		// next deadline is a full interval away and the label is refreshed, which hides the timer
		// once the cap is reached.
		if(m_fRefreshTime <= Time.realtimeSinceStartup)
		{
			if(getKeyCur < getKeyMax)
			{
				//Add Key
				switch(m_eKeyType)
				{
				case JClass.EKeyType.eKeyAdv:
					++Info.jAccountInfo.m_sAdvCompass;
					Info.m_nAdvRemainSec = recoverSec;
					break;
					
				case JClass.EKeyType.eKeyBoss:
					++Info.jAccountInfo.m_sBossCompass;
					Info.m_nBossRemainSec = recoverSec;
					break;
					
				case JClass.EKeyType.eKeyPVP:
					++Info.jAccountInfo.m_sPVPCompass;
					Info.m_nPVPRemainSec = recoverSec;
					break;
					
				case JClass.EKeyType.eKeyWeekly:
					++Info.jAccountInfo.m_sDIMCompass;
					Info.m_nDimRemainSec = recoverSec;
					break;
				}
			}
			
			m_fRefreshTime = Time.realtimeSinceStartup + recoverSec;
			refreshKey();
		}
	}
	
	void ShowTime(){
		
		if(getKeyCur >= getKeyMax)
			return;
		
		if(m_uiRemainTime)
		{
			float fRemainTime = m_fRefreshTime - Time.realtimeSinceStartup;
			int nRemainSec = (int)fRemainTime;
			// Hours are dropped, so 3725 seconds shows as 02:05.
			int nRemainMin = (nRemainSec / 60) % 60;
			nRemainSec = nRemainSec % 60;

			string str = nRemainMin.ToString("00") + ":" + nRemainSec.ToString("00");
			if(m_uiRemainTime.text != str)
				m_uiRemainTime.text = str;
		}
	}
}
