/*
 * Handles the reply of a mission API call: it saves ticket count and stamina to PlayerPrefs, keeps
 * the mission list, and passes the list with the avatar ID to the injected check controller. The
 * PlayerPrefs flag is_dalsanix_mission chooses which controller method receives the data.
 */
using UnityEngine;
using System.Collections;

using Dalsanix.Story.Mission;

namespace Dalsanix.Story.Mission
{	
	public class StoryMissonAccess : BaseDataAccess {
		private StoryMissionCheckController storyMissionCheckController;
		private IList missionList;

		/// <summary>
		/// Must be assigned before a reply with a one-item mission list arrives, since ApiFinish
		/// calls this controller without a null check.
		/// </summary>
		public StoryMissionCheckController StoryMissionCheckController {
			set {
				storyMissionCheckController = value;
			}
		}

		protected override void ApiFinish(System.Collections.IDictionary receiveData) {
			if (receiveData != null) {
				// mission
				PlayerPrefs.SetInt("ticket_count", (int) System.Convert.ToDouble(receiveData["ticket_count"]));
				PlayerPrefs.SetInt("stamina", (int) System.Convert.ToDouble(receiveData["stamina"]));

				missionList = (IList) receiveData["mission_list"];
				string charaAvatarID = (string) receiveData["chara_avatar_id"];

				// Only a list with exactly one entry reaches the controller; an empty or longer
				// list is stored in missionList but nothing else happens.
				if (missionList.Count == 1) {
                if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1) {
						storyMissionCheckController.SetStoryMissionParam(missionList, charaAvatarID);
                } else {
						storyMissionCheckController.DisplayMissionList(missionList, charaAvatarID);
					}
				}
			}
		}
	}
}
