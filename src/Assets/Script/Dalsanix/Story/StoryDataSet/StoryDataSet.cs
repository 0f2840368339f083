/*
 * Fetches the start data for a story when the component starts, then sends the player on according
 * to the server's reply. Start builds the popup before it sends the request, because the error
 * path in ApiFinish reuses that popup. ApiFinish saves the ticket counts to PlayerPrefs and then
 * checks the story status. It may record the story file details and fade to the download scene,
 * fade to the mission or route selection scene, or show the error popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalsanix.Story
{
	/**
	 *	@brief		フェス１ストーリー開始データ
	 */
	public class StoryDataSet : BaseDataAccess
	{
		private const string _ApiName_DalsanixStoryStart		= "dalsanix_story_start_api";
		
		private const string _ResourcePath_PopUpWindowDNGUI	= "Prefab/PopUpWindowDNGUI";
		
		private GameObject _PopUpWindow;
		
		void Awake () {
		}
		
		/**
		 *	@brief		Start
		 *	@note		StartはNGUIが読まれた後に呼ばれる（らしい）
		 */
		public void Start () {
			// ポップアップ作成
			CreatePopUp();
			// API接続
			GetDataAPI();
		}

		/**
		 *	@brief		ポップアップ画面作成
		 */
		private void CreatePopUp ()
		{
			// Creates the popup only once; a later call keeps the existing window.
			if ( !_PopUpWindow )
			{
				_PopUpWindow = (GameObject)Instantiate(
					Resources.Load(_ResourcePath_PopUpWindowDNGUI),
					Vector3.zero,
					Quaternion.identity
				);
				
				_PopUpWindow.layer = 0;
				_PopUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				_PopUpWindow.transform.localPosition = new Vector3(0, 0, -250);
				// The popup is attached under the scene object named "Anchor", which must exist or
				// Find returns null and this line throws. The y scale of 0 leaves the window
				// collapsed vertically as placed.
				_PopUpWindow.transform.localScale = new Vector3(1, 0, 1);
			}
		}
		
		/**
		 *	@brief		ストーリーデータ取得
		 */
		private void GetDataAPI ()
		{
			// The request carries an empty payload; only the API name set here identifies it.
			CallApi = _ApiName_DalsanixStoryStart;
			IDictionary sendDataArr = new Dictionary<string, object>();

			SendData = sendDataArr;
			ApiBegin(true);
		}
		
		/**
		 *	@brief		API終了
		 *	@param		receiveDataArr	...	受信データ
		 */
		protected override void ApiFinish (IDictionary receiveDataArr)
		{
			// 登録したストーリーチケットを更新
			PlayerPrefs.SetInt("ticket_count", int.Parse(receiveDataArr["ticket_count"].ToString()));
			PlayerPrefs.SetInt("charge_ticket_count", int.Parse(receiveDataArr["charge_ticket_count"].ToString()));

			// Each value is read through ToString and int.Parse, so a missing or non-numeric value
			// throws here instead of reaching the default case.
			switch ( int.Parse(receiveDataArr["story_status"].ToString()) )
			{
				//	表示
				case (int)MASTER_CONST.STORY_STATUS.DEFAULT:
					// ストーリーデータファイルパス
					AppData.StoryFilePath = (string)receiveDataArr["story_file_path"];
					// StoryDownload reads AppData.StoryFilePath as the URL, and the DalsanixStory
					// play mode set below makes it save to tmp_f.dat.
					PlayerPrefs.SetInt("m_dalsanix_story_id", int.Parse(receiveDataArr["m_story_id"].ToString()));
					PlayerPrefs.SetString("dalsanix_story_scenario_name", receiveDataArr["story_scenario_name"].ToString());
	
					// ストーリーファイルＩＤ
					AppData.StoryFileID = Convert.ToInt32(receiveDataArr["story_file_name"]);
					// プレイモード設定
					AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixStory;
	
					// 選択肢タイプ設定
					PlayerPrefs.SetInt("dalsanix_story_choice_type", Convert.ToInt32(receiveDataArr["story_choice_type"]));
					
					// 画面遷移（シーン表示）	ストーリーダウンロード
					// ※特殊遷移
					NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SCENE_ID.STORY_DOWNLOAD);
					break;
	
				//	ミッションチェック
				case (int)MASTER_CONST.STORY_STATUS.MISSION:
					Debug.Log("Mission !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					// 画面遷移（シーン表示）	ミッションチェック
					// ※特殊遷移
					NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SCENE_ID.MISSION_DOWNLOAD);
					break;
					
				//	ルート選択
				case (int)MASTER_CONST.STORY_STATUS.NOT_ROUTE_SELECT:
					Debug.Log("not route select !! >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
					// 画面遷移（シーン表示）	ルート選択
					// ※特殊遷移
					NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SCENE_ID.ROUTE_SELECT);
					break;
					
				// ERR!!	上記のケース以外は全てエラー
				default:
					displayErrorForTitle ();
					break;
			}
		}

		/// <summary>
		/// Needs the popup built by CreatePopUp, otherwise the first SendMessage throws on null.
		/// The messages close and resize the window, put the error text in the label and point the
		/// OK button at OnClickGoToTopScene on this object. They then remove the close button and
		/// activate the window.
		/// </summary>
		public void displayErrorForTitle ()
		{
			_PopUpWindow.SendMessage("Close");
			_PopUpWindow.SendMessage("SetSize", "Large");
			_PopUpWindow.SendMessage("PULabelTextReset");
			_PopUpWindow.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");
			_PopUpWindow.SendMessage("PUOkButton", this.gameObject);
			_PopUpWindow.SendMessage("PUOkButtonMethodSetter", "OnClickGoToTopScene");
			_PopUpWindow.SendMessage("CloseButtonDelete");
			_PopUpWindow.SendMessage("Active", true);
			
		}
	}
}
