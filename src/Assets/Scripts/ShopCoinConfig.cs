using UnityEngine;

namespace Shop.Coin {
	/// <summary>
	/// 購入コインショップ定数定義
	/// </summary>
	public class ShopCoinConfig {
		///	<summary> 購入コイン商品リストAPI </summary>
		public const string SET_COIN_SHOP_LIST_API = "shop_list_api";
		///	<summary> 購入コイン開始前API AOS</summary>
		public const string SET_PURCHASE_START_AOS_API = "new_purchase_start_android_api";
		///	<summary> 購入コイン終了後API AOS</summary>
		public const string SET_PURCHASE_FINISH_AOS_API = "new_purchase_finish_android_api";
		///	<summary> 購入コイン終了後API iOS </summary>
		public const string SET_PURCHASE_FINISH_IOS_API = "new_purchase_finish_ios_api";
		/// <summary> 購入コインショップ商品リストプレハブ </summary>
		public const string GRID_SHOP_COIN_PATH = "Shop/ShopCoinList";
		/// <summary> 購入コインショップ商品リストプレハブ </summary>
		public const string GRID_SHOP_SET_ITEM_PATH = "Shop/ShopSetItem";

		/// <summary> 購入コイン　ネームスペース </summary>
		public const string SHOP_COIN_NS_PURCHASE = "ShopCoin";
		/// <summary> 購入コイン詳細一覧パネルオブジェクト </summary>
		public const string SHOP_COIN_LIST_PANEL = "ShopCoinListPanel";
		/// <summary> 商品名ラベルオブジェクト名 </summary>
		public const string SHOP_COIN_ITEM_LABEL = "ItemLabel";
		/// <summary> 購入単価ラベルオブジェクト名 </summary>
		public const string SHOP_COIN_ITEM_PRICE = "ItemPrice";
		/// <summary> 商品詳細ラベルオブジェクト名 </summary>
		public const string SHOP_COIN_ITEM_DETAIL = "ItemDetail";
		/// <summary> 商品画像オブジェクト名 </summary>
		public const string SHOP_COIN_ITEM_IMAGE = "ItemImage";

		/// <summary> ダイヤ商品値段 </summary>
		public const string TEXT_COIN_ITEM_PRICE = "{0}円";
		/// <summary> アイテム商品値段 </summary>
		public const string TEXT_COIN_ITEM_PRICE_COIN = "ダイヤ:{0}";
		/// <summary> 商品画像 ラブパス </summary>
		public const string SPRITE_NAME_LOVEPASS = "lovepass01";
		/// <summary> 商品画像 ダイヤ </summary>
		public const string SPRITE_NAME_DAIA = "daia01";
	}
}
