/*
 * Handles the server's reply at the end of a story. It copies counters, bonus data and tutorial
 * and feature flags into PlayerPrefs, AppData and UserData. It then chooses the next scene from
 * the story status and passes it to the StoryPlayController. The controller and the chosen option
 * must be set through the two write-only properties before the reply arrives. ApiFinish writes
 * controller.SceneId, saves choice and calls controller.StoryEndApiResult last. Mission results
 * also record which effect and mission type the following scenes should use.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dalsanix.Story
{
	/**
	 *	@brief		ストーリー終了結果取得データ
	 */
	public class StoryEndDataAccess : BaseDataAccess
	{
		/**
		 *	@brief		ストーリー再生コントローラー
		 */
		private StoryPlayController controller;
		/// <summary>
		/// Write-only, and it must be set before the reply, or the controller.SceneId assignment
		/// near the end of ApiFinish throws.
		/// </summary>
		public StoryPlayController StoryPlayController { set {controller = value;}}
		
		/**
		 *	@brief		選択肢選択番号
		 */
		private int choice;
		/// <summary>
		/// Write-only. ApiFinish stores it under dalsanix_choice_id, and it stays 0 if never set.
		/// </summary>
		public int Choice { set {choice = value;}}
		
		/**
		 *	@brief		API終了
		 *	@param		receiveData	...	受信データ
		 */
		protected override void ApiFinish (IDictionary receiveData) {
			// With no data nothing is saved and the controller is never told that the API
			// finished.
			if (receiveData == null)
			{
				return;
			}
			// Convert.ToInt32 accepts numeric or string values and turns a null value into 0.
			PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
			// The coin value is read as a double and truncated, so 12.7 is stored as 12.
			PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receiveData["exchange_coin"]));
			PlayerPrefs.SetInt("is_story_tutorial", Convert.ToInt32(receiveData["is_story_tutorial"]));
			
			//------------------------------
			// おまけ要素
			//------------------------------
			AppData.BonusList			= (receiveData["bonus_list"] != null ? (IList)receiveData["bonus_list"] : null);
			AppData.BonusTitle			= (receiveData["bonus_title"] != null ? Convert.ToString(receiveData["bonus_title"]) : null);
			AppData.CharaIDTemp			= Convert.ToInt32(receiveData["m_chara_id"]);
			// Convert.ToBoolean turns a null value into false, so absent flags read as off.
			AppData.isFirstFillupTicket	= Convert.ToBoolean(receiveData["is_first_fillup_ticket"]);
			// メアド・チュートリアル
			AppData.isRegistMailAddressTutorial		= Convert.ToBoolean(receiveData["is_regist_mail_address_tutorial"]);
			// アバター着せ替えおねだり見逃し
			AppData.isAvatarMissionSweetClear		= Convert.ToBoolean(receiveData["is_avatar_mission_sweet_clear"]);
			
			// アルバム文字列設定
			AppData.DalsanixStoryAlbumTitle	= Convert.ToString(receiveData["story_album_title"]);
			// イラスト文字列設定
			AppData.DalsanixIllustTitle		= Convert.ToString(receiveData["illust_title"]);
			// おねだり事後ミッション発生フラグ
			AppData.isPesterMission			= Convert.ToBoolean(receiveData["is_pester_mission"]);
			// ペット更新フラグ
			AppData.IsPetRegist				= Convert.ToBoolean(receiveData["is_pet_regist"]);
			
			
			//イベントで表示するデータ
			AppData.TypeClearEnd				= Convert.ToInt32(receiveData["type_clear_end"]);
			AppData.EndClearMessage				= Convert.ToString(receiveData["end_clear_message"]);
			
			//エンドクリアデータ
			AppData.IsFirstStoryGameScoreUp		= Convert.ToBoolean(receiveData["is_first_story_game_score_up"]);
			AppData.RangeStoryGameScoreUp		= Convert.ToInt32(receiveData["range_story_game_score_up"]);
			
			//選択肢タイプ初期化
			PlayerPrefs.SetInt("dalsanix_story_choice_type", 0);
			
			//選択肢ルート選択
			AppData.isDalsanixBranchSelect			= Convert.ToBoolean(receiveData["is_branch_select"]);
			//シークレットストーリー
			AppData.isDalsanixSecretOpen				= Convert.ToBoolean(receiveData["is_secret_open"]);
			//シークレットストーリーが解放されたイベントストーリーアルバムID
			AppData.dalsanixSecretEndStoryAlbumId		= Convert.ToInt32(receiveData["m_story_album_id"]);
			
			// ファームオープンフラグ
			if ( Convert.ToBoolean(receiveData["is_fes_farm_open"]) )
			{
				// The old dalsanix_farm_flag must be read before the next line overwrites it, so
				// the open flag is raised only when the farm goes from closed to open. For
				// example, stored 0 with a reply of true sets the open flag to 1 and the farm flag
				// to 1. A later reply of true with stored 1 leaves the open flag as it was.
				if ( PlayerPrefs.GetInt("dalsanix_farm_flag") == 0 )
				{
					PlayerPrefs.SetInt("dalsanix_farm_open_flag", 1);
				}
			}
			PlayerPrefs.SetInt("dalsanix_farm_flag", Convert.ToInt32(receiveData["is_fes_farm_open"]));
			// ファーム効果継続人数
			PlayerPrefs.SetInt("dalsanix_farm_effect_point", Convert.ToInt32(receiveData["total_farm_point"]));

			// メイト上限数引き上げフラグ
			AppData.isDalsanixMateCountMaxUp	= Convert.ToBoolean(receiveData["is_mate_count_max_up"]);

			// メイト上限数
			UserData.DalsanixMateCountMax = Convert.ToInt32(receiveData["mate_count_max"]);

			// Every branch of the status switch below assigns this, so the controller never
			// receives the 0.
			int sceneId = 0;
			//******************************
			//ストーリーステータス
			//******************************
			int storyStatus = Convert.ToInt32(receiveData["story_status"]);

			// Tutorial flags are applied only when the reply includes that dictionary. The
			// animation flag is reset to 0 next, so only the two mission effect branches turn it
			// back on.
			if ( receiveData["update_tutorial_status"] != null )
			{
				SetTutorialStatus((IDictionary)receiveData["update_tutorial_status"]);
			}
			
			// ミッション演出再生フラグ	再生させない
			PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", 0);
			// ストーリーステータス毎の処理
			switch ( storyStatus )
			{
				// ミッション
				case (int)MASTER_CONST.STORY_STATUS.MISSION:
					PlayerPrefs.SetInt("is_dalsanix_mission", 1);
		
					// Both effect types set the same follow-up keys: animation flag 1, next_scene
					// MISSION_DOWNLOAD, the effect type, prev_scene and the scene
					// STORY_PLAY_EFFECT. They differ only in the mission type saved.
					switch ( Convert.ToInt32(receiveData["mission_effect_type"]) )
					{
						case (int)MASTER_CONST.STORY_MISSION_EFFECT_TYPE.TEN_TIMES_MASS:
							// 事後ミッション演出再生フラグ	再生させる
							PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", 1);
							// ※特殊遷移
							PlayerPrefs.SetInt("next_scene", (int)SCENE_ID.MISSION_DOWNLOAD);
							// 演出タイプ	タマ十字演出
							PlayerPrefs.SetInt("dalsanix_effect_type", (int)MASTER_CONST.STORY_MISSION_EFFECT_TYPE.TEN_TIMES_MASS);
							// シーン１：ストーリー再生
							PlayerPrefs.SetInt("prev_scene", 4);
		
							// シーン２：ストーリー再生	ミッション成功シーンの呼び出し用
							sceneId = (int)SCENE_ID.STORY_PLAY_EFFECT;
							// ミッションタイプ	タマ十字
							PlayerPrefs.SetInt("dalsanix_mission_type", (int)MASTER_CONST.DALSANIX_STORY_MISSION_TYPE.TEN_TIMES_MASS);
							break;
							
						case (int)MASTER_CONST.STORY_MISSION_EFFECT_TYPE.TEN_SURVIVAL:
							// 事後ミッション演出再生フラグ	再生させる
							PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", 1);
							// ※特殊遷移
							PlayerPrefs.SetInt("next_scene", (int)SCENE_ID.MISSION_DOWNLOAD);
							// 演出タイプ	10暗号演出
							PlayerPrefs.SetInt("dalsanix_effect_type", (int)MASTER_CONST.STORY_MISSION_EFFECT_TYPE.TEN_SURVIVAL);
							// シーン１：ストーリー再生
							PlayerPrefs.SetInt("prev_scene", 4);
		
							// シーン２：ストーリー再生	ミッション成功シーンの呼び出し用
							sceneId = (int)SCENE_ID.STORY_PLAY_EFFECT;

							// A stage type of 1 selects CODE_12; a missing key or any other value
							// keeps TEN_SURVIVAL.
							if ( PlayerPrefs.HasKey("dalsanix_play_stage_type") &&
								 PlayerPrefs.GetInt("dalsanix_play_stage_type") == 1 )
							{
								// ミッションタイプ	12暗号
								PlayerPrefs.SetInt("dalsanix_mission_type", (int)MASTER_CONST.DALSANIX_STORY_MISSION_TYPE.CODE_12);
							}
							else
							{
								// ミッションタイプ	10暗号
								PlayerPrefs.SetInt("dalsanix_mission_type", (int)MASTER_CONST.DALSANIX_STORY_MISSION_TYPE.TEN_SURVIVAL);
							}
							break;
							
						// Any other effect type records no mission and leaves the animation off.
						default:
							// ミッションタイプ	なし
							PlayerPrefs.SetInt("dalsanix_mission_type", (int)MASTER_CONST.DALSANIX_STORY_MISSION_TYPE.NONE);
							// シーン２：ストーリー（シーン表示）
							sceneId = (int)SCENE_ID.STORY_PLAY_EFFECT;
							break;
					}
					
					//ルート選択ミッションの場合は、演出スキップ
					if(AppData.isDalsanixBranchSelect)
					{
						// A route-select mission turns the animation off even if an effect branch
						// above turned it on; the scene stays STORY_PLAY_EFFECT.
						PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", 0);
						sceneId = (int)SCENE_ID.STORY_PLAY_EFFECT;
					}
					
					break;
					
				// ルート選択
				case 4:
					// シーン２：ストーリー（シーン表示）
					sceneId							= (int)SCENE_ID.STORY_PLAY_EFFECT;
					// Status 4 sets the same scene and route-clear flag as ending clear, but it
					// neither saves prev_scene nor checks for a happy end.
					PlayerPrefs.SetInt("is_dalsanix_route_clear", 1);
		
					break;
					
				// エンドクリア
				case (int)MASTER_CONST.STORY_STATUS.ENDING_CLEAR:
					// シーン２：ストーリー（シーン表示）
					sceneId							= (int)SCENE_ID.STORY_PLAY_EFFECT;
					PlayerPrefs.SetInt("is_dalsanix_route_clear", 1);
					
					// 現在のシーンを保存
					PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
					
					// ハッピーエンドルートチェック
					bool isClear = Convert.ToBoolean(receiveData["is_happy_end_clear"]);
					// Only a happy-end clear refreshes the BGM names through CommonUtility;
					// otherwise the flag is stored as 0.
					if ( isClear )
					{
						PlayerPrefs.SetInt("is_dalsanix_happy_end_clear", 1);
						CommonUtility.GetInstance().UpdateBGMNames();
					}
					else
					{
						PlayerPrefs.SetInt("is_dalsanix_happy_end_clear", 0);
					}
					
					break;
					
				default:
					// 登録時専用チュートリアルの場合
					int regStep = PlayerPrefs.GetInt("reg_step");
					// During the registration tutorial at the ACTION step, the next scene is the
					// quest avatar result instead of a story scene.
					if ( regStep == (int)REGISTER_TUTORIAL_STEP.ACTION )
					{
						// シーン２：クエスト
						sceneId = (int)SCENE_ID.QUEST_AVATAR_RESULT;
						// Leaves before prev_scene is saved, so on this path the earlier
						// prev_scene value stays.
						break;
					}
					
					// ペット更新時
					if ( AppData.IsPetRegist )
					{
						// シーン２：ペット紹介
						sceneId = (int)SCENE_ID.TIPS_PET_INTRO;
						
					}
					else
					{
						// シーン２：ストーリー（シーン表示）
						sceneId = (int)SCENE_ID.STORY_PLAY_EFFECT;
					}
					
					// 現在のシーンを保存
					PlayerPrefs.SetInt("prev_scene", Application.loadedLevel);
		
					break;
			}
			
			// シーンＩＤ設定
			controller.SceneId = sceneId;
			
			// ストーリーステータス
			PlayerPrefs.SetInt("dalsanix_story_status", Convert.ToInt32(receiveData["story_status"]));
			// 得点
			PlayerPrefs.SetInt("dalsanix_choice_story_game_score", Convert.ToInt32(receiveData["choice_story_game_score"]));
			// 合計得点
			PlayerPrefs.SetInt("dalsanix_story_game_score", Convert.ToInt32(receiveData["story_game_score"]));
			// チケットを使用したかどうかのフラグを設定
			AppData.IsUseTicket				= Convert.ToBoolean(receiveData["is_use_ticket"]);
			
			// 再生モードを解除しておく
			AppData.StoryPlayMode			= Config.StoryPlayMode.Other;
			
			// 最大選択肢得点ゲージを設定
			AppData.MaxStoryGameScoreGauge	= Convert.ToInt32(receiveData["max_story_game_score_gauge"]);
			
			// 今回選択した選択肢ＩＤを保存
			PlayerPrefs.SetInt("dalsanix_choice_id", choice);
			
			// 獲得暗号石数
			PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveData["stock_receivable_count"]));
			
			// 選択肢による獲得物
			IDictionary dataList = (IDictionary)receiveData["choice_get_item_list"];

			// When the reply lists items won by the choice, a holder object is created from a
			// resource prefab and given that list.
			if ( dataList != null )
			{
				GameObject dataObj =
					(GameObject)Instantiate(
					Resources.Load("Dalsanix/Story/DalsanixGetChoiceItemData"),
						Vector3.zero,
						Quaternion.identity
					);
				// Unity gives instances a "(Clone)" suffix, and renaming sets the exact name
				// DalsanixGetChoiceItemData.
				dataObj.name = "DalsanixGetChoiceItemData";
				dataObj.GetComponent<DalsanixGetChoiceItemData>().SetDataGetItemList(dataList);
			}

			// Called last, after the scene ID, the reset of the play mode to Other and every saved
			// value are in place.
			controller.StoryEndApiResult();

		} 
		
		// チュートリアル状態フラグ取得
		private void SetTutorialStatus(IDictionary dic)
		{
			// Flags are only ever raised. A key that is missing or false leaves the current
			// UserData value, so this never turns a tutorial or button off.
			IDictionary dataarr = dic;
			
			if( dataarr.Contains("is_first_ticket_short_flag") && Convert.ToBoolean(dataarr["is_first_ticket_short_flag"]) )
				UserData.IsFirstTicketShort = true;
			if( dataarr.Contains("is_first_mission_inteiror_flag") && Convert.ToBoolean(dataarr["is_first_mission_inteiror_flag"]) )
				UserData.IsFirstMissionInterior = true;
			if( dataarr.Contains("is_first_interior_set_flag") && Convert.ToBoolean(dataarr["is_first_interior_set_flag"]) )
				UserData.IsFirstInteriorSet = true;
			if( dataarr.Contains("is_first_route_select_flag") && Convert.ToBoolean(dataarr["is_first_route_select_flag"]) )
				UserData.IsFirstRouteSelect = true;
			if( dataarr.Contains("is_first_game_score_check_flag") && Convert.ToBoolean(dataarr["is_first_game_score_check_flag"]) )
				UserData.IsFirstGameScoreCheck = true;
			if( dataarr.Contains("is_first_house_level_up_flag") && Convert.ToBoolean(dataarr["is_first_house_level_up_flag"]) )
				UserData.IsFirstHouseLevelUp = true;
			if( dataarr.Contains("is_first_farm_flag") && Convert.ToBoolean(dataarr["is_first_farm_flag"]) )
				UserData.IsFirstFarm = true;
			if( dataarr.Contains("is_first_farm_item_get_flag") && Convert.ToBoolean(dataarr["is_first_farm_item_get_flag"]) )
				UserData.IsFirstFarmItem = true;
			if( dataarr.Contains("is_first_mate_assist_flag") && Convert.ToBoolean(dataarr["is_first_mate_assist_flag"]) )
				UserData.IsFirstMateAssist = true;
			if( dataarr.Contains("is_first_mission_avatar_flag") && Convert.ToBoolean(dataarr["is_first_mission_avatar_flag"]) )
				UserData.IsFirstMissionAvatar = true;
			if( dataarr.Contains("is_first_mission_avatar_receieve_flag") && Convert.ToBoolean(dataarr["is_first_mission_avatar_receieve_flag"]) )
				UserData.IsFirstMissionAvatarReceive = true;
			if( dataarr.Contains("is_first_closet_flag") && Convert.ToBoolean(dataarr["is_first_closet_flag"]) )
				UserData.IsFirstCloset = true;
			if( dataarr.Contains("is_first_chara_room_flag") && Convert.ToBoolean(dataarr["is_first_chara_room_flag"]) )
				UserData.IsFirstCharaRoom = true;
			if( dataarr.Contains("is_first_album_flag") && Convert.ToBoolean(dataarr["is_first_album_flag"]) )
				UserData.IsFirstAlbum = true;
			if( dataarr.Contains("is_first_atelier_flag") && Convert.ToBoolean(dataarr["is_first_atelier_flag"]) )
				UserData.IsFirstAtelier = true;
			if( dataarr.Contains("is_btn_shop_interior_enable_flag") && Convert.ToBoolean(dataarr["is_btn_shop_interior_enable_flag"]) )
				UserData.IsBtnShopInteriorEnable = true;
			if( dataarr.Contains("is_btn_receive_box_enable_flag") && Convert.ToBoolean(dataarr["is_btn_receive_box_enable_flag"]) )
				UserData.IsBtnReceiveBoxEnable = true;
			if( dataarr.Contains("is_btn_living_enable_flag") && Convert.ToBoolean(dataarr["is_btn_living_enable_flag"]) )
				UserData.IsBtnLivingEnable = true;
			if( dataarr.Contains("is_btn_closet_enable_flag") && Convert.ToBoolean(dataarr["is_btn_closet_enable_flag"]) )
				UserData.IsBtnClosetEnable = true;
			if( dataarr.Contains("is_btn_gacha_enable_flag") && Convert.ToBoolean(dataarr["is_btn_gacha_enable_flag"]) )
				UserData.IsBtnGachaEnable = true;
			if( dataarr.Contains("is_btn_mate_apply_enable_flag") && Convert.ToBoolean(dataarr["is_btn_mate_apply_enable_flag"]) )
			{
				// The mate apply flag enables two buttons, the apply button and the mate menu bar.
				UserData.IsBtnMateApplyEnable = true;
				UserData.IsBtnMateMenuBarEnable = true;
			}
			if( dataarr.Contains("is_btn_farm_enable_flag") && Convert.ToBoolean(dataarr["is_btn_farm_enable_flag"]) )
				UserData.IsBtnFarmEnable = true;
			if( dataarr.Contains("is_btn_chara_room_enable_flag") && Convert.ToBoolean(dataarr["is_btn_chara_room_enable_flag"]) )
				UserData.IsBtnCharaRoomEnable = true;
			if( dataarr.Contains("is_btn_shop_all_enable_flag") && Convert.ToBoolean(dataarr["is_btn_shop_all_enable_flag"]) )
				UserData.IsShopAllEnable = true;
			if( dataarr.Contains("is_btn_map_menubar_enable_flag") && Convert.ToBoolean(dataarr["is_btn_map_menubar_enable_flag"]) )
				UserData.IsBtnMapMenuBarEnable = true;
			if( dataarr.Contains("is_btn_item_menubar_enable_flag") && Convert.ToBoolean(dataarr["is_btn_item_menubar_enable_flag"]) )
				UserData.IsBtnItemMenuBarEnable = true;
			if( dataarr.Contains("is_btn_shop_menubar_enable_flag") && Convert.ToBoolean(dataarr["is_btn_shop_menubar_enable_flag"]) )
				UserData.IsBtnShopMenuBarEnable = true;
			if( dataarr.Contains("is_btn_album_enable_flag") && Convert.ToBoolean(dataarr["is_btn_album_enable_flag"]) )
				UserData.IsBtnAlbumEnable = true;
		}
	}
}
