/*
 * Fills one mailbox row: a reward icon, a description, the remaining time and a receive button.
 * SetData picks the description from the post's fields and builds the button's receive_post
 * command from the post UID and whether the reward is a coupon or an item.
 */
using UnityEngine;
using JDefine;
using JClass;
using JDict;

public class PostListItem : Frame
{
	private DynamicProduct product;
	private UILabel m_uiPostDesc;
	private UILabel m_uiRemainTime;
	private UIButtonMessage m_uiBtnMsg;

	void Awake()
	{
		product = base.transform.GetChild<DynamicProduct>("PostIcon");
		m_uiPostDesc = base.transform.GetChild<UILabel>("PostDesc");
		m_uiRemainTime = base.transform.GetChild<UILabel>("RemainTime");
		m_uiBtnMsg = base.transform.GetChild<UIButtonMessage>("BtnGetReward");
		
	}

	public override void Start()
	{
		// The button gets its own drag-scroll component sharing the row's scroll view, so drags
		// that start on the button still scroll the list; the row itself must carry a
		// UIDragScrollView.
		UIDragScrollView dsv = m_uiBtnMsg.gameObject.AddComponent<UIDragScrollView>();
		dsv.scrollView = GetComponent<UIDragScrollView>().scrollView;
	}

	public void SetData(JPostList jPost, PopupPostList popupPost)
	{
		product.SetMaterial((EMoneyType)jPost.m_byRewardType, jPost.m_nValue);

		string strPost = string.Empty;
		if (jPost.m_byRewardType == (byte)EMoneyType.ePostReward) {
			strPost = "[22ff44]" + jPost.m_strPostType + "[-]";
		}
		else {
			string strNameVal = popupPost.MakePostNameVal(jPost.m_byRewardType, jPost.m_nValue);
			// Order of choice: post type text, then sender nick, then a message looked up by post
			// type; if that lookup fails the description stays empty.
			if (jPost.m_strPostType.Length > 0) {
				strPost = jPost.m_strPostType + "\n" + Strings.GetSTR("UI0353", strNameVal);
			}
			else if (jPost.m_strSenderNick.Length > 0) {
				strPost = Strings.GetSTR("UI0471", jPost.m_strSenderNick, strNameVal);
			}
			else {
				string strMsg = string.Empty;
				if (JData.Reward.dictRewardTypeInfo.TryGetValue((EPostType)jPost.m_byPostType, out strMsg)) {
					strPost = Strings.GetSTR("UI0346", strMsg, strNameVal);
				}
			}
		}
		m_uiPostDesc.text = strPost;

		string strRemainTime = string.Empty;
		int remainTime = jPost.m_nRemainTime;

		// The remaining value is split by 24 into day and hour: 50 gives 2 and 2, and 0 is shown
		// as 0 and 1.
		int day = remainTime / 24;
		int hour = remainTime % 24;
		if (remainTime == 0)
			hour = 1;
		strRemainTime = Strings.GetSTR("UI0347", day.ToString(), hour.ToString());
		m_uiRemainTime.text = strRemainTime;

		string strFunc = "item";
		string[] cmds = new string[2];
		cmds[0] = jPost.m_nPostUID.ToString();
		if (jPost.m_byRewardType == (byte)EMoneyType.eItemCoupon || jPost.m_byRewardType == (byte)EMoneyType.eUnitCoupon || (jPost.m_byRewardType >= (byte)EMoneyType.eUnitCounpon_1 && jPost.m_byRewardType <= (byte)EMoneyType.eItemCounpon_4_6)) {
			strFunc = "coupon";
		}
		cmds[1] = strFunc;
		m_uiBtnMsg.SetEventKey("receive_post", cmds, null);
	}
}
