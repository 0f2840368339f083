/*
 * Gathers the constants, enums and static tables the avatar code shares: image addresses and local
 * file names, shop category ids, sprite part indexes with pivots, animation clip ids and part
 * display order. It holds no logic, and every member is const or static, so each table is a single
 * process-wide object that any caller can read or modify. SelfAvatarPartsId maps order keys 1 to
 * 23 to lists of part names typed as non-generic IList, so elements read back as object and need a
 * cast to string. SelfBaseAvatar is keyed by strings, so an int id must first become text such as
 * "3"; every entry holds the same value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;

public static class AvatarConfig
{
    //通常アバター
    public const string AVATAR_URL = "http://avatar.example/";                 // 本番環境用URL
    public const string LOCAL_AVATAR_DIR = "Avatar";                                       //アバターイメージのローカルディレクトリ名
    public const string LOCAL_AVATAR_TMP_DIR = "Avatar_tmp";                               //アバターイメージのローカルディレクトリ名
    /// <summary>
    /// This is built by const concatenation at compile time from AVATAR_URL, a path and a fixed
    /// segment. Like every URL here it ends in a slash, so a name can be appended directly.
    /// Changing AVATAR_URL moves this, HOUSE_AVATAR_URL and SELF_ITEM_LAYER_URL together.
    /// </summary>
    public const string SELF_AVATAR_URL = AVATAR_URL + "public_api/self_image/" + "9" + "/";   // 自分通常時url
    public const string HOUSE_AVATAR_URL = AVATAR_URL + "public_api/house_image/" + "9" + "/";  // お部屋アバター

    /// <summary>
    /// The item image bases use their own host literal rather than AVATAR_URL, so they do not
    /// follow a change to AVATAR_URL.
    /// </summary>
    public const string SELF_ITEM_URL = "http://img.avatar.example/" + "data/self_items/";              
    public const string SELF_ITEM_LAYER_URL = AVATAR_URL + "public_api/self_item_layer_image/";              
    public const string HOUSE_ITEM_URL = "http://img.avatar.example/" + "data/house_items/";            

    public const string SELF_AVATAR_NORMAL = "self_normal";                                // 自分通常時
    public const string HOUSE_AVATAR_NORMAL = "house_normal";
    public const string SELF_AVATAR_TRANS = "self_trans";                                  // 自分変身時
    public const string SELF_AVATAR_MUSIC = "self_music";                                  // 自分ライブエモーション時
    public const string SELF_AVATAR_ITEM_EYE = "self_item_eye";                                //自分のアイテムの目（画像集約用）
    public const string SELF_AVATAR_ITEM__EYECLOSE = "self_item_eyeclose";                     //自分のアイテムの目まばたき（画像集約用）
    public const string SELF_AVATAR_ITEM_MOUTH = "self_item_mouth";                            //自分のアイテムの口（画像集約用）
    public const string SELF_AVATAR_ITEM_MOUTHCLOSE = "self_item_mouthclose";                  //自分のアイテムの口開け（画像集約用）

    //ファイルのパス
     public const string SELF_AVATAR_DIR_NAME = "self_item";                               //自分アイテムディレクトリ名
    public const string HOUSE_AVATAR_DIR_NAME = "house_item";                              //お部屋アイテムディレクトリ名
    /// <summary>
    /// The self and house file names are the same strings ("normal", "thumb"), so the file name
    /// alone does not tell the two apart; only SELF_AVATAR_DIR_NAME and HOUSE_AVATAR_DIR_NAME
    /// differ.
    /// </summary>
    public const string SELF_AVATAR_NORMAL_FILE_NAME = "normal";                           //自分通常画像ファイル名
    public const string SELF_AVATAR_SMALL_FILE_NAME = "small";                             //自分チャット用プロフィール画像ファイル名
    public const string SELF_AVATAR_THUMB_FILE_NAME = "thumb";                             //自分コーデショップ用プロフィール画像ファイル名
    public const string HOUSE_AVATAR_NORMAL_FILE_NAME = "normal";                          //お部屋アバター通常画像ファイル名
    public const string HOUSE_AVATAR_THUMB_FILE_NAME = "thumb";                            //お部屋アバターコーデショップ用プロフィール画像ファイル名
    /// <summary>
    /// Extensions include the leading dot, so a name and an extension join by plain concatenation:
    /// "normal" + AVATAR_DATA_TYPE gives "normal.png".
    /// </summary>
    public const string AVATAR_DATA_TYPE = ".png";                                         //アバターイメージのデータファイル
    public const string AVATAR_DATA_JPG = ".jpg";                                          //アバターイメージのデータファイル
    public const string AVATAR_DATA_SVG = ".svg";
    
    //PlayerPrefsKeys
    public const string PREFSKEYS_PARDSID_ADD_STRING = "selfAvatarPartsId_";
    
    /// <summary>
    /// Values are explicit, start at 1 and are not contiguous (11 is followed by 17, and 18 by 20).
    /// Casting an int such as 12 or 0 therefore yields an unnamed value with no error, and
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum SelfAvatarCategoryId
    {
        INITIAL = 1,                        //初期アバターカテゴリーを設定
        INITIAL_CLOTHES = 2,                //初期アバターカテゴリ（服）を設定
        INITIAL_BEAUTY = 3,                 //初期アバターカテゴリ（美容）を設定
        INITIAL_SHOES = 4,                  //初期アバターカテゴリ（靴・バッグ）を設定
        INITIAL_GOODS = 5,                  //初期アバターカテゴリ（生活雑貨）を設定
        SELL = 6,                           //販売品カテゴリーを設定
        SELL_CLOTHES = 7,                   //販売品カテゴリ（服）を設定
        SELL_BEAUTY = 8,                    //販売品カテゴリ（美容）を設定
        SELL_SHOES = 9,                     //販売品カテゴリ（靴・バッグ）を設定
        SELL_GOODS = 10,                    //販売品カテゴリ（生活雑貨）を設定
        SELL_MISSION = 11,                  //販売品カテゴリ（ミッション）を設定
        SELL_MISSION_NORMAL = 17,           //販売品カテゴリ（ミッション普通）を設定
        SELL_MISSION_SWEET = 18,            //販売品カテゴリ（ミッションスウィート）を設定
        SELL_MISSION_EVENT = 20,            //販売品カテゴリ（ミッションイベント）を設定
    }

    /// <summary>
    /// The members and values are identical to CharaSpriteParts, one per value from 0 to 18.
    /// SelfSpritePivot lists its 19 pivots in this same order, so a member's value can index its
    /// pivot.
    /// </summary>
    public enum SelfSpriteParts {
        BodyShape = 0,                             // 体

        BottomsBack = 1,            // ボトムズ裏

        Eye = 2,                    // 目
        Eye2 = 3,                   // 目2
        Eye3 = 4,                   // 目3

        Eyebrow = 5,                // 眉毛
        Eyebrow2 = 6,               // 眉毛2

        Face = 7,                   // 顔

        FaceShape = 8,              // 顔の輪郭

        HairBack = 9,               // 後ろ髪
        HairFront = 10,             // 前髪

        LeftArm = 11,               // 左腕

        LeftLeg = 12,               // 左足

        Mouth = 13,                 // 口
        Mouth2 = 14,                // 口2

        RightArm = 15,              // 右腕

        RightLeg = 16,              // 右足

        Tops = 17,                  // 上着

        TopsUnder = 18,             // 下
    }

    /// <summary>
    /// This is a separate type from SelfSpriteParts with the same members, so a value of one must
    /// be cast to be used as the other. CharaSpritePivot follows this order and differs from
    /// SelfSpritePivot at most indexes; for example, the eyes use x 0.5686 here against 0.42929
    /// there.
    /// </summary>
    public enum CharaSpriteParts {
        BodyShape = 0,                             // 体
        
        BottomsBack = 1,            // ボトムズ裏
        
        Eye = 2,                    // 目
        Eye2 = 3,                   // 目2
        Eye3 = 4,                   // 目3
        
        Eyebrow = 5,                // 眉毛
        Eyebrow2 = 6,               // 眉毛2
        
        Face = 7,                   // 顔
        
        FaceShape = 8,              // 顔の輪郭
        
        HairBack = 9,               // 後ろ髪
        HairFront = 10,             // 前髪
        
        LeftArm = 11,               // 左腕
        
        LeftLeg = 12,               // 左足
        
        Mouth = 13,                 // 口
        Mouth2 = 14,                // 口2
        
        RightArm = 15,              // 右腕
        
        RightLeg = 16,              // 右足
        
        Tops = 17,                  // 上着
        
        TopsUnder = 18,             // 下
    }
    /// <summary>
    /// The animation controller uses each member in two ways: cast to int for BoneAnimation.Play,
    /// and through ToString as a clip name on a Unity Animation. Renumbering changes the bone clip
    /// played, and renaming changes the named clip looked up.
    /// </summary>
    public enum AnimationSeries
    {
        Walk = 0,
        Idle = 1,
        CryingWalk = 2,
        Skip = 3,
        SitDown = 4,
        StandUp = 5,
        Happy = 6,
        Love = 7,
        Blink = 8,
    }

    /// <summary>
    /// Walk is 0, Idle takes 1 implicitly and SitDown is set to 4, matching the AnimationSeries
    /// members of the same names. Casting through int therefore keeps the clip:
    /// (AnimationSeries)(int)randomAnimation.SitDown is AnimationSeries.SitDown.
    /// </summary>
    public enum randomAnimation {

        Walk = 0,
        Idle,

        SitDown = 4,
    }

    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order, and are passed as ints to
    /// BoneAnimation.Play. Inserting a member shifts every later value and the clip it selects;
    /// Special and Special_LvMax are also looked up by name on the Animation component.
    /// </summary>
    public enum PetAnimationSeries
    {
        Walk = 0,
        Special,
        Walk_LvMax,
        Special_LvMax,
    }

    /// <summary>
    /// Values are implicit, 0 and 1 in declaration order.
    /// </summary>
    public enum MypageButterflyAnimationSeries
    {
        Lovepass,
        NoLovepass,
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0, such as an unset field, is not a named area.
    /// </summary>
    public enum HouseAvatarAreaId
    {
        BACK_FLOOR_SINGLE = 1,
        BACK_FLOOR_DOUBLE = 2,
        FRONT_FLOOR_SINGLE = 3,
        FRONT_FLOOR_DOUBLE = 4,
    }

    /// パーツ表示順序ID
    public static IDictionary<int, IList> SelfAvatarPartsId = new Dictionary<int, IList>()
    {
        {1, new List<string>() { "Background" }},
        {2, new List<string>() { "HatBack", "Hat" }},
        {3, new List<string>() { "HairBack", "HairMiddle", "HairFront" }},
        {4, new List<string>() { "Outer", "OuterBack", "LeftArmOuter" }},
        {5, new List<string>() { "BottomsBack", "Bottoms"}},
        {6, new List<string>() { "SetBottoms", "SetTop", "SetHead", "SetBack", "LeftArmSet" }},
        {7, new List<string>() { "TopsBack", "Tops", "LeftArmTops" }},
        {8, new List<string>() { "Inner", "NeckBack", "RightArmHand" }},
        {9, new List<string>() { "Socks" }},
        {10, new List<string>() { "Foot" }},
        {11, new List<string>() { "Boots" }},
        {12, new List<string>() { "HairAccessories" }},
        {13, new List<string>() { "Nose" }},
        {14, new List<string>() { "Ear" }},
        {15, new List<string>() { "Cheek" }},
        {16, new List<string>() { "Eye1" }},
        {17, new List<string>() { "Face" }},
        {18, new List<string>() { "Glasses" }},
        {19, new List<string>() { "RightArmHandItem" }},
        {20, new List<string>() { "Neck", "Necklace" }},
        {21, new List<string>() { "LeftArmHanditem", "LeftArmHand" }},
        {22, new List<string>() { "Eyebrow" }},
        {23, new List<string>() { "Mouth" }},
    };
    
    /// ピボット
    public static Vector2[] SelfSpritePivot = new Vector2[]{
        new Vector2(0.5f, 0.5f),                    //体
        new Vector2(0.5f, 0.888f),                  //ボトムス裏
        new Vector2(0.42929f, 0.0058f),             //目
        new Vector2(0.42929f, 0.0058f),             //目
        new Vector2(0.42929f, 0.0058f),             //目
        new Vector2(0.42929f, 0.0058f),             //眉毛
        new Vector2(0.42929f, 0.0058f),             //眉毛
        new Vector2(0.43027f, 0.0134f),             //顔
        new Vector2(0.43027f, 0.0134f),             //顔の輪郭
        new Vector2(0.48938f, 0.2179f),             //後ろ髪
        new Vector2(0.48938f, 0.2179f),             //前髪
        new Vector2(0.30818f, 0.79169f),            //左腕
        new Vector2(0.45194f, 0.73969f),            //左足
        new Vector2(0.42929f, 0.0058f),             //口
        new Vector2(0.42929f, 0.0058f),             //口
        new Vector2(0.70855f, 0.8111f),             //右腕
        new Vector2(0.52364f, 0.69209f),            //右足
        new Vector2(0.5f, 0.5f),                    //上着
        new Vector2(0.5f, 0.888f)                   //下着
    };

    /// ピボット
    public static Vector2[] CharaSpritePivot = new Vector2[]{
        new Vector2(0.5f, 0.5f),                    //体
        new Vector2(0.5f, 0.881f),                  //ボトムス裏
        new Vector2(0.5686f, 0.0058f),              //目
        new Vector2(0.5686f, 0.0058f),              //目
        new Vector2(0.5686f, 0.0058f),              //目
        new Vector2(0.5686f, 0.0058f),              //眉毛
        new Vector2(0.5686f, 0.0058f),              //眉毛
        new Vector2(0.56694f, 0.017f),              //顔
        new Vector2(0.56694f, 0.017f),              //顔の輪郭
        new Vector2(0.49934f, 0.22246f),            //後ろ髪
        new Vector2(0.49934f, 0.22246f),            //前髪
        new Vector2(0.74389f, 0.79169f),            //左腕
        new Vector2(0.50877f, 0.74035f),            //左足
        new Vector2(0.5686f, 0.0058f),              //口
        new Vector2(0.5686f, 0.0058f),              //口
        new Vector2(0.36723f, 0.73382f),            //右腕
        new Vector2(0.44142f, 0.69402f),            //右足
        new Vector2(0.5f, 0.5f),                    //上着
        new Vector2(0.5f, 0.881f)                   //下着
    };

    //他のアバターの描画に自キャラのデータで代用するパーツIDとパーツ
    public static Dictionary<string, int> SelfBaseAvatar = new Dictionary<string, int>()
    {
        { "3", 79 },
        { "13", 79 },
        { "15", 79 },
        { "16", 79 },
        { "22", 79 },
        { "23", 79 },
    };
}
