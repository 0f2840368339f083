using UnityEngine;

namespace Shop.Common {
	/// <summary>
	///  SHOPで使用する定数定義
	/// </summary>
	public class ShopConfig {
		/// <summary> 支払い種別 ペロ </summary>
		public const string PAYMENT_TYPE_APPLI_POINT = "appli_point";
		/// <summary> 支払い種別 ダイヤ </summary>
		public const string PAYMENT_TYPE_EXCHANGE_COIN = "exchange_coin";
		///	<summary> SHOPジェム消費表示オピニオンPOPUPWINDOW </summary>
		public const string POPUPWINDOW_NGUI_PATH = "Prefab/PopUpWindowDNGUI";
		///	<summary> SHOP使用方法確認POPUPWINDOW </summary>
		public const string POPUPWINDOW_PAYMENT_CAUTION_PATH = "PopUpWindow/PopUpWindowCautionInner";
		///	<summary> SHOP_カテゴリー情報 </summary>
		public const string DATA_SHOP_CATEGORY_PATH = "Shop/ShopCategoryData";
		///	<summary> SHOP年齢確認POPUPWINDOW </summary>
		public const string POPUPWINDOW_AGE_CHECK_PATH = "Shop/PopUpWindowAgeChack";
		/// <summary> ショップ警告用POPUPWINDOW </summary>
		public const string POPUPWINDOW_WARNING_PATH = "Shop/ShopWarningWindow";
		#region name
		///	<summary> SHOPトップ </summary>
		public const string SHOP_TOP = "ShopTop";
		///	<summary> SHOP共通_カテゴリー情報 </summary>
		public const string SHOP_CATEGORY_DATA = "ShopCategoryData";
		///	<summary> SHOP共通_アイテム情報 </summary>
		public const string SHOP_ITEM_DATA = "ShopItemData";
		///	<summary> SHOP共通_共通POPUPWINDOW </summary>
		public const string SHOP_COMMON_POPUPWINDOW = "ShopCommonPopupWindow";

		///	<summary> SHOP共通_「スペシャル」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_SPECIAL_BUTTON = "BtnShopSpecial";
		///	<summary> SHOP共通_「アバター」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_AVATAR_BUTTON = "BtnShopFashion";
		///	<summary> SHOP共通_「インテリア」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_INTERIOR_BUTTON = "BtnShopInterior";
		///	<summary> SHOP共通_「クローゼット」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_CLOSET_BUTTON = "BtnShopCloset";
		///	<summary> SHOP共通_「ダイヤ」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_JWEL_BUTTON = "BtnShopJewel";
		///	<summary> SHOP共通_「チケット」ボタンオブジェクト </summary>
		public const string SHOP_COMMON_TICKET_BUTTON = "BtnShopTicket";

		/// <summary> SHOP共通_ボタンの背景オブジェクト </summary>
		public const string SHOP_COMMON_BUTTON_BACKGROUND = "Background";

		///	<summary> SHOPアバタートップ </summary>
		public const string SHOP_AVATAR_TOP = "ShopAvatar";
		///	<summary> SHOPアバターリストGRID </summary>
		public const string SHOP_AVATAR_LIST_GRID = "ShopAvatarList";
		///	<summary> SHOPアバターサブボタン </summary>
		public const string SHOP_AVATAR_SUB_BUTTON = "ShopAvatarSubButton";
		///	<summary> SHOPクローゼットトップ </summary>
		public const string SHOP_CLOSET_TOP = "ShopCloset";
		///	<summary> SHOPクローゼットリストGRID </summary>
		public const string SHOP_CLOSET_LIST = "ShopClosetList";
		///	<summary> SHOPクローゼットラベル </summary>
		public const string SHOP_CLOSET_LABEL = "ShopClosetLabel";
		///	<summary> SHOPコイントップ </summary>
		public const string SHOP_COIN_TOP = "ShopCoin";
		///	<summary> SHOPコインリストGRID </summary>
		public const string SHOP_COIN_LIST_GRID = "ShopCoinListGrid";
		#endregion

		#region sprite
		///	<summary> SHOP共通_「スペシャル」有効SPRITE </summary>
		public const string SHOP_COMMON_SPECIAL_SPRITE_ON = "IconShopSpecial";
		///	<summary> SHOP共通_「スペシャル」無効SPRITE </summary>
		public const string SHOP_COMMON_SPECIAL_SPRITE_OFF = "IconShopSpecialG";
		///	<summary> SHOP共通_「アバター」有効SPRITE </summary>
		public const string SHOP_COMMON_AVATAR_SPRITE_ON = "IconShopFashon";
		///	<summary> SHOP共通_「アバター」無効SPRITE </summary>
		public const string SHOP_COMMON_AVATAR_SPRITE_OFF = "IconShopFashonG";
		///	<summary> SHOP共通_「インテリア」有効SPRITE </summary>
		public const string SHOP_COMMON_INTERIOR_SPRITE_ON = "IconShopInterior";
		///	<summary> SHOP共通_「インテリア」無効SPRITE </summary>
		public const string SHOP_COMMON_INTERIOR_SPRITE_OFF = "IconShopInteriorG";
		///	<summary> SHOP共通_「クローゼット」有効SPRITE </summary>
		public const string SHOP_COMMON_CLOSET_SPRITE_ON = "IconShopCloset";
		///	<summary> SHOP共通_「クローゼット」無効SPRITE </summary>
		public const string SHOP_COMMON_CLOSET_SPRITE_OFF = "IconShopClosetG";
		///	<summary> SHOP共通_「ダイヤ」有効SPRITE </summary>
		public const string SHOP_COMMON_JEWEL_SPRITE_ON = "IconShopDia";
		///	<summary> SHOP共通_「ダイヤ」無効SPRITE </summary>
		public const string SHOP_COMMON_JEWEL_SPRITE_OFF = "IconShopDiaG";
		///	<summary> SHOP共通_「チケット」有効SPRITE </summary>
		public const string SHOP_COMMON_TICKET_SPRITE_ON = "IconShopTicket";
		///	<summary> SHOP共通_「チケット」無効SPRITE</summary>
		public const string SHOP_COMMON_TICKET_SPRITE_OFF = "IconShopTicketG";
		///	<summary> SHOP共通_「ストーリー」有効SPRITE </summary>
		public const string SHOP_COMMON_STORY_SPRITE_ON = "IconShopStory";
		///	<summary> SHOP共通_「ストーリー」無効SPRITE </summary>
		public const string SHOP_COMMON_STORY_SPRITE_OFF = "IconShopStoryG";
		#endregion

		#region text
		/// <summary> 消費ペロ </summary>
		public const string TEXT_USE_POINT = "{0}ペロ";
		/// <summary> 消費ダイヤ </summary>
		public const string TEXT_USE_COIN = "{0}ダイヤ";
		/// <summary> 購入確認文 </summary>
		public const string TEXT_CONFIRM_BUY = "で本当に購入しますか？";
		/// <summary> 購入タイプ選択可能の時の購入確認文 type 1.ペロ 2.ダイヤ</summary>
		public const string TEXT_CONFIRM_BUY_TYPE_SELECT = "ペロ{0} かダイヤ{1} で\n購入しますか？";
		/// <summary> 購入完了時テキスト </summary>
		public const string TEXT_BUY_FINISH = "『{0} 』\nを購入しました！";
		/// <summary> アバター購入完了時テキスト </summary>
		public const string TEXT_AVATAR_BUY_FINISH = "『{0} 』\nが受取BOXへ入りました\n受取BOXへ移動しますか？";
		/// <summary> 購入できるアバターがない場合のテキスト </summary>
		public const string TEXT_NOTFOUND_AVATAR = "購入可能なアバターはありません";
		/// <summary> ペロ不足時テキスト </summary>
		public const string TEXT_LACK_POINT = "[FF69B4]ペロが足りません\n\n[808080]畑でペロを獲得しに行きますか？";
		//ペロ不足時テキスト(上にスクロール用) ファーム未解放のとき
		public const string TEXT_NOT_FARM_OPEN_LACK_POINT = "[FF69B4]ペロが足りません";
		/// <summary> ダイヤ不足時テキスト </summary>
		public const string TEXT_LACK_COIN = "[FF69B4]ダイヤが足りません\n\n[808080]ショップでダイヤを購入しますか？";
		/// <summary> 部屋に設置する隙間がない場合のテキスト </summary>
		public const string TEXT_LACK_AREA = "設置できる場所がありません\n\n拡張しますか？";
		/// <summary> 購入する必要がない場合のテキスト </summary>
		public const string TEXT_UNNECESSARY_BUY = "購入する必要がありません";
		/// <summary> 送信データが制限を超えた時 </summary>
		public const string TEXT_BUY_LIMIT_OVER = "購入制限個数を超えているために、\nアイテムをご購入いただく事ができません";
		/// <summary> 送信データが販売期間を超えた時 </summary>
		public const string TEXT_OUT_OF_PERIOD = "販売期間が終了しているため、\nアイテムをご購入いただく事ができません";
		/// <summary> 不正データのとき </summary>
		public const string TEXT_ERROR_DATA = "不正データです";
		/// <summary> SHOP使用方法の警告テキスト </summary>
		public const string TEXT_PAYMENT_CAUTION = "必ずお父さんやお母さんのおゆるしを\nもらってから買ってください";
		#endregion

		/// <summary> ペロショップの商品名の文字最大数 </summary>
		public const int SHOP_ITEM_NAME_MAX_LENGTH = 20;

		/// <summary>
		/// ペロショップのページ遷移の際に使用するカテゴリ種別
		/// </summary>
		public enum ESelectCategory
		{
			/// <summary>
			/// Values are implicit, 0 through 6, so inserting or reordering members shifts them.
			/// ShopCoinController compares its item category with STORY.
			/// </summary>
			SPECIAL,		//!< ペロデジ
			AVATAR,		//!< アバター
			INTERIOR,	//!< インテリア
			CLOSET,		//!< クローゼット
			JEWEL,		//!< ダイヤショップ
			TICKET,		//!< チケットショップ
            /// <summary>
            /// STORY is 6 while it stays last. The coin shop shows story rows with diamond prices
            /// and images loaded from the item's URL instead of yen rows.
            /// </summary>
            STORY       //!< ストーリーショップ
		}
		/// <summary>
		/// 販売アイテム種類区分
		/// </summary>
		public enum EItemCategory
		{
			/// <summary>
			/// These numbers are sent as item_category_type to the coin shop list API and choose
			/// the row sprite: 1 shows the diamond sprite and 2 the love pass sprite. They differ
			/// from ESelectCategory, where JEWEL is 4 and TICKET is 5.
			/// </summary>
			JEWEL = 1,		//!< ダイヤ
			TICKET = 2,		//!< チケット
		}
		/// <summary>
		/// ダイヤ交換結果
		/// </summary>
		public enum EExchangeExecuteStatus {
			/// <summary>
			/// Values are explicit, so adding a member never shifts the existing ones.
			/// </summary>
			Normal = 0,		//!< 正常
			CoinShort = 1,	//!< 不足
			NoNeed = 2		//!< 不要
		}
		/// <summary>
		/// スペシャルショップ種別
		/// </summary>
		public enum ESpecialShopType {
			/// <summary>
			/// Values are explicit, 0 to 4; a new member leaves existing numbers unchanged only if
			/// it is given its own value.
			/// </summary>
			SetItem = 0,		//!< セットアイテム
			FesItem = 1,		//!< フェスアイテム
			FesAvatar = 2,		//!< フェスアバター
			FesInterior = 3,	//!< フェスインテリア
			CardItem = 4		//!< カードアイテム
		}
	}
}
