/*
 * Handles the server reply to a story-mission clear request. Ticket counts go into PlayerPrefs on
 * every non-null reply. On a clear, the bonus, the next story, the scene to open after the effect
 * and the unlock flags go into AppData, UserData and PlayerPrefs. The controller and effect type
 * are set through write-only properties before a reply is handled. The controller gets the clear
 * result and is then told that processing is done.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Collections;

namespace Story {
	public class StoryMissionClearDataAccess : BaseDataAccess {
		private StoryMissionController controller = null;
		
		public StoryMissionController StoryMissionController {
			set { controller = value; }
		}

		private Config.MissionEffectType effectType;

		public Config.MissionEffectType EffectType {
			set { effectType = value; }
		}

		public StoryMissionClearDataAccess () {

		}

		/// <summary>
		/// The controller must already be set, because it is used without a null check. A null
		/// reply returns before the controller is notified.
		/// </summary>
		protected override void ApiFinish (System.Collections.IDictionary receiveData) {
			if (receiveData == null)
				return;

			PlayerPrefs.SetInt ("ticket_count", System.Convert.ToInt32 (receiveData["ticket_count"]));
			PlayerPrefs.SetInt ("charge_ticket_count", System.Convert.ToInt32 (receiveData["charge_ticket_count"]));
			PlayerPrefs.SetInt ("stock_receivable_count", System.Convert.ToInt32 (receiveData["stock_receivable_count"]));

			bool isMissionClear;
			isMissionClear = System.Convert.ToBoolean (receiveData["is_mission_clear"]);
			controller.IsMissionClear = isMissionClear;

			if (isMissionClear) {
				int nextScene;

				// A missing bonus list is stored as null, so AppData never keeps the list from an
				// earlier clear.
				System.Collections.IList bonusList = receiveData["bonus_list"] != null
					? (System.Collections.IList)receiveData["bonus_list"]
						: null;
				AppData.BonusList = bonusList;

				AppData.BonusTitle = receiveData["bonus_title"] != null
					? System.Convert.ToString(receiveData["bonus_title"])
					: null;

				// The next scene is always HeartSelection, but it is saved only for the two effect
				// types in the switch below.
				nextScene = (int)Config.SceneName.HeartSelection;
				AppData.isMissionClear = true;

				AppData.isFirstTownMissionClear = System.Convert.ToBoolean (receiveData["is_first_town_mission_clear"]);
				AppData.isMateCountMaxUp = System.Convert.ToBoolean (receiveData["is_mate_count_max_up"]);

				// Set Mate Count Max
				UserData.MateCountMax = System.Convert.ToInt32 (receiveData["mate_count_max"]);

				// 倉庫拡張可能フラグ
				AppData.TypeInteriorUp = System.Convert.ToInt32 (receiveData["type_interior_up"]);

				PlayerPrefs.SetString ("story_scenario_name", System.Convert.ToString (receiveData["next_story_name"]));
				AppData.StoryMissionClearType = System.Convert.ToInt32 (receiveData["story_mission_clear_type"]);
				
				// Any other effect type leaves the saved next scene and effect type as they were.
				switch (effectType) {
				case Config.MissionEffectType.AvatarMissionClear:
				case Config.MissionEffectType.TownPartsMissionClear:
					PlayerPrefs.SetInt ("next_scene", nextScene);
					PlayerPrefs.SetInt ("effect_type", (int)Config.MissionEffectType.GotItemEffect);
					break;
				}
				PlayerPrefs.DeleteKey ("is_mission");
				PlayerPrefs.SetInt ("is_must_play_story_mission_animation", 0);

				// 倉庫拡張フラグ
				if (receiveData.Contains ("is_first_interior_set_flag")) {
					UserData.IsFirstInteriorSet = System.Convert.ToBoolean (receiveData["is_first_interior_set_flag"]);
				}

				// メイトアイコン解放フラグ
				if (receiveData.Contains ("is_btn_mate_apply_enable_flag") &&
				    System.Convert.ToBoolean (receiveData["is_btn_mate_apply_enable_flag"])) {
					UserData.IsBtnMateApplyEnable = true;
					UserData.IsBtnMateMenuBarEnable = true;
				}

				// 畑・エサやりアイコン解放フラグ
				if (receiveData.Contains ("is_btn_farm_enable_flag") &&
				    System.Convert.ToBoolean (receiveData["is_btn_farm_enable_flag"])) {
					UserData.IsBtnFarmEnable = true;
				}
				
				// ショップ解放フラグ
				if (receiveData.Contains ("is_btn_shop_all_enable_flag") &&
				    System.Convert.ToBoolean (receiveData["is_btn_shop_all_enable_flag"])) {
					UserData.IsShopAllEnable = true;
				}	
				
				// マップメニューバーのボタン解放フラグ
				if (receiveData.Contains ("is_btn_map_menubar_enable_flag") &&
				    System.Convert.ToBoolean (receiveData["is_btn_map_menubar_enable_flag"])) {
					UserData.IsBtnMapMenuBarEnable = true;
				}		
			}
			
			// Reached for both cleared and uncleared missions.
			controller.StoryMissionClearAPI_Finish ();
		}
	}
}
