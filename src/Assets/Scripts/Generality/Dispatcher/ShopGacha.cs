// Shop categories that a "shop_open" message box opens (Info.shop_category).
public static class ShopGacha
{
	public static class EShopGachaSellType
	{
		public const int Gold = 2;		// gold purchase
	}
}
