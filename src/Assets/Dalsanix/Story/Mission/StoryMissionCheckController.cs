/*
 * Places a mission icon and a farm-point fever icon in a shared list panel under the anchor, and
 * opens the popups behind them. Start and ReLoadMissionIcon call the mission API through the
 * StoryMissonAccess component on this same object while the stored mission flag is 1.
 * SetStoryMissionParam stores a received list and builds the icon on the next frame. Tapping the
 * icon either changes scene or runs DisplayStoryMissionPopUp, which builds the popup base and
 * detail panel that DisplayMissionList fills per mission type and that createCharaAvatar pairs
 * with a cloned character. missionList, storyMissionType and the fever fields are shared state
 * read by every later step, so the icon must be built before the popup is opened.
 */
using UnityEngine;
using System.Collections;

namespace Dalsanix.Story.Mission {

	public class StoryMissionCheckController : MonoBehaviour {
		//アバター名
		public const string CreateAvatarName = "RequestMissionPopupAvatar";
		// アンカーの親
		public GameObject AnchorParent;

		/// <summary>
		/// Fallback prefab that createCharaAvatar clones when no object tagged CharaAvatar has a
		/// controller whose CharaId matches the route id.
		/// </summary>
		public GameObject CharaAvatarObject;
		/// <summary>
		/// Avatar id from the last received mission data; createCharaAvatar passes it to the
		/// fallback clone as CharaSnsId.
		/// </summary>
		private string storyMissionCharaAvatarId = "";
		
		//ストーリーミッション
		private GameObject popUpWindow;
		/// <summary>
		/// Popup frame created once by DisplayStoryMissionPopUp and reused until the left or right
		/// button destroys it and resets this field to null.
		/// </summary>
		private GameObject popUpMissionBase;
		private GameObject feverPopUpWindow;
		/// <summary>
		/// Recreated under popUpMissionBase on each DisplayStoryMissionPopUp call;
		/// DisplayMissionList writes into its children, so it must exist before that method runs.
		/// </summary>
		private GameObject detailPanel;
		/// <summary>
		/// Panel whose Grid child holds both the mission button and the fever button; either path
		/// creates it when the field is null or refers to a destroyed object.
		/// </summary>
		private GameObject missionListPanel;
		
		//限定ミッション
		private GameObject requestDetailPanel;
		private GameObject popUpRequestMissionBase;
		/// <summary>
		/// Clone shown beside the mission popup. It survives between calls, so createCharaAvatar
		/// reuses it when no tagged match is found, and OnRightButton destroys it.
		/// </summary>
		private GameObject charaAvatar;
		private GameObject charaConversationWindow;
		private GameObject getItemTitleLabel;
		
		//APIアクセス
		private StoryMissonAccess storyMissonAccess;

		//mission type / 1 = アバターミッション  2 = 収穫ptミッション  4 = Sp収穫ptミッション
		private int storyMissionType = 0;
		
		//mission data
		private System.Collections.IList missionList;
		
		//最後に選択した限定ミッションのカテゴリータイプ
		private int displayRequestMissionCategoryType = 1;
		
		//ポイントミッション条件数
		private int pointMissionConditionCount;

		// ファーム効果pt増加フィーバー用のフィールドここから
		private bool isFarmPointFever = false;					//ファーム効果ptフィーバー中か否か

		private int feverTypeId = 0;							//ファーム効果ptフィーバー種別ID
		private int feverFarmPointAddValue = 0;					//ファーム効果ptフィーバー増加量
		/// <summary>
		/// Stored in hundredths: DisplayTownFarmFeverPopUp multiplies it by 0.01, so 150 is shown
		/// as 1.5倍.
		/// </summary>
		private int feverFarmPointMultiplyValue = 0;			//ファーム効果ptフィーバー増加率
		/// <summary>
		/// Compared with local DateTime.Now when the fever popup opens; the MinValue default gives
		/// a negative span, which is shown as zero.
		/// </summary>
		private System.DateTime feverEndTime = System.DateTime.MinValue;		//ファーム効果ptフィーバー終了時刻
		private string feverDecoImage = string.Empty;			//タウンデコレーション画像ID
		// ファーム効果pt増加フィーバー用のフィールドここまで


		void Start () {
			// A serialized AnchorParent takes priority; otherwise an object named Anchor is looked
			// up, and if none exists this line throws a NullReferenceException.
			if (AnchorParent == null) {
				AnchorParent = GameObject.Find("Anchor").gameObject;
			}
			// The API is called only while the stored mission flag is 1, which DisplayMissionList
			// writes; a missing key reads as 0 and skips the call.
			if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1) {
				ExecuteApi ();
			}
		}

		void Update () {
		}
		
		/// <summary>
		/// Stores the list and avatar id for later popups, then starts CheckMissionList by name to
		/// build the icon.
		/// </summary>
		public void SetStoryMissionParam(System.Collections.IList recieveList, string charaAvatarId){
			missionList = recieveList;
			storyMissionCharaAvatarId = charaAvatarId;
			StartCoroutine("CheckMissionList");
		}
		
		
		/// <summary>
		/// Builds the mission button for types 1, 2 and 4 and re-adds the fever button if a fever
		/// was recorded; the first yield defers all of this by one frame.
		/// </summary>
		private IEnumerator CheckMissionList () {
			yield return 0;
			if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1) {
				//mission type / 1 = アバターミッション  2 = 収穫ptミッション  4 = Sp収穫ptミッション
				storyMissionType = PlayerPrefs.GetInt("dalsanix_mission_type");
				// Any other stored type adds no mission button, though the fever branch below
				// still runs.
				if (storyMissionType == 1 || storyMissionType == 2 || storyMissionType == 4) {
					//MissionListPanel
					if (missionListPanel == false) {
						missionListPanel = (GameObject)Instantiate(Resources.Load ("Dalsanix/Story/DalsanixMissionListPanel") , Vector3.zero, Quaternion.identity);
						missionListPanel.layer = 0;
						missionListPanel.transform.parent = AnchorParent.transform;
						missionListPanel.transform.localPosition = new Vector3(-300, 140,-5);
						missionListPanel.transform.localScale = new Vector3(1, 1, 1);
						missionListPanel.name = "MissionListPanel";
					}
					// A new button is added on every run, placed under the panel's Grid child and
					// wired through UIButtonMessage to OnStoryMissionIcon on this object.
					GameObject missionListButton = (GameObject)Instantiate(Resources.Load ("Dalsanix/Story/DalsanixMissionListButton") , Vector3.zero, Quaternion.identity);
					missionListButton.layer = 0;
					missionListButton.transform.parent = missionListPanel.transform.FindChild ("Grid").gameObject.transform;
					missionListButton.transform.localPosition = new Vector3(0, 0, -5);
					missionListButton.transform.localScale = new Vector3(1, 1, 1);
					missionListButton.name = "01_MissionListButton";
					missionListButton.GetComponent<UIButtonMessage>().target = this.gameObject;
					missionListButton.GetComponent<UIButtonMessage>().functionName = "OnStoryMissionIcon";
					UISprite missionListButtonBackground = missionListButton.transform.FindChild ("Background").gameObject.GetComponent("UISprite") as UISprite;
					if(storyMissionType == 1){
						missionListButtonBackground.spriteName = "IconEveMissionAvatar";
					}
					else if(storyMissionType == 2){
						missionListButtonBackground.spriteName = "IconEveMissionFarm";
						// Each entry overwrites pointMissionConditionCount, so the last entry's
						// condition is the one AddPointMissionOwnCount compares against;
						// conditions 300 then 800 leave 800.
						for (int i = 0; i < missionList.Count; i++) {
							IDictionary missionInfo = (IDictionary)missionList[i];
							IDictionary mission = (IDictionary)missionInfo["farm_point"];
							pointMissionConditionCount = System.Convert.ToInt32 (mission["condition"]);
						}
					}
					else if(storyMissionType == 4){
						missionListButtonBackground.spriteName = "IconEveMissionSpecialFarm";
						for (int i = 0; i < missionList.Count; i++) {
							IDictionary missionInfo = (IDictionary)missionList[i];
							IDictionary mission = (IDictionary)missionInfo["farm_point"];
							// Entries that Helper.IsEmpty flags for condition leave the previous
							// count in place.
							if (!Helper.IsEmpty (mission, "condition")) {
								pointMissionConditionCount = System.Convert.ToInt32 (mission["condition"]);
							}
						}
					}
					GameObject missionClearIcon = missionListButton.transform.FindChild ("ClearIcon").gameObject;
					if (missionClearIcon) {
						// iconVisible is true while not everything is cleared, and that case hides
						// the clear icon. The icon therefore shows only when
						// StoryMissionClearCheck returns true; two entries with one still
						// uncleared keep it hidden.
						bool iconVisible = (StoryMissionClearCheck()) ? false : true;
						if (iconVisible) {
							missionClearIcon.SetActive (false);
						} else {
							missionClearIcon.SetActive (true);
						}
					}
					missionListPanel.transform.FindChild ("Grid").GetComponent<UIGrid>().Reposition();
				}
			}
			// A fever recorded earlier by CreateTownFarmFeverIcon is replayed with its stored
			// values, so a rebuilt panel gets its fever button back.
			if (isFarmPointFever) {
				CreateTownFarmFeverIcon(feverDecoImage, feverTypeId, feverFarmPointAddValue, feverFarmPointMultiplyValue, feverEndTime);
			}
		}
		
		// ファーム効果ptフィーバーアイコンをメニューリストに生成
		public void CreateTownFarmFeverIcon(string decoImage, int typeId, int addValue, int multiplyValue, System.DateTime endDateTime) {
			// Setting this flag lets CheckMissionList re-add the fever button after the panel is
			// rebuilt.
			isFarmPointFever = true;
			// A fever can arrive before any mission data, so the panel is created here with the
			// same settings as in CheckMissionList.
			if (!missionListPanel) {
				missionListPanel = (GameObject) Instantiate(Resources.Load ("Dalsanix/Story/DalsanixMissionListPanel") , Vector3.zero, Quaternion.identity);
				missionListPanel.layer = 0;
				missionListPanel.transform.parent = AnchorParent.transform;
				missionListPanel.transform.localPosition = new Vector3(-300, 140, -5);
				missionListPanel.transform.localScale = new Vector3(1, 1, 1);
				missionListPanel.name = "MissionListPanel";
			}
			GameObject feverListPanel = missionListPanel.transform.FindChild ("Grid").gameObject;
			// The name check keeps one fever button per panel, even though CheckMissionList calls
			// this again on each run.
			if (feverListPanel.transform.FindChild ("02_FeverButton") == null) {
				GameObject fesFarmFeverButton = (GameObject) Instantiate(Resources.Load ("Dalsanix/Story/DalsanixMissionListButton") , Vector3.zero, Quaternion.identity);
				fesFarmFeverButton.layer = 0;
				fesFarmFeverButton.transform.parent = feverListPanel.transform;
				fesFarmFeverButton.transform.localPosition = new Vector3(0, 0, -5);
				fesFarmFeverButton.transform.localScale = new Vector3(1, 1, 1);
				fesFarmFeverButton.name = "02_FeverButton";
				fesFarmFeverButton.GetComponent<UIButtonMessage>().target = this.gameObject;
				fesFarmFeverButton.GetComponent<UIButtonMessage>().functionName = "DisplayTownFarmFeverPopUp";
				UISprite iconBgSprite = fesFarmFeverButton.transform.FindChild ("Background").gameObject.GetComponent("UISprite") as UISprite;
				iconBgSprite.spriteName = "IconEveMissionFever";
			}
			// The values are stored after the button exists, and the popup reads them when opened;
			// re-calling with these same fields leaves them unchanged.
			feverDecoImage = decoImage;
			feverTypeId = typeId;
			feverFarmPointAddValue = addValue;
			feverFarmPointMultiplyValue = multiplyValue;
			feverEndTime = endDateTime;
			missionListPanel.transform.FindChild ("Grid").GetComponent<UIGrid>().Reposition();
		}

		//ストーリーミッションアイコンの処理
		public void OnStoryMissionIcon(){
			//ストーリーミッション再生開始
			if (PlayerPrefs.HasKey("is_must_play_dalsanix_story_mission_animation") && PlayerPrefs.GetInt("is_must_play_dalsanix_story_mission_animation") == 1) {
				// A stored value of 1 changes scene through a fade; any other value or a missing
				// key opens the popup instead.
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(53);
			}
			else {
				DisplayStoryMissionPopUp();
			}
		}

		public void DisplayStoryMissionPopUp () {
			// The general popup window is reused across calls and is only filled and shown below
			// when the mission type has no detail prefab.
			if (!popUpWindow) {
				popUpWindow = (GameObject)Instantiate(Resources.Load ("Prefab/DalsanixPopUpWindowDNGUI") , Vector3.zero, Quaternion.identity);
				popUpWindow.layer = 0;
				popUpWindow.transform.parent = AnchorParent.transform;
				popUpWindow.transform.localPosition = new Vector3(0, 0, -90);
				popUpWindow.transform.localScale = new Vector3(1, 1, 1);	
			}
			string detailPanelPath = string.Empty;
			// storyMissionType is set only by CheckMissionList, so opening this before that has
			// run leaves it at 0 and takes the error path below.
			if (storyMissionType == 1) {
				detailPanelPath = "Dalsanix/StoryMission/MissionPopUpAvatar";
			}
			else if (storyMissionType == 2 || storyMissionType == 4) {
				detailPanelPath = "Dalsanix/StoryMission/MissionPopUpFarmPoint";
			}
			if (string.IsNullOrEmpty (detailPanelPath)) {
				// For an unknown type, the window shows an error whose yes button calls
				// YesButtonForGoToTopScene on this object, with the close button removed.
				popUpWindow.SendMessage ("PULabel" ,"予期せぬエラーが発生しました\nタイトルページへ移動します");
				popUpWindow.SendMessage ("PUYesButtonMethodSetter", "YesButtonForGoToTopScene");
				popUpWindow.SendMessage ("PUYButton" , gameObject);
				popUpWindow.SendMessage ("CloseButtonDelete");
				popUpWindow.SendMessage ("SetSize", "small");
				popUpWindow.SendMessage ("Active", true);
				return;
			}
			// Unity's equality also treats a destroyed base as null here; OnLeftButton and
			// OnRightButton set the field to null after destroying it.
			if (popUpMissionBase == null) {
				popUpMissionBase = (GameObject) Instantiate(Resources.Load ("StoryMission/MissionPopUpBase") , Vector3.zero, Quaternion.identity);
				popUpMissionBase.layer = 0;
				popUpMissionBase.transform.parent = AnchorParent.transform;
				popUpMissionBase.transform.localPosition = new Vector3(120, -30, -90);
				popUpMissionBase.transform.localScale = new Vector3(1, 1, 1);	
			}

			// 左ボタンと右ボタン
			GameObject leftButton = popUpMissionBase.transform.FindChild ("LeftButton").transform.gameObject;
			GameObject rightButton = popUpMissionBase.transform.FindChild ("RightButton").transform.gameObject;
			popUpMissionBase.SendMessage("Active", true);
			// Button targets are assigned again on each call, so a freshly created base is wired
			// too.
			leftButton.GetComponent<UIButtonMessage>().target = this.gameObject;
			leftButton.GetComponent<UIButtonMessage>().functionName = "OnLeftButton";			
			rightButton.GetComponent<UIButtonMessage>().target = this.gameObject;
			rightButton.GetComponent<UIButtonMessage>().functionName = "OnRightButton";

			// ミッションの詳細表示
			detailPanel = (GameObject) Instantiate(Resources.Load (detailPanelPath) , Vector3.zero, Quaternion.identity);
			detailPanel.layer = 0;
			detailPanel.transform.parent = popUpMissionBase.gameObject.transform;
			detailPanel.transform.localPosition = new Vector3(0, 0, -2);
			detailPanel.transform.localScale = new Vector3(1, 1, 1);

			// ミッションリストが無ければリクエスト、有れば表示
			if (missionList == null || missionList.Count == 0) {
				//ミッションAPI実行
				ExecuteApi ();
			} else {
				DisplayMissionList (missionList, storyMissionCharaAvatarId);
			}
		}
		
		//ミッションチェック実行
		public void DisplayMissionList(System.Collections.IList recieveList, string charaAvatarId){
			// Requires detailPanel and popUpMissionBase from DisplayStoryMissionPopUp. Each entry
			// writes to the same children, so with several entries the last entry's text and icon
			// remain.
			missionList = recieveList;
			storyMissionCharaAvatarId = charaAvatarId;
			//通常ミッションパネル作成
			for (int i = 0; i < recieveList.Count; i++) {
				IDictionary missionInfo = (IDictionary)recieveList[i];
				if(storyMissionType == 1){
					IDictionary m_self_item = (IDictionary)missionInfo["m_self_item_id"];
					string avatarItemName = System.Convert.ToString (m_self_item ["avatar_item_name"]);
					// Names over 20 characters are cut to 20 and get an ellipsis: a 25-character
					// name shows its first 20 plus …, while one of exactly 20 stays whole.
					if(avatarItemName.Length > 20){
						avatarItemName = avatarItemName.Substring(0 , 20);
						avatarItemName += "…";
					}
					string avatarItemImgPath = System.Convert.ToString (m_self_item ["avatar_item_path"]);

					//アバタータイプのミッションだったらファイルを探して生成
					UILabel missionLavel = detailPanel.transform.FindChild ("MissionLabel").gameObject.transform.GetComponent("UILabel") as UILabel;
					missionLavel.gameObject.SetActive(true);
					missionLavel.text = string.Format("[424e4c]「{0}」" , avatarItemName);
					GameObject missionIcon = detailPanel.transform.FindChild ("MissionIcon").gameObject;
					missionIcon.SetActive(true);
					// A coroutine loads the icon image from the item path, passing the icon's
					// current position and scale.
					StartCoroutine(NGUIImageSetter.ImgSetUrl(avatarItemImgPath , missionIcon , missionIcon.transform.localPosition , missionIcon.transform.localPosition , missionIcon.transform.localScale));
					GameObject missionClearIcon = detailPanel.transform.FindChild ("ClearIcon").gameObject;
					// is_clear is cast directly, so each type 1 entry needs a boolean there,
					// unlike StoryMissionClearCheck, which accepts null.
					if ((bool)m_self_item ["is_clear"]) {
						missionClearIcon.SetActive(true);
					}
					else {
						missionClearIcon.SetActive(false);
					}
				}
				else if (storyMissionType == 2) {
					IDictionary farmPointMissionInfo = (IDictionary)missionInfo["farm_point"];
					int nowFarmPoint = PlayerPrefs.GetInt ("dalsanix_farm_effect_point");
					int condition = System.Convert.ToInt32 (farmPointMissionInfo ["condition"]);
					// The remaining points decide the left button: condition 1000 with 750 held
					// gives 250, which disables its collider and greys its label; 0 or less
					// enables it.
					int lackPoint = condition - nowFarmPoint;
					detailPanel.transform.FindChild ("TitleLabel").GetComponent<UILabel>().text = "収穫ptミッション";
					UILabel missionLavel = detailPanel.transform.FindChild ("MissionLabel").gameObject.transform.GetComponent("UILabel") as UILabel;
					if (lackPoint > 0) {
						missionLavel.text = 
							string.Format("[424e4c]現在の収穫pt:[f7398e]{0}\n[424e4c]あと[f7398e]{1}pt[424e4c]でミッションクリア！",
							              nowFarmPoint, lackPoint);
						GameObject missionLeftButton = popUpMissionBase.transform.FindChild ("LeftButton").transform.gameObject;
						missionLeftButton.GetComponent<BoxCollider>().enabled = false;
						UILabel missionLeftLabel = missionLeftButton.transform.FindChild ("Label").GetComponent<UILabel>();
						missionLeftLabel.text = "[7f7f7f]" + missionLeftLabel.text;
					}
					else {
						missionLavel.text = 
							string.Format("[424e4c]現在の収穫pt:[f7398e]{0}\n[424e4c]いますぐミッションクリアできるよ♪", nowFarmPoint);
						GameObject missionLeftButton = popUpMissionBase.transform.FindChild ("LeftButton").transform.gameObject;
						missionLeftButton.GetComponent<BoxCollider>().enabled = true;
						UILabel missionLeftLabel = missionLeftButton.transform.FindChild ("Label").GetComponent<UILabel>();
						missionLeftLabel.text = "[ffffff]" + missionLeftLabel.text;
					}
				}
				else if (storyMissionType == 4) {
					IDictionary farmPointMissionInfo = (IDictionary)missionInfo["farm_point"];
					// Same as type 2, but reads the Sp point value, so the left button stays
					// disabled until that value reaches the condition.
					int nowFarmPoint = PlayerPrefs.GetInt ("dalsanix_sp_farm_effect_point");
					int condition = System.Convert.ToInt32 (farmPointMissionInfo ["condition"]);
					int lackPoint = condition - nowFarmPoint;
					detailPanel.transform.FindChild ("TitleLabel").GetComponent<UILabel>().text = "Sp収穫ptミッション";
					UILabel missionLavel = detailPanel.transform.FindChild ("MissionLabel").gameObject.transform.GetComponent("UILabel") as UILabel;
					if (lackPoint > 0) {
						missionLavel.text =
							string.Format ("[424e4c]現在のSp収穫pt:[f7398e]{0}\n[424e4c]あと[f7398e]{1}pt[424e4c]でミッションクリア！",
							              nowFarmPoint, lackPoint);
						GameObject missionLeftButton = popUpMissionBase.transform.FindChild ("LeftButton").transform.gameObject;
						missionLeftButton.GetComponent<BoxCollider>().enabled = false;
						UILabel missionLeftLabel = missionLeftButton.transform.FindChild ("Label").GetComponent<UILabel>();
						missionLeftLabel.text = "[7f7f7f]" + missionLeftLabel.text;
					} else {
						missionLavel.text = 
							string.Format("[424e4c]現在のSp収穫pt:[f7398e]{0}\n[424e4c]いますぐミッションクリアできるよ♪", nowFarmPoint);
						GameObject missionLeftButton = popUpMissionBase.transform.FindChild ("LeftButton").transform.gameObject;
						missionLeftButton.GetComponent<BoxCollider>().enabled = true;
						UILabel missionLeftLabel = missionLeftButton.transform.FindChild ("Label").GetComponent<UILabel>();
						missionLeftLabel.text = "[ffffff]" + missionLeftLabel.text;
					}
				}
				// These writes sit inside the loop, so an empty list stores neither the mission
				// flag nor the type.
				PlayerPrefs.SetInt("is_dalsanix_mission" , 1);
				PlayerPrefs.SetInt("dalsanix_mission_type" , this.storyMissionType);
			}
			//キャラアバターを作成、もし既に存在したらポップアップで使いまわす
			int charaId = 5;
			if (PlayerPrefs.GetInt ("m_dalsanix_route_id") > 1) {
				charaId = PlayerPrefs.GetInt ("m_dalsanix_route_id");
			}
			createCharaAvatar (charaId, storyMissionCharaAvatarId);
		}
		
		//キャラアバターを作成する
		//@params int routeId キャラID
		//@params string avatarId アバターの画像のパスを指定
		private void createCharaAvatar (int routeId, string avatarId){
			//ルートIDを指定してタグからcharaAvtaarを検索
			if (routeId != 0) {
				// Searches every object tagged CharaAvatar for a controller with the wanted
				// CharaId, on the object itself or on a child, and clones the first match.
				GameObject[] charaAvatarList = GameObject.FindGameObjectsWithTag ("CharaAvatar");
				for (int i = 0 ; i < charaAvatarList.Length ; i++) {
					if (charaAvatarList [i].GetComponent<AvatarCharaController> () != null) {
						if (charaAvatarList [i].GetComponent<AvatarCharaController> ().CharaId == routeId) {
							charaAvatar = (GameObject) Instantiate (charaAvatarList [i], Vector3.zero, Quaternion.identity);
							break;
						}
					}
					else {
						// Tagged objects without their own controller are checked through the
						// first child controller found.
						GameObject tempObject = charaAvatarList [i].GetComponentInChildren<AvatarCharaController> ().gameObject;
						if (tempObject.GetComponent<AvatarCharaController> ().CharaId == routeId) {
							charaAvatar = (GameObject) Instantiate (tempObject, Vector3.zero , Quaternion.identity);
							break;
						}
					}
				}
			}
			//该当するキャラIdが見つからなかった場合CharaAvatarObject
			if (charaAvatar == false) {
				// charaAvatar keeps its earlier value when nothing matched, so the fallback prefab
				// is cloned only when the field is unset or destroyed; the clone then gets the
				// route and avatar ids.
				charaAvatar = (GameObject) Instantiate (CharaAvatarObject, Vector3.zero , Quaternion.identity);
				charaAvatar.GetComponent<AvatarCharaController>().CharaId = routeId;
				charaAvatar.GetComponent<AvatarCharaController>().CharaSnsId = avatarId;
				// The image change and the visibility check run as parallel coroutines;
				// CheckCharaImage keeps the clone out of view until the image fetch reports done.
				StartCoroutine (charaAvatar.GetComponent<AvatarCharaController>().ChangeAvatarImg());
				StartCoroutine (CheckCharaImage(charaAvatar.GetComponent<AvatarCharaController>()));
				charaAvatar.layer = 0;
				// Layer 0 is set on the clone and every descendant, matching the layer given to
				// the popup objects.
				foreach (Transform child in charaAvatar.GetComponentsInChildren<Transform>()) {
					child.gameObject.layer = 0;
				}
				charaAvatar.transform.parent = AnchorParent.transform;
			}
			else {
				// A matched clone starts with the transform values it copied, so it is moved and
				// scaled into the popup slot here, and charaAvatarMoveStop repeats this one frame
				// later.
				charaAvatar.layer = 0;
				foreach (Transform child in charaAvatar.GetComponentsInChildren<Transform>()) {
					child.gameObject.layer = 0;
				}
				charaAvatar.transform.parent = AnchorParent.transform;
				charaAvatar.transform.localPosition = new Vector3(-220, -30, -90);
				charaAvatar.transform.localScale = new Vector3(150, 150, 1);
				// キャラの移動による座標の書き換えでチュートリアルが意図しない動きをするので、移動を上書きして止める。
				StartCoroutine("charaAvatarMoveStop");
			}
			// The same value as the CreateAvatarName constant.
			charaAvatar.name = "RequestMissionPopupAvatar";
			// A MissionStartIcon child copied from the source avatar is removed from the clone.
			if (charaAvatar.transform.FindChild ("MissionStartIcon")) {
				Destroy (charaAvatar.transform.FindChild ("MissionStartIcon").gameObject);
			}
		}

		/// <summary>
		/// After one frame, stops the clone's movement and restores the popup position and scale
		/// that its controller may have changed.
		/// </summary>
		private IEnumerator charaAvatarMoveStop() {
			yield return 0;
			if (charaAvatar != null) {
				charaAvatar.GetComponent<AvatarCharaController> ().MoveFlag = false;
				charaAvatar.GetComponent<AvatarCharaController> ().NextLotTime = 0;
				charaAvatar.transform.localPosition = new Vector3 (-220, -30, -90);
				charaAvatar.transform.localScale = new Vector3 (150, 150, 1);
			}
		}

		// キャラアバターの表示のチェック
		private IEnumerator CheckCharaImage(AvatarCharaController avatarCharaController) {
			// Parked at y -1000, out of view, until the controller's PicGetter is done.
			charaAvatar.transform.localPosition = new Vector3(-220, -1000, -90);
			charaAvatar.transform.localScale = new Vector3(150, 150, 1);
			yield return 0;
			charaAvatar.GetComponent<AvatarCharaController>().MoveFlag = false;
			charaAvatar.GetComponent<AvatarCharaController>().NextLotTime = 0;
			// Polls until PicGetter reports isDone; WaitForSeconds(0) resumes on a later frame, so
			// this does not block.
			while (avatarCharaController.PicGetter.isDone == false) {
				yield return new WaitForSeconds(0);
			}
			charaAvatar.transform.localPosition = new Vector3(-220, -30, -90);
			charaAvatar.transform.localScale = new Vector3(150, 150, 1);
			yield return null;
		}
		
		//ミッションリストを見て全クリアしてたらちゃンとOKのtrueを返す
		private bool StoryMissionClearCheck () {
			// With no list yet, the missions count as not cleared; an empty list returns true,
			// since no entry clears checkOk.
			if (missionList == null) return false;
			bool checkOk = true;
			for (int i = 0; i < missionList.Count; i++) {
				IDictionary missionInfo = (IDictionary)missionList[i];
				if(storyMissionType == 1){
					IDictionary m_self_item = (IDictionary)missionInfo["m_self_item_id"];
					// For type 1, a missing is_clear counts as cleared; only a value converting to
					// false fails the check.
					if(m_self_item["is_clear"] != null && !System.Convert.ToBoolean(m_self_item["is_clear"]))
					{
						checkOk = false;
					}
				}
				else if(storyMissionType == 2)  {
					IDictionary farmPointMissionInfo = (IDictionary)missionInfo["farm_point"];
					// Type 2 entries need a boolean is_clear, because it is cast directly.
					if (!(bool)farmPointMissionInfo ["is_clear"]) {
						checkOk = false;
					}
				} else if(storyMissionType == 4)  {
					// Type 4 entries without farm_point data are skipped and count as cleared.
					IDictionary farmPointMissionInfo = (!Helper.IsEmpty (missionInfo, "farm_point")) ? (IDictionary)missionInfo ["farm_point"] : null;
					if (farmPointMissionInfo != null && !(bool)farmPointMissionInfo ["is_clear"]) {
						checkOk = false;
					}
				}
			}
			// Any other mission type leaves checkOk true, so type 0 with entries also returns
			// true.
			return checkOk;
		}
		
		/// <summary>
		/// Closes and destroys the popup base, which takes the detail panel with it, then changes
		/// scene through a fade.
		/// </summary>
		private void OnLeftButton(){
			//左ボタン処理
			popUpMissionBase.SendMessage("Close");
			Destroy(popUpMissionBase);
			popUpMissionBase = null;
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(51);
		}
		
		private void OnRightButton(){
			//右ボタン処理
			popUpMissionBase.SendMessage("Close");
			Destroy(popUpMissionBase);
			popUpMissionBase = null;
			// Unlike the left button, this also destroys the avatar clone, since no scene change
			// follows.
			Destroy(charaAvatar);
		}
		private void ExecuteApi () {
			// Needs a StoryMissonAccess component on this same object; the call name and this
			// controller are set on it before ApiBegin(false) is called.
			storyMissonAccess = base.gameObject.GetComponent<StoryMissonAccess> ();
			storyMissonAccess.CallApi = "dalsanix_story_mission_api";
			storyMissonAccess.StoryMissionCheckController = this.gameObject.GetComponent<StoryMissionCheckController> ();
			storyMissonAccess.ApiBegin (false);
		}

		private void YesButtonForGoToTopScene() {
			popUpWindow.SendMessage("Close", false);
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);			
		}

		// ミッションアイコン再表示
		public void ReLoadMissionIcon() {
			// Destroying the panel removes both buttons; CheckMissionList treats the destroyed
			// reference as absent, builds a new panel and re-adds a recorded fever button.
			if (missionListPanel != null) {
				Destroy(missionListPanel);
			}
			if (AnchorParent == null) {
				AnchorParent = GameObject.Find("Anchor").gameObject;
			}
			if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1) {
				ExecuteApi ();
			}
		}

		//指定秒数後にアイコンを再描写する
		public void WaitReloadMissionIcon(float waitTime) {
			// Delays ReLoadMissionIcon by waitTime seconds of scaled game time.
			StartCoroutine(waitReloadMission(waitTime));
		}
		//指定秒数後の待機処理
		private IEnumerator waitReloadMission(float waitTime) {
			yield return new WaitForSeconds(waitTime);
			ReLoadMissionIcon();
		}

		// 時間制限ミッションポップアップクローズ
		private void TimeOverMissionPopUpClose() {
			popUpWindow.SendMessage("Close", false);
		}

		/// <summary>
		/// A refresh is requested only while the missions are not all cleared and the value for the
		/// active type reaches the stored condition; type 2 with condition 500 and farmPoint 500
		/// qualifies. Before CheckMissionList sets a condition, the count is 0, so any non-negative
		/// value qualifies.
		/// </summary>
		public void AddPointMissionOwnCount(int farmPoint, int specialFarmPoint) {
			// ポイントミッションをクリアしていない場合
			if (!StoryMissionClearCheck()) {
				if ((farmPoint >= pointMissionConditionCount && storyMissionType == 2)
				    || (specialFarmPoint >= pointMissionConditionCount && storyMissionType == 4)) {
					// ロビーに行った時に、サーバーデータを更新するのでミッション情報取得
					GameObject fesCore = GameObject.Find ("TownKeepDataObject").gameObject;
					
					Town.TownKeepData townKeepData = fesCore.GetComponent<Town.TownKeepData> ();
					townKeepData.TranceiveDbEventFarmData ();
				}
			}
		}

		/// <summary>
		/// Target of the fever button; it reads only the fever fields stored by
		/// CreateTownFarmFeverIcon, and before that call they hold their defaults.
		/// </summary>
		public void DisplayTownFarmFeverPopUp () {
			if (!feverPopUpWindow) {
				feverPopUpWindow = (GameObject)Instantiate(Resources.Load ("Prefab/DalsanixPopUpWindowDNGUI") , Vector3.zero, Quaternion.identity);
				feverPopUpWindow.layer = 0;
				feverPopUpWindow.transform.parent = AnchorParent.transform;
				feverPopUpWindow.transform.localPosition = new Vector3(0, 0, -90);
				feverPopUpWindow.transform.localScale = new Vector3(1, 1, 1);	
			}
			
			// A new fever panel is created on every open and handed to the reused window below.
			GameObject fesFarmFeverPanel = (GameObject)Instantiate(Resources.Load ("Dalsanix/Story/DalsanixFarmFeverPanel") , Vector3.zero, Quaternion.identity);
			GameObject decoImage = fesFarmFeverPanel.transform.FindChild("DecoImage").transform.gameObject;
			UILabel fesFarmFeverMessageLabel = fesFarmFeverPanel.transform.FindChild ("MessageLabel").transform.gameObject.GetComponent<UILabel>();
			UILabel fesFarmFeverTimeLimitLabel = fesFarmFeverPanel.transform.FindChild ("TimeLimitLabel").transform.gameObject.GetComponent<UILabel>();
			
			string decoImageUrl = "http://img.game.example/" + feverDecoImage;
			Vector3 decoImagePosition = new Vector3(decoImage.transform.localPosition.x, decoImage.transform.localPosition.y, decoImage.transform.localPosition.z);
			Vector3 decoImageScale = decoImage.transform.localScale;
			// The deco image is fetched from a URL ending in the stored image id and placed at the
			// DecoImage child's current position and scale.
			StartCoroutine(NGUIImageSetter.ImgSetUrl(decoImageUrl, decoImage, decoImagePosition, decoImagePosition, decoImageScale));
			
			// ブースト種別ごとにメッセージを出しわける
			if (feverTypeId == 1) {
				// Fever types other than 1 and 2 leave the message label with the prefab's text.
				fesFarmFeverMessageLabel.text = string.Format("[9D6479]収穫pt[FF3966]{0}[9D6479]アップ！", feverFarmPointAddValue);
			}
			else if (feverTypeId == 2) {
				// Type 2 turns hundredths into a one-decimal rate, so 150 becomes 1.5.
				float multiplyMessage = feverFarmPointMultiplyValue * .01f;
				fesFarmFeverMessageLabel.text = string.Format("[9D6479]収穫pt[FF3966]{0:f1}倍[9D6479]ゲット！", multiplyMessage);
			}

			// 現在時刻と終了時刻の差をとって、残り時間を表示
			System.TimeSpan feverTimeLimit = feverEndTime - System.DateTime.Now;
			// An end time that has already passed is clamped to zero, so the label shows 00分
			// rather than negative parts.
			if (feverTimeLimit < System.TimeSpan.Zero) {
				feverTimeLimit = System.TimeSpan.Zero;
			}
			// Days appear only when positive, hours when positive or when days are shown, and
			// minutes always show two digits: 1 day 0 h 5 min gives 1日0時間05分, and 2 h 7 min gives
			// 2時間07分.
			string feverTimeDay = (int.Parse(feverTimeLimit.Days.ToString()) > 0) ? string.Format("{0}日", feverTimeLimit.Days) : string.Empty;
			string feverTimeHour = (int.Parse(feverTimeLimit.Hours.ToString()) > 0 || feverTimeDay.Length > 0) ? string.Format("{0:0}時間", feverTimeLimit.Hours) : string.Empty;
			string feverTimeMin = string.Format("{0:00}分", feverTimeLimit.Minutes);
			fesFarmFeverTimeLimitLabel.text = "残り： " + feverTimeDay + feverTimeHour + feverTimeMin;
			
			// The reused window is sent Close before it receives the new panel, gets a close
			// button, is sized large and activated.
			feverPopUpWindow.SendMessage("Close");
			feverPopUpWindow.SendMessage("PUGameObject", fesFarmFeverPanel);
			feverPopUpWindow.SendMessage ("CloseButtonCreate");
			feverPopUpWindow.SendMessage ("SetSize" , "large");
			feverPopUpWindow.SendMessage ("Active" , true);
		}
	}
}
