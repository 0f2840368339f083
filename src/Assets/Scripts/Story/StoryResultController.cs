/*
 * Runs the screen shown after a story chapter ends. Awake finds the result and love-check panels,
 * gives this controller to the popup manager and the love-check controller, and reads the choice
 * score, choice id, next scenario name and mission flag from PlayerPrefs. Start clears the keys it
 * has used, starts the popup chain, and shows one of two panels. The love-check panel appears when
 * the score is positive; otherwise the result panel appears, and ChangeDisplay fills its texts and
 * button routing from reg_step and story_status. Outside missions the control button calls the
 * story-start API, and StoryStartApiResult then picks the next scene or a ticket popup.
 */
using UnityEngine;
 
public class StoryResultController : MonoBehaviour
{
    private const string NAME_BG                   = "BackGround";
    private const string NAME_LABEL                = "Label";
    private const string NAME_STORY_LABEL          = "StoryNameLabel";
    private const string NAME_INFO_LABEL           = "InfoLabel";
    private const string NAME_CONTROL_BUTTON       = "ControllButton";
    private const string NAME_RESULT_PAGE          = "ResultInfo";
	private const string NAME_LOVECHECK_PAGE 		     = "LoveCheckAnimation";
    private const string NAME_FIRST_STORY_TICKET_SHORT   = "FirstStoryTicketShort";
    /// <summary>
    /// Appended to the info label in ChangeDisplay; {0} gets the ticket_count PlayerPrefs value, so
    /// a count of 3 gives "残り3枚[5c4a54]です", where the bracketed part is an NGUI colour tag.
    /// </summary>
    private const string FORMAT_INFO = "残り{0}枚[5c4a54]です";

    /// <summary>
    /// Holds whichever UIButtonMessage was last rerouted; ChangeDisplay and
    /// setControllButtonStoryPlay overwrite its functionName and target.
    /// </summary>
    UIButtonMessage uibuttonmessage;
    private UILabel labelStoryName;
    private UILabel labelInfo;
    private GameObject objControlButton;
    private GameObject objResultInfo;
    private Transform transformResultInfo;
	private GameObject objLoveCheck;
	private Transform transformLoveCheck;
    private GameObject objResult;
    private GameObject objFirstStoryTicketShort;

    /// <summary>
    /// Set in Start to Result or LoveCheck, depending on which panel was shown.
    /// </summary>
    DisplayType displayType;

    Story.StoryResultPopupManager storyResultPopupManager;
    Story.StoryStartDataAccess storyStartDataAccess;
    MailRegistDataAccess mailRegistDataAccess;
    /// <summary>
    /// Written through the StoryStatus setter and read only by StoryStartApiResult, whose comment
    /// lists the meaning of values 0 to 3.
    /// </summary>
    private int storyStatus;
    private int storyMissionType;
    private string messageRegistMail;
    private LoveCheckController loveCheckController;
    private int choiceStoryGameScore;
    private int choiceId;
	private bool isStoryMission;

    /// <summary>
    /// Awake overwrites this from story_scenario_name; PlayerPrefs.GetString returns an empty
    /// string for a missing key, so "no next scenario" is always empty here, never null.
    /// </summary>
    private string storyScenarioName = string.Empty;

    public int StoryStatus {
        set {
            storyStatus = value;
        }
    }
    
    public int StoryMissionType {
        set {
            storyMissionType = value;
        }
    }

    /// <summary>
    /// Appended to the body of the mail link that MailRegistApiResult opens.
    /// </summary>
    public string MessageRegistMail {
        set {
            messageRegistMail = value;
        }
    }

    /// <summary>
    /// Runs before Start, so the popup manager already holds this controller and the score when
    /// Start calls displayPopup. Needs a GameObject named StoryResult with ResultInfo and
    /// LoveCheckAnimation children; if one is missing, .gameObject on the null result throws.
    /// </summary>
    void Awake()
    {
        objResult = GameObject.Find("StoryResult").gameObject;
        objResultInfo = objResult.transform.FindChild(NAME_RESULT_PAGE).gameObject;
        transformResultInfo = objResultInfo.transform;
		objLoveCheck = objResult.transform.FindChild(NAME_LOVECHECK_PAGE).gameObject;
		transformLoveCheck = objLoveCheck.transform;
        storyStartDataAccess = gameObject.GetComponent<Story.StoryStartDataAccess>();
        storyResultPopupManager = gameObject.GetComponent<Story.StoryResultPopupManager>();
        storyResultPopupManager.StoryResultController = gameObject.GetComponent<StoryResultController>();
        // GetInt returns 0 for a missing key, so a missing score sends Start down the result-panel
        // branch.
        choiceStoryGameScore = PlayerPrefs.GetInt("choice_story_game_score");
        choiceId = PlayerPrefs.GetInt("choice_id");
        storyResultPopupManager.StoryGameScore = choiceStoryGameScore;
        loveCheckController = objLoveCheck.GetComponent<LoveCheckController>();
        loveCheckController.StoryResultController = gameObject.GetComponent<StoryResultController>();
        storyScenarioName = PlayerPrefs.GetString("story_scenario_name");
		// True only when is_mission is exactly 1; a missing key reads as 0.
		isStoryMission = PlayerPrefs.GetInt("is_mission") == 1 ? true : false ;
    }
        
    void Start()
    {
		 // Copied before displayPopup runs, because the avatar-mission popup sets
		 // AppData.isAvatarMissionSweetClear to false; the label choice further down needs the
		 // value from before that.
		 bool isAvatarMissionSweetClear = AppData.isAvatarMissionSweetClear;
        
        // These values were already read in Awake; deleting the keys keeps a later result screen
        // from reusing this chapter's score and choice.
        PlayerPrefs.DeleteKey("choice_story_game_score");
        PlayerPrefs.DeleteKey("choice_id");
        PlayerPrefs.DeleteKey("choice_point");
        storyResultPopupManager.displayPopup();
        // A positive score shows the love-check panel and hides the result panel; a score of zero
        // or less does the reverse.
        if (choiceStoryGameScore > 0) {
			if (isStoryMission) {
				// In a mission, the love-check panel swaps its next-story button for a mission
				// button.
				transformLoveCheck.FindChild("MissionButton").gameObject.SetActive(true);		
				transformLoveCheck.FindChild("NextStoryButton").gameObject.SetActive(false);	
			}
            labelStoryName = transformLoveCheck.FindChild(NAME_STORY_LABEL).gameObject.GetComponent<UILabel>();
            labelStoryName.text = InfoNextStoryAtLoveCheck();

            if (string.IsNullOrEmpty(storyScenarioName)) {
                transformLoveCheck.FindChild("Notice").gameObject.SetActive(false);
            }

          objResultInfo.SetActive(false);
          displayType = DisplayType.LoveCheck;
            labelInfo = transformLoveCheck.FindChild(NAME_INFO_LABEL).GetComponent<UILabel>();
            // A non-zero choiceId means the score came from a choice, and a ticket-usage line is
            // added only when AppData.IsUseTicket is set. If choiceId is 0 and the avatar flag was
            // false, the label keeps the text it already had.
            if (choiceId != 0) {
                labelInfo.text = 
                    string.Format("{0}選択肢によって{1}{2} {3}GET{4} しました", 
                                  "[5c4a54]","[f7398e]", "ラブ度" ,choiceStoryGameScore, "[5c4a54]"); 
                if (AppData.IsUseTicket) {
                    labelInfo.text += 
                    string.Format("\n{0}ラブパスを1枚消費しました。{1}残り{2}枚{3}です",
                                  "[5c4a54]","[f7398e]", PlayerPrefs.GetInt("ticket_count"), "[5c4a54]");
                }
            }
            else if(isAvatarMissionSweetClear) {
                 labelInfo.text = 
                    string.Format("{0}アバターミッションクリアで{1}{2} {3}GET{4} しました", 
                                  "[5c4a54]","[f7398e]", "ラブ度" ,choiceStoryGameScore, "[5c4a54]");   
            }
        }
        else {
            // On the result path, the widgets must be cached here before ChangeDisplay runs,
            // because ChangeDisplay uses objControlButton and objFirstStoryTicketShort directly.
            objLoveCheck.SetActive(false);
            displayType = DisplayType.Result;
            labelStoryName = transformResultInfo.FindChild(NAME_STORY_LABEL).GetComponent<UILabel>();
            labelInfo = transformResultInfo.FindChild(NAME_INFO_LABEL).GetComponent<UILabel>();
            objControlButton = transformResultInfo.FindChild(NAME_CONTROL_BUTTON).gameObject;
            objFirstStoryTicketShort = transformResultInfo.FindChild(NAME_FIRST_STORY_TICKET_SHORT).gameObject;
            ChangeDisplay();
        }

        // Deleted only after ChangeDisplay, because ChangeDisplay reads story_status.
        PlayerPrefs.DeleteKey("story_status");
        PlayerPrefs.DeleteKey("total_story_game_score");
        if (objLoveCheck && choiceStoryGameScore > 0) {
            // The love-check controller's keys are cleared only when the love-check panel was
            // used.
            objLoveCheck.SendMessage("DeleteLoveCheckKey");
        }
    }

    /// <summary>
    /// Returns the coloured "next is 『name』" line, or an empty string when there is no scenario
    /// name. For example, the name X gives "[5c4a54]次は[7750dc]『X』[5c4a54]です".
    /// </summary>
    private string InfoNextStory()
    {
        string strInfoNextStory = string.Empty;
        if (string.Empty != storyScenarioName) {
           strInfoNextStory = string.Format("{0}次は{1}『{2}』{3}です", 
                                              "[5c4a54]", "[7750dc]", storyScenarioName, "[5c4a54]");
        }

        return strInfoNextStory;
    }

    /// <summary>
    /// The same as InfoNextStory, except for a line break after 次は for the love-check panel's
    /// label.
    /// </summary>
    private string InfoNextStoryAtLoveCheck()
    {
        string strInfoNextStory = string.Empty;
        if (string.Empty != storyScenarioName) {
           strInfoNextStory = string.Format("{0}次は\n{1}『{2}』{3}です", 
                                              "[5c4a54]", "[7750dc]", storyScenarioName, "[5c4a54]");
        }
        
        return strInfoNextStory;
    }

    /// <summary>
    /// Picks the info text, the button label and the button's target message from reg_step, and for
    /// reg_step 6, 7, 8 and 10 also from story_status. For example, reg_step 6 with story_status 5
    /// shows the route-clear text and routes the button to OnClickButton_Mypage. Any reg_step
    /// without a case goes to errFatalToTop.
    /// </summary>
    void ChangeDisplay()
    {
        int regStep = PlayerPrefs.GetInt("reg_step");
        int setStoryStatus = PlayerPrefs.GetInt("story_status");
        string strInfoNextStory = InfoNextStory();
        int prevScene = PlayerPrefs.GetInt ("prev_scene");
        UILabel objControllButtonLabel = objControlButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

        switch(regStep) {
        case 1:
            if (string.Empty != storyScenarioName) {
                labelInfo.text =
                    string.Format("{0}次は{1}だよ♪", "[5c4a54]", storyScenarioName);
            }
            else {
                // With reg_step 1 and no scenario name, the prefab button is hidden and replaced
                // by a Story/FirstControlButton instance at the same local position.
                labelInfo.text =
                    string.Format("{0}まずはプロローグ(1/5)だよ♪", "[5c4a54]");
                objControlButton.SetActive(false);
                GameObject objControlButtonInstance = (GameObject)GameObject.Instantiate(Resources.Load("Story/FirstControlButton"), Vector3.zero, Quaternion.identity);
                objControlButtonInstance.transform.parent = transformResultInfo;
                // Setting parent keeps the world transform, so scale and position are reset in
                // local space afterwards.
                objControlButtonInstance.transform.localScale = Vector3.one;
                objControlButtonInstance.transform.localPosition = objControlButton.transform.localPosition;
                // Sends the new button's message to this GameObject, so this controller and the
                // popup manager on it can receive it.
                objControlButtonInstance.GetComponent<UIButtonMessage>().target = gameObject;
            }
            break;

        case 5:
            // reg_step 5 routes the button to OnClickButton_TopDownload.
            uibuttonmessage = objControlButton.GetComponent<UIButtonMessage>(); 
            uibuttonmessage.functionName = "OnClickButton_TopDownload";
            uibuttonmessage.target = gameObject;
            labelInfo.text = 
                string.Format("{0}プロローグを読み終わったよ♪\n早速マイページに行ってみよう!", "[5c4a54]");
            objControllButtonLabel.text = "マイページへ";
            break;

        case 0:
        case 3:
        case 4:
            // Only the texts change here; the button keeps its prefab routing.
            labelInfo.text =
                string.Format("{0}次は{1}だよ♪", "[5c4a54]", storyScenarioName);
            objControllButtonLabel.text = "続きを読む";
            break;

        case 6:
        case 7:
        case 8:
        case 10:
            // story_status is still present at this point, because Start deletes it only after
            // ChangeDisplay returns.
            switch(setStoryStatus) {
            case 4:
                labelStoryName.text = string.Empty;
                labelInfo.text =
                    "共通ルートクリア";
                objControllButtonLabel.text = "キャラクター選択";
                break;

            case 5:
                labelInfo.text =
                    "ルートクリアおめでとう☆"; 
                objControllButtonLabel.text = "マイページへ";
                uibuttonmessage = objControlButton.GetComponent<UIButtonMessage>();
                uibuttonmessage.functionName = "OnClickButton_Mypage";
                uibuttonmessage.target = gameObject;
                break;
                
            default:
                // The checks run in order: prev_scene 15 first, then the first-ticket refill, then
                // mission clear, then the normal next-chapter text.
                if(prevScene == 15) {
                    labelInfo.text =
                        string.Format("{0}ルートを選択しました", "[5c4a54]");
                    objControllButtonLabel.text = "彼との恋を始める";
                }
                else if (AppData.isFirstFillupTicket) {
                    labelStoryName.text = strInfoNextStory;
                    objControllButtonLabel.text = "ラブパス補充";
                    uibuttonmessage = objControlButton.GetComponent<UIButtonMessage>();
                    // The target GameObject also carries StoryResultPopupManager, so this message
                    // reaches that component's displayFillupTicketPopup.
                    uibuttonmessage.functionName = "displayFillupTicketPopup";
                    uibuttonmessage.target = gameObject;
                    objFirstStoryTicketShort.SetActive(true);
                }
                else if (AppData.isMissionClear) {
                    string missionTypeMessage;
                    switch(AppData.StoryMissionClearType) {
                    case 1:
                        missionTypeMessage = "アバターミッションをクリアしました！";
                        break;
                    case 2:
                        missionTypeMessage = "インテリアミッションをクリアしました！";
                        break;
                    default:
                        missionTypeMessage = "ミッションクリアおめでとう♪\n続きを読み進めよう";
                        break;
                    }
                    labelStoryName.text = strInfoNextStory;
                    labelInfo.text =
                        string.Format("{0}{1}", "[5c4a54]", missionTypeMessage);
                    objControllButtonLabel.text = "ストーリーを読む";
                    // Both mission-clear values are reset, so this message shows only once.
                    AppData.isMissionClear = false;
                    AppData.StoryMissionClearType = 0;
                }
                else {
                    labelStoryName.text = strInfoNextStory;
                    if(AppData.IsUseTicket) {
                        labelInfo.text = 
                            string.Format("{0}ラブパスを1枚{1}消費しました", "[f7398e]", "[5c4a54]");
                    }
                    objControllButtonLabel.text = "続きを読む";
                    // message starts as null, and += on a null string acts as an empty one. The
                    // newline is added only when the label already has text, for example after the
                    // ticket-usage line.
                    string message = null;
                    if (labelInfo.text.Length > 0) {
                        message = "\n";
                    }
                    message += string.Format(FORMAT_INFO, PlayerPrefs.GetInt("ticket_count"));
                    labelInfo.text += message;
                }
                break;
            }
            // In a mission this overrides the button label set by whichever inner case ran;
            // mission_type 3 gets its own text.
            if (isStoryMission) {
                int missionType = PlayerPrefs.GetInt("mission_type");
                if (missionType == 3) {
                    objControllButtonLabel.text = "エンド選択へ";
                }
                else {
                    objControllButtonLabel.text = "ミッションへ";
                }
            }
            break;

        default:
            // An unknown reg_step ends in the error popup, and the font sizing below still runs.
            Debug.Log("err reg_step not found ! >>>>>>>>>>");
            errFatalToTop();
            break;
        }

        // Runs after every case, so both labels always get shrinkToFit and the scale limit.
        SetFontSize(labelInfo.gameObject, 22);
        SetFontSize(labelStoryName.gameObject, 22);
    }

    /// <summary>
    /// Does nothing when the object is missing or has no UILabel. The scale is only ever lowered,
    /// and only x is compared: an x of 30 becomes (22, 22, 1), while 20 is left as it is.
    /// </summary>
    private void SetFontSize(GameObject objLabel, float size) {
        if (objLabel) {
            UILabel label = objLabel.GetComponent<UILabel>();
            if (!label) {
                return;
            }

            label.shrinkToFit = true;
            if (objLabel.transform.localScale.x > size) {
                Vector3 v = new Vector3(size, size, 1f);
                objLabel.transform.localScale = v;
            }
        }
    }

    /// <summary>
    /// Resets save_scenario_id and sets story_play_status before the error popup, whose button
    /// calls the popup manager's OnClickTopButton.
    /// </summary>
    public void errFatalToTop() {
        PlayerPrefs.SetInt("save_scenario_id", 0);
        PlayerPrefs.SetInt("story_play_status", 4);
        storyResultPopupManager.displayErrorPopup();
    }

    /// <summary>
    /// For missions, scene 21 is loaded when is_must_play_story_mission_animation is 1, and scene
    /// 20 otherwise; all other cases go through the story-start API.
    /// </summary>
    public void OnClickControlButton()
    {
        PlayerPrefs.DeleteKey("prev_scene");
        if (PlayerPrefs.GetInt("is_mission") == 1) {
            int nextScene = PlayerPrefs.HasKey("is_must_play_story_mission_animation") && PlayerPrefs.GetInt("is_must_play_story_mission_animation") == 1
                ? 21
                : 20;
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(nextScene);
        }
        else {
		    ExecuteStoryStartApi();
        }
    }
    
    public void OnClickButton_Mypage()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
    }

    void OnClickButton_TopDownload()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(2);
    }

    /// <summary>
    /// Gives this controller to the data-access component so it can call StoryStartApiResult back
    /// after the request.
    /// </summary>
    void ExecuteStoryStartApi()
    {
        storyStartDataAccess = gameObject.GetComponent<Story.StoryStartDataAccess>();
        storyStartDataAccess.CallApi = "story_start_api";
        storyStartDataAccess.StoryResultController = gameObject.GetComponent<StoryResultController>();
        storyStartDataAccess.ApiBegin(false);
    }

    /// <summary>
    /// AppData.IsPetRegist takes priority over storyStatus. Status 2 loads scene 20 for mission
    /// type 0 and 21 otherwise. Status 1 shows the refill popup when charge_ticket_count is
    /// non-zero and the buy popup otherwise. Any other value shows the error popup.
    /// </summary>
    public void StoryStartApiResult()
    {
        //0:ストーリーの状態:未開始
        //1:ストーリーの状態:開始済み-チャージポイント不足-チャージポイント補充状態ではない
        //2:ストーリーの状態:開始済み-ストーリーミッション挑戦状態
        //3:ストーリーの状態:開始済み-ノーマル状態
        Debug.Log("AppData.IsPetRegist=" + AppData.IsPetRegist);
        if (AppData.IsPetRegist) {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(40);
			return;
		} 

		switch(storyStatus) {
		case 0:
            AppData.StoryPlayMode = Config.StoryPlayMode.Original;
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(17);
			break;

        case 2:
            int nextScene = storyMissionType == 0 ? 20 : 21;
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(nextScene);
            break;

		case 3:
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(15);
			break;

		case 1:
            if (PlayerPrefs.GetInt("charge_ticket_count") != 0) {
                storyResultPopupManager.displayFillupTicketPopup();
            }
            else {
                storyResultPopupManager.displayBuyTicketPopup();
            }
			break;
		default:
            storyResultPopupManager.displayErrorPopup();
			break;
		}
    }

    /// <summary>
    /// Same call-and-callback pattern as ExecuteStoryStartApi; the callback is MailRegistApiResult.
    /// </summary>
    public void ExecuteMailRegistApi()
    {
        mailRegistDataAccess = gameObject.GetComponent<MailRegistDataAccess>();
        mailRegistDataAccess.CallApi = "mail_regist_api";
        mailRegistDataAccess.StoryResultController = gameObject.GetComponent<StoryResultController>();
        mailRegistDataAccess.ApiBegin(false);
    }

    public void MailRegistApiResult()
    {
        // Opens the device mail client with messageRegistMail as the body.
        Application.OpenURL("mailto:sign-up@mail.example?subject=MailRegist&body=" + messageRegistMail);
    }

    /// <summary>
    /// Sets the button back to "continue reading" and routes it to OnClickControlButton. Does
    /// nothing on the love-check path, where objControlButton is never set.
    /// </summary>
    public void setControllButtonStoryPlay() {
        if (objControlButton) {
            UILabel objControllButtonLabel = objControlButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();
            objControllButtonLabel.text = "続きを読む";

            uibuttonmessage = objControlButton.GetComponent<UIButtonMessage>(); 
            uibuttonmessage.functionName = "OnClickControlButton";
            uibuttonmessage.target = gameObject;
        }
    }

    private enum DisplayType {
        Result,
        LoveCheck
    }
}
