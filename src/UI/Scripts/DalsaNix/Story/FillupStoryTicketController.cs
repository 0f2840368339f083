/*
 * Lets the player move tickets from a charge stock into the held tickets, with at most five held.
 * initialize reads both counts from PlayerPrefs and works out the most that can be charged. The
 * plus and minus buttons keep the selection between zero and that maximum, and OK validates it and
 * sends it through ChargeTicketCountDataAccess. Its reply returns to ChargeTicketCountApiResult,
 * which reinitializes and shows a status popup. The class also starts the story through
 * StoryStartDataAccess and picks the next scene from storyStatus. The counts and the popup are
 * static, so all instances share them.
 */
#pragma warning disable 109

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalsanix.Mypage;

namespace Dalsanix.Story {
    public class FillupStoryTicketController : MonoBehaviour {
        /// <summary>
        /// Status codes from the charge reply, passed in through ChargeTicketStatus; displayPopup
        /// picks its message and buttons from them.
        /// </summary>
        private enum responseStatus {
            Success = 1,
            NoNeed = 2,
            HavingCountOver = 3,
            MaxHavingCountOver = 4
        };

        /// <summary>
        /// The cap on held tickets. It disables the buttons once the cap is reached and also bounds
        /// the chargeable amount.
        /// </summary>
        private const int MAX_CHARGE_TICKET_COUNT = 5;

        public GameObject BtnPlus;
        public GameObject BtnMinus;
        public GameObject BtnOk;
        public UILabel ChargeTicketCount;
        public GameObject ErrorInfo;
        public int ChargeTicketStatus {
            set {
                chargeTicketStatus = value;
            }
        }
        public int StoryStatus {
            set {
                storyStatus = value;
            }
        }
        public int StoryMissionType {
            set {
                storyMissionType = value;
            }
        }

        private UIButton uiButtonBtnPlus;
        private UIButton uiButtonBtnMinus;
        /// <summary>
        /// These static counts are refreshed by each initialize call and shared between instances.
        /// </summary>
        private static int ticket;
        private static int charge_ticket;
        private static int currentChargeTicketCount;
        private static int ableChargeMaxCount;

        private MoveObjectHandler errorInfoMoveObjectHandler;
        private GameObject objStoryResultController;
        private GameObject objMypageController;
        /// <summary>
        /// Created once by getPopup and reused by later instances for as long as the object exists.
        /// </summary>
        private static GameObject objPopup;

        private ChargeTicketCountDataAccess chargeTicketCountDataAccess;
        private StoryStartDataAccess storyStartDataAccess;
        private StoryResultPopupManager storyResultPopupManager;

        private int chargeTicketStatus;
        private int storyStatus;
        private int storyMissionType;

        private Transform transformFillupStoryTicket;

        #region 初期化
        private void Awake() {
            // The controller that gets looked up depends on the loaded scene: 50 sets the result
            // controller and 44 the mypage controller. In any other scene both stay null.
            switch (Application.loadedLevel) {
                case 50:
                    objStoryResultController = GameObject.Find("Controller").gameObject;
                    break;

                case 44:
                    objMypageController = GameObject.Find("Controller").gameObject;
                    break;

                default:
                    Debug.Log("This is not expected scene. Please add case for this scene to <FillupStoryTicketController>.");
                    break;
            }
            storyResultPopupManager = GetComponent<StoryResultPopupManager>();

            transformFillupStoryTicket = transform;
            BtnMinus = transformFillupStoryTicket.FindChild("BtnMinus").gameObject;
            BtnPlus = transformFillupStoryTicket.FindChild("BtnPlus").gameObject;
            uiButtonBtnMinus = BtnMinus.GetComponent<UIButton>();
            uiButtonBtnPlus = BtnPlus.GetComponent<UIButton>();
            errorInfoMoveObjectHandler = ErrorInfo.GetComponent<MoveObjectHandler>();

            // Every method that sends messages to objPopup depends on this assignment having run
            // first.
            objPopup = getPopup();
        }

        private void Start() {
            initialize();
        }

        private void initialize() {
            ticket = PlayerPrefs.GetInt("ticket_count");
            charge_ticket = PlayerPrefs.GetInt("charge_ticket_count");
            // The buttons are disabled when there is nothing to charge or the held count is
            // already at the cap.
            if ((ticket == 0 && charge_ticket == 0) || (ticket >= MAX_CHARGE_TICKET_COUNT)) {
                uiButtonBtnMinus.isEnabled = false;
                uiButtonBtnPlus.isEnabled = false;
            }
            else {
                uiButtonBtnMinus.isEnabled = true;
                uiButtonBtnPlus.isEnabled = true;
            }

            // Example: 3 held and 4 in stock gives a spare of 2, so the maximum is 2; 3 held and 1
            // in stock gives a maximum of 1. The selection starts at the maximum.
            var spareTicket = MAX_CHARGE_TICKET_COUNT - ticket;
            ableChargeMaxCount = (spareTicket <= charge_ticket) ? spareTicket : charge_ticket;
            currentChargeTicketCount = ableChargeMaxCount;
            SetChargeTicketcount(currentChargeTicketCount);
            Debug.Log(String.Format("ticket:{0}, charge_ticket:{1}, ableChargeMaxCount:{2}", ticket, charge_ticket, ableChargeMaxCount));
        }

        private void SetChargeTicketcount(int currentChargeTicketCount) {
            ChargeTicketCount.text = string.Format("{0}", currentChargeTicketCount);

            // Resets the label to black after OnClickBtnOk has turned it red; that red has r =
            // 255.
            if (ChargeTicketCount.color.r != 0) {
                ChargeTicketCount.color =
                    new Color(
                        0,
                        0,
                        0,
                        255f
                    );
            }

            // Each count change turns the error notice alpha off and restarts its movement, so an
            // error shown by displayErrorInfo is cleared.
            errorInfoMoveObjectHandler.SetAlphaOff();
            errorInfoMoveObjectHandler.MoveStart();
        }
        #endregion

        #region クリックイベント
        private void OnClickBtnMinus() {
            // The count stops at zero; the label is refreshed even when the value did not change.
            if ((currentChargeTicketCount - 1) >= 0) currentChargeTicketCount--;
            SetChargeTicketcount(currentChargeTicketCount);
        }

        private void OnClickBtnPlus() {
            // The count stops at ableChargeMaxCount. With a maximum of 2, a third press leaves it
            // at 2.
            if ((currentChargeTicketCount + 1) <= ableChargeMaxCount) currentChargeTicketCount++;
            SetChargeTicketcount(currentChargeTicketCount);
        }

        private void OnClickBtnOk() {
            // The checks run in this order: no tickets at all offers the shop, a full holding
            // closes the parent window, and an invalid selection shows the error and turns the
            // count red. Only a valid selection sends the request.
            if ((ticket == 0 && charge_ticket == 0)) {
                displayBuyTicketPopup();
            }
            else if ((ticket >= MAX_CHARGE_TICKET_COUNT)) {
                transform.parent.gameObject.SendMessage("Close");
                return;
            }
            else if (isError()) {
                displayErrorInfo();
                ChargeTicketCount.color = new Color(255, 0, 0, 255f);
                return;
            }
            else {
                ExecuteChargeTicketCountApi();
            }
        }
        #endregion

        #region エラー処理
        private bool isError() {
            // A selection of zero or less, or one above the maximum, is rejected.
            return (currentChargeTicketCount <= 0) || (ableChargeMaxCount < currentChargeTicketCount);
        }

        private void displayErrorInfo() {
            errorInfoMoveObjectHandler.SetAlpha(0, 1, 1000, 0);
            errorInfoMoveObjectHandler.MoveStart();
        }
        #endregion

        #region ラブパス補充処理
        /// <summary>
        /// The selected count is sent as charge_ticket_count, and the data access is pointed back
        /// at this component for the reply.
        /// </summary>
        private void ExecuteChargeTicketCountApi() {
            chargeTicketCountDataAccess = gameObject.GetComponent<ChargeTicketCountDataAccess>();
            chargeTicketCountDataAccess.CallApi = "charge_ticket_count_api";
            chargeTicketCountDataAccess.FillupStoryTicketController = gameObject.GetComponent<FillupStoryTicketController>();
            IDictionary sendData = new Dictionary<string, object>();
            sendData["charge_ticket_count"] = currentChargeTicketCount;
            chargeTicketCountDataAccess.SendData = sendData;
            chargeTicketCountDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// chargeTicketStatus is expected to be set before this runs. The counts are re-read from
        /// PlayerPrefs first, then the popup is shown, and then BaseWindowController is asked to
        /// refresh its status.
        /// </summary>
        public void ChargeTicketCountApiResult() {
            initialize();
            displayPopup(chargeTicketStatus);
            GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
        }
        #endregion

        #region ダイアログ表示
        /// <summary>
        /// The popup is parented under the object named Anchor, at its origin with z -200 and unit
        /// scale.
        /// </summary>
        private static GameObject getPopup() {
            if (null == objPopup) {
                objPopup = Instantiate((GameObject)Resources.Load("Prefab/PopUpWindowDNGUI")) as GameObject;
                objPopup.layer = 0;
                objPopup.transform.parent = (GameObject.Find("Anchor")).gameObject.transform;
                objPopup.transform.localPosition = new Vector3(0f, 0f, -200f);
                objPopup.transform.localScale = Vector3.one;
            }
            return objPopup;
        }

        /// <summary>
        /// Close is sent before the popup is reconfigured. Yes then calls OpenShopTop and No calls
        /// OnClickClose on this object.
        /// </summary>
        private void displayBuyTicketPopup() {
            objPopup.SendMessage("Close");
            objPopup.SendMessage("PULabel", (String.Format("{0}ラブパスが不足しています。\nショップでラブパスを購入しますか？", "[5c4a54]")));
            objPopup.SendMessage("PUYNButton", this.gameObject);
            objPopup.SendMessage("PUYesButtonMethodSetter", "OpenShopTop");
            objPopup.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
            objPopup.SendMessage("SetSize", "Small");
            objPopup.SendMessage("Active", true);
        }

        private void OpenShopTop() {
            objPopup.SendMessage("Close");
            // The shop opens only if the status bar clone exists; otherwise the popup just closes.
            if(GameObject.Find("StatusBarAndMenuBar(Clone)")) GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnShopBtn");
        }

        /// <summary>
        /// OK defaults to OnClickClose on this object.
        /// </summary>
        private void displayPopup(int status) {
            Debug.Log(String.Format("status:{0}", status));
            GameObject okBtnTarget = this.gameObject;
            string okBtnMethod = "OnClickClose";
            string label = null;

            objPopup.SendMessage("Close");

            switch (status) {
                // On success, Yes calls gotoNextStory and No calls OnClickClose on this object. In
                // the result scene the result controller is also told to set its play button.
                case (int)responseStatus.Success:
                    label = (String.Format("{0}ラブパスを補充しました\nストーリーの続きを読みますか？",
                        "[5c4a54]"));
                    if (objStoryResultController) {
                        objStoryResultController.SendMessage("setControllButtonStoryPlay");
                        okBtnTarget = objStoryResultController;
                    }
                    else if (objMypageController) {
                        okBtnTarget = objMypageController;
                    }
                    okBtnMethod = "gotoNextStory";
                    objPopup.SendMessage("PUYesButtonMethodSetter", okBtnMethod);
                    objPopup.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
                    objPopup.SendMessage("PUYNButton", this.gameObject);
                    break;

                case (int)responseStatus.NoNeed:
                    label = (String.Format("{0}補充する必要がありません",
                        "[5c4a54]"));
                    objPopup.SendMessage("PUOkButton", okBtnTarget);
                    objPopup.SendMessage("PUOkButtonMethodSetter", okBtnMethod);
                    break;

                case (int)responseStatus.MaxHavingCountOver:
                    label = (String.Format("{0}補充後のラブパス所持数が\n所持最大数{1} {2} {3}枚を超えています", "[5c4a54]", "[ff0000]", MAX_CHARGE_TICKET_COUNT, "[5c4a54]"));
                    objPopup.SendMessage("PUOkButton", okBtnTarget);
                    objPopup.SendMessage("PUOkButtonMethodSetter", okBtnMethod);
                    break;

                case (int)responseStatus.HavingCountOver:
                    label = (String.Format("{0}通信エラーです。再度設定をお願いします。\n",
                        "[5c4a54]"));
                    objPopup.SendMessage("PUOkButton", okBtnTarget);
                    objPopup.SendMessage("PUOkButtonMethodSetter", okBtnMethod);
                    break;
            }

            // A status outside the four cases leaves the label null and sets no Yes/No or OK
            // buttons, but the popup is still shown with its close button.
            objPopup.SendMessage("CloseButtonCreate");
            objPopup.SendMessage("PULabel", label);
            objPopup.SendMessage("SetSize", "Small");
            objPopup.SendMessage("Active", true);
        }
        #endregion

        #region ストーリーを再生する場合の遷移処理
        private void gotoNextStory() {
            // Resumes the story through the controller that Awake found for this scene; in any
            // other scene nothing starts.
            switch (Application.loadedLevel) {
                case 50:
                    objStoryResultController.GetComponent<StoryResultController>().OnClickControlButton();
                    break;

                case 44:
                    StartCoroutine(objMypageController.GetComponent<DalsanixMypageController>().StartButton());
                    break;

                default:
                    Debug.Log("This is not expected scene. Story can't start.");
                    break;
            }
        }
        #endregion

        private void OnClickClose() {
            // Closes the parent window and the popup together.
            transform.parent.SendMessage("Close");
            objPopup.SendMessage("Close");
        }


        #region ストーリースタート処理
        public void OnClickControlButton() {
            // The stored previous scene is cleared before the story start request is sent.
            PlayerPrefs.DeleteKey("prev_scene");
            ExecuteStoryStartApi();
        }

        private void ExecuteStoryStartApi() {
            storyStartDataAccess = gameObject.GetComponent<StoryStartDataAccess>();
            storyStartDataAccess.CallApi = "dalsanix_story_start_api";
            // No send data is set here; the reply comes back through StoryStartApiResult on this
            // component.
            storyStartDataAccess.FillupStoryTicketController = gameObject.GetComponent<FillupStoryTicketController>();
            storyStartDataAccess.ApiBegin(false);
        }

        public void StoryStartApiResult()
        {
            // Pet registration takes priority and loads scene 40 whatever storyStatus holds.
            if(AppData.IsPetRegist)
            {
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(40);
			}
			else
			{
				switch (storyStatus) {
					case (int)StoryResultController.startStoryStatusNumber.NORMAL:	// 0:有料登録OK&&既読
						AppData.StoryPlayMode = Config.StoryPlayMode.Original;
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel(17);
						break;
					case (int)StoryResultController.startStoryStatusNumber.MISSIONCLEAR:	// 2:有料ミッション受託Mode
						// Mission mode loads scene 20 when storyMissionType is 0 and scene 21 for
						// any other value.
						int tmpLoadLevel = storyMissionType == 0 ? 20 : 21;
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel(tmpLoadLevel);
						break;
					case (int)StoryResultController.startStoryStatusNumber.FREE:	// 3:無料と交換登録&&未読||無料プレゼント
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel(15);
						break;
					case (int)StoryResultController.startStoryStatusNumber.ASK:	// 1:ラブパス補充要求
						// A refill request and any unknown status go to the popup manager fetched
						// in Awake, with no scene change.
						storyResultPopupManager.displayFillupTicketPopup();
						break;
					default:
						storyResultPopupManager.displayErrorPopup();
						break;
				}
			}
        }
        #endregion
    }
}
