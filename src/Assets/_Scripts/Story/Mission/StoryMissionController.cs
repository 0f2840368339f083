/*
 * Runs the story mission screen with Unity and NGUI. Start resets the shared state and asks
 * StoryMissionDataAccess for mission data; that component sets the mission dictionary and prefab
 * name through the write-only properties, then calls StoryMissionAPI_Finish. That call builds one
 * banner under the grid and wires each button through _SetNextAction. Button presses come back
 * into the OnClick handlers, which open popups through StoryMissionPopupManager or start the
 * clear, story start or shop data access; their finish callbacks read values set back here. Update
 * paces two later tasks: loading banner images and easing the draggable panel onto the nearest
 * banner after a release.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Dalsanix.Story.Common;
using Dalsanix.Story.Mission;

namespace Dalsanix.Story
{
    /// <summary>
    /// ストーリーミッション画面の管理クラス
    /// </summary>
    public class StoryMissionController : MonoBehaviour
    {
        /// <summary>オブジェクト名_ドラグパネル</summary>
        private const string NAME_DRAGGABLE_PANEL = "DraggablePanel";
        /// <summary>オブジェクト名_右カーソルボタン</summary>
        private const string NAME_CURSOR_RIGHT = "CursorRightButton";
        /// <summary>オブジェクト名_左カーソルボタン</summary>
        private const string NAME_CURSOR_LEFT = "CursorLeftButton";

        /// <summary>ボタン表示名_ペロ</summary>
        private const string UNIT_PERO = "ペロ";
        /// <summary>ボタン表示名_ダイヤ</summary>
        private const string UNIT_DIA = "ラブダイヤ";
        /// <summary>ストーリーミッション詳細バナーの横幅サイズ</summary>
        private const int OBJECT_WIDTH = 854; // 詳細バナー
        /// <summary>ストーリーミッション一覧の画像1枚の横幅のサイズ</summary>
        private const int GRID_WIDTH = 854; // バナー。バナーも同じサイズ
        /// <summary>ストーリーミッション詳細のアバター画像ギリギリ数枚見へる横幅</summary>
        private const int CONVERGENCE_WALL_WIDTH = -427; // バナー表示制御のぎりぎり数枚見える位置

        /// <summary>ドラグパネル情報</summary>
        private UIDraggablePanel _panelDraggable;
        /// <summary>階層構造のオブジェクト</summary>
        private GameObject _grid;
        /// <summary>プレハブファイル名</summary>
        private string _prefabName;

        /// <summary>ミッション情報</summary>
        private Dictionary<int, StoryMissionConfig.MissionList> _dicMissionList;
        /// <summary>アバター配布画像管理</summary>
        private Dictionary<UISprite, string> _dicAvatarImages;

        /// <summary>選択したストーリーの条件ID </summary>
        private int _selectStoryConditionID;
        /// <summary>選択したストーリーの分岐タイプ</summary>
        private StoryMissionConfig.StoryBranchType _selectBranchType;
        /// <summary>選択したストーリーのバンドキャラクタID</summary>
        private int _selectBandCharaID;

        /// <summary>必須情報_表示しているバナー番号</summary>
        private int bannerDisplayNum;
        /// <summary>必須情報_バナー位置調整</summary>
        private int bannerConvergenceX;
        /// <summary>必須情報_拡大スピード</summary>
        private float margin;
        /// <summary>必須情報_バナー位置調整のフラグ</summary>
        private bool flagBannerConvergence;

        /// <summary>アバター配布有無</summary>
        private bool _avatarDisp;

        /// <summary>余暇効果タイプ</summary>
        private Config.MissionEffectType _effectType;

        /// <summary>支払いボタン</summary>
        private GameObject _BtnPayment;

        /// <summary>支払いタイプ</summary>
        private string _PaymentTypeAvatar;

        /// <summary>アイテム毎のアイテム情報管理ID</summary>
        private string _PaymentMAvatarItemId;

        /// <summary>支払い対象のアイテム名</summary>
        private string _PaymentAvatarName;

        /// <summary>アバターアイテム</summary>
        private int _MissionType;

        /// <summary>ストーリーミッション用データアクセス</summary>
        private StoryMissionDataAccess storyMissionDataAccess;
        /// <summary>selectedMCharaId</summary>
        private int selectedMCharaId;
        /// <summary>MissionPopupMessage</summary>
        private StoryMissionPopupManager storyMissionPopupManager;

        /// <summary>ストーリーミッション完了用データアクセス</summary>
        private StoryMissionClearDataAccess storyMissionClearDataAccess;
        /// <summary>ミッションをクリアしている</summary>
        private bool isMissionClear;
        /// <summary>audivca/image下のポジションの調整</summary>
        private readonly Vector3 POSITION_AVATAR_UP_SIDE_BUTTON = new Vector3(180, -30, 0);
        /// <summary>audivca/image下のポジションの調整</summary>
        private readonly Vector3 POSITION_AVATAR_DOWN_SIDE_BUTTON = new Vector3(180, -90, 0);

        /// <summary>アバター配布画面の情報取得</summary>
        private AvatarShopDataAccess avatarShopDataAccess;
        /// <summary>res :: 購入情報の取得値</summary>
        private int exchangeExecuteStatus;

        /// <summary>exchange_coin</summary>
        private int secretEndExchangeCoin;
        /// <summary>結末クリアが以前にしてある場合</summary>
        private bool isEndClear;

        /// <summary>リザルトパターン用情報取得</summary>
        private StoryStartDataAccess storyStartDataAccess;
        /// <summary>storyStatus</summary>
        private int storyStatus;
        /// <summary>storyMissionType</summary>
        private int storyMissionType;

        /// <summary>
        /// Holds the button pressed for a purchase that can be paid either way.
        /// OnClickAvatarBothConfirmShopButton stores it so that the later coin or point choice
        /// knows whose dictionary to read. It stays null until that method has run.
        /// </summary>
        private GameObject TouchObject;
        /**
    * ネクストアクションのタイプ
    */
        public enum NextActionType
        {
            /// <summary>ミッション挑戦</summary>
            MissionClear = 0,
            /// <summary>ゲームへ</summary>
            Game,
            /// <summary>アバターショップ</summary>
            AvatarShop,
            /// <summary>
            /// _SetNextAction treats this the same as AvatarShop: the button is wired by its
            /// payment_type entry.
            /// </summary>
            AvatarRoomShop,
            /// <summary>受け取りBOX</summary>
            StockBox,
            /// <summary>アバタークローゼット</summary>
            Closet,
            /// <summary>お部屋へ</summary>
            AvatarRoom,
        }


        /// <summary>prefabファイル名をセットします</summary>
        public string PrefabName
        {
            // changeDisplay reads this as the Resources path of the banner prefab. Start
            // overwrites it with an empty string, so a value is only kept if it is set after Start
            // and before StoryMissionAPI_Finish.
            set { _prefabName = value; }
        }

        /// <summary>ミッションの情報をセットします</summary>
        public Dictionary<int, StoryMissionConfig.MissionList> DicMissionList
        {
            // Keyed by story condition ID, because StoryMissionClearAPI_Begin looks up the
            // selected condition ID here. Start replaces it with a new empty dictionary, so it
            // must be assigned after Start. An empty dictionary makes changeDisplay take its
            // no-mission path.
            set { _dicMissionList = value; }
        }

        /// <summary>selectedMCharaIdをセットします</summary>
        public int SelectedMCharaId
        {
            set { selectedMCharaId = value; }
        }

        /// <summary>true :: ミッションクリア</summary>
        public bool IsMissionClear
        {
            // StoryMissionClearAPI_Finish checks this value, so it must be set before that
            // callback runs. While it is false, the callback shows the title error instead of
            // moving on.
            set { isMissionClear = value; }
        }

        /// <summary>res :: 購入情報の取得値</summary>
        public int ExchangeExecuteStatus
        {
            // Status code from the shop exchange request, which AvatarShopAPI_finish switches on.
            // A value that matches none of its cases shows no popup, but the status bar is still
            // refreshed.
            set { exchangeExecuteStatus = value; }
        }

        /// <summary>
        /// StoryStartApiResult reads this to pick the next scene, so it must be set before that
        /// method is called.
        /// </summary>
        public int StoryStatus
        {
            set { storyStatus = value; }
        }

        /// <summary>
        /// Only used when the story status is COMPLETE: NORMAL leads to STORY_RESULT and any other
        /// value leads to STORY_RESULT_SP.
        /// </summary>
        public int StoryMissionType
        {
            set { storyMissionType = value; }
        }

        /**
         * クリアボタンを押したときの処理
         */
        public void OnClickMissionClearButton()
        {
            // Sends the clear request for whichever condition ID setStoryConditionID last stored.
            // That ID must be a key of the mission dictionary, or the lookup inside throws
            // KeyNotFoundException.
            StoryMissionClearAPI_Begin();
        }
        /**
         * ゲームへ押したときの処理
         */
        public void OnClickGameButton()
        {
            // The flag is written before the fade starts, so it is already in PlayerPrefs when the
            // event farm scene loads.
            PlayerPrefs.SetInt("dalsanix_farm_first_view_flag", (int) Config.FarmFirstViewFlag.FARM);
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int) Config.SceneId.EVENT_FARM);
        }
        /**
         * 受取BOXへ押したときの処理
         */
        private void OnClickItemBtn()
        {
            // Does nothing when the status bar clone is absent. Otherwise it forwards the press by
            // SendMessage to OnItemBtn; the farm case of the Closet action in _SetNextAction
            // routes here.
            if (GameObject.Find("StatusBarAndMenuBar(Clone)"))
            {
                GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnItemBtn");
            }
        }
        /**
         * アバターショップへ押したときの処理
         */
        public void OnClickAvatarShopButton(GameObject obj)
        {
            // The stored payment_type is a boxed int, so the cast unboxes it. Each case maps the
            // popup's PaymentType value on the button to the matching
            // StoryMissionConfig.PaymentType. Any other value, the both type included, only logs.
            switch ((int) obj.GetComponent<GridButtonStatus>().dictionary["payment_type"])
            {
                // payment_type 0:コイン商品をコイン(ダイヤ)にて購入 1:アプリポイント商品をアプリポイント(ペロ)にて購入
                case (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin:
                    instantiatePaymentPopUpWindow(obj, StoryMissionConfig.PaymentType.exchange_coin);
                    break;
                case (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point:
                    instantiatePaymentPopUpWindow(obj, StoryMissionConfig.PaymentType.appli_point);
                    break;
                default:
                    Debug.Log("No PaymentType >>>>>>>>>>>>>>>>>>>>");
                    break;
            }
        }
        /// <summary>
        /// Remembers the pressed button in TouchObject, then has the popup manager show the
        /// coin-or-point choice. SetBuyConfirmSelectCoin and SetBuyConfirmSelectPoint read
        /// TouchObject, so this must run first. The coroutine itself only waits one frame.
        /// </summary>
        public IEnumerator OnClickAvatarBothConfirmShopButton(GameObject obj)
        {

            Debug.Log("OnClickAvatarBothConfirmShopButton START");
            
            TouchObject = obj;

            StartCoroutine(storyMissionPopupManager.SetBuyConfirmBoth(obj));

            yield return null;
        }

        /// <summary>
        /// The passed dictionary is ignored; the dictionary on TouchObject is read instead, and its
        /// exchange_pt amount is used for the coin popup.
        /// </summary>
        public void SetBuyConfirmSelectCoin(IDictionary _dic)
        {
            instantiatePaymentPopUpWindow(TouchObject, StoryMissionConfig.PaymentType.exchange_coin);
        }

        /// <summary>
        /// Point counterpart of the coin choice. The popup shows the exchange_appli_pt amount taken
        /// from TouchObject's dictionary.
        /// </summary>
        public void SetBuyConfirmSelectPoint(IDictionary _dic)
        {
            instantiatePaymentPopUpWindow(TouchObject, StoryMissionConfig.PaymentType.appli_point);
        }

        /// <summary>
        /// スペシャルショップを表示する
        /// </summary>
        public void OnClickSpecialShopButton()
        {
            // The category data object is set up before ShopTop is created. Both objects get fixed
            // names in place of Unity's default clone names.
            GameObject soi = (GameObject) Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
            soi.name = "ShopCategoryData";
            soi.GetComponent<ShopCategoryData>().SetDataShopCategory(0, 1);
            soi.GetComponent<ShopCategoryData>().ShopType = 1;

            GameObject magonote = (GameObject) Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
            magonote.name = "ShopTop";
            magonote.layer = 0;
            // ShopTop is placed under the scene's Anchor object at unit scale and a local z of
            // -200. GameObject.Find returns null when no Anchor exists, and this line would then
            // throw.
            magonote.transform.parent = GameObject.Find("Anchor").transform;
            magonote.transform.localPosition = new Vector3(0, 0, -200);
            magonote.transform.localScale = new Vector3(1, 1, 1);
        }

        /**
   * ストックへ押したときの処理
   */
        public void OnClickStockBoxButton()
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int) Config.SceneId.ITEM_BOX);
        }
        /**
* クローゼットへ押したときの処理
*/
        public void OnClickClosetButton()
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneId.CLOSET);
        }

        /// <summary>
        /// ストーリー条件IDの登録
        /// </summary>
        /// <param name="aStoryConditionID">クリアしたとき遷移する次の階層のストーリー条件ID</param>
        public void setStoryConditionID(int aStoryConditionID)
        {
            // Selects the mission list that StoryMissionClearAPI_Begin will send. Calling it again
            // replaces the earlier choice.
            Debug.Log("storyConditionID : " + aStoryConditionID + " >>>>>>>>>>>>>>>>>>>>>");
            _selectStoryConditionID = aStoryConditionID;
        }

        /// <summary>
        /// 選択した分岐のタイプの登録
        /// </summary>
        /// <param name="aSelectBranchType">選択した分岐のタイプ</param>
        public void setSelectBranchType(StoryMissionConfig.StoryBranchType aSelectBranchType)
        {
            // OnClickSelectRouteButton and OnClickSelectEndButton read this to choose the popup.
            // StoryMissionClearAPI_Finish reads it to decide whether the band character ID is
            // saved.
            _selectBranchType = aSelectBranchType;
        }

        /// <summary>
        /// バンドキャラクタIDの登録
        /// </summary>
        /// <param name="aBandCharaID">曲名等対象とするキャラクターID</param>
        public void setBandCharaId(int aBandCharaID)
        {
            // A value of zero or less means no band character. The route popup then shows a
            // generic message, and the clear callback saves nothing.
            _selectBandCharaID = aBandCharaID;
        }

        /// <summary>
        /// Awake runs before Start, so the popup manager is linked back to this controller before
        /// any request starts. Both components must sit on the same GameObject.
        /// </summary>
        private void Awake()
        {
            storyMissionPopupManager = GetComponent<StoryMissionPopupManager>();
            storyMissionPopupManager.StoryMissionController = GetComponent<StoryMissionController>();
        }

        void Start()
        {
            // Both lookups are by scene object name. GameObject.Find returns null if an object is
            // missing, and the panel line would then throw.
            _panelDraggable = GameObject.Find(NAME_DRAGGABLE_PANEL).GetComponent<UIDraggablePanel>();
            _prefabName = string.Empty;
            _dicMissionList = new Dictionary<int, StoryMissionConfig.MissionList>();
            _dicAvatarImages = new Dictionary<UISprite, string>();
            _grid = GameObject.Find("HorizontalGrid");
            // Banner navigation starts at the first banner, at x 0, with no easing pending.
            bannerDisplayNum = 0;
            bannerConvergenceX = 0;
            margin = 0;
            flagBannerConvergence = false;

            // The request is started while _effectType still has its field default. It is then set
            // to the town-parts value, which changeDisplay overrides for avatar, farm and dia
            // missions.
            StoryMissionAPI_Begin();
            _effectType = Config.MissionEffectType.TownPartsMissionClear;
        }

        void Update()
        {
            // changeDisplay raises _avatarDisp once it has queued sprites; getAvatarImage lowers
            // it again one frame after it starts.
            if (_avatarDisp)
            {
                // バナーに装備アイテムの画像を表示
                StartCoroutine("getAvatarImage");
            }

            // BannerMoveControl raises this flag after a release. BannerConvergence then moves the
            // panel one step per frame until it snaps into place and lowers the flag.
            if (flagBannerConvergence)
            {
                BannerConvergence();
            }
        }

        /// <summary>
        /// NGUI の表示物に画像をセットします
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator getAvatarImage()
        {
            // Starts a download for every queued sprite and shows the sprite again; changeDisplay
            // hid each one when it queued it. The dictionary is not cleared here, so each run
            // restarts loads for all sprites queued so far.
            foreach (KeyValuePair<UISprite, string> pair in _dicAvatarImages)
            {
                UISprite sprite = pair.Key;
                string imgPath = pair.Value;

                Transform transformSprite = sprite.transform;
                Vector3 localPos = transformSprite.localPosition;
                Vector3 localScale = transformSprite.localScale;

                // The sprite's current local position is passed for both position arguments and
                // its current scale for the scale, so the loaded image keeps the sprite's
                // placement.
                StartCoroutine(NGUIImageSetter.ImgSetUrl(imgPath, sprite.gameObject, localPos, localPos, localScale));
                sprite.gameObject.SetActive(true);
            }

            // Waits one frame before lowering the flag that Update checks.
            yield return null;
            _avatarDisp = false;
        }

        /// <summary>
        /// ストーリーミッション画面の表示物を設定します
        /// </summary>
        private void changeDisplay()
        {
            // An empty mission dictionary skips all banner building and takes the error path at
            // the end.
            if (_dicMissionList.Count > 0)
            {
                // Records in PlayerPrefs that the mission animation must play, before the banner
                // is built.
                PlayerPrefs.SetInt("dalsanix_view_mission_animation", (int) DalsanixStoryConfig.STORY_MISSINO_ANIMATION.MUST_PLAY);

                // ミッションバージョンの作成
                GameObject baseMission = (GameObject) Instantiate(Resources.Load(_prefabName), Vector3.zero, Quaternion.identity);

                // ストーリーノードをここで繰り返す
                foreach (KeyValuePair<int, StoryMissionConfig.MissionList> pair in _dicMissionList)
                {
                    // Every mission list is written into the one banner instantiated above. Each
                    // outer pass reparents that banner under the grid, resets its scale and zeroes
                    // its local x and y, and copies the grid's z.
                    List<StoryMissionConfig.MissionData> missionData = pair.Value.missionData;
                    baseMission.transform.parent = _grid.transform;
                    baseMission.transform.localPosition = new Vector3(0, 0, _grid.transform.localPosition.z);
                    baseMission.transform.localScale = new Vector3(1, 1, 1);

                    StoryMissionConfig.StoryBranchType branchTypeNode = StoryMissionConfig.StoryBranchType.Other;

                    // ミッションデータの重複を回避
                    foreach (StoryMissionConfig.MissionData data in missionData)
                    {
                        GameObject baseMissionView;
                        // ネクストアクションボタン
                        GameObject buttonNextAction = baseMission.transform.FindChild("NextActionButton").gameObject;
                        // Declared without a value; each branch that uses it assigns it first.
                        GameObject buttonNextAction2;
                        if (baseMission.transform.FindChild("NextActionButton2"))
                        {
                            buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                        }

                        // ストーリーパートのコンフィグ設定
                        branchTypeNode = pair.Value.branchType;
                        // Set only on the paths that sell from the shop or go to the room.
                        // Elsewhere, fixed actions are passed to _SetNextAction directly.
                        NextActionType attackNextActionType;

                        // ストーリーミッションが1件だけなら
                        if (_dicMissionList.Count == 1)
                        {
                            // ストーリーハンドラー取得
                            StoryMissionHandler sm = baseMission.GetComponent<StoryMissionHandler>();
                            // With a single mission list, the condition ID goes to the handler on
                            // the banner itself. Banners with several lists set it on the chosen
                            // button instead.
                            sm.setStoryConditionID(pair.Value.conditionID);

                            if (pair.Value.missionType == StoryMissionConfig.MissionType.Avatar)
                            {
                                // 余暇期間
                                _effectType = pair.Value.missionType == StoryMissionConfig.MissionType.Avatar
                                    ? Config.MissionEffectType.AvatarMissionClear
                                    : Config.MissionEffectType.ItemMissionClear;

                                // アバター情報を取得
                                GameObject avatarMission = baseMission.transform.FindChild("AvatarMission").gameObject;
                                // The torso sprite is queued with the item's image path and hidden
                                // until getAvatarImage loads the image and shows it again.
                                UISprite buffAvatarTorso = avatarMission.transform.FindChild("AvatarTorso").GetComponent<UISprite>();

                                // アバター配布画像指定
                                _dicAvatarImages.Add(buffAvatarTorso, data.avatarPath);
                                buffAvatarTorso.gameObject.SetActive(false);

                                // アバター名
                                UILabel labelAvatar = avatarMission.transform.FindChild("LabelAvatarName").GetComponent<UILabel>();
                                String avatarName = data.avatarName;
                                labelAvatar.text = string.Format("『{0}』", avatarName);

                                // Names longer than 12 characters are cut to 12 and get an
                                // ellipsis; a 15-character name shows its first 12 characters plus
                                // the ellipsis. Shorter names keep the label set just above.
                                if (avatarName.Length > 12)
                                {
                                    avatarName = avatarName.Substring(0, 12);
                                    avatarName += "…";
                                    labelAvatar.text = string.Format("『{0}』", avatarName);
                                }

                                // ボタンの価格のオブジェクト
                                GameObject valueDiaAndPero = avatarMission.transform.FindChild("DiaAndPero").gameObject;
                                // The avatar panel has three price groups. The checks below leave
                                // exactly one of them active and point valueCharm at that group's
                                // charm label.
                                GameObject valueDiaOnly = avatarMission.transform.FindChild("DiaOnly").gameObject;
                                GameObject valuePeroOnly = avatarMission.transform.FindChild("PeroOnly").gameObject;
                                UILabel valueCharm = null;

                                // ボタン下の消費ペロ価格のテキストセット
                                if (data.use_appli_point > 0)
                                {
                                    // A positive point price shows the point-only group, with the
                                    // amount followed by the point unit text.
                                    valuePeroOnly.SetActive(true);
                                    UILabel valuePero = valuePeroOnly.transform.FindChild("LabelApplipointValue").GetComponent<UILabel>();
                                    valuePero.text = data.use_appli_point + UNIT_PERO;
                                    valueCharm = valuePeroOnly.transform.FindChild("LabelCharm").GetComponent<UILabel>();
                                }
                                else
                                {
                                    valuePeroOnly.SetActive(false);
                                    valueDiaAndPero.SetActive(false);
                                }

                                // ボタン下の消費ダイヤ価格のテキストセット
                                if (data.use_exchange_coin > 0)
                                {
                                    // A positive coin price shows the coin-only group, with the
                                    // amount followed by the coin unit text.
                                    valueDiaOnly.SetActive(true);
                                    UILabel valueDia = valueDiaOnly.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();
                                    valueDia.text = data.use_exchange_coin + UNIT_DIA;
                                    valueCharm = valueDiaOnly.transform.FindChild("LabelCharm").GetComponent<UILabel>();
                                }
                                else
                                {
                                    valueDiaOnly.SetActive(false);
                                    valueDiaAndPero.SetActive(false);
                                }

                                // When both prices are positive, the single-currency groups
                                // switched on above are hidden again, and the combined group shows
                                // both amounts.
                                if (data.use_appli_point > 0 && data.use_exchange_coin > 0)
                                {
                                    valuePeroOnly.SetActive(false);
                                    valueDiaOnly.SetActive(false);
                                    valueDiaAndPero.SetActive(true);
                                    UILabel valueDiaBoth = valueDiaAndPero.transform.FindChild("LabelApplipointValue").GetComponent<UILabel>();
                                    UILabel valuePeroBoth = valueDiaAndPero.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();
                                    valueDiaBoth.text = data.use_appli_point + UNIT_PERO;
                                    valuePeroBoth.text = data.use_exchange_coin + UNIT_DIA;
                                    valueCharm = valueDiaAndPero.transform.FindChild("LabelCharm").GetComponent<UILabel>();
                                }
                                else if (data.use_appli_point <= 0 && data.use_exchange_coin <= 0)
                                {
                                    // With no positive price the combined group is used as well,
                                    // so both amounts appear, for example 0 with each unit.
                                    valuePeroOnly.SetActive(false);
                                    valueDiaOnly.SetActive(false);
                                    valueDiaAndPero.SetActive(true);
                                    UILabel valueDiaBoth = valueDiaAndPero.transform.FindChild("LabelApplipointValue").GetComponent<UILabel>();
                                    UILabel valuePeroBoth = valueDiaAndPero.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();
                                    valueDiaBoth.text = data.use_appli_point + UNIT_PERO;
                                    valuePeroBoth.text = data.use_exchange_coin + UNIT_DIA;
                                    valueCharm = valueDiaAndPero.transform.FindChild("LabelCharm").GetComponent<UILabel>();
                                }

                                // Writes the charm value into the charm label of whichever group
                                // is active.
                                if (valueCharm != null)
                                {
                                    valueCharm.text = string.Format("魅力値　{0}", data.charm);
                                }

                                // Default action for the purchase branches below. Ownership states
                                // are checked first, in the order equipped, owned, then in the
                                // stock box.
                                attackNextActionType = NextActionType.AvatarShop;
                                // 実際に装備中なら「挑戦する」
                                if (data.isPutOn)
                                {
                                    // When the item is equipped, the first button is rewired to
                                    // the mission clear action and the second button is hidden.
                                    _SetNextAction(buttonNextAction, NextActionType.MissionClear, (int) pair.Value.missionType);
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(false);
                                }
                                else if (data.isHaving)
                                {
                                    _SetNextAction(buttonNextAction, NextActionType.Closet, (int) pair.Value.missionType);
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(false);
                                }
                                else if (data.isStock)
                                {
                                    _SetNextAction(buttonNextAction, NextActionType.StockBox, (int) pair.Value.missionType);
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(false);
                                }
                                else if (data.use_appli_point > 0 && data.use_exchange_coin > 0)
                                {
                                    // Both currencies: the first button sells for coins at the
                                    // upper slot, and the second sells for points at the lower
                                    // slot.
                                    Debug.Log("pero and dia");
                                    // ダイヤの商品ボタン
                                    buttonNextAction.SetActive(true);
                                    // The dictionary is stored on the button before _SetNextAction
                                    // runs, because that method reads payment_type from it to pick
                                    // the handler and label. instantiatePaymentPopUpWindow later
                                    // reads the other keys.
                                    IDictionary dictPeroAndDiaButtonData = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_pt", data.use_exchange_coin.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction.GetComponent<GridButtonStatus>().setIDictionary(dictPeroAndDiaButtonData);
                                    // Only x and y come from the slot constant; z is copied from
                                    // the button's world position.
                                    buttonNextAction.transform.localPosition = new Vector3(POSITION_AVATAR_UP_SIDE_BUTTON.x, POSITION_AVATAR_UP_SIDE_BUTTON.y,
                                        buttonNextAction.transform.position.z);
                                    _SetNextAction(buttonNextAction, attackNextActionType, (int) pair.Value.missionType);

                                    // ペロの商品ボタン
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(true);
                                    IDictionary dictPeroAndDiaButton2Data = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_appli_pt", data.use_appli_point.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction2.GetComponent<GridButtonStatus>().setIDictionary(dictPeroAndDiaButton2Data);
                                    buttonNextAction2.transform.localPosition = new Vector3(POSITION_AVATAR_DOWN_SIDE_BUTTON.x, POSITION_AVATAR_DOWN_SIDE_BUTTON.y,
                                        buttonNextAction.transform.position.z);
                                    _SetNextAction(buttonNextAction2, attackNextActionType, (int) pair.Value.missionType);
                                }
                                else if (data.use_exchange_coin > 0 && data.use_appli_point <= 0)
                                {
                                    // Coin price only: the first button moves to the lower slot
                                    // and the second button is hidden.
                                    Debug.Log("dia only");
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction.SetActive(true);
                                    buttonNextAction2.SetActive(false);
                                    IDictionary dictDiaButtonData = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_pt", data.use_exchange_coin.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction.GetComponent<GridButtonStatus>().setIDictionary(dictDiaButtonData);
                                    buttonNextAction.transform.localPosition = new Vector3(POSITION_AVATAR_DOWN_SIDE_BUTTON.x, POSITION_AVATAR_DOWN_SIDE_BUTTON.y,
                                        buttonNextAction.transform.position.z);
                                    _SetNextAction(buttonNextAction, attackNextActionType, (int) pair.Value.missionType);
                                }
                                else if (data.use_appli_point > 0 && data.use_exchange_coin <= 0)
                                {
                                    // Point price only: the second button takes the lower slot and
                                    // the first button is hidden.
                                    Debug.Log("pero only");
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction.SetActive(false);
                                    buttonNextAction2.SetActive(true);
                                    IDictionary dictPeroButtonData = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_appli_pt", data.use_appli_point.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction2.GetComponent<GridButtonStatus>().setIDictionary(dictPeroButtonData);
                                    buttonNextAction2.transform.localPosition = new Vector3(POSITION_AVATAR_DOWN_SIDE_BUTTON.x, POSITION_AVATAR_DOWN_SIDE_BUTTON.y,
                                        buttonNextAction2.transform.position.z);
                                    _SetNextAction(buttonNextAction2, attackNextActionType, (int) pair.Value.missionType);
                                }
                                else
                                {
                                    // Neither price is positive, so both buttons are set up as in
                                    // the both-currency case and carry amounts of 0.
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction.SetActive(true);
                                    IDictionary dicDiaButtonData = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_pt", data.use_exchange_coin.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction.GetComponent<GridButtonStatus>().setIDictionary(dicDiaButtonData);
                                    buttonNextAction.transform.localPosition = new Vector3(POSITION_AVATAR_UP_SIDE_BUTTON.x, POSITION_AVATAR_UP_SIDE_BUTTON.y,
                                        buttonNextAction.transform.position.z);
                                    _SetNextAction(buttonNextAction, attackNextActionType, (int) pair.Value.missionType);

                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(true);
                                    IDictionary dicPeroButtonData = new Dictionary<string, object>
                                    {
                                        {"payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point},
                                        {"avatarName", data.avatarName},
                                        {"m_self_item_id", data.condition},
                                        {"exchange_appli_pt", data.use_appli_point.ToString()},
                                        {"mission_type", (int) pair.Value.missionType}
                                    };
                                    buttonNextAction2.GetComponent<GridButtonStatus>().setIDictionary(dicPeroButtonData);
                                    buttonNextAction2.transform.localPosition = new Vector3(POSITION_AVATAR_DOWN_SIDE_BUTTON.x, POSITION_AVATAR_DOWN_SIDE_BUTTON.y,
                                        buttonNextAction.transform.position.z);
                                    _SetNextAction(buttonNextAction2, attackNextActionType, (int) pair.Value.missionType);
                                }

                                // Queues the image load that Update starts on a later frame.
                                _avatarDisp = true;
                            }
                            else if (pair.Value.missionType == StoryMissionConfig.MissionType.TownFarm || pair.Value.missionType == StoryMissionConfig.MissionType.SpecialFarmPoint)
                            {
                                // In this branch the mission type is never Avatar, so the effect
                                // type becomes ItemMissionClear.
                                _effectType = pair.Value.missionType == StoryMissionConfig.MissionType.Avatar
                                    ? Config.MissionEffectType.AvatarMissionClear
                                    : Config.MissionEffectType.ItemMissionClear;

                                // ミッション達成数
                                GameObject harvestPoint = baseMission.transform.FindChild("FarmPoint").gameObject;
                                UILabel labelHarvestPoint = harvestPoint.transform.FindChild("PointLabel").GetComponent<UILabel>();
                                // ミッションを目指す残りの数
                                GameObject remainingPoint = baseMission.transform.FindChild("RemainingPoint").gameObject;
                                UILabel remainingLabel = remainingPoint.transform.FindChild("PointLabel").GetComponent<UILabel>();

                                // ミッションクリアのときの表示
                                GameObject missionClearLabel = baseMission.transform.FindChild("ClearLabel").gameObject;

                                // Remaining amount to show: with condition 500 and user 320 the
                                // label shows 180. The value is not clamped, so a user value above
                                // the condition shows a negative number.
                                int calc = data.condition - data.user;

                                labelHarvestPoint.text = data.user.ToString();
                                remainingLabel.text = calc.ToString();
                                
                                // Not read on this path; the buttons below are wired directly.
                                attackNextActionType = NextActionType.AvatarRoom;

                                // SPステージかどうか
                                if (PlayerPrefs.GetInt("dalsanix_play_stage_type") == Convert.ToInt16(Config.DalsanixStageType.SPECIAL))
                                {
                                    // 背景の変更
                                    UISprite sprite = baseMission.transform.Find("Background").gameObject.GetComponent<UISprite>();
                                    // On special stages the background sprite and the title text
                                    // are switched, and the point label is shifted slightly right
                                    // to line up with that background.
                                    sprite.spriteName = "BgEveSpMissionFarm";

                                    // 文言の変更
                                    UILabel label = baseMission.transform.Find("FarmPoint/TitleLabel").gameObject.GetComponent<UILabel>();
                                    label.text = label.text.Replace("収穫pt", "Sp収穫pt");

                                    // SpMissionFarm.png の位置がズレているので少しスライドする
                                    baseMission.transform.Find("FarmPoint/PointLabel").transform.Translate(Vector3.right * 0.08f);
                                }

                                // ミッションクリア済みかどうか
                                if (data.isClear)
                                {
                                    // A cleared mission hides the remaining count and shows the
                                    // clear label, leaving only the challenge button.
                                    _SetNextAction(buttonNextAction, NextActionType.MissionClear, (int) pair.Value.missionType);
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(false);
                                    remainingPoint.SetActive(false);
                                    missionClearLabel.SetActive(true);
                                }
                                else
                                {
                                    // Otherwise the first button goes to the event farm and the
                                    // second opens the special shop. Both send their messages to
                                    // this controller.
                                    buttonNextAction.GetComponent<UIButtonMessage>().target = gameObject;
                                    buttonNextAction.GetComponent<UIButtonMessage>().functionName = "OnClickGameButton";
                                    (buttonNextAction.transform.FindChild("Label").GetComponent<UILabel>()).text = "イベント畑へ";
                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(true);
                                    buttonNextAction2.GetComponent<UIButtonMessage>().target = gameObject;
                                    buttonNextAction2.GetComponent<UIButtonMessage>().functionName = "OnClickSpecialShopButton";
                                    (buttonNextAction2.transform.FindChild("Label").GetComponent<UILabel>()).text = "ショップで購入";
                                    remainingPoint.SetActive(true);
                                    missionClearLabel.SetActive(false);
                                }
                            }
                            else
                            {
                                // An unknown mission type stops processing this list's data. The
                                // break only exits the inner loop, so the banner control below is
                                // still added.
                                Debug.Log("not matching mission type !! >>>>>>>>>>>>>>>>>>>>");
                                break;
                            }
                        } // 一件のみ
                        else
                        {
                            // Several mission lists share one banner that holds separate route
                            // views. Each list fills the view and the button that belong to its
                            // branch.
                            if (pair.Value.missionType == StoryMissionConfig.MissionType.Avatar)
                            {
                                _MissionType = (int) pair.Value.missionType;
                                GameObject objButton = buttonNextAction;

                                // Sweet and GenericA use the SweetRoute view with the first
                                // button. Honey, GenericB and any other branch use HoneyRoute with
                                // the second button.
                                switch (branchTypeNode)
                                {
                                    case StoryMissionConfig.StoryBranchType.Sweet:
                                    case StoryMissionConfig.StoryBranchType.GenericA:
                                        baseMissionView = baseMission.transform.FindChild("SweetRoute").gameObject;
                                        objButton = buttonNextAction;
                                        break;

                                    case StoryMissionConfig.StoryBranchType.Honey:
                                    case StoryMissionConfig.StoryBranchType.GenericB:
                                        baseMissionView = baseMission.transform.FindChild("HoneyRoute").gameObject;
                                        buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                        objButton = buttonNextAction2;
                                        break;
                                    default:
                                        baseMissionView = baseMission.transform.FindChild("HoneyRoute").gameObject;
                                        buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                        objButton = buttonNextAction2;
                                        break;
                                }

                                // Only the generic branches load a route title image from the band
                                // image path; the other branches keep the prefab's title.
                                switch (branchTypeNode)
                                {
                                    case StoryMissionConfig.StoryBranchType.GenericA:
                                        UISprite sprA = baseMission.transform.Find("SweetRoute/RouteTitle").GetComponent<UISprite>();
                                        StartCoroutine(_setSpriteForImgurl(sprA, Convert.ToString(data.imgBndPath)));
                                        break;
                                    case StoryMissionConfig.StoryBranchType.GenericB:
                                        sprA = baseMission.transform.Find("HoneyRoute/RouteTitle").GetComponent<UISprite>();
                                        StartCoroutine(_setSpriteForImgurl(sprA, Convert.ToString(data.imgBndPath)));
                                        break;
                                }

                                // The chosen button's handler receives this list's condition ID,
                                // branch type and band character ID.
                                StoryMissionHandler sm = objButton.GetComponent<StoryMissionHandler>();
                                sm.setStoryConditionID(pair.Value.conditionID);

                                sm.setBranchType(branchTypeNode);
                                sm.setBandCharaId(data.bandCharaId);

                                UISprite buffAvatarTorso = baseMissionView.transform.FindChild("AvatarTorso").GetComponent<UISprite>();

                                // Dictionary.Add throws if the same sprite is queued twice. Two
                                // lists that map to the same route view would both add that view's
                                // torso sprite.
                                _dicAvatarImages.Add(buffAvatarTorso, data.avatarPath);
                                buffAvatarTorso.gameObject.SetActive(false);

                                UILabel labelAvatar = baseMissionView.transform.FindChild("LabelAvatarName").GetComponent<UILabel>();
                                String avatarName = data.avatarName;
                                labelAvatar.text = string.Format("『{0}』", avatarName);

                                // Same 12-character cut as the single-list banner: the name is cut
                                // to 12 characters and an ellipsis is added.
                                if (avatarName.Length > 12)
                                {
                                    avatarName = avatarName.Substring(0, 12);
                                    avatarName += "…";
                                    labelAvatar.text = string.Format("『{0}』", avatarName);
                                }

                                // Unlike the single-list banner, the charm value is shown as a
                                // bare number.
                                UILabel valueCharm = baseMissionView.transform.FindChild("LabelCharmPoint").GetComponent<UILabel>();
                                valueCharm.text = data.charm.ToString();

                                UILabel valueConsume = baseMissionView.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();

                                Debug.Log(baseMissionView.name);
                                // When both prices are positive, the combined group shows both
                                // amounts and the single icon and amount are hidden. Otherwise the
                                // combined group is hidden and the single amount label is reused.
                                GameObject peroAndDia = baseMissionView.transform.FindChild("BothItems").gameObject;
                                // 交換pt・交換アプリpt両方とも>0　なら　ペロ　ダイヤ共に表示
                                if (0 < data.use_exchange_coin && 0 < data.use_appli_point)
                                {
                                    baseMissionView.transform.FindChild("IconDia").gameObject.SetActive(false);
                                    valueConsume.gameObject.SetActive(false);
                                    UILabel valueConsumeDia = peroAndDia.transform.FindChild("LabelExchangeDaia").GetComponent<UILabel>();
                                    UILabel valueConsumePero = peroAndDia.transform.FindChild("LabelExchangePero").GetComponent<UILabel>();
                                    valueConsumeDia.text = data.use_exchange_coin.ToString();
                                    valueConsumePero.text = data.use_appli_point.ToString();
                                    // 交換pt・交換アプリptどちらか＞0なら
                                }
                                else
                                {
                                    peroAndDia.SetActive(false);
                                    // 交換ptが＞0
                                    if (0 < data.use_exchange_coin)
                                    {
                                        baseMissionView.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();
                                        valueConsume.text = data.use_exchange_coin.ToString();
                                    } // 交換アプリptが＞0
                                    // If only the point price is positive, the icon switches to
                                    // the point sprite and the label shows that amount. If neither
                                    // price is positive, the label keeps its prefab text.
                                    if (0 < data.use_appli_point)
                                    {
                                        baseMissionView.transform.FindChild("IconDia").GetComponent<UISprite>().spriteName = "IconPero1";
                                        valueConsume.text = data.use_appli_point.ToString();
                                    }
                                }

                                attackNextActionType = NextActionType.AvatarShop;
                                // 実際に装備中なら「挑戦する」
                                if (data.isPutOn)
                                {
                                    // An equipped item makes this a challenge button. It sends
                                    // OnClickRouteSelectButton to itself, so a handler on the
                                    // button receives the press.
                                    objButton.transform.FindChild("Label").GetComponent<UILabel>().text = "挑戦する";
                                    objButton.GetComponent<UIButtonMessage>().target = objButton;
                                    objButton.GetComponent<UIButtonMessage>().functionName = "OnClickRouteSelectButton";
                                }
                                else if (data.isHaving)
                                {
                                    _SetNextAction(objButton, NextActionType.Closet, (int) pair.Value.missionType);
                                }
                                else if (data.isStock)
                                {
                                    _SetNextAction(objButton, NextActionType.StockBox, (int) pair.Value.missionType);
                                }
                                else
                                {
                                    // A new dictionary is built for each button. The both case
                                    // also adds the image path and the charm value as strings.
                                    IDictionary objButtonData = new Dictionary<string, object>();
                                    if (0 < data.use_exchange_coin && 0 < data.use_appli_point)
                                    {
                                        objButtonData.Add("payment_type", (int)AvatarPaymentByCoinOrApplipointPopup.PaymentType.both);
                                        objButtonData.Add("exchange_pt", data.use_exchange_coin.ToString());
                                        objButtonData.Add("exchange_appli_pt", data.use_appli_point.ToString());
                                        objButtonData.Add("avatar_path", data.avatarPath.ToString());
                                        objButtonData.Add("charm", data.charm.ToString());
                                    }
                                    else
                                    {
                                        // The both-positive case is handled above, so at most one
                                        // of these two adds runs and Add never meets a duplicate
                                        // payment_type key. If neither price is positive, no
                                        // payment_type key is added.
                                        if (0 < data.use_exchange_coin) {
                                            // payment_type 0:コイン商品をコインにて購入
                                            objButtonData.Add("payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin);
                                            objButtonData.Add("exchange_pt", data.use_exchange_coin.ToString());
                                        }
                                        if (0 < data.use_appli_point) {
                                            // payment_type 1:アプリポイント商品をアプリポイントにて購入
                                            objButtonData.Add("payment_type", (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point);
                                            objButtonData.Add("exchange_appli_pt", data.use_appli_point.ToString());
                                        }
                                    }
                                    objButtonData.Add("avatarName", data.avatarName);
                                    objButtonData.Add("m_self_item_id", data.condition);
                                    objButtonData.Add("mission_type", (int) pair.Value.missionType);
                                    objButton.GetComponent<GridButtonStatus>().setIDictionary(objButtonData);
                                    _SetNextAction(objButton, attackNextActionType, (int) pair.Value.missionType);
                                }
                                // Every route button is shown at local y -180, keeping its x,
                                // whatever action it was given.
                                objButton.SetActive(true);
                                objButton.transform.localPosition = new Vector2(objButton.transform.localPosition.x, -180.0f);
                                _avatarDisp = true;
                                // Sets the effect type that StoryMissionClearAPI_Begin sends with
                                // the clear request.
                                _effectType = Config.MissionEffectType.Other;
                            }
                            else if (pair.Value.missionType == StoryMissionConfig.MissionType.Dia)
                            {
                                // For ending banners the Normal view is the default. The listed
                                // normal endings use the second button and set end; the secret and
                                // happy endings use the Secret view with the first button.
                                GameObject objButton = buttonNextAction;
                                string viewWhich = string.Empty;
                                UISprite sp;
                                bool end = false;

                                // 通常 と シークレットの管理
                                baseMissionView = baseMission.transform.FindChild("Normal").gameObject;
                                switch (branchTypeNode)
                                {
                                    case StoryMissionConfig.StoryBranchType.SweetEnd:
                                    case StoryMissionConfig.StoryBranchType.HoneyEnd:
                                    case StoryMissionConfig.StoryBranchType.NormalHappy:
                                    case StoryMissionConfig.StoryBranchType.NomalGenericAEnd:
                                    case StoryMissionConfig.StoryBranchType.NomalGenericBEnd:
                                        baseMissionView = baseMission.transform.FindChild("Normal").gameObject;
                                        buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                        objButton = buttonNextAction2;
                                        end = true;
                                        break;
                                    case StoryMissionConfig.StoryBranchType.SecretSweetEnd:
                                    case StoryMissionConfig.StoryBranchType.SecretHoneyEnd:
                                    case StoryMissionConfig.StoryBranchType.SecretHappy:
                                    case StoryMissionConfig.StoryBranchType.HappyGenericAEnd:
                                    case StoryMissionConfig.StoryBranchType.HappyGenericBEnd:
                                        baseMissionView = baseMission.transform.FindChild("Secret").gameObject;
                                        objButton = buttonNextAction;

                                        // Records whether this ending was cleared before.
                                        // OnClickSelectEndButton also reads this field later, and
                                        // it keeps its last value when no secret list is
                                        // processed.
                                        isEndClear = data.isEndClear;
                                        end = false;
                                        break;
                                }

                                // Sets the title sprite of the chosen view for each ending; the
                                // generic endings reuse the happy titles.
                                switch (branchTypeNode)
                                {
                                    case StoryMissionConfig.StoryBranchType.SweetEnd:
                                        sp = (baseMissionView.transform.FindChild("NormalEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndSweet";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.SecretSweetEnd:
                                        sp = (baseMissionView.transform.FindChild("SecretEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndSeascretSweet";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.HoneyEnd:
                                        sp = (baseMissionView.transform.FindChild("NormalEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndHoney";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.SecretHoneyEnd:
                                        sp = (baseMissionView.transform.FindChild("SecretEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndSeascretHoney";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.NormalHappy:
                                        sp = (baseMissionView.transform.FindChild("NormalEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndHappy";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.SecretHappy:
                                        sp = (baseMissionView.transform.FindChild("SecretEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndSeascretHappy";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.NomalGenericAEnd:
                                    case StoryMissionConfig.StoryBranchType.NomalGenericBEnd:
                                        sp = (baseMissionView.transform.FindChild("NormalEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndHappy";
                                        break;
                                    case StoryMissionConfig.StoryBranchType.HappyGenericAEnd:
                                    case StoryMissionConfig.StoryBranchType.HappyGenericBEnd:
                                        sp = (baseMissionView.transform.FindChild("SecretEndTitle")).GetComponent<UISprite>();
                                        sp.spriteName = "DecoEveEndSeascretHappy";
                                        break;
                                }

                                // The chosen button's handler receives the condition ID, branch
                                // type and band character ID.
                                StoryMissionHandler sm = objButton.GetComponent<StoryMissionHandler>();
                                sm.setStoryConditionID(pair.Value.conditionID);

                                sm.setBranchType(branchTypeNode);
                                sm.setBandCharaId(data.bandCharaId);

                                // 「アバター」「アイテム」「インテリア」かの分岐
                                string assumePath = string.Empty;
                                string assumeName = string.Empty;

                                // Picks the reward image and name: avatar first, then interior,
                                // then item, skipping null or empty paths.
                                if (!string.IsNullOrEmpty(data.avatarPath))
                                {
                                    assumePath = data.avatarPath;
                                    assumeName = data.avatarName;
                                }
                                else if (!string.IsNullOrEmpty(data.interiorPath))
                                {
                                    assumePath = data.interiorPath;
                                    assumeName = data.interiorName;
                                }
                                else
                                {
                                    assumePath = data.itemPath;
                                    assumeName = data.itemName;
                                }
                                UISprite buffAvatarTorso = baseMissionView.transform.FindChild("AvatarTorso").GetComponent<UISprite>();

                                _dicAvatarImages.Add(buffAvatarTorso, assumePath);
                                buffAvatarTorso.gameObject.SetActive(false);

                                // Normal endings cut the name label at 11 characters. Their second
                                // button proceeds without cost by sending OnClickEndSelectButton
                                // to itself.
                                if (end)
                                {
                                    UILabel labelAvatar = baseMissionView.transform.FindChild("LabelAvatarName").GetComponent<UILabel>();
                                    labelAvatar.text = string.Format("『{0}』", assumeName);

                                    if (assumeName.Length > 11)
                                    {
                                        assumeName = assumeName.Substring(0, 11);
                                        assumeName += "…";
                                        labelAvatar.text = string.Format("『{0}』", assumeName);
                                    }

                                    buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;
                                    buttonNextAction2.SetActive(true);
                                    buttonNextAction2.transform.FindChild("Label").GetComponent<UILabel>().text = "このまま進む";
                                    buttonNextAction2.GetComponent<UIButtonMessage>().target = buttonNextAction2;
                                    buttonNextAction2.GetComponent<UIButtonMessage>().functionName = "OnClickEndSelectButton";
                                }
                                else
                                {
                                    // For secret endings, the data's condition value is kept as
                                    // the coin cost that OnClickSelectEndButton compares with the
                                    // balance.
                                    secretEndExchangeCoin = data.condition;
                                    UILabel valueConsume = baseMissionView.transform.FindChild("LabelExchangeValue").GetComponent<UILabel>();

                                    // If the ending was not cleared before, the cost is formatted
                                    // into the label, the button text is blanked and the button
                                    // targets itself. If it was cleared, the cost and icon are
                                    // hidden and the button gets the plain background and a
                                    // proceed label.
                                    if (!isEndClear)
                                    {
                                        valueConsume.text = string.Format("{0}個消費", secretEndExchangeCoin);

                                        buttonNextAction.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
                                        buttonNextAction.GetComponent<UIButtonMessage>().target = buttonNextAction;
                                    }
                                    else
                                    {
                                        valueConsume.gameObject.SetActive(false);
                                        baseMissionView.transform.FindChild("IconDia").gameObject.SetActive(false);

                                        buttonNextAction.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "BtnEvePlane";
                                        buttonNextAction.transform.FindChild("Label").GetComponent<UILabel>().text = "このまま進む";
                                    }
                                    // Both cases send OnClickEndSelectButton. Only the not-cleared
                                    // case sets the target here; otherwise the prefab's target
                                    // stays.
                                    buttonNextAction.GetComponent<UIButtonMessage>().functionName = "OnClickEndSelectButton";
                                }

                                _avatarDisp = true;
                                _effectType = Config.MissionEffectType.Other;
                            }
                            else
                            {
                                Debug.Log("not matching mission type !! >>>>>>>>>>>>>>>>>>>>");
                                break;
                            }
                        } // 一件以上
                    } // ミッションデータの重複を回避

                    // バナーコントロール
                    baseMission.AddComponent<UIButtonMessage>();
                    // A release on the banner calls BannerMoveControl on this controller, which
                    // starts the snap to the nearest banner.
                    UIButtonMessage controlMyself = baseMission.GetComponent<UIButtonMessage>();
                    controlMyself.functionName = "BannerMoveControl";
                    controlMyself.trigger = UIButtonMessage.Trigger.OnRelease;
                    controlMyself.target = gameObject;
                }


                (_grid.transform.GetComponent<UIGrid>()).Reposition();
            } // ミッション情報がないことを通知
            else
            {
                // With no missions, the mission keys are removed from PlayerPrefs and the
                // animation is marked unused before the error popup shows.
                Debug.Log("no mission info >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
                PlayerPrefs.DeleteKey("is_dalsanix_mission");
                PlayerPrefs.DeleteKey("dalsanix_mission_type");
                PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", (int)DalsanixStoryConfig.STORY_MISSINO_ANIMATION.UNUSED);
                storyMissionPopupManager.displayErrorForTitle();
            }
        }

        /// <summary>
        /// ライブ前選択画面でどの押しボタンの内容をセットするか決める
        /// </summary>
        /// 
        /// <param name="objButton">ボタンをセットするオブジェクト</param>
        /// <param name="type">NextActionType</param>
        /// <param name="missionType">ミッションタイプ</param>
        private void _SetNextAction(GameObject objButton, NextActionType type, int missionType)
        {
            // Rewires a button's UIButtonMessage target, function and label for the given action;
            // Closet and StockBox may also move or hide buttons. The shop actions need the
            // GridButtonStatus dictionary to be stored first.
            switch (type)
            {
                case NextActionType.MissionClear:
                    // MissionClear sends OnClickMissionButton to the banner that is the button's
                    // parent. The y position depends on the mission type; dia missions keep both
                    // their position and their label.
                    GameObject baseMission = objButton.transform.parent.gameObject;
                    switch (missionType)
                    {
                        case (int) StoryMissionConfig.MissionType.Avatar:
                            objButton.transform.localPosition = new Vector2(objButton.transform.localPosition.x, -80.0f);
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "挑戦する";
                            break;
                        case (int) StoryMissionConfig.MissionType.TownFarm:
                        case (int) StoryMissionConfig.MissionType.SpecialFarmPoint:
                            objButton.transform.localPosition = new Vector2(objButton.transform.localPosition.x, -105.0f);
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "挑戦する";
                            break;
                        case (int) StoryMissionConfig.MissionType.Dia:
                            break;
                        default:
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "挑戦する";
                            break;
                    }

                    objButton.GetComponent<UIButtonMessage>().target = objButton.transform.parent.gameObject;
                    objButton.GetComponent<UIButtonMessage>().functionName = "OnClickMissionButton";
                    break;
                case NextActionType.Game:
                    objButton.GetComponent<UIButtonMessage>().target = gameObject;
                    objButton.GetComponent<UIButtonMessage>().functionName = "OnClickGameButton";
                    (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "イベント畑へ";
                    break;
                // Closet: farm missions go to the item box through OnClickItemBtn, and avatar
                // missions go to the closet scene. Other mission types leave the button unchanged.
                case NextActionType.Closet: // アイテム
                    baseMission = objButton.transform.parent.gameObject;
                    switch (missionType)
                    {
                        case (int) StoryMissionConfig.MissionType.TownFarm:
                        case (int) StoryMissionConfig.MissionType.SpecialFarmPoint:
                            baseMission = objButton.transform.parent.gameObject;
                            objButton.transform.localPosition = new Vector2(objButton.transform.localPosition.x, -80.0f);
                            objButton.GetComponent<UIButtonMessage>().target = gameObject;
                            objButton.GetComponent<UIButtonMessage>().functionName = "OnClickItemBtn";
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "設置する";
                            break;
                        case (int) StoryMissionConfig.MissionType.Avatar:
                            objButton.transform.localPosition = new Vector2(objButton.transform.localPosition.x, -80.0f);
                            objButton.GetComponent<UIButtonMessage>().target = gameObject;
                            objButton.GetComponent<UIButtonMessage>().functionName = "OnClickClosetButton";
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "着替える";
                            break;
                    }
                    break;
                // StockBox: for farm missions, every button of the banner other than this one,
                // compared by name, is hidden. For every type, the button then opens the receive
                // box.
                case NextActionType.StockBox:
                    baseMission = objButton.transform.parent.gameObject;
                    switch (missionType)
                    {
                        case (int) StoryMissionConfig.MissionType.TownFarm:
                        case (int) StoryMissionConfig.MissionType.SpecialFarmPoint:
                            baseMission = objButton.transform.parent.gameObject;
                            GameObject buttonNextAction = baseMission.transform.FindChild("NextActionButton").gameObject;
                            GameObject buttonNextAction2 = baseMission.transform.FindChild("NextActionButton2").gameObject;

                            if (objButton.name != buttonNextAction.name)
                            {
                                buttonNextAction.SetActive(false);
                            }

                            if (objButton.name != buttonNextAction2.name)
                            {
                                buttonNextAction2.SetActive(false);
                            }
                            break;
                    }
                    objButton.GetComponent<UIButtonMessage>().target = gameObject;
                    objButton.GetComponent<UIButtonMessage>().functionName = "OnClickStockBoxButton";
                    (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "受取BOXへ";
                    break;
                // Both shop actions pick the handler from the payment_type entry. A value that
                // matches no case leaves the button as it was.
                case NextActionType.AvatarShop:
                case NextActionType.AvatarRoomShop:
                    // The value is unboxed to int, so payment_type must be present and stored as
                    // an int.
                    switch ((int) objButton.GetComponent<GridButtonStatus>().dictionary["payment_type"])
                    {
                        case (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.appli_point:
                            objButton.GetComponent<UIButtonMessage>().target = gameObject;
                            objButton.GetComponent<UIButtonMessage>().functionName = "OnClickAvatarShopButton";
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "ペロで購入";
                            break;
                        case (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.exchange_coin:
                            objButton.GetComponent<UIButtonMessage>().target = gameObject;
                            objButton.GetComponent<UIButtonMessage>().functionName = "OnClickAvatarShopButton";
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "ダイヤで購入";
                            break;
                        case (int) AvatarPaymentByCoinOrApplipointPopup.PaymentType.both:
                            objButton.GetComponent<UIButtonMessage>().target = gameObject;
                            objButton.GetComponent<UIButtonMessage>().functionName = "OnClickAvatarBothConfirmShopButton";
                            (objButton.transform.FindChild("Label").GetComponent<UILabel>()).text = "購入";
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Scales the button background and its collider to the same width and height, so the touch
        /// area matches the image; z is set to 0 on both.
        /// </summary>
        private void _SetButtonSize(GameObject objButton, float width, float height)
        {
            GameObject objBg = objButton.transform.FindChild("Background").gameObject;
            BoxCollider collider = objButton.GetComponent<BoxCollider>();
            Vector3 scale = new Vector3(width, height, 0.0f);

            objBg.transform.localScale = scale;
            collider.size = scale;
        }

        /// <summary>
        /// Turns on shrinkToFit and caps the label's scale at size: a label at x scale 24 with size
        /// 20 becomes 20 by 20, while one at 16 stays as it is. A null object, or one without a
        /// UILabel, is left alone.
        /// </summary>
        private void _SetFontSize(GameObject objLabel, float size)
        {
            if (objLabel)
            {
                UILabel buffLabel = objLabel.GetComponent<UILabel>();
                if (!buffLabel)
                {
                	return;
                }
                buffLabel.shrinkToFit = true;

                if (objLabel.transform.localScale.x > size)
                {
                    Vector3 scale = new Vector3(size, size, 1.0f);
                    objLabel.transform.localScale = scale;
                }
            }
        }


        /// <summary>
        /// バナー移動制御(タップ開始時）
        /// </summary>
        private void BannerMoveControl()
        {
            // Picks the snap target from where the panel was released. CONVERGENCE_WALL_WIDTH is
            // minus half a banner (-427 against 854), so the thresholds fall at half-banner steps.
            // If no range matches, the previous target is kept and the panel returns to the banner
            // last shown.
            Debug.Log("BannerMoveControl");
            float x = _panelDraggable.transform.localPosition.x;

            // On the first banner: a release right of -427 snaps back to 0. Between -1281 and -427
            // the panel moves to the second banner at -854, but only when at least two lists
            // exist.
            if (bannerDisplayNum == 0)
            {
                if (CONVERGENCE_WALL_WIDTH < x)
                {
                    bannerConvergenceX = 0;
                }
                else if (CONVERGENCE_WALL_WIDTH * 3 < x && x <= CONVERGENCE_WALL_WIDTH && _dicMissionList.Count >= 2)
                {
                    bannerConvergenceX = OBJECT_WIDTH * -1;
                }
            }
            else if (bannerDisplayNum == _dicMissionList.Count - 1)
            {
                // Last banner. With two lists and bannerDisplayNum 1, numOfMissionBanner is 3: x
                // in (-427, 427] snaps to 0, and any x at or below -427 goes to -854.
                float numOfMissionBanner = bannerDisplayNum * 2 + 1;

                if ((CONVERGENCE_WALL_WIDTH * (numOfMissionBanner - 2) < x) && (x <= CONVERGENCE_WALL_WIDTH * (numOfMissionBanner - 4)))
                {
                    bannerConvergenceX = OBJECT_WIDTH * -1 * (bannerDisplayNum - 1);
                }
                else if (x <= CONVERGENCE_WALL_WIDTH * (bannerDisplayNum - 2))
                {
                    // bannerDisplayNum の横幅+ GRID_WIDTH が非表示になる横幅
                    bannerConvergenceX = OBJECT_WIDTH * -1 * bannerDisplayNum;
                }
            }
            else
            {
                float numOfMissionBanner = bannerDisplayNum * 2 + 1;

                // With bannerDisplayNum 1, numOfMissionBanner is 3: x in (-427, 427] goes to 0,
                // (-1281, -427] stays at -854, and (-2135, -1281] advances to -1708. The ranges
                // overlap, so the earlier test wins.
                if ((CONVERGENCE_WALL_WIDTH * (numOfMissionBanner - 2) < x) && (x <= CONVERGENCE_WALL_WIDTH * (numOfMissionBanner - 4)))
                {
                    bannerConvergenceX = OBJECT_WIDTH * -1 * (bannerDisplayNum - 1);
                }
                else if (((CONVERGENCE_WALL_WIDTH * numOfMissionBanner) < x) && (x <= CONVERGENCE_WALL_WIDTH * (bannerDisplayNum - 2)))
                {
                    // bannerDisplayNum の横幅+ GRID_WIDTH が非表示になる横幅
                    bannerConvergenceX = OBJECT_WIDTH * -1 * bannerDisplayNum;
                }
                else if ((CONVERGENCE_WALL_WIDTH * (numOfMissionBanner + 2) < x) && (x <= CONVERGENCE_WALL_WIDTH * numOfMissionBanner))
                {
                    bannerConvergenceX = OBJECT_WIDTH * -1 * (bannerDisplayNum + 1);
                }
            }
            // margin is the distance still to travel: a target of -854 reached from -600 gives
            // -254. The display index comes from the target by integer division: -854 / 854 * -1 =
            // 1.
            margin = bannerConvergenceX - x;
            flagBannerConvergence = true;
            bannerDisplayNum = bannerConvergenceX / OBJECT_WIDTH * -1;
        }


        /// <summary>
        /// バナーの画面遷移処理(バナー移動動作Update用)
        /// </summary>
        private void BannerConvergence()
        {
            float x = _panelDraggable.transform.localPosition.x;
            float z = _panelDraggable.transform.localPosition.z;

            // Each frame the remaining distance shrinks to 80 percent: -254 becomes -203.2,
            // putting the panel at -650.8. The clip range is shifted opposite to the panel so the
            // visible window stays put, one banner wide and 480 high.
            margin = margin * 0.8f;
            _panelDraggable.transform.localPosition = new Vector3(bannerConvergenceX - margin, 0, z);
            _panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4(-1 * (bannerConvergenceX - margin), 0, GRID_WIDTH, 480);

            // The test uses the x read before this frame's move. Within 5 units the panel is
            // placed exactly on the target and easing stops, which is what lets the exact
            // comparison in OnClickRightOrLeft succeed.
            if (bannerConvergenceX - 5 < x && x < bannerConvergenceX + 5)
            {
                _panelDraggable.transform.localPosition = new Vector3(bannerConvergenceX, 0, z);
                _panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4(-1 * (bannerConvergenceX), 0, GRID_WIDTH, 480);

                flagBannerConvergence = false;
            }
        }


        private void OnClickRight()
        {
            OnClickRightOrLeft(true);
        }


        private void OnClickLeft()
        {
            OnClickRightOrLeft(false);
        }


        private void OnClickRightOrLeft(bool isRight)
        {
            // Right moves to the next banner index and left to the previous one.
            int direction = isRight ? 1 : -1;
            float x = _panelDraggable.transform.localPosition.x;
            Debug.Log(string.Format("Before :: bannerDisplayNum:{0}, BannerPanelPos_x:{1}, bannerConvergenceX:{2}", bannerDisplayNum, x, bannerConvergenceX));

            // Arrow presses are ignored while the panel is still easing, because its x only equals
            // the target after the final snap. Going right from index 1 sets the target to -1708
            // and the index to 2.
            if (x == bannerConvergenceX)
            {
                bannerConvergenceX = OBJECT_WIDTH * -1 * (bannerDisplayNum + direction);
                margin = bannerConvergenceX - x;
                bannerDisplayNum = bannerConvergenceX / OBJECT_WIDTH * -1;
                flagBannerConvergence = true;
            }
            Debug.Log(string.Format("After :: bannerDisplayNum:{0}, BannerPanelPos_x:{1}, bannerConvergenceX:{2}", bannerDisplayNum, x, bannerConvergenceX));
        }

        private void instantiatePaymentPopUpWindow(GameObject obj, StoryMissionConfig.PaymentType _payType)
        {
            // Reads what changeDisplay stored on the button: the name, item ID, mission type and
            // the amount key that matches the chosen payment type.
            IDictionary dic = obj.GetComponent<GridButtonStatus>().dictionary;

            // payment_type 0:コイン商品をコインにて購入 1:アプリポイント商品をアプリポイントにて購入
            int paymentType = (int) Convert.ToDouble(_payType);
            string avatarName = Convert.ToString(dic["avatarName"]);
            string mSelfItemId = Convert.ToString(dic["m_self_item_id"]);
            int missionType = (int) Convert.ToDouble(dic["mission_type"]);
            string useCoin = null;

            if (_payType == StoryMissionConfig.PaymentType.exchange_coin)
            {
                useCoin = Convert.ToString(dic["exchange_pt"]);
            }
            else
            {
                useCoin = Convert.ToString(dic["exchange_appli_pt"]);
            }

            string avatarDisplayed = null;
            // For the popup, the name is cut at 16 characters plus an ellipsis, a longer limit
            // than the banner labels use.
            if (avatarName.Length > 16 )
            {
                avatarName = avatarName.Substring(0,16);
                avatarName += "…";
            }

            // The stored payment type is the enum name as text; AvatarShopAPI_finish compares it
            // with PaymentType.appli_point.ToString().
            avatarDisplayed = paymentType == (int) StoryMissionConfig.PaymentType.exchange_coin ? "exchange_coin" : "appli_point";

            // AvatarShopApi_Begin and AvatarShopAPI_finish read these fields later.
            setPaymentInfo(obj, avatarDisplayed, mSelfItemId, avatarName, missionType);

            storyMissionPopupManager.ShowConfirmAvatarPaymentByCoinOrApplipointPopup(paymentType, useCoin, avatarName);
        }


        /// <summary>
        /// ストーリー選択ポップアップの分岐タイプに依存した通常パターンと結末パターンの表示内容を表したポップアップを表示
        /// </summary>
        public void OnClickSelectRouteButton()
        {
            string displayMessage = string.Empty;
            // The messages carry NGUI color tags. Generic routes name the band character only when
            // its ID is positive. The confirm window is given OnMissionClear as its callback.
            switch (_selectBranchType)
            {
                case StoryMissionConfig.StoryBranchType.Honey:
                    displayMessage = string.Format("[f7398e]{0}ルート[424e4c]に進みます\nよろしいですか？", "Honey");
                    break;
                case StoryMissionConfig.StoryBranchType.Sweet:
                    displayMessage = string.Format("[f7398e]{0}ルート[424e4c]に進みます\nよろしいですか？", "Sweet");
                    break;
                case StoryMissionConfig.StoryBranchType.GenericA:
                case StoryMissionConfig.StoryBranchType.GenericB:
                    if (_selectBandCharaID > 0)
                    {
                        displayMessage = string.Format("[f7398e]{0}ルート[424e4c]に進みます\nよろしいですか？", StoryCommonConfig.GetCharacterName(_selectBandCharaID));
                    }
                    else
                    {
                        displayMessage = "[424e4c]こちらのルートに進みます\nよろしいですか？";
                    }
                    break;

                default:
                    displayMessage = "[424e4c]こちらのルートに進みます\nよろしいですか？";
                    break;
            }
            storyMissionPopupManager.ShowConfirmWindow(displayMessage, "OnMissionClear");
        }


        /// <summary>
        /// ストーリー結末選択ポップアップの分岐タイプに依存した通常パターンと結末パターンの表示内容を表したポップアップを表示
        /// </summary>
        public void OnClickSelectEndButton()
        {
            // Normal endings always go to the normal popup. The others need the coin balance in
            // PlayerPrefs to reach the secret cost, unless the ending was cleared before; a cost
            // of 30 with a balance of 25 shows the payment prompt.
            if (_selectBranchType == StoryMissionConfig.StoryBranchType.HoneyEnd || _selectBranchType == StoryMissionConfig.StoryBranchType.SweetEnd ||
                _selectBranchType == StoryMissionConfig.StoryBranchType.NormalHappy ||
                _selectBranchType == StoryMissionConfig.StoryBranchType.NomalGenericAEnd || _selectBranchType == StoryMissionConfig.StoryBranchType.NomalGenericBEnd)
            {
                storyMissionPopupManager.ShowNormalEndPopup(_selectBranchType, _selectBandCharaID);
            }
            else
            {
                if (PlayerPrefs.GetInt("exchange_coin") >= secretEndExchangeCoin || isEndClear)
                {
                    storyMissionPopupManager.ShowSecretEndPopup(secretEndExchangeCoin, _selectBranchType, isEndClear, _selectBandCharaID);
                }
                else
                {
                    //　ダイヤ足りないポップアップ表示
                    storyMissionPopupManager.ShowConfirmPaymentPopup();
                }
            }
        }

        /// <summary>
        /// バンドのイメージ画像をネットから取得し、よ輪にセットします
        /// </summary>
        private IEnumerator _setSpriteForImgurl(UISprite _sprite, string _imgurl)
        {
            // A null or empty path ends the coroutine without touching the sprite; otherwise the
            // path is appended to a fixed server address.
            string imgBandPath = string.Empty;

            if (!string.IsNullOrEmpty(_imgurl))
            {
                imgBandPath = "http://app.example/" + _imgurl;
            }
            else
            {
                // 設定されていない場合は何もしない
                yield break;
            }

            Transform transformSprite = _sprite.transform;
            Vector3 localPos = transformSprite.localPosition;
            Vector3 localScale = transformSprite.localScale;

            // Waits for the image setter to finish before any resizing.
            yield return StartCoroutine(NGUIImageSetter.ImgSetUrl(imgBandPath, _sprite.gameObject, localPos, localPos, localScale));

            // Runs only if the sprite's GameObject carries a UIAtlas: the pixel size is reset to 1
            // and the sprite is scaled to the outer size of its atlas sprite.
            UIAtlas atlas = _sprite.GetComponent<UIAtlas>();
            if (null != atlas)
            {
                atlas.pixelSize = 1.0f;
                Vector2 size = new Vector2(_sprite.GetAtlasSprite().outer.width, _sprite.GetAtlasSprite().outer.height);
                _sprite.transform.localScale = new Vector3(size.x, size.y, 1.0f);
            }
        }

        /// <summary>
        /// 支払い情報保持
        /// </summary>
        private void setPaymentInfo(GameObject BtnNextAction, string payment_type, string m_self_item_id, string avatar_name, int missionType)
        {
            // Keeps the button to rewire on success and the request values. changeDisplay's
            // multi-list avatar path also writes _MissionType.
            _BtnPayment = BtnNextAction;
            _PaymentTypeAvatar = payment_type;
            _PaymentMAvatarItemId = m_self_item_id;
            _PaymentAvatarName = avatar_name;
            _MissionType = missionType;
        }

        /// <summary>
        /// ストーリーミッションデータアクセスを開始します
        /// </summary>
        private void StoryMissionAPI_Begin()
        {
            // Gives the data access component on this GameObject the API name and a reference back
            // to this controller. StoryMissionAPI_Finish is the public callback for when it
            // finishes.
            storyMissionDataAccess = gameObject.GetComponent<StoryMissionDataAccess>();
            storyMissionDataAccess.CallApi = "dalsanix_story_mission_api";
            storyMissionDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController>();
            storyMissionDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// ストーリーミッションデータアクセスが終了したときの処理を行います
        /// </summary>
        public void StoryMissionAPI_Finish()
        {
            // Builds the banner from the delivered data, then asks BaseWindowController to refresh
            // the status. That object must exist, or GameObject.Find returns null and the
            // SendMessage call throws.
            changeDisplay();
            GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
        }

        /// <summary>
        /// ミッションクリアデータアクセスを開始します
        /// </summary>
        public void StoryMissionClearAPI_Begin()
        {
            storyMissionClearDataAccess = gameObject.GetComponent<StoryMissionClearDataAccess>();
            storyMissionClearDataAccess.CallApi = "dalsanix_story_mission_clear_api";
            storyMissionClearDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController>();
            // Throws KeyNotFoundException if the selected condition ID is not a key. The story ID
            // comes from the same mission list.
            StoryMissionConfig.MissionList buffMissionList = _dicMissionList[_selectStoryConditionID];
            int storyId = buffMissionList.storyID;

            // apiに送る情報 バラバラではなく、ディクショナリにして一つの大きなデータにしてから送る
            IDictionary storyMissionClearSendData = new Dictionary<string, object>();
            // The condition ID and the story ID are sent together in one dictionary.
            storyMissionClearSendData["m_story_condition_id"] = _selectStoryConditionID;
            storyMissionClearSendData["m_story_id"] = storyId;
            storyMissionClearDataAccess.SendData = storyMissionClearSendData;

            // Passes along the effect type that changeDisplay chose.
            storyMissionClearDataAccess.EffectType = _effectType;
            storyMissionClearDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// ミッションクリアデータアクセスが終了したときの処理を行います
        /// </summary>
        public void StoryMissionClearAPI_Finish()
        {
            // isMissionClear must already have been set from the clear response.
            if (isMissionClear)
            {
                // ミッションの殻がバンドキャラであるならば、バンドキャラIDをplayerPrefsに通知
                if (_MissionType == (int) StoryMissionConfig.MissionType.Avatar && _selectBandCharaID > 0)
                {
                    // For avatar missions on a generic route with a band character, that
                    // character's ID is saved to PlayerPrefs before leaving.
                    if (_selectBranchType == StoryMissionConfig.StoryBranchType.GenericA || _selectBranchType == StoryMissionConfig.StoryBranchType.GenericB)
                    {
                        PlayerPrefs.SetInt("m_dalsanix_chara_id", _selectBandCharaID);
                    }
                }
                // The effect type decides the next scene. The story scene first needs the story
                // start request; any other scene is loaded directly.
                int sceneId = StoryMissionConfig.GetSceneIdByEffectType((int) _effectType);
                if (sceneId == (int) Config.SceneId.STORY)
                {
                    ExecuteStoryStartApi();
                }
                else
                {
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(sceneId);
                }
                // The global clear flag is lowered after a successful clear, whichever scene was
                // chosen.
                AppData.isDalsanixMissionClear = false;
            }
            else
            {
                Debug.Log("mission not clear!!");
                storyMissionPopupManager.displayErrorForTitle();
            }
        }

        private void ExecuteStoryStartApi()
        {
            // StoryStartApiResult is this request's public callback. StoryStatus and
            // StoryMissionType must be set before it runs.
            storyStartDataAccess = gameObject.GetComponent<StoryStartDataAccess>();
            storyStartDataAccess.CallApi = "dalsanix_story_start_api";
            storyStartDataAccess.MissionController = gameObject.GetComponent<StoryMissionController>();
            storyStartDataAccess.ApiBegin(false);
        }

        public void StoryStartApiResult()
        {
            // NEW_MISSION enters the story scene in this story mode, and COMPLETE goes to the
            // normal or special result. GIVEUP goes to the mission result; any other status shows
            // the error.
            switch (storyStatus)
            {
                case (int) DalsanixStoryConfig.STORY_STATUS.NEW_MISSION:
                    AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixStory;
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int) Config.SceneId.STORY);
                    break;

                case (int) DalsanixStoryConfig.STORY_STATUS.COMPLETE:
                    int sceneId;
                    sceneId = (storyMissionType == (int) DalsanixStoryConfig.STORY_MISSION_TYPE.NORMAL) ? (int) Config.SceneId.STORY_RESULT : (int) Config.SceneId.STORY_RESULT_SP;
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(sceneId);
                    break;

                case (int) DalsanixStoryConfig.STORY_STATUS.GIVEUP:
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int) Config.SceneId.MISSION_RESULT); //リザルト画面に遷移
                    break;
                default:
                    storyMissionPopupManager.displayErrorForTitle();
                    break;
            }
        }

        /// <summary>
        /// アバターショップの API を開始します
        /// </summary>
        public void AvatarShopApi_Begin()
        {
            // Picks the API and item key by mission type: farm types send the stored ID as a town
            // parts ID, avatars as a self item ID. Any other type sets neither.
            IDictionary dic = new Dictionary<string, object>();
            avatarShopDataAccess = gameObject.GetComponent<AvatarShopDataAccess>();

            // アバター衣装の場合
            switch (_MissionType)
            {
                case (int) (StoryMissionConfig.MissionType.TownFarm):
                case (int) (StoryMissionConfig.MissionType.SpecialFarmPoint):
                    avatarShopDataAccess.CallApi = "story_mission_town_parts_shop_api";
                    dic["m_town_parts_id"] = _PaymentMAvatarItemId;
                    break;

                case (int) (StoryMissionConfig.MissionType.Avatar):
                    avatarShopDataAccess.CallApi = "avatar_shop_api";
                    dic["m_self_item_id"] = _PaymentMAvatarItemId;
                    break;
            }
            avatarShopDataAccess.StoryMissionController = gameObject.GetComponent<StoryMissionController>();
            // payment_type is sent as the enum name text stored by setPaymentInfo, not as a
            // number.
            dic["payment_type"] = _PaymentTypeAvatar;
            dic["mission_type"] = _MissionType;
          
            avatarShopDataAccess.SendData = dic;
            avatarShopDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// アバターショップの API が終了したときの処理を行います
        /// </summary>
        public void AvatarShopAPI_finish()
        {
            // exchange_execute_status 0:正常に交換 1:交換ポイントが足りない 2:購入の必要なし 3:クローゼットもしくはインテリア倉庫不足
            switch (exchangeExecuteStatus)
            {
                // Status codes, per the comment above the switch: 0 success, 1 not enough points,
                // 2 no purchase needed, 3 storage full.
                case (int)(AvatarPaymentByCoinOrApplipointPopup.ExchangeExecuteStatus.SUCCESS):
                    // 交換処理成功
                    GameObject buttonNextActionParent = _BtnPayment.transform.parent.gameObject;
                    // On success, the bought item's button becomes a receive-box button.
                    // UIButtonScale's base scale is set to the background scale, so the press
                    // effect starts from the current size.
                    _SetNextAction(_BtnPayment, NextActionType.StockBox, _MissionType);
                    _BtnPayment.GetComponent<UIButtonScale>().mScale = _BtnPayment.transform.FindChild("Background").transform.localScale;
                    storyMissionPopupManager.ShowNoticeWindow_ReceiveStockBox(string.Format("『{0}』\nを購入しました！\n\n受取BOXから受け取ってください", _PaymentAvatarName));
                    break;
                case (int)(AvatarPaymentByCoinOrApplipointPopup.ExchangeExecuteStatus.LACK_POINT):
                    // A point shortage opens the prompt to earn points; a coin shortage opens the
                    // payment prompt.
                    if (_PaymentTypeAvatar.Equals(StoryMissionConfig.PaymentType.appli_point.ToString()))
                    {
                        storyMissionPopupManager.ShowConfirmEarnAppliPoint();
                    }
                    else
                    {
                        storyMissionPopupManager.ShowConfirmPaymentPopup();
                    }
                    break;
                case (int)(AvatarPaymentByCoinOrApplipointPopup.ExchangeExecuteStatus.SKIP_PAYMENT):
                    storyMissionPopupManager.ShowNoticeWindow("購入する必要がありません");
                    break;
                case (int)(AvatarPaymentByCoinOrApplipointPopup.ExchangeExecuteStatus.STOCK_FULL):
                    // Avatars report a full closet; other types report a full interior storage.
                    if (_MissionType.Equals((int) StoryMissionConfig.MissionType.Avatar)) {
                        storyMissionPopupManager.ShowNoticeWindow("クローゼット不足です");
                    } else {
                        storyMissionPopupManager.ShowNoticeWindow("インテリア倉庫不足です");
                    }
                    break;
            }
            // The status bar is refreshed after every result, including unmatched ones.
            GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
        }
    }
}
