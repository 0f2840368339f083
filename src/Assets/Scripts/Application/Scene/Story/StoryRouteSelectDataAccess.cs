/*
 * Processes the route select API response. It copies ticket, point, coin, rank and character
 * values into PlayerPrefs, wipes the previous story's mission, choice and progress keys, and
 * deletes the temporary playback file. It then applies tutorial flags, sends an analytics event,
 * and finally tells the character list controller. The controller must be assigned before a
 * response arrives. Its IsFirstRouteDecision is set before RouteSelectApiResult is called, so that
 * method can read the new value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Security;

using Dalsanix.Story.Common;

namespace Dalsanix.Story{
public class StoryRouteSelectDataAccess : BaseDataAccess
{
	private StoryCharaListController controller;

	public StoryCharaListController StoryCharaListController
	{
		set
		{
			controller = value;
		}
	}
	
	/// <summary>
	/// A null response returns before anything is written, and the controller is not notified.
	/// </summary>
	protected override void ApiFinish( IDictionary receiveData )
	{
		if (receiveData == null) {
			return;
		}
		// 最新データ更新
		PlayerPrefs.SetInt ("ticket_count", Convert.ToInt32 (receiveData ["ticket_count"]));
		PlayerPrefs.SetInt ("charge_ticket_count", Convert.ToInt32 (receiveData ["charge_ticket_count"]));
		PlayerPrefs.SetInt ("appli_point", Convert.ToInt32 (receiveData ["appli_point"]));
		PlayerPrefs.SetInt ("exchange_coin", Convert.ToInt32 (receiveData ["exchange_coin"]));
		PlayerPrefs.SetInt ("m_rank_id", Convert.ToInt32 (receiveData ["m_rank_id"]));
		PlayerPrefs.SetString ("rank_name", Convert.ToString (receiveData ["rank_name"]));
		// The server's m_chara_id is stored under m_dalsanix_chara_id, which the result popups
		// read to get the character name.
		PlayerPrefs.SetInt ("m_dalsanix_chara_id", Convert.ToInt32 (receiveData ["m_chara_id"]));
		// ミッションか
		PlayerPrefs.SetInt ("prev_scene", Application.loadedLevel);
		PlayerPrefs.DeleteKey("is_dalsanix_mission");
		PlayerPrefs.DeleteKey("dalsanix_mission_type");
		// ルートクリアかチェック
		PlayerPrefs.DeleteKey("is_dalsanix_route_clear");


		PlayerPrefs.DeleteKey("is_must_play_dalsanix_story_mission_animation");
		
		//ストーリー派生
		//前prefの選択肢データ削除
		PlayerPrefs.DeleteKey("dalsanix_choice_id");
		PlayerPrefs.DeleteKey("dalsanix_choice_point");
		PlayerPrefs.DeleteKey("dalsanix_choice_story_game_score");
		//前prefのその他データ削除
		PlayerPrefs.DeleteKey("m_dalsanix_story_id");
		PlayerPrefs.DeleteKey("dalsanix_story_play_status");
		PlayerPrefs.DeleteKey ("save_dalsanix_scenario_id");

		//一時再生データの削除
		string persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();

		string fileSavePath =
			string.Format
			("{0}/{1}/", persistentDataPath, "MainStory");
		string tmpFesFileName = "tmp_f.dat";
		string tmpFileUri = fileSavePath + tmpFesFileName;
		// If deleting the temp file throws, the error is logged and scene index 1 is requested,
		// but the rest of this method still runs.
		if( File.Exists( tmpFileUri ) ){
			try {
				File.Delete( tmpFileUri );
				Debug.Log("delete file : " + tmpFileUri);
			} catch (Exception e) {
				Debug.Log(e.Message);
				Application.LoadLevel(1);
			}
		}

		// チュートリアルデータが更新された場合
		controller.IsFirstRouteDecision = Convert.ToBoolean(receiveData["is_first_route_decision"]);

		// はじめて項目を触った場合
		if (controller.IsFirstRouteDecision && receiveData["update_tutorial_status"] != null) {
			SetTutorialStatus (receiveData ["update_tutorial_status"] as IDictionary);
		}

		//	5rocks=>route_select
		Set5rocksEventRouteSelect(Convert.ToInt32 (receiveData ["m_chara_id"]));
		controller.RouteSelectApiResult();

	}

	/// <summary>
	/// Each flag can only be switched on here. A missing key or a false value leaves the UserData
	/// value as it was.
	/// </summary>
	private void SetTutorialStatus(IDictionary updateStatus) {
		//キャラ選択画面チュートリアル完了フラグ
		if (updateStatus.Contains("is_first_route_select_flag") && Convert.ToBoolean(updateStatus["is_first_route_select_flag"])) {
			UserData.IsFirstRouteSelect = true;
		}

		//ガラポン画面チュートリアル完了フラグ
		if (updateStatus.Contains("is_btn_gacha_enable_flag") && Convert.ToBoolean(updateStatus["is_btn_gacha_enable_flag"])) {
			UserData.IsBtnGachaEnable = true;
		}

		//彼のお部屋チュートリアル完了フラグ
		if (updateStatus.Contains("is_btn_chara_room_enable_flag") && Convert.ToBoolean(updateStatus["is_btn_chara_room_enable_flag"])) {
			UserData.IsBtnCharaRoomEnable = true;
		}
	}
	
	private void Set5rocksEventRouteSelect(int m_chara_id) {
		string choiceData = string.Empty;
		string charaName = string.Empty;
		
		choiceData = "[イベントID]:" + UserData.DalsanixId + " [キャラ選択]";
		
		// Ids 1 to 6 map to fixed names. Any other id leaves the name empty, but the event is
		// still sent.
		switch(m_chara_id)
		{
			case 1: charaName = "清田創一";break;	
			case 2: charaName = "栗巻文太";break;	
			case 3: charaName = "菊原千尋";break;	
			case 4: charaName = "桜庭裕介";break;	
			case 5: charaName = "朝比奈大輔";break;	
			case 6: charaName = "宝来和人";break;	
			default:break;
		}
		
		//FiveRocks
		FiveRocksUtility.SetTrackEventDalsanixRouteSelect(choiceData, charaName, false);		
	}
}
}
