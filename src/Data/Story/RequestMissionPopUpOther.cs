/*
 * Fills a request-mission popup in one of three layouts chosen by the category passed to SetParam:
 * tutorial (2), hunt (4) or any other value. SetParam first reads the mission type and the item
 * fields from "mission_list". It then sets the title, message text, count label, clear icon and
 * unattainment button for the chosen layout. Finally the normal layout loads the item image
 * through LoadImage, the hunt layout loads "mission_detail_image" into the hunt icon, and the
 * tutorial layout swaps the tutorial icon's sprite. Awake must run first, because every widget
 * SetParam touches is looked up there by child name.
 */
using UnityEngine;
using System.Collections;
using CommonSystem;
using System;
using System.Collections.Generic;

namespace Story.Mission
{
	/// <summary>
	/// リクエストミッションポップアップOther.
	/// </summary>
	/// <remarks>
	/// アトリエに作品をお願いしよう(MissionType = 8)
	/// ペロを獲得しよう(MissionType = 2)
	/// アイテムをグレードアップさせよう(MissionType = 1)
	/// お掃除をしよう(MissionType = 4)
	/// ちょうちょをつかまえよう(MissionType = 6)
	/// ホームパーティーをしよう(MissionType = 7)
	/// 仲間をお手伝いしよう(MissionType = 5)を処理する
	/// </remarks>
	public class RequestMissionPopUpOther : MonoBehaviour
	{
		/// <summary>
		/// オブジェクト名：アイテム画像オブジェクト名
		/// </summary>
		private const string ObjectNameItemImage = "ItemImage";
		/// <summary>
		/// オブジェクト名：タイトルラベル名
		/// </summary>
		private const string ObjectNameTitleLabel = "TitleLabel";
		/// <summary>
		/// オブジェクト名：交換メッセージオブジェクト名
		/// </summary>
		private const string ObjectNameMessageLabel = "MessageLabel";
		/// <summary>
		/// オブジェクト名：リクエスト数ラベル名
		/// </summary>
		private const string ObjectNameRequestCountLabel = "RequestCountLabel";
		/// <summary>
		/// オブジェクト名：達成アイコン名
		/// </summary>
		private const string ObjectNameClearIcon = "ClearIcon";
		/// <summary>
		/// オブジェクト名：未達成ボタン名
		/// </summary>
		private const string ObjectNameUnattainmentButton = "UnattainmentButton";
		/// <summary>
		/// オブジェクト名：ボタンラベル名
		/// </summary>
		private const string ObjectNameUnattainmentButtonLabel = "ButtonLabel";
		/// <summary>
		/// オブジェクト名：チュートリアルミッションアイコン名
		/// </summary>
		private const string ObjectNameTutorialMissionIcon = "TutorialMissionIcon";
		/// <summary>
		/// オブジェクト名：ハンターミッションアイコン名
		/// </summary>
		private const string ObjectNameHuntMissionIcon = "HuntMissionIcon";

		/// <summary>
		/// テキスト：アトリエメッセージ
		/// </summary>
		private const string TextMessageAtelier = "{0}にアトリエで作品を作ってもらおう！";
		/// <summary>
		/// テキスト：掃除メッセージ
		/// </summary>
		private const string TextMessageCleaning = "[5c4a54]おそうじを[f7398e]{0}回[5c4a54]しよう！";
		/// <summary>
		/// テキスト：畑メッセージ
		/// </summary>
		private const string TextMessageFarm = "[5c4a54]畑で[f7398e]ペロ[5c4a54]を獲得しよう！";
		/// <summary>
		/// テキスト：グレードアップメッセージ
		/// </summary>
		private const string TextMessageGradeUp = "[5c4a54]{0}\nを[f7398e]グレードアップ[5c4a54]させよう！";
		/// <summary>
		/// テキスト：仲間のお手伝いメッセージ
		/// </summary>
		private const string TextMessageMateHelp = "[5c4a54]仲間を[f7398e]お手伝い[5c4a54]しよう！";
		/// <summary>
		/// テキスト：ちょうちょメッセージ
		/// </summary>
		private const string TextMessageButterfly = "[f7398e]ちょうちょ[5c4a54]を{0}回つかまえよう！";
		/// <summary>
		/// テキスト：パーティーメッセージ
		/// </summary>
		private const string TextMessageParty = "[f7398e]ホームパーティーを{0}回[5c4a54]しよう！";
		/// <summary>
		/// テキスト：掃除ハンターメッセージ
		/// </summary>
		private const string TextMessageHuntCleaning = "[5c4a54]お掃除を{0}回しよう";
		/// <summary>
		/// テキスト：畑ハンターメッセージ
		/// </summary>
		private const string TextMessageHuntFarm = "[5c4a54]作物を{0}回収穫しよう";
		/// <summary>
		/// テキスト：ちょうちょハンターメッセージ
		/// </summary>
		private const string TextMessageHuntButterfly = "[5c4a54]ちょうちょを{0}回捕まえよう";
		/// <summary>
		/// テキスト：アトリエボタンラベル
		/// </summary>
		private const string TextButtonLabelAtelier = "カレを探す";
		/// <summary>
		/// テキスト：拡張ラベル
		/// </summary>
		private const string TextButtonLabelExtension = "拡張する";
		/// <summary>
		/// テキスト：家具ラベル
		/// </summary>
		private const string TextButtonLabelShop = "家具を購入";

		/// <summary>
		/// アイテム画像オブジェクト
		/// </summary>
		private GameObject itemImage;
		/// <summary>
		/// タイトルラベル
		/// </summary>
		private UILabel titleLabel;
		/// <summary>
		/// メッセージラベル
		/// </summary>
		private UILabel messageLabel;
		/// <summary>
		/// リクエスト数ラベル
		/// </summary>
		private UILabel requestCountLabel;
		/// <summary>
		/// 達成アイコンオブジェクト
		/// </summary>
		private GameObject clearIcon;
		/// <summary>
		/// 未達成ボタンオブジェクト
		/// </summary>
		private GameObject unattainmentButton;
		/// <summary>
		/// チュートリアルミッションアイコン
		/// </summary>
		private GameObject tutorialMissionIcon;
		/// <summary>
		/// ハンターミッションアイコン
		/// </summary>
		private GameObject huntMissionIcon;

		/// <summary>
		/// アイテムカウント
		/// </summary>
		private int itemCount;

		/// <summary>
		/// ミッションパラメータ
		/// </summary>
		private IDictionary missionParam;

		/// <summary>
		/// ミッションタイプ
		/// </summary>
		private int missionType;

		/// <summary>
		/// アイテムID
		/// </summary>
		private int itemId;

		/// <summary>
		/// これにするとハウスアイテムの画像が見られる
		/// </summary>
		private int houseItemId;

		/// <summary>
		/// 初期化処理。
		/// </summary>
		void Awake ()
		{
			// 各オブジェクト取得
			itemImage = transform.FindChild (ObjectNameItemImage).gameObject;
			// Each FindChild lookup throws if the named child is missing from the prefab, so
			// renaming a child object means renaming the matching constant.
			titleLabel = transform.FindChild (ObjectNameTitleLabel).gameObject.GetComponent<UILabel> ();
			messageLabel = transform.FindChild (ObjectNameMessageLabel).gameObject.GetComponent<UILabel> ();
			requestCountLabel = transform.FindChild (ObjectNameRequestCountLabel).gameObject.GetComponent<UILabel> ();
			clearIcon = transform.FindChild (ObjectNameClearIcon).gameObject;
			unattainmentButton = transform.FindChild (ObjectNameUnattainmentButton).gameObject;
			tutorialMissionIcon = transform.FindChild(ObjectNameTutorialMissionIcon).gameObject;
			huntMissionIcon = transform.FindChild(ObjectNameHuntMissionIcon).gameObject;
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start ()
		{
		
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{

		}

		/// <summary>
		/// Sets the parameter.
		/// </summary>
		/// <param name="dictionary">Dictionary.</param>
		public void SetParam (IDictionary dictionary, int missionCategoryType)
		{
			missionParam = dictionary;
			// The type id is converted through Int16 and widened to int. It selects the message
			// text in the normal and hunt layouts and the icon sprite in the tutorial layout.
			missionType = Convert.ToInt16 (missionParam ["mission_type_id"]);

			// コンテンツIDにより各リスト取得
			IList missionList = (IList)missionParam ["mission_list"];
			// These locals default to empty strings and zero counts. If "mission_list" is empty
			// they keep those values, so in the normal layout ownCount 0 >= conditionCount 0 shows
			// the clear icon.
			string itemName = string.Empty;
			int ownCount = 0;
			int conditionCount = 0;
			string itemImagePath = string.Empty;
			string chara_name = string.Empty;
			// 各データ取得
			AotSafe.ForEach<IDictionary> (missionList, (missionData) => {
				// Each entry overwrites the same locals and the itemId and houseItemId fields, so
				// with several entries only the last entry's values remain after the loop. A null
				// value converts to 0.
				itemId = System.Convert.ToInt32 (missionData ["m_item_id"]);
				itemName = (string)missionData ["name"];
				ownCount = System.Convert.ToInt32 (missionData ["own_count"]);
				conditionCount = System.Convert.ToInt32 (missionData ["condition_count"]);
				itemImagePath = (string)missionData ["item_image"];
				houseItemId = System.Convert.ToInt32 (missionData ["m_house_item_id"]);
			});

			// Only mission type 8 sets this flag. In the hunt layout the button is hidden
			// regardless of it.
			bool isUnattainmentButton = false;
			// 2: チュートリアルミッション
			if (missionCategoryType != 2) {
				// The normal and hunt layouts both hide the tutorial icon and read the character
				// name and title from the mission data.
				tutorialMissionIcon.SetActive(false);


				chara_name = (string)missionParam ["chara_name"];
				/**********	タイトル	**********/
				titleLabel.text = (string)missionParam ["mission_name"];

				// 4: ハンターミッション
				if(missionCategoryType != 4){
					string chara = (string)missionParam ["chara_name"];
					// In the normal layout only type 8 shows the own/condition count label; every
					// other type shows only a message.
					bool isRequestCountLabelActive = false;
					/**********	メッセージ	**********/
					switch (missionType) {
					// A type id with no case, such as 3, leaves the message label with whatever
					// text it already held.
					case 1: // アイテムグレードアップ
						messageLabel.text = string.Format (TextMessageGradeUp, itemName);
						break;
					case 2: // 作物

							messageLabel.text = TextMessageFarm;
						break;
					case 4: // お掃除
						messageLabel.text = string.Format (TextMessageCleaning, conditionCount.ToString ());
						break;
					case 5: // 「仲間をお手伝い」
						messageLabel.text = TextMessageMateHelp;
						break;
					case 6: // ちょうちょ
						messageLabel.text = string.Format (TextMessageButterfly, conditionCount.ToString ());
						break;
					case 7: // パーティー
						messageLabel.text = string.Format (TextMessageParty, conditionCount.ToString ());
						break;
					case 8: // アトリエ（ユーザー発注）
						messageLabel.text = string.Format (TextMessageAtelier, chara_name);
						// Type 8 alone swaps the button sprite and lets the button appear while
						// the mission is unfinished.
						unattainmentButton.GetComponent<UISprite>().spriteName = "BtnMissionSearch";
						isRequestCountLabelActive = true;
						isUnattainmentButton = true;
						break;
					}
					// リクエスト数アクティブ指定
					if (isRequestCountLabelActive) {
						// For example, ownCount 2 and conditionCount 5 display "2/5".
						requestCountLabel.gameObject.SetActive (true);
						requestCountLabel.text = ownCount.ToString () + "/" + conditionCount.ToString ();
					} else {
						requestCountLabel.gameObject.SetActive (false);
					}
					/**********	達成アイコン	**********/
					if (ownCount >= conditionCount) {
						// A met condition shows the clear icon and hides the button. An unmet one
						// shows the button only when the switch above set the flag, which means
						// only for type 8.
						clearIcon.SetActive (true);
						unattainmentButton.SetActive (false);
					} else {
						clearIcon.SetActive (false);
						unattainmentButton.SetActive (isUnattainmentButton);
					}

					// The item image loads only in the normal layout, after the counts and icons
					// are set.
					LoadImage(itemImagePath);

					// The hunt icon is hidden here and shown only in the hunt branch.
					huntMissionIcon.SetActive(false);
				} else {
					// In the hunt layout, types 2, 4, 6 and 8 show the count label, and types 2, 4
					// and 6 take their wording from the hunt texts.
					string huntCharacterName = (string)missionParam["chara_name"];
					bool isHuntRequestCountLabelActive = false;
					/****************
					現在の数取得
					******************/
					if(GameObject.Find("MissionCheckController(Clone)") != null)
					{
						// GameObject.Find returns only active objects, so an inactive or absent
						// controller leaves ownCount at the mission data value.
						GameObject missionCheckController = GameObject.Find("MissionCheckController(Clone)").gameObject;
						// The controller's count replaces the data value only when it is above
						// zero. An API count of 3 with a controller count of 5 shows 5, while a
						// controller count of 0 keeps 3.
						if(missionCheckController.GetComponent<StoryMissionCheckController>().GetHuntMissionOwnCount() > 0)
						{
							ownCount = missionCheckController.GetComponent<StoryMissionCheckController>().GetHuntMissionOwnCount();
						}
					}
					/**********	メッセージ	**********/
					switch (missionType) {
						case 1: // アイテムグレードアップ
							messageLabel.text = string.Format (TextMessageGradeUp, itemName);
							break;
						case 2: // 作物
							messageLabel.text = string.Format (TextMessageHuntFarm, conditionCount.ToString ());
							isHuntRequestCountLabelActive = true;
							break;
						case 4: // お掃除
							messageLabel.text = string.Format (TextMessageHuntCleaning, conditionCount.ToString ());
							isHuntRequestCountLabelActive = true;
							break;
						case 5: // 「仲間をお手伝い」
							messageLabel.text = TextMessageMateHelp;
							break;
						case 6: // ちょうちょ
							messageLabel.text = string.Format (TextMessageHuntButterfly, conditionCount.ToString ());
							isHuntRequestCountLabelActive = true;
							break;
						case 7: // パーティー
							messageLabel.text = string.Format (TextMessageParty, conditionCount.ToString ());
							break;
						case 8: // アトリエ（ユーザー発注）
							messageLabel.text = string.Format (TextMessageAtelier, huntCharacterName);
							unattainmentButton.GetComponent<UISprite>().spriteName = "BtnMissionSearch";
							isHuntRequestCountLabelActive = true;
							isUnattainmentButton = true;
							break;
					}
					// リクエスト数アクティブ指定
					if (isHuntRequestCountLabelActive) {
						// For example, a controller count of 7 and conditionCount 10 display
						// "7/10".
						requestCountLabel.gameObject.SetActive (true);
						requestCountLabel.text = ownCount.ToString () + "/" + conditionCount.ToString ();
					} else {
						requestCountLabel.gameObject.SetActive (false);
					}
					/**********	未達成ボタン	**********/
					unattainmentButton.SetActive (false);
					/**********	達成アイコン	**********/
					if (ownCount >= conditionCount) {
						// The clear icon follows the possibly replaced ownCount, so the
						// controller's count alone can mark a hunt mission as achieved.
						clearIcon.SetActive (true);
					} else {
						clearIcon.SetActive (false);
					}
					// アイコン表示
					huntMissionIcon.SetActive(true);
					// The hunt icon's current local position is passed twice, together with its
					// current scale; both are read before the coroutine starts.
					StartCoroutine (NGUIImageSetter.ImgSetUrl((string)missionParam["mission_detail_image"], huntMissionIcon, huntMissionIcon.transform.localPosition, huntMissionIcon.transform.localPosition,huntMissionIcon.transform.localScale));
				}
			} else {
				// チュートリアルミッション表示
				tutorialMissionIcon.SetActive(true);
				// 各値非表示
				messageLabel.text = string.Empty;
				// The tutorial layout hides the message text, count label, clear icon and button,
				// leaving only the title and the icon.
				requestCountLabel.gameObject.SetActive (false);
				clearIcon.SetActive (false);
				unattainmentButton.SetActive (false);

				chara_name = (string)missionParam ["chara_name"];
				/**********	タイトル	**********/
				titleLabel.text = (string)missionParam ["mission_name"];
				// アイコンボタン画像切替
				string path = "IconTutoMission1";
				// The sprite name defaults to "IconTutoMission1", so type 8 and any unlisted type
				// share the cleaning icon. For example, type 6 selects "IconTutoMission5".
				switch (missionType) {
					case 1: // アイテムグレードアップ
						path = "IconTutoMission3";
						break;
					case 2: // 作物
						path = "IconTutoMission2";
						break;
					case 4: // お掃除
						path = "IconTutoMission1";
						break;
					case 5: // 「仲間をお手伝い」
						path = "IconTutoMission4";
						break;
					case 6: // ちょうちょ
						path = "IconTutoMission5";
						break;
					case 7: // パーティー
						path = "IconTutoMission6";
						break;
				}
				tutorialMissionIcon.GetComponent<UISprite> ().spriteName = path;
				// After the sprite swap, MakePixelPerfect resizes the widget to fit the new sprite
				// when a UIWidget is present; without one, the icon's scale is reset to one.
				UIWidget tutorialWidget = tutorialMissionIcon.transform.GetComponent<UIWidget> ();
				if (tutorialWidget != null) {
					tutorialWidget.MakePixelPerfect ();
				} else {
					tutorialMissionIcon.transform.localScale = Vector3.one;
				}
				// After SetParam at most one of the tutorial and hunt icons is active: the normal
				// layout hides both, and each other layout shows only its own.
				huntMissionIcon.SetActive(false);
			}
		}

		/// <summary>
		/// Chooses the item image source: by default a thumbnail name built from the houseItemId
		/// left by the last "mission_list" entry, replaced by the passed item path when that is
		/// non-empty. For example, houseItemId 12 with an empty path yields the fixed prefix plus
		/// "12_thumb.png".
		/// </summary>
		private void LoadImage (string itemImagePath)
		{
			string imagePath = string.Format("{0}{1}",
											 "http://assets.example/public_api/house_item_image/",
											 houseItemId + "_thumb.png");
			if(!string.IsNullOrEmpty(itemImagePath)) {
				imagePath = itemImagePath;
			}

			string path = imagePath;
			
			Debug.Log (path);
			// Position and scale are copied before the download starts and passed on, with the
			// same position given twice, so they reflect the layout at call time.
			Vector3 position = new Vector3(itemImage.transform.localPosition.x, itemImage.transform.localPosition.y, itemImage.transform.localPosition.z);
			Vector3 scale = itemImage.transform.localScale;
			// The coroutine runs on this component, so it stops if this object is destroyed or
			// deactivated before the image arrives.
			StartCoroutine (NGUIImageSetter.ImgSetUrl (path, itemImage, position, position, scale));
		}
	}
}
