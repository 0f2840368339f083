/*
 * Passes the mail-registration reply's message field, as a string, to the assigned
 * StoryResultController and then calls its MailRegistApiResult; a null reply does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FiveRocks.DTO.Request;
using FiveRocks.DTO.Response;

public class MailRegistDataAccess : BaseDataAccess
{
	private StoryResultController controller = null;
	
	public StoryResultController StoryResultController{
		set { this.controller = value; }
	}

	protected override void ApiFinish (IDictionary receiveData)
	{
		if(receiveData == null) return;
		controller.MessageRegistMail = System.Convert.ToString(receiveData["message"]);
		controller.MailRegistApiResult();
	}
}
