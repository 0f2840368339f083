/*
 * Drives two popup windows created from the same prefab. objPopup, placed in front at z -150,
 * serves the tutorial, error and score-up flows, and objPopupPayment, at z -80, serves purchase,
 * notice and confirmation dialogs. Each display method first sends Close to reset the window,
 * configures it through string messages and sends Active last. Callback targets are passed as a
 * GameObject plus a method name string, so renaming the methods named in those strings means
 * changing the strings too. The controller must be set through the property before the score-up or
 * avatar purchase callbacks run.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Story {
	public class StoryMissionPopupManager : MonoBehaviour {
		
		private GameObject objPopup;
		private GameObject objPopupPayment;

		private StoryMissionController controller;

		private bool isFirstAvatarMissionTutorial;

		/// <summary>
		/// プロパティ メンバへのsetアクセスを行います。
		/// </summary>
		public StoryMissionController StoryMissionController {
			set {
				controller = value;
			}
		}
		
		/// <summary>
		/// プロパティ メンバへのsetアクセスを行います。
		/// </summary>
		public bool IsFirstAvatarMissionTutorial {
			set {
				isFirstAvatarMissionTutorial = value;
			}
		}

		/// <summary>
		/// Both windows are built here, so an object named Anchor must already exist in the scene;
		/// every display method relies on these two fields.
		/// </summary>
		void Awake()
		{
			objPopup = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			objPopup.layer = 0;
			objPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			objPopup.transform.localPosition = new Vector3(0, 0, -150);
			objPopup.transform.localScale = Vector3.one;
			
			objPopupPayment = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			objPopupPayment.layer = 0;
			objPopupPayment.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			objPopupPayment.transform.localPosition = new Vector3(0, 0, -80);
			objPopupPayment.transform.localScale = Vector3.one;
		}

		public void displayPopup(){
			
			// The tutorial popup points its OK and close callbacks back at displayPopup and clears
			// the flag, so the second call skips this branch and just closes the window.
			if (isFirstAvatarMissionTutorial) {
				displayFirstAvatarMissionTutorialPopup();

				return;
			}

			objPopup.SendMessage("Close");
		}
		
		public void displayFirstAvatarMissionTutorialPopup(){
			
			Debug.Log ("displayMateCountMaxUpPopup");
			
			objPopup.SendMessage("Close");
			objPopup.SendMessage("PULabelTextReset");
			// The two arguments fill {0} and {1} with NGUI inline color tags; the leading empty
			// string only starts the concatenation.
			objPopup.SendMessage("PULabel",string.Format("" +
			                   "{0}アバターミッションが発生したよ！\n\n" +
			                   "{1}Sweetルートのアバターを着ると\n" +
			                   "彼とより甘い時間を過ごせるよ！\n\n" +
			                   "Sweetルートはお得がいっぱい！\n\n" +
			                   "初回は特別にアバターをプレゼントするね", "[f7398e]", "[5c4a54]"));

			objPopup.SendMessage("PUOkButton", this.gameObject);
			objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
			objPopup.SendMessage("PUCloseButtonObjectSetter", this.gameObject);
			objPopup.SendMessage("PUCloseButtonMethodSetter", "displayPopup");
			objPopup.SendMessage("SetSize","Large");
			objPopup.SendMessage("Active",true);

			// Cleared here so the tutorial shows only once each time the flag is set.
			isFirstAvatarMissionTutorial = false;
		}
		
		public void displayErrorForTitle(){
			objPopup.SendMessage("Close");
			objPopup.SendMessage("SetSize","Large");
			
			objPopup.SendMessage("PULabelTextReset");
			objPopup.SendMessage("PULabel","予期せぬエラーが発生しました\nタイトルページへ移動します" );
			
			
			objPopup.SendMessage("PUOkButton", this.gameObject);
			objPopup.SendMessage("PUOkButtonMethodSetter", "OnClickGoToTopScene");
			// Removes the close button so OK, which leads to OnClickGoToTopScene, is the only way
			// out.
			objPopup.SendMessage("CloseButtonDelete");
			objPopup.SendMessage("Active",true);
		}
		/// <summary>
		/// Unlike ShowNoticeWindow, this notice creates a close button, and its OK leads to
		/// OnClickGoToStockBoxScene instead of just closing.
		/// </summary>
		public void ShowNoticeWindow_ReceiveStockBox(string message)
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message );
			objPopupPayment.SendMessage("PUOkButtonMethodSetter","OnClickGoToStockBoxScene");
			objPopupPayment.SendMessage("PUOkButton", this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Shows the Story/ShortCoin resource as content; Yes routes to OnConfirmPayment and No
		/// only closes the window.
		/// </summary>
		public void ShowConfirmPaymentPopup()
		{
			objPopupPayment.SendMessage("Close");
			
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PUGameObject", "Story/ShortCoin" );
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "OnConfirmPayment");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton",this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Same layout with Story/ShortAppliPoint as content; Yes goes to OnClickGoToTownFarm.
		/// </summary>
		public void ShowConfirmEarnAppliPoint()
		{
			objPopupPayment.SendMessage("Close");
			
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PUGameObject", "Story/ShortAppliPoint");
			objPopupPayment.SendMessage("PUYesButtonMethodSetter","OnClickGoToTownFarm" );
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton",this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		public void ShowConfirmAvatarPaymentPopup(string message)
		{
			ShowConfirmWindow(message, "paymentThisAvatar");
		}
		
		/// <summary>
		/// paymentType 0 picks the coin prefab and any other value picks the applipoint prefab. pt
		/// and avatarName are written into its LabelParam and AvatarName labels before the instance
		/// is handed to the window, and Yes calls paymentThisAvatar as
		/// ShowConfirmAvatarPaymentPopup does.
		/// </summary>
		public void ShowConfirmAvatarPaymentByCoinOrApplipointPopup(int paymentType, string pt, string avatarName)
		{
			string prefabPath = (paymentType == 0) ? "Story/PurchaseByCoin" : "Story/PurchaseByApplipoint";
			GameObject parts = (GameObject)Instantiate(Resources.Load(prefabPath), Vector3.zero, Quaternion.identity);
			Transform parts_trans = parts.transform;
			
			GameObject lafelParam = parts_trans.FindChild("LabelParam").gameObject;
			lafelParam.GetComponent<UILabel>().text = string.Format("{0}で", pt);
			
			GameObject avatarNameGo = parts_trans.FindChild("AvatarName").gameObject;
			avatarNameGo.GetComponent<UILabel>().text = string.Format("『{0}』", avatarName);
			
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PUGameObject", parts );
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", "paymentThisAvatar");
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton",this.gameObject);
			objPopupPayment.SendMessage("CloseButtonCreate");
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		public void ShowNoticeWindow( string message )
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message );
			objPopupPayment.SendMessage("PUOkButtonMethodSetter","OnClickClose");
			objPopupPayment.SendMessage("PUOkButton", this.gameObject);
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		/// <summary>
		/// Generic yes/no dialog on the payment window. yesMethodName is the callback name on this
		/// GameObject, No always goes to OnClickClose, and CloseButtonCreate is not sent.
		/// </summary>
		public void ShowConfirmWindow( string message, string yesMethodName )
		{
			objPopupPayment.SendMessage("Close");
			objPopupPayment.SendMessage("PULabelTextReset");
			objPopupPayment.SendMessage("PULabel", message );
			objPopupPayment.SendMessage("PUYesButtonMethodSetter", yesMethodName);
			objPopupPayment.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
			objPopupPayment.SendMessage("PUYNButton",this.gameObject);
			objPopupPayment.SendMessage("SetSize","Small");
			objPopupPayment.SendMessage("Active",true);
		}
		
		
		private void OnConfirmPayment()
		{
			objPopupPayment.SendMessage ("Close");
			// The status bar object is optional; without it the payment window only closes.
			if (GameObject.Find( "StatusBarAndMenuBar(Clone)" )) {
				GameObject.Find( "StatusBarAndMenuBar(Clone)" ).SendMessage( "OnShopBtn" );
			}
		}
		
		private void paymentThisAvatar()
		{
			// Requires the controller to have been set through the property.
			controller.AvatarShopApi_Begin();
		}
		
		/// <summary>
		/// The navigation handlers below differ only in the level number passed to
		/// NGUIFadeInAndOut.
		/// </summary>
		private void OnClickGoToTopScene()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
		}
		
		private void OnClickGoToStockBoxScene()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
		}
		
		private void OnClickGoToMateList()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
		}
		private void OnClickGoToTownFarm()
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
		}
		
		/// <summary>
		/// Closes only the payment window and leaves objPopup as it is.
		/// </summary>
		public void OnClickClose()
		{
			objPopupPayment.SendMessage ("Close");
		}

		/// <summary>
		/// Missing or empty fields fall back to 0 or an empty string, so a partial itemData still
		/// builds the popup. The content is a fresh GetItemPanel instance with a diamond icon
		/// placed beside the price text.
		/// </summary>
		public void DisplayScoreUpItemPopUp( IDictionary itemData ){
			int item_price = !Story.Common.StoryCommonConfig.isEmpty( itemData, "price") ? Convert.ToInt32(itemData["price"]) : 0;
			string thumbnail_url = !Story.Common.StoryCommonConfig.isEmpty( itemData, "thumbnail_url") ? Convert.ToString(itemData["thumbnail_url"]) : string.Empty;
			string branch_name = !Story.Common.StoryCommonConfig.isEmpty( itemData, "branch_name") ? Convert.ToString(itemData["branch_name"]) : string.Empty;
			string item_name = !Story.Common.StoryCommonConfig.isEmpty( itemData, "item_name") ? Convert.ToString(itemData["item_name"]) : string.Empty;

			//	ポップアップ表示
			objPopup.SendMessage ("Close");
			objPopup.SendMessage ("SetSize", "middle");
			objPopup.SendMessage ("CloseButtonDelete");
			objPopup.SendMessage ("PUYNButton", this.gameObject);
			objPopup.SendMessage ("PUYesButtonMethodSetter", "YesButtonScoreUpItemPopUp");
			// No is routed to the window itself with Close, so declining never calls back into
			// this component.
			objPopup.SendMessage ("PUNoButtonObjectSetter", objPopup );
			objPopup.SendMessage ("PUNoButtonMethodSetter", "Close");

			GameObject panel = Instantiate (Resources.Load ("Story/GetItemPanel")) as GameObject;
			GameObject pd = Instantiate( Resources.Load( "TownMain/DaiamondIcon") ) as GameObject;
			UILabel titleLabel = panel.transform.FindChild ("TitleLabel").GetComponent<UILabel> ();
			UILabel itemNameLabel = panel.transform.FindChild ("ItemNameLabel").GetComponent<UILabel> ();
			UILabel messageLabel = panel.transform.FindChild ("MessageLabel").GetComponent<UILabel> ();
			Transform itemImage = panel.transform.FindChild ("ItemImage");

			pd.transform.parent = panel.transform;
			pd.transform.localScale = Vector3.one;
			pd.transform.GetChild (0).localPosition = Vector3.zero; 

			titleLabel.text = "[f7398e]『" + item_name + "』";
			titleLabel.effectStyle = UILabel.Effect.None;
			titleLabel.transform.localScale = new Vector3 (25, 25, 1);
			titleLabel.transform.localPosition = new Vector3 (0, 168, 0);

			itemNameLabel.effectStyle = UILabel.Effect.None;

			itemNameLabel.text= "[5c4a54]を　[f7398e]" + item_price.ToString () + "[5c4a54]で購入しますか？";
		
			// Positions the icon by estimated text width: the fixed text counts 10 characters at
			// full label scale and each price digit counts half of that. With scale x 20 and price
			// 500, textPos = (10*20 + 3*20*0.5)*0.5 = 115 and diaPos = 20 + 10 = 30, so the icon
			// sits 85 left of the label's position.
			int textLength1 = "を　".Length + "で購入しますか？".Length;
			int textLength2 = item_price.ToString ().Length;
			float textPos = ((textLength1 * itemNameLabel.transform.localScale.x) + (textLength2 * itemNameLabel.transform.localScale.x * 0.5f)) * 0.5f;
			float diaPos = (itemNameLabel.transform.localScale.x) + (itemNameLabel.transform.localScale.x * 0.5f);
			pd.transform.localPosition = (itemNameLabel.transform.localPosition - new Vector3( textPos , 0, 0)) + new Vector3(diaPos , 0, 0);

			messageLabel.text = "[5c4a54]※" + branch_name + "ルート選択に必要なラブ度が貯まります。";
			messageLabel.effectStyle = UILabel.Effect.None;
			messageLabel.transform.localScale = new Vector3 (20, 20, 1);
			// The thumbnail loads in a coroutine on this component, so the image can appear after
			// the popup is already shown.
			StartCoroutine(NGUIImageSetter.ImgSetUrl(thumbnail_url, itemImage.gameObject, itemImage.localPosition, itemImage.localPosition ,new Vector3(160,160,1)));

			objPopup.SendMessage ("PUGameObject", panel );
			objPopup.SendMessage ("Active", true);

		}

		public void YesButtonScoreUpItemPopUp(){
			objPopup.SendMessage ("Close");
			// Closes the window first, then leaves the purchase request to the controller.
			controller.ScoreUpItemAPI ();
		}

		public void DisplayScoreUpResultPopUp( int beforeScore, int afterScore ){
			objPopup.SendMessage ("Close");
			objPopup.SendMessage ("CloseButtonDelete");
			objPopup.SendMessage ("PUOkButton", this.gameObject);
			objPopup.SendMessage ("PUOkButtonMethodSetter", "ScoreUpResultOKButton");
			string resultStr = "[5c4a54]" + "ラブ度が上がったよ♪\n\nラブ度" + beforeScore.ToString() + "\u3000⇒\u3000[f7398e]" + afterScore.ToString();
			objPopup.SendMessage ("PULabel", resultStr );
			objPopup.SendMessage ("SetSize","small");
			objPopup.SendMessage ("Active", true);
		}
		
		public void ScoreUpResultOKButton(){
			objPopup.SendMessage ("Close");
			// The mission status refresh runs only after the player confirms the result.
			controller.UpdateStoryMissionStatus();
		}

		public void ErrorExchangeScoreUpItemPopUp(){

			objPopup.SendMessage ("Close");
			objPopup.SendMessage ("CloseButtonDelete");
			// The diamond icon is placed to the left of the label text so the two read together as
			// the shortage message. OK targets the window itself, so no callback reaches this
			// component.
			GameObject pd = Instantiate( Resources.Load( "TownMain/DaiamondIcon") ) as GameObject;
			objPopup.SendMessage ("PUGameObject", pd );
			pd.transform.GetChild(0).localPosition = Vector3.zero;
			pd.transform.localPosition = new Vector3(-110,43,-10);
			objPopup.SendMessage ("PUOkButton", objPopup);
			objPopup.SendMessage ("PUOkButtonMethodSetter", "Close");
			string resultStr = "が不足しています";
			objPopup.SendMessage ("PULabel", resultStr );
			objPopup.SendMessage ("SetSize","small");
			objPopup.SendMessage ("Active", true);

		}
	}
}
