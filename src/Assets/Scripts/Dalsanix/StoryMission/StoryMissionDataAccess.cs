/*
 * Turns a story-mission API response into state for StoryMissionController. ApiFinish copies four
 * counters into PlayerPrefs, rebuilds the raw mission list into a dictionary of MissionList keyed
 * by condition ID, then gives the controller its selected character ID and calls
 * StoryMissionAPI_Finish. The controller must be assigned through the StoryMissionController
 * property before a response arrives, because every path past the null check dereferences it.
 * Parsing takes one of two shapes: a single entry yields a normal avatar or farm item, while zero
 * or several entries yield route-branch or end-select items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Dalsanix.Story.Mission;
using MissionList = Dalsanix.Story.Mission.StoryMissionConfig.MissionList;
using MissionData = Dalsanix.Story.Mission.StoryMissionConfig.MissionData;
using MissionType = Dalsanix.Story.Mission.StoryMissionConfig.MissionType;
using MissionStoryType = Dalsanix.Story.Mission.StoryMissionConfig.MissionStoryType;
using StoryBranchType = Dalsanix.Story.Mission.StoryMissionConfig.StoryBranchType;


namespace Dalsanix.Story
{
    /// <summary>
    /// ストーリークリアデータ
    /// </summary> 
    public class StoryMissionDataAccess : BaseDataAccess
    {
        /// <summary>
        /// Target for every parsed value; it stays null until the write-only property below assigns
        /// it.
        /// </summary>
        StoryMissionController controller;

        public StoryMissionDataAccess()
        { }

        /// <summary>
        /// Write-only: the controller is passed in here and never read back out, so callers wire it
        /// before the request.
        /// </summary>
        public StoryMissionController StoryMissionController
        {
            set { this.controller = value; }
        }

        // 通信結果の処理
        protected override void ApiFinish(IDictionary receiveData)
        {
            // A null response stores nothing and returns before the controller is touched, so
            // StoryMissionAPI_Finish never runs for it.
            if (receiveData == null)
            {
                return;
            }

            // These conversions sit outside any try block, so a non-numeric counter throws out of
            // ApiFinish before the mission list is parsed.
            PlayerPrefs.SetInt("ticket_count", System.Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", System.Convert.ToInt32(receiveData["charge_ticket_count"]));
            PlayerPrefs.SetInt("stock_receivable_count", System.Convert.ToInt32(receiveData["stock_receivable_count"]));
            // The stored key differs from the response field: total_farm_point is saved under
            // dalsanix_farm_effect_point.
            PlayerPrefs.SetInt("dalsanix_farm_effect_point", System.Convert.ToInt32(receiveData["total_farm_point"]));

            // Parsing runs before the finish call so that DicMissionList and PrefabName are in
            // place when the controller reacts; if parsing fails it only logs, and the finish call
            // still runs with whatever the controller held before.
            this.parseToArrayMissionData((IList)receiveData["mission_list"]);
            
            controller.SelectedMCharaId = System.Convert.ToInt32(receiveData["m_chara_id"]);
            // Must stay last: it signals the controller only after every value taken from this
            // response has been assigned.
            controller.StoryMissionAPI_Finish();
        }

        /// <summary>
        /// 、APIから取得した生データをDictionary型に構築しなおす
        /// </summary>
        /// <param name="missionDataList">API生データ</param>
        private void parseToArrayMissionData(IList missionDataList)
        {
            // Built locally and handed over in a single assignment at the end, so a failure
            // part-way leaves the controller's previous dictionary in place.
            Dictionary<int, MissionList> dicMissionList = new Dictionary<int, MissionList>();

            // Any exception from a failed cast, a conversion or a duplicate key is caught below
            // and only logged.
            try
            {
                // 1件の場合
                if (missionDataList.Count == 1)
                {
                    // With exactly one entry, the list holds one standard mission, and the view
                    // uses a normal item prefab chosen by mission type.
                    IDictionary missionList = (IDictionary)missionDataList[0];         // ミッションリスト
                    int storyConditionID = System.Convert.ToInt32(missionList["m_fes_story_condition_id"]);    // 条件ID
                    int storyID = System.Convert.ToInt32(missionList["m_fes_story_id"]);                        // ストーリーID
                    string nextStoryName = System.Convert.ToString(missionList["next_story_name"]);             // 次回のストーリー名
                    int branchType = System.Convert.ToInt32(missionList["story_branch_type"]);                  // ストーリー分岐種別

                    MissionList ml = new MissionList();
                    ml.conditionID = storyConditionID;
                    ml.storyID = storyID;
                    ml.nextStoryName = nextStoryName;

                    // An mType that matches no case adds no MissionData and leaves missionType as
                    // None and prefabName empty.
                    int mType = System.Convert.ToInt32(missionList["story_mission_type"]);
                    MissionType missionType = MissionType.None;
                    string prefabName = string.Empty;

                    switch (mType)
                    {
                        case (int)MissionStoryType.Avatar:
                            // In this single-entry path, the band image path and band character ID
                            // are read from the nested avatar item, whereas the multi-entry path
                            // reads them from the outer entry.
                            IDictionary avatarItem = (IDictionary)missionList["m_self_item_id"];
                            MissionData avatarMd = new MissionData(
                                MissionType.Avatar, 
                                System.Convert.ToBoolean(avatarItem["is_clear"]), 
                                System.Convert.ToInt32(avatarItem["condition"]), 
                                System.Convert.ToInt32(avatarItem["user"]), 
                                avatarItem["avatar_item_path"].ToString(), 
                                avatarItem["avatar_item_name"].ToString(), 
                                System.Convert.ToBoolean(avatarItem["is_having"]),
                                System.Convert.ToBoolean(avatarItem["is_puton"]),
                                System.Convert.ToBoolean(avatarItem["is_stock"]),
                                System.Convert.ToInt32(avatarItem["use_appli_point"]),
                                System.Convert.ToInt32(avatarItem["use_exchange_coin"]),
                                System.Convert.ToInt32(avatarItem["charm"]),
                                System.Convert.ToString(avatarItem["img_band_path"]),
                                System.Convert.ToInt32(avatarItem["band_chara_id"]));

                            ml.missionData.Add(avatarMd);

                            missionType = MissionType.Avatar;
                            prefabName = "Dalsanix/StoryMission/MissionAvatarNormalItem";
                            break;

                        // TownFarm and SpecialFarmPoint both read the farm_point object and share
                        // one prefab; only the recorded MissionType differs.
                        case (int)MissionStoryType.TownFarm:
                            IDictionary farmPoint = (IDictionary)missionList["farm_point"];
                            MissionData townFarmMd = new MissionData(MissionType.TownFarm, System.Convert.ToBoolean(farmPoint["is_clear"]), System.Convert.ToInt32(farmPoint["condition"]), System.Convert.ToInt32(farmPoint["user"]));

                            ml.missionData.Add(townFarmMd);

                            missionType = MissionType.TownFarm;
                            prefabName = "Dalsanix/StoryMission/MissionTownFarmNormalItem";
                            break;

                        case (int)MissionStoryType.SpecialFarmPoint:
                            // Reuses the farmPoint variable declared in the TownFarm case; all
                            // switch sections share one scope, and it is assigned here before use.
                            farmPoint = (IDictionary)missionList["farm_point"];
                            MissionData specialFarmMd = new MissionData(MissionType.SpecialFarmPoint, System.Convert.ToBoolean(farmPoint["is_clear"]), System.Convert.ToInt32(farmPoint["condition"]), System.Convert.ToInt32(farmPoint["user"]));

                            ml.missionData.Add(specialFarmMd);

                            missionType = MissionType.SpecialFarmPoint;
                            prefabName = "Dalsanix/StoryMission/MissionTownFarmNormalItem";
                            break;
                    }

                    StoryBranchType storyBranchType;
                    // Values below Max are used as they are; any value at or above Max is folded
                    // into Other, so an unknown branch still maps to a defined member.
                    if (branchType < System.Convert.ToInt16(StoryBranchType.Max))
                    {
                        
                        storyBranchType = (StoryBranchType)branchType;
                    }
                    else
                    {
                        storyBranchType = StoryBranchType.Other;
                    }

                    ml.branchType = storyBranchType;
                    ml.missionType = missionType;

                    dicMissionList.Add(storyConditionID, ml);

                    // The flag is set only after an entry is added, so an empty list never sets
                    // it.
                    PlayerPrefs.SetInt("is_dalsanix_mission", 1);
                    this.controller.PrefabName = prefabName;
                }
                else
                {
                    // Shared across the loop, so the prefab handed to the controller is the one
                    // for the last entry whose type matched; with zero entries the loop never
                    // runs, the prefab stays empty, and an empty dictionary is assigned.
                    string prefabName = string.Empty;
                    // 2件以上の場合
                    for (int i = 0; i < missionDataList.Count; i++)
                    {
                        IDictionary missionList = (IDictionary)missionDataList[i];         // ミッションリスト
                        int storyConditionID = System.Convert.ToInt32(missionList["m_fes_story_condition_id"]);    // 条件ID
                        int storyID = System.Convert.ToInt32(missionList["m_fes_story_id"]);                        // ストーリーID
                        string nextStoryName = System.Convert.ToString(missionList["next_story_name"]);             // 次回のストーリー名
                        int branchType = System.Convert.ToInt32(missionList["story_branch_type"]);                  // ストーリー分岐種別

                        MissionList ml = new MissionList();
                        ml.conditionID = storyConditionID;
                        ml.storyID = storyID;
                        ml.nextStoryName = nextStoryName;

                        int mType = System.Convert.ToInt32(missionList["story_mission_type"]);
                        MissionType missionType = MissionType.None;
                        switch (mType)
                        {
                            case (int)MissionStoryType.Avatar:
                                // Only the avatar fields come from the nested item; the band image
                                // path and band character ID come from the entry itself.
                                IDictionary avatarItem = (IDictionary)missionList["m_self_item_id"];
                                MissionData avatarMd = new MissionData(
                                    MissionType.Avatar, 
                                    System.Convert.ToBoolean(avatarItem["is_clear"]), 
                                    System.Convert.ToInt32(avatarItem["condition"]), 
                                    System.Convert.ToInt32(avatarItem["user"]), 
                                    avatarItem["avatar_item_path"].ToString(), 
                                    avatarItem["avatar_item_name"].ToString(), 
                                    System.Convert.ToBoolean(avatarItem["is_having"]),
                                    System.Convert.ToBoolean(avatarItem["is_puton"]),
                                    System.Convert.ToBoolean(avatarItem["is_stock"]),
                                    System.Convert.ToInt32(avatarItem["use_appli_point"]),
                                    System.Convert.ToInt32(avatarItem["use_exchange_coin"]),
                                    System.Convert.ToInt32(avatarItem["charm"]),
                                    System.Convert.ToString(missionList["img_band_path"]),
                                    System.Convert.ToInt32(missionList["band_chara_id"]));

                                ml.missionData.Add(avatarMd);

                                missionType = MissionType.Avatar;
                                prefabName = "Dalsanix/StoryMission/MissionRouteBranchItem";
                                break;

                            // An End entry becomes a Dia mission with an extra end-clear flag and
                            // separate avatar, house and plain item paths and names; these use
                            // direct string casts, so a non-string value throws
                            // InvalidCastException and aborts the whole parse.
                            case (int)MissionStoryType.End:
                                IDictionary avatarDiaItem = (IDictionary)missionList["m_coin_exchange_item_id"];
                                MissionData diaMd = new MissionData(
                                    MissionType.Dia, 
                                    System.Convert.ToBoolean(avatarDiaItem["is_clear"]),
                                    System.Convert.ToBoolean(avatarDiaItem["is_end_clear"]),
                                    System.Convert.ToInt32(avatarDiaItem["condition"]), 
                                    System.Convert.ToInt32(avatarDiaItem["user"]), 
                                    (string)avatarDiaItem["avatar_item_path"], 
                                    (string)avatarDiaItem["avatar_item_name"], 
                                    (string)avatarDiaItem["house_item_path"], 
                                    (string)avatarDiaItem["house_item_name"], 
                                    (string)avatarDiaItem["item_path"], 
                                    (string)avatarDiaItem["item_name"], 
                                    System.Convert.ToString(missionList["img_band_path"]),
                                    System.Convert.ToInt32(missionList["band_chara_id"]));
                                
                                ml.missionData.Add(diaMd);
                                
                                missionType = MissionType.Dia;
                                prefabName = "Dalsanix/StoryMission/MissionEndSelectItem";
                                break; 
                        }

                        StoryBranchType storyBranchType;
                        // Same clamp as in the single-entry path: branch types at or above Max
                        // become Other.
                        if (branchType < System.Convert.ToInt16(StoryBranchType.Max))
                        {
                            storyBranchType = (StoryBranchType)branchType;
                        }
                        else
                        {
                            storyBranchType = StoryBranchType.Other;
                        }
                        
                        ml.branchType = storyBranchType;
                        ml.missionType = missionType;

                        // A repeated condition ID makes Add throw; earlier entries have already
                        // set the PlayerPrefs flag, but neither PrefabName nor DicMissionList gets
                        // assigned.
                        dicMissionList.Add(storyConditionID, ml);

                        PlayerPrefs.SetInt("is_dalsanix_mission", 1);
                    }

                    this.controller.PrefabName = prefabName;
                }

                // Reached only when every entry parsed, so the controller sees either the complete
                // new dictionary or its previous one.
                this.controller.DicMissionList = dicMissionList;

            }
            catch (System.Exception ex) 
            {
                // Nothing is rethrown, so ApiFinish goes on to set the character ID and call
                // StoryMissionAPI_Finish.
                Debug.Log("Error Create MissionData -> " + ex.Message);
            }
        }
    }
}
