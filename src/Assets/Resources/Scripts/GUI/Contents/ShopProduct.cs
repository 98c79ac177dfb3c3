/*
 * Fills one shop entry from its dictionary record: name, icon, cost sprite and price, description,
 * bonus badges, and the product ID that the buy button sends. Product IDs containing "10X" show a
 * bonus icon. Those containing "Unit10X" also drive a first-purchase icon, which
 * RefreshFirstUnitTenBuyIcon can update later from the account flag.
 */
using UnityEngine;

public class ShopProduct : Frame
{
	bool m_bUnit10;
	Transform m_transBonus;
	Transform m_transFirstUnitTenBuy;

	public void Init(JDict.JDictShopInfo jDictInfo)
	{
		UILabel title = base.transform.GetChild<UILabel>("Label");
		title.text = Strings.GetSTR(jDictInfo.m_strName);

		UITexture Icon = base.transform.GetChild<UITexture>("Icon");
		Icon.mainTexture = ContainerSys.UITexContainer.single.GetTex(jDictInfo.m_strRes);

		UISprite iconCost = base.transform.GetChild<UISprite>("IconCost");
		Any.CostSprite cost = (Any.CostSprite)jDictInfo.m_eRequireType;
		// The sprite name is the Any.CostSprite member name for the record's numeric requirement
		// type.
		iconCost.spriteName = cost.ToString();

		UILabel labelCost = base.transform.GetChild<UILabel>("LabelCost");
		labelCost.text = jDictInfo.m_nRequirePrice.ToString();

		UILabel labelDesc = base.transform.GetChild<UILabel>("LabelDesc");
		labelDesc.text = Strings.GetSTR(jDictInfo.m_strDesc);

		if (jDictInfo.m_strProductID.Contains("10X") == true)
		{
			if (jDictInfo.m_strProductID.Contains("Unit10X") == true)
			{
				m_bUnit10 = true;
			}

			m_transBonus = base.transform.FindChild("IconBonus");
			if (m_transBonus != null)
			{
				m_transBonus.gameObject.SetActive(true);
			}

			m_transFirstUnitTenBuy = base.transform.FindChild("IconFirstUnitTenBuy");
		}

		RefreshFirstUnitTenBuyIcon();
		
		Transform t_transEvent2X = base.transform.FindChild("Event2X");
		if (t_transEvent2X)
		{
			bool bEvent2X = false;
			if (!Info.jAccountInfo.m_bFirstBuyCubic)
			{
				bEvent2X = true;
			}

			// The double badge needs an account that has not yet made its first cubic purchase and
			// a cash-priced product other than ChargeCubic_7.
			if (jDictInfo.m_eRequireType != JClass.EMoneyType.eCash ||
				jDictInfo.m_strProductID == "ChargeCubic_7")
			{
				bEvent2X = false;
			}

			t_transEvent2X.gameObject.SetActive(bEvent2X);
		}

		UIButtonMessage btnmsg = base.GetComponent<UIButtonMessage>();
		if (btnmsg == null)
		{
			btnmsg = base.transform.GetChild<UIButtonMessage>("btnYES");
		}
		btnmsg.cmds[0] = jDictInfo.m_strProductID;
	}

	public void RefreshFirstUnitTenBuyIcon()
	{
		if (m_transFirstUnitTenBuy == null)
			return;

		if (m_bUnit10 == false)
			return;

		// A bonus icon that exists but is hidden suppresses the first-buy icon as well.
		if (m_transBonus != null && m_transBonus.gameObject.activeSelf == false)
			return;

		bool bFirstUnitTenBuy = Info.jAccountInfo.m_bFirstUnitTenBuy;
		m_transFirstUnitTenBuy.gameObject.SetActive(!bFirstUnitTenBuy);
	}
}
