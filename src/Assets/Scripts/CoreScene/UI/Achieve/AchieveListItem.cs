/*
 * Shows one achievement row. Awake finds the child widgets by name, and Start lets drags on the
 * reward button scroll the parent list. SetData fills the title, description, icon, reward and
 * progress gauge from the step entry keyed by the current step. It then shows either the reward
 * button (goal met) or the gauge. Rows that are fully cleared and already rewarded are covered by
 * the Block child, and their reward parts are hidden.
 */
using UnityEngine;

public class AchieveListItem : Frame {
	
	private UILabel m_uiTitle;
	private UILabel m_uiDesc;
	private UILabel m_uiRewardVal;
	private UILabel m_uiAchieveGaugeVal;
	private DynamicProduct product;
	private UISprite m_uiAchieveGauge;
	private UITexture m_uiAchieveIcon;
	private UIButtonMessage m_uiBtnMsg;
    private Transform m_transBtnReward;
    private Transform m_transGaugeBar;
    private Transform m_transBlock;
	//-------------
	public AchieveListItem()
	{
	}
	//--------------
	void Awake()
	{	
		m_uiTitle = Any.GetChild<UILabel>(transform, "Title");
		m_uiDesc = Any.GetChild<UILabel>(transform, "Desc");
		product = Any.GetChild<DynamicProduct>(transform, "RewardIcon");
		m_uiAchieveIcon = Any.GetChild<UITexture>(transform, "AchieveIcon");
        m_uiBtnMsg = Any.GetChild<UIButtonMessage>(transform, "BtnGetReward");
        m_transBtnReward = transform.FindChild("BtnGetReward");
        
        m_transBlock = transform.FindChild("Block");
        m_transGaugeBar = transform.FindChild("Count");
        // The gauge sprite and its label live under "Count". If that child is missing they stay
        // null and SetData skips the gauge.
        if(m_transGaugeBar != null)
        {
            m_uiAchieveGauge = Any.GetChild<UISprite>(m_transGaugeBar, "Gauge");
            m_uiAchieveGaugeVal = Any.GetChild<UILabel>(m_transGaugeBar, "Msg");
        }
        
		m_uiRewardVal = Any.GetChild<UILabel>(transform, "RewardVal");
	}
	public override void Start ()
	{
		// Needs a UIDragScrollView on this object. Its scroll view is copied onto one added to the
		// button, so dragging that starts on the button still scrolls the list.
		UIScrollView uiScrollView = this.GetComponent<UIDragScrollView>().scrollView;
		m_transBtnReward.gameObject.AddComponent<UIDragScrollView>().scrollView = uiScrollView;
	}
	//--------------
    public void SetData(PageAchieve.AchieveListInfo jInfo)
    {
        // The step dictionary must have an entry for this key, since every lookup below uses it.
        // The title reads for example "Name(2/5)".
        byte byCurState = jInfo.m_byStep;

        //업적 이름
        if (m_uiTitle != null)
        {
            m_uiTitle.text = jInfo.m_jDictInfo.m_strAchieveName + "(" + byCurState + "/" + jInfo.m_jDictInfo.m_dictStep.Count + ")";
        }

        //업적 내용
        if (m_uiDesc != null)
        {
            // The [ffff00]...[-] markup colours the goal yellow. With a goal of 100, "Kill _1_"
            // becomes "Kill [ffff00]100[-]".
            string i = "[ffff00]" + jInfo.m_jDictInfo.m_dictStep[byCurState].m_nGoalValue + "[-]";
            m_uiDesc.text = jInfo.m_jDictInfo.m_strAchieveDesc.Replace("_1_", i);
        }

        //업적 아이콘
        if (m_uiAchieveIcon != null)
        {
            // A new material is built on each call, and the same icon texture is set both on it
            // and on the widget.
            m_uiAchieveIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            m_uiAchieveIcon.material.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_jDictInfo.m_strIconName);
			m_uiAchieveIcon.mainTexture = ContainerSys.UITexContainer.single.GetTex(jInfo.m_jDictInfo.m_strIconName );
        }

        //보상 아이콘
        if (product != null)
        {
            product.SetMaterial((JClass.EMoneyType)jInfo.m_jDictInfo.m_dictStep[byCurState].m_byMoneyType);
        }

        //보상 내용
        if (m_uiRewardVal != null)
        {
            // Points show only the reward name, packs show "name x count", coupons show the name
            // with a leading space, and anything else shows "x count" in the label's existing
            // font.
            if (jInfo.m_jDictInfo.m_dictStep[byCurState].m_byMoneyType == (byte)JClass.EMoneyType.ePoint)
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                m_uiRewardVal.text = jInfo.m_jDictInfo.m_dictStep[byCurState].m_strMoneyName;
            }
            else if (jInfo.m_jDictInfo.m_dictStep[byCurState].m_byMoneyType == (byte)JClass.EMoneyType.ePack ||
                jInfo.m_jDictInfo.m_dictStep[byCurState].m_byMoneyType == (byte)JClass.EMoneyType.eEquipPack)
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                string val = " x " + jInfo.m_jDictInfo.m_dictStep[byCurState].m_nMoneyValue;
                m_uiRewardVal.text = jInfo.m_jDictInfo.m_dictStep[byCurState].m_strMoneyName + val;
            }
            else if(CheckCoupon(jInfo.m_jDictInfo.m_dictStep[byCurState].m_byMoneyType))
            {
                m_uiRewardVal.fontSize = 30;
                m_uiRewardVal.fontStyle = FontStyle.BoldAndItalic;
                string val = " " + jInfo.m_jDictInfo.m_dictStep[byCurState].m_strMoneyName;
                m_uiRewardVal.text = val;
            }
            else
            {
                m_uiRewardVal.text = "x " + jInfo.m_jDictInfo.m_dictStep[byCurState].m_nMoneyValue;
            }
        }

        //업적 달성률
        if (m_uiAchieveGauge != null && m_uiAchieveGaugeVal != null)
        {
            float value = jInfo.m_nCurValue;
            float maxValue = jInfo.m_jDictInfo.m_dictStep[byCurState].m_nGoalValue;
            
            m_uiAchieveGaugeVal.text = value + " / " + maxValue;
            // The value is converted to float first so the division keeps fractions: 30 of 120
            // gives 0.25.
            m_uiAchieveGauge.fillAmount = value / maxValue;
        }

        //업적 그룹 아이디
        m_uiBtnMsg.SetEventKey("get_achieve_reward", new string[] { jInfo.m_jDictInfo.m_sAchieveID.ToString() }, null);

        //업적을 완료했는지
        bool isActive = false;
        // The goal counts as reached once the current value is at or above the current step's
        // goal.
        if (jInfo.m_jDictInfo.m_dictStep[byCurState].m_nGoalValue
            <= jInfo.m_nCurValue)
        {
            isActive = true;
        }
        RefreshRewardBtn(isActive);

        //이전 보상에 대한 스텝보다 현재 달성한 스텝이 작거나 같으면서 목표값에 대한 스텝이 가장 클 때 비활성화(클리어한 업적으로 간주하여 서버에 요청을 보내지 않기 위함)
        if (jInfo.m_byStep == jInfo.m_jDictInfo.m_dictStep.Count 
            && jInfo.m_byStep == jInfo.m_byRewardStep 
            && jInfo.m_nCurValue >= jInfo.m_jDictInfo.m_dictStep[byCurState].m_nGoalValue)
        {
            // This runs after RefreshRewardBtn, so it hides the button that was just shown.
            // SetData never switches Block, the reward icon or the reward label back, so a reused
            // row keeps this state.
            ClearAchieve();
        }
    }

    /// <summary>
    /// Returns true only for the unit and item coupon types listed, both single and ranged. Every
    /// other money type returns false.
    /// </summary>
    private bool CheckCoupon(byte byMoneyType)
    {
        bool b = false;
        switch ((JClass.EMoneyType)byMoneyType)
        {
            
            case JClass.EMoneyType.eUnitCounpon_1:
            case JClass.EMoneyType.eUnitCounpon_2:
            case JClass.EMoneyType.eUnitCounpon_3:
            case JClass.EMoneyType.eUnitCounpon_4:
            case JClass.EMoneyType.eUnitCounpon_5:
            case JClass.EMoneyType.eUnitCounpon_6:

            case JClass.EMoneyType.eUnitCounpon_1_3:
            case JClass.EMoneyType.eUnitCounpon_2_4:
            case JClass.EMoneyType.eUnitCounpon_2_5:
            case JClass.EMoneyType.eUnitCounpon_4_6:

            case JClass.EMoneyType.eItemCounpon_1:
            case JClass.EMoneyType.eItemCounpon_2:
            case JClass.EMoneyType.eItemCounpon_3:
            case JClass.EMoneyType.eItemCounpon_4:
            case JClass.EMoneyType.eItemCounpon_5:
            case JClass.EMoneyType.eItemCounpon_6:

            case JClass.EMoneyType.eItemCounpon_1_3:
            case JClass.EMoneyType.eItemCounpon_2_4:
            case JClass.EMoneyType.eItemCounpon_2_5:
            case JClass.EMoneyType.eItemCounpon_4_6:
                b = true;
                break;
        }
        return b;
    }

    /// <summary>
    /// The button and the gauge are shown one at a time. SetActive is called only when the state
    /// must change. Both the button and the Count child are expected to exist here.
    /// </summary>
    private void RefreshRewardBtn(bool bActive)
    {
        if (m_transBtnReward.gameObject.activeSelf == !bActive)
        {
            m_transBtnReward.gameObject.SetActive(bActive);
        }

        if (m_transGaugeBar.gameObject.activeSelf == bActive)
        {
            m_transGaugeBar.gameObject.SetActive(!bActive);
        }
    }

    private void ClearAchieve()
    {
        m_transBlock.gameObject.SetActive(true);
        product.gameObject.SetActive(false);
        m_transGaugeBar.gameObject.SetActive(false);
        m_uiRewardVal.gameObject.SetActive(false);
        m_transBtnReward.gameObject.SetActive(false);
    }
}
