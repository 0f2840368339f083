/*
 * Handles the story-start API response. It saves the ticket counts and the pet registration flag.
 * When the story has not started yet, it records the new story's identifiers and file data, and
 * deletes the interrupted playback file if the story ID changed. It then passes the mission type
 * and status to whichever of the two controllers has been assigned through the write-only
 * properties, and asks each one to continue. A controller that is not set before the response
 * arrives is not notified.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Story
{
    /// <summary>
    /// ストーリースタートデータアクセス（メインストーリー）
    /// </summary>
    public class StoryStartDataAccess:BaseDataAccess
    {

    #region 変数

        /// <summary>
        /// Set only through the write-only property; while null, no result screen is notified.
        /// </summary>
        private global::StoryResultController controller;
        private global::FillupStoryTicketController fillupStoryTicketController;

    #endregion 

    #region プロパティ

        /// <summary>
        /// Write-only; assign it before the request finishes so ApiFinish can forward the result.
        /// </summary>
        public global::StoryResultController StoryResultController
        {
            set { controller = value; }
        }

        public global::FillupStoryTicketController FillupStoryTicketController
        {
            set { fillupStoryTicketController = value; }
        }

    #endregion

    #region コールバック

        /// <summary>
        /// Receives the decoded response; a null response leaves the saved values and both
        /// controllers untouched.
        /// </summary>
        protected override void ApiFinish(IDictionary receiveData)
        {
            if (receiveData == null)
            {
                return;
            }

            // チケット数のセーブ
            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
            PlayerPrefs.SetInt("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));

            AppData.IsPetRegist = Convert.ToBoolean(receiveData["is_pet_regist"]); //ペット本登録

            //0:未開始 1:チャージポイント不足 2:ストーリーミッション挑戦状態 3:ノーマル状態
            int storyStatus = Convert.ToInt32(receiveData["story_status"]);
            // Read for every status, not only status 0, because both controllers receive it below.
            int storyMissionType = Convert.ToInt32(receiveData["story_mission_type"]);

            // Only a not-started story refreshes the saved story data; other statuses keep
            // whatever was saved before.
            if (storyStatus == 0)
            {
                // 別のストーリーになったら中断していた再生データを削除
                int storyId = Convert.ToInt32(receiveData["m_story_id"]);
                // Compares against the previously saved ID, which GetInt returns as 0 when never
                // saved. For example, saved 5 and received 6 resets the play status and deletes
                // the temporary file.
                if (storyId != PlayerPrefs.GetInt("m_story_id"))
                {
                    PlayerPrefs.SetInt("story_play_status", 0);
                    // The path is the persistent data path, then MainStory, then tmp.dat.
                    string file = string.Format("{0}/{1}/", SwitchPersistentDataPath.GetPersistentDataPath(), "MainStory") + "tmp.dat";
                    if (System.IO.File.Exists(file))
                    {
                        System.IO.File.Delete(file);
                    }
                }
                AppData.StoryFilePath = Convert.ToString(receiveData["story_file_path"]);
                // Saved after the comparison so the next response is compared against this story.
                PlayerPrefs.SetInt("m_story_id", storyId);
                PlayerPrefs.SetString("story_scenario_name", Convert.ToString(receiveData["story_scenario_name"]));
                AppData.StoryFileID = Convert.ToInt32(receiveData["story_file_name"]);
                PlayerPrefs.SetInt("total_story_game_score", Convert.ToInt32(receiveData["total_story_game_score"]));
            }

            // Both controllers may be set; each is notified independently, the result controller
            // first.
            if (controller != null)
            {
                controller.StoryMissionType = storyMissionType;
                controller.StoryStatus = storyStatus;
                // Called after both properties are assigned so the controller reads the fresh
                // values.
                controller.StoryStartApiResult();
            }
            if (fillupStoryTicketController != null)
            {
                fillupStoryTicketController.StoryMissionType = storyMissionType;
                fillupStoryTicketController.StoryStatus = storyStatus;
                fillupStoryTicketController.StoryStartApiResult();
            }
        }

    #endregion
    }
}
