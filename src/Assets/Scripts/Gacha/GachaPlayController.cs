/*
 * Runs the gacha play screen. On start it reuses a persisted GachaKeepData holder, or creates one
 * and fetches the gacha list, then fills the cost label, buttons, images and character comment
 * from the selected gacha. A play press builds a request in sendData and runs dataTranceive.
 * dataTranceive spawns a DataTranceiver from a prefab, waits for it, stores balances in
 * PlayerPrefs and dispatches the response by CallApi. The isGachaPlay flag blocks further plays
 * while a request is pending and is set back on failure or shortfall. A successful play stores its
 * result in keepData and loads the animation scene; shortfalls open a confirm dialog on the shared
 * popUpWindow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaPlayController : MonoBehaviour {

    /// <summary>
    /// Scene object names resolved with GameObject.Find in Awake, so renaming those objects in the
    /// scene breaks the button references.
    /// </summary>
    private const string ObjectNamePlayButton       = "GachaButton";
    private const string ObjectNameFreePlayButton   = "FreePlayButton";
    private const string ObjectNamePurchaseButton   = "PurchaseButton";

    /// <summary>
    /// Background sprite names that setGachaData swaps onto the buttons: the Pero variants when the
    /// selected gacha costs app points, the others when it costs love diamonds.
    /// </summary>
    private const string SpriteNameBtnGachaPlay         = "BtnGachaPlay";
    private const string SpriteNameBtnGachaPlayPero     = "BtnPeroGachaPlay";
    private const string SpriteNameBtnLoveDaiaShop      = "BtnLoveDaiaShop";
    private const string SpriteNameBtnSavePero          = "BtnPeroGachaFarm";
    private const string SpriteNameBtnGachaFreePlay     = "BtnGachaFreePlay";
    private const string SpriteNameBtnGachaFreePlayPero = "BtnPeroGachaFreePlay";

    /// <summary>
    /// Instantiated once per request by dataTranceive; while the clone exists, a further call
    /// reuses it instead of starting a second transfer.
    /// </summary>
    public  GameObject DataTranceiverPref;
    private GameObject dataTranceiverPrefClone;
    /// <summary>
    /// Picks both the endpoint for the next dataTranceive run and the branch that handles its
    /// response, so it must be set before the coroutine starts.
    /// </summary>
    public string CallApi { get; set; }
    /// <summary>
    /// Request body for DataTranceiver; created in Start, filled by OnButtonPlay and cleared after
    /// each successful response.
    /// </summary>
    private IDictionary sendData;
    private const string GACHA_LIST_API = "collection_gacha_list_api";
    private const string PLAY_API = "collection_gacha_play_api";
    private const string EXCHANGE_AVATAR_PLAY_API = "collection_gacha_search_exchangeable_avatar_api";
    private const string ApiReceieveDataKeyCollectionGachaList = "collection_gacha_list";

    /// <summary>
    /// Stays empty unless the gacha supplies a DetailUrl; OnButtonGachaDetail hands it to the popup
    /// web view as it is.
    /// </summary>
    private string detailUrl = string.Empty;

    private string avatarSavePath;
    private GameObject avatarListObj;
    private GameObject popUpWindow;

    private GameObject playButton;
    private GameObject freePlayButton;
    private GameObject purchasePlayButton;

    /// <summary>
    /// Found by name in Start so data chosen in the previous scene carries over; keepData is its
    /// GachaKeepData component.
    /// </summary>
    private GameObject keepDataObject;
    private GachaKeepData keepData;

    /// <summary>
    /// Set in setGachaData when the selected series is on its first play; it keeps the bingo
    /// dia-gacha count from advancing in both the request and the result.
    /// </summary>
    private bool isFirstFree;

    /// <summary>
    /// OnButtonPlay returns early while this is false and clears it before sending; failed
    /// responses and shortfall statuses set it back, while a successful play leaves the scene
    /// instead.
    /// </summary>
    private bool isGachaPlay = true;

    void Awake()
    {
        // The popup sits under Anchor at z -90 so it draws in front of the screen UI; it is reused
        // for the detail web view and every confirm dialog.
        popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
        popUpWindow.layer = 0;
        popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -90.0f);
        popUpWindow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        playButton          = GameObject.Find(ObjectNamePlayButton);
        freePlayButton      = GameObject.Find(ObjectNameFreePlayButton);
        purchasePlayButton  = GameObject.Find(ObjectNamePurchaseButton);

        // Hidden until setGachaData sees a first-play series, which then shows it and hides the
        // normal play button.
        freePlayButton.SetActive(false);
        isGachaPlay = true;
    }

	// Use this for initialization
	void Start () 
    {
        // Without a KeepDataObject, one is built from resources and the gacha list is fetched, so
        // setGachaData runs only after that response; otherwise the screen is filled at once.
        keepDataObject = GameObject.Find("KeepDataObject");
        if(null == keepDataObject)
        {
            keepDataObject = (GameObject)Instantiate(Resources.Load("gacha/KeepDataObject"), Vector3.zero, Quaternion.identity);
            keepDataObject.name = "KeepDataObject";
            keepData = keepDataObject.GetComponent<GachaKeepData>();
            CallApi = GACHA_LIST_API;
            StartCoroutine(dataTranceive());
            Debug.Log("GachaTopから遷移して下さい.");
        }
        else
        {
            keepData = keepDataObject.GetComponent<GachaKeepData>();
            setGachaData();
        }

        sendData = new Dictionary<string, object>();

        avatarListObj = gameObject.transform.Find("GachaPlayAvatarList").gameObject;
	}

    /// <summary>
    /// ガチャ情報反映
    /// </summary>
    private void setGachaData()
    {
        UILabel labelCost       = gameObject.transform.Find("LabelCost").GetComponent<UILabel>();
        GameObject topImageObj  = gameObject.transform.Find("GachaTopImage").gameObject;

        Gacha gacha = null;
        bool isPaeroPlay = false;

        gacha = keepData.GetDataGacha();
        isPaeroPlay = GachaKeepData.isUseAppliPointGacha(gacha);

        if (isPaeroPlay)
        {
            labelCost.text = "　　　消費ペロ：{0}";
            labelCost.text = string.Format(labelCost.text, gacha.UseAppliPoint.ToString());

            gameObject.transform.FindChild("Buttons/GachaButton/BadgeLabel").GetComponent<UILabel>().text = string.Format("{0}", gacha.FixCount);

            UIButtonMessage message = purchasePlayButton.GetComponent<UIButtonMessage>();
            // Rewrites the UIButtonMessage target so the same purchase button calls
            // OnTownFarmButton on this object instead of opening the shop.
            message.functionName = "OnTownFarmButton";

            UISprite purchaseButtonSprite = purchasePlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            purchaseButtonSprite.spriteName = SpriteNameBtnSavePero;

            UISprite playButtonSprite = playButton.transform.FindChild("Background").GetComponent<UISprite>();
            playButtonSprite.spriteName = SpriteNameBtnGachaPlayPero;
        }
        else
        {
            labelCost.text = "消費ラブダイヤ：{0}個";
            labelCost.text = string.Format(labelCost.text, gacha.NextGacha.ToString());

            gameObject.transform.FindChild("Buttons/GachaButton/BadgeLabel").GetComponent<UILabel>().text = string.Format("{0}", gacha.FixCount);

            UIButtonMessage message = purchasePlayButton.GetComponent<UIButtonMessage>();
            message.functionName = "OnPurchaseButton";

            UISprite purchaseButtonSprite = purchasePlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            purchaseButtonSprite.spriteName = SpriteNameBtnLoveDaiaShop;

            UISprite playButtonSprite = playButton.transform.FindChild("Background").GetComponent<UISprite>();
            playButtonSprite.spriteName = SpriteNameBtnGachaPlay;

        }

        // Runs after the cost branch so it overrides it: the label drops to zero, the free button
        // replaces the play button, and isFirstFree carries into OnButtonPlay and
        // AnalysPlayResult.
        if(keepData.IsSelectSeriesFirstPlay())
        {
            UISprite freeButtonSprite = freePlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            if(isPaeroPlay)
            {
                freeButtonSprite.spriteName = SpriteNameBtnGachaFreePlayPero;
            }
            else
            {
                freeButtonSprite.spriteName = SpriteNameBtnGachaFreePlay;
            }

            freePlayButton.SetActive(true);
            playButton.SetActive(false);

            labelCost.text = "消費ラブダイヤ： 0 個";
            isFirstFree = true;

        }

        // The top image path is relative to the server host and loads asynchronously; an empty
        // path skips loading.
        if (!string.IsNullOrEmpty(gacha.TopImage))
        {
            string imgUrl = "http://room.game.example/" + gacha.TopImage;
            StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(imgUrl, topImageObj, topImageObj.transform.localPosition));
        }

        if (null != gacha.Comments)
        {
            // Random.Range with ints excludes the upper bound, so 3 comments give an index of 0 to
            // 2; the same index feeds both text and image so they match.
            int random = Random.Range(0, gacha.Comments.Length);
            string commentsText = gacha.Comments[random].CharaComment;

            UILabel charaComment = gameObject.transform.Find("Chara/CharaComment/CharaCommentLabel").GetComponent<UILabel>();
            charaComment.text = commentsText;

            GameObject charaImageObj = gameObject.transform.Find("Chara/CharaIcon").gameObject;
            string commentsImg = "http://room.game.example/" + gacha.Comments[random].CharaImage;
            StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(commentsImg, charaImageObj, charaImageObj.transform.localPosition));
        }

        if (!string.IsNullOrEmpty(gacha.DetailUrl))
        {
            detailUrl = gacha.DetailUrl;
        }
    }

    private IEnumerator dataTranceive()
    {
        if (!dataTranceiverPrefClone)
        {
            dataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
            DataTranceiver dataTranceive = dataTranceiverPrefClone.GetComponent<DataTranceiver>();
            dataTranceive.setApi(CallApi);
            dataTranceive.setSendData(sendData);
            dataTranceive.startTranceive(false);
            while (!dataTranceive.isDone())
            {
                yield return null;
            };
        }

        // Null when no clone exists or the transfer produced no data, which routes to the else
        // branch below.
        IDictionary receive_data_arr = dataTranceiverPrefClone? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() as IDictionary: null;
        if (null != receive_data_arr)
        {
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
            Destroy(dataTranceiverPrefClone);
            if ((bool)receive_data_arr["result"])
            {
                // Convert.ToInt32 accepts whichever boxed numeric type the parsed response holds.
                PlayerPrefs.SetInt("appli_point", System.Convert.ToInt32(receive_data_arr["appli_point"]));
                PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt32(receive_data_arr["exchange_coin"]));
                switch (CallApi)
                {
                    // ガチャトップ情報
                    case GACHA_LIST_API:
                        setGachaListData(receive_data_arr);
                        setGachaData();
                        break;

                    // ガチャプレイ_アバター選択
                    case EXCHANGE_AVATAR_PLAY_API:
                        break;

                    // ガチャプレイ_結果
                    case PLAY_API:
                        AnalysPlayResult(receive_data_arr);
                        break;
                }
                sendData.Clear();
            }
            else
            {
                isGachaPlay = true;
            }
            receive_data_arr = null;
        }
        else
        {
            // A finished transfer with no data is destroyed so the next call starts fresh; an
            // unfinished one is kept, and the next call reads from it without waiting.
            if (dataTranceiverPrefClone && dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
                dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
                Destroy(dataTranceiverPrefClone);
            }
            isGachaPlay = true;
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnButtonReturn()
    {
        int prev_loaded_scene = PlayerPrefs.GetInt("prev_loaded_scene");
        // Return target depends on the flag stored in keepData: the action result scene when it is
        // set, the town scene otherwise.
        if (keepData.IsReturnSceneGachaTopFlag)
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.ActionResultBlack);
        }
        else
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.Town);
        }
    }
    
    /// <summary>
    /// プレイ
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnButtonPlay()
    {
        if (!isGachaPlay)
        {
            yield break;
        }

        isGachaPlay = false;

        CallApi = PLAY_API;
        sendData.Clear();
        sendData.Add("series_type", (int)(keepData.GetSelectSeries()));
        string playType = string.Empty;
        if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.NORMAL)
        {
            playType = "appli_point";
        }
        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.PREMIUM)
        {
            playType = "exchange_coin";

            if(AppData.isBingoMissionCount && !isFirstFree)
            {
                // Sends the count this play would reach: a stored 4 sends condition 5. The stored
                // value advances only in AnalysPlayResult after a successful play.
                int diaGachaCount = 0;
                if (PlayerPrefs.HasKey("dia_gacha_count"))
                {
                    diaGachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                }
                diaGachaCount++;

                sendData.Add("condition", diaGachaCount);
                sendData.Add("panel_type", (int)EPanelType.DIA_GACHA);
            }
        }
        else if(keepData.GetSelectSeries() == GachaKeepData.E_SERIES.EVENT)
        {
            Gacha eventGachaData = keepData.GetDataGacha();
            if(eventGachaData.UseAppliPoint > 0)
            {
                playType = "appli_point";
            }
            else if(eventGachaData.UseExchangeCoin > 0)
            {
                playType = "exchange_coin";
                if (AppData.isBingoMissionCount && !isFirstFree)
                {
                    int diaGachaCount = 0;
                    if (PlayerPrefs.HasKey("dia_gacha_count"))
                    {
                        diaGachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                    }
                    diaGachaCount++;

                    sendData.Add("condition", diaGachaCount);
                    sendData.Add("panel_type", (int)EPanelType.DIA_GACHA);
                }
            }
        }

        // With no play type, as for an event gacha with neither cost above zero, the request
        // carries only series_type and keepData is left unchanged.
        if(!string.IsNullOrEmpty(playType))
        {
            sendData.Add("play_type", playType);
            Debug.Log("GachaPlayButton[id]" + keepData.GetSelectSeriesId());
            sendData.Add("series_id", keepData.GetSelectSeriesId());

            // Stored in keepData so the free flag and payment type are still available after the
            // scene change to the animation.
            keepData.SetFirstGachaPlayFlag(isFirstFree);
            keepData.SetGachaPlayType(playType);
        }

	    // Completes only after the whole request and response handling has finished.
	    yield return StartCoroutine(dataTranceive());
    }
    
    private void OnButtonCollection()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int) ScenePath.GachaCollection);
    }

    private void OnButtonGachaDetail()
    {
        // The URL is sent before activation so the web view opens on the detail page.
        popUpWindow.SendMessage("PUWebview", detailUrl);
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// ペロまたはラブダイアショップ.
    /// </summary>
    private void OnPurchaseButton()
    {
        // The shop overlay is placed under Anchor at z -200, in front of the popup at -90.
        GameObject shopSelectObj = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
        shopSelectObj.name = "ShopTop";
        shopSelectObj.layer = 0;
        shopSelectObj.transform.parent = GameObject.Find("Anchor").transform;
        shopSelectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
        shopSelectObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// マチファーム
    /// </summary>
    private void OnTownFarmButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.MachiFarm);
    }

    #region analys

    /// <summary>
    /// ガチャリストから情報抽出.
    /// </summary>
    /// <param name="receiveData"></param>
    private void setGachaListData(IDictionary receiveData)
    {
        // Values are read as double and then truncated, so 12.0 or 12.7 both store 12.
        PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
        PlayerPrefs.SetInt("stamina", (int)System.Convert.ToDouble(receiveData["stamina"]));

        // keepData is updated only when the key holds a list; any other value leaves it untouched.
        IList gachaList = (receiveData[ApiReceieveDataKeyCollectionGachaList] as IList);
        if( null != gachaList)
        {
            keepData.SetDataGachaList(gachaList);
        }          

    }

    /// <summary>
    /// ガチャプレイ実行結果から情報を抽出.
    /// </summary>
    /// <param name="receive_data_arr"></param>
    private void AnalysPlayResult(IDictionary receive_data_arr)
    {
        PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receive_data_arr["ticket_count"]));
        PlayerPrefs.SetInt("appli_point", (int)System.Convert.ToDouble(receive_data_arr["appli_point"]));
        PlayerPrefs.SetInt("exchange_coin", (int)System.Convert.ToDouble(receive_data_arr["exchange_coin"]));

        // Status 0 is a completed play, 1 lacks app points and 2 lacks love diamonds; other values
        // match no case.
        switch (System.Convert.ToInt16(receive_data_arr["gacha_status"]))
        {
            case 0:
                {
                    //並行演出するため、ガチャ演出用一時保存領域にセットしておく.
                    keepData.SetCompleteFlag(System.Convert.ToBoolean(receive_data_arr["complete_flag"]));
                    keepData.SetDataGachaPlayResult(receive_data_arr);
                    //Action_Result_LowerBarから常に参照できるように受け渡し領域にｶﾞﾁｬ受取数をセット.
                    PlayerPrefs.SetInt("stock_receivable_count", System.Convert.ToInt32(receive_data_arr["stock_receivable_count"]));

                    //ガチャ情報を取得しペロかラブダイアかどちらでプレイしたかを判定.
                    Gacha gacha = keepData.GetDataGacha();
                    // Uses the same condition as OnButtonPlay, so the stored count moves, for
                    // example from 4 to 5, only for paid diamond plays with bingo counting on.
                    if (0 < gacha.UseExchangeCoin && AppData.isBingoMissionCount && !isFirstFree)
                    {
                        int diaGachaCount = 0;
                        if (PlayerPrefs.HasKey("dia_gacha_count"))
                        {
                            diaGachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                        }
                        diaGachaCount++;

                        PlayerPrefs.SetInt("dia_gacha_count", diaGachaCount);
                    }

                    // ガチャ演出へ遷移
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.GachaPlayAnimation);
                }
                break;

            case 1:
                // ペロがたらなくてプレイできない場合
                isGachaPlay = true;
                _ShowConfirmGreetingPopup();
                break;
            case 2:
                // ラブダイヤがたらなくてプレイできない場合
                isGachaPlay = true;
                _ShowConfirmPaymentPopup();
                break;
        }
    }

    #endregion

    #region confirmWindow

    /// <summary>
    /// Configures the popup by messages before activating it. The optional resource prefab becomes
    /// its content, Yes calls yesMethodName on this object through PUYNButton, and No calls
    /// OnConfirmNegative.
    /// </summary>
    private void _ShowConfirmWindow(string message, string yesMethodName, string resoursePath = null)
    {
        if (resoursePath != null)
        {
            popUpWindow.SendMessage("PUGameObject", resoursePath);
        }
        popUpWindow.SendMessage("PULabel", message);
        popUpWindow.SendMessage("PUYesButtonMethodSetter", yesMethodName);
        popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnConfirmNegative");
        popUpWindow.SendMessage("PUYNButton", gameObject);
        popUpWindow.SendMessage("SetSize", "small");
        popUpWindow.SendMessage("Active", true);
    }

    public void OnConfirmNegative()
    {
        popUpWindow.SendMessage("Active", false);
    }

    private void _ShowConfirmPaymentPopup()
    {
        string message = string.Empty;
        // The label stays empty, and the popup body is the loaded resource prefab.
        _ShowConfirmWindow(message, "OnConfirmPayment", "Story/ShortCoin");
    }

    /// <summary>
    /// The popup closes first so the shop overlay from OnPurchaseButton is not shown behind it.
    /// </summary>
    public void OnConfirmPayment()
    {
        popUpWindow.SendMessage("Active", false);
        OnPurchaseButton();
    }

    private void _ShowConfirmGreetingPopup()
    {
        string message = string.Empty;
        _ShowConfirmWindow(message, "OnConfirmGreeting", "Story/ShortAppliPoint");
    }

    /// <summary>
    /// Closes the dialog and loads the farm scene so the player can earn app points.
    /// </summary>
    public void OnConfirmGreeting()
    {
        popUpWindow.SendMessage("Active", false);
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.MachiFarm);
    }
	#endregion
}
