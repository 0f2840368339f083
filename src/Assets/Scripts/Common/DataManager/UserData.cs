/// <summary>
/// ユーザデータクラス
/// </summary>
public static class UserData
{
    //===================================================================
    //Getted API: update tutorial status
    //===================================================================
    //update_tutorial_statusのAPI名定数
    public const string ApiReturnUpdateTutorialStatus    = "update_tutorial_status";

    //===================================================================
    //内部参照変数
    //===================================================================
    //募集限界値=Mate数
    public static int MateCountMax;
    /// <summary>
    /// Kept apart from MateCountMax. Both are plain static ints, so they start at 0 and keep the
    /// last value assigned, shared across the whole process.
    /// </summary>
    public static int DalsanixMateCountMax;
    //各フラグ
    public static bool IsFirstTicketShort;
    /// <summary>
    /// Each of the fifteen IsFirst flags, from IsFirstTicketShort above through IsFirstAtelier, has
    /// a key constant of the same name in TutorialConfig. As static bools they all start false.
    /// </summary>
    public static bool IsFirstMissionInterior;
    public static bool IsFirstInteriorSet;
    public static bool IsFirstRouteSelect;
    public static bool IsFirstGameScoreCheck;
    public static bool IsFirstHouseLevelUp;
    public static bool IsFirstFarm;
    public static bool IsFirstFarmItem;
    public static bool IsFirstMateAssist;
    public static bool IsFirstMissionAvatar;
    public static bool IsFirstMissionAvatarReceive;
    public static bool IsFirstCloset;
    public static bool IsFirstCharaRoom;
    public static bool IsFirstAlbum;
    public static bool IsFirstAtelier;

    //各ボタンの有効/無効フラグ
    public static bool IsBtnReceiveBoxEnable;
    /// <summary>
    /// The button flags also have TutorialConfig key constants, but the names differ slightly:
    /// IsShopAllEnable pairs with IsBtnShopAllEnable, and the MenuBar fields are spelled Menubar
    /// there. Every flag starts false until it is assigned.
    /// </summary>
    public static bool IsBtnLivingEnable;
    public static bool IsBtnClosetEnable;
    public static bool IsBtnGachaEnable;
    public static bool IsBtnMateApplyEnable;
    public static bool IsBtnFarmEnable;
    public static bool IsBtnCharaRoomEnable;
    public static bool IsBtnShopInteriorEnable;
    public static bool IsShopAllEnable;
    public static bool IsBtnMapMenuBarEnable;
    public static bool IsBtnItemMenuBarEnable;
    public static bool IsBtnShopMenuBarEnable;
    public static bool IsBtnMateMenuBarEnable;
    public static bool IsBtnAlbumEnable;
        
    //===================================================================
    //外部参照変数
    //===================================================================
    public static int HuntId = 0;
    //フェス第1形態
    public static int DalsanixId = 0;
    
    //キャラクター衣装(キー名)
    public static string CharaClothesKs = "kiyo001";
    /// <summary>
    /// Each character's costume field starts with a fixed default key name. The fields are mutable
    /// statics, so any code can replace a key by assigning a new one.
    /// </summary>
    public static string CharaClothesKb = "bunta001";
    public static string CharaClothesKc = "chi001";
    public static string CharaClothesSy = "you001";
    public static string CharaClothesAd = "asahi001";
    public static string CharaClothesHk = "kazu001";
    public static string CharaClothesSt = "suna001";
    public static string CharaClothesKm = "mao001";
}
