/*
 * Builds and drives two popups made from the same window prefab under the "Anchor" object: the
 * hunt status window and a general window used for messages, web pages and the receipt panel. Both
 * windows are controlled only through SendMessage. Start adds a WebBaseSceneCreater, creates both
 * windows and loads the status background. BeginHuntStatusApi then puts the status panel in place
 * and hands it to HuntStatusDataAccess, which calls back into SetReceiveBtnBg or ShowPopUpMessage.
 * Receipt requests go through BeginHuntReceiveApi to HuntReceiveDataAccess, which ends by calling
 * ActionAfterReceive. Both data access components are fetched with GetComponent, so they must
 * already sit on this GameObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ハント特典獲得状況とハント特典受取処理用のスクリプト
public class HuntPopUpController : MonoBehaviour
{
    /// <summary>
    /// Assigned to the data access components' CallApi just before each request starts.
    /// </summary>
    private const string HUNT_STATUS_API = "hunt_status_api";
    private const string HUNT_RECEIVE_API = "hunt_receive_api";

    /// <summary>
    /// Created once in InstantiateHuntPopUp and then reused; every status display puts its panel
    /// into this window.
    /// </summary>
    private GameObject huntPopUp;
    /// <summary>
    /// Created lazily by GetOtherPopUp. Every handler that uses it calls that method first, so it
    /// exists before any message is sent to it.
    /// </summary>
    private GameObject otherPopUp;
    /// <summary>
    /// Filled in by DisplayPopUpWindow. SetReceiveBtnBg reads it, so a status panel must have been
    /// displayed before that coroutine runs.
    /// </summary>
    private GameObject ReceiptButton;
    private int charaId;                                    // example 2; eはえみる

    /// <summary>
    /// Not added here. BeginHuntStatusApi only fetches the component already attached to this
    /// GameObject.
    /// </summary>
    private HuntStatusDataAccess huntStatusDataAccess;      // ハント特典獲得状況リクエストクラス
    private HuntReceiveDataAccess huntReceiveDataAccess;    // ハント特典受け取りリクエストクラス

    /// <summary>
    /// One loader shared by every image request in this class. Entries queued by different methods
    /// therefore pile up in the same list until the next CreateStart and reset.
    /// </summary>
    private WebBaseSceneCreater webBaseSceneCreater;


    /// <summary>
    /// Optional. When it is set, ActionAfterReceive pushes the updated stock box count to it.
    /// </summary>
    private Mypage.MypageController mypageController;
    private StockBoxController stockBoxController;

    /// <summary>
    /// Set synchronously in SetWindowBackGround before its first yield, so it is ready by the time
    /// Start returns. For HuntId 7 it becomes "img/hunt/7", and every popup image path is built on
    /// top of it.
    /// </summary>
    private string PopupTextureBaseURL;

    /// <summary>
    /// Starts from the value given from outside and grows by one for each bonus that
    /// ActionAfterReceive treats as stored in the stock box.
    /// </summary>
    private int receiveBoxBadgeCount;


    // State
    public int CharaId
    {
        set
        {
            this.charaId = value;
        }
    }

    public Mypage.MypageController MypageController
    {
        set
        {
            mypageController = value;
        }
    }

    public StockBoxController StockBoxController
    {
        set
        {
            stockBoxController = value;
        }
    }

    public int ReceiveBoxBadgeCount
    {
        set
        {
            this.receiveBoxBadgeCount = value;
        }
    }


    //=================================================
    // For Hunt status PopUp Initialize
    private void Start()
    {
        // Must be added before InstantiateHuntPopUp, because the background coroutine started
        // there uses it immediately.
        webBaseSceneCreater = this.gameObject.AddComponent<WebBaseSceneCreater>();
        this.InstantiateHuntPopUp();
        // Pre-creates the second window so that ShowPopUpMessage, which does not call
        // GetOtherPopUp itself, has a target.
        this.GetOtherPopUp();
    }


    private void Update()
    {
    }


    // ポップアップを表示する
    private void InstantiateHuntPopUp()
    {
        // Uses Unity's object truth test, so a destroyed window also counts as missing and gets
        // rebuilt.
        if (!this.huntPopUp)
        {
            this.huntPopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
            this.huntPopUp.layer = 0; // Default layer chage

            this.huntPopUp.name = "huntPopupWindow";
            this.huntPopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            this.huntPopUp.transform.localPosition = new Vector3(0, 0, -90); // this size set is important! 
            // The window starts at zero scale. It is only turned on later by the "Active" message
            // in SetReceiveBtnBg.
            this.huntPopUp.transform.localScale = Vector3.zero;
            this.huntPopUp.SendMessage("SetSize", "XLarge");

            // The coroutine runs up to its first yield right away, which sets PopupTextureBaseURL
            // before this method returns.
            StartCoroutine(SetWindowBackGround());

        }
    }

    private IEnumerator SetWindowBackGround()
    {
        // The background child is looked up by its clone name after SetSize "XLarge". If the
        // prefab does not produce that child, the .gameObject access throws.
        GameObject huntPopUpBg = huntPopUp.transform.FindChild("Pop_Background_ExtraLarge(Clone)").gameObject;
        PopupTextureBaseURL = "img/hunt/" + UserData.HuntId.ToString();
        string PopupTextureBgUrl = PopupTextureBaseURL + "/PopUpBackGround.png";

        // Queues the background image for the shared loader. The two false flags differ from the
        // true, false used for button images.
        this.webBaseSceneCreater.AddSpriteObjectsInfoList(PopupTextureBgUrl, huntPopUpBg, false, false);
        StartCoroutine(this.webBaseSceneCreater.CreateStart());

        // Polls once per frame until the loader reports that every queued sprite is done.
        while (!this.webBaseSceneCreater.isDone())
        {
            yield return null;
        }

        // Clears the queue so the next CreateStart does not load the background again.
        this.webBaseSceneCreater.ResetSpriteObjectsInfoList();
    }
    //=================================================


    // ハントポップアップの表示
    // Hunt Status PopUp window OnCreate
    private void DisplayPopUpWindow()
    {
        // A new status panel is instantiated on every call. The window takes it through
        // "PUGameObject", and it is then found again under the window by its clone name.
        GameObject huntStatus_PopUpWindow = (GameObject)Instantiate(Resources.Load("Hunt/HuntStatusPanel"), Vector3.zero, Quaternion.identity);
        this.huntPopUp.SendMessage("PUGameObject", huntStatus_PopUpWindow);

        GameObject huntStatusPopUp = huntPopUp.transform.FindChild("HuntStatusPanel(Clone)").gameObject;
        GameObject explanationButton = huntStatusPopUp.transform.FindChild("ExplanationButton").gameObject;
        GameObject privilegeButton = huntStatusPopUp.transform.FindChild("PrivilegeButton").gameObject;


        #region UIButton
        GameObject rankingButton = huntStatusPopUp.transform.FindChild("RankingButton").gameObject;
        rankingButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        // UIButtonMessage calls a method on the target by name, so each functionName string must
        // match a method of this class exactly.
        rankingButton.GetComponent<UIButtonMessage>().functionName = "OnRankingBtn";

        string popupTextureRankingBtnUrl = PopupTextureBaseURL + "/PopUpRankingButton.png";
        GameObject rankingButtonBg = rankingButton.transform.GetChild(0).gameObject;
        // Only queued here. Nothing in this method starts the loader, so these button images are
        // loaded by the CreateStart in SetReceiveBtnBg.
        this.webBaseSceneCreater.AddSpriteObjectsInfoList(popupTextureRankingBtnUrl, rankingButtonBg, true, false);
        #endregion

        // レセプトボタン
        this.ReceiptButton = huntStatusPopUp.transform.FindChild("ReceiptButton").gameObject;
        this.ReceiptButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        // The receipt button's background image is picked later by SetReceiveBtnBg, depending on
        // whether a bonus can be received.
        this.ReceiptButton.GetComponent<UIButtonMessage>().functionName = "OnStatusPopUpReceiptBtn";

        // ハント説明ボタン
        explanationButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        explanationButton.GetComponent<UIButtonMessage>().functionName = "OnExplanationBtn";

        #region UIButton
        string popupTextureInfoBtnUrl = PopupTextureBaseURL + "/PopUpInfoButton.png";
        GameObject infoButtonBg = explanationButton.transform.FindChild("Background").gameObject;
        this.webBaseSceneCreater.AddSpriteObjectsInfoList(popupTextureInfoBtnUrl, infoButtonBg, true, false);
        #endregion


        // 特典内容一覧ボタン
        privilegeButton.GetComponent<UIButtonMessage>().target = this.gameObject;
        privilegeButton.GetComponent<UIButtonMessage>().functionName = "OnPrivilegeBtn";

        #region UIButton
        string popupTexturePrizeBtnUrl = PopupTextureBaseURL + "/PopUpPrizeButton.png";
        GameObject privilegeButtonBg = privilegeButton.transform.FindChild("Background").gameObject;
        this.webBaseSceneCreater.AddSpriteObjectsInfoList(popupTexturePrizeBtnUrl, privilegeButtonBg, true, false);
        #endregion

        // Sent again now that the panel content is in place inside the window.
        huntPopUp.SendMessage("SetSize", "XLarge");

    }
    // For Hunt status PopUp Initialize
    //=================================================

    // Hunt Banner Recevie Buttonを押した時
    private void OnStatusPopUpReceiptBtn()
    {
        // Makes sure the second window exists, because BeginHuntReceiveApi passes it on to
        // HuntReceiveDataAccess, which fills it with the receipt panel.
        this.GetOtherPopUp();

        this.huntPopUp.SendMessage("Close");

        // The status window is already closed, so the receive response decides what appears next.
        this.BeginHuntReceiveApi();
    }

    private void OnOtherPopUpReceiptBtn()
    {
        this.otherPopUp.SendMessage("Close");
        // Closes the receipt popup first, then fades out to the scene with build index 12.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
    }

    private void OnRankingBtn()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(59);
    }

    private void OnOtherPopUpGoToStoryCollectionScene()
    {
        // HuntReceiveDataAccess wires this handler to its own GameObject, which is this
        // controller's GameObject, so the button's message lands here. An existing persistent
        // manager is reused, otherwise a new one is created.
        GameObject collectionManagerObj = GameObject.Find("CollectionStoryManager_Remain");
        if (collectionManagerObj == null)
        {
            collectionManagerObj = new GameObject();
        }

        CollectionStoryManager collectionManager = collectionManagerObj.GetComponent<CollectionStoryManager>();
        if (collectionManager == null)
        {
            collectionManager = collectionManagerObj.AddComponent<CollectionStoryManager>();
        }

        collectionManagerObj.name = "CollectionStoryManager_Remain";
        // charaId was set through CharaId from the receive response. It is used as an index into
        // charaNameList, so a value outside that list throws.
        collectionManager.mCharaId = this.charaId;
        collectionManager.charaName = Collection.Common.CollectionConfig.charaNameList[collectionManager.mCharaId];
        collectionManager.startSelectTab = (int)CollectionStoryListController.TabState.Point;
        // Keeps the configured manager alive across the scene load started on the next line, so
        // the story collection scene can read the character and the starting tab.
        DontDestroyOnLoad(collectionManagerObj);

        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ApplicationLoadLevel.scene_story_collection); // ローディングパネルを挟む
    }
    //=================================================

    /// <summary>
    /// ハント説明ボタン押下処理
    /// </summary>
    private void OnExplanationBtn()
    {
        GetOtherPopUp();
        huntPopUp.SendMessage("Close");
        // Opens a web page inside the second window, with the current UserData.HuntId appended as
        // the query value.
        otherPopUp.SendMessage("PUWebview", (string)"http://room.example/hunt_page.php?page=detail&hunt_id=" + UserData.HuntId);
        otherPopUp.SendMessage("Active", true);
    }

    /// <summary>
    /// ご褒美内容一覧ボタン押下処理
    /// </summary>
    private void OnPrivilegeBtn()
    {
        GetOtherPopUp();
        huntPopUp.SendMessage("Close");
        // Same flow as OnExplanationBtn, but for the bonus list page.
        otherPopUp.SendMessage("PUWebview", (string)"http://room.example/hunt_page.php?page=bonus&hunt_id=" + UserData.HuntId);
        otherPopUp.SendMessage("Active", true);
    }

    /// <summary>
    /// もどるボタン押下処理
    /// </summary>
    private void OnReturnBtn()
    {
        // Wired by HuntReceiveDataAccess on the receipt panel. After closing that panel, it
        // requests fresh status data and builds a new status panel.
        GetOtherPopUp();
        otherPopUp.SendMessage("Close");

        // ハント特典状況を再表示
        BeginHuntStatusApi();
    }

    /// <summary>
    /// Shown instead of the return button when the receive response marks another bonus as
    /// receivable. It sends one more receive request for the same hunt.
    /// </summary>
    private void OnNextBonusReceiveButton()
    {
        GetOtherPopUp();
        otherPopUp.SendMessage("Close");

        this.BeginHuntReceiveApi();
    }
    //=================================================

    // For Hunt status PopUp Open
    private void GetOtherPopUp()
    {
        // Only the first call creates the window. Later calls leave the existing one untouched.
        if (!this.otherPopUp)
        {
            this.otherPopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
            this.otherPopUp.name = "HuntNormalPopUp";

            this.otherPopUp.layer = 0; // Default layer chage

            this.otherPopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            this.otherPopUp.transform.localPosition = new Vector3(0, 0, -90); // this size set is important! 
            this.otherPopUp.transform.localScale = Vector3.zero;
        }


    }

    // PopupウインドウでLabel文字を変更するときの処理
    public void ShowPopUpMessage(string message)
    {
        // Clears the previous label before setting the new message, then routes OK to PopUpClose
        // on this object and shows the window at Small size.
        this.otherPopUp.SendMessage("PULabelTextReset");
        this.otherPopUp.SendMessage("PULabel", message);
        this.otherPopUp.SendMessage("PUOkButtonMethodSetter", "PopUpClose");
        this.otherPopUp.SendMessage("PUOkButton", this.gameObject);
        this.otherPopUp.SendMessage("SetSize", "Small");
        this.otherPopUp.SendMessage("Active", true);
    }

    // Popupウインドウを閉じるときの処理
    private void PopUpClose()
    {
        // Called by name through the OK button set up in ShowPopUpMessage.
        this.otherPopUp.SendMessage("Close");
    }
    //=================================================

    // For Hunt Status Popup
    // ハント特典獲得状況のポップアップ表示処理
    public void BeginHuntStatusApi()
    {
        // Must run first: SetGameObject on the next lines looks up children of the panel that this
        // call instantiates.
        this.DisplayPopUpWindow(); // Display Hunt Popup-Window

        // Hunt status api call
        this.huntStatusDataAccess = this.gameObject.GetComponent<HuntStatusDataAccess>();
        this.huntStatusDataAccess.CallApi = HUNT_STATUS_API;
        this.huntStatusDataAccess.HuntStatusPopUpWindow = this.huntPopUp;
        this.huntStatusDataAccess.HuntPopUpController = this.gameObject.GetComponent<HuntPopUpController>();
        this.huntStatusDataAccess.SetGameObject();
        // The response is handled in HuntStatusDataAccess.ApiFinish, which ends by calling
        // SetReceiveBtnBg through its DisplayHuntStatusPopup coroutine.
        this.huntStatusDataAccess.ApiBegin(false);
    }

    // レセプトボタン背景制御
    public IEnumerator SetReceiveBtnBg(bool activeFlag)
    {
        // true picks the normal image and false the gray one. For hunt 7 and false, the path is
        // "img/hunt/7/PopUpReceiptBtnGray.png".
        string PopupTextureReceiptBtnURL = null;
        if (activeFlag)
        {
            PopupTextureReceiptBtnURL = PopupTextureBaseURL + "/PopUpReceiptBtn.png";
        }
        else
        {
            PopupTextureReceiptBtnURL = PopupTextureBaseURL + "/PopUpReceiptBtnGray.png";
        }
        GameObject ReceiptBtnBg = this.ReceiptButton.transform.FindChild("Background").gameObject;
        this.webBaseSceneCreater.AddSpriteObjectsInfoList(PopupTextureReceiptBtnURL, ReceiptBtnBg, true, false);
        // This single CreateStart also loads the ranking, info and prize button images that
        // DisplayPopUpWindow queued earlier.
        StartCoroutine(this.webBaseSceneCreater.CreateStart());

        while (!this.webBaseSceneCreater.isDone())
        {
            yield return null;
        }

        // The status window is shown only after every queued image has finished loading.
        this.huntPopUp.SendMessage("Active", true);
        this.webBaseSceneCreater.ResetSpriteObjectsInfoList();
    }
    // For Hunt Status Popup
    //=================================================

    // For Hunt Receive Popup
    // ハント特典受取取得ポップアップ表示処理
    public void BeginHuntReceiveApi()
    {
        // The receive component must already be attached. Callers run GetOtherPopUp first, so the
        // OtherPopUpWindow passed below is not missing.
        this.huntReceiveDataAccess = this.gameObject.GetComponent<HuntReceiveDataAccess>();
        this.huntReceiveDataAccess.CallApi = HUNT_RECEIVE_API;
        this.huntReceiveDataAccess.HuntStatusPopUpWindow = this.huntPopUp;
        this.huntReceiveDataAccess.OtherPopUpWindow = this.otherPopUp;
        this.huntReceiveDataAccess.HuntPopUpController = this.gameObject.GetComponent<HuntPopUpController>();

        // ハント受取リクエスト送信データ
        IDictionary sendData = new Dictionary<string, object>();
        // The request body carries only the current hunt id.
        sendData["hunt_id"] = UserData.HuntId;
        this.huntReceiveDataAccess.SendData = sendData;

        this.huntReceiveDataAccess.ApiBegin(false);
    }

    /// <summary>
    /// ハント特典受取後の処理(クラス外から呼ぶ想定)
    /// </summary>
    /// <param name="isReceiveStockBox">ストックボックスに格納された場合はtrue、そうでなければfalse</param>
    public void ActionAfterReceive(bool isReceiveStockBox = true)
    {
        // ストックボックスに格納された場合の呼び出し
        if (mypageController && isReceiveStockBox)
        {
            receiveBoxBadgeCount++;
            mypageController.StockBoxCountUpdate(receiveBoxBadgeCount);
        }
        // ハント特典で受け取ったアイテムがストックボックスで無い場合 (CBD00651)
        else if (stockBoxController)
        {
            StartCoroutine(stockBoxController.ReloadLatestTab());
        }
    }
    // For Hunt Receive Popup
    //=================================================
}
