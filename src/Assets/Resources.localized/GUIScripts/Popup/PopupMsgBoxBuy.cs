using UnityEngine;

// Asks to buy a shop product: ShopProduct, on the same object, shows it and gives btnYES (shop_buy_product_final) its product ID.
public class PopupMsgBoxBuy : GUIPageTiny
{
	public void Awake()
	{
		if (GetComponent<ShopProduct>() == null)
			gameObject.AddComponent<ShopProduct>();

		Any.GetChild<UIButtonMessage>(transform, "btnYES").SetEventKey("shop_buy_product_final", new string[1], null);
		Any.GetChild<UIButtonMessage>(transform, "btnNO").SetEventKey("popup_close", null, null);
	}
}
