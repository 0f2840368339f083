/*
 * Shows the popups that follow a story play, all through one shared popup window created in Awake
 * and driven only by SendMessage calls. displayPopup checks AppData flags in a fixed priority
 * order and shows at most one popup. Each chained popup clears its own trigger, or consumes one
 * bonus entry, and points its OK button back at displayPopup. Pressing OK therefore moves to the
 * next pending popup until none is left and the window is closed. Other public entry points
 * (error, ticket fill-up, buy ticket) show standalone popups whose buttons lead to scene loads,
 * the shop or the menu instead of the chain.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Dalsanix.Story.Common;

namespace Dalsanix.Story{

public class StoryResultPopupManager : UnityEngine.MonoBehaviour {
	/// <summary>
	/// The single popup window reused by every display method. Each method first sends Close to
	/// clear the previous content, then adds its labels, buttons or child object.
	/// </summary>
	private GameObject					objPopup;
	private int storyGameScore;
	private bool isDalsanixSecretStoryOpenPopupView;//期間限定シークレットストーリーの開放ポップアップが表示しているかフラグ
	private string bonusItemName;
	private string bonusItemImgPath;
	/// <summary>
	/// Bonus panel objects built by displayBonus. Each call overwrites these fields with the panel
	/// for the next bonus entry.
	/// </summary>
	private GameObject objBonusItem;
	private Transform transformBonusItem;
	private UILabel	labelItemName;
	private UISprite  spriteBonusItem;
	private GameObject objBonusItemImg;
	private Vector3 vectorObjBonusItemImgLocalPos;
	private UILabel	labelTitle;
	private StoryResultController controller;

  /// <summary>
  /// Must be assigned before the mail registration popup's Yes button is pressed, because
  /// OnClickMailRegistApi calls into it.
  /// </summary>
  public StoryResultController StoryResultController {
    set {
			controller = value;
    }
  }

  /// <summary>
  /// Read only by the Sweet avatar popup. A value of zero or below leaves out the love-up line.
  /// </summary>
  public int StoryGameScore {
    set {
			storyGameScore = value;
    }
  }
	
	private void Awake ()
	{
		objPopup						= (GameObject) GameObject.Instantiate( Resources.Load("Prefab/DalsanixPopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
		objPopup.layer					= 0;
		// Requires an object named Anchor in the scene to parent the window under.
		objPopup.transform.parent		= GameObject.Find( "Anchor" ).gameObject.transform;
		objPopup.transform.localPosition= new Vector3( 0.0f, 0.0f, -150.0f );
		objPopup.transform.localScale	= Vector3.one;

		// The secret-story popup clears none of the AppData conditions that trigger it. This
		// per-instance flag is therefore what lets it appear only once for this manager.
		isDalsanixSecretStoryOpenPopupView = false;
	}

	/// <summary>
	/// Only the first matching branch runs, so the order of the checks is the display priority. For
	/// example, with TypeInteriorUp 2 and a non-null BonusList, the interior popup shows first; its
	/// OK button calls back here, and the next pass reaches the bonus branch. When no condition
	/// holds, the window is closed and the chain ends.
	/// </summary>
	public void displayPopup() {
		// 初回スコア上昇時のポップアップを優先的に表示
		if(AppData.IsFirstStoryGameScoreUp) {
      displayFirstStoryGameScoreUpPopup();
		}else
    if (AppData.TypeInteriorUp > 0) {
		    displayInteriorUp();
    }else 
    if(AppData.isPesterMission){
    	displayPesterMission();
    }else
    if(AppData.isAvatarMissionSweetClear){
    	displayAvatarMissionSweetClearPopup();
    }else
    if(!string.IsNullOrEmpty(AppData.DalsanixStoryAlbumTitle) || !string.IsNullOrEmpty(AppData.DalsanixIllustTitle)){
    	displayGetStoryAlbumPopup();
    }else
    if(AppData.isDalsanixMateCountMaxUp){
    	displayMateCountMaxUpPopup();
    }else
    if(AppData.isFirstTownMissionClear){
    	displayFirstInteriorMissionClearPopup();
    }else
    if(AppData.isRegistMailAddressTutorial && PlayerPrefs.GetString("mail_address").Length == 0){
    	displayRegistMailPopup();
    }else
    if (AppData.BonusList != null) {
            displayBonus();
    }
		else
		if(AppData.isDalsanixSecretOpen && !isDalsanixSecretStoryOpenPopupView && !AppData.DalsanixSecretPopup){
			displaySecretStoryOpenPopup();
		}else{
			objPopup.SendMessage("Close");
		}
	}

	public void displayPesterMission() {
		// The flag is cleared before showing, so the OK callback to displayPopup does not pick
		// this popup again.
		AppData.isPesterMission = false;
		objPopup.SendMessage("Close");
		objPopup.SendMessage("PUGameObject", "Story/PesterMission");
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	public void displayAvatarMissionSweetClearPopup() {
		AppData.isAvatarMissionSweetClear = false;
		objPopup.SendMessage("Close");
		// The bracketed hex codes are passed as format arguments and colour the NGUI label text
		// that follows them.
		objPopup.SendMessage("PULabel", string.Format("{0}Sweetアバターでのクリアおめでとう！", "[f7398e]"));

		// ラブ度増加あり
		if(storyGameScore > 0) {
			objPopup.SendMessage("PULabel", string.Format("\n\n{0}Sweetアバターでクリアしたから\nラブ度が大きく上がったよ！", "[5c4a54]"));
		}
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	public void displayGetStoryAlbumPopup() {
		// Both titles are copied to locals and cleared in AppData first, so the album branch in
		// displayPopup no longer matches after OK.
		string nameDalsanixCharacter = PlayerPrefs.GetString("dalsanix_story_scenario_name");
		string storyAlbumTitle = AppData.DalsanixStoryAlbumTitle;
		string illustTitle = AppData.DalsanixIllustTitle;
		AppData.DalsanixStoryAlbumTitle = null;
		AppData.DalsanixIllustTitle = null;
		objPopup.SendMessage("Close");
		//枕詞
		objPopup.SendMessage("PULabel", string.Format("{0}{1}特典\n\n\n\n", "[f7398e]", nameDalsanixCharacter));

		//ストーリー有り、イラスト有り
		if(!string.IsNullOrEmpty(storyAlbumTitle) && !string.IsNullOrEmpty(illustTitle)){
			objPopup.SendMessage("PULabel", string.Format("{0}限定ストーリー\n{1}『{2}』{3}と\nイラストがアルバムに保存されたよ！！", 
				"[5c4a54]", 
				"[f7398e]", 
				storyAlbumTitle, 
				"[5c4a54]"));
		}else
		//ストーリー有り
		if(!string.IsNullOrEmpty(storyAlbumTitle) && string.IsNullOrEmpty(illustTitle)){
			objPopup.SendMessage("PULabel", string.Format("{0}限定ストーリー\n{1}『{2}』{3}が\nアルバムに保存されたよ！！", 
				"[5c4a54]", 
				"[f7398e]", 
				storyAlbumTitle, 
				"[5c4a54]"));
		}else
		//イラスト有り
		if(string.IsNullOrEmpty(storyAlbumTitle) && !string.IsNullOrEmpty(illustTitle)){
			objPopup.SendMessage("PULabel", string.Format("{0}限定イラスト{1}『{2}』{3}が\nアルバムに保存されたよ！！", 
				"[5c4a54]", 
				"[f7398e]", 
				illustTitle, 
				"[5c4a54]"));
		}
		// If both titles are empty, only the header label is shown. displayPopup only routes here
		// when at least one title is set.
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	public void displayMateCountMaxUpPopup() {
		string endName = string.Empty;
		// Maps the clear-end type to a display name. For example, 13 gives HappyEND and 15 gives
		// 隠れHappyEND; any value not listed leaves the name empty.
		switch(AppData.TypeClearEnd){
			case 3:endName = "SweetEND";break;
			case 4:endName = "HoneyEND";break;
			case 5:endName = "隠れSweetEND";break;
			case 6:endName = "隠れHoneyEND";break;
			case 8:endName = "HappyEND";break;
			case 9:endName = "隠れHappyEND";break;
			case 12:
			case 13:endName = "HappyEND";break;
			case 14:
			case 15:endName = "隠れHappyEND";break;
		}
		AppData.isDalsanixMateCountMaxUp = false;
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );

		// For types 8 and 9 the heading leaves out the character name. Every other type includes
		// the name looked up from m_dalsanix_chara_id.
		if(AppData.TypeClearEnd == 8 || AppData.TypeClearEnd == 9){
			objPopup.SendMessage("PULabel", string.Format("{0}{1}クリアおめでとう☆\n\n\n\n", "[f7398e]", endName));
		}else{
			objPopup.SendMessage("PULabel", string.Format("{0}{1}の{2}クリアおめでとう☆\n\n\n\n", "[f7398e]", StoryCommonConfig.GetCharacterName(PlayerPrefs.GetInt("m_dalsanix_chara_id")), endName));
		}

		// イベント仲間枠上昇表示
		objPopup.SendMessage("PULabel", string.Format("{0}イベント仲間枠が増えたよ！", "[5c4a54]"));

		// イベント仲間枠表示
		objPopup.SendMessage("PULabel", string.Format("{0}人⇒{1}{2}人", 
			UserData.DalsanixMateCountMax  - 1,
			"[f7398e]", UserData.DalsanixMateCountMax));
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	//期間限定シークレットストーリーの開放ポップアップ
	public void displaySecretStoryOpenPopup() {
		string nameDalsanixChara = StoryCommonConfig.GetCharacterName(PlayerPrefs.GetInt("m_dalsanix_chara_id")); // 期間限定キャラ名
		// Set before showing, so the callback to displayPopup skips the secret branch on the next
		// pass.
		isDalsanixSecretStoryOpenPopupView = true;
		objPopup.SendMessage("Close");
		objPopup.SendMessage("CloseButtonDelete");
		// キャラ名
		objPopup.SendMessage("PULabel", string.Format("{0}{1}両ENDクリアおめでとう☆\n\n\n\n", "[f7398e]", nameDalsanixChara));
		objPopup.SendMessage("PULabel", string.Format("{0}両ENDクリアでシークレットストーリーが\n読めるようになったよ！", "[5c4a54]"));
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	public void displayFirstInteriorMissionClearPopup() {
		AppData.isFirstTownMissionClear = false;
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("PUGameObject", "Story/FirstInteriorMissionClear");
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	public void displayRegistMailPopup() {
		AppData.isRegistMailAddressTutorial = false;
		objPopup.SendMessage("Close");
		objPopup.SendMessage("PULabel", string.Format("{0}メールアドレスを登録すると\n彼から{1}甘いメール{2}が届くよ♪\n\n【アドレスの登録方法】\n①下の「はい」ボタンを押してメールを送信\n②返ってきたメールのアドレスに\nアクセスして登録完了♪\n※登録完了したらホームからアプリを再起動してね♪\n\nメールアドレスを登録しますか？", 
			"[5c4a54]", "[f7398e]", "[5c4a54]"));
		// Widens the first label found under the window so the long instructions wrap at 580. This
		// is skipped if no label is found.
		UILabel label = objPopup.GetComponentInChildren<UILabel>();
		if (label) {
			label.lineWidth = 580;
		}

		// Yes triggers the registration API through the controller and ends the chain; No
		// continues the chain through displayPopup.
		objPopup.SendMessage("PUYesButtonMethodSetter", "OnClickMailRegistApi");
		objPopup.SendMessage("PUNoButtonMethodSetter", "displayPopup");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("PUYNButton", gameObject);
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
	}

	/// <summary>
	/// A standalone error popup whose only button calls OnClickTopButton. It does not continue the
	/// chain.
	/// </summary>
	public void displayErrorPopup() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");
		objPopup.SendMessage("PUYButton", gameObject);
		objPopup.SendMessage("PUYesButtonMethodSetter", "OnClickTopButton");
		objPopup.SendMessage("Active", true);
	}

	/// <summary>
	/// Unlike the chained popups, this one keeps a close button and routes it to OnCloseButton on
	/// this object. It then shows the ticket fill-up prefab as content.
	/// </summary>
	public void displayFillupTicketPopup() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonCreate" );
		objPopup.SendMessage( "PUCloseButtonMethodSetter", "OnCloseButton" );
		objPopup.SendMessage( "PUCloseButtonObjectSetter", gameObject );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("PUGameObject", "Dalsanix/Story/FillupStoryTicket");
		objPopup.SendMessage("Active", true);
	}

    private void displayInteriorUp() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		// TypeInteriorUp is used as an index into charaNameList. It is reset to 0 after showing,
		// so the > 0 check in displayPopup fails on the next pass.
		objPopup.SendMessage("PULabel", string.Format("{0}の部屋にインテリアが\n増えたよ", Collection.Common.CollectionConfig.charaNameList[AppData.TypeInteriorUp]));
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("Active", true);
		AppData.TypeInteriorUp = 0;
    }

    private void displayEndClearPopup() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("PULabel", AppData.EndClearMessage);
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("Active", true);
		AppData.TypeClearEnd = 0;
	}
	
    private void displayFirstStoryGameScoreUpPopup() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage( "CloseButtonDelete" );
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("PULabel", string.Format("{0}おめでとう！\nカレとの親密度が上がったよ\n{1}この調子で良い選択肢を選んで\nカレとのHappyEndを迎えよう！",
			"[f7398e]", "[5c4a54]"));
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("Active", true);
		// Cleared after the window is activated. Because OK only fires on user input, displayPopup
		// already sees false by then.
		AppData.IsFirstStoryGameScoreUp = false;
	}
	//ラブパス不足ポップアップ
	public void displayBuyTicketPopup() {
		objPopup.SendMessage("Close");
		objPopup.SendMessage("PULabel", string.Format("{0}ラブパスが不足しています。\nショップでラブパスを購入しますか？", "[5c4a54]"));
		// Yes goes to OpenShopTop and No goes to OnCloseButton, both on this object. Neither
		// returns to the chain.
		objPopup.SendMessage("PUYesButtonMethodSetter", "OpenShopTop");
		objPopup.SendMessage("PUNoButtonMethodSetter", "OnCloseButton");
		objPopup.SendMessage("PUYNButton", gameObject);
		objPopup.SendMessage("SetSize", "Small");
		objPopup.SendMessage("Active", true);
	}
	private void OpenShopTop(){
		objPopup.SendMessage("Close");
		// The shop is opened through the status bar object only when that object exists; otherwise
		// the popup just closes.
		if(GameObject.Find("StatusBarAndMenuBar(Clone)")){
			GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnShopBtn");
		}
	}
	private void OnCloseButton(){
		objPopup.SendMessage("Close");
		// Returns to the main screen through the status bar only when the bar exists, the loaded
		// scene index is 19, and its menu is not already open.
		if(GameObject.Find("StatusBarAndMenuBar(Clone)") && Application.loadedLevel == 19 && !GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<StatusBarAndMenuBarController>().isMenuOpen){
			GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnMainButton");
		}
	}

	/// <summary>
	/// Takes and removes the first entry of BonusList, which is expected to hold at least one
	/// IDictionary with name and path keys. One panel is shown per call. After OK the chain calls
	/// back here until the list is used up.
	/// </summary>
	private void displayBonus() {
		objPopup.SendMessage("Close");
		IDictionary resultData = (IDictionary)AppData.BonusList[0];
		AppData.BonusList.RemoveAt(0);

		// データ取得
		bonusItemName = Convert.ToString(resultData["name"]);
		bonusItemImgPath = Convert.ToString(resultData["path"]);

		//ポップアップ作成作成
		objBonusItem = 
			(GameObject) UnityEngine.GameObject.Instantiate( 
				Resources.Load("Dalsanix/Story/GetItemPanel"), 
				Vector3.zero, 
				Quaternion.identity );
		// The GetItemPanel prefab must contain children named TitleLabel, ItemNameLabel and
		// ItemImage.
		transformBonusItem = objBonusItem.transform;
		labelTitle = transformBonusItem.FindChild("TitleLabel").GetComponent<UILabel>();
		labelItemName = transformBonusItem.FindChild("ItemNameLabel").GetComponent<UILabel>();
		objBonusItemImg = transformBonusItem.FindChild("ItemImage").gameObject;
		spriteBonusItem = objBonusItemImg.GetComponent<UISprite>();
		//画像のローカル座標
		vectorObjBonusItemImgLocalPos = objBonusItemImg.transform.localPosition;

		//文字装飾
		string itemName = bonusItemName;
		labelItemName.text = string.Format("[fc3d8e]『{0}』", itemName);
		string charaScenarioName = PlayerPrefs.GetString("dalsanix_story_scenario_name");
		labelTitle.text = string.Format("{0}", charaScenarioName);

		//Bonus画像表示
		StartCoroutine( NGUIImageSetter.ImgSetUrl(bonusItemImgPath, objBonusItemImg, vectorObjBonusItemImgLocalPos, 
			vectorObjBonusItemImgLocalPos, new Vector3(160, 160, 1)));


		objPopup.SendMessage( "CloseButtonDelete" );
		// The panel built above is handed to the window as its content object.
		objPopup.SendMessage("PUGameObject", objBonusItem);
		
			
		objPopup.SendMessage("PUOkButton", gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter", "displayPopup");
		objPopup.SendMessage("SetSize", "Large");
		objPopup.SendMessage("Active", true);
		
		
		// 表示すべきものがなくなればnull
		if (AppData.BonusList.Count == 0) {
			AppData.BonusList = null;
		}
	}

	private void OnClickMailRegistApi()
	{
		// Uses the controller set through StoryResultController, then closes the window without
		// calling displayPopup, which ends the chain.
		controller.ExecuteMailRegistApi ();
		objPopup.SendMessage("Close");
	}

	public void OnClickTopButton() {
		// Fades out and loads scene index 1.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
	}
	private void OnClickLoadStockBox()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
	}
}
}
