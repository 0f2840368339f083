/*
 * Asks the server whether a story album for a given branch and route can be opened, and passes the
 * answer to DalsanixMypageController. A caller assigns DalsanixMypageController and RouteId, then
 * calls OnSweetEndAlbum, OnHoneyEndAlbum or OnEndAlbum. Each of these stores the branch id and
 * sends it through the BaseDataAccess members CallApi, SendData and ApiBegin. ApiFinish receives
 * the response, saves two ticket counts to PlayerPrefs, reduces the mission list to one record,
 * and picks the controller's not-enough or enough confirmation. Start builds the popup that
 * displayErrorForTitle uses.
 */
using UnityEngine;
using System.Collections;          //IDictionary
using System.Collections.Generic;
using System;
using Dalsanix.Mypage;

namespace Dalsanix.Mypage
{
    public class DalsanixMypageAlbumDataAccess : BaseDataAccess
    {
        //API
        private const string ApiNameDalsanixStoryAlbumConfirm = "dalsanix_story_buy_confirm_api";

        //ポップアップ表示用のオブジェクト
        private GameObject _popUpWindow;

        //ControllerClass
        private DalsanixMypageController dalsanixMypageController;

        //my Dalsanix RouteId
        private int _routeId;

        //my BranchId;
        private int _storyBranchId;

        //ストーリー分岐
        enum BrunchType
        {
            /// <summary>
            /// These are the values that OnSweetEndAlbum and OnHoneyEndAlbum send as
            /// story_branch_type.
            /// </summary>
            HappySweetEnd = 5,
            HappyHoneyEnd = 6,


        }



        /// <summary>
        /// constructor
        /// </summary>
        public DalsanixMypageAlbumDataAccess()
        {

        }


        /// <summary>
        /// Mypage Class
        /// </summary>
        public DalsanixMypageController DalsanixMypageController
        {
            // Write-only, and it has to be set before a response arrives, because ApiFinish calls
            // into it.
            set
            {
                this.dalsanixMypageController = value;
            }
        }

        /// <summary>
        /// フェスRoute_id
        /// </summary>
        public int RouteId
        {
            // Write-only; it is sent as m_route_id and stays 0 if never assigned.
            set
            {
                this._routeId = value;
            }
        }

        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {
            
        }

        public void Start()
        {
            CreatePopUp();
        }


        public void OnHoneyEndAlbum(){
            _storyBranchId = (int)BrunchType.HappyHoneyEnd;
            GetDataAPI();
        }

        public void OnSweetEndAlbum(){
            _storyBranchId = (int)BrunchType.HappySweetEnd;
            GetDataAPI();
        }

        public void OnEndAlbum(int setStoryBranchId)
        {
            _storyBranchId = setStoryBranchId;
            GetDataAPI();
        }


        /// <summary>
        /// ポップアップの生成
        /// </summary>
        private void CreatePopUp()
        {
            // Builds the window only once, so later calls keep the existing one. Finding the
            // parent needs a GameObject named Anchor in the scene, because GameObject.Find returns
            // null when there is none.
            if (!_popUpWindow)
            {
                _popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/DalsanixPopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                _popUpWindow.layer = 0;
                _popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
                _popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -250.0f);
                // A Y scale of 0 leaves the window collapsed vertically after creation.
                _popUpWindow.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
            }
        }

        /// <summary>
        /// PHPからデータを取ってくる API　
        /// </summary>
        private void GetDataAPI()
        {
            CallApi = ApiNameDalsanixStoryAlbumConfirm;
            IDictionary sendData = new Dictionary<string, object>();
                Debug.Log("SEND BRANCH:" + _storyBranchId);
                Debug.Log("SEND ROUTEID:" + _routeId);
                // Sends the branch id stored by the calling On...Album method, together with the
                // route id from RouteId.
                sendData["story_branch_type"] = _storyBranchId;
                sendData["m_route_id"] = _routeId;
            SendData = sendData;
            ApiBegin(true) ; //loadingView
		}

        /// <summary>
        /// php終了後の処理
        /// </summary>
        /// <param name="receive_data_arr"></param>
        protected override void ApiFinish(IDictionary receive_data_arr)
        {
            bool enough = true;

            // サーバー情報のロード

            PlayerPrefs.SetInt("ticket_count", int.Parse(receive_data_arr["ticket_count"].ToString()));
            PlayerPrefs.SetInt("exchange_coin", int.Parse(receive_data_arr["charge_ticket_count"].ToString()));

            IList user_list = (IList)receive_data_arr["mission_list"];
            
            IDictionary missionData = new Dictionary<string,object>();

			// Every pass writes the same four keys, so after the loop missionData holds only the
			// last mission in the list. With an empty list the keys are never added. The
			// IDictionary indexer of Dictionary then returns null for them, and
			// Convert.ToBoolean(null) gives false, so isClear is false and the not-enough path
			// runs.
			AotSafe.ForEach<IDictionary>(user_list, (IDictionary mission) => {
                missionData["m_fes_story_condition_id"] = mission["m_fes_story_condition_id"];
                missionData["is_clear"] = mission["is_clear"];
                missionData["condition"] = mission["condition"];
                missionData["user"] = mission["user"];
			});
	


            bool isClear = Convert.ToBoolean(missionData["is_clear"]);


            if (!isClear)
            {
                //たりないポップアップ。
                dalsanixMypageController.ConfirmAlbumNotEnoughDaia(missionData);
                return;
            }
            else if (isClear == enough)
            {
                // The stored branch id is passed along with the mission record.
                dalsanixMypageController.ConfirmAlbumEnoughDaia(this._storyBranchId, missionData);
                return;
            }
            else
            {
                displayErrorForTitle();
            }
        }

        /// <summary>
        /// 予期せぬエラー発生時のポップアップ
        /// </summary>
        public void displayErrorForTitle()
        {
            // Drives the popup only through SendMessage names, so it needs the window created in
            // Start. The OK button is pointed at this GameObject and its OnClickGoToTopScene
            // method, and the close button is removed before the window is shown.
            _popUpWindow.SendMessage("Close");
            _popUpWindow.SendMessage("SetSize", "Large");
            _popUpWindow.SendMessage("PULabelTextReset");
            _popUpWindow.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");                           
            _popUpWindow.SendMessage("PUOkButton", base.gameObject);
            _popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnClickGoToTopScene");
            _popUpWindow.SendMessage("CloseButtonDelete");
            _popUpWindow.SendMessage("Active", true);
        }
    }
}
