/*
 * Handles the server response for a story route selection and records its results on the client.
 * Currency, rank, route and character values are saved to PlayerPrefs, and mission, choice, story
 * and request keys from any earlier story flow are deleted. A temporary MainStory save file is
 * removed, tutorial flags may be turned on, and the bonus list and first-decision flag are handed
 * to the controller. The controller callback runs last, after all of this state is in place.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Story.Common;

namespace Story
{
	public class StoryRouteSelectDataAccess : BaseDataAccess
	{
		private StoryCharaListController controller;
		public StoryRouteSelectDataAccess() 
		{	
		}
		
		/// <summary>
		/// There is only a setter. It must be assigned before a response arrives, because ApiFinish
		/// uses the controller directly after the bonus step.
		/// </summary>
		public StoryCharaListController StoryCharaListController
		{
			set
			{
				controller = value;
			}
			
		}
		
		protected override void ApiFinish(IDictionary receiveData)
		{
			// A null response returns before any state changes, so the controller callback never
			// runs.
			if (receiveData == null) {
				return;
			}
			//チケット、通貨系
			PlayerPrefs.SetInt("ticket_count", Convert.ToInt32( receiveData["ticket_count"] ));
			// Convert.ToInt32 turns a null value into 0, so a null field is stored as 0 rather
			// than throwing.
			PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32( receiveData["charge_ticket_count"] ));
			PlayerPrefs.SetInt("appli_point", Convert.ToInt32( receiveData["appli_point"] ));
			PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32( receiveData["exchange_coin"] ));
			PlayerPrefs.SetInt("reg_step", Convert.ToInt32( receiveData["reg_step"] ));
			PlayerPrefs.SetInt("m_rank_id", Convert.ToInt32( receiveData["m_rank_id"] ));
			PlayerPrefs.SetString("rank_name", Convert.ToString( receiveData["rank_name"] ));
			
			PlayerPrefs.SetInt("m_route_id", Convert.ToInt32( receiveData["m_route_id"] ));

			PlayerPrefs.SetInt("m_chara_id", Convert.ToInt32( receiveData["m_chara_id"] ));
			// The character id is kept both in PlayerPrefs and in AppData.CharaIDTemp.
			AppData.CharaIDTemp = Convert.ToInt32( receiveData["m_chara_id"] );

			//一覧画面から来たか、演出から来た判定用		
			PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
			
			
			// Clearing these keys means the next story flow starts without leftover mission or
			// choice state.
			PlayerPrefs.DeleteKey("is_mission");
			PlayerPrefs.DeleteKey("mission_type");
			PlayerPrefs.DeleteKey("is_route_clear");
			PlayerPrefs.DeleteKey("is_must_play_story_mission_animation");
			PlayerPrefs.DeleteKey("choice_id");
			PlayerPrefs.DeleteKey("choice_point");
			PlayerPrefs.DeleteKey("choice_story_game_score");
			
			PlayerPrefs.DeleteKey("m_story_id");
			PlayerPrefs.DeleteKey("story_play_status");
			PlayerPrefs.DeleteKey("save_scenario_id");
			
			//リクエスト演出再生用
			PlayerPrefs.DeleteKey("reqeust_mission_chara_id");
			PlayerPrefs.DeleteKey("is_request_mission");
			PlayerPrefs.DeleteKey("reqeust_mission_comment_end");
			PlayerPrefs.DeleteKey("reqeust_mission_id");
			
			
			//キャラ一覧ボーナス
			if( (controller != null) && !(StoryCommonConfig.isEmpty( receiveData, "bonus_list" )) ){
				//キャラ一覧ボーナスの取得
				controller.charaSelectBonusData = (IDictionary)receiveData["bonus_list"];	
			}
			
			string persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
			// This builds the path "<persistent path>/MainStory/tmp.dat".
			string fileName = string.Format("{0}/{1}/", persistentDataPath, "MainStory") + "tmp.dat";
			if( System.IO.File.Exists(fileName) ){
				try{
					System.IO.File.Delete(fileName);
					Debug.Log("delete file : " + fileName);
				}catch(Exception e){
					Debug.Log(e.Message);
					// If the delete fails, scene index 1 is loaded while the rest of this method
					// still runs.
					Application.LoadLevel(1);
				}
			}

			// Unlike the bonus step, this line has no null check on the controller.
			controller.IsFirstRouteDecision = Convert.ToBoolean(receiveData["is_first_route_decision"]);
			// Tutorial flags are applied only on the first route decision and only when the field
			// is present.
			if(controller.IsFirstRouteDecision && receiveData["update_tutorial_status"] != null)
			{
				SetTutorialStatus(receiveData["update_tutorial_status"] as IDictionary);
			}

			//エピソードAPI完了
			controller.RouteSelectApiResult();

			
		}

		private void SetTutorialStatus(IDictionary updateStatus)
		{
			// Each flag can only be switched on here. A false or absent entry leaves the current
			// UserData value unchanged.
			if(updateStatus.Contains("is_first_route_select_flag") && Convert.ToBoolean(updateStatus["is_first_route_select_flag"]))
				UserData.IsFirstRouteSelect = true;
			if(updateStatus.Contains("is_btn_gacha_enable_flag") && Convert.ToBoolean(updateStatus["is_btn_gacha_enable_flag"]))
				UserData.IsBtnGachaEnable = true;
			if(updateStatus.Contains("is_btn_chara_room_enable_flag") && Convert.ToBoolean(updateStatus["is_btn_chara_room_enable_flag"]))
				UserData.IsBtnCharaRoomEnable = true;
		}

		
	}
	
}
