/*
 * Handles the response to a hunt bonus receive request sent by
 * HuntPopUpController.BeginHuntReceiveApi. ApiFinish either shows an out-of-period message, or
 * closes the status window, puts a fresh receipt panel into the general window and wires its
 * buttons from the response flags. Every button targets this component's GameObject, which also
 * holds HuntPopUpController, so the named handlers run there. The method ends by reporting to
 * ActionAfterReceive whether the bonus went to the stock box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ハント特典受取処理用クラス
public class HuntReceiveDataAccess : BaseDataAccess
{
    private const string TEXT_BUTTON_RECEIVE_BOX         = "受け取りBOX";                    // ボタンのテキスト[受取ボックスへ（ストーリ獲得フラグがfalse or 表示がない）]
    private const string TEXT_BUTTON_ALBAM        = "アルバムへ";                                   // ボタンのテキスト[アルバムへ（ストーリー獲得フラグがtrue）]
    private const string RECEIVE_KEY_STORY_FLAG = "bonus_album_flag";                       // 受取完了のストーリー獲得フラグ文字列
    private const string RECEIVE_KEY_NEXT_FLAG  = "following_receivable_flag";              // 受取完了の次回ボーナス受取表示フラグ

    /// <summary>
    /// These three references are set by HuntPopUpController just before each request starts.
    /// </summary>
    private HuntPopUpController huntPopUpController;
    private GameObject huntStatusPopUpWindow;
    private GameObject otherPopUpWindow;

    public HuntPopUpController HuntPopUpController
    {
        set
        {
            this.huntPopUpController = value;
        }
    }

    public GameObject HuntStatusPopUpWindow
    {
        set
        {
            this.huntStatusPopUpWindow = value;
        }
    }

    public GameObject OtherPopUpWindow
    {
        set
        {
            this.otherPopUpWindow = value;
        }
    }


    private void Start()
    {
    }


    private void Update()
    {
    }


    protected override void ApiFinish(IDictionary receiveData)
    {
        // With no data, nothing is shown and ActionAfterReceive is not called.
        if (receiveData == null)
        {
            return;
        }

        int receivableFlag = System.Convert.ToInt32(receiveData["receivable_flag"]);
        // A receivable_flag of 1 stops here, leaving the status window as it is.
        if (receivableFlag == 1) // 期間外の処理
        {
            this.huntPopUpController.ShowPopUpMessage("期間外の為、\n表示できません");
            return;
        }

        // Stays false when the story flag key is missing. In that case ActionAfterReceive skips
        // the badge update and goes to the stock box reload branch.
        bool isReceiveStockBox = false;

        // The status window is closed before the general window is filled, so only one of the two
        // is active.
        this.huntStatusPopUpWindow.SendMessage("Close");

        this.otherPopUpWindow.SendMessage("PULabelTextReset");
        GameObject ReceiptPanel = (GameObject)Instantiate(Resources.Load("Hunt/HuntReceiptPanel"), Vector3.zero, Quaternion.identity);
        // The window takes the new panel. It is then found again below by its clone name.
        this.otherPopUpWindow.SendMessage("PUGameObject", ReceiptPanel);

        GameObject HuntReceiptPopUp = otherPopUpWindow.transform.FindChild("HuntReceiptPanel(Clone)").gameObject;

        #region 受け取りボタンの表示条件処理
        if (receiveData.Contains(RECEIVE_KEY_STORY_FLAG) && receiveData[RECEIVE_KEY_STORY_FLAG] != null)
        {
            Transform receiptButton = HuntReceiptPopUp.transform.FindChild("ReceiptButton");
            UILabel receiptButtonLabel = receiptButton.GetComponentInChildren<UILabel>();

            // ストーリー付きの場合
            if (bool.Parse(receiveData[RECEIVE_KEY_STORY_FLAG].ToString()))
            {
                receiptButton.GetComponent<UIButtonMessage>().target = this.gameObject;
                receiptButton.GetComponent<UIButtonMessage>().functionName = "OnOtherPopUpGoToStoryCollectionScene";
                receiptButtonLabel.text = TEXT_BUTTON_ALBAM;
                // bool.Parse accepts "True" or "false" in any case, but not "1". The character id
                // is stored on the controller for OnOtherPopUpGoToStoryCollectionScene.
                // bonus_album_chara_id must be present, or ToString on its value throws.
                huntPopUpController.CharaId = int.Parse(receiveData["bonus_album_chara_id"].ToString());
                // ストックボックスに格納されず、ストーリ獲得のみの場合
                isReceiveStockBox = false;
            }
            // ストーリー無しの場合
            else
            {
                receiptButton.GetComponent<UIButtonMessage>().target = this.gameObject;
                receiptButton.GetComponent<UIButtonMessage>().functionName = "OnOtherPopUpReceiptBtn";
                receiptButtonLabel.text = TEXT_BUTTON_RECEIVE_BOX;
                // ストックボックスに格納されプレゼントボックスへ移動するので、フラグをtrueにする
                isReceiveStockBox = true;
            }
        }
        else
        {
            // Without the flag, the button is set up the same way as the no-story case.
            Debug.Log("bonus_category not found in receiveData!! : ");
            Transform receiptButton = HuntReceiptPopUp.transform.FindChild("ReceiptButton");
            UILabel receiptButtonLabel = receiptButton.GetComponentInChildren<UILabel>();
            receiptButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            receiptButton.GetComponent<UIButtonMessage>().functionName = "OnOtherPopUpReceiptBtn";
            receiptButtonLabel.text = TEXT_BUTTON_RECEIVE_BOX;
        }

        // アルバムボタン押下可否
        if ( (receiveData.Contains("is_btn_album_enable_flag")) && (receiveData["is_btn_album_enable_flag"] != null) && (bool.Parse(receiveData["is_btn_album_enable_flag"].ToString())) ) {
            // This only ever sets the flag to true. A false or missing value leaves the previous
            // UserData value unchanged.
            UserData.IsBtnAlbumEnable = true;
        }
        #endregion

        #region [ 次回受取ボタンの表示制御 ]
        // [ 次回受取ボタンの表示制御 ]
        Transform nextBonusReceiveButton = HuntReceiptPopUp.transform.FindChild("NextBonusReceiveButton");
        // [ もどるボタンの表示制御 ]
        Transform returnButton = HuntReceiptPopUp.transform.FindChild("ReturnButton");

        // If another bonus can be received, only the next-receive button is shown. Otherwise only
        // the return button is shown, and it leads back to the status popup.
        if(receiveData.Contains(RECEIVE_KEY_NEXT_FLAG) && receiveData[RECEIVE_KEY_NEXT_FLAG] != null && bool.Parse(receiveData[RECEIVE_KEY_NEXT_FLAG].ToString()) ) {
            // [ 次回受取ボタンの表示制御 ] 次回受け取るボタンを出すように
            nextBonusReceiveButton.gameObject.SetActive(true);
            nextBonusReceiveButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            nextBonusReceiveButton.GetComponent<UIButtonMessage>().functionName = "OnNextBonusReceiveButton";
            // [ もどるボタンの表示制御 ] 戻るボタンは隠す。
            returnButton.gameObject.SetActive(false);
        } else {
            // [ もどるボタンの表示制御 ] もどるボタンを出す。
            returnButton.gameObject.SetActive(true);
            returnButton.GetComponent<UIButtonMessage>().target = this.gameObject;
            returnButton.GetComponent<UIButtonMessage>().functionName = "OnReturnBtn";

            // [ 次回受取ボタンの表示制御 ] 受け取るボタンは隠す
            nextBonusReceiveButton.gameObject.SetActive(false);
        }
        #endregion


        #region 報酬処理
        UILabel explainationLabel = HuntReceiptPopUp.transform.FindChild("ExplainationLabel").GetComponent<UILabel>();
        string bonusName = System.Convert.ToString(receiveData["bonus_name"]);
        string bonusCondition = System.Convert.ToString(receiveData["bonus_condition"]);


        // With condition "500" and a bonus name, the text reads "500pt で", a new line, the name, a
        // new line, then "をGET！", each part preceded by an NGUI color tag.
        explainationLabel.text = "[f7398e]" + bonusCondition + "pt[5c4a54] で\n" + "[f7398e]" + bonusName + "\n[5c4a54]をGET！";

        GameObject bonusTexture = HuntReceiptPopUp.transform.FindChild("icon").gameObject;
        // The icon keeps its x and y but is moved one unit lower in z.
        Vector3 bonusTextureLocalPosition = new Vector3(bonusTexture.transform.localPosition.x, bonusTexture.transform.localPosition.y, bonusTexture.transform.localPosition.z - 1);
        // bonus_image must hold a string, because the direct cast throws on any other type.
        StartCoroutine(NGUIImageSetter.ImgSetUrl((string)receiveData["bonus_image"], bonusTexture, bonusTextureLocalPosition, bonusTextureLocalPosition, bonusTexture.transform.localScale));
        #endregion

        otherPopUpWindow.SendMessage("SetSize", "Large");
        // The size is set before the window is shown, and the window is shown before the caller
        // updates the stock box.
        otherPopUpWindow.SendMessage("Active", true);

        // ハント受け取り完了処理
        this.huntPopUpController.ActionAfterReceive(isReceiveStockBox);
    }
}
