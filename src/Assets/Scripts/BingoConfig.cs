/*
 * Holds the fixed values of the 3×3 bingo feature: API names, Resources prefab paths, child object
 * names, request and reply dictionary keys, sprite names, display texts and layout positions. The
 * panel-offset properties derive neighbor steps from BingoLength, so the grid width is set in one
 * place.
 */
using UnityEngine;
using System;

/// <summary>
/// ビンゴの設定を記述するクラス
/// </summary>
public static class BingoConfig {
    /// <summary>
    /// Mission attribute
    /// </summary>
    public enum MissionType
    {
        /// <summary>
        /// None is 0, which is also the default value of the enum.
        /// </summary>
        None = 0,
        // クロ―ゼット購入パネル
        Closet = 1,
        // ダイヤガチャパネル
        DiaGacha = 2,
        // パーティーパネル
        Party = 3,
        // アバター購入パネル
        AvatarPurchase = 4,
        // 課金後読み込みパネル
        AfterReading = 5,
        // ペット受け取り
        Pet = 6
    }
    /// <summary>
    /// APIの名前
    /// </summary>
    public const string ApiBingoStatus = "beginner_bingo_api";
    public const string ApiBingoPrivilegReceive = "beginner_bingo_receive_api";
    public const string UrlBingoBonus = "http://room.game.example/webview/bingo.php?bingo_id=";
    /// <summary>
    /// リソースのパス
    /// </summary>
    public const string PathBingoButton = "Prefab/Bingo/BingoButton";
    /// <summary>
    /// Paths are relative to a Resources folder, in the same form as the Prefab/... paths passed to
    /// Resources.Load in the window controllers.
    /// </summary>
    public const string PathBingoPopUpPanel = "Prefab/Bingo/BingoPopUpPanel";
    public const string PathBingoController = "Prefab/Bingo/BingoController";
    public const string PathPopUpWindow = "Prefab/PopUpWindowDNGUI";
    public const string PathReceivePopUpPanel = "Prefab/Bingo/BingoReceivePanel";
    /// <summary>
    /// 配列の添え字の名前
    /// </summary>
    public const string NameStockPrivilege = "StockNum";
    public const string NameStockPrivilegeBackground = "StockBackground";
    public const string NameTimeLimit = "TimeLimit";
    public const string NameLabelTimeLimit = "LabelTimeLimit";
    public const string NameBingoScore = "BingoScore";
    public const string NameLabelScore = "Score";
    public const string NameLineList = "LineList";
    public const string NamePanelList = "PanelList";
    public const string NameReceiveButton = "ReceiveButton";
    public const string NamePrivilegeButton = "PrivilegeButton";
    // その他
    public const string NameBackground = "Background";
    public const string NameMissionScore = "MissionScore";
    public const string NameDenominator = "Denominator";
    public const string NameMainText = "MainText";
    public const string NameThumbnail = "Thumbnail";
    public const string NameBingoPanel = "BingoPanel";
    public const string NameTitle = "Title";
    /// <summary>
    /// Unity appends (Clone) to the name of an instantiated prefab, so this names a copy of the
    /// BingoController prefab rather than the prefab itself.
    /// </summary>
    public const string NameBingoController = "BingoController(Clone)";
    public const string NameBingoPanelInfo = "PanelInfo";
    public const string NameSprite = "Sprite";
    /// <summary>
    /// APIを叩く際送信ファイルのキー
    /// </summary>
    public const string SendKeyPanelType = "panel_type";
    /// <summary>
    /// These keys are written into the dictionary sent with an API request, as opposed to the Key
    /// constants below, which are read from replies.
    /// </summary>
    public const string SendKeyCondition = "condition";
    public const string SendKeyReadPanelNumber = "read_panel_number";
    /// <summary>
    /// 受信電文解析時に使用するDictionaryのキー
    /// </summary>
    public const string KeyEndDate = "end_date";
    /// <summary>
    /// Each value must match the reply's field name exactly.
    /// </summary>
    public const string KeyBingoLineNum = "bingo_line_num";
    public const string KeyReceiveFlag = "receive_flag";
    public const string KeyBingoPanelList = "bingo_panel_list";
    public const string KeyBingoPanelNumber = "bingo_panel_number";
    public const string KeyBingoPaneltype = "bingo_panel_type";
    public const string KeyClearFlag = "clear_flag";
    public const string KeyIsFirstTap = "is_first_tap";
    public const string KeyStoryId = "story_id";
    public const string KeyIsFreePanel = "is_free_panel";
    public const string KeyPanelInfoImg = "panel_file_url";
    public const string KeyInfoImgName = "panel_file_name";
    public const string KeyThumbnailImg = "thumbnail_img";
    public const string KeyItemName = "item_name";
    public const string KeyIsSuccess = "is_success";
    public const string KeyStoryFileURL = "story_file_url";
    public const string KeyStoryFileName = "story_file_name";
    public const string KeyBingoId = "bingo_id";
    public const string KeyIsFirstBingo = "is_first_bingo";
    public const string KeyBingoReceiveStock = "bingo_receive_stock";
    public const string KeyBingoStoryFileURL = "bingo_story_file_url";
    public const string KeyBingoStoryFileName = "bingo_story_file_name";
    public const string KeyIsBingoMissionTerm = "bingo_clear_check_flag";
    // BingoController用
    public const string KeyPanelNumber = "panel_number";
    public const string KeyPetType = "pet_type";
    public const string KeyIsBingo = "is_bingo";
    public const string KeyBingoEndDate = "bingo_end_date";
    /// <summary>
    /// Spriteで使用する定数
    /// </summary>
    public const string SpriteActiveButton = "Btn_Bingbonus_receive";
    /// <summary>
    /// The active and inactive receive-button sprites differ only by a trailing G in the sprite
    /// name.
    /// </summary>
    public const string SpriteInactiveButton = "Btn_Bingbonus_receiveG";
    public const string SpriteClearPanel = "Icon_BingoGet";
    public const string SpriteBingoPanel = "Deco_Bingo";
    public const string SpriteFreePanel = "Base_Bingo02";
    public const string SpriteCatMissionPanel = "Deco_Bingo_cat";
    public const string SpriteDogMissionPanel = "Deco_Bingo_dog";
    public const string SpriteRabbitMissionPanel = "Deco_Bingo_rabbit";
    /// <summary>
    /// story_file_nameで使用する定数
    /// </summary>
    public const string PngBiginnerBingo = "bingo_promotion.png";
    /// <summary>
    /// 3匹目のペットのパネル3-1
    /// </summary>
    public const int petMissionPanel4 = 4;
    /// <summary>
    /// 4匹目のペットのパネル3-2
    /// </summary>
    public const int petMissionPanel7 = 7;
    /// <summary>
    /// テキスト
    /// </summary>
    public const string TextLimitEnd = "期限切れ";
    /// <summary>
    /// A bracketed six-digit hex value at the start of these texts is label color markup, not
    /// visible text; TextColorBrown is such a tag on its own.
    /// </summary>
    public const string TextReceive = "[5c4a54]を、GETしたよ♪";
    public const string TextReceiveFinal = "[5c4a54]をGETしたよ♪\n受け取りBOXを確認しますか？";
    public const string TextColorBrown = "[a9774e]";
    public const string TextBingoPrivilegeTitle = "ビンゴ達成報酬";
    public const string TextMissionPrivilegeTitle = "ミッション達成報酬";
    /// <summary>
    /// 外部から呼ぶPop Up使用時のテキスト定義
    /// </summary>
    public const string TextOutTermBiginnerBingo = "[5c4a54]期間外の為、\n表示できません。";
    public const string TextOutTermBingoForPanel = "[5c4a54]ビンゴ期間が終了しました。";
    /// <summary>
    /// Values are set explicitly, 0 to 3, so reordering the members does not change their numbers.
    /// </summary>
    public enum Direction{
        /// <summary>
        /// 横方向ビンゴ
        /// </summary>
        Beside = 0,
        /// <summary>
        /// 縦方向ビンゴ
        /// </summary>
        Longitudinal = 1,
        /// <summary>
        /// 右下斜め方向ビンゴ
        /// </summary>
        RightLower = 2,
        /// <summary>
        /// 左下斜め方向ビンゴ
        /// </summary>
        LeftLower = 3,
    }
    public const int FirstStoryNumber = -1;
    /// <summary>
    /// 3×3ビンゴなので3です。
    /// </summary>
    public const int BingoLength = 3;
    /// <summary>
    /// Vector3 is a struct and cannot be const, so these are static readonly fields, set once when
    /// the class is first used.
    /// </summary>
    public static readonly Vector3 BingoPopUpPosition = new Vector3(-15, 0, -200);
    public static readonly Vector3 BingoButtonPosition = new Vector3(165, 165, -50);
    public static readonly Vector3 BingoInfoSpritePosition = new Vector3(-5, 55, -5);
    public static readonly Vector3 OutTermPopUpPosition = new Vector3(0, 0, -250);
    /// <summary>
    /// The TimeSpan arguments are hours, minutes and seconds, so the interval is one second.
    /// </summary>
    public static readonly TimeSpan BingoUpdateInterval = new TimeSpan(0, 0, 1);
    /// <summary>
    /// With panels counted row by row on the BingoLength-wide grid, adding 3 moves one panel down,
    /// 4 moves down and right, 2 moves down and left, and RightPanel's 1 moves right; a right-lower
    /// diagonal from 0 visits 0, 4, 8 and a left-lower one from 2 visits 2, 4, 6.
    /// </summary>
    public static int LowerPanel{
        get{
            return BingoLength;
        }
    }
    public static int LowerRightPanel{
        get{
            return BingoLength + 1;
        }
    }
    public static int LowerLeftPanel{
        get{
            return BingoLength - 1;
        }
    }
    /// <summary>
    /// Unlike the three properties above, this step does not depend on BingoLength.
    /// </summary>
    public const int RightPanel = 1;

    /// <summary>
    /// 汎用的に使われる定数
    /// </summary>
    public const string StoryExtension = ".dat";
    public const string ImgExtension = ".png";
}
