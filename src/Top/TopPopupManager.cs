/*
 * Shows one shared popup window for three top-screen cases: an update prompt, a failed user-info
 * load, and a stopped account. Awake creates the popup prefab once under the Anchor object, hidden
 * at zero scale. Each Display method sends Close and then sets up the label, buttons and size
 * through SendMessage, naming callback methods of this object as strings. The button callbacks
 * either hand control back to the controller, reload a scene, or wipe local save data. The
 * controller must be assigned through the TopController setter before the update popup's No or
 * close button is pressed.
 */
using UnityEngine;
using System.IO;
using CommonDefine;

using static Config;
namespace Top{
public class TopPopupManager : MonoBehaviour {

	/// <summary>
	/// Assigned only through the TopController setter; OnClickClose calls it with no null check.
	/// </summary>
	private TopController controller;
	public GameObject objPopup;
	
	public TopController TopController {
		set {
			controller = value;
		}
	}

	void Awake()
	{
		// Created once per manager; the zero scale set below keeps it invisible until a Display
		// method sends Active.
		objPopup = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity);
		objPopup.layer = 0;
		// Needs a scene object named Anchor, because GameObject.Find returns null otherwise and
		// this line throws.
		objPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		objPopup.transform.localPosition		= new Vector3 (0, 0, -90);
		objPopup.transform.localScale			= Vector3.zero;
	}
	
	/// <summary>
	/// 新しいバージョンを促すポップアップ表示
	/// </summary>
	public void DisplayNewVersionPopup()
	{
		objPopup.SendMessage("Close");
		
		string confirm = string.Empty;
		
		confirm = "GooglePlayに移動しますか？";
		objPopup.SendMessage("PULabel","新しいバージョンがあります\n\n"+confirm);
			objPopup.SendMessage("PUYNButton"	,base.gameObject);
			// These strings must match the private method names below, so renaming
			// OnClickLoadStore or OnClickClose without updating them leaves the buttons without a
			// handler.
			objPopup.SendMessage("PUYesButtonMethodSetter"	,"OnClickLoadStore");
			objPopup.SendMessage("PUNoButtonMethodSetter"	,"OnClickClose");
			objPopup.SendMessage("PUCloseButtonMethodSetter","OnClickClose");		
		
		objPopup.SendMessage("PUCloseButtonObjectSetter"	,gameObject);
		objPopup.SendMessage("SetSize","Medium",SendMessageOptions.RequireReceiver);
		objPopup.SendMessage("Active",true,SendMessageOptions.RequireReceiver);
	}

	public void DisplayFailedGetUserInfoPopup()
	{
		objPopup.SendMessage("Close");
		objPopup.SendMessage("PULabel","ユーザー情報の取得に失敗しました");
		objPopup.SendMessage("PUOkButtonMethodSetter","GotoTopCaution");
		objPopup.SendMessage("PUOkButton",base.gameObject);
		objPopup.SendMessage("CloseButtonDelete");
		objPopup.SendMessage("SetSize","Small");
		objPopup.SendMessage("Active",true);
	}

	public void DisplayStopAccountInfoPopup()
	{
		// Runs before the popup is shown, so the in-memory tutorial flags are already reset even
		// if OK is never pressed.
		TutorialUserDataReset();
		objPopup.SendMessage("Close");
		objPopup.SendMessage("PULabel","資金決済法に基づき、最終アクセスから\n１年が経過した為、当アカウントを\n停止させていただきました。\nご了承の程、お願い申し上げます。");
		objPopup.SendMessage("PUOkButton",base.gameObject);
		objPopup.SendMessage("PUOkButtonMethodSetter","OnDataAllClear");
		objPopup.SendMessage("CloseButtonDelete");
		objPopup.SendMessage("SetSize","Small");
		objPopup.SendMessage("Active",true);

	}

	private void OnClickLoadStore() {
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
	}

	private void OnClickClose() {
		objPopup.SendMessage("Close",false);
		// Returns control to the controller so the top flow continues after the user declines the
		// update.
		controller.TopApiResult();
	}

	private void GotoTopCaution() {
		// Reloads the scene at build index 0.
		Application.LoadLevel( 0 );
	}


	/// <summary>
	/// Removes three save folders under the persistent data path recursively, clears every
	/// PlayerPrefs key, then loads scene 1. Each folder is checked first because deleting a missing
	/// directory throws.
	/// </summary>
	private void OnDataAllClear() {
		objPopup.SendMessage("Close",false);
		string temp_save_path = SwitchPersistentDataPath.GetPersistentDataPath();
		DirectoryInfo dir_avatar = new DirectoryInfo( temp_save_path +"/Avatar");
		if( dir_avatar.Exists ) {
			dir_avatar.Delete( true );
		}
		DirectoryInfo dir_main_story = new DirectoryInfo( temp_save_path +"/MainStory");
		if( dir_main_story.Exists ) {
			dir_main_story.Delete( true );
		}
		DirectoryInfo dir_interior = new DirectoryInfo( temp_save_path +"/Interior");
		if( dir_interior.Exists ) {
			dir_interior.Delete( true );
		}
		PlayerPrefs.DeleteAll();
			Application.LoadLevel( 1 );
		// Still runs after the LoadLevel call, because that call does not end this method.
		Destroy (base.gameObject);
	}
	
	/// <summary>
	/// Sets the tutorial-progress and button-enable flags on UserData to false; it is called only
	/// from DisplayStopAccountInfoPopup.
	/// </summary>
	private void TutorialUserDataReset() {
		//チュートリアル用チケット利用制限
		UserData.IsFirstTicketShort = false;
		//入居申請用
		UserData.IsFirstMissionInterior = false;
		UserData.IsFirstInteriorSet = false;
		//配置後依頼選択用
		UserData.IsFirstRouteSelect = false;
		UserData.IsFirstGameScoreCheck = false;
		//ハウスレベルアップ申請チュートリアル用
		UserData.IsFirstHouseLevelUp = false;
		//畑ミッション用
		UserData.IsFirstFarm = false;
		UserData.IsFirstFarmItem = false;
		UserData.IsFirstMateAssist = false;
		//アバターゲットミッション用
		UserData.IsFirstMissionAvatar = false;
		//アバターゲットミッション残り回数チュートリアル用
		UserData.IsFirstMissionAvatarReceive = false;
		//クローゼットチュートリアル用
		UserData.IsFirstCloset = false;
		//RoomChara設置用チュートリアル
		UserData.IsFirstCharaRoom = false;
		//アルバム用チュートリアル
		UserData.IsFirstAlbum = false;
		//工房用チュートリアル
		UserData.IsFirstAtelier = false;
		//Btn利用制限
		UserData.IsBtnReceiveBoxEnable = false;
		UserData.IsBtnLivingEnable = false;
		UserData.IsBtnClosetEnable = false;
		UserData.IsBtnGachaEnable = false;
		UserData.IsBtnMateApplyEnable = false;
		UserData.IsBtnFarmEnable = false;
		UserData.IsBtnCharaRoomEnable = false;
		UserData.IsBtnShopInteriorEnable = false;
		UserData.IsShopAllEnable = false;
		UserData.IsBtnMapMenuBarEnable = false;
		UserData.IsBtnItemMenuBarEnable = false;
		UserData.IsBtnShopMenuBarEnable = false;
		UserData.IsBtnMateMenuBarEnable = false;
		UserData.IsBtnAlbumEnable = false;
	}
}
}
