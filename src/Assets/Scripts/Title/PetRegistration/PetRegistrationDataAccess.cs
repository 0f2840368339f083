/*
 * Receives API responses for the pet registration flow and hands them to the
 * PetRegistrationController on the same GameObject, choosing the handler by the API name the
 * controller set before the call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace PetRegistration
{
	/// <summary>
	/// Relies on BaseDataAccess for the request itself and for callApi, which holds the name
	/// assigned through CallApi.
	/// </summary>
	public class PetRegistrationDataAccess : BaseDataAccess{
		
		private PetRegistrationController	petRegistrationController;
		
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake(){
			petRegistrationController = transform.GetComponent<PetRegistrationController>();
		}
		
		/// <summary>
		/// API通信終了時の処理
		/// </summary>
		/// <param name="receiveData">API受信データ</param>
		protected override void ApiFinish(IDictionary receiveData){
			// A null response is ignored, so no popup follows it.
			if(receiveData != null){
                
                // Every response must carry ticket_count and stamina; converting through double
                // then casting truncates, e.g. 12.0 becomes 12.
                PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
                PlayerPrefs.SetInt("stamina", (int)System.Convert.ToDouble(receiveData["stamina"]));

				switch(callApi){
					case PetConfig.ApiNamePetInfo:							//! Pet リスト情報取得API
						CallBackApiNamePetInfo(receiveData);
						break;
                    case PetConfig.ApiNamePetCreate:                        //! Pet命名処理
                        petRegistrationController.DisplayPetRegistrationFixPopUp();
                        break;
				}
			}
		}
		
		/// <summary>
		/// Pet リスト情報取得API終了時処理
		/// </summary>
		/// <param name="receiveData">API受信データ</param>
		private void CallBackApiNamePetInfo(IDictionary receiveData){
			// キャンペーン期間ならバナーを表示
			if(System.Convert.ToBoolean(receiveData[PetConfig.ApiRecieveDataKeyCanpaignTerm])){
				// When the campaign flag is true the URL is handed over first and the campaign
				// popup is opened at once, before the selection popup.
				petRegistrationController.CampaignURL = receiveData[PetConfig.ApiRecieveDataKeyCampaignURL].ToString();
				petRegistrationController.gameObject.SendMessage ("OnCampaignButton");
			}
			// PetSelectPenl表示
			petRegistrationController.DisplayPetSelectPopUp((IList)receiveData[PetConfig.ApiRecieveDataKeyPetList],
				System.Convert.ToBoolean(receiveData[PetConfig.ApiRecieveDataKeyCanpaignTerm]));
		}
	}
}
