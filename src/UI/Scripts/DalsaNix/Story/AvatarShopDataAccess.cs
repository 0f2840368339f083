/*
 * Handles the avatar shop API reply by saving five counters to PlayerPrefs, then giving the
 * exchange status to the StoryMissionController set through the write-only property and notifying
 * it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dalsanix.Story
{
	public class AvatarShopDataAccess : BaseDataAccess
	{
		
		private StoryMissionController controller;
		
		public StoryMissionController StoryMissionController
		{
			set { controller = value; }
		}
		
		protected override void ApiFinish(IDictionary receiveData)
		{
			if (receiveData == null) {
				return;
			}
			//交換券数
			PlayerPrefs.SetInt ("ticket_count", Convert.ToInt32(receiveData["ticket_count"]));
			//チャージ交換券数
			PlayerPrefs.SetInt ("charge_ticket_count", Convert.ToInt32(receiveData["charge_ticket_count"]));
			//応募ポイント数
			PlayerPrefs.SetInt ("appli_point", Convert.ToInt32(receiveData["appli_point"]));
			//Color注入石
			PlayerPrefs.SetInt ("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
			//断片ストック数
			PlayerPrefs.SetInt ("stock_receivable_count", Convert.ToInt32(receiveData["stock_receivable_count"]));
			
			// The controller must be assigned before the reply arrives; the status is set before
			// AvatarShopAPI_finish so that call can read it.
			controller.ExchangeExecuteStatus = Convert.ToInt32(receiveData["exchange_execute_status"]);
			
			controller.AvatarShopAPI_finish();
		}
	}
}
