/*
 * Builds two popup windows from one prefab in Awake, places them under the scene's "Anchor"
 * object, and drives them entirely through SendMessage. objPopup shows the avatar-mission tutorial
 * and the fatal error notice. objPopupPayment shows the payment, notice, ending-choice and
 * buy-type dialogs. Most Show methods follow the same order: Close, reset the label, set the
 * content, wire button callbacks by method-name string on this GameObject, set the size, then
 * activate. The callbacks below are found by those strings, so renaming one means changing every
 * string that names it. StoryMissionController must be set before OnMissionClear,
 * paymentThisAvatar or SetBuyConfirmBoth runs.
 */
using UnityEngine;
using System.Collections;

using SmoothMoves;

using Dalsanix.Story.Common;
using Dalsanix.Story.Mission;

namespace Dalsanix.Story
{
	public class StoryMissionPopupManager : MonoBehaviour
	{
		/// <summary>
		/// Tutorial and title-error popup, placed at local z -100 under Anchor.
		/// </summary>
		private GameObject objPopup;
		/// <summary>
		/// Second instance of the same prefab at z -80, shared by every payment, notice, ending and
		/// buy-type dialog, so these never overwrite objPopup's content.
		/// </summary>
		private GameObject objPopupPayment;

		private StoryMissionController controller;
		/// <summary>
		/// Read by displayPopup and cleared by displayFirstAvatarMissionTutorialPopup, so each time
		/// it is set to true the tutorial is shown once.
		/// </summary>
		private bool isFirstAvatarMissionTutorial = false;

		public StoryMissionController StoryMissionController {
			set {
				controller = value;
			}
		}

		public bool IsFirstAvatarMissionTutorial {
			set {
				isFirstAvatarMissionTutorial = value;
			}
		}

		/// <summary>
		/// Every other method uses these two objects, so Awake must have run first.
		/// GameObject.Find("Anchor") must find an object, or the parent assignment throws.
		/// </summary>
		private void Awake()
		{
			objPopup = (GameObject)Instantiate(Resources.Load("Prefab/DalsanixPopUpWindowDNGUI"),
				Vector3.zero, Quaternion.identity);
			objPopup.layer = 0;
			objPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			objPopup.transform.localPosition = new Vector3 (0f, 0f, -100f);
			objPopup.transform.localScale = Vector3.one;
			
			objPopupPayment = (GameObject)Instantiate(Resources.Load("Prefab/DalsanixPopUpWindowDNGUI"),
				Vector3.zero, Quaternion.identity);
			objPopupPayment.layer = 0;
			objPopupPayment.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			objPopupPayment.transform.localPosition = new Vector3 (0f, 0f, -80f);
			objPopupPayment.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// Also serves as the OK and close callback of the tutorial popup. Because the tutorial has
		/// already cleared the flag, that second call takes the else branch and just closes the
		/// popup.
		/// </summary>
		public void displayPopup()
		{
			if (isFirstAvatarMissionTutorial) {
				displayFirstAvatarMissionTutorialPopup ();
			} else {
				objPopup.SendMessage("Close");
			}
		}

		public void displayFirstAvatarMissionTutorialPopup()
		{
			Debug.Log ("displayMateCountMaxUpPopup");
			
			objPopup.SendMessage("Close");
			objPopup.SendMessage("PULabelTextReset");
			// The two format arguments are NGUI colour tags, which colour the first line and the
			// remaining text differently.
			objPopup.SendMessage("PULabel", 
              string.Format("{0}アバターミッションが発生したよ！\n\n{1}Sweetルートのアバターを着ると\n彼とより甘い時間を過ごせるよ！\n\nSweetルートはお得がいっぱい！\n\n初回は特別にアバターをプレゼントするね",
			             "[f7398e]", "[5c4a54]"));
			// OK and close both point to displayPopup on this object.
			objPopup.SendMessage("PUOkButton", this.gameObject);
			objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
			objPopup.SendMessage("PUCloseButtonObjectSetter", this.gameObject);
			objPopup.SendMessage("PUCloseButtonMethodSetter", "displayPopup");
			objPopup.SendMessage("SetSize", "Large");
			objPopup.SendMessage("Active", true);
			
			// Cleared after the wiring so that the displayPopup callback sees false and closes the
			// window instead of showing the tutorial again.
			isFirstAvatarMissionTutorial = false;
		}

		/// <summary>
		/// CloseButtonDelete leaves OK as the only way out, and OK calls OnClickGoToTopScene.
		/// </summary>
		public void displayErrorForTitle()
		{
			objPopup.SendMessage("Close");
			objPopup.SendMessage("SetSize", "Large");
			objPopup.SendMessage("PULabelTextReset");
			objPopup.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");
			objPopup.SendMessage("PUOkButton", this.gameObject);
			objPopup.SendMessage("PUOkButtonMethodSetter", "OnClickGoToTopScene");
			objPopup.SendMessage ("CloseButtonDelete");
			objPopup.SendMessage("Active", true);
		}

		/// <summary>
		/// Same OK-only pattern on the payment popup; OK calls OnClickGoToStockBoxScene.
		/// </summary>
		public void ShowNoticeWindow_ReceiveStockBox(string message)
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message);
			objPopupPayment.SendMessage("PUOkButtonMethodSetter", "OnClickGoToStockBoxScene");
			objPopupPayment.SendMessage ("PUOkButton", this.gameObject);
			objPopupPayment.SendMessage ("CloseButtonDelete");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		public void ShowConfirmPaymentPopup()
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");

			// OnMissionClear and paymentThisAvatar disable the UIButtonMessage components under
			// this popup, so the close button's component is switched back on before this dialog
			// reuses the popup.
			UIButtonMessage button = objPopupPayment.transform.FindChild("CloseButton").GetComponent<UIButtonMessage>();
			button.enabled = true;

			// A new ShortCoin instance is created on each call and passed to the popup as content
			// via PUGameObject; Yes leads to OnConfirmPayment.
			GameObject shortCoin = (GameObject)Instantiate(Resources.Load("Story/ShortCoin"),
				Vector3.zero, Quaternion.identity);
			objPopupPayment.SendMessage("PUGameObject", shortCoin);

			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "OnConfirmPayment");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage ("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		public void ShowConfirmEarnAppliPoint()
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			
			UIButtonMessage button = objPopupPayment.transform.FindChild("CloseButton").GetComponent<UIButtonMessage>();
			button.enabled = true;
			
			// Same flow as ShowConfirmPaymentPopup but with the ShortAppliPoint content; Yes leads
			// to OnClickGoToTownFarm.
			GameObject shortAppliPoint = (GameObject)Instantiate(Resources.Load("Story/ShortAppliPoint"),
				                                             Vector3.zero, Quaternion.identity);
			objPopupPayment.SendMessage("PUGameObject", shortAppliPoint);
			
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "OnClickGoToTownFarm");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage ("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		/// <summary>
		/// Text-only variant whose Yes also triggers paymentThisAvatar.
		/// </summary>
		public void ShowConfirmAvatarPaymentPopup(string message) {
			ShowConfirmWindow(message, "paymentThisAvatar");
		}

		/// <summary>
		/// paymentType 0 loads the coin panel, and any other value loads the applipoint panel. For
		/// example, paymentType 2 with pt "300" and avatarName "X" loads
		/// DalsanixPurchaseByApplipoint and shows "300で" and "『X』".
		/// </summary>
		public void ShowConfirmAvatarPaymentByCoinOrApplipointPopup(int paymentType, string pt, string avatarName) {
			string prefabPath = (paymentType == 0) ? "Dalsanix/Story/DalsanixPurchaseByCoin" : "Dalsanix/Story/DalsanixPurchaseByApplipoint";
			GameObject objectWindow = (GameObject)Instantiate(Resources.Load(prefabPath), Vector3.zero, Quaternion.identity);

			Transform tWindow = objectWindow.transform;

			GameObject objectLabel = tWindow.FindChild("LabelParam").gameObject;
			// The prefab must contain children named LabelParam and AvatarName that have UILabel
			// components.
			objectLabel.GetComponent<UILabel>().text = string.Format("{0}で", pt);

			GameObject objectNameLabel = tWindow.FindChild("AvatarName").gameObject;
			objectNameLabel.GetComponent<UILabel>().text = string.Format("『{0}』", avatarName);

			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			
			objPopupPayment.SendMessage("PUGameObject", objectWindow);
			
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "paymentThisAvatar");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		/// <summary>
		/// OK only closes this popup through OnClickClose. Neither CloseButtonCreate nor
		/// CloseButtonDelete is sent here.
		/// </summary>
		public void ShowNoticeWindow(string message) {
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message);
			objPopupPayment.SendMessage("PUOkButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUOkButton", this.gameObject);
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		/// <summary>
		/// yesMethodName must name a method on this GameObject, because PUYNButton targets
		/// this.gameObject; No always calls OnClickClose.
		/// </summary>
		public void ShowConfirmWindow(string message, string yesMethodName) {
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message);
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", yesMethodName);
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		/// <summary>
		/// Yes callback of ShowConfirmPaymentPopup; the popup is closed whether or not the shop
		/// opens.
		/// </summary>
		private void OnConfirmPayment()
		{
			objPopupPayment.SendMessage("Close");

			// MessageBoxがだぶって見えるのでバトル中だったらショップを表示させないようにする
			if (GameObject.Find("StatusBarAndMenuBar(Clone)")) {
				// ShopCategoryData is created and given its category values before ShopTop is
				// built, and both are renamed to drop Unity's "(Clone)" suffix.
				GameObject shopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
				shopCategoryData.name = "ShopCategoryData";
				ShopCategoryData scd = shopCategoryData.GetComponent<ShopCategoryData>();
				scd.SetDataShopCategory(4, 1); 
				
				GameObject shopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
				shopTop.name = "ShopTop";
				shopTop.layer = 0;
				shopTop.transform.parent = GameObject.Find("Anchor").transform;
				// z -200 puts the shop further along negative z than both popups (-100 and -80)
				// under the same Anchor.
				shopTop.transform.localPosition = new Vector3(0, 0, -200);
				shopTop.transform.localScale = new Vector3(1, 1, 1);
			}
		}

		/// <summary>
		/// Maps the branch type to an ending name and its hidden counterpart. A branch type not
		/// listed in the switch leaves both names empty, so the labels show a blank name.
		/// </summary>
		public void  ShowNormalEndPopup(StoryMissionConfig.StoryBranchType branchType, int _charaID)
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			
			GameObject normalEndSelectPanel = (GameObject)Instantiate(Resources.Load("Dalsanix/StoryMission/NormalEndSelectPanel"), 
				Vector3.zero, Quaternion.identity);
			
			UILabel labelTitle = normalEndSelectPanel.transform.FindChild("LabelTitle").GetComponent<UILabel>();
			UILabel labelMessage = normalEndSelectPanel.transform.FindChild("LabelMessage").GetComponent<UILabel>();
			
			string endName = string.Empty;
			string secretEndName = string.Empty;
			switch (branchType) {
			case StoryMissionConfig.StoryBranchType.SweetEnd:
				endName = "Sweet End";
				secretEndName = "隠れSweet End";
				break;
			case StoryMissionConfig.StoryBranchType.HoneyEnd:
				endName = "Honey End";
				secretEndName = "隠れHoney End";
				break;
			case StoryMissionConfig.StoryBranchType.NormalHappy:
				endName = "Happy End";
				secretEndName = "隠れHappy End";
				break;
			case StoryMissionConfig.StoryBranchType.NomalGenericAEnd:
			case StoryMissionConfig.StoryBranchType.NomalGenericBEnd:
				// Generic A/B branches use the character's name only when _charaID is positive.
				// For example, NomalGenericAEnd with _charaID 0 gives "Happy End" and "隠れHappy
				// End".
				if(_charaID>0)
				{
					endName = string.Format("{0} Happy End", StoryCommonConfig.GetCharacterName(_charaID));
					secretEndName = string.Format("{0} 隠れHappy End", StoryCommonConfig.GetCharacterName(_charaID));
				}
				else
				{
					endName = "Happy End";
					secretEndName = "隠れHappy End";
				}
				break;
			}
			
			labelTitle.text = string.Format("[424e4c]このまま[f7398e]{0}[424e4c]に進みます", endName);
			labelMessage.text = string.Format("[f7398e]{0}[424e4c]の特典はもらえませんが\nよろしいですか？", secretEndName);
			
			objPopupPayment.SendMessage("PUGameObject", normalEndSelectPanel);
			
			// Yes goes to OnMissionClear, the same callback used by ShowSecretEndPopup.
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "OnMissionClear");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}


		/// <summary>
		/// Passes 0, so generic branches fall back to the plain names.
		/// </summary>
		public void  ShowNormalEndPopup(StoryMissionConfig.StoryBranchType branchType)
		{
		  ShowNormalEndPopup(branchType,0);
		}

		public void  ShowSecretEndPopup(int exchangeCoin, StoryMissionConfig.StoryBranchType branchType, bool isEndClear, int _charaID)
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			
			GameObject secretEndSelectPanel = (GameObject)Instantiate(Resources.Load("Dalsanix/StoryMission/SecretEndSelectPanel"), 
				Vector3.zero, Quaternion.identity);
			
			// When the ending is already cleared, the cost label and applipoint sprite are hidden.
			// Otherwise the cost is shown, so exchangeCoin 50 gives "50消費して".
			if (isEndClear) {
				secretEndSelectPanel.transform.FindChild("LabelExchangeCoin").gameObject.SetActive(false);
				secretEndSelectPanel.transform.FindChild("SpriteApplipoint").gameObject.SetActive(false);
			} else {
				UILabel labelExchangeCoin = secretEndSelectPanel.transform.FindChild("LabelExchangeCoin").GetComponent<UILabel>();
				labelExchangeCoin.text = string.Format("{0}消費して", exchangeCoin);
			}

			UILabel labelSelectBranch = secretEndSelectPanel.transform.FindChild("LabelSelectBranch").GetComponent<UILabel>();
			string endName = string.Empty;
			switch (branchType) {
			case StoryMissionConfig.StoryBranchType.SecretSweetEnd:
				endName = "隠れSweet End";
				break;
			case StoryMissionConfig.StoryBranchType.SecretHoneyEnd:
				endName = "隠れHoney End";
				break;
			case StoryMissionConfig.StoryBranchType.SecretHappy:
				endName = "隠れHappy End";
				break;
			case StoryMissionConfig.StoryBranchType.HappyGenericAEnd:
			case StoryMissionConfig.StoryBranchType.HappyGenericBEnd:
				// Same character-name rule as ShowNormalEndPopup; a non-positive _charaID uses the
				// plain hidden name.
				if(_charaID > 0)
				{
					endName = string.Format("{0} 隠れHappy End",StoryCommonConfig.GetCharacterName(_charaID));
				}
				else
				{
					endName = "隠れHappy End";
				}
				break;
			}
			labelSelectBranch.text = string.Format("[f7398e]{0}[424e4c]に進みます\nよろしいですか？", endName);
			
			objPopupPayment.SendMessage("PUGameObject", secretEndSelectPanel);
			
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "OnMissionClear");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton", this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize", "Small");
			objPopupPayment.SendMessage("Active", true);
		}

		/// <summary>
		/// Passes 0, so generic branches show the plain "隠れHappy End".
		/// </summary>
		public void  ShowSecretEndPopup(int exchangeCoin, StoryMissionConfig.StoryBranchType branchType, bool isEndClear)
		{
			ShowSecretEndPopup (exchangeCoin, branchType, isEndClear, 0);
		}

		/// <summary>
		/// Disables every UIButtonMessage under the payment popup before starting the clear API, so
		/// further taps on that popup send nothing while the request is pending.
		/// </summary>
		private void OnMissionClear() {
			UIButtonMessage[] buttonList = objPopupPayment.GetComponentsInChildren<UIButtonMessage>();
			foreach (UIButtonMessage button in buttonList) {
				button.enabled = false;
			}
			controller.StoryMissionClearAPI_Begin();
		}

		/// <summary>
		/// Same button lock as OnMissionClear, then starts the avatar purchase on the controller.
		/// </summary>
		private void paymentThisAvatar() {
			UIButtonMessage[] buttonList = objPopupPayment.GetComponentsInChildren<UIButtonMessage>();
			foreach (UIButtonMessage button in buttonList) {
				button.enabled = false;
			}
			controller.AvatarShopApi_Begin();
		}

		/// <summary>
		/// OK callback of displayErrorForTitle; passes level 1 to NGUIFadeInAndOut.
		/// </summary>
		private void OnClickGoToTopScene()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
		}

		/// <summary>
		/// OK callback of ShowNoticeWindow_ReceiveStockBox.
		/// </summary>
		private void OnClickGoToStockBoxScene()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
		}

		private void OnClickGoToMateList() {
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
		}
		
		/// <summary>
		/// Yes callback of ShowConfirmEarnAppliPoint; it writes the PlayerPrefs flag before the
		/// level change is requested.
		/// </summary>
		private void OnClickGoToTownFarm() {
			PlayerPrefs.SetInt("dalsanix_farm_first_view_flag", 1);
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
		}

		/// <summary>
		/// Shared No and cancel target for all payment dialogs and the buy-type window's cancel
		/// button. It closes only objPopupPayment, never objPopup.
		/// </summary>
		public void OnClickClose()
		{
			objPopupPayment.SendMessage("Close");
		}

		/// <summary>
		/// 確認ポップアップウィンドウを表示します。
		/// </summary>
		/// <param name="_obj">
		/// ユーザが決定ボタンを押下してMessageBoxを呼んだ時に送られて来たオブジェクト引数
		/// </param>
		public IEnumerator SetBuyConfirmBoth(GameObject _obj)
		{
			// _obj must carry a GridButtonStatus whose dictionary holds exchange_pt,
			// exchange_appli_pt, avatarName, charm and avatar_path.
			System.Collections.IDictionary _dic = _obj.GetComponent<GridButtonStatus>().dictionary;
			int useCoin = System.Convert.ToInt32(_dic["exchange_pt"]);
			int usePoint = System.Convert.ToInt32(_dic["exchange_appli_pt"]);

			// Each button gets its own dictionary naming a target object and method. Coin and
			// point route to SetBuyConfirmSelectCoin and SetBuyConfirmSelectPoint on the
			// controller's GameObject, and cancel routes to OnClickClose here.
			System.Collections.IDictionary sendManagerDataCoin = new System.Collections.Generic.Dictionary<string,object>();
			System.Collections.IDictionary sendManagerDataPoint = new System.Collections.Generic.Dictionary<string,object>();
			System.Collections.IDictionary sendManagerDataCancel = new System.Collections.Generic.Dictionary<string,object>();

			
			GameObject  objectBuyTypeWindow = (GameObject)Instantiate(Resources.Load("Shop/ShopAvatarSelectBuyTypeWindow"),
				Vector3.zero, Quaternion.identity);
			objectBuyTypeWindow.name = "ShopAvatarSelectBuyTypeWindow";
			// Parented to the payment popup, so the local position and scale below are relative to
			// that popup rather than to Anchor.
			objectBuyTypeWindow.transform.parent = objPopupPayment.transform;
			
			objectBuyTypeWindow.transform.localPosition = new Vector3(0, 0, -100);
			objectBuyTypeWindow.transform.localScale = new Vector3(1, 1, 1);
			
			UILabel UILabelItemName = (UILabel)objectBuyTypeWindow.gameObject.transform.FindChild("ItemLabel").GetComponent("UILabel");
			UILabelItemName.text = string.Format("『{0}』",_dic["avatarName"]);
			UILabel UILabelDetail = (UILabel)objectBuyTypeWindow.gameObject.transform.FindChild("DetailLabel").GetComponent("UILabel");
			UILabelDetail.text = string.Format("\n魅力: {0}\nダイヤ: {1}\nペロ: {2}",System.Convert.ToInt32(_dic["charm"]),useCoin,usePoint);
			GameObject icon = objectBuyTypeWindow.gameObject.transform.FindChild("ItemImage").gameObject;
			Vector3 iconPos = new Vector3(icon.transform.localPosition.x,icon.transform.localPosition.y,icon.transform.localPosition.z);
			Vector3 iconScale = icon.transform.localScale;
			// The image load runs as a separate coroutine on this MonoBehaviour and may finish
			// after this method has ended.
			StartCoroutine(NGUIImageSetter.ImgSetUrl((string)_dic["avatar_path"],icon,iconPos,iconPos,iconScale));
			
			GameObject objectCoinButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonCoin").gameObject;
			
			Debug.Log(controller.transform.gameObject.name);
			
			sendManagerDataCoin["ManagerObject"] = controller.transform.gameObject;
			sendManagerDataCoin["MethodName"] = "SetBuyConfirmSelectCoin";
			
			// Both purchase buttons receive the full item dictionary, so the controller methods
			// they call get the same data that was read above.
			objectCoinButton.SendMessage("SetParam",_dic);
			objectCoinButton.SendMessage("SetManagerMethod",sendManagerDataCoin);
			
			GameObject objectPointButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonPoint").gameObject;
			
			sendManagerDataPoint["ManagerObject"] = controller.transform.gameObject;
			sendManagerDataPoint["MethodName"] = "SetBuyConfirmSelectPoint";
			
			objectPointButton.SendMessage("SetParam",_dic);
			objectPointButton.SendMessage("SetManagerMethod",sendManagerDataPoint);
			
			GameObject objectCancelButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonCancel").gameObject;
			
			sendManagerDataCancel["ManagerObject"] = this.gameObject;
			sendManagerDataCancel["MethodName"] = "OnClickClose";
			
			objectCancelButton.SendMessage("SetManagerMethod",sendManagerDataCancel);
			
			// The popup is shown without sending Close, label reset or button setters; the
			// window's own buttons carry every callback.
			objPopupPayment.SendMessage("CloseButtonCreate", true);
			objPopupPayment.SendMessage("PUGameObject", objectBuyTypeWindow);
			objPopupPayment.SendMessage("SetSize", "Large");
			objPopupPayment.SendMessage("Active", true);
			
			Debug.Log("SetBuyConfirmBoth END");
			
			// All the work happens before this single yield, so the coroutine ends one frame after
			// it starts.
			yield return null;
		}
	}
}
