/*
 * Calls the two town mission endpoints through BaseDataAccess and routes the replies to a
 * StoryMissionCheckController. That controller must be assigned through the setter property before
 * a reply arrives. Each request method stores the category, sets the callback and endpoint name,
 * sends the device uid from PlayerPrefs and starts the call. The category is kept in a field so
 * the callback can branch on it. Replies update counters and per-category mission keys in
 * PlayerPrefs, then choose which popup or conversation the controller shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Story.Mission
{
	/// <summary>
	/// ストーリーミッション開始のアクセスクラス
	/// </summary>
	public class RequestMissionAccess : BaseDataAccess
	{
		/// <summary>
		/// ストーリーミッションチェックコントローラー
		/// </summary>
		private StoryMissionCheckController storyMissionCheckController;
		
		/// <summary>
		/// ストーリーミッション開始情報パシャメータ
		/// </summary>
		private IDictionary missionParam;
		
		/// <summary>
		/// ストーリーミッション完了情報パシャメータ
		/// </summary>
		private IDictionary missionClearParam;
		
		/// <summary>
		/// 選択ミッションのカテゴリタイプ
		/// </summary>
		private int selectCategoryType = (int)Story.Mission.StoryMissionCheckController.MissionType.MainMission;
		
	
		/// <summary>
		/// 指定プロパティ
		/// </summary>
		public StoryMissionCheckController StoryMissionCheckController {
			// The property is write-only. A null value makes both callbacks throw when they reach
			// the controller.
			set {
				this.storyMissionCheckController = value;
			}
		}
		
		/// <summary>
		/// ミッション開始API.
		/// ミッション開始が始まった時
		/// </summary>
		public void RequestMissionAPI (int categoryType)
		{
			// Only one category is held at a time. Starting another request before a reply arrives
			// replaces it, and the earlier reply is then handled under the newer category.
			this.selectCategoryType = categoryType;
			this.CallbackFunction = RequestMissionApiFinish;
			this.CallApi = "town_mission_api";
			IDictionary sendParam = new Dictionary<string, object> ();
			sendParam ["device_uid"] = PlayerPrefs.GetString ("device_uid");
			this.SendData = sendParam;
			this.ApiBegin (false);
		}
		
		/// <summary>
		/// ミッション完了API.
		/// </summary>
		/// <param name="townMissionId">ミッションID</param>
		public void RequestMissionClearAPI (int townMissionId, int categoryType)
		{
			this.selectCategoryType = categoryType;
			// The clear request uses the same flow as the start request, adding the mission id to
			// the sent data.
			this.CallbackFunction = RequestMissionClearApiFinish;
			this.CallApi = "town_mission_clear_api";
			IDictionary sendParam = new Dictionary<string, object> ();
			sendParam ["device_uid"] = PlayerPrefs.GetString ("device_uid");
			sendParam ["m_town_mission_id"] = (int)townMissionId;
			this.SendData = sendParam;
			this.ApiBegin (false);
		}
		
		/// <summary>
		/// APIの終了処理.
		/// それぞれのAPIの個別処理があれば、処理のオーバーライドをする
		/// </summary>
		protected override void ApiFinish (IDictionary receiveData)
		{
		}
		
		/// <summary>
		/// ミッションAPI終了時.
		/// </summary>
		/// <param name="receive_data_arr">Receive_data_arr.</param>
		void RequestMissionApiFinish (IDictionary receive_data_arr)
		{
			if (receive_data_arr != null) {
				// チケット情報取得
				PlayerPrefs.SetInt ("ticket_count", (int)System.Convert.ToDouble (receive_data_arr ["ticket_count"]));
				this.missionParam = receive_data_arr;
				
				//チュートリアルで初クエスト受付した場合はフラグを立てて255エラーにならないようにする
				if (this.missionParam.Contains ("is_first_mate_assist_flag") == true) {
					if (System.Convert.ToBoolean (this.missionParam ["is_first_mate_assist_flag"]) == true) {
						UserData.IsFirstMateAssist = true;
					}
				}
				
				// Category 0 always goes to the guidance path. Each named mission type goes there
				// only when its own request flag in PlayerPrefs equals Request. Every other case,
				// including an unknown category, goes to the character conversation.
				bool isMissionCommand = false;
				switch (this.selectCategoryType) {
				case 0:
					isMissionCommand = true;
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.MainMission:
					if (PlayerPrefs.GetInt ("is_request_mission") == (int)StoryMissionCheckController.RequestMissionFlag.Request) {
						isMissionCommand = true;
					}
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.TutorialMission:
					if (PlayerPrefs.GetInt ("is_request_mission_tutorial") == (int)StoryMissionCheckController.RequestMissionFlag.Request) {
						isMissionCommand = true;
					}
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.DailyMission:
					if (PlayerPrefs.GetInt ("is_request_mission_daily") == (int)StoryMissionCheckController.RequestMissionFlag.Request) {
						isMissionCommand = true;
					}
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.HuntMission:
					if (PlayerPrefs.GetInt ("is_request_mission_hunt") == (int)StoryMissionCheckController.RequestMissionFlag.Request) {
						isMissionCommand = true;
					}
					break;
				}
				
				if (isMissionCommand) {
					// お導き会話の場合
					this.storyMissionCheckController.SetRequestMissionParam (this.missionParam);
				} else {
					// 討伐対象レベルアップの場合
					this.storyMissionCheckController.DisplayCharaConversation (this.missionParam);
				}
			}
		}
		
		/// <summary>
		/// ミッション完了API終了時
		/// </summary>
		void RequestMissionClearApiFinish (IDictionary receive_data_arr)
		{
			// Clear replies save both ticket_count and appli_point, truncated to int the same way
			// as in the start reply.
			if (receive_data_arr != null) {
				// チケット情報取得
				PlayerPrefs.SetInt ("ticket_count", (int)System.Convert.ToDouble (receive_data_arr ["ticket_count"]));
				PlayerPrefs.SetInt ("appli_point", (int)System.Convert.ToDouble (receive_data_arr ["appli_point"]));
				
				this.missionClearParam = receive_data_arr;
				// Each category resets its own request flag to NotRequest and its chara id and
				// type keys to 0. The tutorial category also sets the mission mode to
				// NormalMission and the tutorial request step to 0. An unknown category leaves
				// every key untouched.
				switch (selectCategoryType) {
					
				case (int)Story.Mission.StoryMissionCheckController.MissionType.MainMission:
					PlayerPrefs.SetInt ("is_request_mission", (int)StoryMissionCheckController.RequestMissionFlag.NotRequest);
					PlayerPrefs.SetInt ("reqeust_mission_chara_id", 0);
					PlayerPrefs.SetInt ("reqeust_mission_type_main", 0);
					break;
					
				case (int)Story.Mission.StoryMissionCheckController.MissionType.TutorialMission:
					PlayerPrefs.SetInt ("is_request_mission_tutorial", (int)StoryMissionCheckController.RequestMissionFlag.NotRequest);
					PlayerPrefs.SetInt ("reqeust_mission_type", 0);
					PlayerPrefs.SetInt ("reqeust_mission_chara_id_tutorial", 0);
					PlayerPrefs.SetInt ("is_tutorial_mission", (int)StoryMissionCheckController.MissionMode.NormalMission);
					PlayerPrefs.SetInt ("tutorial_request_mission_step", 0);
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.DailyMission:
					PlayerPrefs.SetInt ("is_request_mission_daily", (int)StoryMissionCheckController.RequestMissionFlag.NotRequest);
					PlayerPrefs.SetInt ("reqeust_mission_chara_id_daily", 0);
					PlayerPrefs.SetInt ("reqeust_mission_type_daily", 0);
					break;
				case (int)Story.Mission.StoryMissionCheckController.MissionType.HuntMission:
					PlayerPrefs.SetInt ("is_request_mission_hunt", (int)StoryMissionCheckController.RequestMissionFlag.NotRequest);
					PlayerPrefs.SetInt ("reqeust_mission_chara_id_hunt", 0);
					PlayerPrefs.SetInt ("reqeust_mission_type_hunt", 0);
					break;
				}
				
				// Any is_mission_clear value other than Timeover shows the clear popup and
				// refreshes the status display. That refresh finds BaseWindowController by name,
				// so it throws if that object is absent from the scene.
				if (System.Convert.ToInt32 (this.missionClearParam ["is_mission_clear"]) != (int)StoryMissionCheckController.MissionClearFlag.Timeover) {
					this.storyMissionCheckController.DisplayRequestMissionClearPopUp (this.missionClearParam);
					GameObject.Find ("BaseWindowController").GetComponent<BaseWindowController> ().StatusUpdate ();
				} else {
					//制限時間オーバー
					this.storyMissionCheckController.DisplayTimeOverMission ();
				}
			}
		}
	}
}
