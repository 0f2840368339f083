/*
 * Sends information API requests through BaseDataAccess and hands each response to the
 * controller's matching coroutine, chosen by the API name held in callApi.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Information {	
	public class InformationDataAccess : BaseDataAccess {
		private InformationController controller;

		public void ApiStart(string setApi, IDictionary setSendData, InformationController setController){
			callApi		= setApi;
			sendData	= setSendData;

			// Keeps the first controller given; later ones are ignored.
			if(controller == null && setController != null){
				controller = setController;
			}
			ApiBegin(false);
		}

		protected override void ApiFinish(IDictionary receiveData) {
			if(controller != null){
				// The coroutine runs on this component, not the controller.
				if(callApi.Equals(InformationConfig.ApiGetInformation)){
					StartCoroutine(controller.CallBackInformationList(receiveData));
				}else if(callApi.Equals(InformationConfig.ApiInformationDetail)){
					StartCoroutine(controller.CallBackInformationDetail(receiveData));
				}else{
					Debug.Log("call api error : " + callApi);
				}
			}
		}
	}
}
