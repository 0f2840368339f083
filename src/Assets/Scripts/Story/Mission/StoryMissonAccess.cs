/*
 * Stores the counters from a mission-check response in PlayerPrefs, then hands the mission list
 * and avatar id to a StoryMissionCheckController. That controller must be set through the property
 * beforehand. The saved is_mission flag chooses between SetStoryMissionParam and
 * DisplayMissionList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Story.Mission;

namespace Story.Mission
{
	
	public class StoryMissonAccess : BaseDataAccess
	{
		private StoryMissionCheckController storyMissionCheckController;
		
		IList missionList;
		
		public StoryMissonAccess ()
		{
		}
		
		/// <summary>
		/// プロパティ メンバへのsetアクセスを行います。
		/// </summary>
		public StoryMissionCheckController StoryMissionCheckController
		{
			set {
				storyMissionCheckController = value;
			}
		}
		
		protected override void ApiFinish(IDictionary receiveData)
		{
			
			if (null != receiveData) {
				PlayerPrefs.SetInt ("ticket_count", (int)Convert.ToDouble (receiveData ["ticket_count"]));
				PlayerPrefs.SetInt ("stamina", (int)Convert.ToDouble (receiveData ["stamina"]));
				
				missionList = (IList)receiveData["mission_list"];
				string charaAvatarId = (string)receiveData["chara_avatar_id"];

				if (PlayerPrefs.GetInt("is_mission") == 1) {

					// A null list clears the flag for later responses, but this call still goes on
					// to SetStoryMissionParam with the null list.
					if (null == missionList) {
						PlayerPrefs.SetInt ("is_mission", 0);
					}

					storyMissionCheckController.SetStoryMissionParam (missionList, charaAvatarId);
				} else {
					storyMissionCheckController.DisplayMissionList(missionList, charaAvatarId);
				}
			}
		}
	}

}//END namespace story
