/*
 * Gathers the API names, prefab and sprite names, dictionary keys and fixed values for the story
 * shop, plus one helper. The KEY_ constants are the string keys used to read IDictionary data, and
 * isEmpty lets callers check a key before reading it: a null dictionary, a missing key and a null
 * value all count as empty. PayType, the pay-button and icon sprites, the icon positions and the
 * two colours come in variants by payment type or by has-story and greyed state. The Vector3 and
 * Color values are static readonly rather than const, because C# allows const only for built-in
 * types and strings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ストーリーショップの定数管理スクリプト
/// </summary>
namespace Shop.Story
{
    public class ShopStoryConfig
    {
        #region API関連
        public const string API_SERIES_LIST = "story_shop_series_list_api";
        public const string API_STORY_LIST = "story_shop_list_api";

        public const string API_STORY_SHOP_RECEIVE = "story_shop_receive_api";
        #endregion

        #region Prefab/Sprite関連
        //Prefabのパス
        //シリーズ（バナー）
        public const string RESOURCE_SERIES_CONTAINER = "Shop/StorySeriesContainer";

        //ストーリー（背景）
        public const string RESOURCE_STORY_CONTAINER = "Shop/StoryContainer";

        //購入確認ポップアップ
        public const string RESOURCE_STORY_BUY_CONFIRM = "Shop/ShopStoryBuyConfirm";

        //交換後のボーナスポイントリスト
        public const string RESOURCE_BONUS_PANEL = "Dalsanix/Story/GetItemPanel";
        #endregion

        #region データキー関連
        //シリーズ情報
        public const string KEY_SERIES_DATA = "series_data";
        public const string KEY_SERIES_LIST = "series_list";
        public const string KEY_NEW_FLAG = "new_flag";
        public const string KEY_BANNER_IMAGE_NAME = "banner_file_name";
        public const string KEY_BANNER_URL = "banner_url";
        public const string KEY_SERIES_TITLE = "series_title";
        public const string KEY_INTRODUCTION = "details";
        public const string KEY_SALE_END = "sale_end_date";
        public const string KEY_CHARA_ICON_DATA = "chara_icon_list";
        public const string KEY_DISPLAY_FLAG = "display_flag";
        public const string KEY_IMG_URL = "image_url";
        public const string KEY_IMG_OBJECT = "image_object";

        //ストーリー情報
        public const string KEY_STORY_LIST = "story_list";
        public const string KEY_STORY_DATA = "story_data";
        public const string KEY_STORY_TITLE = "story_title";
        public const string KEY_STORY_POPUP_MESSAGE = "popup_message";
        public const string KEY_EPILOGUE_SELL_FLAG = "epilogue_sell_flag";
        public const string KEY_HAS_STORY = "has_story_flag";
        public const string KEY_STORY_SHOP_ID = "m_story_shop_id";
        public const string KEY_PAY_TYPE = "pay_type";
        public const string KEY_PRICE = "price";
        public const string KEY_STORY_FILE_PATH = "story_file_path";
        public const string KEY_STORY_FILE_NAME = "story_file_name";
        public const string KEY_ITEM_NAME = "item_name";

        //ボーナス情報
        public const string KEY_BONUS_TITLE = "bonus_title";
        public const string KEY_THUMBNAIL_URL = "thumbnail_url";
        public const string KEY_BONUS_LIST = "bonus_list";

        //その他
        public const string KEY_CONTROLLER = "controller";
        public const string KEY_EXCHANGE_EXCUTE_STAUTS = "exchange_execute_status";
        public const string KEY_SERIES_ID = "m_story_shop_series_id";
        public const string KEY_IS_DALSANIX = "is_dalsanix";
        public const string KEY_STOCK_COUNT = "stock_count";
        #endregion

        #region Sprite関連
        //背景色用stringキー
        public const string SPRITE_HAS_STORY = "Bg_BuyStory";
        /// <summary>
        /// The greyed background uses the same name with a _G suffix, matching COLOR_HAS_STORY_G
        /// below.
        /// </summary>
        public const string SPRITE_NONE_STORY = "Bg_BuyStory_G";

        //ボタン色用stringキー
        public const string SPRITE_PAY_DIA = "Btm_BuyStory_D";
        public const string SPRITE_PAY_PERO = "Btm_BuyStory_P";
        public const string SPRITE_FREE = "Btm_BuyStory_F";

        //アイコン用stringキー
        public const string SPRITE_ICON_DIA = "IconMypageDia";
        public const string SPRITE_ICON_PERO = "IconMypagePt";

        /// <summary>
        /// アイコン表示で使う位置
        /// </summary>
        public static readonly Vector3 POSITION_FREE_ICON = new Vector3(-8.0f, 13.0f, 0.0f);
        /// <summary>
        /// The free icon and the paid icons sit at different fixed offsets.
        /// </summary>
        public static readonly Vector3 POSITION_PAY_ICON = new Vector3(-20.0f, 27.0f, 0.0f);
        #endregion

        #region Const値
        /// <summary>
        /// 購入方法
        /// </summary>
        public enum PayType
        {
            Free, //無料
            Dia, //コイン
            Pero, //ポイント
            None, //なし
            /// <summary>
            /// Free, Dia, Pero and None take 0 to 3 implicitly. FesEpilogue is set to 3 explicitly,
            /// so it equals None: the two compare equal, and a switch cannot have separate cases
            /// for both.
            /// </summary>
            FesEpilogue = 3, //フェスのエピローグ（epilogue_sell_flag）
        }
        #endregion

        #region 固定値
        //ボーナス確認ページのURL
        public const string BONUS_WEB_URL = "http://room.app.example/webview/shop_story.php?m_story_shop_series_id=";
        //バナー画像
        public const string BANNER_IMAGE_URL = "http://img.room.app.example/img/banner/";
        //無料ストーリーの有効ID
        public const int LIMIT_STORY_SHOP_ID = 4;
        //表示エリア個数
        public const int VIEW_AREA_COUNT = 5;
        //シリーズ選択演出の時間制限
        public const float LIMIT_LENGTH_SELECT_SERIES = 1.0f;
        //補間の割合
        public const float INTERPOLATE_RATE = 0.2f;
        //色指定(元RGB値÷255)
        public static readonly Color COLOR_HAS_STORY = new Color(0.968627453f, 0.223529413f, 0.5568628f);
        public static readonly Color COLOR_HAS_STORY_G = new Color(0.60784316f, 0.60784316f, 0.60784316f);
        #endregion

        /// <summary>
        /// 情報分割文字
        /// </summary>
        public const char SPLIT_CHAR = '『';
        /// <summary>
        /// These are indexes into the array from splitting on SPLIT_CHAR. Splitting A『B gives A at
        /// TITLE (0) and B at STORY_TITLE (1). Text without the character yields one element, so
        /// index 1 would be out of range.
        /// </summary>
        public static class SplitIndex
        {
            public const int TITLE = 0;
            public const int STORY_TITLE = 1;
        }

        /// <summary>
        /// 指定keyのdataに何か情報が入っているかチェック
        /// </summary>
        /// <param name="checkData">ターゲットとなるデータ</param>
        /// <param name="key">参照キー</param>
        /// <returns>存在しない場合 true　存在した場合 false</returns>
        public static bool isEmpty(IDictionary checkData, String key)
        {
            // The || chain short-circuits, so the indexer runs only on a non-null dictionary that
            // contains the key. A price entry of null gives true, while a price entry of 0 gives
            // false, because a boxed 0 is not null.
            if (checkData == null || false == checkData.Contains(key) || checkData[key] == null)
                return true;

            return false;
        }
    }
}
