/*
 * Shop page that lists the products of the selected category as one horizontal row of draggable
 * items. Awake loads the guide texture and creates the empty product list. Start registers the
 * category events and turns on the tab for Info.shop_category. The first LateUpdate then builds
 * the row through Refresh. Refresh rebuilds everything on each call, so m_listProduct matches the
 * items under m_trProductItemList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PageShop : GUIPage 
{
	public Transform		m_trProductItemList;
#region MONO BEHAVIOUR METHOD
	public void Awake()
	{
		Info.pgShop = this;
		base.keyEscape = "page_close";

		m_trProductItemList = transform.FindChild("DraggablePanel").FindChild("UIDraggablePanel");

		Transform guide = transform.FindChild("PanelGuide");
		UITexture uiGuide = Any.GetChild<UITexture>(guide, "Guide");

		Texture		texture = ContainerSys.UITexContainer.single.GetTex("ShopGuide");
		// A new material on the Unlit/Transparent Colored shader is given the same texture as the
		// widget, so the guide draws with the texture from the container.
		uiGuide.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiGuide.mainTexture = texture;
		uiGuide.material.mainTexture = uiGuide.mainTexture;

		//List 초기화
		m_listProduct = new List<ShopProduct>();
	}

	public override void Start()
	{
		GUIMgr.single.SetCubicEvent("change_category", 1.0f);
		GUIMgr.single.SetGoldEvent("change_category", 2.0f);
		GUIMgr.single.SetAdvKeyEvent("change_category", 3.0f);
		GUIMgr.single.showKeyAdvOnly();

		// Categories 1 to 4 select tabs in arrTab order, for example 2 turns on ModeGold; a
		// category of 0 leaves the tabs untouched.
		if(Info.shop_category > 0)
		{
			string[] arrTab = { "ModeCubic", "ModeGold", "ModeKey", "ModeEtc" };
			UIToggle uiToggle = Any.GetChild<UIToggle>(transform, arrTab[Info.shop_category - 1]);
			uiToggle.value = true;
		}
	}

	private bool bInit = false;
	/// <summary>
	/// The row is built on the first LateUpdate, after Awake and Start have both run, and bInit
	/// keeps it from being built again.
	/// </summary>
	void LateUpdate()
	{
		if (bInit == false)
		{
			bInit = true;
			Refresh();
		}
	}

#endregion //MONO BEHAVIOUR METHOD

	private List<ShopProduct>	m_listProduct;
	public	void Refresh()
	{
		// Old items are destroyed first, so products from the previous category never stay in the
		// row.
		Any.DestroyChilds(m_trProductItemList);
		m_listProduct.Clear();

		//이하 한 줄씩 추가 Create와 비슷하다.
		float posX = (-1.0f * m_trProductItemList.GetComponent<UIPanel>().width / 2.0f) + 176.0f;
		IDictionaryEnumerator itShop = DictSys.DictUnity.single.InfoShop.m_dicShopInfo.GetEnumerator();
		itShop.Reset();
		while (itShop.MoveNext())
		{			
			JDict.JDictShopInfo shopInfo = (JDict.JDictShopInfo)itShop.Value;

			if (shopInfo.m_nCategory != Info.shop_category)
				continue;


			GameObject clone = GUIMgr.single.Create(ContainerSys.GUIContainer.single.GetGUI("ShopProduct"));

			clone.transform.parent = m_trProductItemList;
			clone.transform.localPosition = new Vector3(posX, m_trProductItemList.localPosition.y, 0);
			clone.AddComponent<UIDragScrollView>().scrollView = m_trProductItemList.GetComponent<UIScrollView>();

			ShopProduct shopProduct = clone.GetComponent<ShopProduct>();
			shopProduct.Init(shopInfo);
			m_listProduct.Add(shopProduct);

			posX += clone.GetComponent<UIWidget>().width;
		}
	}

	public	void	RefreshFirstUnitTenBuyIcon()
	{
		if (m_listProduct.Count == 0)
			return;

		for (int i = 0; i < m_listProduct.Count; ++i)
			m_listProduct[i].RefreshFirstUnitTenBuyIcon();
	}

	public override void OnFocus()
	{
		base.OnFocus();
	}
}
