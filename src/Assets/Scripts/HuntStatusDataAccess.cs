/*
 * Handles the response to the hunt status request started by
 * HuntPopUpController.BeginHuntStatusApi. SetGameObject must be called after the status panel is
 * in the window, because ApiFinish writes into the children it caches. ApiFinish shows an
 * out-of-period message when hunt_id is 0. Otherwise it passes any early bonus list to a
 * HuntEarlyBonusController and records each entry for tracking. It then fills in the points, the
 * next requirement, the remaining time, the next icon and the ranking button.
 * DisplayHuntStatusPopup waits for the early bonus popup to finish before asking the controller to
 * set the receipt button image, and that step shows the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ハント特典獲得状況処理用クラス
public class HuntStatusDataAccess : BaseDataAccess
{
    private const string HUNT_EARLY_BONUS = "HuntEarlyBonusController";
    /// <summary>
    /// Name of the scene object searched for to reach Mypage.MypageController.
    /// </summary>
    private const string CONTROLLER = "Controller";
    /// <summary>
    /// Method names sent with SendMessage to HuntEarlyBonusController. They must match its methods
    /// exactly.
    /// </summary>
    private const string _methodSetHuntEarlyBonusList = "SetHuntEarlyBonusList";
    private const string _methodGetHuntEarlybonusPopup = "GetHuntEarlybonusPopup";

    private HuntPopUpController huntPopUpController;
    private GameObject huntStatusPopUpWindow;

    // ハント期間取得
    private UILabel limitTimeLabel;
    /// <summary>
    /// Parsed from end_date in ApiFinish and read by GetRemainingDate.
    /// </summary>
    private System.DateTime limitTime;
    private int ExchangeLimitMinuteTime;
    private System.DateTime remainingTime;

    private GameObject huntStatusPopCurrentPt;          // 現在のハントポイント
    private GameObject huntStatusPopNextPtFront;        // [次は]ラベル
    private GameObject huntStatusPopNextPtEnd;          // [ptで受取可][ptでラベル]
    private GameObject huntStatusPopNextPt;             // 次の特典まで必要ポイント
    private GameObject huntStatusPopReceiptBtn;         // ハント受け取りリクエスト用ボタン
    private GameObject huntStatusPopReceivableLabel;    // ハント受け取り可能ラベル
    private GameObject huntStatusPopNextIcon;           // 次の特典のアイコン
    private GameObject huntStatusRankingBtn;            // ハントランキング投稿ボタン
    private BoxCollider huntStatusPopReceiptBtnCollider;// ハント受け取りリクエスト用ボタンのColider
    /// <summary>
    /// Added lazily on the first response that has an early bonus list, then reused for later
    /// responses.
    /// </summary>
    private HuntEarlyBonusController _early_bonus_list;
    /// <summary>
    /// Tells DisplayHuntStatusPopup whether to wait for the early bonus popup before showing the
    /// status window.
    /// </summary>
    private bool _isDisplayHuntEarlyBonus;
    // ハントポップアップコントローラ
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

    private void Start()
    {
    }


    private void Update()
    {
    }
    //-------------------------------- PUBLIC -------------------------------//
    public void SetGameObject() {
        // Each path starts with the panel's clone name. A missing child makes the .gameObject
        // access throw.
        huntStatusPopCurrentPt = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/CurrentPtLabel").gameObject;
        huntStatusPopNextPtFront = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/NextPtLabelFront").gameObject;
        huntStatusPopNextPtEnd = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/NextPtLabelEnd").gameObject;
        huntStatusPopNextPt = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/NextPtLabel").gameObject;
        huntStatusPopReceiptBtn = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/ReceiptButton").gameObject;
        huntStatusPopReceivableLabel = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/ReceivableLabel").gameObject;
        huntStatusPopNextIcon = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/NextIcon").gameObject;
        huntStatusRankingBtn = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/RankingButton").gameObject;
        // Turning this collider on or off is how ApiFinish makes the receipt button clickable or
        // not.
        this.huntStatusPopReceiptBtnCollider = this.huntStatusPopReceiptBtn.GetComponent<BoxCollider>();
    }
    //-------------------------------- END PUBLIC -------------------------------//


    protected override void ApiFinish(IDictionary receiveData)
    {
        if (receiveData == null)
        {
            return;
        }

        // hunt_idが返ってこなかったらメッセージを表示する。
        int huntId = System.Convert.ToInt32(receiveData["hunt_id"]);
        // A hunt id of 0 is treated as out of period. Only the message window appears, because the
        // status window is never activated.
        if (huntId == 0) // 期間外の処理
        {
            this.huntPopUpController.ShowPopUpMessage("期間外の為、\n表示できません");
            return;
        }

		// 早特典処理
		if (receiveData["early_bonus_list"] != null)
		{
			if ( null == _early_bonus_list )
			{
	            // Added only when no cached reference exists, so later responses reuse the same
	            // component.
	            this.gameObject.AddComponent<HuntEarlyBonusController>();
	            _early_bonus_list = this.gameObject.GetComponent<HuntEarlyBonusController>();
			}
			_early_bonus_list.SendMessage( _methodSetHuntEarlyBonusList, (IList)receiveData["early_bonus_list"] );
			// Sets the list first and then requests the popup; DisplayHuntStatusPopup relies on
			// this order when it waits on isDone.
			_early_bonus_list.SendMessage( _methodGetHuntEarlybonusPopup );
			
			// ストックボックスカウント取得
			if (UnityEngine.Application.loadedLevel == 4)
			{
				// Runs only when the loaded scene index is 4. A scene object named "Controller"
				// carrying Mypage.MypageController must exist there, or this line throws.
				Mypage.MypageController mypageController = GameObject.Find(CONTROLLER).GetComponent<Mypage.MypageController>();
				mypageController.StockBoxCountUpdate(System.Convert.ToInt32(receiveData["stock_receivable_count"]));
			}
			
			Set5rocksHuntEarlyBonusData(huntId, (IList)receiveData["early_bonus_list"]);
            _isDisplayHuntEarlyBonus = true;
            
		}
        else
        {
            _isDisplayHuntEarlyBonus = false;
        }

		// Convert.ToDateTime reads string values using the current culture's date format.
		limitTime = System.Convert.ToDateTime(receiveData["end_date"]);

        UILabel huntStatusPopCurrentPtLabel = this.huntStatusPopCurrentPt.GetComponent<UILabel>();
        // A score of 350 shows as "350 pt".
        huntStatusPopCurrentPtLabel.text = System.Convert.ToString(receiveData["total_hunt_item_score"]) + " pt";

        UILabel huntStatusPopNextPtLabel = this.huntStatusPopNextPt.GetComponent<UILabel>();
        // Direct cast: receivable_flag must be a boxed bool here, and a number or string throws
        // InvalidCastException. HuntReceiveDataAccess instead reads its own receivable_flag as an
        // int.
        bool receiptFlag = (bool)receiveData["receivable_flag"];
        if (receiptFlag)
        {
            this.huntStatusPopReceiptBtnCollider.enabled = true;

            // When a bonus can be received, all three next-point labels are hidden and the
            // receivable label stays visible.
            this.huntStatusPopNextPt.SetActive(false);
            this.huntStatusPopNextPtFront.SetActive(false);
            this.huntStatusPopNextPtEnd.SetActive(false);
        }
        else
        {
            string nextBonusCondition = System.Convert.ToString(receiveData["next_bonus_condition"]);
            huntStatusPopNextPtLabel.text = nextBonusCondition + "pt";
            // When nothing is receivable, the button stops reacting to clicks and shows the gray
            // image through SetReceiveBtnBg(false).
            this.huntStatusPopReceiptBtnCollider.enabled = false;
            this.huntStatusPopReceivableLabel.SetActive(false);
        }

        limitTimeLabel = this.huntStatusPopUpWindow.transform.FindChild("HuntStatusPanel(Clone)/LimitTimeLabel").GetComponent<UILabel>();
        // The remaining time is calculated once, when the response arrives.
        GetRemainingDate();

        // A total score of 0 hides the next bonus icon. Any other score loads it from
        // next_bonus_image_file_name.
        if (int.Parse(receiveData["total_hunt_item_score"].ToString()) == 0)
        {
            this.huntStatusPopNextIcon.SetActive(false);
        }
        else
        {
            this.huntStatusPopNextIcon.SetActive(true);
            StartCoroutine(NGUIImageSetter.ImgSetUrl((string)receiveData["next_bonus_image_file_name"], this.huntStatusPopNextIcon, this.huntStatusPopNextIcon.transform.localPosition, this.huntStatusPopNextIcon.transform.localPosition, this.huntStatusPopNextIcon.transform.localScale));
        }

        // Like receivable_flag, this value must be a boxed bool for the cast.
        if ((bool)receiveData["hunt_ranking_disp_flag"])
        {
            this.huntStatusRankingBtn.SetActive(true);
        }
        else
        {
            this.huntStatusRankingBtn.SetActive(false);
        }
        // Passes the receivable flag on, so the button image matches the collider state set above.
        StartCoroutine( DisplayHuntStatusPopup( receiptFlag ) );
    }

        #region ハント期間算出処理
        private void GetRemainingDate()
        {
            // Takes the difference between end_date and the local clock. 1 day, 3 hours and 20
            // minutes shows "1日3時間20分". 2 hours and 5 minutes shows "2時間5分". 45 minutes shows
            // "45分".
            System.TimeSpan timespanRemaining = limitTime - System.DateTime.Now;
          
            limitTimeLabel.text = string.Empty;

            if (timespanRemaining.Days > 0)
            {
                limitTimeLabel.text = string.Format("{0}日{1}時間{2}分", timespanRemaining.Days, timespanRemaining.Hours, timespanRemaining.Minutes);
            }
            else if (timespanRemaining.Hours > 0)
            {
                limitTimeLabel.text = string.Format("{0}時間{1}分", timespanRemaining.Hours, timespanRemaining.Minutes);
            }
            else
            {
                limitTimeLabel.text = string.Format("{0}分", timespanRemaining.Minutes);
            }
        }

        /// <summary>
        /// 獲得状況ポップアップ表示処理
        /// </summary>
        /// <param name="_getableFlag"></param>
        /// <returns></returns>
        public IEnumerator DisplayHuntStatusPopup( bool _getableFlag )
        {
            // 表示するボーナスがあれば
            if ( _isDisplayHuntEarlyBonus )
            {
                // 早特典のPop表示完了待ち
                while ( !_early_bonus_list.isDone() )
                {
                    // Checks the early bonus popup once per frame. Only after isDone is true is
                    // the status window's receipt image set and the window shown.
                    yield return null;
                }
            }
            
            // レセプトボタン背景表示
            StartCoroutine( huntPopUpController.SetReceiveBtnBg( _getableFlag ) );
        }

		/// <summary>
		/// Set the5rocks hunt early bonus data
		/// </summary>
		/// <param name='hunt_id'>
		/// Hunt_id.
		/// </param>
		/// <param name='bonusDataList'>
		/// Bonus data list.
		/// </param>
		private void Set5rocksHuntEarlyBonusData(int hunt_id, IList bonusDataList)
		{
	        // Logs how many early bonus entries arrived.
	        Debug.Log(bonusDataList.Count);
	        string _seriesName = string.Empty;
	        string _bonusName = string.Empty;
	        string _itemName = string.Empty;
	        
	        // For hunt 7, the series name is "[ハントID]:7 [特典獲得]".
	        _seriesName  = "[ハントID]:" + System.Convert.ToString(hunt_id) + " [特典獲得]";
			
	       	// Each list element must be an IDictionary for the lambda. The two name variables are
	       	// overwritten on every pass.
	       	AotSafe.ForEach(bonusDataList, (IDictionary bonusData) =>
	        {
	            // Turns literal backslash-n sequences in details into real line breaks before
	            // sending them to the tracking helper.
	            _bonusName = System.Convert.ToString(bonusData["details"]).Replace("\\n", "\n");
	            _itemName = System.Convert.ToString(bonusData["item_name"]);
	
	            FiveRocksUtility.SetTrackHuntEarlyBonus(_seriesName, _bonusName, _itemName);	
	        }); // end AotSafe.ForEach
		} // end Set5rocksHuntEarlyBonusData
        #endregion
}
