/*
 * Fills one row of the assist-history list from a dictionary describing a mate. Awake caches the
 * row's child widgets by fixed names under BasePanel and ButtonPanel. The owner then calls
 * SetParam with the mate data and the MateListManager. SetParam chooses the pet and character
 * icons, starts the avatar image download and formats the date, point and login labels. It shows
 * the visit button only for qualifying mates. OnVisitButton later hands the same dictionary back
 * to the manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.Mate {
	public class AssistHistoryObjectController : MonoBehaviour {
		/// <summary>
		/// These are compared against the integer mate_status field. Only DalsanixMate can enable
		/// the visit button.
		/// </summary>
		public enum EMainMateStatus {
			DalsanixMate = 1,
			NoDalsanixMate = 2,
			NoEntry = 3,
		}

		const string ApiRecieveDataKeyId = "sns_id";
		const string ApiRecieveDataKeyLastName = "last_name";
		const string ApiRecieveDataKeyFirstName = "first_name";
		const string ApiRecieveDataKeyLastLogin = "last_login";
		const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
		const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
		const string ApiRecieveDataKeyTownLevelId = "town_level_id";
		const string ApiRecieveDataKeyAvatarUrl = "avatar_url";
		const string ApiRecieveDataKeyCharm = "charm";
		const string ApiRecieveDataKeyMCharaId = "m_chara_id";
		const string ApiRecieveDataKeyMPetAvatarId = "m_pet_avatar_id";
		const string ApiRecieveDataKeyAvatarPetId = "avatar_pet_id";
		const string ApiRecieveDataKeyPetType = "pet_type";
		const string ApiRecieveDataKeyTotalFarmPoint = "total_farm_point";
		const string ApiRecieveDataKeyMateStatus = "mate_status";
		const string ApiRecieveDataKeyFarmStatus = "farm_status";
		const string ApiRecieveDataKeyAssistDate = "assist_date";
		const string ApiRecieveDataKeyAssistPoint = "assist_point";
		const string ApiRecieveDataKeyAssitTimeShort = "assist_time_short_count";
		const string ApiRecieveDataKeySpecialStage = "special_flag";
		const string ApiRecieveDataKeyTotalSpFarmPoint = "total_special_farm_point";
		const string ApiRecieveDataKeyRouteType = "route_type";
		const string ObjectNameMateImage = "MateImage";
		const string ObjectNameMatePetIcon = "MatePetIcon";
		const string ObjectNameBasePanel = "BasePanel";
		const string ObjectNameMateNameLabel = "MateNameLabel";
		const string ObjectNameCharaIcon = "CharaIcon";
		const string ObjectNameRouteLabel = "RouteLabel";
		const string ObjectNameLoginLabel = "LoginLabel";
		const string ObjectNameFarmPointLabel = "FarmPointLabel";
		const string ObjectNameAssistDateLabel = "AssistDateLabel";
		const string ObjectNameAssistPointLabel = "AssistPointLabel";
		const string ObjectNameTimeShortCountLabel = "TimeShortCountLabel";
		const string ObjectNameButtonPanel = "ButtonPanel";
		const string ObjectNameButton1 = "Button1";
		const string ObjectNameButtonLabel = "ButtonLabel";
		const string ObjectNameMessageLabel = "MessageLabel";
		const string ResourceNamePetIcon = "IconFriendPet";
		const string ResourceNameCharaIcon = "IconFriendChara";
		const string ResourceNameGenericIcon = "GenericIcon";
		const string ResourceNameComplexIcon = "IconComplex";
		const string TextLogin = "ログイン:{0}";
		const string TextVisit = "遊びに行く";
		const string TextAssistDate = "{0}月{1}日{2:00}:{3:00}にお手伝い";
		const string TextFarmPoint = "収穫pt:{0}";
		const string TextAssistPoint = "収穫ptUP:{0}";
		const string TextTimeShortCount = "作物時短:{0}";
		const string TextSpecialFarmPoint = "Sp収穫pt:{0}";
		const string TextFunctionNameVisit = "OnVisitButton";

		private GameObject mateImage;
		private UISprite matePetIcon;
		private UILabel mateNameLabel;
		private UISprite charaIcon;
		private GameObject routeLabel;
		private UILabel mateLoginLabel;
		private UILabel mateFarmPointLabel;
		private UILabel assistDateLabel;
		private UILabel assistPointLabel;
		private UILabel timeShortCountLabel;
		private GameObject button1;
		private UILabel button1Label;

		private IDictionary mateParam;
		private MateListManager mateListManager;

		/// <summary>
		/// Every lookup assumes the exact child names and nesting from the prefab. If a node is
		/// missing, FindChild gives null and the chained .gameObject throws. Awake runs on
		/// instantiation, before SetParam is called.
		/// </summary>
		private void Awake() {
			GameObject basePanel = base.transform.FindChild(ObjectNameBasePanel).gameObject;
			mateImage = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMateImage).gameObject;
			matePetIcon = basePanel.transform.FindChild("Icon").transform.FindChild(ObjectNameMatePetIcon).gameObject.GetComponent<UISprite>();
			mateNameLabel = basePanel.transform.FindChild(ObjectNameMateNameLabel).gameObject.GetComponent<UILabel>();
			charaIcon = basePanel.transform.FindChild(ObjectNameCharaIcon).gameObject.GetComponent<UISprite>();
			routeLabel = basePanel.transform.FindChild(ObjectNameRouteLabel).gameObject;
			mateLoginLabel = basePanel.transform.FindChild(ObjectNameLoginLabel).gameObject.GetComponent<UILabel>();
			mateFarmPointLabel = basePanel.transform.FindChild(ObjectNameFarmPointLabel).gameObject.GetComponent<UILabel>();
			assistDateLabel = basePanel.transform.FindChild(ObjectNameAssistDateLabel).gameObject.GetComponent<UILabel>();
			assistPointLabel = basePanel.transform.FindChild(ObjectNameAssistPointLabel).gameObject.GetComponent<UILabel>();
			timeShortCountLabel = basePanel.transform.FindChild(ObjectNameTimeShortCountLabel).gameObject.GetComponent<UILabel>();
			GameObject buttonPanel = base.transform.FindChild(ObjectNameButtonPanel).gameObject;
			button1 = buttonPanel.transform.FindChild(ObjectNameButton1).gameObject;
			button1Label = (button1.transform.FindChild(ObjectNameButtonLabel).gameObject).GetComponent<UILabel>();
		}

		public void SetParam(IDictionary dictionary, MateListManager manager) {
			mateParam = dictionary;
			mateListManager = manager;
			// pet_type and avatar_pet_id build the sprite name. For example, type 2 and id 5 give
			// "IconFriendPet2_5".
			int petType = Convert.ToInt32(mateParam[ApiRecieveDataKeyPetType]);
			int petId = Convert.ToInt32(mateParam[ApiRecieveDataKeyAvatarPetId]);

			if (0 < petType) {
				matePetIcon.spriteName = ResourceNamePetIcon + Convert.ToString(petType) + "_" + Convert.ToString(petId);
			}
			else {
				// The pet icon is hidden through alpha rather than deactivated, so it still keeps
				// its place in the layout.
				matePetIcon.alpha = 0;
			}

			// Convert.ToInt16 throws OverflowException for ids above 32767.
			int charaId = Convert.ToInt16(mateParam[ApiRecieveDataKeyMCharaId]);
			// An absent or empty special_flag counts as false. Any nonzero value counts as true.
			bool charaIsSpecial = (Helper.IsEmpty(mateParam, ApiRecieveDataKeySpecialStage) ? false : Convert.ToInt32(mateParam[ApiRecieveDataKeySpecialStage]) == 0 ? false : true);
			// route_type selects the character icon. Value 0 uses the per-character sprite, 1 uses
			// the generic icon, 2 uses the complex icon, and any other value leaves the sprite as
			// set in the prefab.
			int specialIconSuffix = Helper.IsEmpty(mateParam, ApiRecieveDataKeyRouteType) ? 0 : Convert.ToInt32(mateParam[ApiRecieveDataKeyRouteType]);

			if (specialIconSuffix == 0) {
				if (0 < charaId) {
					string spSub = charaIsSpecial ? "Sp" : string.Empty;
					// For example, chara id 3 with the special flag set gives
					// "IconFriendChara3Sp".
					charaIcon.spriteName = ResourceNameCharaIcon + Convert.ToString(charaId) + spSub;
				} else {
					// With no character, the icon and the route label are both hidden.
					charaIcon.alpha = 0;
					routeLabel.SetActive(false);
				}
			} else if (specialIconSuffix == 1) {
				charaIcon.spriteName = ResourceNameGenericIcon;
			} else if (specialIconSuffix == 2) {
				charaIcon.spriteName = ResourceNameComplexIcon;
			}

			string avatarUrl = Convert.ToString(mateParam[ApiRecieveDataKeyAvatarUrl]);
			// The avatar image is fetched asynchronously. It lands on MateImage at its current
			// position and scale.
			StartCoroutine(NGUIImageSetter.ImgSetUrl(avatarUrl, mateImage, mateImage.transform.localPosition, mateImage.transform.localPosition, mateImage.transform.localScale));

			// Convert.ToDateTime throws if assist_date is missing or cannot be parsed.
			DateTime date = Convert.ToDateTime(mateParam[ApiRecieveDataKeyAssistDate]);
			mateNameLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyFirstName]);
			// last_login is cast directly, so it must arrive as a string. Null simply produces an
			// empty value.
			mateLoginLabel.text = string.Format(TextLogin, (string)mateParam[ApiRecieveDataKeyLastLogin]);
			// Hour and minute are zero-padded, so 9:05 shows as "09:05".
			assistDateLabel.text = string.Format(TextAssistDate, date.Month, date.Day, date.Hour, date.Minute);
			assistPointLabel.text = string.Format(TextAssistPoint, Convert.ToInt32(mateParam[ApiRecieveDataKeyAssistPoint]));
			timeShortCountLabel.text = string.Format(TextTimeShortCount, Convert.ToInt32(mateParam[ApiRecieveDataKeyAssitTimeShort]));
			// The special farm total is shown only when both PlayerPrefs keys exist and both equal
			// 1. Otherwise the normal total is used.
			if (PlayerPrefs.HasKey("dalsanix_is_special_stage")
				&& PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1
				&& PlayerPrefs.HasKey("dalsanix_play_stage_type")
				&& PlayerPrefs.GetInt("dalsanix_play_stage_type") == 1) {
				mateFarmPointLabel.text = string.Format(TextSpecialFarmPoint, Convert.ToInt32(mateParam[ApiRecieveDataKeyTotalSpFarmPoint]));
			}
			else {
				mateFarmPointLabel.text = string.Format(TextFarmPoint, Convert.ToInt32(mateParam[ApiRecieveDataKeyTotalFarmPoint]));
			}

			// farm_status goes through Convert.ToBoolean, which accepts a bool, a nonzero number
			// or the string "True".
			if (Convert.ToInt32(mateParam[ApiRecieveDataKeyMateStatus]) == (int)EMainMateStatus.DalsanixMate && Convert.ToBoolean(mateParam[ApiRecieveDataKeyFarmStatus])) {
				button1.SetActive(true);
				// The button is pointed at this class's visit handler by name, so renaming
				// OnVisitButton breaks the click.
				button1.GetComponent<UIButtonMessage>().functionName = TextFunctionNameVisit;
				button1Label.text = TextVisit;
			} else {
				button1.SetActive(false);
			}
		}

		/// <summary>
		/// This relies on SetParam having stored both the manager and the mate dictionary. Before
		/// that call, mateListManager is null.
		/// </summary>
		public void OnVisitButton() {
			mateListManager.OnVisitButton(mateParam);
		}
	}
}
