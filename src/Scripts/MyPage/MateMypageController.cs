/*
 * Shows another player's page. Start reads the mate's SNS id saved in PlayerPrefs, sends it with
 * the device uid to the mate my-page API, and starts loading the mate's avatar image from a URL
 * built from that id. When the response arrives, ApiFinish fills the level, name, farm point and
 * greeting labels. It finds the name bar by its full hierarchy path and the greeting by object
 * name. The special-stage point label is written only when a PlayerPrefs flag marks the stage as
 * special.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;
using Dalsanix.MateMypage;

namespace Dalsanix.MateMypage
{
    /// <summary>
    /// 仲間のマイページ
    /// </summary>
    public class MateMypageController : BaseDataAccess 
    {
        /// <summary>
        /// オブジェクト
        /// </summary>
        private const string GameObjectPathMateAvatar = "MateAvatar";      // 仲間のアバター画像
        private const string GameObjectPathMateAvatarChild = "Avatar";
        private const string GameObjectPathGreeting = "GreetingLabel";
        private const string GameObjectPathGreetingChild = "GreetingMessage";
        /// <summary>
        /// GameObject.Find with a slash path resolves each level by name, so the (Clone) suffixes
        /// of the instantiated prefabs have to match exactly.
        /// </summary>
        private const string GameObjectPathMateNameBar = "Anchor/OnlyMenuBar(Clone)/LeftInfoPanel/MateNameBar(Clone)";
        private const string GameObjectPathMateTownLevelId = "TownLevelLabel";
        private const string GameObjectPathMateFirstName = "UserNameLabel";
        private const string GameObjectPathMateFarmPoint = "FarmPoint/Label";   //通常
        private const string GameObjectPathMateSpFarmPoint = "SpFarmPoint/Label"; //SPステージ専用

        /// <summary>
        /// 表示用
        /// </summary>
        private const string TownLevel = "Lv.";

        // API
        private const string PathMateAvatar = "http://avatar.example/public_api/self_image/9/";
        private const string ApiNameMateMypage = "dalsanix_mate_mypage_api";

        /// <summary>
        /// 変数
        /// </summary>
		private string mateSnsId;
        private int selectCharaId;
        private int mRouteId;

        private const string PATH_FINGER_IMG_RIGHT = "Prefab/FingerIconRight";

        // constructor
        public MateMypageController()
        {
        }

        // Use this for initialization
        void Awake()
        {
        }

        void Start()
        {
            // The id has to be read first, because both calls below use it; if the key is missing,
            // GetString returns an empty string.
            this.mateSnsId = PlayerPrefs.GetString("dalsanix_town_mate_sns_id");
            GetMateDataAPI();
            DisplayMateAvatar();
        }

        /// <summary>
        /// 仲間のアバター画像を表示
        /// </summary>
        public void DisplayMateAvatar()
        {
            GameObject matePetObject = GameObject.Find(GameObjectPathMateAvatar);
            GameObject avatar = matePetObject.transform.FindChild(GameObjectPathMateAvatarChild).gameObject;

            // 仲間のアバター画像を表示
            StartCoroutine(NGUIImageSetter.ImgSetUrl(PathMateAvatar + mateSnsId + ".png", avatar, avatar.transform.localPosition));
        }

        public void friendFarm()
        {
            // 友だちの畑へいく
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(57);
        }

        /// <summary>
        /// 仲間のマイページデータの取得API
        /// </summary>
        public void GetMateDataAPI()
        {
            this.CallApi = ApiNameMateMypage;
            IDictionary sendData = new Dictionary<string, object>() { 
                { "device_uid", PlayerPrefs.GetString("device_uid")},
                { "mate_sns_id", this.mateSnsId }
            };
            this.SendData = sendData;
            this.ApiBegin(false);
        }

        /// <summary>
        /// 上で読んでるサーバー情報
        /// </summary>
        /// <param name="receive_data_arr">Receive_data_arr.</param>
        protected override void ApiFinish(IDictionary receive_data_arr)
        {
            IDictionary mateList = (IDictionary)receive_data_arr["mate_list"];
            int messageNumber = System.Convert.ToInt32(mateList["message_number"]);
            string firstName = System.Convert.ToString(mateList["first_name"]);
            string mateTownLevelId = System.Convert.ToString(mateList["mate_town_level_id"]);
            string mateFarmPoint = System.Convert.ToString(mateList["total_farm_point"]);
            string mateSpFarmPoint = string.Empty;
            // Falls back to "0" when the special point is absent or null, so the special label
            // shows 0 rather than nothing.
            if (mateList.Contains("total_special_farm_point")
                && mateList["total_special_farm_point"] != null)
            {
                mateSpFarmPoint = System.Convert.ToString(mateList["total_special_farm_point"]);
            }
            else
            {
                mateSpFarmPoint = "0";
            }

            GameObject mateNameBar = GameObject.Find(GameObjectPathMateNameBar);

            // For example, a town level id of "12" is shown as "Lv.12".
            mateNameBar.transform.FindChild(GameObjectPathMateTownLevelId).GetComponent<UILabel>().text = TownLevel + mateTownLevelId;
            mateNameBar.transform.FindChild(GameObjectPathMateFirstName).GetComponent<UILabel>().text = firstName + " さん";
            mateNameBar.transform.FindChild(GameObjectPathMateFarmPoint).GetComponent<UILabel>().text = mateFarmPoint;
            //Spステージの場合は親密度のオブジェクトが違うので、そちらに対応する
            if((PlayerPrefs.HasKey("dalsanix_is_special_stage")) && (PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1))
            {
                mateNameBar.transform.FindChild(GameObjectPathMateSpFarmPoint).GetComponent<UILabel>().text = mateSpFarmPoint;
            }

            GameObject greeting = GameObject.Find(GameObjectPathGreeting);
            // message_number is treated as 1-based, so a value of 1 reads entry 0 of
            // MessageList.UserMessageList.
            greeting.transform.FindChild(GameObjectPathGreetingChild).GetComponent<UILabel>().text = System.Convert.ToString(MessageList.UserMessageList[(messageNumber-1)]);
        }
    }
    }
