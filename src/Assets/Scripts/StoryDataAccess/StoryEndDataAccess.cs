/*
 * Handles the server response that ends a story play and turns it into saved client state plus the
 * next scene choice. ApiFinish copies ticket, registration, bonus, tutorial and score values into
 * PlayerPrefs, AppData and UserData. It then picks a scene id from story_status, with the mission
 * effect type, the saved reg_step and the pet flag deciding the finer cases. It finishes by
 * handing that id to the controller and calling its result method. The StoryPlayController and
 * Choice setters must be called before the response arrives, because ApiFinish reads both fields
 * at its end.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Story
{
    /// <summary>
    /// ストーリーエンドデータアクセス
    /// </summary>
    public class StoryEndDataAccess:BaseDataAccess
    {

    #region 変数

        /// <summary>
        /// Set through the write-only StoryPlayController property; receives the chosen SceneId and
        /// the final StoryEndApiResult callback.
        /// </summary>
        private StoryPlayController controller;
        /// <summary>
        /// Written to PlayerPrefs as choice_id at the end of ApiFinish; stays 0 if the Choice
        /// setter was never called.
        /// </summary>
        private int choice;

    #endregion 

    #region プロパティ

	    public StoryPlayController StoryPlayController
	    {
		    set { controller = value; }
	    }

		public int Choice
		{
			set { choice = value; }
		}
		
	#endregion

    #region コールバック

        /// <summary>
        /// Runs when the API call completes; all reads and writes below happen in one pass on the
        /// response dictionary.
        /// </summary>
        protected override void ApiFinish(System.Collections.IDictionary receiveData)
        {
            // With no response nothing is saved and the controller is never called back, so the
            // caller is left waiting.
            if (receiveData == null)
            {
                return;
            }


            // チケット数のセーブ
            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));	//ミラティブチャージ用

			// The default branch of the scene switch reads reg_step back from PlayerPrefs, so this
			// write must come before that switch.
			PlayerPrefs.SetInt("reg_step", Convert.ToInt32(receiveData["reg_step"]));	//本登録完了の段階

			PlayerPrefs.SetInt("is_story_tutorial", Convert.ToInt32(receiveData["is_story_tutorial"]));

			// A missing or null bonus_list or bonus_title is stored as null rather than cast or
			// converted.
			IList list = receiveData["bonus_list"] != null ? (IList)receiveData["bonus_list"] : null;
			AppData.BonusList = list;
			string bonusTitle = receiveData["bonus_title"] != null ? Convert.ToString(receiveData["bonus_title"]) : null;
			AppData.BonusTitle = bonusTitle;

			// Convert.ToInt32 turns a missing (null) value into 0, and Convert.ToBoolean turns one
			// into false; the same holds for the numeric and flag fields below.
			AppData.CharaIDTemp = Convert.ToInt32(receiveData["m_chara_id"]);

            AppData.isFirstFillupTicket = Convert.ToBoolean(receiveData["is_first_fillup_ticket"]);//初回のみのチケット補給判定
            AppData.isRegistMailAddressTutorial = Convert.ToBoolean(receiveData["is_regist_mail_address_tutorial"]);//メールアドレス登録するように促すチュートリアル判定
            AppData.isAvatarMissionSweetClear = Convert.ToBoolean(receiveData["is_avatar_mission_sweet_clear"]);//アバターミッションSWEETクリアチュートリアル判定
            AppData.StoryAlbumTitle = Convert.ToString(receiveData["story_album_title"]); //ストーリーアルバムチュートリアルのストーリータイトル
            AppData.IllustTitle = Convert.ToString(receiveData["illust_title"]); //イラストのタイトル
            AppData.isPesterMission = Convert.ToBoolean(receiveData["is_pester_mission"]); //主人公チャット(ミッション系)
			AppData.IsPetRegist = Convert.ToBoolean(receiveData["is_pet_regist"]); //ペット本登録

			AppData.TypeClearEnd = Convert.ToInt32(receiveData["type_clear_end"]); //ハッピー/バッドクリアメッセージ
			AppData.EndClearMessage = Convert.ToString(receiveData["end_clear_message"]); //ハッピーエンド/バッドエンド・クリアメッセージ
			AppData.IsFirstStoryGameScoreUp = Convert.ToBoolean(receiveData["is_first_story_game_score_up"]); //旅ゲームスコア増加アップ
			AppData.RangeStoryGameScoreUp = Convert.ToInt32(receiveData["range_story_game_score_up"]); //旅ゲームスコア増加の変動値
			

			// 遷移先シーンの判定
			int	nextScene = 0;
			Debug.Log(string.Format("{0} : {1}", "story_status", receiveData["story_status"].ToString()));
			int story_status = Convert.ToInt32(receiveData["story_status"]);


			//チュートリアル進捗の更新があれば
			if(receiveData["update_tutorial_status"] != null)
			{
				// Sent only when the server has tutorial progress to report; the helper can only
				// switch flags on.
				SetTutorialStatus((IDictionary)receiveData["update_tutorial_status"]);
			}

			//ミッション実行演出させるかどうか
			PlayerPrefs.SetInt("is_must_play_story_mission_animation", 0);			//この段階では、はずす

			// Status 2 is a mission, 4 goes to scene 15, 5 marks a route clear, and any other
			// value is handled as a story end.
			switch(story_status)
			{
				// ミッションモード発生時はミッションモードへ遷移
				case 2:
					// 生存ミッションならその旨記録して遷移
					PlayerPrefs.SetInt("is_mission", 1);
					//ミッション演出をさせるかミッション画面のみ遷移するか、ミッションタイプ切り替え
					switch (Convert.ToInt32(receiveData["mission_effect_type"])) {
					  // For example, effect type 1 stores animation flag 1, next_scene 20,
					  // effect_type 1, prev_scene 4 and mission_type 1, then sets nextScene to 19.
					  case 1:
						PlayerPrefs.SetInt ("is_must_play_story_mission_animation", 1);
						PlayerPrefs.SetInt ("next_scene", 20);	//次の画面をセット
						PlayerPrefs.SetInt ("effect_type", 1);	//ミッションの種類（生存or遊び方）をセット
						PlayerPrefs.SetInt ("prev_scene", 4);   //前の画面のId
						nextScene = 19;				//ミッションを挟んで結果画面
						PlayerPrefs.SetInt ("mission_type", 1);	// すぐにチャックするまでミッションの挟み込んでタイプ
					    break;
					  case 2:
						PlayerPrefs.SetInt ("is_must_play_story_mission_animation", 1);
						PlayerPrefs.SetInt ("next_scene", 20);	//次の画面をセット
						PlayerPrefs.SetInt ("effect_type", 2);	//ミッションの種類（生存or遊び方）をセット
						PlayerPrefs.SetInt ("prev_scene", 4);   //前の画面のId
						nextScene = 19;				//ミッションを挟んで結果画面
						PlayerPrefs.SetInt ("mission_type", 2);	// 後でチャックするまでミッションの挟み込んでタイプ
					  break;
					  // Any other effect type writes only mission_type 3; next_scene, effect_type
					  // and prev_scene keep their earlier values and no animation is played.
					  default:
						PlayerPrefs.SetInt ("mission_type", 3);	//バレンタインもしくはミッションイベントだった場合は、後でチェックのみ挟み込み
						nextScene = 19;
					  break;
					}
					break;
				case 4:
					nextScene = 15;
					PlayerPrefs.SetInt("is_route_clear", 1);
					break;
				// ONGOING
				case 5:
					nextScene = 19;
					PlayerPrefs.SetInt("is_route_clear", 1);
					// 前画面遷移（戻る判定用）
					
					PlayerPrefs.SetInt("prev_scene",Application.loadedLevel);
					bool isHappyEndClear = Convert.ToBoolean(receiveData["is_happy_end_clear"]);
					// The BGM name list is refreshed only when a happy end is cleared in this
					// play.
					if (isHappyEndClear) {
						PlayerPrefs.SetInt("is_happy_end_clear", 1);

						// BGM名 更新
						CommonUtility.GetInstance().UpdateBGMNames();
					}
					break;

				// END
				default:
					// Reads the value saved above, so it reflects this response. reg_step 2 wins
					// over the pet flag: with reg_step 2 and IsPetRegist true, the result is scene
					// 25.
					int reg_step = PlayerPrefs.GetInt("reg_step");
					if (reg_step == 2) {
						nextScene = 25;
					} else if(AppData.IsPetRegist) {
						//ペット本登録
						nextScene = 40;
					}else
					{
						nextScene = 19;
					}

					// 前画面遷移（戻る判定用）
					if (reg_step != 2) {
						PlayerPrefs.SetInt("prev_scene",Application.loadedLevel);
					}
					break;
			}


			// Set before StoryEndApiResult runs so the controller sees the chosen scene.
			controller.SceneId = nextScene;
			PlayerPrefs.SetInt("story_status", Convert.ToInt32(receiveData["story_status"]));
			PlayerPrefs.SetInt("choice_story_game_score", Convert.ToInt32(receiveData["choice_story_game_score"]));
			PlayerPrefs.SetString("story_scenario_name", Convert.ToString(receiveData["story_scenario_name"]));
            PlayerPrefs.SetInt("story_game_score", Convert.ToInt32(receiveData["story_game_score"]));
            AppData.IsUseTicket = Convert.ToBoolean(receiveData["is_use_ticket"]);
            AppData.StoryPlayMode = Config.StoryPlayMode.Other;
            AppData.MaxStoryGameScoreGauge = Convert.ToInt32(receiveData["max_story_game_score_gauge"]);
            // Saves the choice passed in from outside, not a value from the response.
            PlayerPrefs.SetInt("choice_id", choice);
            PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveData["stock_receivable_count"]));
            // Adjust計測イベント送信
            AdjustUtility.SetTrackEventTutorialEnd(story_status);
            // Called last, after every PlayerPrefs, AppData and UserData write, so the controller
            // reads the updated values.
            controller.StoryEndApiResult();
        }

        //チュートリアル進捗
		private void SetTutorialStatus(IDictionary dic)
		{
			// Each key sets its UserData flag to true only when it is present and converts to
			// true. An absent or false key leaves the flag as it was, so this method never clears
			// a flag.
			IDictionary dict = dic;
			if(dict.Contains("is_first_ticket_short_flag") && Convert.ToBoolean(dict["is_first_ticket_short_flag"])){
				UserData.IsFirstTicketShort = true;
			}
			if(dict.Contains("is_first_mission_inteiror_flag") && Convert.ToBoolean(dict["is_first_mission_inteiror_flag"])){
				UserData.IsFirstMissionInterior = true;
			}
			if(dict.Contains("is_first_interior_set_flag") && Convert.ToBoolean(dict["is_first_interior_set_flag"])){
				UserData.IsFirstInteriorSet = true;
			}
			if(dict.Contains("is_first_route_select_flag") && Convert.ToBoolean(dict["is_first_route_select_flag"])){
				UserData.IsFirstRouteSelect= true;
			}
			if(dict.Contains("is_first_game_score_check_flag") && Convert.ToBoolean(dict["is_first_game_score_check_flag"])){
				UserData.IsFirstGameScoreCheck= true;
			}
			if(dict.Contains("is_first_house_level_up_flag") && Convert.ToBoolean(dict["is_first_house_level_up_flag"])){
				UserData.IsFirstHouseLevelUp = true;
			}
			if(dict.Contains("is_first_farm_flag") && Convert.ToBoolean(dict["is_first_farm_flag"])){
				UserData.IsFirstFarm = true;
			}
			if(dict.Contains("is_first_farm_item_get_flag") && Convert.ToBoolean(dict["is_first_farm_item_get_flag"])){
				UserData.IsFirstFarmItem = true;
			}
			if(dict.Contains("is_first_mate_assist_flag") && Convert.ToBoolean(dict["is_first_mate_assist_flag"])){
				UserData.IsFirstMateAssist = true;
			}
			if(dict.Contains("is_first_mission_avatar_flag") && Convert.ToBoolean(dict["is_first_mission_avatar_flag"])){
				UserData.IsFirstMissionAvatar = true;
			}
			if(dict.Contains("is_first_mission_avatar_receieve_flag") && Convert.ToBoolean(dict["is_first_mission_avatar_receieve_flag"])){
				UserData.IsFirstMissionAvatarReceive = true;
			}
			if(dict.Contains("is_first_closet_flag") && Convert.ToBoolean(dict["is_first_closet_flag"])){
				UserData.IsFirstCloset = true;
			}
			if(dict.Contains("is_first_chara_room_flag") && Convert.ToBoolean(dict["is_first_chara_room_flag"])){
				UserData.IsFirstCharaRoom = true;
			}
			if(dict.Contains("is_first_album_flag") && Convert.ToBoolean(dict["is_first_album_flag"])){
				UserData.IsFirstAlbum = true;
			}
			if(dict.Contains("is_first_atelier_flag") && Convert.ToBoolean(dict["is_first_atelier_flag"])){
				UserData.IsFirstAtelier = true;
			}
			
			
			if(dict.Contains("is_btn_shop_interior_enable_flag") && Convert.ToBoolean(dict["is_btn_shop_interior_enable_flag"])){
				UserData.IsBtnShopInteriorEnable = true;
			}
			if(dict.Contains("is_btn_receive_box_enable_flag") && Convert.ToBoolean(dict["is_btn_receive_box_enable_flag"])){
				UserData.IsBtnReceiveBoxEnable = true;
			}
			if(dict.Contains("is_btn_living_enable_flag") && Convert.ToBoolean(dict["is_btn_living_enable_flag"])){
				UserData.IsBtnLivingEnable = true;
			}
			if(dict.Contains("is_btn_closet_enable_flag") && Convert.ToBoolean(dict["is_btn_closet_enable_flag"])){
				UserData.IsBtnClosetEnable = true;
			}
			if(dict.Contains("is_btn_gacha_enable_flag") && Convert.ToBoolean(dict["is_btn_gacha_enable_flag"])){
				UserData.IsBtnGachaEnable = true;
			}
			if(dict.Contains("is_btn_mate_apply_enable_flag") && Convert.ToBoolean(dict["is_btn_mate_apply_enable_flag"])){
				// This one key turns on two flags, the mate apply button and the mate menu bar.
				UserData.IsBtnMateApplyEnable = true;
				UserData.IsBtnMateMenuBarEnable = true;
			}
			if(dict.Contains("is_btn_farm_enable_flag") && Convert.ToBoolean(dict["is_btn_farm_enable_flag"])){
				UserData.IsBtnFarmEnable = true;
			}
			if(dict.Contains("is_btn_chara_room_enable_flag") && Convert.ToBoolean(dict["is_btn_chara_room_enable_flag"])){
				UserData.IsBtnCharaRoomEnable = true;
			}
			if(dict.Contains("is_btn_shop_all_enable_flag") && Convert.ToBoolean(dict["is_btn_shop_all_enable_flag"])){
				UserData.IsShopAllEnable = true;
			}
			if(dict.Contains("is_btn_map_menubar_enable_flag") && Convert.ToBoolean(dict["is_btn_map_menubar_enable_flag"])){
				UserData.IsBtnMapMenuBarEnable = true;
			}
			if(dict.Contains("is_btn_item_menubar_enable_flag") && Convert.ToBoolean(dict["is_btn_item_menubar_enable_flag"])){
				UserData.IsBtnItemMenuBarEnable = true;
			}
			if(dict.Contains("is_btn_shop_menubar_enable_flag") && Convert.ToBoolean(dict["is_btn_shop_menubar_enable_flag"])){
				UserData.IsBtnShopMenuBarEnable = true;
			}
			if(dict.Contains("is_btn_album_enable_flag") && Convert.ToBoolean(dict["is_btn_album_enable_flag"])){
				UserData.IsBtnAlbumEnable = true;
			}
		}
		

    #endregion
    }
}
