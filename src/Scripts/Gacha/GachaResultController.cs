/*
 * Drives the gacha result screen. On start it reads the drawn item from the GachaKeepData
 * component on KeepDataObject, fills in the item's name, charm, cost and image, and rewires the
 * purchase, replay and stock box buttons to suit the series and currency. Pressing replay builds
 * sendData, sets CallApi and starts the dataTranceive coroutine. That coroutine posts the request
 * through a DataTranceiver clone, updates the PlayerPrefs balances and passes the response to
 * AnalysPlayResult. AnalysPlayResult either stores the new result and loads the GACHA_RESULT
 * scene, or opens the shared popup for a shortage. The isGachaPlay flag blocks repeated presses
 * until a request fails or a shortage popup opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultController : MonoBehaviour
{
    #region -- const

    /// <summary>
    ///  ガチャもう一度引くボタンオブジェクト名
    /// </summary>
    private const string ObjectNameGachaPlayButton = "GachaRePlayButton";

    /// <summary>
    /// 購入ボタンオブジェクト名
    /// </summary>
    private const string ObjectNamePurchaseButton = "PurchaseButton";

    /// <summary>
    /// スプライト名：購入ボタン
    /// </summary>
    private const string SpriteNameBtnLoveDaiaShop = "BtnLoveDaiaShop";

    /// <summary>
    /// スプライト名：畑に稼ぐナデ
    /// </summary>
    private const string SpriteNameBtnSavePero = "BtnPeroGachaFarm";

    /// <summary>
    /// スプライト名：ＲＥガチャ
    /// </summary>
    private const string SpriteNameBtnGachaReplay = "BtnGachaRePlay";

    /// <summary>
    /// スプライト名：ＲＥガチャ：ペロ
    /// </summary>
    private const string SpriteNameBtnGachaReplayPero = "BtnPeroGachaRePlay";

    /// <summary>
    /// スプライト名：ストックボックス
    /// </summary>
    private const string SpriteNameBtnStockBox = "BtnGachaReceive";

    /// <summary>
    /// スプライト名：ストーリーアルバム
    /// </summary>
    private const string SpriteNameBtnStoryAlbum = "BtnToAlbum";

    /// <summary>
    /// ガチャ挽くボタンAPI
    /// </summary>
    private const string PLAY_API = "collection_gacha_play_api";

    #endregion

    /// <summary>
    /// Prefab instantiated once per request in dataTranceive; it must carry a DataTranceiver
    /// component.
    /// </summary>
    public GameObject DataTranceiverPref;

    /// <summary>
    /// APIコール用実体
    /// </summary>
    private GameObject dataTranceiverPrefClone;

    /// <summary>
    /// ガチャデータ保持オブジェクト
    /// </summary>
    private GameObject keepDataObject;

    /// <summary>
    /// 保持ガチャクラス
    /// </summary>
    private GachaKeepData keepData;

    /// <summary>
    /// ポップアップオブジェクト
    /// </summary>
    private GameObject popUpWindow;

    /// <summary>
    /// ガチャ挽くボタンオブジェクト
    /// </summary>
    private GameObject gachaPlayButton;

    /// <summary>
    /// 購入ボタンオブジェクト
    /// </summary>
    private GameObject purchasePlayButton;

    /// <summary>
    /// ガチャAPIコール用格納オブジェクト
    /// </summary>
    private IDictionary sendData;

    /// <summary>
    /// APIコール用Url情報
    /// </summary>
    public string CallApi { get; set; }

    private static Dictionary<string, int> wv;

    /// <summary>
    /// ガチャ挽くクリック中に二度押した時に二度処理する時があるので制御
    /// </summary>
    bool isGachaPlay = true;

    #region -- Awake

    /// <summary>
    /// 初期処理
    /// </summary>
    void Awake()
    {
        // ポップアップオブジェクト生成
        popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),
                new Vector3(0, 0, 0),
                Quaternion.identity);
        popUpWindow.layer = (int)Layer.Default;
        // Assigning a parent keeps the world transform, so local position and scale are set
        // afterwards. This places the popup at the Anchor origin at z -90 with unit scale.
        popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        popUpWindow.transform.localPosition = new Vector3(0, 0, -90);
        popUpWindow.transform.localScale = new Vector3(1, 1, 1);

        // ガチャもう一度引くボタンオブジェクト取得
        gachaPlayButton = GameObject.Find(ObjectNameGachaPlayButton);
        // 購入ボタンオブジェクト取得
        purchasePlayButton = GameObject.Find(ObjectNamePurchaseButton);

        // 連打防止用フラグ
        isGachaPlay = true;
    }
    #endregion

    #region -- Start

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // KeepDataObject must already exist in the scene. If it is missing, only a log line is
        // written, keepData stays null and the screen is left unfilled.
        keepDataObject = GameObject.Find("KeepDataObject");
        if (null == keepDataObject)
        {
            Debug.Log("GachaTopから遷移して下さい.");
        }
        else
        {
            keepData = keepDataObject.GetComponent<GachaKeepData>();
            // Start runs after every Awake, so the button objects found in Awake are already
            // assigned when SetParam rewires them.
            SetParam();
        }

        // APIコール用格納オブジェクト生成
        sendData = new Dictionary<string, object>();
    }

    #region -- _setTitle

    /// <summary>
    /// タイトル設定
    /// </summary>
    /// <returns></returns>
    IEnumerator _setTitle()
    {
        // 1フレーム待つ
        yield return null;

        // ヘッダー部のガチャ種別に応じたタイトル設定
        GameObject nameLabel = GameObject.Find("StatusBarAndFooter(Clone)/NameBar/NameLabel");
        // The header label is looked up by full path after waiting one frame, so a header created
        // earlier in this frame can be found; if it is still absent, nothing changes.
        if (null != nameLabel)
        {
            string sceanTitle = string.Empty;
            GachaKeepData.E_SERIES series = keepDataObject.GetComponent<GachaKeepData>().GetSelectSeries();
            switch (series)
            {
                case GachaKeepData.E_SERIES.NORMAL:
                    sceanTitle = "ギャラガチャ";
                    break;
                case GachaKeepData.E_SERIES.PREMIUM:
                    sceanTitle = "プレミアムガチャ";
                    break;
                case GachaKeepData.E_SERIES.EVENT:
                    sceanTitle = "イベントガチャ";
                    break;
                // Any other series leaves the title as an empty string.
                default:
                    break;
            }
            Debug.Log(sceanTitle);
            nameLabel.GetComponent<UILabel>().text = sceanTitle;
        }
    }

    #endregion

    #endregion

    #region -- Update

    /// <summary>
    /// 更新
    /// </summary>
    void Update() { }

    #endregion

    #region -- パラメータセット

    /// <summary>
    /// パラメータセット
    /// </summary>
    public void SetParam()
    {
        // Every child is found by a fixed path under this object, so renaming Detail, its labels,
        // Buttons/StockBoxButton or ResultAvatar in the prefab breaks these lookups.
        GameObject detailObject = transform.Find("Detail").gameObject;

        UILabel itemNameLabel = detailObject.transform.Find("ItemNameLabel").gameObject.GetComponent<UILabel>();
        UILabel charmLabel = detailObject.transform.Find("CharmLabel").gameObject.GetComponent<UILabel>();
        // The cost label keeps its authored state unless the series is premium, or the series is
        // event and the gacha costs exchange coin.
        bool isDrawPlayDiaCountLabel = false;

        // プレミアムガチャの場合、消費DIA描画
        if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.PREMIUM)
        {
            isDrawPlayDiaCountLabel = true;
        }
        // イベントガチャでDIA使う場合、消費DIA描画
        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.EVENT)
        {
            Gacha gacha = keepData.GetDataGacha();
            if (gacha.UseExchangeCoin > 0)
            {
                isDrawPlayDiaCountLabel = true;
            }
        }

        if (isDrawPlayDiaCountLabel)
        {
            GameObject playDiaCountLabelObject = detailObject.transform.FindChild("PlayDiaCountLabel").gameObject;
            playDiaCountLabelObject.GetComponent<UILabel>().text = string.Format("消費ラブダイヤ： {0} 個", keepData.GetPlayDiaCount());
            playDiaCountLabelObject.SetActive(true);
        }

        string itemName = string.Format("「{0}」", keepData.GetDataGachaPlayResultItemName());

        // The label's x scale serves as the width of one full-width character, and lineWidth
        // serves as the pixel limit for each line.
        itemName = LineFormat(itemName, (int)itemNameLabel.transform.localScale.x, itemNameLabel.lineWidth);
        itemNameLabel.text = itemName;

        Gacha gachaData = null;
        bool isUsePero = false;
        gachaData = keepData.GetDataGacha();
        // When the gacha is paid with appli points, the purchase button goes to OnTownFarmButton
        // instead of the shop, and both buttons switch to their Pero sprites.
        isUsePero = GachaKeepData.isUseAppliPointGacha(gachaData);
        if (isUsePero)
        {
            // 購入ボタンの遷移先と画像を切り替え
            UIButtonMessage uiButtonMessage = purchasePlayButton.GetComponent<UIButtonMessage>();
            uiButtonMessage.functionName = "OnTownFarmButton";
            var btnSprite = purchasePlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            btnSprite.spriteName = SpriteNameBtnSavePero;
            var reBtnSprite = gachaPlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            reBtnSprite.spriteName = SpriteNameBtnGachaReplayPero;
        }
        else
        {
            UIButtonMessage uiButtonMessage = purchasePlayButton.GetComponent<UIButtonMessage>();
            uiButtonMessage.functionName = "OnPurchaseButton";
            var btnSprite = purchasePlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            btnSprite.spriteName = SpriteNameBtnLoveDaiaShop;
            var reBtnSprite = gachaPlayButton.transform.FindChild("Background").GetComponent<UISprite>();
            reBtnSprite.spriteName = SpriteNameBtnGachaReplay;
        }

        // ストックボックスボタン設定
        Transform stockBoxButton = transform.FindChild("Buttons/StockBoxButton");
        UIButtonMessage buttonMessage = stockBoxButton.GetComponent<UIButtonMessage>();
        // Pointing the message target at this object lets the functionName chosen below resolve to
        // a method on this controller.
        buttonMessage.target = this.gameObject;

        Transform spriteObject = stockBoxButton.GetChild(0);
        // アルバムフラグが立ってる && キャラIDがあればストーリーコレクションへのリンクボタンとして使う
        if (keepData.GetDataGachaPlayResultItemAlbumFlag() && 0 < keepData.GetDataGachaPlayResultItemCharaId())
        {
            // メソッドを書き換え
            buttonMessage.functionName = "OnStoryAlbumButton";
            UISprite sprite = spriteObject.GetComponent<UISprite>();
            sprite.spriteName = SpriteNameBtnStoryAlbum;
            // Imgサイズから、ボタンサイズを決める
            sprite.transform.localScale = new Vector3(sprite.GetAtlasSprite().inner.width, sprite.GetAtlasSprite().inner.height, 1);
            // The charm value is not shown when the button links to the story album.
            charmLabel.text = string.Empty;
        }
        else
        {
            buttonMessage.functionName = "OnStockBoxButton";
            spriteObject.GetComponent<UISprite>().spriteName = SpriteNameBtnStockBox;
            // The label's authored text is used as the format template, and the charm value goes
            // into its placeholder.
            charmLabel.text = string.Format(charmLabel.text, keepData.GetDataGachaPlayResultItemCharm());
        }

        // The image download runs as a coroutine, so the labels are already set while the texture
        // loads.
        StartCoroutine(LoadImage(keepDataObject.GetComponent<GachaKeepData>().GetDataGachaPlayResultItemImage()));

    }

    #region -- LoadImage

    /// <summary>
    /// 当たりアイテム用画像読み込み
    /// </summary>
    /// <param name="imageUrl"></param>
    /// <returns></returns>
    private IEnumerator LoadImage(string imageUrl)
    {
        Debug.Log(imageUrl);
        // ダウンロード開始
        WWW wwwImage = new WWW(imageUrl);
        // Yielding the WWW object resumes the coroutine only when the download has finished.
        yield return wwwImage;
        GameObject tar = transform.FindChild("ResultAvatar").gameObject;
        Vector3 tmpPos = tar.transform.localPosition;
        Vector3 tmpScale = tar.transform.localScale;
        // The position and scale are saved before ImgSet and written back after it, so the avatar
        // keeps its layout placement whatever ImgSet does to the transform.
        NGUIImageSetter.ImgSet(wwwImage.texture, tar, 1.0f, 1.0f, 1.0f);
        tar.transform.localPosition = tmpPos;
        tar.transform.localScale = tmpScale;
    }

    #endregion

    #region -- LineFormat

    // ＝＝＝＝＝＝＝＝＝＝＝＝＝
    // 改行
    // ＝＝＝＝＝＝＝＝＝＝＝＝＝
    /// <summary>
    /// 改行文字列比率取得
    /// </summary>
    /// <returns></returns>
    public string LineFormat( string text, int fontScale, int limit )
    {
        // 改行が不要な時の処理
        if ( limit < fontScale || limit / fontScale >= text.Length )
        {
            // The text is returned unchanged when one full-width character is wider than the
            // limit, or when it would fit even if every character were full width.
            return text;
        }

        //文字列のピクセル幅計算用
        float pX = 0;
        //文字列全てのピクセル幅取得
        for ( int i = 0; i < text.Length; i++ )
        {
            // 文字コードにより全角か半角かが別れる
            if ( text[i] < '、' )
            {
                // Characters whose code is below '、' (U+3001), such as ASCII, count as half a
                // fontScale wide. Kana, kanji and full-width forms count as a full fontScale.
                pX += ( fontScale * 0.5f );
            }
            else
            {
                pX += fontScale;
            }
        }

        // 文字列が入るなら改行しなくていい
        if ( pX <= limit )
        {
            return text;
        }

        //何行になるのか計算
        int line = (int) pX / limit;
        // Computes the ceiling of pX / limit. For example, 160 / 100 gives 1 with a remainder of
        // 60, so line becomes 2. The break threshold judge is then the average line width minus
        // half a character, which keeps the lines close to even.
        if ( (int) pX % limit != 0 )
        {
            line++;
        }
        // 改行文字の数は行数-1
        int lineNum = line - 1;
        //同じ行数になるように調整
        int judge = (int) pX / line - (int) ( fontScale * 0.5f );
        //文字列のピクセル幅計算用
        pX = 0;
        //現在適正比率を越えているかチェック用
        int l = 0;

        //適正比率より多くなった場合、その直後に改行文字追加
        for ( int i = 0; i < text.Length; i++ )
        {
            // 文字コードにより全角か半角かが別れる
            if ( text[i] < '、' )
            {
                pX += ( fontScale * 0.5f );
            }
            else
            {
                pX += fontScale;
            }
            //適正比率越えているか確認
            if ( (int) pX >= judge )
            {
                // Resetting pX starts measuring the next line. The i++ steps over the newline just
                // inserted at index i, so the loop resumes at the next original character.
                // Example: 8 full-width characters with fontScale 20 and limit 100 give pX 160, 2
                // lines and judge 160/2 - 10 = 70. The break comes after the fourth character,
                // producing four characters, a newline, then four characters.
                pX = 0;
                i++;
                text = text.Insert( i, "\n" );
                l++;
                //改行文字追加した数が目的の改行数になったら処理終わり
                if ( l >= lineNum )
                    break;
            }
        }
        return text;
    }

    #endregion

    #endregion

    #region -- ガチャ引く

    #region -- dataTranceive

    /// <summary>
    /// APIを叩く処理
    /// </summary>
    private IEnumerator dataTranceive()
    {
        // A new transceiver is created only when none exists. If a clone is still alive, the
        // request is skipped and its current receive data is read instead.
        if (!dataTranceiverPrefClone)
        {
            // オブジェクト生成
            dataTranceiverPrefClone = (GameObject)Instantiate(DataTranceiverPref);
            DataTranceiver dataTranceive = dataTranceiverPrefClone.GetComponent<DataTranceiver>();

            //APIを叩く
            dataTranceive.setApi(CallApi);
            dataTranceive.setSendData(sendData);
            dataTranceive.startTranceive(false);

            // 終了するまで待機
            while (!dataTranceive.isDone())
            {
                // Polls once per frame until the transceiver reports it is done.
                yield return null;
            }
        }

        // With no clone there is nothing to read, so the failure branch below runs.
        var receive_data_arr = null != dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;

        //データを取得できた
        if (null != receive_data_arr)
        {
            // The clone is torn down as soon as any data arrives, before the result flag is
            // checked.
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
            // オブジェクト削除
            Destroy(dataTranceiverPrefClone);
            // 通信できた
            if ((bool)receive_data_arr["result"])
            {
                // The balances are refreshed from every successful response before any
                // API-specific handling.
                PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receive_data_arr["appli_point"]));
                PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receive_data_arr["exchange_coin"]));

                switch (CallApi)
                {
                    // Only the play API has extra handling. It counts a diamond-paid draw toward
                    // dia_gacha_count, then hands the response to AnalysPlayResult.
                    case PLAY_API:
                        if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.PREMIUM)
                        {
                            // The stored count goes up only after the server accepts the draw.
                            // This matches the "condition" value sent in OnGachaRePlayButton: a
                            // stored 3 is sent as 4 and becomes 4 here.
                            if (AppData.isBingoMissionCount)
                            {
                                var gachaCount = 0;
                                if (PlayerPrefs.HasKey("dia_gacha_count"))
                                {
                                    gachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                                }
                                gachaCount++;
                                PlayerPrefs.SetInt("dia_gacha_count", gachaCount);
                            }
                        }
                        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.EVENT)
                        {
                            Gacha eventGachaData = keepData.GetDataGacha();
                            if (eventGachaData.UseExchangeCoin > 0)
                            {
                                if (AppData.isBingoMissionCount)
                                {
                                    var gachaCount = 0;
                                    if (PlayerPrefs.HasKey("dia_gacha_count"))
                                    {
                                        gachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                                    }
                                    gachaCount++;
                                    PlayerPrefs.SetInt("dia_gacha_count", gachaCount);
                                }
                            }
                        }
                        AnalysPlayResult(receive_data_arr);
                        break;
                }

                // The request payload is cleared after success; OnGachaRePlayButton also clears it
                // before each new request.
                sendData.Clear();
            }
            else
            {
                // A rejected request re-enables the replay button.
                isGachaPlay = true;
            }

            receive_data_arr = null;
        } else {
            if (null != dataTranceiverPrefClone)
            {
                dataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
                // オブジェクト削除
                Destroy(dataTranceiverPrefClone);
            }
            // A request with no received data also re-enables the button after removing any
            // leftover clone.
            isGachaPlay = true;
        }
    }
    #endregion

    #region -- AnalysPlayResult

    /// <summary>
    /// 当選結果解析
    /// </summary>
    /// <param name="receive_data_arr">当選結果</param>
    private void AnalysPlayResult(IDictionary receive_data_arr)
    {
        // Converting through double accepts any numeric type the decoder returns; the cast to int
        // drops any fractional part.
        PlayerPrefs.SetInt("ticket_count",   (int)Convert.ToDouble( receive_data_arr[ "ticket_count" ] ) );
        PlayerPrefs.SetInt("appli_point",    (int)Convert.ToDouble( receive_data_arr[ "appli_point" ] ) );
        PlayerPrefs.SetInt("exchange_coin",  (int)Convert.ToDouble( receive_data_arr[ "exchange_coin" ] ) );
        // Status 0 is a normal draw, 1 is a Pero shortage and 2 is a prompt to buy. Any other
        // value does nothing here.
        switch ( Convert.ToInt32( receive_data_arr[ "gacha_status" ] ) )
        {
            //通常ガチャ結果登録
            case 0:
                keepData.SetCompleteFlag( Convert.ToBoolean ( receive_data_arr[ "complete_flag" ] ) );
                // The new result is handed to the keep-data object, and the result scene that
                // loads next reads it in SetParam. isGachaPlay stays false because the scene
                // changes.
                keepDataObject.SendMessage( "SetDataGachaPlayResult", receive_data_arr );
                PlayerPrefs.SetInt( "stock_receivable_count",  Convert.ToInt32( receive_data_arr[ "stock_receivable_count" ] ) );
                // ガチャ結果シーンへ遷移する
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Scene.GACHA_RESULT);
                break;
            //ペロ不足
            case 1:
                // The button is re-enabled before the shortage popup opens, so closing the popup
                // lets the player try again.
                isGachaPlay = true;
                _ShowConfirmGreetingPopup();
                break;
            //課金促進
            case 2:
                isGachaPlay = true;
                _ShowConfirmPaymentPopup();
                break;
        }
    }

    #endregion

    #region -- OnGachaRePlayButton

    /// <summary>
    /// 「もう一度引く」ボタン選択時の処理
    /// </summary>
    void OnGachaRePlayButton()
    {
        // 既にボタンが押されていたら制御
        if(!isGachaPlay) return;
        // The flag is cleared before the request is built, so a second press in the same frame or
        // during the request returns early.
        isGachaPlay = false;

        CallApi = PLAY_API;
        // Clearing is needed because IDictionary.Add on a Dictionary throws on a duplicate key.
        // Keys from an earlier request would otherwise make these Adds fail.
        sendData.Clear();
        sendData.Add("series_type", (int)keepData.GetSelectSeries());

        string playType = string.Empty;

        if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.NORMAL)
        {
            // Normal gachas are always paid with appli points.
            playType = "appli_point";
        }
        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.PREMIUM)
        {
            playType = "exchange_coin";
            if (AppData.isBingoMissionCount)
            {
                var gachaCount = 0;
                if (PlayerPrefs.HasKey("dia_gacha_count"))
                {
                    gachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                }
                gachaCount++;
                // The count sent is the stored count plus one, which is the value the draw will
                // reach if it succeeds. It is not saved here.
                sendData.Add("condition", gachaCount);
                sendData.Add("panel_type", (int)E_MissionConditionPanelType.開封);
            }
        }
        else if (keepData.GetSelectSeries() == GachaKeepData.E_SERIES.EVENT)
        {
            Gacha eventGachaData = keepData.GetDataGacha();
            // Appli point cost is checked first, so an event gacha with both costs set is paid
            // with appli points.
            if (eventGachaData.UseAppliPoint > 0)
            {
                playType = "appli_point";
            }
            else if (eventGachaData.UseExchangeCoin > 0)
            {
                playType = "exchange_coin";
                if (AppData.isBingoMissionCount)
                {
                    var gachaCount = 0;
                    if (PlayerPrefs.HasKey("dia_gacha_count"))
                    {
                        gachaCount = PlayerPrefs.GetInt("dia_gacha_count");
                    }
                    gachaCount++;
                    sendData.Add("condition", gachaCount);
                    sendData.Add("panel_type", (int)E_MissionConditionPanelType.開封);
                }
            }
        }

        // When no play type applies, such as an event gacha with neither cost, play_type and
        // series_id are left out but the request is still sent.
        if (!string.IsNullOrEmpty(playType))
        {
            sendData.Add("play_type", playType);

            Debug.Log("GachaPlayButton[id]" + keepData.GetSelectSeriesId());
            sendData.Add("series_id", keepData.GetSelectSeriesId());

            // The play type is recorded on the keep data so the next result screen can read it.
            keepData.SetFirstGachaPlayFlag(false);
            keepData.SetGachaPlayType(playType);
        }

        StartCoroutine(dataTranceive());
    }

    #endregion

    #region -- OnStoryAlbumButton

    /// <summary>
    /// ストーリーコレクションボタン
    /// </summary>
    private void OnStoryAlbumButton()
    {
        // 新しくストーリーコレクションのゲームオブジェクトを作成
        GameObject collection = GameObject.Find("CollectionStoryManager_Remain");
        // An existing carrier object is reused if present; otherwise a new one is created and
        // given the component.
        if (collection == null)
            collection = new GameObject();
        CollectionStoryManager csm = collection.GetComponent<CollectionStoryManager>();
        if (csm == null)
            csm = collection.AddComponent<CollectionStoryManager>();
        // The fixed name lets the lookup above find the same object on a later press.
        collection.name = "CollectionStoryManager_Remain";
        // ガチャ抽選後データのキャラID
        int charaId = keepData.GetDataGachaPlayResultItemCharaId();
        csm.mCharaId = charaId;
        // charaNameList is indexed directly by the character id. SetParam only shows this button
        // when that id is above 0.
        csm.charaName = Collection.Common.CollectionConfig.charaNameList[charaId];
        // これらも渡すのを忘れないように
        csm.startSelectTab = (int)ICollectionStory.Tab.PHOTO;

        // The carrier survives the scene load and hands the character id, name and starting tab to
        // the story collection scene.
        DontDestroyOnLoad(collection);

        // ストーリーコレクションシーンへ
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Scene.COLLECTION_STORY);
    }

    #endregion

    #region -- OnStockBoxButton

    /// <summary>
    /// ストックボックスボタン選択時の処理
    /// </summary>
    void OnStockBoxButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Scene.STOCK_BOX);
    }

    #endregion

    /// <summary>
    /// コレクションシートボタン選択時の処理
    /// </summary>
    void OnCollectionSheetButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Scene.COLLECTION_SHEET);
    }

    #region -- OnBackButton

    /// <summary>
    /// BackButtonボタン選択処理
    /// </summary>
    void OnBackButton()
    {
        // Goes back to the gacha top scene.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((Int32)Scene.GACHA_TOP);
    }

    #endregion

    #endregion

    #region -- ポップアップ

    #region -- _ShowConfirmWindow

    /// <summary>
    /// 確認ポップアップ表示（共通処理）
    /// </summary>
    private void _ShowConfirmWindow( string message, string yesMethodName, string resoursePath = null )
    {
        if ( resoursePath != null )
        {
            // Content from the resource path is added only when a path is given.
            popUpWindow.SendMessage( "PUGameObject", resoursePath );
        }
        popUpWindow.SendMessage( "PULabel", message );
        popUpWindow.SendMessage( "PUYesButtonMethodSetter", yesMethodName );
        popUpWindow.SendMessage( "PUNoButtonMethodSetter", "OnConfirmNegative" );
        // Registers this controller as the receiver, so the yes method and OnConfirmNegative are
        // called back on it by name.
        popUpWindow.SendMessage( "PUYNButton", gameObject );
        popUpWindow.SendMessage( "SetSize", "small" );
        // The popup is shown only after every setting has been sent.
        popUpWindow.SendMessage( "Active", true );
    }

    #endregion

    #region -- OnConfirmNegative

    /// <summary>
    /// 閉じるを押された時の処理（共通処理）
    /// </summary>
    public void OnConfirmNegative()
    {
        // Hides the shared popup without changing scene; the replay flag was already re-enabled in
        // AnalysPlayResult.
        popUpWindow.SendMessage( "Active", false );
    }
    #endregion

    #region -- ガチャ促し

    #region -- OnConfirmPayment

    /// <summary>
    /// 課金促進確認ダイアログ表示処理
    /// </summary>
    private void _ShowConfirmPaymentPopup()
    {
        string popupMessage = string.Empty;
        // ガチャを引くを押した時の説明
        _ShowConfirmWindow( popupMessage, "OnConfirmPayment", "Story/ShortCoin" );
    }

    /// <summary>
    /// 課金促進確認ダイアログを押した時の処理
    /// </summary>
    public void OnConfirmPayment()
    {
        // The popup is hidden before the shop opens, so the two do not stack.
        popUpWindow.SendMessage( "Active", false );
        // 購入ボタン制御
        OnPurchaseButton();
    }

    #endregion
    
    #region -- OnConfirmGreeting

    /// <summary>
    /// ペロ不足確認ダイアログ表示処理
    /// </summary>
    private void _ShowConfirmGreetingPopup()
    {
        string popupMessage = string.Empty;
        // ガチャを引くを押した時の説明
        _ShowConfirmWindow( popupMessage, "OnConfirmGreeting", "Story/ShortAppliPoint" );
    }

    /// <summary>
    /// ペロ不足確認ダイアログを押した時の処理
    /// </summary>
    public void OnConfirmGreeting()
    {
        popUpWindow.SendMessage( "Active", false );
        // A Pero shortage sends the player to the town scene, the same destination as
        // OnTownFarmButton.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel( Scene.TOWN );
    }
    #endregion
    #endregion

    #region -- OnPurchaseButton

    /// <summary>
    /// 購入ダイアログ表示処理
    /// </summary>
    private void OnPurchaseButton()
    {
        var shopTop = ( GameObject ) Instantiate( Resources.Load( "Shop/ShopTop" ),                        // リソースフォルダから
                new Vector3( 0, 0, 0 ),
                Quaternion.identity );

        shopTop.name = "ShopTop";
        shopTop.layer = ( int ) Layer.Default;
        // The shop is placed under the same Anchor as the popup, at z -200 with unit local scale,
        // after the parent is assigned.
        shopTop.transform.parent = GameObject.Find( "Anchor" ).transform;
        shopTop.transform.localPosition = new Vector3( 0, 0, -200 );
        shopTop.transform.localScale = new Vector3( 1, 1, 1 );
    }
    
    #endregion

    #region -- OnTownFarmButton

    /// <summary>
    /// ペロを畑に撒きに行くボタンフラグ
    /// </summary>
    void OnTownFarmButton()
    {
        // Reached when SetParam routes the purchase button here for appli-point gachas.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Scene.TOWN);
    }
    #endregion

    #endregion
}
