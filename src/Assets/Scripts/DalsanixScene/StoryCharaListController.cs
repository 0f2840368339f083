/*
 * Builds and drives a rotating character carousel for choosing a story route. Awake caches scene
 * objects, Start asks StoryCharaListDataAccess for the route list, and the public coroutine
 * RouteListApiResult turns each route entry into a stand-image prefab placed on a slot from a
 * fixed layout table. It then adds the name and detail panels for whichever route sits in slot 0.
 * Flicks and cursor taps rotate every character one slot through FlickMove, while CharaPosition,
 * frontCharaIndex and _routeID together record which route is in front. The detail button swaps
 * the list for a per-route detail view, the back button reverses that or leaves the scene, and
 * ExecuteRouteSelectApi followed by RouteSelectApiResult sends the chosen route and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Dalsanix.Story.Common;

namespace Dalsanix.Story
{

    public class StoryCharaListController : MonoBehaviour
    {

        //フリック判定の幅
        const int FLICK_WIDTH = 30;

        const int ROUTE_MIN = 2;
        const int ROUTE_COUNT_MAX = 9;

        /// <summary>
        /// Shared coordinate values reused inside the per-count layout table in RouteListApiResult;
        /// nothing clamps stand positions to them.
        /// </summary>
        const float CHARA_MINPOS_X = -100;
        const float CHARA_MAXPOS_X = 330;

        const float CHARA_MINPOS_Y = -120;
        const float CHARA_MAXPOS_Y = -60;

        // 会話中選択肢用の定数
        const string KeyStoryBranchType = "story_branch_type_";
        /// <summary>
        /// Placed after KeyStoryBranchType and an ending number to form the per-ending flag key
        /// read in CharaDetail, for example ending 3 gives story_branch_type_3_is_clear; a value of
        /// 1 means that ending is cleared.
        /// </summary>
        const string KeyIsClear = "_is_clear";

        const string KeyBranchType = "route_branch_type";
        /// <summary>
        /// Route field read in CharaDetail; when it equals 1, or is missing or empty, the secret
        /// endings are added to the clear-icon list.
        /// </summary>
        const string KeyEndBranchType = "end_branch_type";

        //名称を用意
        const string NAME_CURSOR_LEFT = "CursorLeft";
        const string NAME_CURSOR_RIGHT = "CursorRight";

        const string NAME_STORY_CHARA_LIST = "StoryCharaList";
        const string NAME_ANCHOR = "Anchor";
        const string NAME_STORY_CHARA_LIST_CONTROLLER = "StoryCharaListController";

        const string NAME_WORD_IMAGE = "WordImage";
        const string CHARA_NAME_IMAGE = "CharaNameImage";
        const string NAME_CHARA_IMAGE = "CharaImage";
        const string NAME_CHARA_SELECT_BUTTON = "CharaSelectButton";
        const string NAME_CHARA_SUMMARY_BUTTON = "CharaSummaryButton";
        const string NAME_CHARA_BACKGROUND = "StoryCharaDetailBackGround";

        //プレハブロードパスを用意
        const string PATH_CHARA = "Dalsanix/StoryCharaSelect/DalsanixChara";
        const string PATH_CHARA_NAME = "Dalsanix/StoryCharaSelect/DalsanixCharaName";
        const string PATH_DETAIL_CHARA = "Dalsanix/StoryCharaSelect/DalsanixCharaDetail";
        const string PATH_STORY_DETAIL_CHARA = "Dalsanix/StoryCharaSelect/DalsanixStoryCharaDetail";

        //立ち絵の大きさを設定
        const float CHARA_IMG_W = 460;
        /// <summary>
        /// Height matching CHARA_IMG_W at the 460:720 ratio that RouteListApiResult hard-codes when
        /// scaling stands; CHARA_IMG_W is also the front slot's size and the divisor for back-slot
        /// alpha.
        /// </summary>
        const float CHARA_IMG_H = 720;

        //シーン背景のオブジェクト
        public GameObject SceneBackground;

        private bool isFistRouteSelect = false;
        /// <summary>
        /// Set from outside before loading finishes; when true at the end of RouteListApiResult,
        /// the first-visit list popup is shown once and the flag is cleared.
        /// </summary>
        public bool IsFirstRouteSelect {
            get { return isFistRouteSelect; }
            set { isFistRouteSelect = value; }
        }

        private bool isFirstRouteDecision = false;
        public bool IsFirstRouteDecision {
            get { return isFirstRouteDecision; }
            set { isFirstRouteDecision = value; }
        }

        // OutSide Set
        private int activeMrouteId;
        public int ActiveMRouteId
        {
            set { activeMrouteId = value; }
        }

        /// <summary>
        /// Current view, stored as the int of StoryCharaListWindowStatus; Update checks flicks only
        /// in LIST, and OnClickBackButton branches on it.
        /// </summary>
        private int storyCharaListWindowStatus = (int)StoryCharaListWindowStatus.LIST;

        private GameObject objStoryCharaListController;
        private GameObject PopUpWindowClone;

        /// <summary>
        /// Back-button enabled state saved when the detail view opens, so leaving the detail view
        /// can put a disabled button back to disabled.
        /// </summary>
        private bool backButtonStatus;

        //フリックの判定用
        private Vector2 inputPosition, outputPosition;
        /// <summary>
        /// Set on every press and cleared only when a release counts as a flick, so after a short
        /// tap it stays true until a later release.
        /// </summary>
        private bool inputflag = false;

        //保持
        private int _routeID;

        // APIのレスポンスデータ
        private System.Collections.IList charaData;

        //キャラカードを前に置いてる
        private int frontCharaIndex;

        //カーソルオブジェクトを取得
        private GameObject _objCursorLeft;
        private GameObject _objCursorRight;

        //ルート数を設定
        //本来はサーバーからのレスポンスで渡される値を使用
        private int routeCount;

        Dictionary<string, StoryCommonConfig.RouteInfo> _dicRoute;


        //移動オブジェクトのハンドラー格納用
        private MoveObjectHandler[] moveHandler;

        //移動座標格納用
        private Vector3[] movePosition;

        //アルファ値格納用
        private float[] moveAlpha;

        /// <summary>
        /// Slot bookkeeping for every stand, where slot 0 is the front position; FlickMove and
        /// SelectRouteFrontMove rewrite it after each rotation.
        /// </summary>
        private CharaPosition charaPos;

        //プレハブデータ格納用
        private GameObject _storyCharaList;
        /// <summary>
        /// Detail-view instance created by CharaDetail and destroyed by OnClickBackButton; null
        /// while the list is shown.
        /// </summary>
        private GameObject StoryCharaDetailClone;
        private SoundPlayer _voicePlayer;


        //ボイスファイル名
        private string[] VOICE_FILE_NAME = new string[] { string.Empty, "v_ks_112.mp3", "v_kb_110.mp3", "v_kc_108.mp3", "v_sy_126.mp3" };
        private string[] VOICE_FILE_NAME_ROUTE_DECISION = new string[] { string.Empty, "v_ks_113.mp3", "v_kb_111.mp3", "v_kc_109.mp3", "v_sy_127.mp3" };

        //キャラ画像の大きさ用
        private Vector2[] charaImgScale;

        //取得したデータ格納用
        private GameObject CharaNameImgClone;
        /// <summary>
        /// Name and detail panels for the front route; NameAndDetailButonSet creates them and each
        /// rotation destroys the old pair first, so only one pair exists at a time.
        /// </summary>
        private GameObject CharaInfoClone;
        private GameObject CharaDetailButtonClone;

        /// <summary>
        /// Becomes true only at the end of RouteListApiResult; until then Update skips FlickCheck,
        /// so no rotation touches stands or arrays still being built.
        /// </summary>
        private bool DataTranceiveFinish = false;

        string backgroundImage = string.Empty;
        /// <summary>
        /// These image names are assigned from outside and read in RouteListApiResult,
        /// NameAndDetailButonSet and CharaDetail, so they must be set before the route list result
        /// arrives to take effect.
        /// </summary>
        public string BackgroundImage
        {
            set { backgroundImage = value; }
        }
        string detailBtnImage = string.Empty;
        public string DetailBtnImage
        {
            set { detailBtnImage = value; }
        }

        string detailBtnBonusImage = string.Empty;
        public string DetailBtnBonusImage
        {
            set { detailBtnBonusImage = value; }
        }
        string detailBtnStoryImage = string.Empty;
        public string DetailBtnStoryImage
        {
            set { detailBtnStoryImage = value; }
        }

        // コンポーネント格納用
        private StoryCharaListDataAccess storyCharaListDataAccess;
        private StoryRouteSelectDataAccess storyRouteSelectDataAccess;
        private DalsanixStoryOutlineDataAccess storyOutlineDataAccess;
        private StoryCharaListPopupManager storyCharaListPopupManager;

        private GameObject objAnchor;
        private GameObject objBackButton;
        private GameObject objCharaSelectButton;
        private GameObject objCharaSummaryButton;
        private UIButton uibuttonBackButton;
        private UIButton uibuttonCharaSelectButton;
        private UIButton uibuttonCharaSummaryButton;

        /// <summary>
        /// Added in RouteListApiResult and reused by CharaDetail; each batch of sprite loads is
        /// queued with AddSpriteObjectsInfoList, run by the CreateStart coroutine and polled
        /// through isDone.
        /// </summary>
        private WebBaseSceneCreater webBaseSceneCreater;

        /// <summary>
        /// Base local position of the clear-icon grid; CharaDetail shifts its x left by half the
        /// width of the extra icons to center them.
        /// </summary>
        private readonly Vector3 offSetClearIcon = new Vector3(168f, -101f, 0f);
        /// <summary>
        /// The word image slides 30 units right, from -150 to -120, while fading in; the name
        /// image's before and after positions are equal, so it only fades.
        /// </summary>
        private Vector3 WordImagePosBefore = new Vector3(-150f, -20f, -10f);
        private Vector3 WordImagePosAfter = new Vector3(-120f, -20f, -10f);

        private Vector3 charaNameImagePosBefore = new Vector3(-180f, 80f, -10f);
        private Vector3 charaNameImagePosAfter = new Vector3(-180f, 80f, -10f);
        private Vector3 charaDataImagePos = new Vector3(-200f, -150f, -5f);

        /// <summary>
        /// Maps ending numbers from GetDisplayBranchList to clear-icon sprite names; filled once in
        /// InitClearIconName.
        /// </summary>
        Dictionary<int, string> clearIconNameData;

        //コライダーを格納する配列
        private Dictionary<int, BoxCollider> charaStandCollider;







        private enum StoryCharaListWindowStatus
        {
            LIST,
            DETAIL,
            GROUP_DETAIL
        }




        /// <summary>
        /// Runs before Start, so every cached object, the popup manager link and the clear-icon
        /// table are ready when the route list request is sent.
        /// </summary>
        private void Awake()
        {
            objAnchor = GameObject.Find(NAME_ANCHOR);

            objBackButton = objAnchor.transform.FindChild("PageTitlePanel/BtnBack").gameObject;
            uibuttonBackButton = objBackButton.GetComponent<UIButton>();

            storyCharaListPopupManager = GetComponent<StoryCharaListPopupManager>();
            storyCharaListPopupManager.StoryCharaListController = GetComponent<StoryCharaListController>();

            objStoryCharaListController = GameObject.Find(NAME_STORY_CHARA_LIST_CONTROLLER).gameObject;
            _objCursorLeft = GameObject.Find(NAME_CURSOR_LEFT);
            _objCursorRight = GameObject.Find(NAME_CURSOR_RIGHT);
            _storyCharaList = GameObject.Find(NAME_STORY_CHARA_LIST);

            _dicRoute = new Dictionary<string, StoryCommonConfig.RouteInfo>();

            _voicePlayer = SoundPlayer.GetInstance();

            InitClearIconName();
        }

        //起動時
        private void Start()
        {
            ExecuteRouteListApi();

        }
        //ルート除法取得APIの通信開始
        private void ExecuteRouteListApi()
        {
            // Gives the data access the API name and this controller, then starts the request;
            // RouteListApiResult reads the route list from it afterwards.
            storyCharaListDataAccess = gameObject.GetComponent<StoryCharaListDataAccess>();
            storyCharaListDataAccess.CallApi = "dalsanix_route_list_api";
            storyCharaListDataAccess.StoryCharaListController = gameObject.GetComponent<StoryCharaListController>();
            storyCharaListDataAccess.ApiBegin(false);
        }

        //ルート除法取得APIの通信データ取得
        public IEnumerator RouteListApiResult()
        {
            // Each list entry is a dictionary for one route; routeCount is the list length and
            // sizes every per-slot array below.
            charaData = storyCharaListDataAccess.GetRouteList();
            
            routeCount = charaData.Count;
            
            // Queues the scene background; the load starts at CreateStart further down and is
            // waited on before the front panels are built.
            webBaseSceneCreater = gameObject.AddComponent<WebBaseSceneCreater>();
            webBaseSceneCreater.AddSpriteObjectsInfoList(backgroundImage, SceneBackground, false, true);

            //キャラ数に合わせて色々最適化
            movePosition = new Vector3[routeCount];
            moveAlpha = new float[routeCount];
            charaImgScale = new Vector2[routeCount];
            float[] heightScale = new float[routeCount];

            // Fixed layouts per route count: slot 0 is always the front position (165, -120, 0) at
            // full width 460, and each further slot gets a hand-placed position and a smaller
            // width.
            switch (routeCount)
            {
                case 1:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);

                    heightScale[0] = CHARA_IMG_W;
                    break;
                case 2:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(000, -30, 09);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 300;
                    break;
                case 3:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(-50, -95, 06);
                    movePosition[2] = new Vector3(CHARA_MAXPOS_X, -50, 06);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 280;
                    heightScale[2] = 280;
                    break;
                case 4:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(CHARA_MINPOS_X, -90, 06);
                    movePosition[2] = new Vector3(020, -15, 11);
                    movePosition[3] = new Vector3(CHARA_MAXPOS_X, CHARA_MAXPOS_Y, 06);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 387;
                    heightScale[2] = 276;
                    heightScale[3] = 300; ;
                    break;
                case 5:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(CHARA_MAXPOS_Y, -40, 06);
                    movePosition[2] = new Vector3(023, 43, 09);
                    movePosition[3] = new Vector3(259, 47, 09);
                    movePosition[4] = new Vector3(340, -30, 06);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 260;
                    heightScale[2] = 200;
                    heightScale[3] = 200;
                    heightScale[4] = 260;
                    break;
                case 6:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(-70, CHARA_MAXPOS_Y, 06);
                    movePosition[2] = new Vector3(-25, 30, 09);
                    movePosition[3] = new Vector3(040, 65, 11);
                    movePosition[4] = new Vector3(255, 65, 11);
                    movePosition[5] = new Vector3(CHARA_MAXPOS_X, -50, 06);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 240;
                    heightScale[2] = 215;
                    heightScale[3] = 190;
                    heightScale[4] = 190;
                    heightScale[5] = 240;
                    break;
                default:
                    movePosition[0] = new Vector3(165, CHARA_MINPOS_Y, 00);
                    movePosition[1] = new Vector3(CHARA_MINPOS_X, CHARA_MINPOS_Y, 06);
                    movePosition[2] = new Vector3(115, -90, 11);
                    movePosition[3] = new Vector3(CHARA_MAXPOS_X, CHARA_MAXPOS_Y, 06);

                    heightScale[0] = CHARA_IMG_W;
                    heightScale[1] = 387;
                    heightScale[2] = 276;
                    heightScale[3] = 300;
                    break;
            }

            // Turns each width into a scale pair where x is the width and y is width times
            // 720/460, e.g. 300 gives (300, about 469.6). Slot 0 is fully opaque; other slots fade
            // with size, e.g. 300 gives 300/460 × 0.7 ≈ 0.457 and 387 gives ≈ 0.589.
            for (int i = 0; i < heightScale.Length; i++)
            {
                float widthScale = heightScale[i] * (720 / 460f);
                charaImgScale[i] = new Vector2(heightScale[i], widthScale);
                if (i == 0)
                {
                    moveAlpha[i] = 1;
                }
                else
                {
                    moveAlpha[i] = (heightScale[i] / CHARA_IMG_W) * 0.7f;
                }
            }

            // Handlers are indexed by route, not by slot; slot lookups go through charaPos.
            moveHandler = new MoveObjectHandler[routeCount];

            //キャラの位置の初期化
            charaPos = new CharaPosition();
            charaStandCollider = new Dictionary<int, BoxCollider>();

            for (int i = 0; i < routeCount; i++)
            {
                charaPos.charaPos[i] = i;

                System.Collections.IDictionary info = charaData[i] as System.Collections.IDictionary;

                //キャラの立ち絵プレハブを生成
                GameObject   dalsanixChara = (GameObject)Instantiate(Resources.Load(PATH_CHARA), Vector3.zero, Quaternion.identity);
                dalsanixChara.name = "DalsanixChara" + i;
                dalsanixChara.transform.parent = _storyCharaList.transform;
                dalsanixChara.transform.localPosition = movePosition[i];
                dalsanixChara.transform.localScale = new Vector3(charaImgScale[i].x, charaImgScale[i].y);

                // The stand's panel alpha starts at its slot's value so the first rotation
                // animates from the right state.
                dalsanixChara.GetComponent<UIPanel>().alpha = moveAlpha[i];

                //キャラの立ち絵移動オブジェクトとのHandlerを取得
                moveHandler[i]  = dalsanixChara.GetComponent<MoveObjectHandler>();

                //キャラの次の座標を指定する用の配列に値を格納、左回りに格納する
                if (i == 0)
                {
                    charaPos.charaNextPos[i] = routeCount - 1;
                }
                else
                {
                    charaPos.charaNextPos[i] = i - 1;
                }

                // 立ち絵の設定
                string imageUrl = "http://images.example/" + info["stand_img"].ToString();
                Vector3 imagePos = new Vector3(dalsanixChara.transform.localPosition.x, dalsanixChara.transform.localPosition.y, dalsanixChara.transform.localPosition.z);
                Vector3 imageScale = dalsanixChara.transform.localScale;

                // Loads the stand image from the path in stand_img; the same position is passed as
                // start and end, so the image is placed without moving.
                StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, dalsanixChara, imagePos, imagePos, imageScale));

                // Colliders are stored by route index so NameAndDetailButonSet can enable at most
                // the front one.
                charaStandCollider[i] = dalsanixChara.GetComponent<BoxCollider>();

                // 未開放の場合はタップ出来ないようにする
                if (Convert.ToBoolean(info["is_condition_satisfied"]))
                {
                    charaStandCollider[i].enabled = false;
                }
                else
                {
                    dalsanixChara.GetComponent<UIButtonMessage>().target = gameObject;
                    dalsanixChara.GetComponent<UIButtonMessage>().functionName = "OpenConditionPopup";

                    dalsanixChara.GetComponent<UISprite>().color = new Color(0.49f, 0.49f, 0.49f, 1.0f);
                }
            }
            // Starts loading the queued background; stand images load through their own coroutines
            // started above.
            StartCoroutine(webBaseSceneCreater.CreateStart());


            //おいかえり対応↓
            int selectCharaIndex = 0;
            if (AppData.isDalsanixOutlineEnd)
            {
                foreach (System.Collections.IDictionary element in charaData)
                {
                    if (int.Parse(element["m_fes_route_id"].ToString()) == AppData.DalsanixOutlineRouteId)
                    {
                        break;
                    }
                    else
                    {
                        selectCharaIndex++;
                    }
                }

                if ((0 <= selectCharaIndex) && (selectCharaIndex < charaData.Count))
                {
                    frontCharaIndex = selectCharaIndex;
                    OnClickCharaDitailButton();
                }
                else
                {
                    AppData.isDalsanixOutlineEnd = false;
                }
            }
            //おかえり対応↑


            while (!webBaseSceneCreater.isDone())
            {
                yield return null;
            }

            // Builds panels for the route in slot 0 and sets frontCharaIndex to it, overwriting
            // the index chosen for the outline return; SelectRouteFrontMove below puts it back.
            NameAndDetailButonSet();

            // 初回ポップアップ
            if (IsFirstRouteSelect)
            {
                storyCharaListPopupManager.displayCharaListPopup();
                IsFirstRouteSelect = false;
            }

            DataTranceiveFinish = true;

            //おかえり対応↓
            if (AppData.isDalsanixOutlineEnd)
            {
                AppData.isDalsanixOutlineEnd = false;

                SelectRouteFrontMove(selectCharaIndex);
            }
            //おかえり対応↑
        }

        public void ExecuteRouteSelectApi()
        {
            // The chosen route id is both saved in PlayerPrefs and sent as m_route_id; _routeID
            // must already hold the wanted route, as set by FlickCheck, OnClickCharaDitailButton
            // or SelectRouteFrontMove.
            PlayerPrefs.SetInt("m_dalsanix_route_id", _routeID);

            storyRouteSelectDataAccess = gameObject.GetComponent<StoryRouteSelectDataAccess>();
            storyRouteSelectDataAccess.CallApi = "dalsanix_route_select_api";

            // ルート分岐画面で保存しているルートIDを送信する
            IDictionary SendData = new Dictionary<string, object>();
            SendData["m_route_id"] = _routeID;
            storyRouteSelectDataAccess.SendData = SendData;
            storyRouteSelectDataAccess.StoryCharaListController = gameObject.GetComponent<StoryCharaListController>();
            storyRouteSelectDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// Called once the route select request has finished; fades out and loads the route select
        /// list scene.
        /// </summary>
        public void RouteSelectApiResult()
        {
            // ルート分岐ステージに移動
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Level.SCENE_FS_STORY_ROUTE_SELECT_LIST);
        }

        private void OnGUI()
        {
        }


        /// <summary>
        /// Flick detection runs only in the list view after loading; the two cursors bob every
        /// frame regardless, y = -109 + 10·sin(5t), so between -119 and -99.
        /// </summary>
        private void Update()
        {
            if (storyCharaListWindowStatus == (int)StoryCharaListWindowStatus.LIST)
            {
                if(DataTranceiveFinish){
                    // フリックチェック
                    FlickCheck();
                }
            }

            _objCursorLeft.transform.localPosition = new Vector3(-50, -109 + 10 * Mathf.Sin(Time.time * 5.0f), -20);
            _objCursorRight.transform.localPosition = new Vector3(350, -109 + 10 * Mathf.Sin(Time.time * 5.0f), -20);
        }

        /// <summary>
        /// Compares horizontal screen position between press and release. With FLICK_WIDTH 30, a
        /// release 45 pixels right of the press gives 45 &gt; 30 and calls FlickMove("Right"); -45
        /// calls Left; anything within ±30 rotates nothing. Every release after a press refreshes
        /// _routeID from the current front route, so a plain tap updates it too.
        /// </summary>
        private void FlickCheck()
        {
            //タップした瞬間
            if (Input.GetMouseButtonDown(0))
            {
                inputPosition = Input.mousePosition;
                inputflag = true;
            }
            //タッチが離れた瞬間
            if (Input.GetMouseButtonUp(0) && inputflag)
            {
                outputPosition = Input.mousePosition;
                float dy = outputPosition.x - inputPosition.x;
                //一定以上のフリック幅を持っていたら判定を行う
                if (dy > FLICK_WIDTH)
                {
                    inputflag = false;
                    
                    Debug.Log("Flick Reght OK!!");
                    FlickMove("Right");
                }
                else if (dy < -1 * FLICK_WIDTH)
                {
                    inputflag = false;
                    Debug.Log("Flick Left OK!!");
                    FlickMove("Left");
                }
                _routeID = int.Parse(((System.Collections.IDictionary)charaData[frontCharaIndex])["m_fes_route_id"].ToString());
            }
        }

        /// <summary>
        /// Rotates every stand one slot and rebuilds the front panels; the old name and info panels
        /// are destroyed first because NameAndDetailButonSet always instantiates a new pair.
        /// </summary>
        private void FlickMove(string flickDirection){

            // キャラ名, キャラ個別情報のPrefabが生成済みなら削除
            if (CharaNameImgClone != null)
            {
                Destroy(CharaNameImgClone);
                CharaNameImgClone = null;
            }
            if (CharaInfoClone != null)
            {
                Destroy(CharaInfoClone);
                CharaInfoClone = null;
            }

            //移動先の位置をセットする
            if (flickDirection == "Right")
            {
                for (int i = 0; i < routeCount; i++)
                {
                    if (charaPos.charaPos[i] == 0)
                    {
                        charaPos.charaNextPos[i] = routeCount - 1;
                    }
                    else
                    {
                        charaPos.charaNextPos[i] = charaPos.charaPos[i] - 1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < routeCount; i++)
                {
                    if (charaPos.charaPos[i] == routeCount - 1)
                    {
                        charaPos.charaNextPos[i] = 0;
                    }
                    else
                    {
                        charaPos.charaNextPos[i] = charaPos.charaPos[i] + 1;
                    }
                }
            }

            //移動とスケールをハンドラーにセットしてアニメーションを開始する
            for (int i = 0; i < routeCount; i++)
            {
                moveHandler[i].SetMovePosition(movePosition[charaPos.charaPos[i]], movePosition[charaPos.charaNextPos[i]], 500);
                moveHandler[i].SetScale(charaImgScale[charaPos.charaPos[i]].x, charaImgScale[charaPos.charaPos[i]].y, charaImgScale[charaPos.charaNextPos[i]].x, charaImgScale[charaPos.charaNextPos[i]].y);
                moveHandler[i].SetAlpha(moveAlpha[charaPos.charaPos[i]], moveAlpha[charaPos.charaNextPos[i]]);
                //charaPosを書き換えて次の移動に備える
                charaPos.charaPos[i] = charaPos.charaNextPos[i];
                //アニメーションを開始
                moveHandler[i].MoveStart();
            }

            NameAndDetailButonSet();
        }

        //キャラ名、周辺要素追加
        private void NameAndDetailButonSet()
        {
            // Finds the route now in slot 0, creates its name and detail panels and records it as
            // frontCharaIndex; callers must destroy any earlier pair first, since the references
            // are simply replaced.
            for (int i = 0; i < routeCount; i++)
            {
                //キャラの位置の中身が０の時
                if (charaPos.charaPos[i] == 0)
                {

                    //立ち絵名を描画
                    CharaNameImgClone
                        = (GameObject)Instantiate(Resources.Load(PATH_CHARA_NAME), Vector3.zero, Quaternion.identity);

                    // 個別詳細
                    CharaInfoClone
                        = (GameObject)Instantiate(Resources.Load(PATH_DETAIL_CHARA), Vector3.zero, Quaternion.identity);

                    //フロントポジションが何番か記録　これでキャラ名、キャラ個別情報の呼び出しを行う
                    frontCharaIndex = i;
                }
            }
            
            // The name sprite comes from m_chara_id, e.g. id 2 gives DecoCharaName_2.
            IDictionary frontCharaData = charaData[frontCharaIndex] as IDictionary;
            // キャラ名設定
            string name = "DecoCharaName_" + frontCharaData["m_chara_id"].ToString();
            CharaNameImgClone.GetComponent<UISprite>().spriteName = name;

            // 一番手前以外のコライダーは非アクティブにする
            foreach (KeyValuePair<int, BoxCollider> element in charaStandCollider)
            {
                if (element.Key == frontCharaIndex)
                {
                    if (!Convert.ToBoolean(frontCharaData["is_condition_satisfied"]))
                    {
                        element.Value.enabled = true;
                    }else
                    {
                        // 未開放の場合はタップ出来ないようにする
                        element.Value.enabled = false;
                    }
                }
                else
                {
                    element.Value.enabled = false;
                }
            }


            // 名前の設定
            {
                // The name panel slides in from x -480 to -200 while fading from 0 to 1.
                CharaNameImgClone.transform.parent = _storyCharaList.transform;
                CharaNameImgClone.transform.localPosition = new Vector3(0, 0, -1);
                CharaNameImgClone.transform.localScale = new Vector3(1, 1, 1);

                MoveObjectHandler moveObjectHandler = CharaNameImgClone.GetComponent<MoveObjectHandler>();
                moveObjectHandler.SetMovePosition(new Vector3(-480, -20, -10), new Vector3(-200, -20, -10), 500);
                moveObjectHandler.SetAlpha(0, 1);
                moveObjectHandler.MoveStart();
            }

            // 詳細情報の設定
            {
                CharaInfoClone.transform.parent = _storyCharaList.transform;
                CharaInfoClone.transform.localPosition = new Vector3(CHARA_MINPOS_X, -240, -1);
                CharaInfoClone.transform.localScale = new Vector3(1, 1, 1);

                // Bonus and detail buttons load their backgrounds from the names set through
                // DetailBtnBonusImage and DetailBtnImage. For a satisfied route they send
                // OnClickCharaBonusButton and OnClickCharaDitailButton to this object; otherwise
                // their colliders are off and their images greyed to 0.49.
                GameObject bonusImage = CharaInfoClone.transform.FindChild("BtnBonus").transform.FindChild("Background").gameObject;
                string imageUrl = "http://images.example/" + detailBtnBonusImage;
                Vector3 imagePos = new Vector3(bonusImage.transform.localPosition.x, bonusImage.transform.localPosition.y, bonusImage.transform.localPosition.z);
                Vector3 imageScale = bonusImage.transform.localScale;

                StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, bonusImage, imagePos, imagePos, imageScale));

                GameObject CharaDetailBonusButtonClone = CharaInfoClone.transform.FindChild("BtnBonus").gameObject;
                if (Convert.ToBoolean(frontCharaData["is_condition_satisfied"]))
                {

                    UIButtonMessage uiButtonMessageScript;
                    uiButtonMessageScript = CharaDetailBonusButtonClone.GetComponent<UIButtonMessage>();
                    uiButtonMessageScript.target = gameObject;
                    uiButtonMessageScript.functionName = "OnClickCharaBonusButton";
                }
                else
                {
                    // 未開放の場合はタップ出来ないようにする
                    CharaDetailBonusButtonClone.GetComponent<BoxCollider>().enabled = false;

                    bonusImage.GetComponent<UISprite>().color = new Color(0.49f, 0.49f, 0.49f, 1.0f);
                }


                GameObject detailImage = CharaInfoClone.transform.FindChild("BtnDetail").transform.FindChild("Background").gameObject;
                string imageUrl2 = "http://images.example/" + detailBtnImage;
                Vector3 imagePos2 = new Vector3(detailImage.transform.localPosition.x, detailImage.transform.localPosition.y, detailImage.transform.localPosition.z);
                Vector3 imageScale2 = detailImage.transform.localScale;

                StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl2, detailImage, imagePos2, imagePos2, imageScale2));

                GameObject CharaDetailButtonClone = CharaInfoClone.transform.FindChild("BtnDetail").gameObject;
                if (Convert.ToBoolean(frontCharaData["is_condition_satisfied"]))
                {
                    UIButtonMessage uiButtonMessageScript2;
                    uiButtonMessageScript2 = CharaDetailButtonClone.GetComponent<UIButtonMessage>();
                    uiButtonMessageScript2.target = gameObject;
                    uiButtonMessageScript2.functionName = "OnClickCharaDitailButton";
                }
                else
                {
                    // 未開放の場合はタップ出来ないようにする
                    CharaDetailButtonClone.GetComponent<BoxCollider>().enabled = false;
                    detailImage.GetComponent<UISprite>().color = new Color(0.49f, 0.49f, 0.49f, 1.0f);
                }

                // 開始時の座標とゴール地点を格納
                MoveObjectHandler moveObjectHandler = CharaInfoClone.GetComponent<MoveObjectHandler>();
                moveObjectHandler.SetMovePosition(new Vector3(-400, -150, -10), new Vector3(-220, -150, -10), 500);
                moveObjectHandler.SetAlpha(0, 1);
                moveObjectHandler.MoveStart();

            }
        }

        /// <summary>
        /// Disables the back button and darkens its background by a factor of 0.8 when the stored
        /// reg_step is below 10.
        /// </summary>
        private void _InadtivateContorol()
        {
            int story_breakingoff_exit = PlayerPrefs.GetInt("reg_step");
            if (story_breakingoff_exit < 10)
            {
                UIButton backButton = objBackButton.GetComponent<UIButton>();
                backButton.isEnabled = false;
                UISprite backSprite = backButton.transform.FindChild("Background").GetComponent<UISprite>();
                backSprite.color = backSprite.color * 0.8f;
            }
        }

        //戻るボタン押下時
        public void OnClickBackButton()
        {
            // In the list view the back button leaves the scene: to the story main scene when
            // dalsanix_is_special_stage is 1, otherwise to the route select list. In the detail
            // view it returns to the list.
            Debug.Log("OnClickBackButton OK!! storyCharaListWindowStatus::::::::::::" + storyCharaListWindowStatus);
            switch (storyCharaListWindowStatus)
            {
                case (int)StoryCharaListWindowStatus.LIST:
                    if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1)
                    {
                        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Level.SCENE_STORY_MAIN);
                    }
                    else
                    {
                        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Level.SCENE_FS_STORY_ROUTE_SELECT_LIST);
                    }
                    break;
                case (int)StoryCharaListWindowStatus.DETAIL:
                    //キャラ調詳細から、ストーリーキャラ選択画面に（必要）
                    //戻るの処理を呼び出す
                    storyCharaListWindowStatus = (int)StoryCharaListWindowStatus.LIST;

                    //キャラ個別詳細を削除
                    Destroy(StoryCharaDetailClone);
                    StoryCharaDetailClone = null;

                    // Restores the list that CharaDetail shrank to zero scale; the next line
                    // resets inputPosition to the pointer so that, if FlickCheck sees this same
                    // release with inputflag still set, the distance is about zero and nothing
                    // rotates.
                    _storyCharaList.transform.localScale = Vector3.one;
                    
                    //フリックが誤操作しないように現在地を格納
                    inputPosition = Input.mousePosition;

                    // The state saved in OnClickCharaDitailButton decides whether the button goes
                    // back to disabled and darkened by 0.8.
                    if (!backButtonStatus)
                    {
                        UIButton backButton = objBackButton.GetComponent<UIButton>();
                        backButton.isEnabled = false;
                        UISprite backSprite = backButton.transform.FindChild("Background").GetComponent<UISprite>();
                        backSprite.color = backSprite.color * 0.8f;

                        backButtonStatus = true;
                    }


                    break;

                default:
                    break;
            }
        }


        //注意事項ポップアップボタン押下時
        public void OnClickCharaBonusButton()
        {
            // Opens the route bonus popup for the front route's m_fes_route_id.
            IDictionary frontCharaData = charaData[frontCharaIndex] as IDictionary;
            storyCharaListPopupManager.displayRouteBonusPopup(int.Parse(frontCharaData["m_fes_route_id"].ToString()));
        }
        
        //キャラ名下の詳細ボタン押下時
        public void OnClickCharaDitailButton()
        {

            // Opens the detail view for frontCharaIndex: saves _routeID, remembers whether the
            // back button was enabled so the list can restore it, forces it enabled, and switches
            // to DETAIL so flicks stop before CharaDetail builds the view.
            Debug.Log("OnClickCharaDitailButton OK!!");
            // 選択したキャラクターのデータ
            IDictionary frontCharaData = charaData[frontCharaIndex] as IDictionary;

            _routeID = Convert.ToInt32(frontCharaData["m_fes_route_id"]);

            UIButton backButton = objBackButton.GetComponent<UIButton>();
            backButtonStatus = backButton.isEnabled;
            backButton.isEnabled = true;
            UISprite backSprite = backButton.transform.FindChild("Background").GetComponent<UISprite>();
            backSprite.color = new Color(255, 255, 255, 255);

            //ストーリーキャラ選択状態を個別選択状態に
            storyCharaListWindowStatus = (int)StoryCharaListWindowStatus.DETAIL;

            StartCoroutine(CharaDetail());

        }

        //キャラボイスボタン押下時
        public void OnClickVoiceButton()
        {
            // Plays the front route's voice as an exclusive sound effect; the table is indexed
            // directly by m_chara_id, so that id must be between 0 and 4.
            System.Collections.IDictionary frontCharaData = charaData[frontCharaIndex] as System.Collections.IDictionary;

            Debug.Log("VOICE_FILE_NAME[chara id]=" + VOICE_FILE_NAME[int.Parse(frontCharaData["m_chara_id"].ToString())]);
            _voicePlayer.Play(VOICE_FILE_NAME[int.Parse(frontCharaData["m_chara_id"].ToString())], SoundPlayer.UseType.ExclusiveSE);
        }

        //キャラ個別詳細画面表示
        private IEnumerator CharaDetail()
        {
            // Hides the list by scaling it to zero, then builds the detail prefab under the
            // anchor.
            _storyCharaList.transform.localScale = Vector3.zero;

            // 選択したキャラクターのデータ
            IDictionary frontCharaData = charaData[frontCharaIndex] as IDictionary;
            
            StoryCharaDetailClone
                = (GameObject)Instantiate(Resources.Load(PATH_STORY_DETAIL_CHARA), Vector3.zero, Quaternion.identity);

            StoryCharaDetailClone.transform.parent = objAnchor.transform;
            StoryCharaDetailClone.transform.localPosition = new Vector3(0, 0, -5);
            StoryCharaDetailClone.transform.localScale = new Vector3(1, 1, 1);

            GameObject charaImage = StoryCharaDetailClone.transform.FindChild(NAME_CHARA_IMAGE).gameObject;
            GameObject objCharaBackground = StoryCharaDetailClone.transform.FindChild(NAME_CHARA_BACKGROUND).gameObject;


            objCharaSelectButton = StoryCharaDetailClone.transform.FindChild(NAME_CHARA_SELECT_BUTTON).gameObject;
            uibuttonCharaSelectButton = objCharaSelectButton.GetComponent<UIButton>();

            objCharaSummaryButton = StoryCharaDetailClone.transform.FindChild(NAME_CHARA_SUMMARY_BUTTON).gameObject;
            uibuttonCharaSummaryButton = objCharaSummaryButton.GetComponent<UIButton>();

            // The start button background is chosen per character, e.g. id 3 gives BgCharaStart_3.
            UISprite charaSelectButtonImage = objCharaSelectButton.transform.FindChild("Background").GetComponent<UISprite>();
            charaSelectButtonImage.spriteName = "BgCharaStart_" + frontCharaData["m_chara_id"].ToString();

            GameObject btnImage = objCharaSummaryButton.transform.FindChild("Background").gameObject;

            // Both detail buttons send their messages to the StoryCharaListController object found
            // in Awake.
            UIButtonMessage uiButtonMessageCharaSelectButton = objCharaSelectButton.GetComponent<UIButtonMessage>();
            uiButtonMessageCharaSelectButton.target = objStoryCharaListController;

            UIButtonMessage uiButtonMessageCharaSummaryButton = objCharaSummaryButton.GetComponent<UIButtonMessage>();
            uiButtonMessageCharaSummaryButton.target = objStoryCharaListController;

            Transform clearIconGrid = StoryCharaDetailClone.transform.FindChild("Grid");
            UIGrid grid = clearIconGrid.GetComponent<UIGrid>();

            GameObject SweetEndImg = clearIconGrid.FindChild("SweetEndImage").gameObject;
            UISprite uiSpriteSweetEndImg = SweetEndImg.GetComponent<UISprite>();
            GameObject HoneyEndImg = clearIconGrid.FindChild("HoneyEndImage").gameObject;
            UISprite uiSpriteHoneyEndImg = HoneyEndImg.GetComponent<UISprite>();
            GameObject SecretSweetEndImg = clearIconGrid.FindChild("SecretSweetEndImage").gameObject;
            UISprite uiSpriteSecretSweetEndImg = SecretSweetEndImg.GetComponent<UISprite>();
            GameObject SecretHoneyEndImg = clearIconGrid.FindChild("SecretHoneyEndImage").gameObject;
            UISprite uiSpriteSecretHoneyEndImg = SecretHoneyEndImg.GetComponent<UISprite>();

            // A missing or empty branch_type counts as 1, as does a missing end_branch_type, which
            // selects the largest icon set.
            int isRouteBranch = 1;
            if (!Helper.IsEmpty(frontCharaData, "branch_type"))
            {
                isRouteBranch = Convert.ToInt32(frontCharaData["branch_type"]);
            }

            int isEndBranch = 1;
            if (!Helper.IsEmpty(frontCharaData, KeyEndBranchType))
            {
                isEndBranch = Convert.ToInt32(frontCharaData[KeyEndBranchType]);
            }

            Vector3 gridPosition = offSetClearIcon;

            // ExEND目まで表示するか
            List<int> displayBranchList = GetDisplayBranchList(isRouteBranch == 1, isEndBranch == 1);

            // クリアアイコンの設定
            {
                string setSpriteName = String.Empty;
                bool isClear = false;
                UISprite uisprite = null;

                // Walks the grid's children in order, renaming each to its index. The first
                // displayBranchList.Count icons get the ending's sprite, with G appended when that
                // ending's flag is not 1; the rest are hidden. E.g. [3,5,4,6] with only 3 cleared
                // gives IconEveEndSweet, IconEveEndSecretSweetG, IconEveEndHoneyG,
                // IconEveEndSecretHoneyG.
                int index = 0;
                int activeCount = 0;
                foreach (Transform icon in clearIconGrid)
                {
                    icon.name = index.ToString();

                    //保持したクリア状態分のアイコンを表示
                    if (index < displayBranchList.Count)
                    {
                        if (!Helper.IsEmpty(frontCharaData, KeyStoryBranchType + displayBranchList[index] + KeyIsClear))
                        {
                            isClear = Convert.ToInt32(frontCharaData[KeyStoryBranchType + displayBranchList[index] + KeyIsClear]) == 1;
                        }
                        else
                        {
                            isClear = false;
                        }

                        setSpriteName = clearIconNameData.ContainsKey(displayBranchList[index]) ? clearIconNameData[displayBranchList[index]] : String.Empty;
                        if (!isClear)
                        {
                            setSpriteName += "G";
                        }

                        uisprite = icon.GetComponent<UISprite>();
                        uisprite.spriteName = setSpriteName;

                        activeCount++;
                    }
                    else
                    {
                        //配列の個数より要素番号が大きい(未使用のアイコン)は非表示
                        icon.gameObject.SetActive(false);
                    }

                    index++;
                }
                // Centers the visible icons on offSetClearIcon: with 4 icons and a cellWidth of
                // 100, x becomes 168 − 150 = 18. repositionNow then makes UIGrid lay the children
                // out again.
                gridPosition.x -= (activeCount - 1) * grid.cellWidth * 0.5f;
                clearIconGrid.localPosition = gridPosition;

                // レイアウトグリッドを実行
                grid.repositionNow = true;
            }

            // ワードと名前の定義
            MoveObjectHandler WordImage = StoryCharaDetailClone.transform.FindChild(NAME_WORD_IMAGE).gameObject.GetComponent<MoveObjectHandler>();
            MoveObjectHandler CharaNameImage = StoryCharaDetailClone.transform.FindChild(CHARA_NAME_IMAGE).gameObject.GetComponent<MoveObjectHandler>();
            {
                // 色の付いていない名前画像をセットする
                string charaSprite = "DecoCharaName_" + frontCharaData["m_chara_id"].ToString();
                // Shows the character's name sprite before any detail image loads.
                CharaNameImage.gameObject.GetComponent<UISprite>().spriteName = charaSprite;
            }

            //背景画像とキャラ画像のロード
            while (!webBaseSceneCreater.isDone())
            {
                yield return null;
            }


            // The queue is reset only after the earlier batch, such as the list background, has
            // finished; the new batch holds the detail character image, background, summary button
            // image and word image.
            webBaseSceneCreater.ResetSpriteObjectsInfoList();
            webBaseSceneCreater.AddSpriteObjectsInfoList(frontCharaData["detail_chara_img"].ToString(), charaImage, false, true);
            webBaseSceneCreater.AddSpriteObjectsInfoList(backgroundImage, objCharaBackground, false, true);
            webBaseSceneCreater.AddSpriteObjectsInfoList(detailBtnStoryImage, btnImage, false, true);

            // ワード画像を注入
            GameObject wordImageObj = WordImage.gameObject;

            webBaseSceneCreater.AddSpriteObjectsInfoList(frontCharaData["detail_text_img"].ToString(), wordImageObj, false, true);

            // Word and name animations start now, while their images are still loading in the
            // batch started below.
            WordImage.SetMovePosition(WordImagePosBefore, WordImagePosAfter, 800);
            WordImage.SetAlpha(0, 1);
            WordImage.MoveStart();

            // キャラ名画像を注入
            CharaNameImage.SetMovePosition(charaNameImagePosBefore, charaNameImagePosAfter, 500);
            CharaNameImage.SetAlpha(0, 1);
            CharaNameImage.MoveStart();

            // Starts the batch and keeps this coroutine running until it completes.
            StartCoroutine(webBaseSceneCreater.CreateStart());

            while (!webBaseSceneCreater.isDone())
            {
                yield return null;
            }


        }

        // ストーリークリアアイコンを初期化
        private void InitClearIconName()
        {
            // Endings 3 and 4, with secret variants 5 and 6, belong to routes with a branch; 8 and
            // its secret variant 9 belong to routes without one, matching GetDisplayBranchList.
            clearIconNameData = new Dictionary<int, string>();
            clearIconNameData.Add(3, "IconEveEndSweet");
            clearIconNameData.Add(5, "IconEveEndSecretSweet");
            clearIconNameData.Add(4, "IconEveEndHoney");
            clearIconNameData.Add(6, "IconEveEndSecretHoney");
            clearIconNameData.Add(8, "IconEveEndHappy");
            clearIconNameData.Add(9, "IconEveEndSecretHappy");
        }


        public void OpenConditionPopup()
        {
            // Reached from a greyed stand's button message; shows the front route's
            // is_condition_string. Only the front stand's collider can be enabled, so
            // frontCharaIndex is the tapped route.
            System.Collections.IDictionary frontCharaData = charaData[frontCharaIndex] as System.Collections.IDictionary;
            storyCharaListPopupManager.displayOpenConditionPopup(frontCharaData["is_condition_string"].ToString());
        }

        // ルート分岐がある場合の終了アイコンリストを取得
        private List<int> GetDisplayBranchList(bool isRouteBranch, bool isEndBranch)
        {
            // Order matters because CharaDetail fills icons in this order: branched routes give
            // [3,5,4,6], or [3,4] without end branches; unbranched routes give [8,9], or [8].
            List<int> displayBranchList = new List<int>();
            if (isRouteBranch)
            {
                // Sweet
                displayBranchList.Add(3);
                if (isEndBranch)
                {
                    // Secret Sweet
                    displayBranchList.Add(5);
                }
                // Honey
                displayBranchList.Add(4);
                if (isEndBranch)
                {
                    // Secret Honey
                    displayBranchList.Add(6);
                }
            }
            else
            {
                // Happy
                displayBranchList.Add(8);
                if (isEndBranch)
                {
                    // Secret Happy
                    displayBranchList.Add(9);
                }
            }
            return displayBranchList;
        }

        // 「このルートにする」ボタン
        private void RootSelectButton()
        {
            // Opens the confirmation popup with the front route's title and its is_clear flag.
            System.Collections.IDictionary frontCharaData = charaData[frontCharaIndex] as System.Collections.IDictionary;

            storyCharaListPopupManager.displayRouteSelectCheckPopup(frontCharaData["title"].ToString(), Convert.ToBoolean(frontCharaData["is_clear"]));

        }

        // ストーリーサマリーへ
        private void RootSummaryButton()
        {
            
            // Stores _routeID in AppData so RouteListApiResult can bring this route back to the
            // front after the outline, then starts the outline request for it.
            AppData.DalsanixOutlineRouteId = _routeID;

            storyOutlineDataAccess = gameObject.GetComponent<DalsanixStoryOutlineDataAccess>();
            storyOutlineDataAccess.StoryOutlineStart(_routeID);
        }

        #region //カーソル押下処理まとめ

        //-----------------------------
        // カーソル押下処理まとめ
        //-----------------------------

        private void OnCursorLeft()
        {
            // The left cursor rotates like a rightward flick, bringing the route in slot 1 to the
            // front; the right cursor does the reverse.
            FlickMove("Right");
        }
        private void OnCursorRight()
        {
            FlickMove("Left");
        }
        #endregion



        /// <summary>
        /// Rotates in one step so the route selectCharaIndex reaches slot 0, assuming charaPos is
        /// still the starting identity as it is right after loading. Each slot moves diff places
        /// toward the front with wraparound: with 4 routes and diff 2, slots 0,1,2,3 go to 2,3,0,1.
        /// A diff of 0 changes nothing.
        /// </summary>
        private void SelectRouteFrontMove(int selectCharaIndex)
        {
            int diff = 0;
            diff = selectCharaIndex;

            if(diff != 0){

                // キャラ名, キャラ個別情報のPrefabが生成済みなら削除
                if (CharaNameImgClone != null)
                {
                    Destroy(CharaNameImgClone);
                    CharaNameImgClone = null;
                }
                if (CharaInfoClone != null)
                {
                    Destroy(CharaInfoClone);
                    CharaInfoClone = null;
                }

                //移動先の位置をセットする
                for (int i = 0; i < routeCount; i++)
                {
                    if (charaPos.charaPos[i] == 0)
                    {
                        charaPos.charaNextPos[i] = routeCount - diff;
                    }
                    else
                    {
                        int calc = charaPos.charaPos[i] - diff;
                        if (calc >= 0)
                        {
                            charaPos.charaNextPos[i] = calc;
                        }
                        else
                        {
                            charaPos.charaNextPos[i] = routeCount + calc;
                        }
                    }
                }

                //移動とスケールをハンドラーにセットしてアニメーションを開始する
                for (int i = 0; i < routeCount; i++)
                {
                    moveHandler[i].SetMovePosition(movePosition[charaPos.charaPos[i]], movePosition[charaPos.charaNextPos[i]], 500);
                    moveHandler[i].SetScale(charaImgScale[charaPos.charaPos[i]].x, charaImgScale[charaPos.charaPos[i]].y, charaImgScale[charaPos.charaNextPos[i]].x, charaImgScale[charaPos.charaNextPos[i]].y);
                    moveHandler[i].SetAlpha(moveAlpha[charaPos.charaPos[i]], moveAlpha[charaPos.charaNextPos[i]]);
                    //charaPosを書き換えて次の移動に備える
                    charaPos.charaPos[i] = charaPos.charaNextPos[i];
                    //アニメーションを開始
                    moveHandler[i].MoveStart();
                }

                // Unlike FlickMove, frontCharaIndex and _routeID are set here before
                // NameAndDetailButonSet, which then finds the same route in slot 0.
                frontCharaIndex = selectCharaIndex;
                System.Collections.IDictionary info = charaData[frontCharaIndex] as System.Collections.IDictionary;
                _routeID = int.Parse(info["m_fes_route_id"].ToString());
                NameAndDetailButonSet();

            }

        
        }


        /// <summary>
        /// Per-route slot arrays indexed by route: charaPos holds each route's current slot and
        /// charaNextPos its target during a rotation. Both have ROUTE_COUNT_MAX entries, so at most
        /// nine routes fit.
        /// </summary>
        private class CharaPosition
        {
            //現在地を保持するリストを用意する
            public int[] charaPos;
            //次の移動先を保持するリストを用意する
            public int[] charaNextPos;

            public CharaPosition()
            {
                charaPos = new int[ROUTE_COUNT_MAX];
                charaNextPos = new int[ROUTE_COUNT_MAX];
            }
        }
    }

}
