/*
 * Handles the server reply to a story mission clear request by writing currency counts to
 * PlayerPrefs, refreshing the base window status and telling the controller whether the mission
 * was cleared. On a clear, it copies bonus, mate limit, interior and next-story values into
 * AppData, UserData and PlayerPrefs. It also sets the next scene for avatar and town-parts effects
 * and unlocks menu buttons that the reply flags. The controller must be assigned through its
 * write-only property before the reply arrives, because ApiFinish dereferences it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static Config;

namespace Dalsanix.Story
{
		public class StoryMissionClearDataAccess : BaseDataAccess
		{
				/// <summary>
				/// Set only through the StoryMissionController property; ApiFinish uses it both to
				/// report the result and to signal completion.
				/// </summary>
				StoryMissionController controller;

				public StoryMissionClearDataAccess (): base ()
				{
				}
				
				public StoryMissionController StoryMissionController {
						set {
								this.controller = value;
						}
				}

				MissionEffectType effectType;
				public Config.MissionEffectType EffectType {
						set {
								this.effectType = value;
						}
				}
		
				protected override void ApiFinish (IDictionary receiveData)
				{
						// A null reply returns before StoryMissionClearAPI_Finish, so the
						// controller gets no completion call in that case.
						if (receiveData == null) {
								return;
						}

            // Convert.ToInt32 turns a null value into 0, so an absent count is stored as 0.
            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
						PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveData ["stock_receivable_count"]));
						
						GameObject.Find ("BaseWindowController").GetComponent<BaseWindowController> ().StatusUpdate ();


						bool isMissionClear = Convert.ToBoolean (receiveData ["is_mission_clear"]);
						// The controller receives the result even when the mission was not
						// cleared.
						this.controller.IsMissionClear = isMissionClear;

						if (isMissionClear) {

								// A missing bonus list or title is written as null, replacing any
								// value left from an earlier clear.
								if (receiveData ["bonus_list"] != null) {
										IList bonus_list = (IList)receiveData ["bonus_list"];
										AppData.BonusList = bonus_list;
								} else {
										AppData.BonusList = null;
								}
								if (receiveData ["bonus_title"] != null) {
										AppData.BonusTitle = Convert.ToString (receiveData ["bonus_title"]);
								} else {
										AppData.BonusTitle = null;
								}
						
								int nextSceneID = 50;

								AppData.isDalsanixMissionClear = true;

								AppData.isDalsanixMateCountMaxUp = Convert.ToBoolean (receiveData ["is_mate_count_max_up"]);
								UserData.DalsanixMateCountMax = Convert.ToInt32 (receiveData ["mate_count_max"]);

								AppData.TypeInteriorUp = Convert.ToInt32 (receiveData ["type_interior_up"]);

					PlayerPrefs.SetString ("dalsanix_story_scenario_name", Convert.ToString (receiveData ["next_story_name"]));
								AppData.StoryMissionClearType = Convert.ToInt32 (receiveData ["story_mission_clear_type"]);

								// Only these two effect types store the next scene and effect
								// type; every other type leaves those keys unchanged.
								switch (this.effectType) {
										case MissionEffectType.AvatarMissionClear:
										case MissionEffectType.TownPartsMissionClear:
												
												PlayerPrefs.SetInt ("next_scene", nextSceneID);

												PlayerPrefs.SetInt ("dalsanix_effect_type", 3);
												
												break;
										default:
												break;
								}

								// Clears the in-progress mission keys now that the clear has been
								// recorded.
								PlayerPrefs.DeleteKey("is_dalsanix_mission");

								PlayerPrefs.DeleteKey("dalsanix_mission_type");
								PlayerPrefs.SetInt("is_must_play_dalsanix_story_mission_animation", 0);

								// ミッションでの発掘ONフラグが返ってきていたら内部データを更新する
								if(receiveData.Contains("is_first_interior_set_flag"))
								{
										UserData.IsFirstInteriorSet = Convert.ToBoolean(receiveData["is_first_interior_set_flag"]);
								}
								// メイトアップリケボタン開放フラグが返ってきていたら内部データを更新する
								if(receiveData.Contains("is_btn_mate_apply_enable_flag"))
								{
										// Each unlock flag can only set a button to enabled; a
										// false or missing flag keeps the current value.
										if(Convert.ToBoolean(receiveData["is_btn_mate_apply_enable_flag"]))
										{
												UserData.IsBtnMateApplyEnable = true;
												// メイトアップリケボタンの解除状態により、
												// メイトボタンも解除
												UserData.IsBtnMateMenuBarEnable = true;
										}
								}
								// 畑ボタン開放フラグが返ってきていたら内部データを更新する
								if(receiveData.Contains("is_btn_farm_enable_flag"))
								{
										if(Convert.ToBoolean(receiveData["is_btn_farm_enable_flag"]))
										{
												UserData.IsBtnFarmEnable = true;
										}
								}
								// ショップボタン開放フラグが返ってきていたら内部データを更新する
								if(receiveData.Contains("is_btn_shop_all_enable_flag"))
								{
										if(Convert.ToBoolean(receiveData["is_btn_shop_all_enable_flag"]))
										{
												UserData.IsShopAllEnable = true;
										}
								}
								// マップボタン開放フラグが返ってきていたら内部データを更新する
								if(receiveData.Contains("is_btn_map_menubar_enable_flag"))
								{
										if(Convert.ToBoolean(receiveData["is_btn_map_menubar_enable_flag"]))
										{
												UserData.IsBtnMapMenuBarEnable = true;
										}
								}
						}
						// Runs after every non-null reply, whether or not the mission was cleared.
						this.controller.StoryMissionClearAPI_Finish ();
				}
				
		}
}
