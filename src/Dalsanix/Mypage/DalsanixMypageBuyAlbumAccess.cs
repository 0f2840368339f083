/*
 * Sends a story-album purchase request to the server and reacts to the reply. A caller sets the
 * controller and the condition, branch and route ids, then calls GetAlbumApiStart, which packs
 * those ids into the request and starts the call through the base class. The reply arrives in
 * ApiFinish. Start creates the shared popup window, and the failure path depends on that window
 * already existing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Dalsanix.Mypage
{
	public class DalsanixMypageBuyAlbumAccess : BaseDataAccess {
		private const string ApiNameDalsanixStoryBuyAlbum		= "dalsanix_story_buy_complete_api";

		private GameObject _popUpWindow;


		private DalsanixMypageController dalsanixMypageController;
		/// <summary>
		/// Any id whose setter was never called is sent as 0.
		/// </summary>
		private int _conditionId = 0;
		private int _storyBranchId = 0;
		private int _routeId = 0;

		public DalsanixMypageController DalsanixMypageController {
			set{ dalsanixMypageController =  value;}
		}

		public int ConditionId {
			set{ _conditionId = value;}
		}

		public int StoryBranchId {
			set{ _storyBranchId = value;}
		}

		public int RouteId {
			set{ _routeId = value;}
		}

		//-------------------------------------------------------------------
		void  Awake (){
		
		}

		//-------------------------------------------------------------------
		public void Start(){

			//★ポップアップウィンドウ
			createPopUp();
		}

		public void GetAlbumApiStart(){
			getDataAPI();
		}
		//-------------------------------------------------------------------
		private void createPopUp(){
			if (!_popUpWindow) {
				// The popup is created only once. It is loaded from Resources and parented under
				// the scene object named "Anchor", which must exist or this line throws.
				_popUpWindow = (GameObject)Instantiate (Resources.Load ("Prefab/DalsanixPopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				_popUpWindow.layer = 0;
				_popUpWindow.transform.parent = GameObject.Find ("Anchor").gameObject.transform;

				_popUpWindow.transform.localPosition = new Vector3 (0f, 0f, -250f);
				_popUpWindow.transform.localScale = new Vector3 (1f, 0f, 1f);
			}
		}

		//-------------------------------------------------------------------
		private void getDataAPI(){
			// CallApi and SendData must both be set before ApiBegin, which reads them from the
			// base class.
			CallApi = ApiNameDalsanixStoryBuyAlbum;
			//リクエストパラメータ
			IDictionary send_data = new Dictionary<string, object>();

			Debug.Log("SEND BRANCH:" + _storyBranchId);
			Debug.Log("SEND CONDITION:" + _conditionId);
			send_data ["story_branch_type"] = _storyBranchId;
			send_data ["m_story_condition_id"] = _conditionId;
			send_data ["m_route_id"] = _routeId;

			SendData = send_data;

			//APIのリクエスト処理
			ApiBegin (true);
		}

		//-------------------------------------------------------------------
		override protected void ApiFinish(IDictionary receive_data_arr){

			// The counts are saved only when the reply includes them. ticket_count is parsed from
			// its string form, so a non-numeric value throws.
			if (receive_data_arr["ticket_count"] != null) {
				PlayerPrefs.SetInt("ticket_count", Int32.Parse(receive_data_arr["ticket_count"].ToString()));
			}

			if (receive_data_arr["exchange_coin"] != null) {
				PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt32(receive_data_arr["exchange_coin"]));
			}

			// If is_buy_flag is missing, Convert.ToBoolean(null) gives false, and the error popup
			// is shown.
			bool is_success  = System.Convert.ToBoolean(receive_data_arr["is_buy_flag"]);

			if (is_success) {
				UserData.IsBtnAlbumEnable = true;
				dalsanixMypageController.DisplayBuyCompletePopup(_storyBranchId);
			}
			else {
				displayErrorForTitle ();
			}
		}

		//-------------------------------------------------------------------
		public void displayErrorForTitle(){
			//☆ポップアップウィンドウ
			
			_popUpWindow.SendMessage("Close");
			// The popup is cleared and refilled. Its OK button calls OnClickGoToTopScene on this
			// object, and the close button is removed.
			_popUpWindow.SendMessage("SetSize" , "Large");
			_popUpWindow.SendMessage("PULabelTextReset");
			
			_popUpWindow.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");

			_popUpWindow.SendMessage("PUOkButton" , this.gameObject);
			_popUpWindow.SendMessage("PUOkButtonMethodSetter","OnClickGoToTopScene");
			_popUpWindow.SendMessage("CloseButtonDelete");

			_popUpWindow.SendMessage("Active",true);
		}
	}
}
