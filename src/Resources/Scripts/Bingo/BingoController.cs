/*
 * Runs a three-by-three bingo feature. InitBingoController places a bingo button under the
 * "Anchor" object and records the term end, the reward stock and the opening-story data. Pressing
 * the button either starts the opening story scene or asks BingoDataAccess for the bingo status.
 * The reply arrives in BingoStatusApiFinish, which builds a new popup, styles and wires each
 * panel, counts cleared missions and draws completed lines. Panel taps come back through OnPanel,
 * and the receive and privilege buttons open further popups that all reuse the single popUpWindow
 * field. OnBingoButton, OnPanel, OnPrivilegeButton and OnCloseAndOpenBingo compare endTime with
 * the clock first, while Update keeps the countdown label current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Utility;
using Mypage;

public class BingoController : MonoBehaviour {
		private UILabel labelEndDate;
		private UILabel labelClearCount;
		private UILabel labelBingoCount;
		private Transform receiveButton;
		private Transform privilegeButton;
		private Transform panelList;
		private Transform lineList;
		private GameObject bingoButton;
		private GameObject bingoPopUp;
		private GameObject bingoPopUpPanel;
		private GameObject stockPrivilege;
		private GameObject stockPrivilegeBackground;
		/// <summary>
		/// Tilt of the grid's top row, set in CreateBingoLine and divided out of every line's
		/// rotation in CreateLine.
		/// </summary>
		private Quaternion slope = new Quaternion ();
		private string firstStoryURL = string.Empty;
		private string privilegeURL = string.Empty;
		private BingoDataAccess bingoDataAccess;
		private GameObject popUpWindow;
		private Transform anchor;
		/// <summary>
		/// While true, the next button press plays the opening story instead of calling the status
		/// API.
		/// </summary>
		private bool isFirst;
		private int firstStoryFileName;
		/// <summary>
		/// Unreceived reward count, kept at zero or above; shown on the button badge and sent with
		/// each receive request.
		/// </summary>
		private int stockNum;
		private int bingoId;
		private MypageController mypageController;
		
		/// <summary>
		/// Completed line count, reset for each status reply and raised once per line drawn.
		/// </summary>
		private int bingoLineNum;
		private bool receiveFlag;
		/// <summary>
		/// Panel dictionaries from the server; cells look theirs up by panel type minus one.
		/// </summary>
		private IList panelInfoList;
		private int panelDataList;
		/// <summary>
		/// Template line taken from LineList's first child; it stays hidden until the first
		/// completed line reuses it.
		/// </summary>
		private GameObject lineInstance;
		private System.DateTime endTime = System.DateTime.Now;
		/// <summary>
		/// Blocks a second receive request until BingoReceiveApiFinish clears it.
		/// </summary>
		private bool isDuring;
		private int petType;


		////////////////////////////////////////////////////////////////////////////////

		private void Update ()
		{
				// The countdown starts only after InitBingoController stores a positive id, and
				// SetEndTime also does nothing until the popup's label exists.
				if (bingoId > 0) {
						SetEndTime (endTime);
				}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void InitBingoController (MypageController controller, int id, bool firstFlag, System.DateTime endDate, int stock = 0, string storyFileUrl = "", int storyFileName = 0)
		{
				// A failure while building the button is only logged, and the fields below are
				// still assigned.
				try {
			bingoButton = Instantiate (Resources.Load ("Prefab/Bingo/BingoButton")) as GameObject;
			anchor = GameObject.Find ("Anchor").transform;
			bingoButton.transform.parent = anchor;
			bingoButton.transform.localPosition = BingoConfig.BingoButtonPosition;
			bingoButton.transform.localScale = Vector3.one;
			// NGUI's UIButtonMessage sends the press to OnBingoButton on this object.
			bingoButton.GetComponent<UIButtonMessage> ().functionName = "OnBingoButton";
			bingoButton.GetComponent<UIButtonMessage> ().target = gameObject;
				} catch (Exception e) {
						Debug.Log ("BingoController Err : " + e.Message);
				}
				bingoId = id;
				isFirst = firstFlag;
				firstStoryURL = storyFileUrl;
				firstStoryFileName = storyFileName;
				// This has to run after the button exists, because the badge children are looked
				// up on it.
				SetStockPrivilege (stock);
				mypageController = controller;
				endTime = endDate;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void SetStockPrivilege (int stock = 0)
		{
				// A negative count is treated as zero, which hides the badge.
				if (stock < 0) {
						stock = 0;
				}
				stockNum = stock;
				UpdateStockPrivilege ();
		}

		////////////////////////////////////////////////////////////////////////////////

		private void UpdateStockPrivilege ()
		{
				// The badge children are found once and cached for later updates.
				if (stockPrivilege == null) {
						stockPrivilege = bingoButton.transform.FindChild ("StockNum").gameObject;
				}
				if (stockPrivilegeBackground == null) {
						stockPrivilegeBackground = bingoButton.transform.FindChild ("StockBackground").gameObject;
				}
				// For example, a stock of 3 shows both badge objects with "3", and a stock of 0
				// hides both.
				if (stockNum > 0) {
						stockPrivilege.SetActive (true);
						stockPrivilegeBackground.SetActive (true);
						stockPrivilege.GetComponent<UILabel> ().text = stockNum.ToString ();
				} else {
						stockPrivilege.SetActive (false);
						stockPrivilegeBackground.SetActive (false);
				}
		}

		////////////////////////////////////////////////////////////////////////////////

		public void OnBingoButton ()
		{
				var diffSeconds = endTime - DateTime.Now;
				// The term counts as over when zero or fewer seconds remain.
				if (0d >= diffSeconds.TotalSeconds) {
						OutTermBiginnerBinngoPopUp (OutTerm.OnBingoButton);
						return;
				}

				bool playStory = false;
				// A stored -1 is the same marker this method puts in AppData.BingoReadStory before
				// the opening story. When it is present, isFirst is cleared and the status API is
				// called instead.
				if (PlayerPrefs.HasKey ("bingo_read_story") && PlayerPrefs.GetInt ("bingo_read_story") == -1) {
						playStory = true;
						isFirst = false;
				}

				if (isFirst && !playStory) {
						AppData.BingoReadStory = -1;
						// For example, a file name of 5 gives the base URL followed by "5.dat".
						AppData.StoryFilePath = firstStoryURL + firstStoryFileName + ".dat";
						AppData.StoryFileID = firstStoryFileName;
						AppData.StoryPlayMode = Config.StoryPlayMode.Bingo;
						// Loads scene index 17, which leaves this scene.
						Application.LoadLevel (17);
				} else {
						BingoStatusApiStart ();
				}
		}

		////////////////////////////////////////////////////////////////////////////////

		private void BingoStatusApiStart ()
		{
				// The data access component is fetched lazily from the same GameObject.
				if (bingoDataAccess == null) {
						bingoDataAccess = gameObject.GetComponent<BingoDataAccess> ();
				}
				bingoDataAccess.CallApi = "beginner_bingo_api";

				var sendData = new Dictionary<string, object> ();
				// Only a positive stored value is sent as read_panel_number. A missing key, zero
				// or -1 sends 0.
				if (PlayerPrefs.HasKey ("bingo_read_story") && PlayerPrefs.GetInt ("bingo_read_story") > 0) {
						sendData ["read_panel_number"] = PlayerPrefs.GetInt ("bingo_read_story");
				} else {
						sendData ["read_panel_number"] = 0;
				}
				// The id comes from PlayerPrefs, not from the bingoId field.
				sendData.Add ("bingo_id", PlayerPrefs.GetInt ("bingo_id"));
				// The key is removed once read, so the same read panel is reported only once.
				if (PlayerPrefs.HasKey ("bingo_read_story")) {
						PlayerPrefs.DeleteKey ("bingo_read_story");
				}
				bingoDataAccess.SendData = sendData;
				// BingoDataAccess.ApiFinish routes the reply to BingoStatusApiFinish because
				// CallApi was set above.
				bingoDataAccess.ApiBegin (true);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void OutTermBiginnerBinngoPopUp (OutTerm current = OutTerm.OnBingoButton)
		{
				popUpWindow = GetPopUpWindow (popUpWindow);
				popUpWindow.transform.localPosition = BingoConfig.OutTermPopUpPosition;
				popUpWindow.SendMessage ("SetSize", "small");
				string mainText = string.Empty;
				// A press of the bingo button gets one text, and the actions inside the bingo
				// popups get another. Any other value is logged and falls back to the first text.
				switch (current) {
				case OutTerm.OnBingoButton:
						mainText = "[5c4a54]期間外の為、\n表示できません。";
						
						break;
				case OutTerm.OnPanel:
				case OutTerm.OnPrivilege:
				case OutTerm.ClosePopUp:
						mainText = "[5c4a54]ビンゴ期間が終了しました。";
						break;
				default:
						Debug.Log ("OutTerm.current Error : " + current.ToString ());
						mainText = "[5c4a54]期間外の為、\n表示できません。";
						break;
				}
				popUpWindow.SendMessage ("PULabel", mainText);
				popUpWindow.SendMessage ("CloseButtonDelete");
				// The OK button targets the popup itself and calls its Close method.
				popUpWindow.SendMessage ("PUOkButton", popUpWindow);
				popUpWindow.SendMessage ("PUOkButtonMethodSetter", "Close");
				popUpWindow.SendMessage ("Active", true);
		}
		
		////////////////////////////////////////////////////////////////////////////////

		public void BingoStatusApiFinish (IDictionary receiveData)
		{
				endTime = Convert.ToDateTime (receiveData ["end_date"]);
				if (!receiveData.Contains ("end_date") || receiveData ["end_date"] == null) {
						OutTermBiginnerBinngoPopUp (OutTerm.OnBingoButton);
						return;
				}
				// Here the term ends only once the time is strictly past, whereas the button
				// handlers also treat exactly zero seconds as over.
				TimeSpan diffSeconds = endTime - System.DateTime.Now;
				if (0d > diffSeconds.TotalSeconds) {
						OutTermBiginnerBinngoPopUp (OutTerm.OnBingoButton);
						return;
				}
				receiveFlag = Convert.ToBoolean (receiveData ["receive_flag"]);
				panelInfoList = (IList)receiveData ["bingo_panel_list"];
				petType = Convert.ToInt32 (receiveData ["pet_type"]);
				// The count restarts at zero so lines from an earlier reply are not added again.
				bingoLineNum = 0;
				// Each reply creates a new popup instance, and the lookups below depend on the
				// prefab's child names.
				CreateBingoPopUp ();
				var bingoTransform = bingoPopUp.transform;
				var timeLimit = bingoTransform.FindChild ("TimeLimit");
				labelEndDate = timeLimit.FindChild ("LabelTimeLimit").GetComponent<UILabel> ();
				var missionScore = bingoTransform.FindChild ("MissionScore");
				labelClearCount = missionScore.FindChild ("Score").GetComponent<UILabel> ();
				var bingoScore = bingoTransform.FindChild ("BingoScore");
				labelBingoCount = bingoScore.FindChild ("Score").GetComponent<UILabel> ();
				receiveButton = bingoTransform.FindChild ("ReceiveButton");
				privilegeButton = bingoTransform.FindChild ("PrivilegeButton");
				panelList = bingoTransform.FindChild ("PanelList");
				lineList = bingoTransform.FindChild ("LineList");
				lineInstance = lineList.GetChild (0).gameObject;
				lineInstance.SetActive (false);
				SetEndTime (endTime);

				// Passed to each panel's RecallButton as the manager object and OnPanel method
				// name.
				var recall = new Dictionary<string, object> ();
				recall.Add ("ManagerObject", gameObject);
				recall.Add ("MethodName", "OnPanel");

				var panelCount = 0;
				var missionClearPanelCount = 0;
				var panelRemaniderCount = 0;
				IList bingoPanelNumberList;
				ArrayList panelNumberArray = new ArrayList ();
				ArrayList panelTypeArray = new ArrayList ();
				var jsonBingoPanelNumber = new Dictionary<string, object> ();
				jsonBingoPanelNumber ["BingoPanelNumber"] = receiveData ["bingo_panel_number"];

				// The server sends panel numbers as strings. Each one is parsed to an int, kept in
				// the order of PanelList's children.
				foreach (string i in (IList)jsonBingoPanelNumber["BingoPanelNumber"]) {
						int panelNumber = int.Parse (i);
						panelNumberArray.Add (panelNumber);
				}
			
				var jsonBingoPanelType = new Dictionary<string, object> ();
				jsonBingoPanelType ["BingoPanelType"] = receiveData ["bingo_panel_type"];
				// Panel types are one-based indexes into panelInfoList. For example, a type of 3
				// in the first cell selects panelInfoList[2] and stores 3 as its panel_number.
				foreach (string i in (IList)jsonBingoPanelType["BingoPanelType"]) {
						int panelNumber = int.Parse (i);
						Debug.Log (panelNumber);
						panelTypeArray.Add (panelNumber);
				}
				// A missing component, a bad index or a bad value logs and returns before the
				// counters, the receive button and the lines are set up.
				try {
						// The children are walked in order, and panelCount indexes both parsed
						// arrays for the current cell.
						foreach (Transform i in panelList) {
								RecallButton recallButton = i.GetComponent<RecallButton> ();
								recallButton.SetManagerMethod (recall);
								UIButtonMessage buttonMessage = i.GetComponent<UIButtonMessage> ();
								buttonMessage.target = i.gameObject;
								buttonMessage.functionName = "OnButton";

								var panelData = (IDictionary)panelInfoList [(int)panelTypeArray[panelCount] - 1];
								panelData ["panel_number"] = (int)panelTypeArray[panelCount];
								recallButton.SetParam (panelData);
					
								var spriteTransform = i.FindChild ("BingoPanel");
								var sprite = spriteTransform.GetComponent<UISprite> ();
								var isFreePanel = Convert.ToBoolean (panelData ["is_free_panel"]);
								var clearFlag = Convert.ToBoolean (panelData ["clear_flag"]);
								// A free panel gets a fixed sprite and no collider, so it can't be
								// tapped and stays out of the denominator. Each cleared panel adds
								// one to the numerator.
								if (isFreePanel) {
										sprite.spriteName = "Base_Bingo02";
										var collider = i.GetComponent<BoxCollider> ();
										collider.enabled = false;
								} else if (clearFlag) {
										sprite.spriteName = GetMissionPanelName ((int)panelNumberArray [panelCount], petType, panelData);
										var collider = i.GetComponent<BoxCollider> ();
										collider.enabled = true;
										missionClearPanelCount++;
								} else {
										sprite.spriteName = GetMissionPanelName ((int)panelNumberArray [panelCount], petType, panelData);
										var collider = i.GetComponent<BoxCollider> ();
										collider.enabled = true;
								}
								// The sprite is scaled to its atlas rectangle so each panel keeps
								// its native pixel size.
								UIAtlas.Sprite atlasSprite = sprite.GetAtlasSprite ();
								Rect rect = atlasSprite.outer;
								spriteTransform.localScale = new Vector3 (rect.width, rect.height, 1.0f);

								// Each cell is renamed to its panel number.
								i.name = panelNumberArray [panelCount].ToString ();
								if (!isFreePanel) {
										panelRemaniderCount++;;
								}
								panelCount++;
						}
				} catch (Exception e) {
						Debug.Log ("Panel Data Err : " + e.Message);
						return;
				}

				// For example, 4 cleared out of 8 non-free panels shows "4" over "/8". The
				// bracketed hex codes are NGUI colour tags.
				labelClearCount.text = "[f7398e]"+missionClearPanelCount.ToString ();
				var missionDenominator = missionScore.FindChild ("Denominator").GetComponent<UILabel> ();
				missionDenominator.text = "[a9774e]/" + panelRemaniderCount.ToString ();

				receiveButton.GetComponent<UIButtonMessage> ().functionName = "OnReceiveButton";
				receiveButton.GetComponent<UIButtonMessage> ().target = gameObject;
				// With receive_flag set, the button is tappable and uses the coloured sprite.
				// Otherwise it loses its collider and shows the grey "G" sprite.
				if (receiveFlag) {
						receiveButton.GetComponent<BoxCollider> ().enabled = true;
						receiveButton.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "Btn_Bingbonus_receive";
				} else {
						receiveButton.GetComponent<BoxCollider> ().enabled = false;
						receiveButton.transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "Btn_Bingbonus_receiveG";
				}
				
				privilegeButton.GetComponent<UIButtonMessage> ().functionName = "OnPrivilegeButton";
				privilegeButton.GetComponent<UIButtonMessage> ().target = gameObject;
				// Line drawing needs the panels positioned and lineInstance captured, so it comes
				// last.
				CreateBingoLine (panelInfoList);
				labelBingoCount.text = "[f7398e]" + bingoLineNum;		
		}
		
		////////////////////////////////////////////////////////////////////////////////

		private string GetMissionPanelName (int panelIndex, int petType, IDictionary panelData)
		{
				var panelName = string.Empty;
				// Positions 4 and 7 show a decoration chosen by pet type. Each case also appends a
				// subfolder to both URLs in panelData, and OnPanel and PanelInfoPopUp later read
				// that changed dictionary. For example, pet type 1 at position 4 gives the cat
				// sprite and appends "2/". Pet types other than 1 to 3 leave the name empty.
				if (panelIndex == 4 || panelIndex == 7) {
						switch (petType) {
						case 2: 
								if (panelIndex == 4) {
										panelName = "Deco_Bingo_dog";
										panelData ["story_file_url"] += "1" + "/";
										panelData ["panel_file_url"] += "1" + "/";
								} else if (panelIndex == 7) {
										panelName = "Deco_Bingo_rabbit";
										panelData ["story_file_url"] += "3" + "/";
										panelData ["panel_file_url"] += "3" + "/";
								}
								break;
						case 1: 
								if (panelIndex == 4) {
									panelName = "Deco_Bingo_cat";
									panelData ["story_file_url"] += "2" + "/";
									panelData ["panel_file_url"] += "2" + "/";
								} else if (panelIndex == 7) {
									panelName = "Deco_Bingo_rabbit";
									panelData ["story_file_url"] += "3" + "/";
									panelData ["panel_file_url"] += "3" + "/";
								}
								break;
						case 3: 
								if (panelIndex == 4) {
										panelName = "Deco_Bingo_dog";
										panelData ["story_file_url"] += "1" + "/";
										panelData ["panel_file_url"] += "1" + "/";
								} else if (panelIndex == 7) {
										panelName = "Deco_Bingo_cat";
										panelData ["story_file_url"] += "2" + "/";
										panelData ["panel_file_url"] += "2" + "/";
								}
								break;
						}
			
				} else {
						// Any other position uses the numbered sprite, for example "Deco_Bingo3"
						// for position 3.
						panelName = "Deco_Bingo" + panelIndex.ToString ();
				}
				// A cleared panel always shows the "get" icon, though any URL suffix above has
				// still been appended.
				if (Convert.ToBoolean (panelData ["clear_flag"])) {
						panelName = "Icon_BingoGet";
				}
				return panelName;
		}

		////////////////////////////////////////////////////////////////////////////////

		private GameObject GetPopUpWindow (GameObject popUp)
		{
				// The first call creates the popup under the anchor. Later calls clear its
				// close-button callback and close it, so each caller sets the popup up again from
				// scratch.
				if (popUp == null) {
						popUp = Instantiate (Resources.Load ("Prefab/PopUpWindowDNGUI")) as GameObject;
						Transform popUpTransform = popUp.transform;
						popUpTransform.parent = anchor;
						popUpTransform.localScale = Vector3.one;
						popUpTransform.localPosition = new Vector3 (0, 0, BingoConfig.BingoPopUpPosition.z);
				} else {
						popUp.GetComponent<NGUIDynamicPopUpWindowController> ().PUCloseButtonMethodSetter (string.Empty, null);
						popUp.SendMessage ("Close");
				}
				return popUp;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void CreateBingoPopUp ()
		{
				bingoPopUp = Instantiate (Resources.Load ("Prefab/Bingo/BingoPopUpPanel")) as GameObject;
				bingoPopUp.transform.parent = anchor;
				bingoPopUp.transform.localPosition = BingoConfig.BingoPopUpPosition;
				bingoPopUp.transform.localScale = Vector3.one;
				bingoPopUp.SendMessage ("CloseButtonCreate");
				bingoPopUp.SendMessage ("Active", true);
		}

		////////////////////////////////////////////////////////////////////////////////

		private void SetEndTime (System.DateTime end)
		{
				// This does nothing until BingoStatusApiFinish has found the label.
				if (labelEndDate == null) {
						return;
				}
				TimeSpan diffSeconds = end - System.DateTime.Now;
				string endDateString = string.Empty;
				// The format follows the largest non-zero unit. For example, 1 day 2h 3m 4s shows
				// "1日02:03:04", 2h 3m 4s shows "2:03:04", and 45s shows "00:00:45".
				if (end >= System.DateTime.Now) {
						if (diffSeconds.Days > 0) {
								endDateString = string.Format ("{0}日{1:00}:{2:00}:{3:00}", diffSeconds.Days, diffSeconds.Hours, diffSeconds.Minutes, diffSeconds.Seconds);
						} else if (diffSeconds.Hours > 0) {
								endDateString = string.Format ("{0}:{1:00}:{2:00}", diffSeconds.Hours, diffSeconds.Minutes, diffSeconds.Seconds);
						} else if (diffSeconds.Minutes > 0) {
								endDateString = string.Format ("00:{0:00}:{1:00}", diffSeconds.Minutes, diffSeconds.Seconds);
						} else if (diffSeconds.Seconds >= 0) {
								endDateString = string.Format ("00:00:{0:00}", diffSeconds.Seconds);
						}
				} else {
						// Once the term has passed, the receive button is disabled and greyed. The
						// collider check means this is done only once, and the sprite is reached
						// as the button's first child.
						endDateString = "期限切れ";
						if (receiveButton != null) {
								var collider = receiveButton.GetComponent<BoxCollider> ();
								if (collider.enabled) {
										collider.enabled = false;
										receiveButton.GetChild (0).GetComponent<UISprite> ().spriteName = "Btn_Bingbonus_receiveG";
								}
						}
				}
				labelEndDate.text = "[f7398e]"+endDateString;
		}

		////////////////////////////////////////////////////////////////////////////////

		private void CreateBingoLine (IList infoList)
		{
				// Children 0 and 2 are the ends of the top row. The direction between them gives
				// the grid's tilt.
				int firstPanelCount = 0;
				var firstTransform = panelList.GetChild (firstPanelCount);
				firstPanelCount += 2;
				var lastTransform = panelList.GetChild (firstPanelCount);
				var versePosition = new Vector3 ((lastTransform.localPosition.x - firstTransform.localPosition.x) * 0.5f,
                                         (lastTransform.localPosition.y - firstTransform.localPosition.y) * 0.5f, 
                                         0);
				slope = Quaternion.FromToRotation (Vector3.right, versePosition.normalized);
				// Rows start at cells 0, 3 and 6 with step 1. Columns start at 0, 1 and 2 with
				// BingoConfig.LowerPanel. The two diagonals start at 0 and 2 with BingoConfig's
				// diagonal steps.
				for (int i=0; i<=8; i+=3) {
						if (LineSearch (infoList, i, 1)) {
								CreateLine (BingoConfig.Direction.Beside, 1, i);
								bingoLineNum++;
						}
				}
				for (int i=0; i<=2; i++) {
						if (LineSearch (infoList, i, BingoConfig.LowerPanel)) {
								CreateLine (BingoConfig.Direction.Longitudinal, BingoConfig.LowerPanel, i);
								bingoLineNum++;
						}
				}
				if (LineSearch (infoList, 0, BingoConfig.LowerRightPanel)) {
						CreateLine (BingoConfig.Direction.RightLower, BingoConfig.LowerRightPanel, 0);
						bingoLineNum++;
				}
				if (LineSearch (infoList, 2, BingoConfig.LowerLeftPanel)) {
						CreateLine (BingoConfig.Direction.LeftLower, BingoConfig.LowerLeftPanel, 2);
						bingoLineNum++;
				}
		}

		////////////////////////////////////////////////////////////////////////////////

		private bool LineSearch (IList infoList, int onPanelIndex, int searchStep, int count = 0)
		{
				// Checks three cells recursively from onPanelIndex, adding searchStep each time.
				// It returns false at the first cell that is neither free nor cleared. For
				// example, start 0 with step 1 checks cells 0, 1 and 2.
				var search = true;
				// The count reaching 3 means all three cells passed, so the line is complete.
				if (infoList.Count < onPanelIndex || count >= 3) {
						return search;
				}
				var panelData = (IDictionary)infoList [onPanelIndex];
				if (Convert.ToBoolean (panelData ["is_free_panel"])) {
						search = true;
				} else {
					  search = Convert.ToBoolean (panelData ["clear_flag"]);
				}
				if (!search) {
						return search;
				}

				onPanelIndex += searchStep;
				count++;
				var result = search && LineSearch (infoList, onPanelIndex, searchStep, count);
				return result;
		}
		
		////////////////////////////////////////////////////////////////////////////////

		private void CreateLine (BingoConfig.Direction direction, int step, int bingoPanelSmallIndex)
		{
				// The line's ends are the start cell and the cell two steps further on.
				var firstTransform = panelList.GetChild (bingoPanelSmallIndex);
				bingoPanelSmallIndex += step * 2;
				var lastTransform = panelList.GetChild (bingoPanelSmallIndex);
	
				GameObject line = null;
				// The first line reuses the hidden template. Once that template is active, each
				// later line is a clone of it.
				if (lineInstance.activeSelf) {
						line = Instantiate (lineInstance) as GameObject;
				} else {
						line = lineInstance.gameObject;
				}
				line.SetActive (true);
				line.transform.parent = lineList;
				var versePosition = new Vector3 ((lastTransform.localPosition.x - firstTransform.localPosition.x) * 0.5f,
                                         (lastTransform.localPosition.y - firstTransform.localPosition.y) * 0.5f, 
                                         0);
				// The midpoint of the two cells is moved from PanelList's space into LineList's
				// space by subtracting the offset between the two lists.
				var setPosition = firstTransform.localPosition + versePosition - (lineList.localPosition - panelList.localPosition);
				line.transform.localPosition = new Vector3 (setPosition.x, setPosition.y, 0);

				var sprite = line.GetComponent<UISprite> ();
				// The length is the distance between the two cell centres, and the thickness is
				// the atlas sprite's height.
				var setScale = new Vector3 (versePosition.magnitude * 2, sprite.GetAtlasSprite ().outer.height, 1.0f);
				line.transform.localScale = setScale;

				var rotate = line.transform.localRotation;
				rotate.SetFromToRotation (Vector3.right, versePosition.normalized);
				// The line's direction is combined with the inverse of the top-row tilt, so a line
				// along the top row ends up with no rotation.
				rotate *= Quaternion.Inverse (slope);
				line.transform.localRotation = rotate;
		}

		////////////////////////////////////////////////////////////////////////////////

		public void OnReceiveButton ()
		{
				BingoReceiveApiStart ();
		}
		
		////////////////////////////////////////////////////////////////////////////////

		private void BingoReceiveApiStart ()
		{
				// A press while a request is pending is ignored.
				if (isDuring) {
						return;
				}
				isDuring = true;
				if (bingoDataAccess == null) {
						bingoDataAccess = gameObject.GetComponent<BingoDataAccess> ();
				}
				bingoDataAccess.CallApi = "beginner_bingo_receive_api";

				var sendData = new Dictionary<string, object> ();
				// The current stock count is sent with the request, and the reply is routed to
				// BingoReceiveApiFinish.
				sendData ["bingo_receive_stock"] = stockNum;
				sendData.Add ("bingo_id", PlayerPrefs.GetInt ("bingo_id"));
				bingoDataAccess.SendData = sendData;
				bingoDataAccess.ApiBegin (true);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void BingoReceiveApiFinish (IDictionary receiveData)
		{
				// The stock count goes down by one and never below zero.
				SetStockPrivilege (stockNum - 1);
				if (bingoPopUp != null) {
						bingoPopUp.SendMessage ("Close");
				}
				popUpWindow = GetPopUpWindow (popUpWindow);
				popUpWindow.SendMessage ("SetSize", "large");
				popUpWindow.SendMessage ("CloseButtonDelete");
				var receivePanel = Instantiate (Resources.Load ("Prefab/Bingo/BingoReceivePanel")) as GameObject;
				// If stock remains, OK claims the next reward through OnReceiveButton. Otherwise
				// Yes opens the stock box and No returns to the bingo popup.
				if (stockNum > 0) {
						popUpWindow.SendMessage ("PUOkButton", gameObject);
						popUpWindow.SendMessage ("PUOkButtonMethodSetter", "OnReceiveButton");
				} else {
						popUpWindow.SendMessage ("PUYNButton", gameObject);
						popUpWindow.SendMessage ("PUYesButtonMethodSetter", "OnGoToStockBox");
						popUpWindow.SendMessage ("PUNoButtonMethodSetter", "OnCloseAndOpenBingo");
				}
				var bingoLabel = receivePanel.transform.FindChild ("MainText").GetComponent<UILabel> ();
				if (stockNum > 0) {
						bingoLabel.text = "[f7398e]" + Convert.ToString (receiveData ["item_name"]) + "[5c4a54]を、GETしたよ♪";
				} else {
						bingoLabel.text = "[f7398e]" + Convert.ToString (receiveData ["item_name"]) + "[5c4a54]をGETしたよ♪\n受け取りBOXを確認しますか？";
				}
				var bingoTitle = receivePanel.transform.FindChild ("Title").GetComponent<UILabel> ();

				// The title depends on whether the server marks the reward as a bingo reward or a
				// mission reward.
				if (Convert.ToBoolean (receiveData ["is_bingo"])) {
						bingoTitle.text = "[f7398e]" + "ビンゴ達成報酬";
				} else {
						bingoTitle.text = "[f7398e]" + "ミッション達成報酬";
				}
				var thumbnailURL = Convert.ToString (receiveData ["thumbnail_img"]);
				var thumbnailImage = receivePanel.transform.FindChild ("Thumbnail").gameObject;
				// The thumbnail loads in a coroutine, so the popup can appear before the image
				// does.
				StartCoroutine (NGUIImageSetter.ImgSetUrl (thumbnailURL, thumbnailImage, thumbnailImage.transform.localPosition, thumbnailImage.transform.localPosition, thumbnailImage.transform.localScale));
				popUpWindow.SendMessage ("PUGameObject", receivePanel);
				popUpWindow.SendMessage ("Active", true);
				// The page's receivable count goes up by one for the reward just granted.
				mypageController.StockBoxCountUpdate (mypageController.GetStockReceivableCount () + 1);
				isDuring = false;
		}
		
		////////////////////////////////////////////////////////////////////////////////

		public void OnCloseAndOpenBingo ()
		{
				// Closes the current popup and runs OnBingoButton again, which fetches the status
				// and builds a new bingo popup.
				TimeSpan diffSeconds = endTime - System.DateTime.Now;
				if (0d >= diffSeconds.TotalSeconds) {
						OutTermBiginnerBinngoPopUp (OutTerm.ClosePopUp);
						return;
				}

				if (popUpWindow != null) {
						popUpWindow.SendMessage ("Close");
				}
				OnBingoButton ();
		}
		
		////////////////////////////////////////////////////////////////////////////////

		public void OnGoToStockBox ()
		{
				// Fades out, then loads scene index 12.
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (12);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void OnPrivilegeButton ()
		{
				TimeSpan diffSeconds = endTime - System.DateTime.Now;
				if (0d >= diffSeconds.TotalSeconds) {
						OutTermBiginnerBinngoPopUp (OutTerm.OnPrivilege);
						return;
				}
				
				// The web page address carries this bingo's id as a query parameter.
				privilegeURL = "http://room.example/webview/bingo.php?bingo_id=" + bingoId;
				if (bingoPopUp != null) {
						bingoPopUp.SendMessage ("Close");
				}
				popUpWindow = GetPopUpWindow (popUpWindow);
				// The popup's close button is rewired after GetPopUpWindow clears it, so closing
				// the web view returns to the bingo popup.
				var pu_closeButton = popUpWindow.transform.FindChild ("CloseButton");
				pu_closeButton.GetComponent<UIButtonMessage> ().target = gameObject;
				pu_closeButton.GetComponent<UIButtonMessage> ().functionName = "OnCloseAndOpenBingo";
				popUpWindow.SendMessage ("SetSize", "xlarge");
				popUpWindow.SendMessage ("CloseButtonCreate");
				popUpWindow.SendMessage ("PUWebview", privilegeURL);
				popUpWindow.SendMessage ("Active", true);
		}

		////////////////////////////////////////////////////////////////////////////////

		public void OnPanel (IDictionary panelData)
		{
				// Without panel data, the bingo popup is simply opened again.
				if (panelData == null) {
						OnBingoButton ();
						return;
				}
				TimeSpan diffSeconds = endTime - System.DateTime.Now;
				if (0d >= diffSeconds.TotalSeconds) {
						OutTermBiginnerBinngoPopUp (OutTerm.OnPanel);
						return;
				}

				// On the first tap, the panel's story plays. The panel number goes into
				// AppData.BingoReadStory, and the path is the story URL plus the file id plus
				// ".dat". Later taps show the panel's image instead.
				if (Convert.ToBoolean (panelData ["is_first_tap"])) {
						AppData.BingoReadStory = Convert.ToInt32 (panelData ["panel_number"]);
						AppData.StoryFileID = Convert.ToInt32 (panelData ["story_file_name"]);
						AppData.StoryFilePath = Convert.ToString (panelData ["story_file_url"]) + AppData.StoryFileID.ToString () + ".dat";
						AppData.StoryPlayMode = Config.StoryPlayMode.Bingo;
						Application.LoadLevel (17);
				} else {
						PanelInfoPopUp (panelData);
				}
		}

		////////////////////////////////////////////////////////////////////////////////

		private void PanelInfoPopUp (IDictionary panelData)
		{
				if (bingoPopUp != null) {
						bingoPopUp.SendMessage ("Close");
				}
				popUpWindow = GetPopUpWindow (popUpWindow);
				popUpWindow.SendMessage ("CloseButtonDelete");
				popUpWindow.SendMessage ("SetSize", "large");
				popUpWindow.SendMessage ("PUOkButton", gameObject);
				popUpWindow.SendMessage ("PUOkButtonMethodSetter", "OnCloseAndOpenBingo");
				// The image is loaded from the panel URL plus the file name plus ".png".
				string panelFileURL = Convert.ToString (panelData ["panel_file_url"]);
				string panelFileName = Convert.ToString (panelData ["panel_file_name"]);
				// An empty holder with a UISprite child is handed to the popup, and the image
				// fills the sprite asynchronously.
				GameObject panelInfo = new GameObject ();
				panelInfo.name = "PanelInfo";
				GameObject panelInfoSprite = new GameObject ();
				panelInfoSprite.name = "Sprite";
				panelInfoSprite.transform.parent = panelInfo.transform;
				panelInfoSprite.transform.localPosition = BingoConfig.BingoInfoSpritePosition;

				panelInfoSprite.AddComponent<UISprite> ();
				popUpWindow.SendMessage ("PUGameObject", panelInfo);
				StartCoroutine (NGUIImageSetter.ImgSetUrl (panelFileURL + panelFileName + ".png", panelInfoSprite, panelInfoSprite.transform.localPosition, panelInfoSprite.transform.localPosition));
				popUpWindow.SendMessage ("Active", true);
		}

		/// <summary>
		/// Tells OutTermBiginnerBinngoPopUp which action found the term over, which decides the
		/// message shown.
		/// </summary>
		private enum OutTerm
		{
				OnBingoButton = 0,
				OnPanel = 1,
				OnPrivilege = 2,
				ClosePopUp = 3	
			
		}
}
