/*
 * Shows one row of a boss damage ranking. Awake caches the labels, the visit button and the reward
 * icons Reward0 to Reward4. SetData colours the text, decides how many icons to show and wires the
 * visit button.
 */
using UnityEngine;

public class BossRecordListItem : Frame
{
	private UILabel m_uiRank;
	private UILabel m_uiNick;
	private UILabel m_uiDamage;
	private UIButtonMessage m_uiBtnMsg;

	private GameObject objVisitBtn;
	private GameObject[] objRewardIcon;

	private void Awake()
	{
		m_uiRank = Any.GetChild<UILabel>(transform, "User_Rank");
		m_uiNick = Any.GetChild<UILabel>(transform, "User_Nick");
		m_uiDamage = Any.GetChild<UILabel>(transform, "User_Damage");
		m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "btnVisit");

		objRewardIcon = new GameObject[5];

		for (int i = 0; i < 5; ++i)
		{
			objRewardIcon[i] = transform.FindChild("Reward" + i).gameObject;
		}

		objVisitBtn = transform.FindChild("btnVisit").gameObject;
	}

	public void SetData(byte byRank, JClass.JBossDamageInfo jInfo, string creator, JDict.EUnitAttr attr)
	{
		// The creator row is cyan, the player's own row white, and other rows yellow; the creator
		// test comes first, so a player who is also the creator sees cyan.
		string strColor = "[ffff00]";

		if (jInfo.m_strNick == creator)
			strColor = "[00ffff]";
		else if (jInfo.m_strNick == Info.jAccountInfo.m_strNick)
			strColor = "[ffffff]";

		m_uiRank.text = strColor + byRank.ToString();
		m_uiNick.text = strColor + jInfo.m_strNick;
		m_uiDamage.text = strColor + jInfo.m_fDamage.ToString();

		// Rank 1 gives 3 icons, rank 2 gives 2, and rank 3 or lower gives 1. The creator and a set
		// attribute each add one, so rank 1 with both shows all 5.
		int nCount = 4 - Mathf.Min(3, byRank);

		if (jInfo.m_strNick == creator)
			++nCount;

		if (attr != JDict.EUnitAttr.eNONE)
			++nCount;

		for (int i = 0; i < 5; ++i)
		{
			if (i == 0 && attr != JDict.EUnitAttr.eNONE)
				objRewardIcon[i].GetComponent<UISprite>().spriteName = "ELM_" + Stat.colFull[(int)attr];

			objRewardIcon[i].SetActive(i < nCount);
		}

		// Hidden on the player's own row; the visit event carries the account UID and nickname.
		objVisitBtn.SetActive(jInfo.m_strNick != Info.jAccountInfo.m_strNick);

		m_uiBtnMsg.SetEventKey("visit_user", new string[] { jInfo.m_nAccountUID.ToString(), jInfo.m_strNick }, null);
	}
}
