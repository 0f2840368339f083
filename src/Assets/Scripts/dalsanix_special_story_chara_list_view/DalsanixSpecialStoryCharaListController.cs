/*
 * Drives a screen where the player flicks between story routes fetched from a server, sees each
 * route's characters, title and clear icons, and then confirms one route. Awake registers the
 * template objects, reads and clears the flags left by a return from an outline story, caches the
 * button sprites and colliders, and calls the route list API. CallBackSpecialRouteListAPI stores
 * routeList and starts MoveToNext, which fades out, rebuilds the character container through
 * InitializeRouteContainer, fades in and sets state. Swipes and most buttons act only in state
 * Usual. The detail view is built by InitializeDetail, and a confirmed selection goes through a
 * popup and the select API, whose callback writes PlayerPrefs and loads the stage. Images are
 * fetched with WWW in ImgSetUrl, and the first failure opens a popup offering a reload or a return
 * to the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DalsanixSpecialStoryCharaListController : MonoBehaviour
{
    // API プロパティ
    public const string ApiSpecialRouteList = "dalsanix_special_route_list_api";         // APIルート一覧取得
    /// <summary>
    /// ExecuteAPI hands both names to dataAccess.CallApi. The list call sends no post data, and the
    /// select call sends the chosen route id under KeyRouteId.
    /// </summary>
    public const string ApiSpecialRouteSelect = "dalsanix_special_route_select_api";     // APIルート選択

    // テキスト
    private const string TextImgDownloadError     = "※通信エラー※\n\n通信状況の良い場所で\n再度アクセスしてください。\n\n画面の再読み込みを行いますか？\n※「いいえ」でトップへ戻ります"; // 画像ダウンロード時の通信エラーテキスト
    private const string TextTutorialSpecialCharaList = "Specialステージ解放\nおめでとう！\n横にフリックして好きな\nルートを選んでね♪";    // チュートリアルメッセージ

    // リソース
    private const string ResourcePathCharacter   = "chara_img";        //[Status] キャラクター表示
    private const string ResourcePathClearIcon   = "clear_icon";       //[Status] キャラクタークリアアイコン・解放アイコン表示
    private const string ResourcePathPopUpWindow = "Prefab/PopUpWindowDNGUI";   // ポップアップ
    
    // キー
    private const string KeyCharaData        = "chara_list";         // APIルート一覧とルートタイトルボタン　キャラクターデータ
    private const string KeyCharaImgPath     = "chara_img_path";     // APIルート一覧とルートタイトルボタン　キャラクター画像
    private const string KeyCharaPositionType = "chara_position_type";// APIルート一覧とルートタイトルボタン　キャラクター配置
    private const string KeyTarget = "target";                                               // [Utility] key 格納先オブジェクト
    /// <summary>
    /// This key is read from route data and is also used as the post key in the select request, so
    /// the server answer and the request share the same name.
    /// </summary>
    private const string KeyRouteId  = "m_route_id";           // ルートID                     
    private const string KeyCharaId  = "m_chara_id";           // キャラID
    private const string KeyClearStatus    = "clear_status";                                 // クリアステータス
    private const string KeyStoryFileUrl   = "story_file_url";                               // ビジュアルストーリー読込先
    private const string KeyStoryFileId    = "story_file_id";                                // ビジュアルストーリーファイルID   
    private const string KeyClearIconPath  = "clear_icon_path";                              // Chapter クリアアイコン
    private const string ObjectNameBonusButton  = "BonusButton";                             // ボーナスボタンオブジェクト名
    private const string ObjectNameDetailButton = "DetailButton";                            // 詳細ボタンボタンオブジェクト名

    // APIルートリスト
    private const string KeyRouteList = "route_list";     // ルートリスト
     
    // Image Url
    private const string KeyImgUrl   = "img_url";                                            // [Utility] key img Url
    private const string KeyImgScale = "img_scale";                                          // [Utility] key img size

    // 画像URL
    private static string PathSpecialCharaSelectImg     { get { return ApiConfig.ServerUrl + "img/dalsanix/"; } }                // トップ画面突破
    private const string PathBonusButton                = "/special_story_select/detail_button/BtnEveCharaBonus.png";             // ボーナスボタン
    private const string PathDetailButton               = "/special_story_select/detail_button/BtnEveCharaDetail.png";           // 詳細ボタン
    private const string PathBackground                 = "/special_story_select/detail_img/BgEveSpecialChara.png";              // 背景
    /// <summary>
    /// This path and PathRouteMessage have no extension, because the route id and ImgExtension are
    /// appended. Route 5 gives ".../DecoRouteName5.png".
    /// </summary>
    private const string PathRouteName                  = "/special_story_select/detail_img/DecoRouteName";                      // ルートタイトル文字
    private const string PathRouteMessage               = "/special_story_select/detail_img/DecoEveRouteText";                   // ルートタイトル下文字
    private const string PathRouteStory                 = "http://cdn.example/app_mat/story_file/dalsanix/";                      // ルートストーリー

    // ルート選択時の確認パネル
    private const string PATH_ROOT_SELECT_CHECK  = "Dalsanix/StoryCharaSelect/DalsanixRootSelectCheckPanel";    // プレハブのパス
    private const string ObjectNameClearLabel    = "ClearLabel";                                            // オブジェクト名

    // ボタン
    private const string PathRouteStoryButton           = "/special_story_select/detail_button/BtnEveRouteStory.png";            // ルートストーリーボタンボタン
    private const string PathRouteSelectButton          = "/special_story_select/detail_button/BtnEveRouteSelect.png";           // ルートセレクトボタンボタン
    /// <summary>
    /// InitializeDetail appends a character id to this prefix. Id 7 selects the sprite
    /// "BgCharaStart_7" from the atlas already on AtlasButton, and this is used only when a route
    /// has exactly one character whose id is from 1 to 15.
    /// </summary>
    private const string SpriteNameRouteSelectButton    = "BgCharaStart_";                                                       // キャラ画像なし時ルートセレクトボタン画像名
    private const string ObjectNameRouteSelectButton    = "RouteSelectButton";                                                   // ルートセレクトボタンオブジェクト名
    private const string ObjectNameRouteStoryButton     = "RouteStoryButton";                                                    // ルートストーリーボタンオブジェクト名
    private const string ObjectNameRouteMessage         = "RouteMessage";                                                        // ルートメッセージオブジェクト名
    private const string ObjectNameAtlasButton          = "AtlasButton";                                                         // AtlasButtonオブジェクト名
    private const string ObjectNameWebButton            = "WebButton";                                                           // WebButtonオブジェクト名

    // ContainerController 内での 参照用ObjecName
    private const string ObjectNameResourceCharaImg   = "ResourceCharaImg";                                                       // フォルダ名 プレファブ用のリソースフォルダ
    private const string ObjectNameResourceClearIcon  = "ResourceClearIcon";                                                      // フォルダ名 プレファブ用のリソースフォルダ
    private const string ObjectNameRouteName          = "RouteName";                                                              // 子オブジェクト名

    // パス
    private const string PathCharaImg                      = "/special_story_select/stand/stand";                              // キャラクター立ち絵
    private const string PathDetailCharaImg                = "/special_story_select/detail_img/BgEveChara";                    // キャラクター詳細画像

    // Other
    private const string ImgExtension = ".png";            // 画像URL拡張子

    // キャラがコンテナ上で浮いているように見える問題 深度ズレして隠れている部分があるので、下方向に位置をずらす
    private const float detailCharacterShiftPositionY = 60.0f;   // [Value]　詳細時のキャラクター

    /// <summary>
    /// If this is left unassigned in the inspector, Awake takes it from the same GameObject. It
    /// must exist before RouteListAPI runs, because ExecuteAPI dereferences it.
    /// </summary>
    [SerializeField] private DalsanixSpecialStoryCharaListDataAccess dataAccess;      // [Component] 通信クラス
    /// <summary>
    /// GetInstance maps each value to a key in the resource dictionary. MaxType is a count marker
    /// and has no mapping.
    /// </summary>
    public enum ResourceType
    {
        Character = 0,   //[Status] キャラクター表示
        ClearIcon,       // クリアアイコン・解放アイコン
        PopUpWindow,     // PopUpのプレファブ

        MaxType
    }

    /// <summary>
    /// Usual lets the arrows animate and lets swipes and the list buttons work. MoveToNext moves
    /// through FadeOut and FadeIn during a route change, and OnDetailButton sets Detail, which
    /// OnBackButton undoes.
    /// </summary>
    public enum DisplayState
    {
        Usual = 0,   // 通常画面
        Detail,      // ルート詳細画面
        FadeOut,     // フェードアウト
        FadeIn,      // フェードイン

        MaxState
    }

    // キャラテーブル等 UI Anchor
    [SerializeField] private Transform anchor;

    // PopUp
    private GameObject popUpWindow;

    // ロードアニメーション
    [SerializeField] private UnityEngine.Object loadAnimationPrefab;                // ロードアニメーションのプレファブ
    private GameObject loadAnimation;                                               // ロードアニメーションのインスタンス

    //  リソース
    private Dictionary<string, UnityEngine.Object> resource = new Dictionary<string, UnityEngine.Object>();

    // 左右の矢印
    [SerializeField] private Transform leftArrow;
    [SerializeField] private Transform rightArrow;
    /// <summary>
    /// This is the phase of the arrow sine wave. It advances only while state is Usual, so the
    /// arrows pause during fades and in the detail view.
    /// </summary>
    private float time;
    /// <summary>
    /// This distance is in screen pixels, the unit of Input.mousePosition. A horizontal drag longer
    /// than 125 pixels counts as a swipe.
    /// </summary>
    private float SwipeLength = 125.0f;                             // タップされてると認識する間隔
    /// <summary>
    /// The arrows sit at ±(320 + 15·sin(time)), so the right arrow swings between x 305 and 335. At
    /// 5 radians per second, one full swing takes about 1.26 s.
    /// </summary>
    private float DefaultArrowPositionX = 320.0f;                   // 左右の矢印のデフォルトポジション位置
    private float ArrowSpeed  = 5.0f;                               // 矢印移動速度
    private float ArrowLength = 15.0f ;                              // 矢印移動幅

    // ルート選択データ
    private int routeListIndex;
    /// <summary>
    /// This list stays null until CallBackSpecialRouteListAPI runs. MoveToNext and the button
    /// handlers index into it without a null check.
    /// </summary>
    private IList routeList;
    /// <summary>
    /// InitializeCharacterPositionData fills slots 1 to 12. Position types from the server outside
    /// that range fall back to slot 8.
    /// </summary>
    private Dictionary<int, Vector3> charaPositionData = new Dictionary<int, Vector3>();

    // Character Container
    [SerializeField] private GameObject buttonContainer;
    [SerializeField] private GameObject detailContainer;

    // Detail Container
    [SerializeField] private GameObject nameSprite;
    [SerializeField] private GameObject messageSprite;
    [SerializeField] private GameObject charaContainer;
    [SerializeField] private GameObject sceneBackground;

    // 座標
    private readonly Vector3 defaultCharaImgScale = new Vector3(460.0f, 720.0f, 1.0f);      // キャラクター表示サイズ
    /// <summary>
    /// This is recomputed for each route from its character count, and it is applied to each stand
    /// image after download.
    /// </summary>
    private Vector3 charaScale = Vector3.zero;                                              // 立ち絵サイズ
    /// <summary>
    /// Each character shrinks the stand images by this factor, so n characters give 0.92^n of
    /// defaultCharaImgScale.
    /// </summary>
    private float Scaling = 0.92f;                                                          // 立ち絵サイズ
    private Vector3 tapPoint = Vector3.zero;                                                // タップ位置
    private Vector3 swipe = Vector3.zero;                                                   // スワイプ位置
    private DisplayState state;

    // ルートリスト　テーブル
    [SerializeField] private UITable table;
    /// <summary>
    /// Both table positions are base points. TablePositionSet moves them down by half the summed
    /// height of the active table children.
    /// </summary>
    private readonly Vector3 tablePositionRouteList = new Vector3(-360.0f, 45.0f, -20.0f);       // ルート詳細
    private readonly Vector3 tablePositionDetail = new Vector3(-380.0f, 0.0f, -20.0f);           // ルート詳細
    
    // ルート詳細用    　グリッド
    [SerializeField] UIGrid iconGrid;
    /// <summary>
    /// This is the starting position of the clear icon grid. InitializeDetail moves its x left by
    /// half the width of the extra cells, so the icons stay centred on this point.
    /// </summary>
    private readonly Vector3 iconGridOffSet = new Vector3(175.0f, -110.0f, 0.0f);                // オフセット位置

    // タップ動作
    private bool onPress;              //[Status] タップされているか
    /// <summary>
    /// Awake sets this when returning from an outline story. The list callback then jumps to the
    /// stored route, and MoveToNext opens the detail view straight away and clears the flag.
    /// </summary>
    private bool outLineEnd;           // チュートリアルXからの戻り
    private float FadeSpeed  = 5.0f;                                        // 明るくなり始める前倒し幅
    private float FadeInAlpha = 0.01f;                                      // フェードイン時のα値
    private float FadeOutAlpha = 0.99f;                                     // フェードアウト時のα値    

    // ゲーム外連携
    private int outLineRouteId = -1;

    // API出力確認ポップアップ
    private bool openErrorPopUp;            // ポップアップ開くべきか

    // ルート選択API
    private int selectRouteId;

    // 初回フェード
    private bool isFirstFade = true;

    // ボーナスボタン詳細ボタン
    private UISprite bonusSprite;
    /// <summary>
    /// Awake takes these sprites from the first child of the two buttons under buttonContainer. The
    /// colliders below come from the button objects themselves, and each pair is dimmed and
    /// disabled together when a route's condition is unmet.
    /// </summary>
    private UISprite detailSprite;

    // 押せるかどうか
    private BoxCollider bonusCollider;
    private BoxCollider detailCollider;

    // DetailViewの立ち絵倍率
    private float detailCharaScaleRate = 1.0f;

    // 押せる明度・押せない明度
    private Color onColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// About 39% brightness with full alpha. It is used to grey out buttons and characters of a
    /// route whose unlock condition is not met.
    /// </summary>
    private Color offColor = new Color(0.39f, 0.39f, 0.39f, 1.0f);

    //-----------------------------------------------------------------------------------
    // Method
    //-----------------------------------------------------------------------------------

    public DisplayState State
    {
       get { return state; }
    }


    /// <summary>
    /// The order matters here. The templates must be in the resource dictionary before GetInstance
    /// runs, and the position table must be filled before the API answer can reach
    /// InitializeRouteContainer.
    /// </summary>
    private void Awake()
    {
        // インスタンス格納
        Transform resourceCharaImg = anchor.FindChild(ObjectNameResourceCharaImg);
        // Because scene children are registered under the Character and ClearIcon keys,
        // GetInstance clones these templates and never loads those two from Resources.
        resource.Add(ResourcePathCharacter, resourceCharaImg.gameObject);

        Transform resourceClearIcon = anchor.FindChild(ObjectNameResourceClearIcon);
        resource.Add(ResourcePathClearIcon, resourceClearIcon.gameObject);

        // 外部連携したかどうか
        if(AppData.isDalsanixOutlineEnd)
        {
            // The stored route id is copied before the shared flags are reset, so the return is
            // handled only once and a later visit starts at the first route.
            outLineRouteId = AppData.DalsanixOutlineRouteId;
            outLineEnd = true;

            // 読み込んだフラグを戻す
            AppData.isDalsanixOutlineEnd     = false;
            AppData.DalsanixOutlineRouteId   = 0;
        }

        // ボタンのスプライト・コライダーを取得
        bonusSprite   = buttonContainer.transform.FindChild(ObjectNameDetailButton).GetChild(0).GetComponent<UISprite>();
        detailSprite  = buttonContainer.transform.FindChild(ObjectNameBonusButton).GetChild(0).GetComponent<UISprite>();
        bonusCollider = buttonContainer.transform.FindChild(ObjectNameDetailButton).GetComponent<BoxCollider>();
        detailCollider = buttonContainer.transform.FindChild(ObjectNameBonusButton).GetComponent<BoxCollider>();

        // 通信用データアクセスクラスを取得
        if (null == this.dataAccess)
        {
            this.dataAccess = this.gameObject.GetComponent<DalsanixSpecialStoryCharaListDataAccess>();
        }

        // キャラクター配置情報を初期化する
        InitializeCharacterPositionData();

        // API実行
        RouteListAPI();
    }

    // Update is called once per frame
    void Update()
    {
        // 通常動作時
        if (state == DisplayState.Usual)
        {
            // 矢印アニメーション処理
            UpdateArrow();
        }
    }

    /// <summary>
    /// Both arrows use the same sine offset with opposite signs, so they move apart and together in
    /// mirror image. time grows without bound, but only its sine is used.
    /// </summary>
    private void UpdateArrow()
    {
        // 矢印アニメーション
        float SinX = Mathf.Sin(time) * ArrowLength;

        // 矢印位置を算出する
        leftArrow.localPosition  = new Vector3(-DefaultArrowPositionX - SinX, leftArrow.localPosition.y, leftArrow.localPosition.z);
        rightArrow.localPosition = new Vector3(DefaultArrowPositionX  + SinX, rightArrow.localPosition.y, rightArrow.localPosition.z);

        // 時間を計算する
        time += ArrowSpeed * Time.deltaTime;
    }

    //-----------------------------------------------------------------------------------
    // プレファブ 生成/格納
    //-----------------------------------------------------------------------------------

    /// <summary>
    /// 引数Xのインスタンス生成を行います
    /// </summary>
    /// <param name="type">初期化するリソースタイプ</param>
    /// <param name="setParent">格納先オブジェクトのトランスフォーム</param>
    /// <param name="setPosition">配置する座標</param>
    /// <returns>初期化が終了したオブジェクト</returns>
    public GameObject GetInstance(ResourceType type, Transform setParent, Vector3 setPosition)
    {

        // ゲームオブジェクト・名称格納用
        UnityEngine.Object obj;
        string resourceName = string.Empty;

        switch (type)
        {
            case ResourceType.Character: // キャラクター表示
                resourceName = ResourcePathCharacter;
                break;

            case ResourceType.ClearIcon: // キャラクタークリアアイコン・解放アイコン表示
                resourceName = ResourcePathClearIcon;
                break;

            case ResourceType.PopUpWindow:  // PopUp Windowのプレファブリソース
                resourceName = ResourcePathPopUpWindow;
                break;

            default:
                break;
        }


        // 所持チェック
        if (!resource.ContainsKey(resourceName))
        {
            // The catch covers exceptions from Resources.Load and from Add. After logging, the
            // method returns null, so callers that use the result straight away depend on this
            // path not being taken.
            try
            {
                resource.Add(resourceName, UnityEngine.Resources.Load(resourceName));
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + " : Stack Trace : " + e.StackTrace);
                return null;
            }
        }

        // Object生成
        obj   = Instantiate(resource[resourceName]) as UnityEngine.Object;
        GameObject instance = obj as GameObject;

        // オブジェクトのセットアップ
        instance.transform.parent        = setParent;
        instance.transform.localScale    = Vector3.one;
        instance.transform.localPosition = setPosition;

        return instance;
    }

    // ルートリストの取得
    // dalsanix_special_route_list_api
    private void RouteListAPI()
    {
        // API実行
        ExecuteAPI(ApiSpecialRouteList, null);
    }

    // API実行
    private void ExecuteAPI(string api, IDictionary postData)
    {
        // APIを実行する
        this.dataAccess.CallApi = api;
        this.dataAccess.SendData = postData;
        this.dataAccess.ApiBegin(false);
        return;
    }

    // ルートリストAPIコールバック
    // exe_special_route_viewer dalsanix_special_route_list_api
    public void CallBackSpecialRouteListAPI(IDictionary receiveData)
    {
        if ( !Helper.IsEmpty(receiveData, KeyRouteList) )
        {
            // ボタンなどの格納
            // APIから取得したデータをInitializeDetail等で、ルート番号で番号指定して格納する
            routeList = receiveData[KeyRouteList] as IList;
            // When returning from an outline story, the first route whose m_route_id equals the
            // stored id becomes the start route. With no match, routeListIndex keeps its value of
            // 0.
            if(outLineEnd)
            {
                // デフォルト
                IDictionary routeData = null;

                for(int i = 0; i < routeList.Count; i++)
                {
                    routeData = routeList[i] as IDictionary;

                    if( !(Helper.IsEmpty(routeData, KeyRouteId)) && (outLineRouteId == Convert.ToInt32(routeData[KeyRouteId])) )
                    {
                        routeListIndex = i;
                        break;
                    }
                }
            }
            // デフォルト
            IDictionary iRouteData = null;

            // 指定したルート番号のデータのみ取得
            iRouteData = (IDictionary)routeList[routeListIndex];

            // テーブル上のボタン
            Transform bonus = buttonContainer.transform.FindChild(ObjectNameBonusButton).GetChild(0);
            // Each of these image loads is its own coroutine and is not awaited, so the bonus,
            // detail and background images download alongside the first route change.
            StartCoroutine(ImgSetUrl(PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathBonusButton,
                                     bonus.gameObject, bonus.localPosition, bonus.localPosition));

            Transform detail = buttonContainer.transform.FindChild(ObjectNameDetailButton).GetChild(0);
            StartCoroutine(ImgSetUrl(PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathDetailButton,
                                     detail.gameObject, detail.localPosition, detail.localPosition));

            // 解放条件を満たしていなければ、ボタンを非活性化
            if (!Convert.ToBoolean(iRouteData["is_condition_satisfied"]))
            {
                bonusSprite.color = offColor;
                bonusCollider.enabled = false;

                detailSprite.color = offColor;
                detailCollider.enabled = false;
            }

            // 背景
            StartCoroutine(ImgSetUrl(PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathBackground,
                                     sceneBackground, sceneBackground.transform.localPosition, sceneBackground.transform.localPosition));

            // ルート情報を切り替え
            StartCoroutine(MoveToNext(routeListIndex, SwipeDirection.Left));
        }
    }

    // ルート選択APIコールバック
    // exe_special_route_viewer dalsanix_special_route_select_api
    public void CallBackSpecialRouteSelectAPI(IDictionary receiveData)
    {
        // A null answer leaves the player on this screen with the popup already closed.
        if( (null == receiveData) )
        {
            return;
        }

        // The current level is saved as the return scene, and the route id stored when the request
        // was sent becomes the active route.
        PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
        PlayerPrefs.SetInt("m_dalsanix_route_id", selectRouteId);

        // キャラID
        int imgCharaId = 0;
        if(!Helper.IsEmpty(receiveData, KeyCharaId))
        {
            imgCharaId = Convert.ToInt32(receiveData[KeyCharaId]);
        }

        // The character id is written only when the answer has a positive one, so otherwise the
        // value already in PlayerPrefs stays.
        if(imgCharaId > 0)
        {
            PlayerPrefs.SetInt("m_dalsanix_chara_id", imgCharaId);
        }

        // クリアフラグを消す
        if(PlayerPrefs.HasKey("is_dalsanix_route_clear"))
        {
            PlayerPrefs.DeleteKey("is_dalsanix_route_clear");
        }

        // ミッションタイプを消す
        if(PlayerPrefs.HasKey("dalsanix_mission_type"))
        {
            PlayerPrefs.DeleteKey("dalsanix_mission_type");
        }

        PlayerPrefs.Save();
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)(GlobalDefine.Level.FirstStage));
    }

    //-----------------------------------------------------------------------------------
    // Data設定
    //-----------------------------------------------------------------------------------

    // キャラクター配置情報を初期化する
    private void InitializeCharacterPositionData()
    {
        // The slots form three columns (x -145, -30, 75) by four rows (y 20, -40, -100, -160). z
        // runs from -1 to -12, so a higher slot number is placed nearer the camera.
        charaPositionData.Add(1,  new Vector3(-145, 20, -1));
        charaPositionData.Add(2,  new Vector3(-30,  20, -2));
        charaPositionData.Add(3,  new Vector3(75,   20, -3));
        charaPositionData.Add(4,  new Vector3(-145,-40, -4));
        charaPositionData.Add(5,  new Vector3(-30, -40, -5));
        charaPositionData.Add(6,  new Vector3(75,  -40, -6));
        charaPositionData.Add(7,  new Vector3(-145,-100, -7));
        charaPositionData.Add(8,  new Vector3(-30,-100, -8));
        charaPositionData.Add(9,  new Vector3(75, -100, -9));
        charaPositionData.Add(10, new Vector3(-145, -160, -10));
        charaPositionData.Add(11, new Vector3(-30, -160, -11));
        charaPositionData.Add(12, new Vector3(75, -160, -12));

    }

    //-------------------------------------------------------------------------
    // DisplayCharacter 表示要素の取得
    //-------------------------------------------------------------------------

    // キャラクター立ち絵のスケール値を算出する
    private Vector3 InitializeCharacterScale(int numberOfChara)
    {
        // The factor is 0.92 raised to the character count. For 2 characters it is 0.8464, giving
        // a scale of about 389.3 × 609.4 × 1. For 0 characters it stays 1, and it is also stored
        // in detailCharaScaleRate.
        float magni = 1.0f;

        // 倍率
        for(int i = 1; i <= numberOfChara; i++)
        {
           magni = magni * Scaling;
        }

        detailCharaScaleRate = magni;

        return new Vector3(defaultCharaImgScale.x * magni, defaultCharaImgScale.y * magni, defaultCharaImgScale.z);
    }

    /// <summary>
    /// This builds the list view for one route. It does nothing if routeList is null or empty, the
    /// index is out of range, the entry is null, or the route has no chara_list.
    /// </summary>
    private IEnumerator InitializeRouteContainer(int index)
    {
        //  　返却値格納用 Dictionary を新規作成
        IDictionary routeData = null;

        // ユーザカードリスト取得
        if(null != routeList && routeList.Count != 0 && routeList.Count > index && (null != routeList[index]))
        {
            // 指定したルート番号のデータのみ取得
            routeData = (IDictionary)routeList[index];

            // ルートデータからキャラクターリスト取得
            IDictionary charaList = (Helper.IsEmpty(routeData, KeyCharaData) ? null : routeData[KeyCharaData] as IDictionary);
            if(null != charaList)
            {
                // 立ち絵サイズ算出
                charaScale = InitializeCharacterScale(charaList.Count);

                // キャラリスト数分回す　ハンドリング処理は省略
                IDictionary charaData = null;
                string imgPath = null;
                GameObject chara = null;
                int positionType = -1;
                List<Dictionary<string, object>> imgDownloadList = new List<Dictionary<string, object>>();
                Dictionary<string, object> imgData = null;
                // Each key of chara_list is a character id, and its value is a slot number. A
                // missing or out-of-range slot becomes 8, the middle of the third row at (-30,
                // -100). int.Parse throws on a key that is not a number, and ids below 1 get no
                // image.
                AotSafe.ForEach( charaList.Keys, (string charaId) => 
                {
                    positionType = (Helper.IsEmpty(charaList, charaId) ? -1 : Convert.ToInt32(charaList[charaId]));

                    // 範囲外の位置指示子は中央下段に配置する
                    if((positionType <= 0) || (positionType > 12))
                    {
                        positionType = 8;
                    }

                    // 位置指示子・キャラクター画像ダウンロード情報を取得する
                    if((charaPositionData.ContainsKey(positionType)) && (int.Parse(charaId) >= 1))
                    {
                        // キャラクターリソース取得
                        chara = GetInstance(ResourceType.Character, charaContainer.transform, charaPositionData[positionType]);
                        UISprite sprite = chara.GetComponent<UISprite>();
                        // The sprite depth equals the slot number, so characters in later rows and
                        // columns draw over earlier ones, matching the z order in
                        // charaPositionData.
                        sprite.depth = positionType;

                        // キャラサイズ・配置設定
                        chara.transform.localScale = charaScale;

                        // 開放条件未達成かどうか
                        if(!Convert.ToBoolean(routeData["is_condition_satisfied"]))
                        {
                            // For a locked route, each character is greyed and its collider is
                            // enabled. The collider state for unlocked routes comes from the
                            // template.
                            chara.GetComponent<BoxCollider>().enabled = true;
                            sprite.color = offColor;
                        }

                        // Downloads are queued instead of started here, so ImgDownLoad can fetch
                        // them one after another under one load animation and then apply
                        // charaScale.
                        imgData = new Dictionary<string, object>();
                        imgData.Add(KeyImgUrl, PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathCharaImg + charaId + ImgExtension);
                        imgData.Add(KeyTarget, chara);
                        imgData.Add(KeyImgScale, charaScale);
                        imgDownloadList.Add(imgData);
                    }
                });

                // 開放条件未達成かどうか
                if(!Convert.ToBoolean(routeData["is_condition_satisfied"]))
                {
                    bonusSprite.color = offColor;
                    bonusCollider.enabled = false;

                    detailSprite.color = offColor;
                    detailCollider.enabled = false;
                }
                else
                {
                    bonusSprite.color = onColor;
                    bonusCollider.enabled = true;

                    detailSprite.color = onColor;
                    detailCollider.enabled = true;
                }

                //-------------------------------------------------------------------------
                // DisplayMessage 表示要素の取得
                //-------------------------------------------------------------------------

                // ルートタイトル
                if(!Helper.IsEmpty(routeData, KeyRouteId))
                {
                    // ルートタイトルのAtlasを削除する(キャラ画像とルート名画像は同じAtlasを使うため2枚目を表示しようとするとエラーになるのを対策)
                    nameSprite.GetComponent<UISprite>().atlas = null;
                    DestoryUIAtlasListt(nameSprite);

                    // ダウンロード
                    string nameUrl = PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathRouteName + Convert.ToString(routeData[KeyRouteId]) + ImgExtension;
                    Dictionary<string, object> nameImgData = new Dictionary<string, object>();
                    nameImgData.Add(KeyImgUrl, nameUrl);
                    nameImgData.Add(KeyTarget, nameSprite);
                    imgDownloadList.Add(nameImgData);
                }

                //-------------------------------------------------------------------------
                // ルート一覧情報設定処理
                // 順番が依存関係ある箇所は、ダウンロード実行後
                //-------------------------------------------------------------------------
                // ダウンロードする
                yield return StartCoroutine(ImgDownLoad(imgDownloadList));

                yield return null;

                // テーブル座標再設定
                table.repositionNow = true;
                // ルートボタンを更新する
                table.gameObject.transform.localPosition = TablePositionSet(tablePositionRouteList);
            }
        }
    }

    /// <summary>
    /// This builds the detail view of one route: stand images, the select button, the route
    /// message, clear icons and the story button. The old icons are destroyed and detached first so
    /// that the grid starts from an empty origin.
    /// </summary>
    private IEnumerator InitializeDetail(int index)
    {
        // グリッド再設定・格納アイコン削除
        // Grid解除して数値を更新しないと原点がずれる
        DestoryChildren(iconGrid.transform);
        iconGrid.transform.DetachChildren();

        //  返却値格納用 Dictionary を新規作成
        IDictionary routeData = null;

        // ユーザカードリスト取得
        if(null != routeList && routeList.Count != 0 && routeList.Count > index && (null != routeList[index]))
        {
            bool downloadFlag = false;
            // 指定したルート番号のデータのみ取得
           routeData = (IDictionary)routeList[index];

            // ルートデータからキャラクターリスト取得
            IDictionary charaList = (Helper.IsEmpty(routeData, KeyCharaData) ? null : routeData[KeyCharaData] as IDictionary);
            if(null != charaList && charaList.Count != 0)
            {
                // ルートセレクトボタン・オブジェクト格納
                Transform atlasButton = detailContainer.transform.FindChild(ObjectNameRouteSelectButton).FindChild(ObjectNameAtlasButton);
                Transform webButton   = detailContainer.transform.FindChild(ObjectNameRouteSelectButton).FindChild(ObjectNameWebButton);

                // 読み込むキャラ画像数が1か2か
                if(1 == charaList.Count)
                {
                    // キャラクターIDの取得
                    string[]  keyArray = new string[1];
                    charaList.Keys.CopyTo(keyArray, 0);
                    string key = Convert.ToString(keyArray.GetValue(0));
                    int charaId = int.Parse(key);

                    // リストにダウンロードするデータが含まれるか
                    if ((1 <= charaId) && (charaId <= 15))
                    {
                        // UIAtlasへ設定
                        atlasButton.gameObject.SetActive(true);
                        atlasButton.GetComponent<UISprite>().spriteName = SpriteNameRouteSelectButton + charaId;

                        // WebButtonの設定
                        webButton.gameObject.SetActive(false);

                    }
                    else
                    {
                        // 登録したキャラがダウンロードしたリスト内に含まれるか
                        downloadFlag = true;
                    }
                }
                else
                {
                    // 2枚表示 ダウンロードフラグon
                    downloadFlag = true;
                }

                // ルートデータのキャラ情報をセットする　取得した順番に画像配置
                Transform target  = null;
                int imgCharaId    = 0;
                int childIndex    = 0;
                string url        = string.Empty;
                int positionType  = 0;
                Vector3 setPosition = Vector3.zero;
                // Each key is paired with the charaContainer child at the same position in the
                // loop. childIndex advances even for skipped keys, so the pairing follows key
                // order, and keys beyond childCount get no image.
                foreach(string key in charaList.Keys)
                {
                    // キャラクター立ち絵の親オブジェクト取得
                    if(!string.IsNullOrEmpty(key) && (charaContainer.transform.childCount > childIndex) && !Helper.IsEmpty(charaList, key))
                    {
                        // 親オブジェクト取得
                        target = charaContainer.transform.GetChild(childIndex);

                        // 位置決め
                        positionType = Convert.ToInt32(charaList[key]);
                        if(positionType <= 0 || positionType > 12)
                        {
                            positionType = 8;
                        }

                        // The same fallback as the list view applies, so a slot outside 1 to 12
                        // uses slot 8's position.
                        setPosition = new Vector3(charaPositionData[positionType].x,
                                                  charaPositionData[positionType].y,
                                                  charaPositionData[positionType].z);

                        // ダウンロードキー
                        imgCharaId = Convert.ToInt32(key);

                        // URLパスを作る
                        url = PathSpecialCharaSelectImg + PlayerPrefs.GetInt("dalsanix_stage_id").ToString() + PathDetailCharaImg + imgCharaId + ImgExtension;

                        // 立ち絵に大きさを設定して、画像をスケール比を指定してダウンロードする 位置設定あり
                        StartCoroutine(DownloadImgAndSetScale(url, target.gameObject, setPosition, detailCharaScaleRate));
                    }

                    childIndex++;
                }

                // ダウンロードルートの設定
                if(downloadFlag)
                {
                    // UIAtlas を非表示にする
                    atlasButton.gameObject.SetActive(false);

                    // WebButtonを表示する
                    webButton.gameObject.SetActive(true);

                    // 一度のみ取得
                    if(null == webButton.GetComponent<UIAtlas>())
                    {
                        // URLパスを作る
                        string path = PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathRouteSelectButton;
                        yield return StartCoroutine (ImgSetUrl(path, webButton.gameObject, webButton.localPosition, webButton.localPosition));
                    }
                }
            }

            // ルートメッセージ処理
            if(!Helper.IsEmpty(routeData, KeyRouteId) && (null == charaList || charaList.Count != 2) )
            {
                messageSprite.SetActive(true);
                table.Reposition();

                // ルートメッセージハンドリング
                int routeId = Convert.ToInt32(routeData[KeyRouteId]);

                // メッセージ名作成
                string routeMessagePath = PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathRouteMessage + routeId + ImgExtension;
                yield return StartCoroutine (ImgSetUrl(routeMessagePath, messageSprite.gameObject, messageSprite.transform.localPosition, messageSprite.transform.localPosition));
            }
            else
            {
                // メッセージを非活性化
                messageSprite.SetActive(false);
            }

            yield return null;

            // グリッドを作る前に、テーブルを再設定する
            table.gameObject.transform.localPosition = TablePositionSet(tablePositionDetail);
            table.Reposition();

            // ルートクリアアイコン処理
            IList clearStatus = routeData[KeyClearStatus] as IList;
            if(null != clearStatus)
            {
                string url      = null;
                GameObject icon = null;
                Vector3 gridPosition = iconGridOffSet;

                for(int i = 0; i < clearStatus.Count; i++)
                {
                    // クリアアイコンURLパスを作る
                    url = "http://cdn.example/" + (!Helper.IsEmpty(clearStatus, i) ? Convert.ToString(clearStatus[i]) : string.Empty);

                    icon = GetInstance(ResourceType.ClearIcon, iconGrid.transform, Vector3.zero);
                    yield return StartCoroutine(NGUIImageSetter.ImgSetUrl(url, icon, icon.transform.localPosition, icon.transform.localPosition));

                    // グリッド位置再計算
                    gridPosition = iconGridOffSet;
                    // The grid is shifted left by half the span of the extra cells. With 3 icons
                    // and a cell width of 100, x becomes 175 − 100 = 75. Because this runs after
                    // each icon, the last pass sets the final position.
                    gridPosition.x -= (clearStatus.Count - 1) * iconGrid.cellWidth * 0.5f;
                    iconGrid.transform.localPosition = gridPosition;
                    iconGrid.Reposition();
                }
            }

            // ルートストーリーボタン
            Transform routeStoryButton = detailContainer.transform.FindChild(ObjectNameRouteStoryButton).GetChild(0);

            // 一度のみ取得
            if(null == routeStoryButton.GetComponent<UIAtlas>())
            {
                // URLパスを作る
                string path = PathSpecialCharaSelectImg + (PlayerPrefs.GetInt("dalsanix_stage_id")).ToString() + PathRouteStoryButton;
                yield return StartCoroutine (ImgSetUrl(path, routeStoryButton.gameObject, routeStoryButton.localPosition, routeStoryButton.localPosition));
            }
        }
    }

    /// <summary>
    /// Old UIAtlas components are removed, a new image is loaded through NGUIImageSetter without
    /// the local spinner or the error popup, and the target is moved to position. Unless scaleRate
    /// is 0 or less, the target is then scaled to the sprite's pixel size times the rate, so a
    /// 500×800 sprite at 0.8464 becomes 423.2 × 677.12.
    /// </summary>
    private IEnumerator DownloadImgAndSetScale(string url, GameObject target, Vector3 position, float scaleRate)
    {
        // Nullチェック
        if(string.IsNullOrEmpty(url) || (null == target))
        {
            yield break;
        }
        
        // ダウンロード　取得サイズが画像ファイルそのものの大きさなので指定サイズで表示

        // Atlasを全削除
        UIAtlas sprite = target.GetComponent<UIAtlas>();
        if(null != sprite)
        {
            Destroy(sprite);
            sprite = null;
        }

        // アトラスを作る
        yield return StartCoroutine(NGUIImageSetter.ImgSetUrl(url, target, target.transform.localPosition, target.transform.localPosition));

        // 位置設定
        target.transform.localPosition = position;

        if(scaleRate <= 0.0f)
        {
            yield break;
        }

        // ピクセルサイズの取り直し
        sprite = target.GetComponent<UIAtlas>();
        sprite.pixelSize = 1.0f;
        UIAtlas.Sprite sData = target.GetComponent<UISprite>().GetAtlasSprite();
        Vector2 size = new Vector2(sData.outer.width, sData.outer.height);

        // サイズを設定する
        target.transform.localScale = new Vector3(size.x * scaleRate, size.y * scaleRate, 1.0f);
    }

    // 共通ダウンロード箇所
    private IEnumerator ImgDownLoad(List<Dictionary<string, object>> downloadList)
    {
        if(null == downloadList || downloadList.Count == 0)
        {
            yield break;
        }

        // ロード処理を開始 ロード文言
        loadAnimation = GetLoadAnimation(loadAnimation);

        // キャラクター画像のロード
        string path = null;
        GameObject target = null;
        foreach(Dictionary<string, object> data in downloadList)
        {
            // ダウンロード先情報取得
            if(data.ContainsKey(KeyImgUrl) && (data[KeyImgUrl] != null) && data.ContainsKey(KeyTarget) && (data[KeyTarget] != null))
            {
                path    = Convert.ToString(data[KeyImgUrl]);
                target = data[KeyTarget] as GameObject;

            }
            else
            {
                continue;
            }

            // ImgSetUrl places the image at the target's current local position, so the slot
            // positions set by GetInstance are kept.
            yield return StartCoroutine(ImgSetUrl(path, target, target.transform.localPosition, target.transform.localPosition));

            // サイズが指定されていたら、設定サイズを反映する
            if(!Helper.IsEmpty(data, KeyImgScale))
            {
                target.transform.localScale = (Vector3)data[KeyImgScale];
            }
        }

        // 情報リストをクリアする
        downloadList.Clear();

        // ロード処理 完了
        loadAnimation.SetActive(false);
    }

    // Detail Viewページ用スワイプ動作
    public void OnDrag()
    {
        if(state != DisplayState.Usual)
        {
            return;
        }

        // 初回ドラッグ
        if(!onPress)
        {
            // onPress is cleared by OnRelease and at the end of MoveToNext, so the following drag
            // measures from a new start point.
            tapPoint = Input.mousePosition;
            onPress = true;
        }
        else  // 2回目以降
        {
            swipe = Input.mousePosition - tapPoint;

            // スワイプしたら
            if(Mathf.Abs(swipe.x) > SwipeLength)
            {
                // 右スワイプしたなら
                if(swipe.x <= 0.0f)
                {
                    OnRight();
                }
                // 左スワイプしたなら
                else
                {
                    OnLeft();
                }
            }
        }
    }

    // ルートリストページ用スワイプ動作 OnPressで呼び出し
    public void OnRelease()
    {
        onPress = false;
        
    }

    // 左スワイプ時の動き
    public void OnLeft()
    {
        if(state == DisplayState.Usual)
        {
            StartCoroutine(MoveToNext(routeListIndex - 1, SwipeDirection.Left));
        }
    }

    // 右スワイプ時の動き
    public void OnRight()
    {
        if(state == DisplayState.Usual)
        {
            // This shows the next route. MoveToNext ignores an index past the end of routeList.
            StartCoroutine(MoveToNext(routeListIndex + 1, SwipeDirection.right));
        }
    }

    /// <summary>
    /// The direction controls only which way the wave fade slides. Left maps to Vector2.right, and
    /// right maps to its negative.
    /// </summary>
    private enum SwipeDirection
    {
        Left = 0,
        right
    }

    // 次へ移る
    private IEnumerator MoveToNext(int nextIndex, SwipeDirection direction)
    {
        if(!((0 <= nextIndex) && (nextIndex < routeList.Count)))
        {
            yield break;
        }
        // フェード中
        else if(FadeManager.Instance.GetActive())
        {
            yield break;
        }

        // 方向
        Vector2 fadeDirection = Vector2.one;
        if(direction == SwipeDirection.Left)
        {
            fadeDirection = Vector2.right;
        }
        else if(direction == SwipeDirection.right)
        {
            fadeDirection = -Vector2.right;
        }

        // 状態変更
        state = DisplayState.FadeOut;

        // 1回目はすでに見えているので、2回目以降にする
        if(isFirstFade)
        {
            isFirstFade = !isFirstFade; 
        }
        else
        {
            yield return StartCoroutine(FadeManager.Instance.FadeOut(FadeManager.FadeType.Wave, fadeDirection));
        }

        // ルート変更処理
        // 矢印動作
        if(nextIndex == 0)
        {
            // The left arrow is hidden on the first route and the right arrow on the last, so a
            // list with one route shows neither.
            leftArrow.gameObject.SetActive(false);
        }
        else
        {
            leftArrow.gameObject.SetActive(true);
        }

        if(nextIndex == (routeList.Count - 1))
        {
            rightArrow.gameObject.SetActive(false);
        }
        else
        {
            rightArrow.gameObject.SetActive(true);
        }

        // 残存するルート立ち絵をすべて消す
        DestoryChildren(charaContainer.transform);

        // ルートコンテンツ生成 情報再取得(ルートを切り替え終わるまで待つ)
        yield return StartCoroutine (InitializeRouteContainer (nextIndex));

        // ルートの切り替え終了
        routeListIndex = nextIndex;

        if(outLineEnd)
        {
             // OnDetailButton accepts this call during a fade only because outLineEnd is still
             // true. The detail view is built before the fade in, and state is set to Detail
             // below.
             OnDetailButton();
        }

        // 状態変更
        state = DisplayState.FadeIn;
        yield return StartCoroutine(FadeManager.Instance.FadeIn(FadeManager.FadeType.Wave, fadeDirection));

        // 変数初期化
        swipe = Vector3.zero;
        onPress = false;

        if(outLineEnd)
        {
            // 状態変更
            state = DisplayState.Detail;
            outLineEnd = false;
        }
        else
        {
            // 状態変更
            state = DisplayState.Usual;
        }

        // チュートリアルを表示するかどうか
        if(!PlayerPrefs.HasKey("dalsanix_tutorial_special_chara_list") ||
           (PlayerPrefs.GetInt("dalsanix_tutorial_special_chara_list") == 0))
        {
            // チュートリアル表示
            DisplayTutorialSpecialCharaListComment();
        }
    }

    //-----------------------------------------------------------------------------------
    // ボタン処理
    //-----------------------------------------------------------------------------------

    /// <summary>
    /// 子オブジェクトをすべて削除する
    /// </summary>
    /// <param name="parent">一括削除するオブジェクトのトランスフォーム</param>
    public void DestoryChildren(Transform parent)
    {
        // Destroy removes objects only at the end of the frame, so DetachChildren runs straight
        // after to drop them from the hierarchy, leaving childCount at 0 for code running in the
        // same frame.
        foreach(Transform child in parent)
        {
            Destroy(child.gameObject);
        }

        // 削除後、親子関係圏外
        parent.DetachChildren();

        // グリッドを使用している場合、グリッドのリポジションが必要です
    }


    // 詳細閲覧ボタン押下時コールバック
    public void OnDetailButton()
    {
        // ステート確認 OutLine対策済み
        if((state == DisplayState.Usual) || outLineEnd)
        {
            // ステートを変更
            state = DisplayState.Detail;

            // コンテナ設定
            buttonContainer.SetActive(false);
            detailContainer.SetActive(true);

            // 矢印を隠す
            leftArrow.transform.parent.gameObject.SetActive(false);

            // ルート詳細表示メソッド呼出
            StartCoroutine (InitializeDetail(routeListIndex));
        }
    }

    // ボーナスケースボタン押下時コールバック
    public void OnBonusCheckButton()
    {
        if(state == DisplayState.Usual)
        {
            IDictionary routeData = (IDictionary)routeList[routeListIndex];
            if(!Helper.IsEmpty(routeData, KeyRouteId))
            {

                int routeId = Convert.ToInt32(routeData[KeyRouteId]);

              // 表示するポップアップ
            gameObject.GetComponent<Dalsanix.Story.StoryCharaListPopupManager>().displayRouteBonusPopup(routeId);
            }
        }
    }

    // ルートストーリーボタン押下時コールバック
    public void OnRouteStory()
    {
        IDictionary routeData = (IDictionary)routeList[routeListIndex];
        if(!Helper.IsEmpty(routeData, KeyRouteId) && !Helper.IsEmpty(routeData, KeyStoryFileId) && !Helper.IsEmpty(routeData, KeyStoryFileUrl))
        {
            // ゲーム外から呼び出された時の為に格納
            AppData.DalsanixOutlineRouteId = Convert.ToInt32(routeData[KeyRouteId]);

            // ビジュアルストーリーファイルパスの格納と、リターンシーンの格納とフラグ
            AppData.StoryFileID      = Convert.ToInt32(routeData[KeyStoryFileId]);
            AppData.StoryFilePath    = Convert.ToString(routeData[KeyStoryFileUrl]);
            AppData.ReturnScene      = (int)GlobalDefine.Level.FirstStageCharaSelect;
            AppData.StoryPlayMode    = Config.StoryPlayMode.DalsanixOutlineStory;
            PlayerPrefs.SetInt("dalsanix_story_play_status", 0);
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.Level.StoryScene);
        }
    }

    // ルートセレクトボタン押下時コールバック
    public void OnRouteSelect()
    {
        IDictionary routeData = (IDictionary)routeList[routeListIndex];
        if(!Helper.IsEmpty(routeData, "title"))
        {
            // ポップアップ表示
            RouteSelectPopUp(Convert.ToString(routeData["title"]), Convert.ToBoolean(routeData["is_clear"]));

        }
    }

    // ルートリストページに戻る
    public void OnBackButton()
    {
        // ルート詳細画情報から、ルートリスト画面に戻る
        if(state == DisplayState.Detail)
        {
            // ルートタイトルのAtlas・サイズを破棄する(キャラ画像とルート名画像に同じAtlasを使用するため)
            messageSprite.GetComponent<UISprite>().atlas = null;
            messageSprite.transform.localScale = Vector3.one;
            DestoryUIAtlasListt(messageSprite);

            // ステートを変更
            state = DisplayState.Usual;

            // コンテナ設定
            buttonContainer.SetActive(true);
            detailContainer.SetActive(false);
            messageSprite.SetActive(false);

            // テーブル座標再設定
            table.gameObject.transform.localPosition = TablePositionSet(tablePositionRouteList);
            table.Reposition();

            // 矢印を表示する
            leftArrow.transform.parent.gameObject.SetActive(true);

            // キャラクター画像を消す
            DestoryChildren(charaContainer.transform);

            // ルートリスト再生
            StartCoroutine(InitializeRouteContainer(routeListIndex));
        }
        else if(state == DisplayState.Usual)
        {
            // ルート一覧画面
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.Level.FirstStageSelect);
        }
    }

    // UIAtlasコンポーネントをすべて破棄する
    private void DestoryUIAtlasListt(GameObject target)
    {
        // UIコンポーネントを検索し、すべて破棄する UIAtlasがDepthなどを保持
        UIAtlas[] sprite = target.GetComponents<UIAtlas>();

        if(null != sprite)
        {
            foreach(UIAtlas atlas in sprite)
            {
                Destroy(atlas);
            }
        }
    }

    /// <summary>
    /// Popupのインスタンスを取得する
    /// </summary>
    /// <param name="popUp">生成先もしくはPopupインスタンス</param>
    /// <returns>Popupインスタンス</returns>
    private GameObject GetPopUp(GameObject popUp)
    {
        if(null == popUp)
        {
            // Windowを作る
            popUp = GetInstance(ResourceType.PopUpWindow, anchor, new Vector3(0.0f, 0.0f, -100.0f));
        }
        // 開いていたらすべて閉じてから取得
        else
        {
            popUp.SendMessage("Close");
        }

        return popUp;
    }

    /// <summary>
    /// 画像を取得する
    /// </summary>
    /// <param name="textureUrl">画像URL</param>
    /// <param name="setUISpriteObject">取得し設定するUISpriteを持っているオブジェクト</param>
    /// <param name="animation_position_set">ロードアニメーションを表示する座標</param>
    /// <param name="position_set">画像反映する座標</param>
    /// <returns></returns>
    public IEnumerator ImgSetUrl(string textureUrl, GameObject setUISpriteObject, Vector3 animation_position_set, Vector3 position_set)
    {
        // ロードアニメーション生成（誤タッチ防止ロードシーンとして認識しない)
        GameObject LoadImage = (UnityEngine.GameObject)Instantiate(UnityEngine.Resources.Load("Prefab/LoadSprite"), Vector3.zero, Quaternion.identity);
        LoadImage.transform.parent        = setUISpriteObject.transform.parent;
        LoadImage.layer = setUISpriteObject.layer;
        LoadImage.transform.localPosition = new Vector3(animation_position_set.x, animation_position_set.y, animation_position_set.z - 50.0f);
        LoadImage.transform.localScale    = new Vector3(43, 43, -80);

        // Texture作成
        WWW www = new WWW(textureUrl);
        yield return www;

        if(www.error == null)
        {
            if(setUISpriteObject)
            {
                NGUIImageSetter.ImgSet(www.texture, setUISpriteObject, position_set.x, position_set.y, position_set.z);
            }
        }
        else
        {
            Debug.Log("[NGUIImageSetter]" + www.error + " [URL] " + www.url);
            PopUpImgDownloadError();
        }

        // ロードアニメーションを破棄する
        Destroy(LoadImage);
    }


    //-----------------------------------------------------------------------------------
    // ルートリスト　表示要素：ダウンロード失敗時
    //-----------------------------------------------------------------------------------

    // 画像ダウンロードエラー時の通信エラーポップ
    public void PopUpImgDownloadError()
    {
        // 1回目は表示 再読み込みだが、通信できない場合同じ挙動となるため
        if(openErrorPopUp)
        {
            return;
        }

        popUpWindow = GetPopUp(popUpWindow);
        popUpWindow.SendMessage ("PUYNButton", this.gameObject);            //[Message] ゲームオブジェクト格納先
        popUpWindow.SendMessage ("PUYesButtonMethodSetter", "ReloadScene"); //[Message] "YES"
        popUpWindow.SendMessage ("PUNoButtonMethodSetter",  "LoadLebelToTop");  //[Message] "NO"
        popUpWindow.SendMessage ("CloseButtonDelete");                      //[Message] 閉じるボタン削除
        popUpWindow.SendMessage ("PULabel", TextImgDownloadError);          //[Message] 通信失敗時テキスト
        popUpWindow.SendMessage ("SetSize", "midlle");                                          //[Message] ウィンドウサイズ
        popUpWindow.SendMessage ("Active", true);


        // ポップアップフラグオン　2回目を出さない
        openErrorPopUp = true;
    }

    // 画像ダウンロードエラー時の再読み込み　ポップアップから
    public void ReloadScene()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.Level.FirstStageCharaSelect);
    }

    // 画像ダウンロードエラー時のトップ画面遷移 ポップアップから
    public void LoadLebelToTop()
    {
         NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.Level.Top);
    }
    //-----------------------------------------------------------------------------------
    // ルートリスト　表示要素：チュートリアル
    //-----------------------------------------------------------------------------------
    public void DisplayTutorialSpecialCharaListComment()
    {

        // チュートリアルメッセージのプレファブをロード・設定
        GameObject cc = (GameObject)Instantiate( Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
        cc.name  = "CharaConversationPanel";
        cc.layer = 0;
        cc.transform.parent = anchor;
        cc.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
        cc.transform.localScale    = new Vector3(1, 1, 1);

        // CharaConversationController の SetPara 第一引数用
        IDictionary mypage_y = new Dictionary<string, object>();
        IDictionary conversationParam = new Dictionary<string, object>();
        int characterId = 4;

        // ディクショナリにチュートリアルテキストを格納する
        conversationParam.Add("chara_id", characterId);                                           //キャラクターID
        conversationParam.Add("body"    , TextTutorialSpecialCharaList);                          //表示テキスト
        conversationParam.Add("chara_animation", (int)(Config.CharacterAnimationType.normal));   //アニメーションパターン
        conversationParam.Add("chara_position", (int)Config.CharacterPosition.CenterLeft ); // キャラクターの表示位置
        conversationParam.Add ("chara_avatar_id", "you001");                                     //キャラクターの画像

        mypage_y.Add("1", conversationParam);  

        // Controllerにデータ格納呼出
        // newしているので、無名オブジェクトへのSendMessageではエラーが発生する。
        cc.GetComponent<CharaConversationController>().SetParam( mypage_y, PlayerPrefs.GetString("sns_id"), this.gameObject, "CallBackTutorialSpecialCharaList");

        // チュートリアルラベル位置の調整
        cc.transform.FindChild("LeftChara/LeftCharaConversation/LeftConversationLabel").transform.localPosition = new Vector3(-15.0f, 33.0f, -15.0f);
    }

    // チュートリアル終了時のコールバック
    public void CallBackTutorialSpecialCharaList()
    {
        PlayerPrefs.SetInt("dalsanix_tutorial_special_chara_list", 1);
        PlayerPrefs.Save();
    }

    //-----------------------------------------------------------------------------------
    // ルートリスト　ルート選択　
    //-----------------------------------------------------------------------------------

    // ルート選択時　確認ポップアップ
    public void RouteSelectPopUp(string routeName, bool isClear)
    {
        // 選択確認ウィンドウ
        popUpWindow = GetPopUp(popUpWindow);
        GameObject member = (GameObject)Instantiate(Resources.Load(PATH_ROOT_SELECT_CHECK),
                                                    Vector3.zero,
                                                    Quaternion.identity);

        UILabel routeNameLabel = member.transform.FindChild(ObjectNameRouteName).gameObject.GetComponent<UILabel>();

        routeNameLabel.text = string.Format("[f7398e]{0}[424e4c]を選択します。", routeName);
        if( isClear )
        {
            GameObject clearLabel = member.transform.FindChild(ObjectNameClearLabel).gameObject;
            clearLabel.SetActive(true);
        }

        // PopUp設定
        popUpWindow.SendMessage("CloseButtonDelete");                             //[Message] PopUp close button delete
        popUpWindow.SendMessage("PUGameObject", member);  //[Message] PopUp contents
        popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnRouteSelectYesButton");    //[Message] PopUp Yes Button Action
        popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnRouteSelectNoButton");      //[Message] PopUp No Button Action
        popUpWindow.SendMessage("PUYNButton", this.gameObject);                   //[Message] owner
        popUpWindow.SendMessage("SetSize", "Medium");                               //[Message] PopUp size
        popUpWindow.SendMessage("Active", true);                                  //[Message] PopUp active
    }

    /// <summary>
    /// The popup closes and the select API is called only for a positive route id. With a missing
    /// or zero id, pressing Yes leaves the popup open and sends nothing.
    /// </summary>
    public void OnRouteSelectYesButton()
    {

        IDictionary routeData = (IDictionary)routeList[routeListIndex];
        int routeId = !Helper.IsEmpty(routeData, KeyRouteId) ? Convert.ToInt32(routeData[KeyRouteId]) : 0;

        if(routeId > 0)
        {
            // ポップアップを閉じる
            popUpWindow.SendMessage ("Close");


            IDictionary postData = new Dictionary<string, object> ();

            postData [KeyRouteId] = routeId;
            selectRouteId = routeId;

            // API実行
            ExecuteAPI(ApiSpecialRouteSelect, postData);
        }
    }

    public void OnRouteSelectNoButton()
    {
        // ポップアップを閉じる
        popUpWindow.SendMessage ("Close");
    }
    /// <summary>
    /// ロードアニメーションのオブジェクトを取得する
    /// </summary>
    /// <param name="member"></param>
    /// <returns></returns>
    private GameObject GetLoadAnimation(GameObject member)
    {
        GameObject ret = member;

        // なければ生成
        if (null == ret)
        {
            ret = Instantiate (loadAnimationPrefab) as GameObject;
            ret.transform.parent        = UICamera.mainCamera.transform;
            ret.transform.localScale    = Vector3.one;
            ret.transform.localPosition = new Vector3 (300.0f, -160.0f, -300.0f);
        }
        // あるなら、有効にして返す
        else
        {
            ret.SetActive (true);
        }

        return ret;
    }

    // テーブルのセンター位置を返す
    private Vector3 TablePositionSet(Vector3 basePosition)
    {
        float height = 0.0f;
        foreach (Transform child in table.transform)
        {
            // 子オブジェクトが非表示のものは無視する
            if(!child.gameObject.activeSelf)
            {
                continue;
            }

            height += child.transform.localScale.y;
        }

        // 1/2秤量して返す
        return basePosition + new Vector3(0, -height * 0.5f, 0);
    }

    //-------------------------------------------------------------------------
    // 開放条件ボタン押下時コールバック
    //-------------------------------------------------------------------------
    public void OpenConditionPopup()
    {
        IDictionary routeData = null;
        
        routeData = (IDictionary)routeList[routeListIndex];
        

        // PopUpをリセット
        popUpWindow = GetPopUp(popUpWindow);

        string conditionString = ((IDictionary)routeList [routeListIndex])["is_condition_string"].ToString();

        // PopUp設定
        popUpWindow.SendMessage("Close");
        popUpWindow.SendMessage("PULabel",  "\n" + conditionString);   //[Message] PopUp contents
        popUpWindow.SendMessage("PUOkButton", popUpWindow);   //[Message] PopUp コールバック先
        popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");   //[Message] PopUp Ok Button Action
        popUpWindow.SendMessage("SetSize", "Medium");                               //[Message] PopUp size
        popUpWindow.SendMessage("CloseButtonDelete");                               //[Message] PopUp close button delete
        popUpWindow.SendMessage("Active", true);                                  //[Message] PopUp active
    }
}
