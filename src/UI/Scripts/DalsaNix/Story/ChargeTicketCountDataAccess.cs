/*
 * Handles the charge ticket reply by storing both ticket counts, setting the controller's
 * ChargeTicketStatus, then calling ChargeTicketCountApiResult.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dalsanix.Story
{
	public class ChargeTicketCountDataAccess : BaseDataAccess
	{
		private FillupStoryTicketController controller;
	
		public FillupStoryTicketController FillupStoryTicketController
		{
			set { controller = value; }
		}
		
		protected override void ApiFinish(IDictionary receiveData)
		{
			if (receiveData == null) {
				return;
			}
			//交換チケット数
			PlayerPrefs.SetInt ("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			//チャージ交換チケット数
			PlayerPrefs.SetInt ("charge_ticket_count", (int)Convert.ToDouble(receiveData["charge_ticket_count"]));
			
			controller.ChargeTicketStatus = (int)Convert.ToDouble(receiveData["charge_ticket_status"]);
			
			controller.ChargeTicketCountApiResult();
		}
	
	}
}
