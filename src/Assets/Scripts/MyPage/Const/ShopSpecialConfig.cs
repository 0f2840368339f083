/*
 * Collects the constants for the special shop, whose items are listed and exchanged through the
 * two coin_exchange API names: prefab paths, child object names, sprite names, label formats and
 * two enums. Many values repeat ShopAvatarConfig exactly, such as the popup window paths,
 * ShopWall, LimitLabel and ShopAvatarListPanel. The pager differs: Shop/Pager and Pager here,
 * against Shop/ShopPager and ShopPager there. EExchangeType gives explicit integer codes for
 * exchange types. EInOutAvatar is a separate enum from the avatar shop's one of the same name. The
 * class has no methods, so everything is read through its constants and nested types.
 */
using UnityEngine;

namespace Shop.Special
{
    public class ShopSpecialConfig
    {
        /// <summary>
        /// ショップ用APIのパス
        /// </summary>
        public const string SET_COIN_EXCHANGE_ITEM_LIST_API = "coin_exchange_item_list_api"; // 交換アイテムのリストを取得
        public const string SET_COIN_EXCHANGE_API = "coin_exchange_api"; // アイテムの交換

        /// <summary>
        /// ショップで搭載するアイテムの情報についてのプレハブパス
        /// </summary>
        public const string DATA_SHOP_AVATAR_ITEM_PATH = "Shop/ShopItemData"; // アバターショップのアイテムをセットするプレファブ
        public const string POPUPWINDOW_PUTON_PATH = "Shop/ShopAvatarPutonWindow"; // 着用ウインドウのプレファブ
        public const string POPUPWINDOW_BUY_TYPE_PATH = "Shop/ShopAvatarSelectBuyTypeWindow"; // 購入タイプ選択ウインドウのプレファブ
        public const string POPUPWINDOW_BUY_CONFIRM_PATH = "Shop/ShopAvatarBuyConfirmWindow"; // 購入確認ウインドウのプレファブ

        /// <summary>
        /// ショップの種類を切り替えるサブボタンのパス
        /// </summary>
        public const string SUB_BUTTON_SPECIAL_PATH = "Shop/ShopSpecialButton"; // スペシャルボタン

        /// <summary>
        /// 確認ボタンの付属品パス
        /// </summary>
        public const string ITEM_BUTTON_SETITEM_PATH = "Shop/ShopSetItemConfirmButton"; // 家具セットのアイテムボタンのパス
        public const string ITEM_BUTTON_CARD_ITEM_PATH = "Shop/ShopCardItemConfirmButton"; // カードボタンのパス

        /// <summary>
        /// アイテムリストの描画するセルのパス
        /// </summary>
        public const string GRID_SPECIAL_ITEM_PATH = "Shop/ShopSetItem"; // ショップスペシャルで必要なリストのセルのパス
        public const string GRID_SPECIAL_ITEM_COUNT_PATH = "Shop/ShopSetItemCount"; // ショップスペシャルで必要なリスト数のセルのパス

        /// <summary>
        /// ショップのスペシャル前の背景画像
        /// </summary>
        public const string WALL_SPECIAL_SHOP_PATH = "Shop/ShopWall";

        /// <summary>
        /// リミットを表示ラベルのパス
        /// </summary>
        public const string LABEL_AVATAR_SHOP_LIMIT_PATH = "Shop/LimitLabel";

        /// <summary>
        /// ページャーの付属品パス
        /// </summary>
        public const string SUB_BUTTON_PAGER_PATH = "Shop/Pager"; // ページャーボタン

        /// <summary>
        /// 部屋模様替えウィンドウ
        /// </summary>
        public const string POPUPWINDOW_CHANGE_STOCK_BOX_PATH = "Shop/ShopChangeStockBoxWindow"; // 部屋模様替えウィンドウのプレファブ

        /// <summary>
        /// パス値と同一のビヘイビアー名
        /// </summary>
        public const string SHOP_SPECIAL_LIST_PANEL = "ShopAvatarListPanel"; // アバターパネル
        /// <summary>
        /// These hold the same strings as ShopAvatarConfig.SHOP_AVATAR_LIST_PANEL and
        /// SHOP_AVATAR_BUTTON_LIST, so both shops use the same panel and button-list names.
        /// </summary>
        public const string SHOP_SPECIAL_BUTTON_LIST = "ShopAvatarButtonList"; // サブボタンリスト

        /// <summary>
        /// Matches the last segment of SUB_BUTTON_PAGER_PATH here (Shop/Pager), not the ShopPager
        /// name the avatar shop uses.
        /// </summary>
        public const string SHOP_SPECIAL_PAGER = "Pager"; // ページャー

        public const string SHOP_SPECIAL_WALL = "ShopWall"; // 背景

        public const string SHOP_SPECIAL_CONFIRM_BUTTON = "ShopConfirmButton"; // 使用するボタン

        public const string SHOP_SPECIAL_SETITEM_BUTTON = "SetItemButton"; // 家具セットボタン
        public const string SHOP_SPECIAL_CARD_ITEM_BUTTOM = "ShopCardItemButton"; // カードボタン
        public const string SHOP_SPECIAL_FES_ITEM_BUTTON = "ShopFesItemButton"; // フェスボタン
        public const string SHOP_SPECIAL_FES_AVATAR_MISSION_BUTTON = "ShopFesAvatarMissionButton"; // フェスアバターボタン
        public const string SHOP_SPECIAL_FES_INTERIOR_MISSION_BUTTON = "ShopFesInteriorMissionButton"; // フェスインテリアボタン

        /// <summary>
        /// These put-on and buy-type window names are the same strings as in ShopAvatarConfig.
        /// </summary>
        public const string SHOP_AVATAR_PUTON_WINDOW = "ShopAvatarPutonWindow"; // 着用ウインドウのオブジェクト名
        public const string SHOP_AVATAR_PUTON_WINDOW_IMAGE = "AvatarImage"; // 着用ウインドウの画像用のオブジェクト名

        public const string SHOP_AVATAR_BUY_TYPE_WINDOW = "ShopAvatarSelectBuyTypeWindow"; // 購入選択タイプウインドウのオブジェクト名
        
        public const string SHOP_SPECIAL_BUY_CONFIRM_WINDOW = "ShopSpecialBuyConfirmWindow"; // 購入確認ウインドウのオブジェクト名

        /// <summary>
        /// その他必要なラベル
        /// </summary>
        public const string SHOP_AVATAR_BUY_TYPE_COIN_BUTTON = "ButtonCoin"; // 購入選択タイプボタンのコイン
        public const string SHOP_AVATAR_BUY_TYPE_POINT_BUTTON = "ButtonPoint"; // 購入選択タイプボタンのポイント
        
        /// <summary>
        /// Item-cell child names for the special list. ItemPurchaseLimit is the extra field this
        /// shop shows, next to the usual label, price, detail and image.
        /// </summary>
        public const string SHOP_SPECIAL_ITEM_LABEL = "ItemLabel"; // アイテムのラベル名
        public const string SHOP_SPECIAL_ITEM_PRICE = "ItemPrice"; // アイテムの値段のラベル名
        public const string SHOP_SPECIAL_ITEM_DETAIL = "ItemDetail"; // アイテムの詳細
        public const string SHOP_SPECIAL_ITEM_PURCHASE_LIMIT = "ItemPurchaseLimit"; // 購入可能な最大値
        public const string SHOP_SPECIAL_ITEM_IMAGE = "ItemImage"; // アバターアイテムの画像のオブジェクト名
        public const string SHOP_AVATAR_ITEM_COUNT = "AvatarCount"; // アバターアイテムのラベルの数
        public const string SHOP_AVATAR_ITEM_COUNT_LABEL = "AvatarCountLabel"; // アバターアイテムのラベルの数の値
        
        /// <summary>
        /// These are child paths under the ButtonCoin and ButtonPoint objects named just above,
        /// separated by a slash.
        /// </summary>
        public const string SHOP_AVATAR_COIN_LABEL = "ButtonCoin/CoinLabel"; // コインのラベル
        public const string SHOP_AVATAR_POINT_LABEL = "ButtonPoint/PointLabel"; // ポイントのラベル
        public const string SHOP_AVATAR_SELECT_BUY_TYPE_INFO = "SelectInfoLabel"; // 購入タイプのラベル
        public const string SHOP_AVATAR_LIMIT_LABEL = "LimitLabel"; // リミットラベル

        /// <summary>
        /// These buy window child names are the same strings as the item-cell names above,
        /// ItemLabel and ItemImage, plus DetailLabel and ConfirmLabel.
        /// </summary>
        public const string SHOP_SPECIAL_BUY_ITEM_LABEL = "ItemLabel"; // 購入アイテムのラベルのオブジェクト名
        public const string SHOP_SPECIAL_BUY_ITEM_IMAGE = "ItemImage"; // 購入アイテムのイメージのオブジェクト名
        public const string SHOP_SPECIAL_BUY_ITEM_DETAIL_LABEL = "DetailLabel"; // 購入アイテムの詳細内容のオブジェクト名
        public const string SHOP_SPECIAL_BUY_ITEM_CONFIRM_LABEL = "ConfirmLabel"; // 購入アイテムの確認内容のオブジェクト名

        public const string SHOP_SPECIAL_PUTON_ITEM_LABEL = "PutonItemLabel"; // 着用アイテム詳細ラベルのオブジェクト名

        // 部屋模様替えウィンドウ
        public const string SHOP_CHANGE_STOCK_BOX_WINDOW = "ShopChangeStockBoxWindow"; //  部屋模様替えウィンドウのオブジェクト名
        /// <summary>
        /// The stock-box window name matches the last segment of POPUPWINDOW_CHANGE_STOCK_BOX_PATH.
        /// The item-change window has no path constant in this class.
        /// </summary>
        public const string SHOP_CHANGE_ITEM_WINDOW = "ShopChangeItemWindow"; //  アイテム変更ウィンドウのオブジェクト名

        /// <summary>
        /// スプライトの通常状態
        /// </summary>
        public const string SHOP_SPECIAL_SETITEM_SPRITE_ON = "BtnShopSSetitem"; // 家具セットボタン選択状態
        /// <summary>
        /// Each unselected sprite name is the selected name with a trailing G, as in
        /// ShopAvatarConfig.
        /// </summary>
        public const string SHOP_SPECIAL_SETITEM_SPRITE_OFF = "BtnShopSSetitemG"; // 家具セットボタン未選択状態
        public const string SHOP_SPECIAL_CARD_ITEM_SPRITE_ON = "BtnShopCard"; // カードボタン選択状態
        public const string SHOP_SPECIAL_CARD_ITEM_SPRITE_OFF = "BtnShopCardG"; // カードボタン未選択状態
        public const string SHOP_SPECIAL_EVENT_SPRITE_ON = "BtnShopPlain"; // 限定アイテム選択状態
        public const string SHOP_SPECIAL_EVENT_SPRITE_OFF = "BtnShopPlainG"; // 限定アイテム未選択状態

        /// <summary>
        /// アイテムリストの各アイテムの詳細文
        /// </summary>
        public const string TEXT_SPECIAL_ITEM_PRICE = "ペロ:{0}\nダイヤ{1}"; // ショップスペシャル値段用詳細文
        /// <summary>
        /// TEXT_SPECIAL_ITEM_PRICE above takes points as {0} and coins as {1}. The two
        /// single-currency forms here take one amount each: TEXT_SPECIAL_ITEM_PRICE_COIN with 30
        /// gives ダイヤ:30.
        /// </summary>
        public const string TEXT_SPECIAL_ITEM_PRICE_POINT = "ペロ:{0}"; // ペロ
        public const string TEXT_SPECIAL_ITEM_PRICE_COIN = "ダイヤ:{0}"; // ダイヤ

        #region コイン関連
        /// <summary>
        /// ダイヤ、ペロ用アイテム購入時の価格表示ラベルの詳細文
        /// </summary>
        public const string TEXT_BUY_ITEM_DETAIL = "所持数:{0}\n値段:{1}";
        #endregion


        /// <summary>
        /// 購入時のアイテム名
        /// </summary>
        public const string TEXT_BUY_SPECIAL_ITEM_NAME = "「{0}」";

        /// <summary>
        /// 購入可能最大値
        /// </summary>
        public const string TEXT_PURCHASE_LIMIT = "【お1人様{0}個まで】";

        /// <summary>
        /// exchange_type一覧
        /// </summary>
        public enum EExchangeType
        {
            /// <summary>
            /// Values are explicit and not contiguous: 1 to 7, then from 107 upward with gaps.
            /// Member order doesn't matter, but a new member needs a number no other member uses.
            /// Casting an int that is not listed, such as 8, still compiles and gives an unnamed
            /// value.
            /// </summary>
            Ticket = 1, // パーティークーポン
            Strength = 2, // スタミナ回復
            ClosetExtension = 3, // ワードローブ拡張
            InteriorExtension = 4, // インテリア拡張
            Gacha = 5, // ガチャ
            Avatar = 6, // アバター
            Interior = 7, // インテリア
            LivingExtension = 107, // おうち拡張
            FarmExtension = 108, // 着せ替え拡張
            TimeShort = 109, // 時短アイテム
            PartyTicket = 110, // パーティーアイテム
            SetItem = 111, // 家具セット
            FesItem = 113, // フェスインテリア報酬>時短チケット
            FesAvatar = 115, // フェスアバター
            FesInterior = 116, // フェスインテリア
            HuntItem = 120, // 狩アイテム
            SpecialFesItem = 127, //　フェスインテリア
            CardItem = 135 //カードアイテム
        }

        /// <summary>
        /// アイテムを決めるIDの種類
        /// </summary>
        public enum EInOutAvatar
        {
            /// <summary>
            /// Implicit values run 0 to 13. From USER_COUNT on they differ from
            /// ShopAvatarConfig.EInOutAvatar, so casting between the two enums by integer lands on
            /// different members.
            /// </summary>
            EXCHANGE_ITEM_ID,
            ITEM_ID,
            POINT,
            COIN,
            IMAGE,
            NAME,
            USER_COUNT,
            MANAGER, // 管理者メッセージ
            SEND_MESSAGE, // 送信可否
            ON_BUTTON,
            OBJECT_NAME,
            BUY_TYPE,
            BUY_LIMIT_COUNT,
            WEBVIEW_URL
        }
    }
}
