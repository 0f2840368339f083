/*
 * Takes the mail registration API reply, hands its "message" value to the StoryResultController
 * set through the write-only property, and then tells that controller the result is ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CommonData;
using FiveRocks.UnityPlugin.Encrypt;

namespace Dalsanix.Story
{
	public class MailRegistDataAccess : BaseDataAccess {
		private StoryResultController controller;

		#region プロパティ
	    public StoryResultController StoryResultController
	    {
			set {
				this.controller = value;
			}
	    }
	    #endregion

		#region API・Listener
	    /// <summary>
	    /// APIが終了したら呼ばれる関数
	    /// </summary>
	    /// <param name="receiveData">受信データ</param>
		protected override void ApiFinish (IDictionary receiveData) {
			// A null reply returns here, so neither the message nor MailRegistApiResult reaches
			// the controller.
			if (receiveData == null) return;
			controller.MessageRegistMail = Convert.ToString (receiveData ["message"]);
			controller.MailRegistApiResult();
	    }
	    #endregion
	}
}
