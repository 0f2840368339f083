using UnityEngine;

namespace Shop.Closet {
	/// <summary>
	/// クローゼットショップ定数定義
	/// </summary>
	public class ShopClosetConfig {
		/// <summary> クローゼットショップ商品リストAPI </summary>
		public const string SET_CLOSET_SHOP_LIST_API = "coin_exchange_item_list_api";
		/// <summary> クローゼットショップ購入API </summary>
		public const string SET_CLOSET_SHOP_EXCHANGE_API = "coin_exchange_api";

		/// <summary> クローゼットショップラベルプレハブ </summary>
		public const string LABEL_SHOP_CLOSET_PATH = "Shop/ShopClosetLabel";
		/// <summary> クローゼットショップリスト項目表示プレハブ </summary>
		public const string GRID_SHOP_CLOSET_PATH = "Shop/ShopClosetItem";

		/// <summary> 商品名ラベルオブジェクト名 </summary>
		public const string SHOP_CLOSET_ITEM_LABEL = "ItemLabel";
		/// <summary> 購入単価ラベルオブジェクト名 </summary>
		public const string SHOP_CLOSET_ITEM_PRICE = "ItemPrice";
		/// <summary> 商品画像オブジェクト名 </summary>
		public const string SHOP_CLOSET_ITEM_IMAGE = "ItemImage";

		/// <summary>
		/// クローゼットの購入確認文
		/// </summary>
		public const string TEXT_CONFIRM_CLOSET_BUY_COIN = "クローゼットを{0} 拡張しますか？";
		/// <summary>
		/// クローゼットの購入完了時テキスト
		/// </summary>
		public const string TEXT_CLOSET_BUY_FINISH = "クローゼットを{0} 拡張しました";
		/// <summary>
		/// クローゼットの販売商品名
		/// </summary>
		public const string TEXT_CLOSET_ITEM_NAME = "{0} 着分";
		/// <summary>
		/// クローゼットの販売商品値段(ダイヤ)
		/// </summary>
		public const string TEXT_CLOSET_ITEM_PRICE_COIN = "ダイヤ{0} 個";
		/// <summary>
		/// クローゼットショップ商品リストAPIリクエストパラメータ
		/// </summary>
		public enum EShopParamCloset {
			/// <summary>
			/// Only the first member is set and the rest follow in order, so ITEM_ID is 1 and COIN
			/// is 4. Adding or moving a member shifts every value after it.
			/// </summary>
			ITEM_LIST_ACTION_TYPE = 0,	//!< アクション種別
			ITEM_ID,					//!< アイテムID
			CONFIRM_TEXT,				//!< 確認メッセージ
			FINISH_TEXT,				//!< 完了メッセージ
			COIN						//!< ダイヤ個数
		}
	}
}
