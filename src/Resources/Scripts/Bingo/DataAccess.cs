/*
 * Routes API replies to BingoController by the callApi name set before ApiBegin. A reply whose
 * result is true goes to the status or receive handler, while null or failed replies reach no
 * callback.
 */
using UnityEngine;
using System.Collections;
using Utility;

public class BingoDataAccess : BaseDataAccess
{
		public BingoController controller;
		
		////////////////////////////////////////////////////////////////////////////////
		
		protected override void ApiFinish(System.Collections.IDictionary receiveData)
		{
				// If no controller was assigned, it is looked up on the same GameObject.
				if (controller == null) {
						controller = gameObject.GetComponent<BingoController>();
				}
				if (receiveData != null && System.Convert.ToBoolean (receiveData ["result"])) { // 成功
						if (callApi.Equals ("beginner_bingo_api")) {
								controller.BingoStatusApiFinish (receiveData);
						} else if(callApi.Equals("beginner_bingo_receive_api")){
								controller.BingoReceiveApiFinish(receiveData);
						}
				}
		}
}
