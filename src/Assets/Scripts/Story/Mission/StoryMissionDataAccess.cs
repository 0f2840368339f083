/*
 * Turns a server response into state on a StoryMissionController. ApiFinish first copies three
 * counters into PlayerPrefs, then branches on which API was called. For the mission-list API it
 * builds one MissionList per entry through parseToArrayMissionData, hands the resulting dictionary
 * to the controller, sets the remaining controller fields and calls StoryMissionAPI_Finish last.
 * For the score-item API it passes the raw response on unchanged. The controller must be assigned
 * through the StoryMissionController property before any response arrives, since both branches
 * dereference it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Story.Common;
using Story.Mission;

namespace Story
{
	public class StoryMissionDataAccess : BaseDataAccess
	{
		/// <summary>
		/// Target of every parsed value; it stays null until the write-only property below sets it.
		/// </summary>
		private StoryMissionController controller;

		public StoryMissionDataAccess ()
		{
		}

		/// <summary>
		/// プロパティ メンバへのsetアクセスを行います。
		/// </summary>
		public StoryMissionController StoryMissionController
		{
			set {
				controller = value;
			}
		}

		/// <summary>
		/// StoryMissionController を APIから取得したデータで初期化する
		/// </summary>
		protected override void ApiFinish(IDictionary receiveData)
		{
			// A null response stops here, so PlayerPrefs and the controller keep whatever values
			// they held before.
			if (receiveData == null) {
				return;
			}
			
			// These counters are stored before the API branch, so they are written for both
			// handled APIs and for any other API name as well; Convert.ToInt32 turns a null value
			// into 0.
			UnityEngine.PlayerPrefs.SetInt("ticket_count", Convert.ToInt32 (receiveData ["ticket_count"]));
			UnityEngine.PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32 (receiveData ["charge_ticket_count"]));
			UnityEngine.PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32 (receiveData ["stock_receivable_count"]));
			// Any callApi value other than the two compared here updates only the counters above.
			if (this.callApi == "story_mission_api") {
				IList missionDataList = (IList)receiveData ["mission_list"];
				// Runs before the controller setters and before StoryMissionAPI_Finish, so the
				// mission dictionary is already in place when the finish callback runs.
				parseToArrayMissionData (missionDataList);		//	リスト表示用データに変換
				
				controller.SelectedMCharaId = Convert.ToInt32 (receiveData ["m_chara_id"]);
				controller.IsFirstAvatarTutorial = Convert.ToBoolean (receiveData ["is_first_avatar_tutorial"]);

				// An empty score_up_item_data clears the controller's value to null, so item data
				// from an earlier response is not kept.
				if (!StoryCommonConfig.isEmpty (receiveData, "score_up_item_data")) {
					controller.ScoreUpItemData = (IDictionary)receiveData ["score_up_item_data"];
				} else {
					controller.ScoreUpItemData = null;
				}

				// Unlike the item data, an empty no_voice_flag leaves the controller's previous
				// value in place.
				if (!StoryCommonConfig.isEmpty (receiveData, "no_voice_flag")) {
					controller.NoVoiceFlag = Convert.ToBoolean (receiveData ["no_voice_flag"]);
				}

				// Called last so the controller sees every field set above.
				controller.StoryMissionAPI_Finish ();
			} else if (this.callApi == "game_score_item_receive_api") {
				controller.ScoreUpItemAPI_Finish (receiveData);
			}


		}
		
		
		/// <summary>
		/// ストーリーミッションを解析し、リスト表示用に形成しなおし格納する
		/// </summary>
		private void parseToArrayMissionData(IList missionDataList){

			// Builds a dictionary keyed by m_story_condition_id, with one MissionList per entry.
			// Each entry's condition keys add MissionData rows, and story_branch_type together
			// with the mission type chooses the branch type and the prefab path. The dictionary
			// replaces the controller's DicMissionList only if every entry parses. Any exception,
			// including a null list or a repeated condition id rejected by Add, is logged and
			// leaves the controller's previous list unchanged.
			Dictionary<int, StoryMissionConfig.MissionList> listData = new Dictionary<int, StoryMissionConfig.MissionList>();
			try{

				for(int i = 0; i < missionDataList.Count; i++){

					IDictionary mission = (IDictionary)missionDataList[i];

					int storyConditionId	= Convert.ToInt32(mission["m_story_condition_id"]);	//	ストーリー分岐ID
					int storyId = Convert.ToInt32(mission["m_story_id"]);
					string nextStoryName = Convert.ToString(mission["next_story_name"]);

					StoryMissionConfig.MissionList tempMissionList = new StoryMissionConfig.MissionList();
					tempMissionList.conditionID =  storyConditionId;
					tempMissionList.storyID = storyId;
					tempMissionList.nextStoryName = nextStoryName;


					// Other stays only when none of the three condition keys is present. When
					// several are present, the one enumerated last wins, but every matching key
					// still adds its own MissionData row.
					StoryMissionConfig.MissionType nowMissionType = StoryMissionConfig.MissionType.Other;

					// The whole entry is scanned because a furniture, score or avatar condition
					// each sits under its own key; all other keys are skipped.
					foreach(DictionaryEntry item in mission)
					{
						string key = (string)item.Key;
						if (key == "m_town_parts_id") //	家具型のミッション
						{

							IDictionary conditionData = (IDictionary)item.Value;	//	家具状態、アバター状態
							bool isClear = Convert.ToBoolean (conditionData ["is_clear"]);				//	クリアフラグ
							int condition = Convert.ToInt32 (conditionData ["condition"]);				//	クリア状態
							int user = Convert.ToInt32 (conditionData ["user"]);						//	ユーザ保持数
							string avatarItemPath = conditionData ["avatar_item_path"].ToString ();		//	アバターのアイコンパス
							string avatarItemName = conditionData ["avatar_item_name"].ToString ();		//	アバターのアイコン名
							bool isHaving = Convert.ToBoolean (conditionData ["is_having"]);		//	家具の保有フラグ
							bool isPuton = Convert.ToBoolean (conditionData ["is_puton"]);		//	家具装着フラグ
							bool isStock = Convert.ToBoolean (conditionData ["is_stock"]);		//	家具在庫フラグ
							int useApliPoint = Convert.ToInt32 (conditionData ["use_appli_point"]);		//	アバターの保有アプリポイント数
							int useExchangeCoin = Convert.ToInt32(conditionData ["use_exchange_coin"]);

							StoryMissionConfig.MissionData missionData = new StoryMissionConfig.MissionData (StoryMissionConfig.MissionType.TownParts, isClear, condition, user, avatarItemPath, avatarItemName, 
							                                                                                 isHaving, isPuton, isStock, useApliPoint, useExchangeCoin);
							tempMissionList.missionData.Add (missionData);
							nowMissionType = StoryMissionConfig.MissionType.TownParts;
						}

						if (key == "story_game_score") //	スコア型のミッション
						{

							IDictionary conditionData = (IDictionary)item.Value;	//	スコア状態
							bool isClear = Convert.ToBoolean (conditionData ["is_clear"]);				//	クリアフラグ
							int condition = Convert.ToInt32 (conditionData ["condition"]);				//	クリア状態
							int user = Convert.ToInt32 (conditionData ["user"]);						//	ユーザ保持数
							int condition_lv = Convert.ToInt32 (conditionData ["condition_lv"]);				//	クリアLv状態
							int user_lv = Convert.ToInt32 (conditionData ["user_lv"]);						//	ユーザLv値
							bool is_end_clear = Convert.ToBoolean (conditionData ["is_end_clear"]);		//	当ルートが終了している

							// Score rows use the shorter constructor, with level values in place
							// of the icon and purchase fields.
							StoryMissionConfig.MissionData missionData = new StoryMissionConfig.MissionData (StoryMissionConfig.MissionType.StoryScore, isClear, condition, user, condition_lv, user_lv, is_end_clear);
							tempMissionList.missionData.Add (missionData);
							nowMissionType = StoryMissionConfig.MissionType.StoryScore;
						}

						if (key == "m_self_item_id") 	//	アバター型のミッション
						{
							IDictionary conditionData = (IDictionary)item.Value;	//	アバター状態
							bool isClear = Convert.ToBoolean (conditionData ["is_clear"]);				//	クリアフラグ
							int condition = Convert.ToInt32 (conditionData ["condition"]);				//	クリア状態
							int user = Convert.ToInt32 (conditionData ["user"]);						//	ユーザ保持数
							string avatarItemPath = conditionData ["avatar_item_path"].ToString ();		//	アバターのアイコンパス
							string avatarItemName = conditionData ["avatar_item_name"].ToString ();		//	アバターのアイコン名
							bool isHaving = Convert.ToBoolean (conditionData ["is_having"]);		//	保有フラグ
							bool isPuton = Convert.ToBoolean (conditionData ["is_puton"]);		//	装着フラグ
							bool isStock = Convert.ToBoolean (conditionData ["is_stock"]);		//	在庫フラグ
							int useApliPoint = Convert.ToInt32 (conditionData ["use_appli_point"]);		//	アバターの保有アプリポイント数
							int useExchangeCoin = Convert.ToInt32(conditionData ["use_exchange_coin"]);

							// Reads the same fields as the m_town_parts_id case and differs only
							// in the MissionType passed.
							StoryMissionConfig.MissionData missionData = new StoryMissionConfig.MissionData (StoryMissionConfig.MissionType.Avatar, isClear, condition, user, avatarItemPath, avatarItemName,
							                                                                                 isHaving, isPuton, isStock, useApliPoint, useExchangeCoin);
							tempMissionList.missionData.Add (missionData);
							nowMissionType = StoryMissionConfig.MissionType.Avatar;
						}
					}

                    //	ターゲットイベント単位のデータの設定が終了
                    StoryMissionConfig.StoryBranchType nowStoryBranchType;
					// Starts empty, so an unmapped branch number, or a 10 or 11 entry whose
					// mission type is neither Avatar nor TownParts, ends with an empty prefab
					// name.
					string nowPrefabName = string.Empty;
					switch (Convert.ToInt32 (mission ["story_branch_type"])) {
					case 3:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.SecretNormalEnd;
						nowPrefabName = "StoryMission/MissionEndSecretNormalItem";
						break;
					case 4:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.SecretHappyEnd;
						nowPrefabName = "StoryMission/MissionEndSecretHappyItem";
						break;
					case 1:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.NomalEnd;
						nowPrefabName = "StoryMission/MissionEndNormalItem";
						break;
					case 2:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.HappyEnd;
						nowPrefabName = "StoryMission/MissionEndHappyItem";
						break;
					case 8:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.FirstAvatarMission;
						nowPrefabName = "StoryMission/MissionAvatarFirstItem";
						break;
					case 9:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.FirstTownPartsMission;
						nowPrefabName = "StoryMission/MissionTownPartsFirstItem";
						break;
					case 10:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.NormalMission;
						// For 10 and 11 the prefab also depends on the mission type found above.
						// For example, branch 10 with an m_self_item_id key gives
						// MissionAvatarNormalItem, while a score-only entry gets no prefab and
						// only a log line.
						switch (nowMissionType) {
						case StoryMissionConfig.MissionType.Avatar:
							nowPrefabName = "StoryMission/MissionAvatarNormalItem";
							break;
						case StoryMissionConfig.MissionType.TownParts:
							nowPrefabName = "StoryMission/MissionTownPartsNormalItem";
							break;
						default:
							Debug.Log ("not target prefab name !! >>>>>>>>>>>>>>>>>>>>>>>>");
							break;
						}
						break;
					case 11:
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.SweetMission;
						switch (nowMissionType) {
						case StoryMissionConfig.MissionType.Avatar:
							nowPrefabName = "StoryMission/MissionAvatarSweetItem";
							break;
						case StoryMissionConfig.MissionType.TownParts:
							nowPrefabName = "StoryMission/MissionTownPartsSweetItem";
							break;
						default:
							Debug.Log ("not target prefab name !! >>>>>>>>>>>>>>>>>>>>>>>>");
							break;
						}
						break;
					default:
						// Unknown numbers map to Other and are logged, but the entry is still
						// added to the list.
						nowStoryBranchType = StoryMissionConfig.StoryBranchType.Other;
						Debug.Log (string.Format ("not branch type => {0} !! >>>>>>>>>>>>>>>>>>>>>>>>", Convert.ToInt32 (mission ["story_branch_type"])));
						break;
					}

					tempMissionList.branchType = nowStoryBranchType;
					tempMissionList.missionType = nowMissionType;
					tempMissionList.prefabName = nowPrefabName;
					// Dictionary.Add throws on a repeated condition id, which jumps to the catch
					// below and drops the whole list.
					listData.Add (storyConditionId, tempMissionList);
					// Written as soon as one entry reaches this point, even if a later entry
					// fails; an empty list leaves the flag unchanged.
					PlayerPrefs.SetInt ("is_mission", 1);
				}

				// An empty list still reaches here and assigns an empty dictionary.
				controller.DicMissionList = listData;
				
				
				
				
			}
			catch(Exception e){
				
				// Only the message is logged. ApiFinish then goes on to set the other controller
				// fields and call StoryMissionAPI_Finish.
				Debug.Log("Error Create MissionData -> " + e.Message);
			}
		}
	}
}
