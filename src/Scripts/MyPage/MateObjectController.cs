/*
 * Drives one row of the mate list: it shows a mate's record and turns the row's button presses
 * into calls on MateListManager. Awake caches the row's labels, sprites and buttons by child name,
 * so SetParam has to run after it. SetParam stores the record and the manager and fills the icons,
 * avatar, name, level, login and farm points. Then, based on the manager's DisplayType, it chooses
 * which buttons and messages show and which method each button calls. The button handlers pass the
 * stored record to the matching method on the manager.
 */
using System;
using System.Collections;
using UnityEngine;
using Dalsanix.Mate;

namespace Dalsanix.Mate
{
	/// <summary>
	/// 仲間1つ1つにアタッチされる
	/// 仲間オブジェクトのメインステータス取得　仲間情報の表示
	/// </summary>
	public class MateObjectController : MonoBehaviour
    {
        // 定数
        public enum EMainMateStatus {
			/// <summary>
			/// These values are compared against the record's mate_status in the OtherMate case;
			/// NoEntry takes the next value, 3.
			/// </summary>
			DalsanixMate = 1,	// 友だちフェス登録
			NoDalsanixMate = 2,	// 友だちフェス未登録
			NoEntry	// 友だちではない
        }

		//API Param
		private const string ApiRecieveDataKeyId = "sns_id";
		private const string ApiRecieveDataKeyLastName = "last_name";
		private const string ApiRecieveDataKeyFirstName = "first_name";
		private const string ApiRecieveDataKeyLastLogin = "last_login";
		private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";       
		private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
		private const string ApiRecieveDataKeyTownLevelId = "town_level_id";
		private const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
		private const string ApiRecieveDataKeyCharm = "charm";
		private const string ApiRecieveDataKeyMCharaId = "m_chara_id";
		private const string ApiRecieveDataKeyMPetAvatarId = "m_pet_avatar_id";
		private const string ApiRecieveDataKeyAvatarPetId = "avatar_pet_id";
		private const string ApiRecieveDataKeyPetType = "pet_type";
		private const string ApiRecieveDataKeyTotalFarmPoint = "total_farm_point";
		private const string ApiRecieveDataKeyMateStatus = "mate_status";
		private const string ApiRecieveDataKeyFarmStatus = "farm_status";
        private const string ApiRecieveDataKeySpecialStage = "special_flag";
        private const string ApiRecieveDataKeyTotalSpFarmPoint = "total_special_farm_point";
        private const string ApiRecieveDataKeyRouteType = "route_type";

        // オブジェクト
        private const string ObjectNameMateImage = "MateImage";
        private const string ObjectNameMatePetIcon = "MatePetIcon";
        private const string ObjectNameBasePanel = "BasePanel";
		private const string ObjectNameMateNameLabel = "MateNameLabel";
		private const string ObjectNameHouseLevelLabel = "HouseLevelLabel";
        private const string ObjectNameCharaIcon = "CharaIcon";
        private const string ObjectNameRouteLabel = "RouteLabel";
		private const string ObjectNameLoginLabel = "LoginLabel";
		private const string ObjectNameFarmPointLabel = "FarmPointLabel";
		private const string ObjectNameFarmIcon = "FarmPointIcon";
		private const string ObjectNameButtonPanel = "ButtonPanel";
		private const string ObjectNameButton1 = "Button1";
		private const string ObjectNameButton2 = "Button2";
		private const string ObjectNameButtonLabel = "ButtonLabel";
		private const string ObjectNameMessageLabel = "MessageLabel";
        private const string ObjectNameNoFarmMessageLabel = "NoFarmMessageLabel";

		// リソースファイル名
		private const string ResourceNamePetIcon = "IconFriendPet";
		private const string ResourceNameCharaIcon = "IconFriendChara";
        private const string ResourceNameGenericIcon = "GenericIcon";
        private const string ResourceNameComplexIcon = "IconComplex";
        private const string SpriteNameFarmPoint = "IconEvePickUp";
        private const string SpriteNameSpFarmPoint = "IconEvePickUpPt_p";


		// 表示用
        private const string TextHouseLevel = "Lv.{0}";
		private const string TextLogin = "ログイン:{0}";
		private const string TextGift = "贈る";
		private const string TextExchange = "お願いする";
		private const string TextVisit = "遊びに行く";
		private const string TextDissolve = "仲間解除";
		private const string TextDemand = "仲間申請";
		private const string TextDrop = "取り下げる";
		private const string TextAccept = "承認する";
		private const string TextRefuse = "拒否する";
		private const string TextNoEntryMessage = "まだイベントを始めてないよ";
        private const string TextNoFarmMessage = "まだイベント畑が解放されてないよ";
        private const string TextTrialVisit = "見学に行く";

		/// <summary>
		/// These strings are assigned to UIButtonMessage.functionName, which invokes the method by
		/// name on this row, so each one must equal one of the On...Button method names below. A
		/// rename that misses these strings is not caught by the compiler.
		/// </summary>
		private const string TextFunctionNameVisit = "OnVisitButton";
		private const string TextFunctionNameDissolve = "OnDissolveButton";
		private const string TextFunctionNameDemand = "OnDemandButton";
		private const string TextFunctionNameDrop = "OnDropButton";
		private const string TextFunctionNameAccept = "OnAcceptButton";
		private const string TextFunctionNameRefuse = "OnRefuseButton";
        private const string TextFunctionNameTrialVisit = "OnTrialVisitButton";

		// UIオブジェクト
		private GameObject mateImage;
		private UISprite matePetIcon;
		private UILabel mateNameLabel;
        private UILabel mateHouseLvLabel;
        private UISprite charaIcon;
        /// <summary>
        /// routeLabel is kept as a GameObject so it can be deactivated when there is no character
        /// icon.
        /// </summary>
        private GameObject routeLabel;
		private UILabel mateLoginLabel;
		private UILabel mateFarmPointLabel;
        private UISprite mateFarmIcon;
        private GameObject button1;
		private UILabel button1Label;
        private GameObject button2;
		private UILabel button2Label;
        /// <summary>
        /// messageLabel carries both the no-farm and the not-entered text, set per case.
        /// noFarmMessageLabel is a separate object that only the PublicMate case turns on.
        /// </summary>
        private GameObject messageLabel;
        private GameObject noFarmMessageLabel;

        

        // 仲間データ
        private IDictionary mateParam = null;
        private MateListManager mateListManager = null;

		// Use this for initialization
		void Awake ()
		{
			// Every path is relative to this row, so the prefab must contain BasePanel and
			// ButtonPanel with these exact child names.
			GameObject basePanel = transform.FindChild(ObjectNameBasePanel).gameObject;

			// The avatar image and the pet icon both sit under BasePanel's Icon child.
			mateImage = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMateImage).gameObject;
			matePetIcon = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMatePetIcon).gameObject.GetComponent<UISprite>();
			mateNameLabel = basePanel.transform.FindChild(ObjectNameMateNameLabel).gameObject.GetComponent<UILabel>();
			mateHouseLvLabel = basePanel.transform.FindChild(ObjectNameHouseLevelLabel).gameObject.GetComponent<UILabel>();
            charaIcon = basePanel.transform.FindChild(ObjectNameCharaIcon).gameObject.GetComponent<UISprite>();
            routeLabel = basePanel.transform.FindChild(ObjectNameRouteLabel).gameObject;
			mateLoginLabel = basePanel.transform.FindChild(ObjectNameLoginLabel).gameObject.GetComponent<UILabel>();
			mateFarmPointLabel = basePanel.transform.FindChild(ObjectNameFarmPointLabel).gameObject.GetComponent<UILabel>();
			mateFarmIcon = basePanel.transform.FindChild(ObjectNameFarmIcon).GetComponent<UISprite>();

			GameObject buttonPanel = transform.FindChild(ObjectNameButtonPanel).gameObject;
			button1 = buttonPanel.transform.FindChild(ObjectNameButton1).gameObject;
			button1Label = button1.transform.FindChild(ObjectNameButtonLabel).gameObject.GetComponent<UILabel>();
			button2 = buttonPanel.transform.FindChild(ObjectNameButton2).gameObject;
			button2Label = button2.transform.FindChild(ObjectNameButtonLabel).gameObject.GetComponent<UILabel>();
			messageLabel = buttonPanel.transform.FindChild(ObjectNameMessageLabel).gameObject;
            noFarmMessageLabel = buttonPanel.transform.FindChild(ObjectNameNoFarmMessageLabel).gameObject;
        }

        /// <summary>
        /// Must run after Awake, since it writes to the objects that Awake cached.
        /// </summary>
        public void SetParam(IDictionary dictionary, MateListManager manager)
        {
            mateParam = dictionary;
            mateListManager = manager;

            // A positive pet type selects a sprite built from the type and the avatar pet id; for
            // example, type 2 with id 5 gives IconFriendPet2_5. Zero or below hides the icon by
            // setting its alpha to 0 instead of deactivating it.
            int petType = Convert.ToInt32(mateParam[ApiRecieveDataKeyPetType]);
            int avatarPetId = Convert.ToInt32(mateParam[ApiRecieveDataKeyAvatarPetId]);
            if (0 < petType)
            {
                matePetIcon.spriteName = ResourceNamePetIcon + Convert.ToString(petType) + "_" + Convert.ToString(avatarPetId);
            }
            else
            {
                matePetIcon.alpha = 0.0f;
            }


            // The id is read as a 16-bit value and widened to int.
            int charaId = Convert.ToInt16(mateParam[ApiRecieveDataKeyMCharaId]);
            // special is true only when special_flag is present according to Helper.IsEmpty and is
            // not 0. route_type falls back to 0 under the same emptiness test.
            bool special = ((!Helper.IsEmpty(mateParam, ApiRecieveDataKeySpecialStage))
                && (Convert.ToInt32(mateParam[ApiRecieveDataKeySpecialStage]) != 0))
                ? true
                : false;
            int routeType = !Helper.IsEmpty(mateParam, ApiRecieveDataKeyRouteType) ?
                Convert.ToInt32(mateParam[ApiRecieveDataKeyRouteType]) : 0;
            // Route 0 uses the per-character icon and adds "Sp" for special records; for example,
            // id 3 with special set gives IconFriendChara3Sp. A character id of 0 or less hides
            // the icon and the route label. Routes 1 and 2 use the fixed generic and complex
            // icons, and any other route type leaves the sprite as it was.
            if (routeType == 0)
            {
                if (0 < charaId)
                {
                    string spString = special ? "Sp" : string.Empty;
                    charaIcon.spriteName = ResourceNameCharaIcon + Convert.ToString(charaId) + spString;
                }
                else
                {
                    charaIcon.alpha = 0.0f;
                    routeLabel.SetActive(false);
                }
            }
            else if (routeType == 1)
            {
                charaIcon.spriteName = ResourceNameGenericIcon;
            }
            else if (routeType == 2)
            {
                charaIcon.spriteName = ResourceNameComplexIcon;
            }


            string avatarUrl = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarUrl]);
            // Loads the avatar asynchronously in a coroutine, keeping the image's current local
            // position and scale.
            StartCoroutine(NGUIImageSetter.ImgSetUrl(avatarUrl, mateImage, mateImage.transform.localPosition, mateImage.transform.localPosition, mateImage.transform.localScale));
            
            // Only the first name is shown, and Convert.ToString turns a null value into an empty
            // label.
            mateNameLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyFirstName]);

            // The (string) casts need the values to be strings: a non-string value throws
            // InvalidCastException, while null formats as empty and leaves just "Lv.". For
            // example, a level of "7" shows "Lv.7".
            mateHouseLvLabel.text = string.Format(TextHouseLevel, (string)mateParam[ApiRecieveDataKeyTownLevelId]);

            mateLoginLabel.text = string.Format(TextLogin, (string)mateParam[ApiRecieveDataKeyLastLogin]);

            // The special stage is detected from the dalsanix_play_stage_type key. There, the
            // special icon and total_special_farm_point are shown, with "0" when the value is
            // empty. Otherwise the normal icon and total_farm_point are used, passing through
            // Convert.ToInt32, so "0012" shows as "12".
            if (PlayerPrefs.HasKey("dalsanix_play_stage_type")
               && PlayerPrefs.GetInt("dalsanix_play_stage_type") == (int)STAGE_TYPE.SPECIAL)
            {
                mateFarmIcon.spriteName = SpriteNameSpFarmPoint;
                mateFarmPointLabel.text = !Helper.IsEmpty(mateParam, ApiRecieveDataKeyTotalSpFarmPoint) ?
                    Convert.ToString(mateParam[ApiRecieveDataKeyTotalSpFarmPoint]) : "0";
            }
            else
            {
                mateFarmIcon.spriteName = SpriteNameFarmPoint;
                mateFarmPointLabel.text = Convert.ToInt32(mateParam[ApiRecieveDataKeyTotalFarmPoint]).ToString();
            }


            //// プレビューのメインステータスで表示ボタンを切り替え
            switch (manager.DisplayType)
            {
                // Visit shows only when farm_status is true; otherwise button1 is hidden and
                // noFarmMessageLabel is shown. button2 is Dissolve in both cases.
                case MateListManager.ListType.PublicMate:
                    // 友だちフェス登録
                    if (Convert.ToBoolean(mateParam[ApiRecieveDataKeyFarmStatus]))
                    {
                        button1.SetActive(true);
                        // Setting functionName rebinds the click on this button to OnVisitButton
                        // on this row.
                        button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
                        button1Label.text = TextVisit;
                    }
                    else
                    {
                        button1.SetActive(false);
                        noFarmMessageLabel.SetActive(true);
                    }
                    button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDissolve;
                    button2Label.text = TextDissolve;

                    messageLabel.SetActive(false);
                    break;

                // With an open farm, only a Demand button remains; without one, both buttons hide
                // and messageLabel shows the no-farm text.
                case MateListManager.ListType.OtherPublicInDemandMate:
                    if (Convert.ToBoolean(mateParam[ApiRecieveDataKeyFarmStatus]))
                    {
                        button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDemand;
                        button1Label.text = TextDemand;
                        button2.SetActive(false);
                        messageLabel.SetActive(false);
                    }
                    else
                    {
                        button1.SetActive(false);
                        button2.SetActive(false);
                        messageLabel.SetActive(true);
                        // The UILabel is fetched on each use, since only the GameObject of
                        // messageLabel is cached.
                        messageLabel.GetComponent<UILabel>().text = TextNoFarmMessage;
                    }
                    break;

                // Only button2 stays in use, as Drop.
                case MateListManager.ListType.MyPublicInDemandMate:
                    button1.SetActive(false);
                    button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDrop;
                    button2Label.text = TextDrop;

                    messageLabel.SetActive(false);
                    break;

                // Both buttons are used, as Accept and Refuse, with no farm_status check in this
                // case.
                case MateListManager.ListType.PublicInRequestMate:
                    button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameAccept;
                    button1Label.text = TextAccept;
                    button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameRefuse;
                    button2Label.text = TextRefuse;

                    messageLabel.SetActive(false);
                    break;

                // Branches on mate_status. A status of 1 gives Visit and Dissolve, and 2 gives
                // Demand, each only when farm_status is true and showing the no-farm text
                // otherwise. A status of 3 hides both buttons and shows the not-entered text. Any
                // other status leaves the buttons untouched.
                case MateListManager.ListType.OtherMate:
                    if (Convert.ToInt32(mateParam[ApiRecieveDataKeyMateStatus]) == (int)EMainMateStatus.DalsanixMate)
                    {
                        if (Convert.ToBoolean(mateParam[ApiRecieveDataKeyFarmStatus]))
                        {
                            button1.SetActive(true);
                            button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
                            button1Label.text = TextVisit;
                            button2.SetActive(true);
                            button2.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDissolve;
                            button2Label.text = TextDissolve;

                            messageLabel.SetActive(false);
                        }
                        else
                        {
                            button1.SetActive(false);
                            button2.SetActive(false);

                            messageLabel.SetActive(true);
                            messageLabel.GetComponent<UILabel>().text = TextNoFarmMessage;
                        }
                    }
                    else if (Convert.ToInt32(mateParam[ApiRecieveDataKeyMateStatus]) == (int)EMainMateStatus.NoDalsanixMate)
                    {
                        if (Convert.ToBoolean(mateParam[ApiRecieveDataKeyFarmStatus]))
                        {
                            button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameDemand;
                            button1Label.text = TextDemand;
                            button2.SetActive(false);

                            messageLabel.SetActive(false);
                        }
                        else
                        {
                            button1.SetActive(false);
                            button2.SetActive(false);
                            messageLabel.SetActive(true);
                            messageLabel.GetComponent<UILabel>().text = TextNoFarmMessage;
                        }
                    }
                    else if (Convert.ToInt32(mateParam[ApiRecieveDataKeyMateStatus]) == (int)EMainMateStatus.NoEntry)
                    {
                        button1.SetActive(false);
                        button2.SetActive(false);

                        messageLabel.SetActive(true);
                        messageLabel.GetComponent<UILabel>().text = TextNoEntryMessage;
                    }
                    break;
            }
        }

        /// <summary>
		/// 見学ボタン  
		/// </summary>
		public void OnVisitButton()
        {
            // Passes the record given to SetParam; before SetParam is called, both fields are
            // null.
            this.mateListManager.OnVisitButton(this.mateParam);
		}

		/// <summary>
		/// 友だち申請ボタン  
		/// </summary>
		private void OnDemandButton()
        {
            this.mateListManager.OnDemandButton(this.mateParam);
		}

		/// <summary>
		/// 申請の取下げボタン  
		/// </summary>
		private void OnDropButton()
        {
            this.mateListManager.OnDropButton(this.mateParam);
		}

		/// <summary>
		/// 友だち承認ボタン  
		/// </summary>
		private void OnAcceptButton()
		{
			this.mateListManager.OnAcceptButton(this.mateParam);
		}

		/// <summary>
		/// 友だち拒否ボタン  
		/// </summary>
		private void OnRefuseButton()
        {
            this.mateListManager.OnRefuseButton(this.mateParam);
		}

		/// <summary>
		/// 友だち解除ボタン 
		/// </summary>
		public void OnDissolveButton()
        {
            // Both the PublicMate and the OtherMate Dissolve buttons end up here.
            this.mateListManager.OnDissolveButton(this.mateParam);
		}

		/// <summary>
		/// 勧誘見学ボタン
		/// </summary>
		public void OnTrialVisitButton()
        {
            // Forwards the stored record to the manager's trial-visit handler.
            this.mateListManager.OnTrialVisitButton(this.mateParam);
		}
	}
}
