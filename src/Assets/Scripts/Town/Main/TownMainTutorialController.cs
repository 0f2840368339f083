/*
 * Runs the town-side beginner interior tutorial. It shows the first-visit and first-level-up
 * character conversations, a first-time popup that grants 1000 coins, a promotion popup, and a
 * swinging finger icon that points at the next button to press. The current step is kept in
 * PlayerPrefs under tutorial_mission_step and is acted on only when mission_type is 2.
 * TutorialTownMainFingerUpCheck places the finger for the stored step on arrival; after that,
 * Update moves it each time the step changes. selfUserId and the promotion flag are static, so all
 * instances share them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// チュートリアルに特化したコントローラークラスです。
/// </summary>
namespace Town.Main
{
	public class TownMainTutorialController : MonoBehaviour
	{
		// プロモーションポップアップのフラグ追加
		private static bool PromotionPopupFlg = false;
		/// <summary>
		/// Write-only; setting it true releases DisplayPromotionPopup from its wait loop.
		/// </summary>
		public bool PromotionFlg {
			set { PromotionPopupFlg = value; }
		}
		// 自分のuser_id
		private static string selfUserId = string.Empty;
		public string SelfUserId {
			get {return selfUserId;}
			set{selfUserId = value;}
		}
		// 店に行くための矢印
		private GameObject FingerIconObject = null;
		// 店に行くための矢印
		private RepeatObjectHandler FingerROHandler;
		/// <summary>
		/// The last tutorial_mission_step value that Update acted on, so that each step change is
		/// handled only once.
		/// </summary>
		private int SaveTutorial = 0;
		private bool FingerCheckFlg = true;
		/// <summary>
		/// Sent together with TutorialStatus to the tutorial status API when the first-time comment
		/// finishes.
		/// </summary>
		public string TutorialStatusId = "02";
		public int TutorialStatus = 1;
		GameObject PopUpWindowClone = null;
		

		void Start () {
			// When the map menu bar is disabled, the door button's collider is turned off so it
			// cannot be tapped.
			if (!UserData.IsBtnMapMenuBarEnable) {
				GameObject.Find("DoorBtn").GetComponent<Collider>().enabled = false;
			}
		}
		
		/// <summary>
		/// 毎フレーム、初心者ミッションのステップの変化を確認している。
		/// </summary>
		void Update () {
			// TutorialTownMainFingerUpCheck sets enabled to false when the tutorial does not
			// apply.
			if (!enabled) { return; }
			
			if (!FingerCheckFlg) { return; }
			
			// mission_typeが初心者ミッションプリファレンスが無かった時の為に未作品があると全部通るので、
			// mission_typeにpreferenceが入ってきた時にのみ(2)チェックするようにした。
			bool contenueCheck = (PlayerPrefs.GetInt("mission_type") == 2 && SaveTutorial != PlayerPrefs.GetInt("tutorial_mission_step"));
			// In scene index 37 the finger is not moved while TownMainController is in Wall mode.
			if (Application.loadedLevel == 37) {
				TownMainController townMainController = gameObject.GetComponent<TownMainController>();
				if ((townMainController != null) && (townMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Wall)) {
						// 起動して最初のタウンがこっち
						contenueCheck = false;
					}
			}
			if (!contenueCheck) { return; }

			// Each case only repositions a finger that already exists; if FingerIconObject has not
			// been created yet, the step change is still recorded but nothing is drawn. Step 6 has
			// no case here.
			switch(PlayerPrefs.GetInt("tutorial_mission_step")){
				case 1:
					if(FingerIconObject != null){
						MakeMenuFinger();
					}
					break;
				case 2:
					if(FingerIconObject != null){
						MakeMenuShopFinger();
					}
					break;
				case 3:
					if(FingerIconObject != null){
						MakeShopMissionTag();
					}
					break;
				case 4:
					if(FingerIconObject != null){
						MakeShopSelect();
					}
					break;
				case 5:
					if(FingerIconObject != null){
						MakeShopTryButton();
					}
					break;
				case 7:
					if(FingerIconObject != null){
						MakeInterioMissionIcon();
					}
					break;
				case 8:
					if(FingerIconObject != null){
						MakeChallengeButtonIcon();
					}
					break;
			}
			// The step is read again instead of reused because MakeChallengeButtonIcon may have
			// just advanced it to 9, and that must not count as a new change on the next frame.
			SaveTutorial = PlayerPrefs.GetInt("tutorial_mission_step");
		}
		
		/// <summary>
		/// 家具１個もってない状態でタウンに来た時に発生するミッションのための
		/// チュートリアルフロー処理。
		/// </summary>
		public void TutorialTownMainFirstTimeCheck() {
			// Shows the conversation only when the flag is set, and starts the finger sequence at
			// step 1.
			if (UserData.IsFirstMissionInterior) {
				DisplayTutorialTownMainFirstTimeComment();
				PlayerPrefs.SetInt("tutorial_mission_step", 1);
			}
		}
		
		/// <summary>
		/// Shows the level-up conversation only while IsFirstHouseLevelUp is set and town_level_id
		/// is 2; the conversation's finish handler clears the flag.
		/// </summary>
		public void TutorialTownMainLevelUpCheck() {
			if (UserData.IsFirstHouseLevelUp) {
				if (PlayerPrefs.GetInt("town_level_id") == 2) {
					DisplayTutorialTownMainTownLevelUpComment();
				}
			}
		}
		
		/// <summary>
		/// In scene 37 this coroutine first waits frame by frame until TownMainController leaves
		/// Wall mode, so that component must be on this object in that scene.
		/// </summary>
		public IEnumerator TutorialTownMainFingerUpCheck() {
			if (Application.loadedLevel == 37) {
				TownMainController townMainController = gameObject.GetComponent<TownMainController>();
				while (townMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Wall) { // 起動して最初のタウンがこっち
					yield return null;
				}
			}
			/// チュートリアルのミッションコントロール
			if (UserData.IsFirstInteriorSet && PlayerPrefs.GetInt("mission_type") == 2) {
				switch(PlayerPrefs.GetInt("tutorial_mission_step")){
					case 1:
						MakeMenuFinger();
						FingerCheckFlg = true;
						break;
					case 2:
					case 3:
					case 4:
					case 5:
					// タウンに帰ってきた場合飛ぶ可能性があるので、強制的に初期化しておく
					PlayerPrefs.SetInt("tutorial_mission_step", 1);
					MakeMenuFinger();
					FingerCheckFlg = true;
					break;
					case 6:
						MakeTryInteriorSet();
						FingerCheckFlg = true;
						break;
					case 7:
						MakeInterioMissionIcon();
						break;
					case 8:
						MakeInterioMissionIcon();
						// Step 8 moves on to 9 after the finger points at the mission list, and
						// this switch has no case for 9.
						PlayerPrefs.SetInt("tutorial_mission_step", 9);
						break;
				}
				// Aligns Update's baseline with the step just handled, so Update does not redo it
				// on the next frame.
				SaveTutorial = PlayerPrefs.GetInt("tutorial_mission_step");
			} else {
				enabled = false;
			}
		}
		
		/// <summary>
		/// プロモーションダイアログの表示制御
		/// </summary>
		public IEnumerator DisplayPromotionPopup(IList promotionData) {
			// フラグがOKが押された時にtrueになる
			while(!PromotionPopupFlg) {
				yield return 0;
			}
			
			GameObject clonePopUp = null;
			clonePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			clonePopUp.layer = 0;
			clonePopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			clonePopUp.transform.localPosition = new Vector3(0, 0, -90);
			clonePopUp.transform.localScale = new Vector3(1f, 1f, 1f);
			// サイズを指定
			clonePopUp.SendMessage("SetSize", "XLarge");
			// プロモーションを閉じられるようにしておく
			clonePopUp.SendMessage("CloseButtonCreate");
			// 画像の情報を渡す
			clonePopUp.SendMessage("PUDragImageList", promotionData);
			yield return null;
		}
		
		/// <summary>
		/// 初めてインテリアミッション枠が発生した場合のコメント表示
		/// </summary>
		void DisplayTutorialTownMainFirstTimeComment() {
			GameObject conversationPanel = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			conversationPanel.name = "CharaConversationPanel";
			conversationPanel.layer = 0;
			conversationPanel.transform.parent = GameObject.Find("Anchor").transform;
			conversationPanel.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			conversationPanel.transform.localScale = new Vector3(1f,1f,1f);
			IDictionary param = TutorialCommentData.GetTutorialInteriorMissionComment();
			// The panel receives this object and a method name; the string must keep matching
			// FinishTownMainFirstTimeComment, which nothing here calls directly.
			conversationPanel.GetComponent<CharaConversationController>().SetParam(param, selfUserId, gameObject, "FinishTownMainFirstTimeComment");
		}
		
		/// <summary>
		/// タウン通知を完了した場合はAPI通知を行うと共に、コイン獲得のポップアップを表示する
		/// </summary>
		void FinishTownMainFirstTimeComment() {
			// Reports the public TutorialStatusId and TutorialStatus values before the reward
			// popup is shown.
			TutorialDataAccess tutorialDataAccess = GameObject.Find("TutorialUtility").transform.GetComponent<TutorialDataAccess>();
			tutorialDataAccess.TutorialStatusUpdateApi(TutorialStatusId, TutorialStatus);
			
			// Kept in PopUpWindowClone so that OnOkFirstTime, set as the OK handler below, can
			// destroy it.
			PopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			PopUpWindowClone.name = "PopUpWindowDNGUI";
			PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			PopUpWindowClone.transform.localPosition = new Vector3(0,0,-330);
			PopUpWindowClone.transform.localScale = new Vector3(1f,1f,1f);
			PopUpWindowClone.layer = 0;

			PopUpWindowClone.SendMessage("SetSize", "Medium");
			PopUpWindowClone.SendMessage("PUOkButton", gameObject);
			PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "OnOkFirstTime");
			PopUpWindowClone.SendMessage("PUGameObject", "TownMain/PopUpFirstTime");

			GameObject CoinInfo = GameObject.Find("CoinInfo");
			
			// The bracketed hex codes are NGUI colour markup; with 1000 the label reads 1000GET!!,
			// which matches the coins OnOkFirstTime adds.
			CoinInfo.transform.GetComponent<UILabel>().text = string.Format("[f7398e]{0}GET!![f7398e]", 1000);
			
			GameObject Comment = GameObject.Find("Comment");
			// The format argument is an empty string, so the label shows the fixed message with
			// nothing inserted.
			Comment.transform.GetComponent<UILabel>().text = string.Format("[5c4a54]さっそくショップで{0}\nインテリアを購入しよう[5c4a54]", "");
			
			PopUpWindowClone.SendMessage("Active", true);

		}
		
		void OnOkFirstTime() {
			// 所持コインの増加と表示
			int appliPoint = PlayerPrefs.GetInt("appli_point");
			// Coins are granted only when OK is pressed; for example, 250 stored coins become 1250
			// before the status display is refreshed.
			PlayerPrefs.SetInt("appli_point", appliPoint + 1000);
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
			Destroy(PopUpWindowClone);
		}
		
		/// <summary>
		/// ハウスのレベルをはじめて上げた時の、コメント表示
		/// </summary>
		void DisplayTutorialTownMainTownLevelUpComment() {
			GameObject conversationPanel = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			conversationPanel.name = "CharaConversationPanel";
			conversationPanel.layer = 0;
			conversationPanel.transform.parent = GameObject.Find("Anchor").transform;
			conversationPanel.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			conversationPanel.transform.localScale = new Vector3(1f,1f,1f);
			IDictionary param = TutorialCommentData.GetTutorialHouseLevelUpComment();
			// Uses a named callback, as the first-time comment does; the handler clears
			// IsFirstHouseLevelUp so this comment is shown only once.
			conversationPanel.GetComponent<CharaConversationController>().SetParam(param, selfUserId, gameObject, "FinishTownLevelUpFirstTimeComment");
		}
		
		void FinishTownLevelUpFirstTimeComment() {
			UserData.IsFirstHouseLevelUp = false;
		}
		
		#region ASSIST_MESSAGE方法
		/// <summary>
		/// メニューの矢印
		/// </summary>
		private void MakeMenuFinger() {
			// Created on first use and then reused; its RepeatObjectHandler is cached with it so
			// the other Make methods can use both.
			if (FingerIconObject == null) {
				FingerIconObject = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
				FingerROHandler = FingerIconObject.GetComponent<RepeatObjectHandler>();
			}
			// Swinging is stopped while the icon moves, then Vec3PositionStart is set to the new
			// local position before swinging resumes, so the swing starts from the new spot. Every
			// Make method follows this order.
			FingerROHandler.IsSwing = false;
			FingerIconObject.layer = 0;
			FingerIconObject.transform.parent = GameObject.Find("BarButton").transform;
			FingerIconObject.transform.localPosition = new Vector3(15,-30,-50);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerIconObject.transform.localRotation = new Quaternion(0,0,0,0);
			FingerIconObject.name = "FingerIconRight";
			
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		/// <summary>
		/// メニューの矢印。ショップのに向く
		/// </summary>
		private void MakeMenuShopFinger() {
			// Assumes the finger already exists; Update calls this only when FingerIconObject is
			// not null.
			FingerROHandler.IsSwing = false;
			FingerIconObject.layer = 0;
			FingerIconObject.transform.parent = GameObject.Find("ShopButton").transform;
			FingerIconObject.transform.localPosition = new Vector3(15,-30,-50);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerIconObject.transform.localRotation = new Quaternion(0,0,0,0);
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		/// <summary>
		/// ショップの中の矢印。ミッションタグに向く
		/// </summary>
		private void MakeShopMissionTag() {
			FingerROHandler.IsSwing = false;
			FingerIconObject.transform.parent = GameObject.Find("ShopTop").transform;
			FingerIconObject.transform.localPosition = new Vector3(-250,-60,-50);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		/// <summary>
		/// ショップの中の矢印。選択するものにむく
		/// </summary>
		private void MakeShopSelect() {
			// Keeps whatever parent the finger already has (ShopTop after step 3) and changes only
			// its local position.
			FingerROHandler.IsSwing = false;
			FingerIconObject.transform.localPosition = new Vector3(-80,-30,-50);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		
		/// <summary>
		/// ショップの中の矢印。ためしてみるボタンにむく
		/// </summary>
		private void MakeShopTryButton() {
			FingerROHandler.IsSwing = false;
			FingerIconObject.transform.parent = GameObject.Find("ShopTop").transform;
			FingerIconObject.transform.localPosition = new Vector3(-80,-110,-100);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		
		/// <summary>
		/// インテリアチュートリアル。インテリアセットエリアへ誘導
		/// </summary>
		private void MakeTryInteriorSet() {
			if (GameObject.Find("ArrowDown") != null) {
				if (FingerIconObject == null) {
					FingerIconObject = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
					FingerROHandler = FingerIconObject.GetComponent<RepeatObjectHandler>();
				}
				FingerROHandler.IsSwing = false;
				// Uses layer 9, whereas the menu and mission-list fingers use layer 0.
				FingerIconObject.layer = 9;
				FingerIconObject.transform.parent = GameObject.Find("ArrowDown").transform.parent;
				FingerIconObject.transform.localPosition = new Vector3(25,-60,-100);
				FingerIconObject.transform.localScale = new Vector3(1,1,1);
				FingerIconObject.transform.localRotation = new Quaternion(0,0,0,0);
				FingerIconObject.name = "FingerIconRight";
				FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
				FingerROHandler.IsSwing = true;
			} else {
				// Without an ArrowDown object the tutorial falls back to step 1 and points at the
				// menu again.
				PlayerPrefs.SetInt("tutorial_mission_step", 1);
				MakeMenuFinger();
			}
		}
		
		/// <summary>
		/// インテリアチュートリアル。ミッション枠への誘導
		/// </summary>
		private void MakeInterioMissionIcon() {
			// Can create the finger itself because TutorialTownMainFingerUpCheck reaches steps 7
			// and 8 directly.
			if (FingerIconObject == null) {
				FingerIconObject = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
				FingerROHandler = FingerIconObject.GetComponent<RepeatObjectHandler>();
			}
			FingerROHandler.IsSwing = false;
			FingerIconObject.layer = 0;
			FingerIconObject.transform.parent = GameObject.Find("MissionListButton").transform;
			FingerIconObject.transform.localPosition = new Vector3(0,-40,-100);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerIconObject.name = "FingerIconRight";
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
		}
		
		/// <summary>
		/// インテリアチュートリアル。ミッション開始ボタンへの誘導
		/// </summary>
		private void MakeChallengeButtonIcon() {
			FingerROHandler.IsSwing = false;
			FingerIconObject.transform.parent = GameObject.Find("LeftButton").transform;
			FingerIconObject.transform.localPosition = new Vector3(0,-30,-100);
			FingerIconObject.transform.localScale = new Vector3(1,1,1);
			FingerROHandler.Vec3PositionStart= FingerIconObject.transform.localPosition;
			FingerROHandler.IsSwing = true;
			// Advances to step 9 at once; Update's switch has no case for 9, so the finger stays
			// on LeftButton.
			PlayerPrefs.SetInt("tutorial_mission_step", 9);
		}
		#endregion
	}
}
