/*
 * Drives one shared popup window on the character select screen by sending it Unity messages.
 * Awake creates the window from a prefab under the scene's Anchor object; each display method then
 * sends Close to reset it, sets its label or content, buttons and size, and finally sends Active.
 * The button messages register method names on this object, so the popup's buttons call back into
 * the private handlers below. RootSelectYes and CloseCharaSelectBonusPopUp forward to the
 * controller, so its property must be set before those popups are answered.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GlobalDefine;
using Story.Common;

namespace Story
{
	/// <summary>
	/// キャラ選択画面のポップアップマネージャークラス
	/// </summary>
	public class StoryCharaListPopupManager : MonoBehaviour
	{
		private const string NAME_ANCHOR					= "Anchor";				// アンカーのゲームオブジェクト名
		/// <summary>
		/// Sent to the popup's PUGameObject message as a path string, whereas the bonus popup
		/// passes an instantiated GameObject.
		/// </summary>
		private const string PATH_ROOT_CAUTION				= "StoryCharaSelect/RootIDCautionPanel";	// 目的変更画面のポップアップのパス
		private const string PATH_ACTIVE_ROOT_CAUTION	= "StoryCharaSelect/RootActiveIDCautionPanel";	// キャラ変更画面のポップアップのパス

		/// <summary>
		/// Used by RootSelectYes and CloseCharaSelectBonusPopUp without a null check.
		/// </summary>
		StoryCharaListController controller;							// ストーリー月間コントローラー
		private GameObject popUpWindowClone;									// 複製したポップアップウィンドウ

		/// <summary>
		/// ストーリー月間コントローラークラスのメンバ変数のセッター
		/// </summary>
		public StoryCharaListController StoryCharaListController
		{
			set	{
				controller = value;
			}
		}

		// Awake()メソッド
		void Awake()
		{
			// Awake runs before any display method, so the window exists when they send messages;
			// if no object named Anchor exists the parent lookup throws.
			popUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);	// ポップアップウィンドウの複製
			popUpWindowClone.layer = 0;
			popUpWindowClone.transform.parent = GameObject.Find(NAME_ANCHOR).gameObject.transform;									// ポップアップウィンドウの親取得		
			// Position and scale are set after reparenting, so both are relative to Anchor.
			popUpWindowClone.transform.localPosition = new Vector3(0.0f, 0.0f, -90f);																// ポップアップウィンドウの位置を設定
			popUpWindowClone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);																	// ポップアップウィンドウのスケールを設定
		}

		// 生成したポップアップウィンドウにメッセージを送る（キャラ選択）
		public void displayCharaListPopup()
		{
			// Close comes first because every display method reuses this one window and must clear
			// what the previous popup set.
			popUpWindowClone.SendMessage("Close");																			// 初期化処理メソッドをポップアップウィンドウに送る
			popUpWindowClone.SendMessage("PULabel", "次はキャラ選択だよ♪\nあなたの気になる相手を選んでね！");	// ポップアップウィンドウにメッセージを送る
			popUpWindowClone.SendMessage("PUOkButton", gameObject);															// button_OKゲームオブジェクトにメッセージを送る
			// The popup calls the named method on the object passed to PUOkButton; here that is
			// OnClickClose, which only closes it.
			popUpWindowClone.SendMessage("PUOkButtonMethodSetter", "OnClickClose");											// ポップアップウィンドウにメッセージを送る
			popUpWindowClone.SendMessage("SetSize", "Small");																// ポップアップウィンドウに大/中/小サイズ指定
			popUpWindowClone.SendMessage("Active", true);																	// ポップアップウィンドウにメッセージを送る
		}

		// 生成したポップアップウィンドウにメッセージを送る（目的決定）
		public void displayRouteDecisionPopup(string charaName)
		{
			popUpWindowClone.SendMessage("Close");																												// 初期化処理メソッドをポップアップウィンドウに送る
			popUpWindowClone.SendMessage("PULabel", charaName + "を選択しました！\nさっそくマイページに行って\nカレとの恋を進めよう");	// ポップアップウィンドウにメッセージを送る
			popUpWindowClone.SendMessage("PUOkButton", gameObject);																								// button_OKゲームオブジェクトにメッセージを送る
			popUpWindowClone.SendMessage("PUOkButtonMethodSetter", "OnClick_LoadMypage");																	// ポップアップウィンドウにメッセージを送る
			// The close button is removed so OK, which leads to OnClick_LoadMypage, is the only
			// way out.
			popUpWindowClone.SendMessage("CloseButtonDelete");
			popUpWindowClone.SendMessage("SetSize", "Small");																									// ポップアップウィンドウに大/中/小サイズ指定
			popUpWindowClone.SendMessage("Active", true);																										// ポップアップウィンドウにメッセージを送る
		}

		// 生成したポップアップウィンドウにメッセージを送る（ルート変更確認）
		public void displayRouteResetPopup()
		{
			popUpWindowClone.SendMessage("Close");								// 初期化処理メソッドをポップアップウィンドウに送る
			// Restores the close button that other popups on this shared window delete.
			popUpWindowClone.SendMessage("CloseButtonCreate");
			popUpWindowClone.SendMessage("PUGameObject", PATH_ROOT_CAUTION);	// ポップアップウィンドウにメッセージを送る
			// Yes runs RootSelectYes, which closes and calls the route select API; No only closes.
			popUpWindowClone.SendMessage("PUYesButtonMethodSetter", "RootSelectYes");
			popUpWindowClone.SendMessage("PUNoButtonMethodSetter", "RootSelectNo");
			popUpWindowClone.SendMessage("PUYNButton", gameObject);
			popUpWindowClone.SendMessage("SetSize", "Large");					// ポップアップウィンドウに大/中/小サイズ指定
			popUpWindowClone.SendMessage("Active", true);						// ポップアップウィンドウにメッセージを送る
		}

		// 生成したポップアップウィンドウにメッセージを送る（キャラ変更確認）
		public void displayActiveRouteResetPopup()
		{
			popUpWindowClone.SendMessage("Close");										// 初期化処理メソッドをポップアップウィンドウに送る
			popUpWindowClone.SendMessage("CloseButtonCreate");
			popUpWindowClone.SendMessage("PUGameObject", PATH_ACTIVE_ROOT_CAUTION);		// ポップアップウィンドウにメッセージを送る
			popUpWindowClone.SendMessage("PUYesButtonMethodSetter", "RootSelectYes");
			popUpWindowClone.SendMessage("PUNoButtonMethodSetter", "RootSelectNo");
			popUpWindowClone.SendMessage("PUYNButton", gameObject);
			popUpWindowClone.SendMessage("SetSize", "Large");							// ポップアップウィンドウに大/中/小サイズ指定
			popUpWindowClone.SendMessage("Active", true);								// ポップアップウィンドウにメッセージを送る
		}

		// アイテムがもらえた時に表示するポップが出すポップアップを表示メソッド
		public void displayCharaSelectBonusPopUp(IDictionary displayData)
		{
			popUpWindowClone.SendMessage("Close");
			popUpWindowClone.SendMessage("CloseButtonDelete");		// 完了ポップアップのみ閉じるボタン非表示
			popUpWindowClone.SendMessage("PUOkButton", gameObject);
			popUpWindowClone.SendMessage("PUOkButtonMethodSetter", "CloseCharaSelectBonusPopUp");


			// A new item panel is created on each call and handed to the popup as its content.
			GameObject tmp = Instantiate(Resources.Load("Dalsanix/Story/GetItemPanel")) as GameObject;
			popUpWindowClone.SendMessage("PUGameObject", tmp);
			popUpWindowClone.SendMessage("SetSize", "middle");

			Transform item_img = tmp.transform.FindChild("ItemImage");
			Transform title_label = tmp.transform.FindChild("TitleLabel");
			Transform name_label = (tmp.transform.FindChild("ItemNameLabel"));
			Transform msg_label = tmp.transform.FindChild("MessageLabel");

			if(!StoryCommonConfig.isEmpty(displayData, "title")){
				UILabel comp = title_label.GetComponent<UILabel>();
				comp.effectStyle = UILabel.Effect.None;
				// The bracketed hex prefix is NGUI colour markup; the label effect is set to None
				// before the text is applied.
				comp.text = "[f7398e]" + Convert.ToString(displayData["title"]);
			}else{
				title_label.GetComponent<UILabel>().text = string.Empty;
			}

			if(!StoryCommonConfig.isEmpty(displayData, "name")){
				UILabel comp = name_label.GetComponent<UILabel>();
				comp.effectStyle = UILabel.Effect.None;
				// A name "Ribbon" shows as 『Ribbon』 in the same colour; a missing or null name
				// blanks the label.
				comp.text = "[f7398e]『" + Convert.ToString(displayData["name"]) + "』";
			}else{
				name_label.GetComponent<UILabel>().text = string.Empty;
			}

			// An image is loaded only when "path" is present and non-empty; otherwise the sprite's
			// atlas is set to null so the prefab's image is not drawn.
			if(!StoryCommonConfig.isEmpty(displayData, "path") && displayData["path"] != null){
				string load_path = displayData["path"].ToString();
				if(!string.IsNullOrEmpty(load_path)){
					// The image is loaded in a coroutine, so the popup can become active before it
					// arrives; it is placed at the sprite's own position and sized 180 by 180.
					StartCoroutine(NGUIImageSetter.ImgSetUrl(
							load_path, item_img.gameObject, item_img.localPosition, item_img.localPosition, new Vector3(180.0f, 180.0f, 1.0f)));
				}else{
					item_img.GetComponent<UISprite>().atlas = null;
				}
			}
			else{
				item_img.GetComponent<UISprite>().atlas = null;
			}
	
			UILabel msg_comp = msg_label.GetComponent<UILabel>();
			msg_comp.effectStyle = UILabel.Effect.None;
			// The message keeps the prefab's own label text and only adds a colour prefix and a
			// trailing 。.
			msg_comp.text = "[5c4a54]" + msg_comp.text + "。";

			
			popUpWindowClone.SendMessage("Active", true);
		}

		// 生成したポップアップウィンドウを非表示にする（閉じるボタン押下）
		private void OnClickClose()
		{
			popUpWindowClone.SendMessage("Close");	// 生成したポップアップウィンドウを閉じるメソッドを送信
		}

		// 生成したポップアップウィンドウを非表示にして、マイページにフェードイン/アウト
		private void OnClick_LoadMypage()
		{
			// Loads level index 4 with a fade-out; the popup is not sent Close first.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
		}
				
		// 生成したポップアップウィンドウを非表示にして、ルートセレクト処理を実行
		private void RootSelectYes()
		{
			popUpWindowClone.SendMessage("Close");	
			// Only the Yes path reaches the controller's route select API, after the dialog is
			// closed.
			controller.ExecuteRouteSelectApi();
		}
				
		// 生成したポップアップウィンドウを非表示にして、ルートセレクトをキャンセル
		private void RootSelectNo()
		{
			popUpWindowClone.SendMessage("Close");	// 生成したポップアップウィンドウを閉じるメソッドを送信
		}

		/// <summary>
		/// Registered as the bonus popup's OK callback; closes it, then calls the controller's
		/// LoadLevelToMypage.
		/// </summary>
		public void CloseCharaSelectBonusPopUp(){
			popUpWindowClone.SendMessage("Close");
			this.controller.LoadLevelToMypage();
		}
	}
}
