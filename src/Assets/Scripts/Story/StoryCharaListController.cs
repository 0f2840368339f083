/*
 * Runs a character carousel for choosing a story route. Start hides the list and requests the
 * route list. RouteListApiResult then builds slot positions, picks the front character and places
 * every character. Update turns horizontal drags into FlickMove rotations, and each rotation
 * rebuilds the front character's name, info panel and story-type buttons. The detail view resolves
 * the route for the chosen story type. Selecting sends that route, plays a decision voice and then
 * shows a popup or fades to My Page. flont_num, charaPos and storySelectTypeData (charaID to
 * StorySelectType value) are shared by nearly every method, and the voice and sprite tables are
 * indexed [charaID, story type].
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Story.Common;

using Collection.Common;

/// <summary>
/// StoryCharaListプレハブにアタッチ
/// </summary>
public class StoryCharaListController : MonoBehaviour {
    /// <summary>
    /// LIST is the carousel and DETAIL is the per-character panel built by CharaDetail. Update only
    /// reads flicks in LIST, and SwitchCharaListStatus only records GROUP_DETAIL without any other
    /// step.
    /// </summary>
    private enum StoryCharaListWindowStatus{LIST,DETAIL,GROUP_DETAIL};
    // フリックするかどうかの判定幅
    const   int     FLICK_WIDTH = 30;
    // キャラクター数
    const   int     ROUTE_COUNT = 8;
    // キャラクター数
    const   int     ROUTE_MIN = 2;
    // キャラクター数
    const   int     ROUTE_MAX = 5;
    // キャラクターがいないところの座標左
    const   float   CHARA_MINPOS_X = -100.0f;
    // キャラクターがいないところの座標右
    const   float   CHARA_MAXPOS_X = 330.0f;
    // 上の方の座標
    const   float   CHARA_MINPOS_Y = -60.0f;
    // 下の方の座標
    const   float   CHARA_MAXPOS_Y = -50.0f;
    /// <summary>
    /// The cursors are found by these names in Awake and moved every frame in Update, so both
    /// objects must exist in the scene.
    /// </summary>
    const   string  NAME_CURSOR_LEFT = "CursorLeft";
    const   string  NAME_CURSOR_RIGHT = "CursorRight";
    /// <summary>
    /// _storyCharaList is found by this name. Its children named Chara plus a two-digit charaID
    /// (charaID 3 gives Chara03) are the carousel images.
    /// </summary>
    const   string NAME_STORY_CHARA_LIST = "StoryCharaList";
    /// <summary>
    /// Parent for the detail prefab, the play-button container and the update popup. Awake also
    /// finds the back button under it at PageTitlePanel/BtnBack.
    /// </summary>
    const   string NAME_ANCHOR = "Anchor";
    /// <summary>
    /// Scene object used as the target of the character-select button's UIButtonMessage in
    /// CharaDetail.
    /// </summary>
    const   string NAME_STORY_CHARA_LIST_CONTROLLER = "StoryCharaListController";
    /// <summary>
    /// These three are child names inside the StoryCharaDetail_ prefab, and each carries a
    /// MoveObjectHandler that CharaDetail animates.
    /// </summary>
    const   string NAME_WORD_IMAGE = "WordImage";
    const   string CHARA_NAME_IMAGE = "CharaNameImage";
    const   string CHARA_DATA_IMAGE = "CharaDataImage";
    const   string NAME_CHARA_SELECT_BUTTON = "CharaSelectButton";
    /// <summary>
    /// Child of the CharaDetail_ prefab. It is hidden whenever VOICE_FILE_NAME has an empty entry
    /// for the front character and its story type.
    /// </summary>
    const   string NAME_VOICE_BUTTON = "VoiceButton";
    // 各キャラの情報パス
    const   string PATH_DETAIL_CHARA = "StoryCharaSelect/StoryCharaDetail_";
    /// <summary>
    /// Width of the front-slot image. Row 0 of every scale table in MoveConstruction uses it, and
    /// FlickMove divides by charaImgScale[0].x, which is this value, to get the scaling ratios for
    /// sequel images.
    /// </summary>
    const   float CHARA_IMG_W = 460.0f;
    const   float CHARA_IMG_H = 720.0f;
    /// <summary>
    /// Key in the parameter dictionary each RecallButton carries. Its value is the button index,
    /// which OnStorySelectButton reads back as the new StorySelectType.
    /// </summary>
    const   string KEY_STORY_TYPE = "story_type";
    /// <summary>
    /// Children of the play-button container: the synopsis button calls OnSynopsisButton and the
    /// digest button calls OnDigestButton.
    /// </summary>
    const   string NAME_SYNOPSIS_BUTTON = "SynopsisButton";
    const   string NAME_DIGEST_BUTTON = "DigestButton";
    const   string NAME_BUTTON_CONTAINER = "StoryPlayButtonContainer";
    /// <summary>
    /// On/off sprite pairs used by SwitchSelectButton; the _G names go on the button that is not
    /// selected.
    /// </summary>
    const   string SPRITE_ON_MAIN_BUTTON = "Btn_mainSt";
    const   string SPRITE_OFF_MAIN_BUTTON = "Btn_mainSt_G";
    const   string SPRITE_ON_SEQUEL1ST_BUTTON = "Btn_sequSt";
    const   string SPRITE_OFF_SEQUEL1ST_BUTTON = "Btn_sequSt_G";
    /// <summary>
    /// Values double as column indexes into the voice and sprite tables and as indexes of the
    /// story-type buttons. ConvertStorySelectTypeTOStageId maps Main to stage 1 and Sequel_1st to
    /// stage 2.
    /// </summary>
    public enum StorySelectType{ Main=0, Sequel_1st, MaxMode };
    // 編集用の変数
    private     bool                isFirstRouteSelect          = false;
    /// <summary>
    /// Set from outside. When true, RouteListApiResult opens the character-list popup once and
    /// clears the flag.
    /// </summary>
    public      bool                IsFirstRouteSelect
    {
        get{ return isFirstRouteSelect; }
        set{ isFirstRouteSelect = value; }
    }

    private     bool                isFirstRouteDecision        = false;    // 初回ルート決定かどうか
    /// <summary>
    /// When true, LoadLevelToMypage shows the route decision popup instead of leaving the scene,
    /// and clears the flag.
    /// </summary>
    public      bool                IsFirstRouteDecision        // 初回ルート決定かどうか
    {
        get{ return isFirstRouteDecision; }
        set{ isFirstRouteDecision = value; }
    }

    private int activeMrouteId = 0;
    /// <summary>
    /// Route the player currently has active, written from outside. RootSelectButton compares it
    /// with _routeID to choose between sending the selection directly and showing a reset popup.
    /// </summary>
    public int ActiveMRouteId {
        set { activeMrouteId = value; }
    }

    /// <summary>
    /// Starts as LIST. SwitchCharaListStatus is the only method that writes it.
    /// </summary>
    StoryCharaListWindowStatus  storyCharaListWindowStatus          = StoryCharaListWindowStatus.LIST;
                                                                                    // ウィンドウの状態を表わす
    GameObject                  objStoryCharaListController                         //StoryController SendMessage用 
                                                                    = null;
    /// <summary>
    /// The single update-data popup. OpenUpdateDataPopUp creates it once and reuses it, and
    /// FlickCheck closes it whenever a touch on the list ends.
    /// </summary>
    GameObject                  PopUpWindowClone                    = null;    
    /// <summary>
    /// Records whether the back button was enabled before OnClickCharaDitailButton forced it on.
    /// OnClickBackButton disables and dims the button again on return when this is false.
    /// </summary>
    private     bool            backButtonStatus                    = false;    
    /// <summary>
    /// Pointer position at mouse-down; together with outputPosition it gives the horizontal drag
    /// distance.
    /// </summary>
    private     Vector2         inputPosition                                   // タッチ座標保持
                                                                    = new Vector2();
    private     Vector2         outputPosition                                  // タッチ座標保持
                                                                    = new Vector2();
    /// <summary>
    /// Set on mouse-down and cleared only when a flick fires, so a drag shorter than the threshold
    /// leaves it set.
    /// </summary>
    private     bool            inputflag                           = false;
    GameObject      _objCursorLeft                                  = null;
    GameObject      _objCursorRight                                 = null;
    /// <summary>
    /// Indexed by position in routeCharacterList, not by slot; charaPos maps the same index to the
    /// slot that image occupies.
    /// </summary>
    MoveObjectHandler[]         moveHandler                         = null;
    /// <summary>
    /// Slot layout built by MoveConstruction and indexed by slot: 0 is the front and the others fan
    /// out behind it.
    /// </summary>
    Vector3[]       movePosition;
    float[]         moveAlpha;
    CharaPosition   charaPos;
    GameObject      _storyCharaList                                 = null;     //Chara配置用空gameObjectを格納する
    /// <summary>
    /// Detail prefab instance shown in the DETAIL state; it is destroyed when SwitchCharaListStatus
    /// returns to LIST.
    /// </summary>
    GameObject      StoryCharaDetailClone                           = null;
    /// <summary>
    /// Order comes from GetRouteList. An index into this list is what flont_num, moveHandler and
    /// charaPos all use.
    /// </summary>
    List<StoryCommonConfig.RouteInfo> routeCharacterList         // ルートを表すRouteInfoのリスト
                                                                    = null;
    /// <summary>
    /// Keyed first by charaID as a string, then by stage id as a string ("1" for Main, "2" for
    /// Sequel_1st). A character missing here gets no story-type buttons.
    /// </summary>
    Dictionary<string ,Dictionary<string ,StoryCommonConfig.RouteInfo>>           stageCharaList   //ステージとキャラクター情報
                                                                    = null;
    /// <summary>
    /// When non-null after the route select call, RouteSelectApiResultCore shows the bonus popup
    /// instead of calling LoadLevelToMypage.
    /// </summary>
    public      IDictionary     charaSelectBonusData        = null;

    /// <summary>
    /// Voices play through this as ExclusiveSE, and RouteSelectApiResultCore polls it to wait for
    /// the decision voice to finish.
    /// </summary>
    SoundPlayer _voicePlayer                                        = null;
    /// <summary>
    /// Width and height per slot, filled by MoveConstruction and applied as localScale to the
    /// carousel images.
    /// </summary>
    Vector2[]   charaImgScale;

    // ボイス名[キャラ][キャラ解放後,1章解放後]
    string[,] VOICE_FILE_NAME = new string[,]{ 
                                        { "none", "none" }, // キャラクター無し
                                        { "v_ks_112.mp3", "v_kssq_3001.mp3" }, // 祓川　明美
                                        { "v_kb_110.mp3", "" }, // 濡衣
                                        { "v_kc_108.mp3", "v_kcsq_3001.mp3" }, // 藤隈　宮子
                                        { "v_sy_126.mp3", "v_sysq_3001.mp3" }, // 綱島　凪
                                        { "v_ad_126.mp3", "v_adsq_3001.mp3" }, // 神流　絢乃
                                        { "v_hk_116.mp3", "v_hksq_3001.mp3" }, // 宝陵院　花子
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty }, // 東雲　結
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                                            };
    // ルート決定ボイス(第一ルート決定ボイス) 仮データ
    string[,] VOICE_FILE_NAME_ROUTE_DECISION = new string[,]{ 
                                        { "none", "none" }, // キャラクター無し
                                        { "v_ks_113.mp3", "v_kssq_3002.mp3" }, // 祓川　明美
                                        { "v_kb_111.mp3", "" }, // 濡衣
                                        { "v_kc_109.mp3", "v_kcsq_3002.mp3" }, // 藤隈　宮子
                                        { "v_sy_127.mp3", "v_sysq_3002.mp3" }, // 綱島　凪
                                        { "v_ad_127.mp3", "v_adsq_3002.mp3" }, // 神流　絢乃
                                        { "v_hk_117.mp3", "v_hksq_3002.mp3" }, // 宝陵院　花子
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty }, // 東雲　結
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                        { string.Empty, string.Empty },
                                                                            };
    //文字の位置と絵の位置
    Vector3 WordImagePosBefore                                      = new Vector3( -150.0f , -20.0f , -10f );
    /// <summary>
    /// The word image in CharaDetail slides 30 units to the right, from x -150 to -120, while
    /// fading in.
    /// </summary>
    Vector3 WordImagePosAfter                                       = new Vector3( -120.0f , -20.0f , -10f );
    /// <summary>
    /// Before and after positions are equal, so the name image only fades in.
    /// </summary>
    Vector3 charaNameImagePosBefore                                 = new Vector3( -180.0f , 80.0f , -10f );
    Vector3 charaNameImagePosAfter                                  = new Vector3( -180.0f , 80.0f , -10f );
    Vector3 charaDataImagePos                                       = new Vector3( -200.0f , -150.0f , -5f );

    /// <summary>
    /// Name and info prefab instances for the front character. NameAndDetailButonSet rebuilds them,
    /// and they are destroyed before each flick and on return to LIST.
    /// </summary>
    GameObject CharaNameImgClone                                    = null;
    GameObject CharaInfoClone                                       = null;
    GameObject CharaDetailButtonClone                               = null;
    /// <summary>
    /// Index in routeCharacterList of the character at slot 0. NameAndDetailButonSet sets it, and
    /// nearly every handler reads it.
    /// </summary>
    int flont_num                                                   = 0;
    /// <summary>
    /// Number of routes in the last route list result; it sizes every slot array.
    /// </summary>
    int routeCount                                                  = 0;
    /// <summary>
    /// Sent by ExecuteRouteSelectApi as m_route_id. CharaDetail overwrites it with the route
    /// resolved for the chosen story type.
    /// </summary>
    int _routeID                                                    = 2;

    /// <summary>
    /// Gates flick handling in Update, so touches made before the route list arrives are ignored.
    /// </summary>
    bool DataTranceiveFinish                                        = false;    // 通信終了したかどうかを取る
    Story.StoryCharaListDataAccess     storyCharaListDataAccess      = null;     // データ通信用スクリプトのインスタンス
    Story.StoryRouteSelectDataAccess   storyRouteSelectDataAccess    = null;
    Story.StoryCharaListPopupManager        storyCharaListPopupManager           = null;

    GameObject          objAnchor                                   = null;
    GameObject          objBackButton                               = null;
    GameObject          objCharaSelectButton                        = null;
    UIButton            uibuttonBackButton                          = null;
    UIButton            uibuttonCharaSelectButton                   = null;
    /// <summary>
    /// Story-type button group on the list. It is created once and then shown or hidden for each
    /// front character.
    /// </summary>
    GameObject          storySelectButton                           = null;
    /// <summary>
    /// Synopsis/digest button container in the detail view, created on the first CharaDetail call.
    /// </summary>
    GameObject          storyPlayButton                             = null;

    /// <summary>
    /// Prefab paths passed to Resources.Load for the story-type button group and the play-button
    /// container.
    /// </summary>
    string RESOURCE_STORY_SELECT                                  = "StoryCharaSelect/StorySelect";
    string RESOURCE_STORY_PLAY_BTN_CONTAINER                      = "StoryCharaSelect/StoryPlayButtonContainer";

    // 情報表記画像[キャラ][キャラ解放後,1章解放後]
    string[ , ] SPRITE_CHARA_WORD                                 = new string[,]{ 
                                                                            { "none", "none" }, // キャラクター無し
                                                                            { "DecoCharaText_1", "DecoCharaTextKs2_sequ" }, // 祓川　明美
                                                                            { "DecoCharaText_2", "DecoCharaTextKb2_sequ" }, // 濡衣
                                                                            { "DecoCharaText_3", "DecoCharaTextKc2_sequ" }, // 藤隈　宮子
                                                                            { "DecoCharaText_4", "DecoCharaTextSy2_sequ" }, // 綱島　凪
                                                                            { "DecoCharaText_5", "DecoCharaTextAd2_sequ" }, // 神流　絢乃
                                                                            { "DecoCharaText_6", "DecoCharaTextHk2_sequ" }, // 宝陵院　花子

                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "DecoCharaText_11", "DecoCharaTextSt2_sequ" }, // 結
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "DecoCharaText_14", "DecoCharaTextKm2_sequ" }, // 五十鈴 小鞠と宮子じゃない
                                                                                                        };

    // 画像名[キャラ][キャラ解放後,1章解放後]
    string[,] SPRITE_CHARA_ILLUST                                 = new string[,]{ 
                                                                            { "none", "none" }, // キャラクター無し
                                                                            { "Chara_1" , "Ks_sequ" }, // 祓川　明美
                                                                            { "Chara_2" , "Kb_sequ" }, // 濡衣
                                                                            { "Chara_3" , "Kc_sequ" }, // 藤隈　宮子
                                                                            { "Chara_4" , "Sy_sequ" }, // 綱島　凪
                                                                            { "Chara_5" , "Ad_sequ" }, // 神流　絢乃
                                                                            { "Chara_6" , "Hk_sequ" }, // 宝陵院　花子

                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "Chara_11" , "St_sequ" }, // 結
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "Chara_14" , "Km_sequ" } // 五十鈴 小鞠と宮子じゃない
                                                                                        };

    // 画像名[キャラ][キャラ解放後,1章解放後]
    readonly string[,] SPRITE_CHARA_DEITAL_ILLUST                           = new string[,]{ 
                                                                            { "none", "none" }, // キャラクター無し
                                                                            { "BgCharaDetail_1" , "BgChara_sequKs" }, // 祓川　明美
                                                                            { "BgCharaDetail_2" , "BgChara_sequKb" }, // 濡衣
                                                                            { "BgCharaDetail_3" , "BgChara_sequKc" }, // 藤隈　宮子
                                                                            { "BgCharaDetail_4" , "BgChara_sequSy" }, // 綱島　凪
                                                                            { "BgCharaDetail_5" , "BgChara_sequAd" }, // 神流　絢乃
                                                                            { "BgCharaDetail_6" , "BgChara_sequHk" }, // 宝陵院　花子

                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "BgCharaDetail_11" , "BgChara_sequSt" }, // 結
                                                                            { string.Empty, string.Empty },
                                                                            { string.Empty, string.Empty },
                                                                            { "BgCharaDetail_14" , "BgChara_sequKm" } // 五十鈴 小鞠と宮子じゃない
                                                                                                        };

    /// <summary>
    /// Centre point for the play buttons. When both buttons show, CharaDetail shifts the container
    /// left by half the grid spread.
    /// </summary>
    readonly Vector3 POSITION_STORY_PLAY_BUTTON_CENTER                             = new Vector3( 175.0f , -90.0f , 0.0f );

    /// <summary>
    /// The story-type buttons slide from x -750 to -280 at y 50 whenever the front character offers
    /// a sequel.
    /// </summary>
    readonly Vector3 MOVE_TAGET_POSITION_STORY_SELECT                              = new Vector3( -280.0f , 50.0f , 0.0f );
    readonly Vector3 MOVE_START_POSITION_STORY_SELECT                              = new Vector3( -750.0f , 50.0f , 0.0f );

    /// <summary>
    /// Selected StorySelectType per charaID, kept across flicks for the life of the scene.
    /// NameAndDetailButonSet adds Main for a character seen for the first time and resets the entry
    /// to Main when no sequel is offered.
    /// </summary>
    Dictionary<int,int> storySelectTypeData                                       = new Dictionary<int,int>();

    /// <summary>
    /// Resolves scene objects and components before Start runs. The popup manager is given a
    /// reference to this controller, and every lookup assumes the named objects exist.
    /// </summary>
    void Awake () {
        objAnchor                   = GameObject.Find( NAME_ANCHOR );
        objBackButton                   = objAnchor.transform.FindChild( "PageTitlePanel/BtnBack" ).gameObject;
        uibuttonBackButton              = objBackButton.GetComponent< UIButton >();

        storyCharaListPopupManager = GetComponent<Story.StoryCharaListPopupManager>();
        storyCharaListPopupManager.StoryCharaListController
                                = GetComponent<StoryCharaListController>();
        objStoryCharaListController     = GameObject.Find( NAME_STORY_CHARA_LIST_CONTROLLER ).gameObject;
        _objCursorLeft                  = GameObject.Find( NAME_CURSOR_LEFT ) as GameObject;
        _objCursorRight                 = GameObject.Find( NAME_CURSOR_RIGHT ) as GameObject;
        _storyCharaList                 = GameObject.Find( NAME_STORY_CHARA_LIST );

        _voicePlayer                    = SoundPlayer.GetInstance();
    }

    // Use this for initialization
    void Start () {
        // The list stays hidden until InitializeCharaList has placed every image. When the scene
        // reopens straight into the detail view, it stays hidden until the view returns to LIST.
        _storyCharaList.SetActive( false );// デザイン上下げとかないと通信前にgameObjectが表示される
        ExecuteRouteListApi();
    }

    /// <summary>
    /// Builds the slot tables from routeCount. Slot 0 is fixed at (165, -130) with full opacity.
    /// Slots 1 to routeCount-1 spread along ratio = (i-1)/(routeCount-2), with hand-tuned offsets
    /// per case. For 6 routes, slot 3 has ratio 0.5, giving x = 430*0.5 - 100 - 65 = 50 and y =
    /// 10*0.5 - 60 + 110 = 55. Counts other than 7 and 8 use the case-6 offsets and scale table.
    /// </summary>
    void MoveConstruction(){    // コンストラクタ
        movePosition                = new Vector3[ routeCount ];
        moveAlpha                   = new float[ routeCount ];

        charaImgScale = new Vector2[ routeCount ];

        // (330 - (-100)) * 0.5 - 50 = 165.
        movePosition[ 0 ]           = new Vector3( ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) * 0.5f ) - 50f, -130, 0 );
        moveAlpha[ 0 ]              = 1.0f;

        for( int i = 1 ; i < routeCount ; ++i ){
            // Ratio runs from 0 at slot 1 to 1 at the last slot.
            float ratio             = ( i - 1 ) / ( float )( routeCount - 2);
            float x                 = 0.0f;
            float y                 = 0.0f;

            switch(routeCount)
            {
                case 6:
                default:
                    if(i==1)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X + 40.0f ;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y - 30.0f; 
                    }
                    else if(i==2)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X - 20 ;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 65.0f; 
                    }
                    else if(i==3)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X - 65.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==4)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X + 40.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==5)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X + 10.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y - 30.0f; 
                    }
                    break;

                case 7:
                    if(i==1)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +70.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y - 40.0f; 
                    }
                    else if(i==2)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +10.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 65.0f; 
                    }
                    else if(i==3)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X   ) ) * ratio + CHARA_MINPOS_X - 35.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==4)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X + 95.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==5)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +50.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 65.0f; 
                    }
                    else if(i==6)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X - 10.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y - 40.0f; 
                    }
                    break;

                case 8:
                    if(i==1)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +120.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y - 40.0f; 
                    }
                    else if(i==2)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +  10.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 45.0f; 
                    }
                    else if(i==3)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X -55.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==4)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X -90.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 130.0f; 
                    }
                    else if(i==5)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +  95.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y + 110.0f; 
                    }
                    else if(i==6)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X +  60.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y +  45.0f;
                    }else if(i==7)
                    {
                        x = ( ( CHARA_MAXPOS_X - CHARA_MINPOS_X ) ) * ratio + CHARA_MINPOS_X -  40.0f;
                        y = ( ( CHARA_MAXPOS_Y - CHARA_MINPOS_Y ) ) * ratio + CHARA_MINPOS_Y -  40.0f; 
                    }
                    break;

            }
            // Depth is 11 for the slot at ratio 0.5 and falls to 6 at both ends of the fan.
            float z                 = 11f - System.Math.Abs( ratio - 0.5f ) * 10 ;
            movePosition[ i ]       = new Vector3( x, y , z );
            // Alpha is 0.4 + 0.4*|ratio - 0.3|. That gives 0.52 for the first side slot, 0.68 for
            // the last, and a minimum of 0.4 at ratio 0.3.
            moveAlpha[ i ]          = System.Math.Abs( ratio - 0.3f ) * 2 * 0.2f + 0.4f;
        }

        // Row i holds the width and height for slot i; rows at or beyond routeCount are not read.
        float[,] imgSize;
        switch(routeCount)
        {
            case 6:
            default:
                // imgSize[ 0 ]指定は、StoryCharaListプレハブの中でsetScreen()が呼ばれているため
                imgSize = new float[ , ]{
                                    { CHARA_IMG_W, 719.9998f } ,   // 中央のキャラ画像
                                    { 260f, 406.95642f } ,   // 第2
                                    { 210f, 328.6956f } ,   // 第3
                                    { 190f, 297.39124f } ,   // 第4
                                    { 190f, 297.39124f } ,   // 第5
                                    { 260f, 406.95642f } ,   // 第6
                };
                break;
            case 7:
                // imgSize[ 0 ]指定は、StoryCharaListプレハブの中でsetScreen()が呼ばれているため
                imgSize = new float[ , ]{
                                    { CHARA_IMG_W, 719.9998f } ,    // 中央のキャラ画像
                                    { 260f, 406.95642f } ,   // 第2
                                    { 210f, 328.6956f } ,   // 第3
                                    { 190f, 297.39124f } ,   // 第4
                                    { 190f, 297.39124f } ,   // 第5
                                    { 210f, 328.6956f } ,   // 第6
                                    { 260f, 406.95642f }    // 第7
                };
                break;
            case 8:
                // imgSize[ 0 ]指定は、StoryCharaListプレハブの中でsetScreen()が呼ばれているため
                imgSize = new float[ , ]{
                                    { CHARA_IMG_W, 719.9998f } ,    // 中央のキャラ画像
                                    { 260f, 406.95642f } ,   // 第2
                                    { 210f, 328.6956f } ,   // 第3
                                    { 190f, 297.39124f } ,   // 第4
                                    { 190f, 297.39124f } ,   // 第5
                                    { 210f, 328.6956f } ,   // 第6
                                    { 235f, 367.826f } ,   // 第7
                                    { 260f, 406.95642f }  // 第8
                                                        };
                break;

        }

        for( int i = 0 ; i < routeCount ; ++i ) {
            charaImgScale[i] = new Vector2( imgSize[ i, 0 ], imgSize[ i, 1 ] );
        }
    }

    /// <summary>
    /// Assigns slots starting from setFlontIndex: that character takes slot 0 and each following
    /// list entry takes the next slot, wrapping past the end. With 6 routes and setFlontIndex 2,
    /// characters 2, 3, 4, 5, 0 and 1 get slots 0 to 5. Each image is placed at its slot's
    /// position, scale and alpha without animation.
    /// </summary>
    void InitializeCharaList( int setFlontIndex ){
        int j=setFlontIndex;
        moveHandler                 = new MoveObjectHandler[ routeCount ];
        charaPos                    = new CharaPosition( routeCount );

        for( int i = 0 ; i < routeCount ; ++i ){
            charaPos.charaPos[ j ]      = i;
            
            // FindChild returns null for a missing Chara child, and GetComponent on that null then
            // throws.
            moveHandler[ j ]            = _storyCharaList.transform.FindChild( "Chara" + routeCharacterList[j].charaID.ToString( "D2" ) ).GetComponent< MoveObjectHandler >();
            moveHandler[ j ].gameObject.transform.localPosition
                                        = movePosition[ i ];
            moveHandler[ j ].gameObject.transform.localScale
                                        = new Vector3(charaImgScale[ charaPos.charaPos[ j ] ].x, charaImgScale[ charaPos.charaPos[ j ] ].y);
            moveHandler[ j ].gameObject.GetComponent< UIPanel >().alpha
                                        = moveAlpha[ i ];
            // charaNextPos is only filled as a placeholder here; FlickMove rewrites every entry
            // before reading any.
            if( j == 0 ){
                charaPos.charaNextPos[ j ]     
                                        = routeCount;
            } else {
                charaPos.charaNextPos[ j ] 
                                        = i - 1;
            }
            ++j;

                if(j >= routeCount){
                    j -= routeCount;
                }
            
        }

        // 第１章，第２章が終了してストーリー生成に戻ってきた場合リストを一番最初のキャラに固定する
        if( AppData.MainOutlineAndDigestEnd ){
            // When AppData reports the return flag, the front character located in
            // RouteListApiResult reopens directly in the detail view with Sequel_1st chosen. Both
            // AppData values are cleared, so a later visit starts on the list.
            storySelectTypeData.Add(routeCharacterList[flont_num].charaID, (int)StorySelectType.Sequel_1st);

            AppData.MainOutlineAndDigestEnd = false;
            AppData.MainOutlineAndDigestCharaId = 0;
            OnClickCharaDitailButton();
        }else{
            _storyCharaList.SetActive( true );      //GameObjectが変位を完了してから表示
            NameAndDetailButonSet();
        }

    }

    /// <summary>
    /// Does nothing if the state is unchanged, so a repeated LIST request does not instantiate a
    /// second set of name and info prefabs. Entering DETAIL only hides the list. Returning to LIST
    /// destroys the name, info and detail clones, hides the play buttons and rebuilds the front
    /// character's panels. The new state is stored last.
    /// </summary>
    void SwitchCharaListStatus( StoryCharaListWindowStatus setStatus ){//画面の状態を切り替える
        if( storyCharaListWindowStatus == setStatus )
        {
            return;
        }
        switch( setStatus )
        {
            case StoryCharaListWindowStatus.GROUP_DETAIL:
                break;
            case StoryCharaListWindowStatus.DETAIL:
                _storyCharaList.SetActive( false );
                break;
            case StoryCharaListWindowStatus.LIST:
            default:
                if( CharaNameImgClone != null ) {
                    Destroy( CharaNameImgClone );
                    CharaNameImgClone = null;
                }
                if( CharaInfoClone != null ) {
                    Destroy( CharaInfoClone );
                    CharaInfoClone = null;
                }
                if( StoryCharaDetailClone != null ) {
                    Destroy( StoryCharaDetailClone );
                    StoryCharaDetailClone = null;
                }
                StoryCharaDetailClone = null;
                _storyCharaList.SetActive( true );
                if(storyPlayButton != null){
                    storyPlayButton.SetActive(false);
                }
                NameAndDetailButonSet();
                break;
        }
        storyCharaListWindowStatus = setStatus;
    }

    /// <summary>
    /// Configures the StoryCharaListDataAccess on this GameObject with the API name and a reference
    /// to this controller, then starts the request; RouteListApiResult consumes the result.
    /// </summary>
    void ExecuteRouteListApi(){//データ通信を行う
        storyCharaListDataAccess                            = base.gameObject.GetComponent< Story.StoryCharaListDataAccess >();
        storyCharaListDataAccess.CallApi                    = "route_list_api";
        storyCharaListDataAccess.StoryCharaListController   = base.gameObject.GetComponent< StoryCharaListController >();
        storyCharaListDataAccess.ApiBegin( isHide : false );
    }

    /// <summary>
    /// Consumes the route list: sizes the slot tables, loads the per-stage dictionary and picks the
    /// starting front index. That index is normally 0. When returning from a story, it is the list
    /// index whose charaID matches MainOutlineAndDigestCharaId. If nothing matches, the loop ends
    /// with count == routeCount, so the flag is dropped and index 0 is used. DataTranceiveFinish is
    /// set before placement, so Update accepts flicks from then on.
    /// </summary>
    public void RouteListApiResult(){//ルート一覧APIから帰ってきた時に呼ぶ

        routeCharacterList                                                      = storyCharaListDataAccess.GetRouteList();
        routeCount                                                              = routeCharacterList.Count;

        // Must run before InitializeCharaList, which reads movePosition, moveAlpha and
        // charaImgScale.
        MoveConstruction();

        stageCharaList=storyCharaListDataAccess.GetStageCharaDictionary();
        if( isFirstRouteSelect ){
            storyCharaListPopupManager.displayCharaListPopup();
            IsFirstRouteSelect = false;
        }
        DataTranceiveFinish     = true;

        int count = 0;      // 主人公設定で主人公所属のステージが指定されたときの調整
        

        if( AppData.MainOutlineAndDigestEnd ){
                // Linear search by charaID; count stops at the matching index or reaches
                // routeCount.
                foreach( StoryCommonConfig.RouteInfo r in routeCharacterList ){
                    if( AppData.MainOutlineAndDigestCharaId == r.charaID ){
                            break;
                    }
                    count++;
                }
                if( count >= routeCount ){
                    AppData.MainOutlineAndDigestEnd = false;
                    count = 0;
                }
                // flont_num is assigned here only in the return case; NameAndDetailButonSet sets
                // it again from charaPos.
                flont_num   = count;
        }
        InitializeCharaList( count );
    }

    /// <summary>
    /// Sends m_route_id, which is _routeID as set by CharaDetail, and m_stage_id. For Main the
    /// stage id is fixed at 1 without consulting stageCharaList. For Sequel_1st it is the stageId
    /// of stageCharaList[charaID]["2"]. The front character must already have an entry in
    /// storySelectTypeData.
    /// </summary>
    public void ExecuteRouteSelectApi(){//データ通信を行う
        storyRouteSelectDataAccess                          = base.gameObject.GetComponent< Story.StoryRouteSelectDataAccess >();
        storyRouteSelectDataAccess.CallApi                  = "route_select_api";
        IDictionary dic                                     = new Dictionary<string,object>();
        dic[ "m_route_id" ]                                 = _routeID;

        int stageId = 0 ;
        if( storySelectTypeData[routeCharacterList[flont_num].charaID] == 0){

            //stage_idはSTORY_SELECT_TYPE.MAINの場合はステージ一覧（stage_route_list）の結果は使わない
            stageId = ConvertStorySelectTypeTOStageId( StorySelectType.Main );
            dic[ "m_stage_id" ] = stageId;

        }else{
            // Both lookups use string keys through the Dictionary indexer, which throws
            // KeyNotFoundException for a missing character or stage.
            stageId = stageCharaList[routeCharacterList[flont_num].charaID.ToString()][ConvertStorySelectTypeTOStageId(storySelectTypeData[routeCharacterList[flont_num].charaID]).ToString()].stageId;
            dic[ "m_stage_id" ] = stageId;

        }
        storyRouteSelectDataAccess.SendData                 = dic as IDictionary;


        storyRouteSelectDataAccess.StoryCharaListController = base.gameObject.GetComponent< StoryCharaListController >();
        storyRouteSelectDataAccess.ApiBegin( isHide : false );

    }

    /// <summary>
    /// Runs the decision sequence as a coroutine so it can wait across frames for the voice.
    /// </summary>
    public void RouteSelectApiResult(){
        StartCoroutine(RouteSelectApiResultCore());
    }

    /// <summary>
    /// Plays the route-decision voice for the front character and chosen type. It then disables the
    /// back, select and play buttons and waits frame by frame until the SoundPlayer has no SE
    /// playing and no ExclusiveSE loading. After that it shows the bonus popup if
    /// charaSelectBonusData is set, or calls LoadLevelToMypage.
    /// </summary>
    public IEnumerator RouteSelectApiResultCore(){
        Debug.Log( "VOICE_FILE_NAME_ROUTE_DECISION[flont_num]="+VOICE_FILE_NAME_ROUTE_DECISION[routeCharacterList[flont_num].charaID, storySelectTypeData[routeCharacterList[flont_num].charaID]] );
        // The stored int is turned back into a StorySelectType, whose value selects the table
        // column.
        _voicePlayer.Play( GetVoiceFileNameRouteDecision((StorySelectType)(int)System.Enum.ToObject(typeof(StorySelectType),storySelectTypeData[routeCharacterList[flont_num].charaID])
                                                        ,routeCharacterList[flont_num].charaID) ,SoundPlayer.UseType.ExclusiveSE);
        uibuttonBackButton.isEnabled        = false;
        uibuttonCharaSelectButton.isEnabled = false;

        // Every child of the play-button container is disabled, so storyPlayButton must exist
        // here.
        foreach( Transform button in storyPlayButton.transform ){
            button.GetComponent< UIButton >().isEnabled = false;
        }


        if( _voicePlayer != null ){
            // Polls once per frame and exits at once if nothing is playing or loading.
            while( _voicePlayer.isSEPlaying || _voicePlayer.isLoad(SoundPlayer.UseType.ExclusiveSE) ){
                yield return null;
            }
        }

        //ボーナスがある場合
        if(charaSelectBonusData!=null)
        {
            storyCharaListPopupManager.displayCharaSelectBonusPopUp( charaSelectBonusData );
        }
        else
        {
            LoadLevelToMypage();
        }
    }

    /// <summary>
    /// Leaves for My Page unless this is the first route decision. In that case it only shows the
    /// decision popup with the name CollectionConfig.charaNameList holds for AppData.CharaIDTemp,
    /// and clears the flag.
    /// </summary>
    public void LoadLevelToMypage(){
        // ルート決定！
        if( isFirstRouteDecision ){
            IsFirstRouteDecision        = false;
            string charaName            = CollectionConfig.charaNameList[ AppData.CharaIDTemp ];
            storyCharaListPopupManager.displayRouteDecisionPopup( charaName );
        }else{
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)ConfigScene.TranceScene.MyPageScene );
        }
    }

    /// <summary>
    /// Reads row charaId and column type of the decision voice table; an empty entry is returned as
    /// is.
    /// </summary>
    string GetVoiceFileNameRouteDecision( StorySelectType type , int charaId ){
        Debug.Log("GetVoiceFileNameRouteDecision : StorySelectType = " + (int)type + " : chara_id = " + charaId);
        return VOICE_FILE_NAME_ROUTE_DECISION[charaId,(int)type];
    }

    IEnumerator WaitAndPrint(float waitTime) {
        yield return new WaitForSeconds (waitTime);
    }

    void OnGUI(){
    }

    /// <summary>
    /// Flicks are read only on the list after the data has arrived. The two cursors bob every frame
    /// regardless of state along y = -109 + 10*sin(5t), between -119 and -99, with a period of
    /// about 1.26 seconds.
    /// </summary>
    void Update () {    // フリックの検知
        if( storyCharaListWindowStatus == StoryCharaListWindowStatus.LIST && DataTranceiveFinish ){
            FlickCheck();
        }
        _objCursorLeft.transform.localPosition          = new Vector3( CHARA_MAXPOS_Y, -109.0f + 10.0f * Mathf.Sin( Time.time * 5.0f ), -20f);
        _objCursorRight.transform.localPosition         = new Vector3( 350.0f, -109.0f + 10.0f * Mathf.Sin( Time.time * 5.0f ), -20f);
    }

    /// <summary>
    /// Uses mouse button 0. A press records the start. On release, a horizontal distance above 30
    /// fires Right and one below -30 fires Left; for example, press at x 100 and release at 140
    /// gives 40, a Right flick. An existing popup is closed on release whether or not a flick
    /// fires.
    /// </summary>
    void FlickCheck(){//フリックしたか調べる
        
        // ボタンを押されたらタッチイベントが発生したので
        //先に押された方を取る
        if(Input.GetMouseButtonDown(0)){
                inputPosition                                   = Input.mousePosition;
                inputflag                                       = true;
        }
        if(Input.GetMouseButtonUp(0) && inputflag)
        {
            // ポップアップが出ていたら、ポップアップを消す
            if( PopUpWindowClone != null )
            {
                PopUpWindowClone.SendMessage("Close");
            }
            outputPosition                                  = Input.mousePosition;
            // Input.mousePosition is in screen pixels, so FLICK_WIDTH is a pixel threshold.
            float flickX                                    = outputPosition.x - inputPosition.x;
            if( flickX > FLICK_WIDTH){  //フリック範囲はここで調整してください！
                    inputflag                               = false;
                    Debug.Log("Flick Reght OK!!");
                    FlickMove( "Right" );
            } else if( flickX < -FLICK_WIDTH){ //フリック範囲はここで調整してください！
                    inputflag                               = false;
                    Debug.Log("Flick Left OK!!");
                    FlickMove( "Left" );
            }
        }
    }

    /// <summary>
    /// Rotates every character one slot and animates the move. Right lowers each slot by one, with
    /// slot 0 wrapping to the last, so the character at slot 1 comes to the front. Left raises each
    /// slot by one, with the last wrapping to 0. With 6 routes, Right sends slots 0, 1 and 5 to 5,
    /// 0 and 4. The old panels are destroyed first, and NameAndDetailButonSet rebuilds them for the
    /// new front character.
    /// </summary>
    void FlickMove( string flickDirection ){    // フリックの移動
        // キャラクター名
        if( CharaNameImgClone != null ){
            Destroy( CharaNameImgClone );
            CharaNameImgClone       = null;
        }
        if( CharaInfoClone != null ){
            Destroy( CharaInfoClone );
            CharaInfoClone          = null;
        }
        if( flickDirection == "Right" ){    // Touch右
            for( int i = 0 ; i < routeCount ; ++i ){
                if( charaPos.charaPos[ i ] == 0 ){
                    charaPos.charaNextPos[ i ] 
                                    = routeCount - 1;
                }else{
                    charaPos.charaNextPos[ i ] 
                                    = charaPos.charaPos[ i ] - 1;
                }
            }
        } else{                             // Touch左
            for( int i = 0 ; i < routeCount ; ++i ){
                if( charaPos.charaPos[ i ] == routeCount - 1 ){
                    charaPos.charaNextPos[ i ] 
                                    = 0;
                }else{
                    charaPos.charaNextPos[ i ] 
                                    = charaPos.charaPos[ i ] + 1; 
                }
            }
        }
        float rateX                 = 0.0f;
        float rateY                 = 0.0f;
        UIAtlas.Sprite _stchara     = null;
        UISprite _sprite            = null;
                                            

        // moveHandler and charaPos share the list index. Each image moves from its current slot's
        // position and alpha to those of its next slot, with a duration argument of 500.
        for( int i = 0 ; i < routeCount ; ++i ){    // 座標の移動
            moveHandler[ i ].SetMovePosition( movePosition[ charaPos.charaPos[ i ] ]
                                        , movePosition[ charaPos.charaNextPos[ i ] ], 500 );
            moveHandler[ i ].SetAlpha( moveAlpha[ charaPos.charaPos[ i ] ], moveAlpha[ charaPos.charaNextPos[ i ] ] );

            // Images showing the sequel illustration keep that sprite's own proportions: its outer
            // size is scaled by slot width over front width, using the current slot at the start
            // and the next slot at the end. Going from slot 1 (260) to slot 0 (460) starts at
            // 260/460 ≈ 0.57 of the sprite size and ends at 1.0. Other images use the slot table
            // directly.
            if(storySelectTypeData.ContainsKey(routeCharacterList[i].charaID) 
                && storySelectTypeData[routeCharacterList[i].charaID] == (int)StorySelectType.Sequel_1st )
            {
                rateX = charaImgScale[ charaPos.charaPos[ i ] ].x / charaImgScale[0].x;
                rateY = charaImgScale[ charaPos.charaNextPos[ i ] ].x / charaImgScale[0].x;
                _sprite   = moveHandler[ i ].gameObject.GetComponent<UISprite>();
                _stchara = _sprite.GetAtlasSprite();
                moveHandler[i].SetScale(_stchara.outer.width * rateX, _stchara.outer.height * rateX
                                       ,_stchara.outer.width * rateY, _stchara.outer.height * rateY);
            }
            else
            {
                moveHandler[ i ].SetScale( charaImgScale[ charaPos.charaPos[ i ] ].x,  
                                           charaImgScale[ charaPos.charaPos[ i ] ].y,  
                                           charaImgScale[ charaPos.charaNextPos[ i ] ].x, 
                                           charaImgScale[ charaPos.charaNextPos[ i ] ].y );
            }
            
            // Committed immediately, so charaPos already names the slot each image is moving to
            // when the next flick arrives.
            charaPos.charaPos[ i ]  = charaPos.charaNextPos[ i ];
            moveHandler[ i ].MoveStart();
        }

        NameAndDetailButonSet();

    }

    /// <summary>
    /// Finds the character at slot 0, makes it the front (flont_num) and builds its name and info
    /// panels from the CharaName_ and CharaDetail_ prefabs, sliding both in. Story-type buttons
    /// appear only when stageCharaList has the character and the list atlas contains its sequel
    /// illustration. Otherwise the choice is forced to Main, and a character that is in
    /// stageCharaList but lacks the sprite also opens the update popup.
    /// </summary>
    void NameAndDetailButonSet(){
        int count = 0;
        // 最初は主人公を前提にしている
        // 選択切り替えで変更があり得る
        foreach( StoryCommonConfig.RouteInfo r in routeCharacterList ){
            // Exactly one entry has slot 0, because charaPos stays a permutation of the slots. The
            // prefab suffix is the charaID without padding.
            if( charaPos.charaPos[ count ] == 0 ){
                string charaId          = System.Convert.ToString( r.charaID );
                CharaNameImgClone       = (GameObject)Instantiate( Resources.Load( "StoryCharaSelect/CharaName_" + charaId ),
                                                            Vector3.zero, Quaternion.identity );  // キャラ名読み込み
                CharaInfoClone          = (GameObject)Instantiate( Resources.Load( "StoryCharaSelect/CharaDetail_" + charaId ),
                                                            Vector3.zero, Quaternion.identity );
                flont_num               = count;
            }
            count+=1;
        }


        // Parented under the list, so the panels hide with it when DETAIL deactivates the list.
        CharaNameImgClone.transform.parent                      = _storyCharaList.transform;
        CharaNameImgClone.transform.localPosition               = new Vector3( 0, 0, -1 );
        CharaNameImgClone.transform.localScale                  = new Vector3( 1, 1, 1 );
        MoveObjectHandler moveHandler1                          = CharaNameImgClone.GetComponent<MoveObjectHandler>();
        // 座標の移動
        moveHandler1.SetMovePosition( new Vector3( -480f, -20f, -10f ),
                                      new Vector3( -200f, -20f, -10f ), 500 );
        moveHandler1.SetAlpha( 0, 1 );
        moveHandler1.MoveStart();

        // キャラ詳細

        CharaInfoClone.transform.parent                         = _storyCharaList.transform;
        CharaInfoClone.transform.localPosition                  = new Vector3( CHARA_MINPOS_X, -240.0f, -1f );
        CharaInfoClone.transform.localScale                     = new Vector3( 1, 1, 1 );
        // ボタンの設定
        GameObject detailButtonObj                              = CharaInfoClone.transform.FindChild( "BtnDetail" ).gameObject;
        UIButtonMessage detailButtonMessage                     = detailButtonObj.GetComponent<UIButtonMessage>();
        // BtnDetail opens the detail view through OnClickCharaDitailButton. The voice button's
        // method name comes from its prefab; only its target is set here.
        detailButtonMessage.target                              = base.gameObject;
        detailButtonMessage.functionName                        = "OnClickCharaDitailButton";
        // ボイスの設定

        UIButtonMessage voiceButtonMessage                      = CharaInfoClone.transform.FindChild( NAME_VOICE_BUTTON ).gameObject.GetComponent< UIButtonMessage >();
        voiceButtonMessage.target                               = base.gameObject;

        MoveObjectHandler moveHandler2                          = CharaInfoClone.GetComponent<MoveObjectHandler>();
        // 座標の移動
        moveHandler2.SetMovePosition( new Vector3( -400f, -150f, -10f ),
                                      new Vector3( -220f, -150f, -10f ), 500 );
        moveHandler2.SetAlpha( 0, 1 );
        moveHandler2.MoveStart();

        // A character seen for the first time defaults to Main; an existing choice is kept across
        // flicks unless a branch below resets it.
        if( !storySelectTypeData.ContainsKey( routeCharacterList[flont_num].charaID ) ) {
            storySelectTypeData.Add( routeCharacterList[flont_num].charaID , ( int )StorySelectType.Main );
        }

        Transform charaImageTransform                           = _storyCharaList.transform.Find( "Chara" + routeCharacterList[flont_num].charaID.ToString( "D2" ) );
        UISprite illustLodedImage                               = charaImageTransform.GetComponent< UISprite >();
        UIAtlas illustLodedAtlas                                = illustLodedImage.atlas;
        // Checks the list atlas for the Sequel_1st illustration name; an empty table entry counts
        // as missing.
        bool hasIllustLodedSptite                               = HasSpriteInAtlus( illustLodedAtlas , SPRITE_CHARA_ILLUST[ routeCharacterList[ flont_num ].charaID , (int)StorySelectType.Sequel_1st ] );


        if( stageCharaList.ContainsKey( routeCharacterList[ flont_num ].charaID.ToString() ) && hasIllustLodedSptite ){// キャラクタがステージ一覧に入っていて、一章の画像が読み込まれるなら
            if( storySelectButton == null )
            {
                // Created only for the first qualifying character; later ones reactivate the same
                // object, so the RecallButton wiring happens once.
                storySelectButton       = ( GameObject )Instantiate( Resources.Load( RESOURCE_STORY_SELECT ) ) as GameObject;
                storySelectButton.transform.parent              = _storyCharaList.transform;
                storySelectButton.transform.localScale          = Vector3.one;

                // ボタンメソッドの設定
                Dictionary<string, object> managerMethod        = new Dictionary< string , object >();
                //参照宛先オブジェクトを持たせておく
                managerMethod.Add( "ManagerObject" , base.gameObject );
                //押したときに呼ぶメソッドの名前を持たせておく
                managerMethod.Add( "MethodName" , "OnStorySelectButton" );

                RecallButton[] button                           = storySelectButton.GetComponentsInChildren< RecallButton >();
                // At most two RecallButtons are wired, and button i carries story_type i, so their
                // child order must match StorySelectType: first Main, then Sequel_1st.
                for( int i = 0 ; i < 2 && i < button.Length ; ++i ){
                    Dictionary< string , object > param         = new Dictionary< string , object >();
                    //ボタン識別のための疑似タグを引数にして登録しておく
                    param.Add( KEY_STORY_TYPE , i );

                    //StoryCharaListController.OnStorySelectButton( IDictionary ) 参照
                    button[i].SetManagerMethod( managerMethod );
                    button[i].SetParam( param );
                }
            }else if(!storySelectButton.activeSelf ){
                storySelectButton.SetActive(true);
            }

            // Reset to the start position each time so the slide-in plays again.
            storySelectButton.transform.localPosition = MOVE_START_POSITION_STORY_SELECT;

            MoveObjectHandler moveHandler                   = storySelectButton.GetComponent< MoveObjectHandler >();
            moveHandler.SetMovePosition( MOVE_START_POSITION_STORY_SELECT , MOVE_TAGET_POSITION_STORY_SELECT, 500 );
            moveHandler.SetAlpha( 0, 1 );
            moveHandler.MoveStart();
            
            // Shows the stored type as selected and applies that type's illustration to the list
            // image.
            SwitchSelectButton();

        } else if( stageCharaList.ContainsKey( routeCharacterList[ flont_num ].charaID.ToString() ) & !hasIllustLodedSptite ){// 一章の画像が無いなら
            // 1章のテクスチャが無いので、シナリオ更新へという旨のポップアップを出す

            // ポップアップ
            OpenUpdateDataPopUp();
            // A character whose sequel sprite is missing gets no story-type buttons, and a stored
            // Sequel_1st choice reverts to Main.
            if( storySelectButton != null ){
                storySelectButton.SetActive(false);
            }

            storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] = (int)StorySelectType.Main;

        } else{
            if( storySelectButton != null ){
                storySelectButton.SetActive(false);
            }
            storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] = (int)StorySelectType.Main;
        }

        // ボイスがない場合はボイスボタンはアクティブにしない
        if( VOICE_FILE_NAME[routeCharacterList[flont_num].charaID,storySelectTypeData[routeCharacterList[flont_num].charaID] ] == string.Empty){
            // The info clone is new on each call, so the voice button only ever needs hiding here.
            CharaInfoClone.transform.FindChild( NAME_VOICE_BUTTON ).gameObject.SetActive( false );
        }

    }

    /// <summary>
    /// Returns true only for a non-null atlas, a non-empty name and a sprite that atlas.GetSprite
    /// finds.
    /// </summary>
    bool HasSpriteInAtlus( UIAtlas atlus , string spriteName ){
        if( null != atlus && !( spriteName.Equals( string.Empty ) ) ){
            
            if( null != atlus.GetSprite( spriteName ) ){
                return true;
            }else{
                return false;
            }
        }else{
            return false;
        }
    }

    // 非アクティブ処理
    void _InadtivateContorol()
    {
        // Before reg_step 10 in PlayerPrefs, where a missing key reads as 0, the back button is
        // disabled and its background colour multiplied by 0.8. The multiplication scales alpha
        // too: white (1,1,1,1) becomes (0.8,0.8,0.8,0.8).
        if( PlayerPrefs.GetInt( "reg_step" ) < 10 )
        {
            UIButton backButton                         = objBackButton.GetComponent<UIButton>();
            backButton.isEnabled                        = false;
            UISprite bg                                 = backButton.transform.FindChild( "Background" ).GetComponent<UISprite>();
            bg.color                                    = new Color( bg.color.r , bg.color.g , bg.color.b , bg.color.a ) * 0.8f;
        }
    }


    /// <summary>
    /// From the list it fades to My Page; from the detail view it returns to the list.
    /// inputPosition is reset to the current pointer so the back tap is not measured as a drag. If
    /// the back button was disabled before the detail view opened, it is disabled and dimmed again.
    /// GROUP_DETAIL has no case, so the button does nothing there.
    /// </summary>
    public void OnClickBackButton()
    {
        Debug.Log("OnClickBackButton OK!! storyCharaListWindowStatus::::::::::::"+(int)storyCharaListWindowStatus);
        switch( storyCharaListWindowStatus ){
            case StoryCharaListWindowStatus.LIST:
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)ConfigScene.TranceScene.MyPageScene );
                break;
            case StoryCharaListWindowStatus.DETAIL:
                SwitchCharaListStatus( StoryCharaListWindowStatus.LIST );
                inputPosition                               = Input.mousePosition;  //画面遷移とタッチ座標の判定を混同するので初期化                                

                if( !backButtonStatus )
                {
                    UIButton backButton                     = objBackButton.GetComponent<UIButton>();
                    backButton.isEnabled                    = false;
                    UISprite bg                             = backButton.transform.FindChild( "Background" ).GetComponent<UISprite>();
                    bg.color                                = new Color( bg.color.r , bg.color.g , bg.color.b , bg.color.a ) * 0.8f;

                    backButtonStatus                        = true;
                }
                break;
        }
    }

    /// <summary>
    /// Saves whether the back button was enabled and forces it on with a full-colour background. It
    /// then switches to DETAIL, which hides the list, and builds the detail panel.
    /// </summary>
    public void OnClickCharaDitailButton()
    {
        Debug.Log("OnClickCharaDitailButton OK!!");
        UIButton backButton                         = objBackButton.GetComponent<UIButton>();
        backButtonStatus                            = backButton.isEnabled;
        backButton.isEnabled                        = true;
        UISprite bg                                 = backButton.transform.FindChild( "Background" ).GetComponent<UISprite>();
        bg.color                                    = new Color( 255 , 255 , 255 , 255 );

        SwitchCharaListStatus( StoryCharaListWindowStatus.DETAIL );

        CharaDetail();
    }

    /// <summary>
    /// Plays the sample voice for the front character and its stored story type.
    /// </summary>
    public void OnClickVoiceButton()
    {
        Debug.Log( "VOICE_FILE_NAME[flont_num]=" + VOICE_FILE_NAME[routeCharacterList[flont_num].charaID, storySelectTypeData[routeCharacterList[flont_num].charaID]] );
        _voicePlayer.Play( GetSampleVoiceFileName( (StorySelectType)storySelectTypeData[routeCharacterList[flont_num].charaID]
                                                  ,routeCharacterList[flont_num].charaID ) ,SoundPlayer.UseType.ExclusiveSE );
    }

    /// <summary>
    /// Reads row charaId and column type of VOICE_FILE_NAME.
    /// </summary>
    string GetSampleVoiceFileName( StorySelectType type , int charaId ){
        Debug.Log("GetSampleVoiceFileName : StorySelectType = " + (int)type + " : chara_id = " + charaId);
        return VOICE_FILE_NAME[charaId,(int)type];
    }

    /// <summary>
    /// Builds the detail view for the front character. It first resolves which RouteInfo to show
    /// and which route id to send: the list entry for Main, or stageCharaList[charaID][stage id]
    /// for Sequel_1st. Failing to find the sequel route, or its word sprite, falls back to Main and
    /// the list entry. The resolved info drives the end-state images, while the play buttons depend
    /// on the type and on the list entry's cleared endings.
    /// </summary>
    void CharaDetail()
    {
        // キャラの詳細のプレハブを読み込み
        StoryCharaDetailClone                       = (GameObject)Instantiate( Resources.Load( PATH_DETAIL_CHARA + routeCharacterList[flont_num].charaID ),
                                                                                Vector3.zero, Quaternion.identity );
        // Parented to the anchor rather than the list, so it stays visible while the list is
        // hidden.
        StoryCharaDetailClone.transform.parent      = objAnchor.transform;
        StoryCharaDetailClone.transform.localPosition
            = new Vector3( 0, 0, -5 );
        StoryCharaDetailClone.transform.localScale  = new Vector3( 1, 1, 1 );

        // ボタンメソッドの設定
        objCharaSelectButton                        = StoryCharaDetailClone.transform.FindChild( NAME_CHARA_SELECT_BUTTON ).gameObject;
        uibuttonCharaSelectButton                   = objCharaSelectButton.GetComponent<UIButton>();
        UIButtonMessage charaSelectButtonEvent      = objCharaSelectButton.GetComponent<UIButtonMessage>();
        // The select button's method name comes from the prefab; only its target, the
        // StoryCharaListController scene object, is set here.
        charaSelectButtonEvent.target               = objStoryCharaListController;
        StoryCommonConfig.RouteInfo charaRouteInfo  = routeCharacterList[flont_num];
        StoryCommonConfig.RouteInfo stageRouteInfo  = null;

        if( storySelectTypeData[routeCharacterList[flont_num].charaID] == (int)StorySelectType.Main ){
            _routeID                                = charaRouteInfo.routeID;
            stageRouteInfo=charaRouteInfo;

        } else {
            if( stageCharaList.ContainsKey( routeCharacterList[flont_num].charaID.ToString() ) ){

                // Sequel_1st maps to stage key "2".
                int stageID                             = ConvertStorySelectTypeTOStageId( (StorySelectType)(int)storySelectTypeData[routeCharacterList[flont_num].charaID] );
                if( stageCharaList[ routeCharacterList[flont_num].charaID.ToString() ].ContainsKey(stageID.ToString())
                            && stageCharaList[ routeCharacterList[flont_num].charaID.ToString() ][stageID.ToString()] != null ){
                    stageRouteInfo                      = stageCharaList[ routeCharacterList[flont_num].charaID.ToString() ][stageID.ToString()];
                    _routeID                            = stageRouteInfo.routeID;
                }
            }
        }

        // When the sequel route is absent, the choice reverts to Main so the word sprite,
        // illustration and select call all use the list entry.
        if( storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] != (int)StorySelectType.Main
            && stageRouteInfo == null ){
            storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] = (int)StorySelectType.Main;
            _routeID                                    = charaRouteInfo.routeID;
            stageRouteInfo                              = charaRouteInfo;
        }

        MoveObjectHandler wordTextureMove             = StoryCharaDetailClone.transform.FindChild(NAME_WORD_IMAGE).gameObject.GetComponent<MoveObjectHandler>();
        MoveObjectHandler charaNameTextureMove        = StoryCharaDetailClone.transform.FindChild(CHARA_NAME_IMAGE).gameObject.GetComponent<MoveObjectHandler>();
        MoveObjectHandler charaDataTextureMove        = StoryCharaDetailClone.transform.FindChild(CHARA_DATA_IMAGE).gameObject.GetComponent<MoveObjectHandler>();

        wordTextureMove.SetMovePosition(WordImagePosBefore, WordImagePosAfter, 800);
        wordTextureMove.SetAlpha(0, 1);

        UISprite wordMiddleImage                        = wordTextureMove.GetComponent< UISprite >();
        UIAtlas wordMiddleAtlas                         = wordMiddleImage.atlas;
        UIAtlas.Sprite wordMiddleSprite                 = wordMiddleAtlas.GetSprite( SPRITE_CHARA_WORD[stageRouteInfo.charaID,storySelectTypeData[stageRouteInfo.charaID]] );
        // If the word sprite for this type is missing, the update popup opens and everything
        // reverts to Main, using column 0 of the table.
        if( null != wordMiddleSprite ){
            wordMiddleImage.spriteName                  = SPRITE_CHARA_WORD[stageRouteInfo.charaID,storySelectTypeData[stageRouteInfo.charaID]];
        }else{
            OpenUpdateDataPopUp();
            storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] = (int)StorySelectType.Main;
            _routeID                                    = charaRouteInfo.routeID;
            stageRouteInfo                              = charaRouteInfo;
            wordMiddleSprite                            = wordMiddleAtlas.GetSprite( SPRITE_CHARA_WORD[stageRouteInfo.charaID,0] );
            wordMiddleImage.spriteName                  = SPRITE_CHARA_WORD[stageRouteInfo.charaID,0];
        }
        // Start and end sizes are the same sprite inner size, so the word image changes only
        // position and alpha.
        wordTextureMove.SetScale(wordMiddleSprite.inner.width, wordMiddleSprite.inner.height, 
                                 wordMiddleSprite.inner.width, wordMiddleSprite.inner.height);



        charaNameTextureMove.SetMovePosition(charaNameImagePosBefore, charaNameImagePosAfter, 500);
        charaNameTextureMove.SetAlpha(0, 1);
        charaNameTextureMove.MoveStart();

        // Start and end are the same point, so the data image only fades in.
        charaDataTextureMove.SetMovePosition(charaDataImagePos, charaDataImagePos, 500);
        charaDataTextureMove.SetAlpha(0, 1);
        charaDataTextureMove.MoveStart();

        // The container is built and wired once; later detail views reuse it and only toggle it
        // and the digest button.
        if( storyPlayButton == null ){
            storyPlayButton                             = ( GameObject )Instantiate( Resources.Load( RESOURCE_STORY_PLAY_BTN_CONTAINER ) ) as GameObject;
            storyPlayButton.transform.parent            = objAnchor.transform;
            storyPlayButton.transform.localScale        = Vector3.one;

            storyPlayButton.transform.localPosition     = new Vector3( 100f , -90f , 0.0f );
            Transform synopsisButton                    = storyPlayButton.transform.FindChild( NAME_SYNOPSIS_BUTTON );
            UIButtonMessage synopsisMessage             = synopsisButton.GetComponent< UIButtonMessage >();
            synopsisMessage.target                      = base.gameObject;
            synopsisMessage.functionName                = "OnSynopsisButton";
            Transform digestButton                      = storyPlayButton.transform.FindChild( NAME_DIGEST_BUTTON );
            synopsisMessage                             = digestButton.GetComponent< UIButtonMessage >();
            synopsisMessage.target                      = base.gameObject;
            synopsisMessage.functionName                = "OnDigestButton";
        }
        
        // The play buttons show only for Sequel_1st and stay hidden for Main.
        if( storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] == (int)StorySelectType.Main ){
            storyPlayButton.SetActive( false );
        }else{
            storyPlayButton.SetActive( true );

            Transform digestButton                      = storyPlayButton.transform.FindChild( NAME_DIGEST_BUTTON );
            // The digest button needs at least one cleared ending on the list entry, checked by
            // CheckClearStoryType, rather than on the sequel route.
            if( !CheckClearStoryType( charaRouteInfo ) ){
                // クリアしていない　配信済みのだが
                digestButton.gameObject.SetActive( false );
                storyPlayButton.transform.localPosition = POSITION_STORY_PLAY_BUTTON_CENTER;
            }else{
                digestButton.gameObject.SetActive( true );

                UIGrid buttonContainerGrid              = storyPlayButton.GetComponent<UIGrid>();
                // The offset is the grid spread, (children - 1) * cellWidth, and shifting left by
                // half of it centres the row on POSITION_STORY_PLAY_BUTTON_CENTER. With 2 children
                // and a cellWidth of 200, x = 175 - 100 = 75.
                float offset                            = ( storyPlayButton.transform.childCount - 1 ) * buttonContainerGrid.cellWidth;
                storyPlayButton.transform.localPosition = POSITION_STORY_PLAY_BUTTON_CENTER - new Vector3( offset * 0.5f , 0.0f , 0.0f );
            }
            // Makes the UIGrid lay out its children again after the digest button is shown or
            // hidden.
            storyPlayButton.GetComponent<UIGrid>().repositionNow    = true;
        }


        //キャラ立ち絵の差し替え
        Transform chara = StoryCharaDetailClone.transform.FindChild("CharaImage");
        // Uses the detail illustration for the stored type, falls back to column 0 when the atlas
        // lacks it, and sizes the image to the sprite's outer rectangle.
        UISprite charaSprite                            = chara.GetComponent< UISprite >();
        UIAtlas charaAtlas                              = charaSprite.atlas;
        UIAtlas.Sprite charaSpriteN                     = charaAtlas.GetSprite( SPRITE_CHARA_DEITAL_ILLUST[ routeCharacterList[ flont_num ].charaID , storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] ] );
        if( charaSpriteN != null )
        {
            charaSprite.spriteName                      = SPRITE_CHARA_DEITAL_ILLUST[ routeCharacterList[ flont_num ].charaID , storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] ];
            chara.localScale                            = new Vector3(charaSpriteN.outer.width, charaSpriteN.outer.height, 1);
        }
        else
        {
            charaSpriteN                                = charaAtlas.GetSprite( SPRITE_CHARA_DEITAL_ILLUST[ routeCharacterList[ flont_num ].charaID , 0 ] );
            charaSprite.spriteName                      = SPRITE_CHARA_DEITAL_ILLUST[ routeCharacterList[ flont_num ].charaID , 0 ];
            chara.localScale                            = new Vector3(charaSpriteN.outer.width,charaSpriteN.outer.height,1);
        }


        //エンドの値をとりましょう
        GameObject happyEndImage                    = StoryCharaDetailClone.transform.FindChild( "HappyEndImage" ).gameObject;
        UISprite happyEnd                           = happyEndImage.GetComponent< UISprite >();
        GameObject normalEndImage                   = StoryCharaDetailClone.transform.FindChild( "NormalEndImage" ).gameObject;
        UISprite normalEnd                          = normalEndImage.GetComponent< UISprite >();
        GameObject secretHappyEndImage              = StoryCharaDetailClone.transform.FindChild( "SecretHappyEndImage" ).gameObject;
        UISprite secretHappyEnd                     = secretHappyEndImage.GetComponent< UISprite >();
        GameObject secretNormalEndImage             = StoryCharaDetailClone.transform.FindChild( "SecretNormalEndImage" ).gameObject;
        UISprite secretnormalEnd                    = secretNormalEndImage.GetComponent< UISprite >();

            happyEnd.spriteName                     = stageRouteInfo.isClearHappyEnd ? "ED01" : "ED02";
            normalEnd.spriteName                    = stageRouteInfo.isClearNomalEnd ? "ED03" : "ED04";
            secretHappyEnd.spriteName               = stageRouteInfo.isClearSecretHappyEnd ? "ED05" : "ED06";
            secretnormalEnd.spriteName              = stageRouteInfo.isClearSecretNormalEnd ? "ED07" : "ED08";

        // An empty voice entry for this character and type also hides both secret endings. The
        // normal-end image then takes the secret-normal image's world position.
        if( VOICE_FILE_NAME[routeCharacterList[flont_num].charaID,storySelectTypeData[routeCharacterList[flont_num].charaID] ] == string.Empty){
            secretHappyEndImage.SetActive( false );
            secretNormalEndImage.SetActive( false );
            normalEndImage.transform.position     = new Vector3( secretNormalEndImage.transform.position.x , 
                                                                 secretNormalEndImage.transform.position.y , secretNormalEndImage.transform.position.z );
        }
        // Started last, after the sprite and size above are set.
        wordTextureMove.MoveStart();

    }

    /// <summary>
    /// True when any of the four endings in the given RouteInfo is cleared; false only when all
    /// four are uncleared.
    /// </summary>
    bool CheckClearStoryType( StoryCommonConfig.RouteInfo charaRouteInfo ){
        bool isClearNormalEnd                       = false;
        bool isClearHappyEnd                        = false;
        bool isClearSecretNormalEnd                 = false;
        bool isClearSecretHappyEnd                  = false;

        isClearNormalEnd                            = charaRouteInfo.isClearNomalEnd;
        isClearHappyEnd                             = charaRouteInfo.isClearHappyEnd;
        isClearSecretNormalEnd                      = charaRouteInfo.isClearSecretNormalEnd;
        isClearSecretHappyEnd                       = charaRouteInfo.isClearSecretHappyEnd;

        return isClearNormalEnd || isClearHappyEnd || isClearSecretHappyEnd || isClearSecretNormalEnd;
    }

    /// <summary>
    /// Chooses how a route selection proceeds. Before reg_step 10, or when activeMrouteId is 1 or
    /// less, the select API is called at once. Otherwise, selecting the already active route shows
    /// the active-route reset popup, and any other route shows the route reset popup. _routeID is
    /// the value CharaDetail resolved.
    /// </summary>
    void RootSelectButton()
    {
        if( PlayerPrefs.GetInt( "reg_step" ) < 10 ) {
            ExecuteRouteSelectApi();
        } else if( activeMrouteId <= 1 ) {
            // アクティブのみ救済
            ExecuteRouteSelectApi();
        } else if( _routeID == activeMrouteId ) {
            storyCharaListPopupManager.displayActiveRouteResetPopup();
        } else {
            storyCharaListPopupManager.displayRouteResetPopup();
        }
    }


    /// <summary>
    /// Receives the RecallButton's parameter dictionary, and story_type (0 for Main, 1 for
    /// Sequel_1st) becomes the front character's choice. The button visuals and list illustration
    /// are refreshed, and the voice button is shown or hidden for the new type. A missing or null
    /// story_type changes nothing.
    /// </summary>
    public void OnStorySelectButton( IDictionary setParam ){

        if( setParam.Contains( KEY_STORY_TYPE ) && setParam[ KEY_STORY_TYPE ] != null )
        {
            storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] = System.Convert.ToInt32( setParam[ KEY_STORY_TYPE ] );

            // 切り替え画面
            SwitchSelectButton();

            // ボイスがない場合はボイスボタンはアクティブにしない
            if( VOICE_FILE_NAME[routeCharacterList[flont_num].charaID,storySelectTypeData[routeCharacterList[flont_num].charaID] ] == string.Empty){
                CharaInfoClone.transform.FindChild( NAME_VOICE_BUTTON ).gameObject.SetActive( false );
            }else{
                CharaInfoClone.transform.FindChild( NAME_VOICE_BUTTON ).gameObject.SetActive( true );
            }
        }
        return ;
    }

    /// <summary>
    /// Walks the UISprites under the story-type buttons in hierarchy order, treating sprite index i
    /// as type i, and each must carry a BoxCollider. The selected sprite gets its on image and
    /// loses its collider, so it cannot be pressed again. The list image switches to
    /// SPRITE_CHARA_ILLUST for that type, or column 0 when missing. Other sprites get the off image
    /// and an enabled collider.
    /// </summary>
    void SwitchSelectButton(){
        UISprite[] story                                = storySelectButton.GetComponentsInChildren< UISprite >();
        for( int i = 0 ; i < story.Length ; ++i ){
            if( storySelectTypeData[routeCharacterList[flont_num].charaID] == i ){
                Transform chara                         = _storyCharaList.transform.Find( "Chara" + routeCharacterList[flont_num].charaID.ToString( "D2" ) );
                UISprite charaSprite                    = chara.GetComponent<UISprite>();
                UIAtlas charaAtlas                      = charaSprite.atlas;
                UIAtlas.Sprite charaSpriteN             = charaAtlas.GetSprite( SPRITE_CHARA_ILLUST[routeCharacterList[flont_num].charaID,i] );
                if( charaSpriteN != null ){            //sequファイルが存在する場合
                    charaSprite.spriteName              = SPRITE_CHARA_ILLUST[routeCharacterList[flont_num].charaID,i];
                    // Sized to the sprite's outer rectangle so the illustration keeps its own
                    // proportions.
                    chara.localScale = new Vector3(charaSpriteN.outer.width,charaSpriteN.outer.height,1);
                }else{                               //主人公だけ主人公フォルダに入っている3章を使うので
                    charaSpriteN                        = charaAtlas.GetSprite( SPRITE_CHARA_ILLUST[routeCharacterList[flont_num].charaID,0] ); //キーを０に置いたので0
                    charaSprite.spriteName              = SPRITE_CHARA_ILLUST[routeCharacterList[flont_num].charaID,0];
                    chara.localScale = new Vector3(charaSpriteN.outer.width,charaSpriteN.outer.height,1);
                }
                if( i == (int)StorySelectType.Main ){
                    story[ i ].spriteName               = SPRITE_ON_MAIN_BUTTON;
                } else if( i == (int)StorySelectType.Sequel_1st ) {
                    story[ i ].spriteName               = SPRITE_ON_SEQUEL1ST_BUTTON;
                }
                story[ i ].GetComponent<BoxCollider>().enabled
                                                        = false;
            } else {
                if( i == (int)StorySelectType.Main ) {
                    story[ i ].spriteName               = SPRITE_OFF_MAIN_BUTTON;
                } else if( i == (int)StorySelectType.Sequel_1st ) {
                    story[ i ].spriteName               = SPRITE_OFF_SEQUEL1ST_BUTTON;
                }
                story[ i ].GetComponent<BoxCollider>().enabled
                                                        = true;
            }
        }

    }


    /// <summary>
    /// Plays the main route's digest in Digest mode. main_route_digest_file_name is parsed as the
    /// file id, giving 0 when empty; int.Parse throws on text that is not a number. The path comes
    /// from main_route_digest_file_path.
    /// </summary>
    public void OnDigestButton()
    {
        int digestFileName                              = string.IsNullOrEmpty( routeCharacterList[ flont_num ].main_route_digest_file_name )
                                                            ? 0 : int.Parse( routeCharacterList[ flont_num ].main_route_digest_file_name );
        
        string digestFilePath                           = routeCharacterList[ flont_num ].main_route_digest_file_path;
        
        AppData.StoryPlayMode                           = Config.StoryPlayMode.Digest;
        StoryPlay( digestFilePath , digestFileName );
        
    }

    /// <summary>
    /// Plays the outline of the chosen stage in Outline mode. The route info is
    /// stageCharaList[charaID][type+1], for example key "2" for Sequel_1st, and its digest file
    /// name and path are used.
    /// </summary>
    public void OnSynopsisButton(){
        string stageId                                  = ConvertStorySelectTypeTOStageId( storySelectTypeData[ routeCharacterList[ flont_num ].charaID ] ).ToString();
        StoryCommonConfig.RouteInfo synopsisRouteInfo   = stageCharaList[ routeCharacterList[ flont_num ].charaID.ToString() ][ stageId ];
        
        int session_num                                 = string.IsNullOrEmpty( synopsisRouteInfo.main_route_digest_file_name )
                                                            ? 0 : int.Parse( synopsisRouteInfo.main_route_digest_file_name );
        
        string synopsisFilePath                         = synopsisRouteInfo.main_route_digest_file_path;
        
        AppData.StoryPlayMode                           = Config.StoryPlayMode.Outline;
        StoryPlay( synopsisFilePath , session_num );
    }

    /// <summary>
    /// Stores the front charaID, file path and id in AppData, sets story_play_status to 0 and fades
    /// to the story player. When the scene reopens with MainOutlineAndDigestEnd set,
    /// RouteListApiResult uses MainOutlineAndDigestCharaId to bring this character back to the
    /// front.
    /// </summary>
    public void StoryPlay( string url , int fileName )
    {
        AppData.MainOutlineAndDigestCharaId              = routeCharacterList[flont_num].charaID;// ダイジェスト終了後に画面を復元するために使う
        AppData.StoryFilePath                   = url;
        AppData.StoryFileID                     = fileName;
        PlayerPrefs.SetInt( "story_play_status" , 0 );
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)ConfigScene.TranceScene.StoryPlayerScene );
    }

    /// <summary>
    /// Stage ids are one above the type: Main gives 1 and Sequel_1st gives 2. stageCharaList keys
    /// are these numbers as strings.
    /// </summary>
    int ConvertStorySelectTypeTOStageId( StorySelectType type ){
        return (int)type + 1;
    }

    /// <summary>
    /// Same mapping, for the int stored in storySelectTypeData.
    /// </summary>
    int ConvertStorySelectTypeTOStageId( int storySelectType ){
        return storySelectType + 1;
    }

    #region DialogMethod

    /// <summary>
    /// Creates the popup once under Anchor at z -100, or closes the existing one first so it is
    /// reconfigured from scratch. Unity's object truth test treats a destroyed popup as absent, so
    /// a new one is made in that case. The close button is removed, Yes calls LoadLevelToTop on
    /// this object and No closes the popup itself. The label and small size are set before it is
    /// activated.
    /// </summary>
    public void OpenUpdateDataPopUp()
    {
        if( !PopUpWindowClone )
        {
            PopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"));
            GameObject objAnchor = GameObject.Find( NAME_ANCHOR );
            PopUpWindowClone.transform.parent = objAnchor.transform;
            PopUpWindowClone.transform.localScale = Vector3.one;
            PopUpWindowClone.transform.localPosition = new Vector3( 0 , 0 , CHARA_MINPOS_X );
        }
        else
        {
            PopUpWindowClone.SendMessage("Close");
        }
        PopUpWindowClone.SendMessage ( "CloseButtonDelete" );
        PopUpWindowClone.SendMessage ( "PUYNButton" , base.gameObject );
        PopUpWindowClone.SendMessage ( "PUYesButtonMethodSetter" , "LoadLevelToTop" );
        PopUpWindowClone.SendMessage("PUNoButtonObjectSetter",PopUpWindowClone);
        PopUpWindowClone.SendMessage("PUNoButtonMethodSetter","Close");
        PopUpWindowClone.SendMessage ( "PULabel" , "新しいストーリーが配信されています。\nトップ画面で更新しますか？" );
        PopUpWindowClone.SendMessage ( "SetSize" , "small" );
        PopUpWindowClone.SendMessage ( "Active" , true );
    }

    /// <summary>
    /// Yes handler of the update popup: closes it and fades to the top scene.
    /// </summary>
    public void LoadLevelToTop()
    {
        PopUpWindowClone.SendMessage ( "Close" );
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)ConfigScene.TranceScene.TopScene );
    }

    #endregion

    /// <summary>
    /// Both arrays are indexed by position in routeCharacterList. charaPos holds the slot each
    /// character occupies, with 0 as the front, and is a permutation of 0 to routeCount-1.
    /// charaNextPos holds the slot it moves to during FlickMove.
    /// </summary>
    private class CharaPosition {
        public      int[]           charaPos;
        public      int[]           charaNextPos;
        public CharaPosition( int routeCount ) {
            charaPos        = new int[ routeCount ];
            charaNextPos    = new int[ routeCount ];
        }
    }

}
