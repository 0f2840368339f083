/*
 * Holds the constants that the avatar and interior shop screens share: API names, prefab paths
 * under Shop/, child object names, sprite names, label format strings and three nested enums. The
 * class has no methods, and every member is a const string or a nested enum, so callers read the
 * values through the class name without creating an instance. Several prefab paths end with the
 * same name as a constant further down, such as SUB_BUTTON_PAGER_PATH and SHOP_AVATAR_PAGER. Pairs
 * like these have to be renamed together. The format strings take their values through
 * string.Format-style placeholders, in the order the comments give.
 */
using UnityEngine;

namespace Shop.Avatar
{
    public class ShopAvatarConfig
    {
        /// <summary>
        /// ショップ用APIのパス
        /// </summary>
        public const string SET_AVATAR_SHOP_LIST_API = "avatar_shop_list_api"; // ショップアバター用のリストを取得
        /// <summary>
        /// The API constants hold bare names with no host or query. They come in list and exchange
        /// pairs: avatars above, town parts below.
        /// </summary>
        public const string SET_AVATAR_SHOP_EXCHANGE_API = "avatar_shop_api"; // ショップアバター用の交換
        public const string SET_TOWN_PARTS_AVATAR_SHOP_LIST_API = "town_parts_shop_list_api"; // ショップ家具用のリストを取得
        public const string SET_TOWN_PARTS_AVATAR_EXCHANGE_API = "town_parts_shop_api"; // ショップ家具用の交換
        public const string SET_TOWN_MAIN_EXPANSION_API = "town_main_expansion_api"; // 家具の拡張API

        /// <summary>
        /// ショップで搭載するアイテムの情報についてのプレハブパス
        /// </summary>
        public const string DATA_SHOP_AVATAR_ITEM_PATH = "Shop/ShopItemData"; // アバターショップのアイテムをセットするプレファブ
        /// <summary>
        /// Each popup path's last segment equals a window object-name constant further down, for
        /// example Shop/ShopAvatarPutonWindow and SHOP_AVATAR_PUTON_WINDOW, so keep both in step
        /// when renaming.
        /// </summary>
        public const string POPUPWINDOW_PUTON_PATH = "Shop/ShopAvatarPutonWindow"; // 着用ウインドウのプレファブ
        public const string POPUPWINDOW_BUY_TYPE_PATH = "Shop/ShopAvatarSelectBuyTypeWindow"; // 購入タイプ選択ウインドウのプレファブ
        public const string POPUPWINDOW_BUY_CONFIRM_PATH = "Shop/ShopAvatarBuyConfirmWindow"; // 購入確認ウインドウのプレファブ
        public const string POPUPWINDOW_INTERIOR_NO_SPACE_PATH = "Shop/ShopInteriorNoSpaceWindow"; // 容量不足ウインドウのプレファブ
        /// <summary>
        /// ショップの種類を切り替えるサブボタンのパス
        /// </summary>
        public const string SUB_BUTTON_FASHION_PATH = "Shop/ShopAvatarFashionButton"; // ファッションボタン
        public const string SUB_BUTTON_INTERIOR_PATH = "Shop/ShopAvatarInteriorButton"; // インテリアボタン
        public const string SUB_BUTTON_SPECIAL_PATH = ""; // スペシャルボタン

        /// <summary>
        /// 確認ボタンの付属品パス
        /// </summary>
        public const string ITEM_BUTTON_SELF_AVATAR_PATH = "Shop/ShopSelfAvatarConfirmButton"; // マイページにあるショップシーンに入った時の確認ボタンのパス
        public const string ITEM_BUTTON_HOUSE_AVATAR_PATH = "Shop/ShopHouseAvatarConfirmButton"; // おうちにあるショップシーンに入った時の確認ボタンのパス

        /// <summary>
        /// アイテムリストの描画するセルのパス
        /// </summary>
        public const string GRID_AVATAR_ITEM_PATH = "Shop/ShopAvatarItem"; // ショップアバターで必要なリストのセルのパス
        /// <summary>
        /// The item cell and the count cell are separate prefabs. AvatarCount and AvatarCountLabel
        /// below name the count cell's parts.
        /// </summary>
        public const string GRID_AVATAR_ITEM_COUNT_PATH = "Shop/ShopAvatarItemCount"; // ショップアバターで必要なリスト数のセルのパス

        /// <summary>
        /// ショップのアバター前の背景画像
        /// </summary>
        public const string WALL_AVATAR_SHOP_PATH = "Shop/ShopWall";

        /// <summary>
        /// リミットを表示ラベルのパス
        /// </summary>
        public const string LABEL_AVATAR_SHOP_LIMIT_PATH = "Shop/LimitLabel";

        /// <summary>
        /// ページャーの付属品パス
        /// </summary>
        public const string SUB_BUTTON_PAGER_PATH = "Shop/ShopPager"; // ページャーボタン

        /// <summary>
        /// パス値と同一のビヘイビアー名
        /// </summary>
        public const string SHOP_AVATAR_LIST_PANEL = "ShopAvatarListPanel"; // アバターパネル
        public const string SHOP_AVATAR_BUTTON_LIST = "ShopAvatarButtonList"; // サブボタンリスト

        /// <summary>
        /// Equals the last segment of SUB_BUTTON_PAGER_PATH (Shop/ShopPager). ShopSpecialConfig
        /// uses a different pager name, Pager.
        /// </summary>
        public const string SHOP_AVATAR_PAGER = "ShopPager"; // ページャー

        /// <summary>
        /// Equals the last segment of WALL_AVATAR_SHOP_PATH.
        /// </summary>
        public const string SHOP_AVATAR_WALL = "ShopWall"; // 背景

        public const string SHOP_AVATAR_CONFIRM_BUTTON = "ShopConfirmButton"; // 使用するボタン

        /// <summary>
        /// The four fashion sub-button names pair by name with the selected and unselected sprite
        /// constants further down.
        /// </summary>
        public const string SHOP_AVATAR_DRESS_BUTTON = "DressButton"; // 服ボタン
        public const string SHOP_AVATAR_COSMETIC_BUTTON = "CosmeticsButton"; // 髪ボタン
        public const string SHOP_AVATAR_MISSION_NORMAL_BUTTON = "MissionNormalButton"; // ミッションノーマルボタン
        public const string SHOP_AVATAR_MISSION_SWEET_BUTTON = "MissionSweetButton"; // ミッションスィートボタン

        /// <summary>
        /// The three interior sub-button names pair by name with the SHOP_AVATAR_INTERIOR_*_SPRITE
        /// constants.
        /// </summary>
        public const string SHOP_INTERIOR_NORMAL_BUTTON = "InteriorNormalButton"; // インテリアノーマルボタン
        public const string SHOP_INTERIOR_PREMIUM_BUTTON = "InteriorPremiumButton"; // インテリアプレミアムボタン
        public const string SHOP_INTERIOR_MISSION_BUTTON = "InteriorMissionButton"; // インテリアミッションボタン

        public const string SHOP_AVATAR_PUTON_WINDOW = "ShopAvatarPutonWindow"; // 着用ウインドウのオブジェクト名
        public const string SHOP_AVATAR_PUTON_WINDOW_IMAGE = "AvatarImage"; // 着用ウインドウの画像用のオブジェクト名
        
        public const string SHOP_AVATAR_BUY_TYPE_WINDOW = "ShopAvatarSelectBuyTypeWindow"; // 購入選択タイプウインドウのオブジェクト名
        
        public const string SHOP_AVATAR_BUY_CONFIRM_WINDOW = "ShopAvatarBuyConfirmWindow"; // 購入確認ウインドウのオブジェクト名

        public const string SHOP_AVATAR_INTERIOR_NO_SPACE_WINDOW = "ShopInteriorNoSpaceWindow"; // 容量不足ウインドウのオブジェクト名

        /// <summary>
        /// Unlike the other window names in this block, this one has no matching prefab path
        /// constant in this class.
        /// </summary>
        public const string SHOP_AVATAR_TOWN_EXTENSION_WINDOW = "PopUpWindowExtension"; // アイテム拡張ウインドウのオブジェクト

        /// <summary>
        /// その他必要なラベル
        /// </summary>
        public const string SHOP_AVATAR_BUY_TYPE_COIN_BUTTON = "ButtonCoin"; // 購入選択タイプボタンのコイン
        public const string SHOP_AVATAR_BUY_TYPE_POINT_BUTTON = "ButtonPoint"; // 購入選択タイプボタンのポイント
        public const string SHOP_AVATAR_BUY_TYPE_CANCEL_BUTTON = "ButtonCancel"; // キャンセルボタン

        /// <summary>
        /// SHOP_AVATAR_BUY_ITEM_LABEL and SHOP_AVATAR_BUY_ITEM_IMAGE below hold these same strings.
        /// They are separate constants, so changing one value leaves the other untouched.
        /// </summary>
        public const string SHOP_AVATAR_ITEM_LABEL = "ItemLabel"; // アバターアイテムのラベル名
        public const string SHOP_AVATAR_ITEM_CHARM = "ItemCharm"; // アバターアイテムの魅力のラベル名
        public const string SHOP_AVATAR_ITEM_PRICE = "ItemPrice"; // アバターアイテムの値段のラベル名
        public const string SHOP_AVATAR_ITEM_DETAIL = "ItemDetail"; // アバターアイテムの詳細
        public const string SHOP_AVATAR_ITEM_CATEGORY = "ItemCategory"; // アバターアイテムのカテゴリー
        public const string SHOP_AVATAR_ITEM_IMAGE = "ItemImage"; // アバターアイテムの画像のオブジェクト名
        public const string SHOP_AVATAR_ITEM_COUNT = "AvatarCount"; // アバターアイテムのラベルの数
        public const string SHOP_AVATAR_ITEM_COUNT_LABEL = "AvatarCountLabel"; // アバターアイテムのラベルの数の値
        
        /// <summary>
        /// These are slash-separated child paths. CoinLabel sits under the object named by
        /// SHOP_AVATAR_BUY_TYPE_COIN_BUTTON, and PointLabel follows the same pattern under
        /// ButtonPoint.
        /// </summary>
        public const string SHOP_AVATAR_COIN_LABEL = "ButtonCoin/CoinLabel"; // コインのラベル
        public const string SHOP_AVATAR_POINT_LABEL = "ButtonPoint/PointLabel"; // ポイントのラベル
        public const string SHOP_AVATAR_SELECT_BUY_TYPE_INFO = "SelectInfoLabel"; // 購入タイプのラベル
        public const string SHOP_AVATAR_LIMIT_LABEL = "LimitLabel"; // リミットラベル

        /// <summary>
        /// ItemLabel and ItemImage repeat the item-cell names above, so the buy confirm window's
        /// children carry the same names as the list cell's.
        /// </summary>
        public const string SHOP_AVATAR_BUY_ITEM_LABEL = "ItemLabel"; // 購入アイテムのラベルのオブジェクト名
        public const string SHOP_AVATAR_BUY_ITEM_IMAGE = "ItemImage"; // 購入アイテムのイメージのオブジェクト名
        public const string SHOP_AVATAR_BUY_ITEM_DETAIL_LABEL = "DetailLabel"; // 購入アイテムの詳細内容のオブジェクト名
        public const string SHOP_AVATAR_BUY_ITEM_CONFIRM_LABEL = "ConfirmLabel"; // 購入アイテムの確認内容のオブジェクト名

        public const string SHOP_AVATAR_PUTON_ITEM_LABEL = "PutonItemLabel"; // 着用アイテム詳細ラベルのオブジェクト名
        public const string SHOP_AVATAR_PUTON_PUTOFF_BUTTON = "ButtonPutoff"; // 着用ボタンのオブジェクト名
        public const string SHOP_NO_SPACE_EXTENSION_BUTTON = "ExtensionButton"; // 拡張ボタンのオブジェクト名
        public const string SHOP_NO_SPACE_ARRANGEMENT_BUTTON = "ArrangementButton"; // 整理ボタンのオブジェクト名
        public const string SHOP_NO_AVATAR_LABEL = "NoAvatarLabel"; // 所持していないラベル

        /// <summary>
        /// スプライトの通常状態
        /// </summary>
        public const string SHOP_AVATAR_DRESS_SPRITE_ON = "BtnShopFCloth"; // 服ボタン選択状態
        /// <summary>
        /// Every unselected sprite name in this block is its selected name plus a trailing G, for
        /// example BtnShopFCloth and BtnShopFClothG.
        /// </summary>
        public const string SHOP_AVATAR_DRESS_SPRITE_OFF = "BtnShopFClothG"; // 服ボタン未選択状態
        public const string SHOP_AVATAR_COSMETIC_SPRITE_ON = "BtnShopFHair"; // コスメボタン選択状態
        public const string SHOP_AVATAR_COSMETIC_SPRITE_OFF = "BtnShopFHairG"; // コスメボタン未選択状態
        public const string SHOP_AVATAR_MISSION_NORMAL_SPRITE_ON = "BtnShopFMishionN"; // ミッションノーマル選択状態
        public const string SHOP_AVATAR_MISSION_NORMAL_SPRITE_OFF = "BtnShopFMishionNG"; // ミッションノーマル未選択状態
        public const string SHOP_AVATAR_MISSION_SWEET_SPRITE_ON = "BtnShopFMissionS"; // ミッションスィート選択状態
        public const string SHOP_AVATAR_MISSION_SWEET_SPRITE_OFF = "BtnShopFMissionSG"; // ミッションスィート未選択状態

        public const string SHOP_AVATAR_INTERIOR_NORMAL_SPRITE_ON = "BtnShopINormal"; // インテリアノーマル選択状態
        public const string SHOP_AVATAR_INTERIOR_NORMAL_SPRITE_OFF = "BtnShopINormalG"; // インテリアノーマル未選択状態
        public const string SHOP_AVATAR_INTERIOR_PREMIUM_SPRITE_ON = "BtnShopIPremium"; // インテリアプレミアム選択状態
        public const string SHOP_AVATAR_INTERIOR_PREMIUM_SPRITE_OFF = "BtnShopIPremiumG"; // インテリアプレミアム未選択状態
        public const string SHOP_AVATAR_INTERIOR_MISSION_SPRITE_ON = "BtnShopIMission"; // インテリアミッション選択状態
        public const string SHOP_AVATAR_INTERIOR_MISSION_SPRITE_OFF = "BtnShopIMissionG"; // インテリアミッション未選択状態

        /// <summary>
        /// Takeoff and takeon are the two button sprites of the put-on window. They line up by name
        /// with the two EPutonTypeAvatar states.
        /// </summary>
        public const string SHOP_AVATAR_PUTON_SPRITE_TAKEOFF_BUTTON = "BtnShopTakeoff"; // ショップ着用ウインドウ外すボタン
        public const string SHOP_AVATAR_PUTON_SPRITE_TAKEON_BUTTON = "BtnShopTakeon";  // ショップ着用ウインドウ着るボタン

        /// <summary>
        /// アイテムリストの各アイテムの詳細文
        /// </summary>
        public const string TEXT_ITEM_CHARM = "魅力:{0}"; // ショップアバター魅力用詳細文
        /// <summary>
        /// Points come first, then coins: formatting with 100 and 5 gives ペロ:100, a line break,
        /// then ダイヤ:5. The two constants below are the single-currency forms, each with one
        /// placeholder.
        /// </summary>
        public const string TEXT_AVATAR_ITEM_PRICE = "ペロ:{0}\nダイヤ:{1}"; // ショップアバター値段用詳細文
        public const string TEXT_AVATAR_ITEM_PRICE_POINT = "ペロ:{0}"; // ペロ
        public const string TEXT_AVATAR_ITEM_PRICE_COIN = "ダイヤ:{0}"; // ダイヤ

        /// <summary>
        /// 切替用商品リンクURL
        /// </summary>
        public const string TEXT_URL_PUTON_AVATAR = "{0}{1}?items[0]={2}"; // 着用中のアバター
        /// <summary>
        /// This is the same query as the line above, but with four arguments, and the first two are
        /// joined by an underscore. With a, b, c and 7 it gives a_bc?items[0]=7. Both forms put
        /// exactly one item at index 0.
        /// </summary>
        public const string TEXT_URL_PUTON_AVATAR_ORIGIN = "{0}_{1}{2}?items[0]={3}"; // 着用中のアバター

        /// <summary>
        /// ウインドウごとの詳細文
        /// </summary>
        public const string TEXT_PUTON_ITEM = "『{0}』"; // 着用ウインドウのアイテム名表示詳細文

        /// <summary>
        /// ダイヤ用アイテム購入時の価格表示ラベルの詳細文
        /// </summary>
        public const string TEXT_BUY_AVATAR_ITEM_DETAIL = "所持: {0}つ\n魅力: {1}\n値段: {2}";

        /// <summary>
        /// インテリア用アイテム購入時の価格表示ラベルの詳細文
        /// </summary>
        public const string TEXT_BUY_INTERIOR_ITEM_DETAIL = "所持: {0}つ\n魅力: {1}\n値段: {2}";

        /// <summary>
        /// 購入選択時の購入価格
        /// </summary>
        public const string TEXT_SELECT_BUY_TYPE_ITEM_DETAIL = "所持: {0}つ\n魅力: {1}\nダイヤ: {2}\nペロ: {3}";

        /// <summary>
        /// 購入時のアイテム名
        /// </summary>
        public const string TEXT_BUY_AVATAR_ITEM_NAME = "『{0}』";

        /// <summary>
        /// 開放Lvの表示文
        /// </summary>
        public const string TEXT_BUY_LIMIT = "おうちLv{0}で\n解放されるよ";


        /// <summary>
        /// アイテムを決めるIDの種類
        /// </summary>
        public enum EInOutAvatar
        {
            /// <summary>
            /// Members take implicit values 0 to 14 in declaration order, so inserting or moving
            /// one renumbers every later member. ShopSpecialConfig.EInOutAvatar is a separate type,
            /// and from USER_COUNT on its numbers differ: USER_COUNT is 8 here and 6 there.
            /// </summary>
            ID,
            TOWNPARTSID,
            POINT,
            COIN,
            IMAGE,
            NAME,
            TYPE,
            CHARM,
            USER_COUNT,
            MANAGER,
            SEND_MESSAGE,
            ON_BUTTON,
            OBJECT_NAME,
            BUY_TYPE,
            CATEGORYID
        }

        /// <summary>
        /// The values are SELF = 0 and HOUSE = 1. They mirror ITEM_BUTTON_SELF_AVATAR_PATH and
        /// ITEM_BUTTON_HOUSE_AVATAR_PATH by name only, since nothing in this class links them.
        /// </summary>
        public enum EItemTypeAvatar
        {
            SELF,
            HOUSE
        }

        /// <summary>
        /// PUTON is 0 and PUTOFF is 1, following declaration order.
        /// </summary>
        public enum EPutonTypeAvatar
        {
            PUTON, // 着用
            PUTOFF // 外す
        }
    }
}
