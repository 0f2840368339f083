/*
 * Processes the response of the top-screen startup API. ApiFinish reads the returned dictionary
 * and clears cached asset-bundle state once. It may wipe local data, then copies player values
 * into PlayerPrefs and the static UserData and AppData fields. Results and decisions go to the
 * TopController given through the write-only TopController property, so that property must be set
 * before a response arrives. When the stored sns_id differs from the returned one, processing
 * stops after the controller shows a failure. Otherwise a next scene index is chosen, and
 * controller.TopApiResult is called as the final step.
 */
using UnityEngine;
using System;
using System.Collections;
 

namespace Top
{
    public class TopDataAccess : BaseDataAccess
    {
		/// <summary>
		/// Response keys read only inside the lead_display_flag block, where both must be present
		/// before the bypass flag is parsed.
		/// </summary>
		private const string IS_PREREG_BYPASS_FLAG = "is_prereg_bypass_flag";
		private const string M_PREREG_ID = "m_prereg_id";
		
        /// <summary>
        /// Null until the TopController setter runs; ApiFinish dereferences it on almost every
        /// path, so an unset controller would throw there.
        /// </summary>
        TopController controller;
        GameObject PopUpWindowClone;

        public TopDataAccess(){}

        /// <summary>
        /// Write-only injection point, so nothing outside this class can read the controller back
        /// through it.
        /// </summary>
        public TopController TopController
        {
            set {
                controller = value;
            }
        }
		
		/// <summary>
		/// Reads every value through the non-generic IDictionary indexer, which yields null for a
		/// missing key. Convert.ToInt32 and Convert.ToBoolean turn that null into 0 and false, so
		/// absent fields fall back to zero or off rather than throwing.
		/// </summary>
		protected override void ApiFinish (IDictionary receiveData)
		{
			// 通信正常終了
			if (receiveData == null) {
				// Returning here skips controller.TopApiResult as well, so a null response gives
				// the controller no result and no next scene.
				return;		
			}
			
			// GetInt returns 0 when the key has never been written, so the atlas version and
			// bundle are cleared on the first response. Setting the key to 1 then skips this
			// branch while the key keeps that value.
			if(PlayerPrefs.GetInt("AssetBundleUpdateCompFlag") == 0){
				AssetBundleDataManager._Atlas_version = 0;
				AssetBundleDataManager.assetBundle = null;
				PlayerPrefs.SetInt("AssetBundleUpdateCompFlag", 1);
			}
			
            // ローカルクリア確認
            if (Convert.ToBoolean(receiveData["local_data_delete_flag"])) {
                // The server-supplied deletion time is stored as a string right after the wipe, so
                // it survives alongside the emptied local data.
                DataDownloader.DeleteAllLocalData();
                PlayerPrefs.SetString("local_data_delete_datetime", Convert.ToString(receiveData["local_data_delete_time"]));
            }
			
			// Only overwrites the controller's version when the key carries a non-null value;
			// otherwise whatever the controller already holds is kept.
			if(receiveData["assetbundle_atlas_version"] != null){
				controller.AssetbundleVersion = Convert.ToInt32(receiveData["assetbundle_atlas_version"]);
			}
			
            // ローカル取得したID,パスの名前をローカルで取得している名前と同等にする
            int regStep = Convert.ToInt32(receiveData["reg_step"]);
            // This assignment happens before the sns_id check, so the controller gets the new step
            // even when that check ends processing early.
            controller.RegStep = regStep;
            
            // With no stored sns_id, as on a first run, the comparison is skipped and the returned
            // id is saved further down.
            if (PlayerPrefs.HasKey("sns_id")) {
                string nowSnsId = PlayerPrefs.GetString("sns_id");
                string responseSnsId = Convert.ToString(receiveData["sns_id"]);
                Debug.Log(string.Format("nowSnsId:{0}, responseSnsId:{1}",nowSnsId,responseSnsId));
                // For example, stored "A" against returned "B" leads to the failure display. The
                // return then skips every PlayerPrefs write, the scene choice and TopApiResult, so
                // local data keeps the old account.
                if(nowSnsId.Equals(responseSnsId) == false){//同時にアカウント引き継ぎ機能を使った時
                    
                    controller.DisplayFailedUserInfo();
                    
                    return;
                }
            }
			
			// Adjustプラグイン
			AdjustUtility.AdjustUseFlag = Convert.ToBoolean(receiveData["adjust_use_flag"]);
			// The use flag is assigned first so that the start-up tracking call sees the value
			// from this response.
			AdjustUtility.SetTrackEventStartUp();

            // プレイヤープリフ保存
            PlayerPrefs.SetInt("reg_step", regStep);
            PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveData["stock_receivable_count"]));
            PlayerPrefs.SetString("mail_address", Convert.ToString(receiveData["mail_address"]));
            PlayerPrefs.SetInt("mate_wait_count", Convert.ToInt32(receiveData["mate_wait_count"]));
            PlayerPrefs.SetString("rank_name",Convert.ToString(receiveData["rank_name"]));
            PlayerPrefs.SetInt("m_rank_id",Convert.ToInt32(receiveData["m_rank_id"]));
            PlayerPrefs.SetInt("m_route_id",Convert.ToInt32(receiveData["m_route_id"]));
            PlayerPrefs.SetInt("m_chara_id",Convert.ToInt32(receiveData["m_chara_id"]));
            PlayerPrefs.SetString("first_name", Convert.ToString(receiveData["first_name"]));
            PlayerPrefs.SetString("last_name", Convert.ToString(receiveData["last_name"]));
            // Overwriting sns_id here makes the next response be compared against this one by the
            // check above.
            PlayerPrefs.SetString("sns_id", Convert.ToString(receiveData["sns_id"]));
            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
            PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
            PlayerPrefs.SetString("invite_code", Convert.ToString(receiveData["invite_code"]));
            PlayerPrefs.SetInt("story_game_score", Convert.ToInt32(receiveData["story_game_score"]));
            PlayerPrefs.SetString("nsid", Convert.ToString(receiveData["nsid"]));
            // The four town values are read as double and narrowed to float, since PlayerPrefs
            // stores only single-precision floats.
            PlayerPrefs.SetFloat("town_score",(float)Convert.ToDouble(receiveData["town_score"]));
            PlayerPrefs.SetFloat("town_fever_score",(float)Convert.ToDouble(receiveData["town_fever_score"]));
            PlayerPrefs.SetFloat("town_level_up_condition",(float)Convert.ToDouble(receiveData["town_level_up_condition"]));
            PlayerPrefs.SetFloat("town_fever_condition",(float)Convert.ToDouble(receiveData["town_fever_condition"]));
            PlayerPrefs.SetInt("town_level_id",Convert.ToInt32(receiveData["town_level_id"]));
            // Reads sns_id back from PlayerPrefs, so it must stay after the write that stores the
            // new id.
            VLinkPlugin.AccessVLinkAPI(Convert.ToString(9), "143", PlayerPrefs.GetString("sns_id"));   // H5Log 起動

            // Both helpers only fill in fields whose keys exist, leaving the other UserData values
            // as they were.
            SetTutorialStatus(receiveData);

            SetCharaClothesStatus(receiveData);

            AppData.is_DalsanixEntry = Convert.ToBoolean(receiveData["is_dalsanix_entry"]);
            AppData.is_DalsanixTerm = Convert.ToBoolean(receiveData["is_dalsanix_term"]);

            // メモリチェッカー
            bool memFlag = Convert.ToBoolean(receiveData["memory_checker_execute"]);
            // The rate arrives as a whole percentage and is scaled to a fraction, for example 25
            // becoming 0.25. All four values are parsed even when the checker is off, but they are
            // used only when memFlag is true.
            float rate = (Convert.ToInt32(receiveData["memory_checker_rate"])) / 100.0f;
            int bufferNum = Convert.ToInt32(receiveData["memory_checker_buffer"]);
            string memWord = Convert.ToString(receiveData["memory_checker_word"]);
            if (memFlag) {
                controller.InstatiateMemoryChecker(rate,bufferNum,memWord);
            }
			
			//団ピ広告用
			if(receiveData["lead_display_flag"] != null){
				// 団ピ広告
				if(receiveData[IS_PREREG_BYPASS_FLAG] != null && receiveData[M_PREREG_ID] != null){
					// The bypass is handed to the ad popup controller only when both keys exist
					// and the flag is true. All of this runs only when lead_display_flag is
					// present at all.
					bool isPreregBypassFlag = Convert.ToBoolean(receiveData[IS_PREREG_BYPASS_FLAG]);
					int mPreregId = Convert.ToInt32(receiveData[M_PREREG_ID]);
					
					if(isPreregBypassFlag){
						//母集団参加登録バイパスの取得
						controller.adPopUpWindowController.AdvancedRegistBypassSet(isPreregBypassFlag, mPreregId);
					}
				}
				
				// ポップアップ広告表示（大手ゲーム会社の広告）
				if(receiveData["joshige_pop_up_data"] != null){
	    			// The direct cast throws InvalidCastException if the value is not a
	    			// dictionary, which would abort ApiFinish before TopApiResult.
	    			IDictionary leadData = (IDictionary)receiveData["joshige_pop_up_data"];
					controller.adPopUpWindowController.SetLeadData(leadData);
				}
				
				// Set after the bypass and lead data are passed on. When lead_display_flag is
				// absent, this line is skipped and IsAdPopUpVisible keeps its previous value.
				controller.IsAdPopUpVisible = Convert.ToBoolean(receiveData["lead_display_flag"]);
			}
			
            // Missing keys read as false here, so an absent stop flag leaves the account usable as
            // far as this value goes.
            controller.IsStopAccount = Convert.ToBoolean(receiveData["is_stop_account"]);
			controller.IsAppliUpdateOpt = Convert.ToBoolean(receiveData["is_appli_update_opt"]);

            // ダウンロードファイルとソースファイルが含まれていた場合画面遷移先をDLファイル
            int nextScene;
            // Pending download or update files take precedence over everything else. The sound
            // check comes next, and reg_step decides only when neither applies.
            if (receiveData["down_load_file"] != null || receiveData["update_file"] != null) {
                nextScene = (int)Consts.GetSceneIndex.DOWNLOAD_FILE;
            }

            // サウンドのロードが完了してない場合dl画面
            else if (! SoundPlayer.GetInstance().IsLoaded) {
                nextScene = (int)Consts.GetSceneIndex.DOWNLOAD_FILE;
            } else {
                nextScene = GetNextSceneIndexByRegStep(regStep);
            }

            // The index must be stored before TopApiResult so the controller sees the scene chosen
            // for this response.
            controller.NextSceneIndex = nextScene;
			controller.TopApiResult();
		}
	
		// チュートリアル状態のセット
        private void SetTutorialStatus(IDictionary dic)
        {
            // Each flag can only be switched on here. A false or missing key never resets a
            // UserData value that is already true, so these flags stay monotonic across responses
            // within a session.
            IDictionary receiveData = dic as IDictionary;
            
            if(receiveData.Contains("is_first_ticket_short_flag") && Convert.ToBoolean(receiveData["is_first_ticket_short_flag"])){
                UserData.IsFirstTicketShort = true;
            }
            if(receiveData.Contains("is_first_mission_inteiror_flag") && Convert.ToBoolean(receiveData["is_first_mission_inteiror_flag"])){
                UserData.IsFirstMissionInterior = true;
            }
            if(receiveData.Contains("is_first_interior_set_flag") && Convert.ToBoolean(receiveData["is_first_interior_set_flag"])){
                UserData.IsFirstInteriorSet = true;
            }
            if(receiveData.Contains("is_first_route_select_flag") && Convert.ToBoolean(receiveData["is_first_route_select_flag"])){
                UserData.IsFirstRouteSelect = true;
            }
            if(receiveData.Contains("is_first_game_score_check_flag") && Convert.ToBoolean(receiveData["is_first_game_score_check_flag"])){
                UserData.IsFirstGameScoreCheck = true;
            }
            if(receiveData.Contains("is_first_house_level_up_flag") && Convert.ToBoolean(receiveData["is_first_house_level_up_flag"])){
                UserData.IsFirstHouseLevelUp = true;
            }
            if(receiveData.Contains("is_first_farm_flag") && Convert.ToBoolean(receiveData["is_first_farm_flag"])){
                UserData.IsFirstFarm = true;
            }
            if(receiveData.Contains("is_first_farm_item_get_flag") && Convert.ToBoolean(receiveData["is_first_farm_item_get_flag"])){
                UserData.IsFirstFarmItem = true;
            }
            if(receiveData.Contains("is_first_mate_assist_flag") && Convert.ToBoolean(receiveData["is_first_mate_assist_flag"])){
                UserData.IsFirstMateAssist = true;
            }
            if(receiveData.Contains("is_first_mission_avatar_flag") && Convert.ToBoolean(receiveData["is_first_mission_avatar_flag"])){
                UserData.IsFirstMissionAvatar = true;
            }
            if(receiveData.Contains("is_first_mission_avatar_receieve_flag") && Convert.ToBoolean(receiveData["is_first_mission_avatar_receieve_flag"])){
                UserData.IsFirstMissionAvatarReceive = true;
            }
            if(receiveData.Contains("is_first_closet_flag") && Convert.ToBoolean(receiveData["is_first_closet_flag"])){
                UserData.IsFirstCloset = true;
            }
            if(receiveData.Contains("is_first_chara_room_flag") && Convert.ToBoolean(receiveData["is_first_chara_room_flag"])){
                UserData.IsFirstCharaRoom = true;
            }
            if(receiveData.Contains("is_first_album_flag") && Convert.ToBoolean(receiveData["is_first_album_flag"])){
                UserData.IsFirstAlbum = true;
            }
            if(receiveData.Contains("is_first_atelier_flag") && Convert.ToBoolean(receiveData["is_first_atelier_flag"])){
                UserData.IsFirstAtelier = true;
            }
            if(receiveData.Contains("is_btn_shop_interior_enable_flag") && Convert.ToBoolean(receiveData["is_btn_shop_interior_enable_flag"])){
                UserData.IsBtnShopInteriorEnable = true;
            }
            if(receiveData.Contains("is_btn_receive_box_enable_flag") && Convert.ToBoolean(receiveData["is_btn_receive_box_enable_flag"])){
                UserData.IsBtnReceiveBoxEnable = true;
            }
            if(receiveData.Contains("is_btn_living_enable_flag") && Convert.ToBoolean(receiveData["is_btn_living_enable_flag"])){
                UserData.IsBtnLivingEnable = true;
            }
            if(receiveData.Contains("is_btn_closet_enable_flag") && Convert.ToBoolean(receiveData["is_btn_closet_enable_flag"])){
                UserData.IsBtnClosetEnable = true;
            }
            if(receiveData.Contains("is_btn_gacha_enable_flag") && Convert.ToBoolean(receiveData["is_btn_gacha_enable_flag"])){
                UserData.IsBtnGachaEnable = true;
            }
            if(receiveData.Contains("is_btn_mate_apply_enable_flag") && Convert.ToBoolean(receiveData["is_btn_mate_apply_enable_flag"])){
                // The mate-apply flag also turns on the mate menu bar, so the two are always
                // enabled together from this response.
                UserData.IsBtnMateApplyEnable = true;
                UserData.IsBtnMateMenuBarEnable = true;
            }
            if(receiveData.Contains("is_btn_farm_enable_flag") && Convert.ToBoolean(receiveData["is_btn_farm_enable_flag"])){
                UserData.IsBtnFarmEnable = true;
            }
            if(receiveData.Contains("is_btn_chara_room_enable_flag") && Convert.ToBoolean(receiveData["is_btn_chara_room_enable_flag"])){
                UserData.IsBtnCharaRoomEnable = true;
            }
            if(receiveData.Contains("is_btn_shop_all_enable_flag") && Convert.ToBoolean(receiveData["is_btn_shop_all_enable_flag"])){
                UserData.IsShopAllEnable = true;
            }
            if(receiveData.Contains("is_btn_map_menubar_enable_flag") && Convert.ToBoolean(receiveData["is_btn_map_menubar_enable_flag"])){
                UserData.IsBtnMapMenuBarEnable = true;
            }
            if(receiveData.Contains("is_btn_item_menubar_enable_flag") && Convert.ToBoolean(receiveData["is_btn_item_menubar_enable_flag"])){
                UserData.IsBtnItemMenuBarEnable = true;
            }
            if(receiveData.Contains("is_btn_shop_menubar_enable_flag") && Convert.ToBoolean(receiveData["is_btn_shop_menubar_enable_flag"])){
                UserData.IsBtnShopMenuBarEnable = true;
            }
            if(receiveData.Contains("is_btn_album_enable_flag") && Convert.ToBoolean(receiveData["is_btn_album_enable_flag"])){
                UserData.IsBtnAlbumEnable = true;
            }
        }

        // キャラクローゼステータスの保存
        private void SetCharaClothesStatus(IDictionary dic)
        {
            // Each present chara_clothes key is copied to its own UserData field as a string. Keys
            // outside the eight listed numbers are ignored, and missing keys leave earlier values
            // untouched.
            IDictionary receiveData = dic as IDictionary;

            if (receiveData.Contains("chara_clothes_1")) {
                UserData.CharaClothesKs = Convert.ToString(receiveData["chara_clothes_1"]);
            }
            if (receiveData.Contains("chara_clothes_2")) {
                UserData.CharaClothesKb = Convert.ToString(receiveData["chara_clothes_2"]);
            }
            if (receiveData.Contains("chara_clothes_3")) {
                UserData.CharaClothesKc = Convert.ToString(receiveData["chara_clothes_3"]);
            }
            if (receiveData.Contains("chara_clothes_4")) {
                UserData.CharaClothesSy = Convert.ToString(receiveData["chara_clothes_4"]);
            }
            if (receiveData.Contains("chara_clothes_5")) {
                UserData.CharaClothesAd = Convert.ToString(receiveData["chara_clothes_5"]);
            }
            if (receiveData.Contains("chara_clothes_6")) {
                UserData.CharaClothesHk = Convert.ToString(receiveData["chara_clothes_6"]);
            }
            if (receiveData.Contains("chara_clothes_11")) {
                UserData.CharaClothesSt = Convert.ToString(receiveData["chara_clothes_11"]);
            }
            if (receiveData.Contains("chara_clothes_14")) {
                UserData.CharaClothesKm = Convert.ToString(receiveData["chara_clothes_14"]);
            }
        }
        
        // 次の画面へ行く画面ID取得
        private int GetNextSceneIndexByRegStep(int regStep)
        {
            int nextScene;
            // Maps the registration step to a scene: 0 goes to route selection, 1 and 4 to
            // KUJI_TOP, 2 to FARM_TOP, 3 to FRIENDFARM and 5 to DOWNLOAD_FILE. Any other value,
            // such as 7 or -1, falls to MAIN.
            switch(regStep){
                case 0:
                    nextScene = (int)Consts.GetSceneIndex.SELECT_ROUTE;
                    break;
                case 1:
			        //ミニゲームへ移動
                    nextScene = (int)Consts.GetSceneIndex.KUJI_TOP;
                    break;
                case 2:
                    // ファームへ移動
                    nextScene = (int)Consts.GetSceneIndex.FARM_TOP;
                    break;
                case 3://おためしファーム関連
                   nextScene = (int)Consts.GetSceneIndex.FRIENDFARM;
                    break;
                case 4:
                   nextScene = (int)Consts.GetSceneIndex.KUJI_TOP;
                    break;
                case 5://チュートリアル終了
                   // Step 5 sends the player to the download screen, the same target ApiFinish
                   // picks for pending files or unloaded sound.
                   nextScene = (int)Consts.GetSceneIndex.DOWNLOAD_FILE;
                    break;
                default:
                    nextScene = (int)Consts.GetSceneIndex.MAIN;
                    break;
             }

            // The value returned here is used only when neither the file check nor the sound check
            // in ApiFinish has already chosen the download screen.
            return nextScene;
        }
    }
}
