/*
 * Handles the charge-ticket API reply by storing ticket_count and charge_ticket_count in
 * PlayerPrefs and passing charge_ticket_status to the assigned controller. It then calls
 * ChargeTicketCountApiResult, which rereads those PlayerPrefs values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FiveRocks.DTO.Request;
using FiveRocks.DTO.Response;

namespace Story
{
	public class ChargeTicketCountDataAccess : BaseDataAccess
	{
		private FillupStoryTicketController controller = null;
		
		public FillupStoryTicketController FillupStoryTicketController{
			set { this.controller = value; }
		}
	
		protected override void ApiFinish (IDictionary receiveData)
		{
			// A null reply leaves PlayerPrefs and the controller untouched, so no result popup
			// appears.
			if(receiveData == null) return;
			PlayerPrefs.SetInt ("ticket_count", (int)System.Convert.ToDouble (receiveData["ticket_count"]) );
			PlayerPrefs.SetInt ("charge_ticket_count", (int)System.Convert.ToDouble (receiveData["charge_ticket_count"]) );
			// The status must be set before the callback, because the callback's popup reads it.
			controller.ChargeTicketStatus = (int)System.Convert.ToDouble (receiveData["charge_ticket_status"]) ; 
			controller.ChargeTicketCountApiResult ();
		}
	}
}
