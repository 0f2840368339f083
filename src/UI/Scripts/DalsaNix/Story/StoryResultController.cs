/*
 * Builds the result screen shown after an event story chapter and routes the player to the next
 * scene from its buttons. Awake caches the StoryResult child pages and components and reads the
 * chapter's PlayerPrefs values. Start then shows one of two pages: the choice-item page when a
 * DalsanixGetChoiceItemData object is in the scene, or the normal result page, whose labels and
 * buttons ChangeDisplay fills. Button handlers read PlayerPrefs and AppData flags to pick a scene
 * or start an API call. StoryStartApiResult then turns the storyStatus value, set through the
 * StoryStatus property, into a scene change or a popup.
 */
using UnityEngine;
using System.Collections;
using Dalsanix.Story.Common;

namespace Dalsanix.Story
{
	/// <summary>
	/// イベントストーリー用　リザルトコントローラー
    /// </summary>
    public class StoryResultController : MonoBehaviour
    {
        /// <summary>
        /// 画面の表示を行うパーツの名称
        /// </summary>
        private const string NAME_BG = "BackGround";
        /// <summary>
        /// These strings must match child object names under StoryResult exactly.
        /// Transform.FindChild returns null for a missing name, and the chained .gameObject or
        /// GetComponent call would then throw.
        /// </summary>
        private const string NAME_LABEL = "Label";
        private const string NAME_INFO_LABEL = "InfoLabel";
        private const string NAME_CONTROL_BUTTON = "ControllButton";
        private const string NAME_MISSION_BUTTON = "MissionButton";
        private const string NAME_RESULT_PAGE = "ResultInfo";
        private const string NAME_GET_ITEM_PAGE = "GetChoiceItem";
        
        /// <summary>
        /// 残り枚数のフォーマット情報
        /// </summary>
        private const string FORMAT_INFO = "残り{0}枚[5c4a54]です";

        /// <summary>
        ///クリア画面テキスト「キャラ名つき」の表示データ
        /// </summary>
        private const string CLEAR_DISPLAY_CHARA_NAME = "[f7398e]{0}の{1}クリアおめでとう☆";

        /// <summary>
        ///クリア画面テキスト「キャラ名なし」の表示データ
        /// </summary>
        private const string CLEAR_DISPLAY_NO_CHARA_NAME = "[f7398e]{0}クリアおめでとう☆";

        /// <summary>
        /// イベント選択肢アイテム情報保持している場所
        /// </summary>
        private const string NAME_GET_CHOICE_ITEM_DATA = "DalsanixGetChoiceItemData";

        /// <summary>
		/// リザルト画面での表示タイプ
		/// </summary>
		private enum DisplayType
        {
            /// <summary>
            /// Start picks GetChoiceItem when choice-item data was found in Awake, and Result
            /// otherwise.
            /// </summary>
            Result,	//リザルト表示(通常)
            GetChoiceItem,
        }

        /// <summary>
        /// ストーリー開始APIのストーリー状態
        /// </summary>
        public enum startStoryStatusNumber
        {
            /// <summary>
            /// StoryStartApiResult switches on these same numbers written as int literals, so
            /// changing a value here does not change that switch.
            /// </summary>
            NORMAL = 0,         // 有料登録OK&&既読
            ASK = 1,            // ラブパス補充要求
            MISSIONCLEAR = 2,   // 有料ミッション受託Mode
            FREE = 3,           // 無料と交換登録&&未読||無料プレゼント
        }

        /// <summary>
        /// イメージパスのキー値
        /// </summary>
        private const string ApiReceiveDataKeyItemPath = "path";
        /// <summary>
        /// 選択肢アイテム名のキー値
        /// </summary>
        private const string ApiReceiveDataKeyItemName = "name";

        /// <summary>
        /// Start indexes this array by character id, using slots 0 to 8; for example, id 14 uses
        /// slot 8. The array must therefore hold at least nine atlases, or that case throws
        /// IndexOutOfRangeException.
        /// </summary>
        public UIAtlas[] AtlasGetChoiceItemBackground;

        private DisplayType displayType;

        //ミッションボタンのサイズ設定
        private readonly Vector3 SCALE_DEFAULT_BUTTON = new Vector3(204f, 64f, 1f);
        /// <summary>
        /// Each size is set both as the sprite's localScale and as the parent BoxCollider size, so
        /// the tap area matches the drawn button. The secret-story button is wider to fit its
        /// longer label.
        /// </summary>
        private readonly Vector3 SCALE_SECRET_BUTTON = new Vector3(380f, 64f, 1f);

        private UIButtonMessage uibuttonmessage;
        private StoryResultPopupManager storyResultPopupManager;
        private StoryStartDataAccess storyStartDataAccess;
		private MailRegistDataAccess mailRegistDataAccess;

        private UILabel labelInfo;
        private GameObject objControlButton;
        private GameObject objMissionButton;
        private GameObject objResultInfo;
        private Transform transformResultInfo;
        private GameObject objGetChoiceItem;
        private Transform transformGetChoiceItem;
        private GameObject objResult;

        /// <summary>
        /// These fields are filled through the write-only properties below, and StoryStartApiResult
        /// reads storyStatus and storyMissionType.
        /// </summary>
        private int storyStatus = 0;
        private int storyMissionType = 0;
        private string messageRegistMail = "";
        private string storyScenarioName = string.Empty;
        public int StoryStatus
        {
            set { this.storyStatus = value; }
        }

        public int StoryMissionType
        {
            set { this.storyMissionType = value; }
        }

        public string MessageRegistMail
        {
            set { this.messageRegistMail = value; }
        }

        /// <summary>
        /// Read from PlayerPrefs in Awake, before Start deletes that key.
        /// </summary>
        private int choiceId = 0;
        /// <summary>
        /// Mirrors the PlayerPrefs key "is_dalsanix_mission". Only the value 1 makes it true; a
        /// missing key reads as 0 and gives false.
        /// </summary>
        private bool isStoryMission = false;

        //取得した選択肢アイテム一覧
        private GameObject getChoiceItemListObject;
        /// <summary>
        /// Holds the obtained item's "path" and "name" values. Null means no item data was found,
        /// and Start then shows the normal result page.
        /// </summary>
        private System.Collections.IDictionary getChoiceItemList;

        /// <summary>
        /// Set when the farm-open flag is seen in Start or ChangeDisplay. Both methods delete that
        /// PlayerPrefs key afterwards, so OnClickControlButton has to rely on this field instead.
        /// </summary>
        private bool isFesFarmOpen;


        /// <summary>
        /// Awake runs before Start, so the choice id, scenario name and mission flag are read here
        /// before Start deletes its PlayerPrefs keys.
        /// </summary>
        private void Awake ()
		{
            objResult = GameObject.Find("StoryResult").gameObject;

            objResultInfo = objResult.transform.FindChild(NAME_RESULT_PAGE).gameObject;
            transformResultInfo = objResultInfo.transform;

            objGetChoiceItem = objResult.transform.FindChild(NAME_GET_ITEM_PAGE).gameObject;
            transformGetChoiceItem = objGetChoiceItem.transform;

            storyStartDataAccess = gameObject.GetComponent <StoryStartDataAccess>();
            storyResultPopupManager = gameObject.GetComponent<StoryResultPopupManager>();
            // Gives the popup manager a reference back to this controller.
            storyResultPopupManager.StoryResultController = gameObject.GetComponent<StoryResultController>();


            choiceId = PlayerPrefs.GetInt("dalsanix_choice_id");
            storyScenarioName = PlayerPrefs.GetString("dalsanix_story_scenario_name");
            
            // The ternary only restates the comparison, so the result is true exactly when the
            // stored value is 1.
            if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1 ? true : false)
            {
                isStoryMission = true;
            }
            else
            {
                isStoryMission = false;
            }

            // Whether this persistent data object exists decides which page Start shows. Its
            // dictionary is taken as returned by GetDataItemList.
            if (GameObject.Find(NAME_GET_CHOICE_ITEM_DATA) != null)
            {
                //シーン移動時に取得選択肢アイテムがあったらそれを表示させる
                getChoiceItemListObject = GameObject.Find(NAME_GET_CHOICE_ITEM_DATA).gameObject;
                getChoiceItemList = getChoiceItemListObject.GetComponent<DalsanixGetChoiceItemData>().GetDataItemList();
            }
            else
            {
                getChoiceItemList = null;
            }
        }

        private void Start()
        {
            bool isSweetStoryClear = AppData.isAvatarMissionSweetClear;


            // Clears this chapter's score, choice id and choice points so the next chapter starts
            // from the defaults.
            PlayerPrefs.DeleteKey("dalsanix_choice_story_game_score");

            //選択肢IDを初期化
            PlayerPrefs.DeleteKey("dalsanix_choice_id");

            //選択肢が適応された時の加算された合検査値を初期化する
            PlayerPrefs.DeleteKey("dalsanix_choice_point");

            //成功・失敗・エラーのいずれかの表示を行う
            storyResultPopupManager.displayPopup();

            //リザルトリストで渡された選択肢アイテム取得で描画を区別する
            //選択肢アイテム取得リザルトの場合、取得したアイテム名等を表示させる
            if (getChoiceItemList != null){
                // Choice-item page. Its button priority is mission, then secret story, then event
                // farm, then end status 5. Only the first matching case applies.
                objGetChoiceItem.SetActive(true);

                // Becomes true only in the status-5 case below. That case then adds a line break
                // to the story-name text.
                bool actNextStoryButton = false;

                //ミッション要素があったらミッションを優先して表示する
                //アイテム取得リザルトにボタンは複数あるのでここで権限渡し
                GameObject objMissionButton = transformGetChoiceItem.FindChild(NAME_MISSION_BUTTON).gameObject;

                // In mission mode the mission button takes the place of the next-story button.
                if (isStoryMission) {

                    objMissionButton.SetActive(true);
                    transformGetChoiceItem.FindChild("NextStoryButton").gameObject.SetActive(false);

                    //ミッションの種類によって表示と遷移先の切り替えを行う
                    if (isStoryMission)
                    {

                        // Mission type 3 shows the end-select label. Otherwise the AppData
                        // branch-select flag shows the route-select label. Any other case uses the
                        // mission sprite with an empty label.
                        int missionType = PlayerPrefs.GetInt("dalsanix_mission_type");

                        UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                        UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

                        // Resets the sprite and its collider to the default size, so a wider size
                        // from earlier cannot carry over.
                        missionButtonBackground.transform.localScale = SCALE_DEFAULT_BUTTON;
                        
                        missionButtonBackground.transform.parent.GetComponent<BoxCollider>().size = SCALE_DEFAULT_BUTTON;

                        //分岐選択の場合
                        if (missionType == 3)
                        {
                            missionButtonBackground.spriteName = "BtnEveStoryPlane";
                            missionButtonLavel.text = "エンド選択へ";
                        }
                        else if (AppData.isDalsanixBranchSelect)
                        {
                            missionButtonBackground.spriteName = "BtnEveStoryPlane";
                            missionButtonLavel.text = "ルート選択へ";
                        }
                        else
                        {
                            missionButtonBackground.spriteName = "BtnEveMission";
                            missionButtonLavel.text = "";
                        }
                    }
                }
                else if (AppData.isDalsanixSecretOpen)
                {
                    // Secret-story case. The label gets a line break and a font scale of 22 so
                    // that it fits on the default-sized button.
                    objMissionButton.SetActive(true);
                    transformGetChoiceItem.FindChild("NextStoryButton").gameObject.SetActive(false);

                    UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                    UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();
                    
                    missionButtonBackground.spriteName = "BtnEveStoryPlane";
                    missionButtonLavel.text = "シークレット\nストーリー";
                    missionButtonLavel.gameObject.transform.localScale = new Vector3(22f,22f,1f);
                }
                else if (PlayerPrefs.GetInt("dalsanix_farm_open_flag") == 1)
                {
                    //イベント畑オープンフラグ
                    objMissionButton.SetActive(true);
                    // Hides the next-story button so that only the mission button, relabelled for
                    // the event farm, can be pressed.
                    transformGetChoiceItem.FindChild("NextStoryButton").gameObject.SetActive(false);

                    UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                    UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

                    missionButtonBackground.spriteName = "BtnEveStoryPlane";
                    missionButtonLavel.text = "イベント畑へ";

                    missionButtonBackground.transform.localScale = SCALE_DEFAULT_BUTTON;

                    missionButtonBackground.transform.parent.GetComponent<BoxCollider>().size = SCALE_DEFAULT_BUTTON;

                    // Remembered here because the farm flag key is deleted a few lines below.
                    isFesFarmOpen = true;
                }
                else if (PlayerPrefs.GetInt("dalsanix_story_status") == 5)
                {
                    //エンドの場合暫定的にマイページへ返す
                    transformGetChoiceItem.FindChild("NextStoryButton").GetComponent<UIButtonMessage>().functionName = "OnClickButton_Mypage";
                    // Status 5 rewires the next-story button's message to OnClickButton_Mypage and
                    // swaps its sprite to match.
                    transformGetChoiceItem.FindChild("NextStoryButton/Background").GetComponent<UISprite>().spriteName = "BtnEveMypage";
                    actNextStoryButton = true;
                }



                // The farm flag is deleted after it is read so it acts only once. The
                // isFesFarmOpen field keeps the decision.
                if (PlayerPrefs.GetInt("dalsanix_farm_open_flag") == 1)
                {
                    //イベント畑オープンフラグはフラグを消しておく
                    PlayerPrefs.DeleteKey("dalsanix_farm_open_flag");
                }

                // The label shows the scenario name saved in Awake.
                UILabel getchoiceStoryName = transformGetChoiceItem.FindChild("StoryNameLabel").GetComponent<UILabel>();


                //next次ボタン表示しない
                if (!actNextStoryButton)
                {
                    // For example, with the scenario name "Ch1" the label reads "Ch1を読み終わりました" on
                    // one line. The bracketed hex codes switch the NGUI label colour.
                    getchoiceStoryName.text = string.Format("[f7398e]{0}[424e4c]を読み終わりました", storyScenarioName);
                }
                else
                {
                    // In the status-5 case a newline is placed after the name.
                    getchoiceStoryName.text = string.Format("[f7398e]{0}\n[424e4c]を読み終わりました", storyScenarioName);
                }

                //背景表示設定
                UISprite getchoiceBackground = transformGetChoiceItem.FindChild("Background").GetComponent<UISprite>();

                // Picks the background atlas and sprite by character id. An id not listed,
                // including 0 for a missing key, only logs and keeps the background set on the
                // prefab.
                switch (PlayerPrefs.GetInt("m_dalsanix_chara_id"))
                {
                    case 1:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[0];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpKs";
                        break;

                    case 2:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[1];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpKb";
                        break;

                    case 3:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[2];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpKt";
                        break;

                    case 4:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[3];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpSy";
                        break;
                        
                    case 5:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[4];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpAd";
                        break;

                    case 6:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[5];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpHk";
                        break;

                    case 8: //モブ亜美
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[6];
                        getchoiceBackground.spriteName = "";
                        break;

                    case 11: //モブカレ
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[7];
                        getchoiceBackground.spriteName = "";
                        break;


                    case 14:
                        getchoiceBackground.atlas = AtlasGetChoiceItemBackground[8];
                        getchoiceBackground.spriteName = "BgEveStoryEndUpKm";
                        break;

                    default:
                        Debug.Log("chara id = " + PlayerPrefs.GetInt("m_dalsanix_chara_id").ToString());
                        break;

                }


                //引数によって表示を切り替える
                objResultInfo.SetActive(false);
                // The normal result page is hidden and the mode is recorded.
                displayType = DisplayType.GetChoiceItem;

                //選択肢アイテム画像取得と表示
                GameObject choiceItemImage = transformGetChoiceItem.FindChild("ItemImage").gameObject;
                // Both values are cast to string, so the dictionary must store strings under
                // "path" and "name".
                string choiceItemPath = (string)getChoiceItemList[ApiReceiveDataKeyItemPath];
                string choiceItemName = (string)getChoiceItemList[ApiReceiveDataKeyItemName];

                // The image's current local position and scale are read first so the loaded
                // picture keeps the layout set on the prefab.
                Vector3 position = choiceItemImage.transform.localPosition;
                Vector3 scale = choiceItemImage.transform.localScale;

                // The item image is loaded from its path in a coroutine, so it appears after Start
                // has returned.
                StartCoroutine(NGUIImageSetter.ImgSetUrl(choiceItemPath, choiceItemImage, position, position, scale) );

                labelInfo = transformGetChoiceItem.FindChild(NAME_INFO_LABEL).GetComponent<UILabel>();

                // Tells the player which item the choice gave them, using the item name from the
                // same dictionary.
                labelInfo.text = string.Format("[424e4c]選択肢によって\n[f7398e]{0}[424e4c]を獲得したよ！", choiceItemName);

            }else{
				//通常リザルト

				//引数によって表示を切り替える
				objGetChoiceItem.SetActive(false);
				// Normal result page. The choice-item page is hidden, and the label and both
				// buttons are looked up for ChangeDisplay to use.
				displayType = DisplayType.Result;

				// These fields are assigned only on this path, so setControllButtonStoryPlay finds
				// objControlButton unset when the choice-item page is shown.
				labelInfo = transformResultInfo.FindChild(NAME_INFO_LABEL).GetComponent<UILabel>();
				objControlButton = transformResultInfo.FindChild (NAME_CONTROL_BUTTON).gameObject;
                objMissionButton = transformResultInfo.FindChild(NAME_MISSION_BUTTON).gameObject;
                
				// Runs before Start deletes "dalsanix_story_status", because ChangeDisplay reads
				// that key.
				ChangeDisplay();

            }

            //エンド画面の判定用区分：リセット
            PlayerPrefs.DeleteKey("dalsanix_story_status");

            //全ストーリーステータス取得前に保持しているチケット数を削除しておく
            PlayerPrefs.DeleteKey("total_dalsanix_story_game_score");
        }



        /// <summary>
        /// リザルト状態でのボタン表示を切り替える
        /// </summary>
        private void ChangeDisplay()
        {
	

            //ストーリーを読み終わった後の次の行動遷移先を決める

            int status = PlayerPrefs.GetInt("dalsanix_story_status");
            // "prev_scene" is the previous scene's number. OnClickControlButton deletes it.
            int lastMode = PlayerPrefs.GetInt("prev_scene");
            // Status 4 is the end of the common prologue and 5 is a story end. Every other status
            // falls to the default branch.
            switch (status)
            {
                // Shows the prologue-complete text and the character-select sprite on the control
                // button, and hides the mission button.
                case 4:
                    //共通プロ終了 キャラ選択画面へ
                    labelInfo.text = "[424e4c]共通プロローグが完了しました！\nいよいよ[f7398e]カレとの恋が始まるよ";
                    objControlButton.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "BtnEveCharaSelect";
                    objControlButton.SetActive(true);
                    objMissionButton.SetActive(false);
                    break;

                case 5:
                    //ストーリーend表記
                    string endDisplayStr = "";

					// Maps the clear type to an end name; any unlisted type leaves an empty
					// string. For example, type 4 gives "HoneyEND" with the character's name. Type
					// 8 gives "HappyEND" without a name, because only 8 and 9 skip the name. Type
					// 12 also gives "HappyEND", but with the name.
					switch (AppData.TypeClearEnd)
					{
					    case 3:
                            endDisplayStr = "SweetEND";
					        break;
                        case 4:
                            endDisplayStr = "HoneyEND";
                            break;

                        case 5:
                            endDisplayStr = "隠れSweetEND";
                            break;
                        case 6:
                            endDisplayStr = "隠れHoneyEND";
                            break;

                        case 8:
                            endDisplayStr = "HappyEND";
                            break;

                        case 9:
                            endDisplayStr = "隠れHappyEND";
                            break;

                        case 12:
                        case 13:
                            endDisplayStr = "HappyEND";
                            break;

                        case 14:
                        case 15:
                            endDisplayStr = "隠れHappyEND";
                            break;
					}

                    //キャラ名なし or あり の 文章を変更する
                    if (AppData.TypeClearEnd == 8
                        || AppData.TypeClearEnd == 9)
                    {
                        //キャラ名がいらない表示
                        labelInfo.text = string.Format(CLEAR_DISPLAY_NO_CHARA_NAME, endDisplayStr);
                    }
                    else
                    {
                        //キャラ名付きの表示
                        labelInfo.text = string.Format(CLEAR_DISPLAY_CHARA_NAME, StoryCommonConfig.GetCharacterName(PlayerPrefs.GetInt("m_dalsanix_chara_id")), endDisplayStr);
                    }

                    //ボタンをマイページへの遷移に切り替える
                    PlayerPrefs.SetInt("dalsanix_route_open_popup", 0);
                    // Both the sprite and the UIButtonMessage target method are changed, so the
                    // button looks and acts as a my-page button.
                    objControlButton.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "BtnEveMypage";
                    objControlButton.GetComponent<UIButtonMessage>().functionName = "OnClickButton_Mypage";

                    objControlButton.SetActive(true);
                    objMissionButton.SetActive(false);

                    break;

				default:



                    // Previous scene 46 or 61 means the player came from a route choice, so a
                    // route-selected message is shown.
                    if (lastMode == 46 || lastMode == 61)
                    {
                        //分岐AorB選択の選択肢リザルト
                        //(分岐の結果選択した方に移動)
                        labelInfo.text = string.Format("{0}ルートを選択しました", "[5c4a54]");
                        objControlButton.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "BtnEveStoryContinue";
                        objControlButton.SetActive(true);
                        objMissionButton.SetActive(false);
                    }
                    else if (AppData.isDalsanixMissionClear)
                    {
                        //アバターミッションをクリア
                        //収穫ミッションもここに含めているので題名を変更する


                        string missionClear;
                        // Clear type 1 gives the avatar-mission text, 2 the harvest-mission text,
                        // and any other value the generic text.
                        switch (AppData.StoryMissionClearType)
                        {
                            case 1:
                                missionClear = "アバターミッションをクリアしました！";
                                break;
                            case 2:
                                missionClear = "収穫ミッションをクリアしました！";
                                break;
                            default:
                                missionClear = "ミッションクリアおめでとう♪\n続きを読み進めよう";
                                break;
                        }

                        labelInfo.text = string.Format("{0}{1}", "[5c4a54]", missionClear);
                        objControlButton.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = "BtnEveStoryContinue";
                        // Both AppData values are reset after use so a later result screen does
                        // not repeat the mission-clear message.
                        AppData.isDalsanixMissionClear = false;
                        AppData.StoryMissionClearType = 0;
                        objControlButton.SetActive(true);
                        objMissionButton.SetActive(false);
                    }
					else
					{
						//続きから読む場合
						labelInfo.text += string.Format("[f7398e]{0}[424e4c]を読み終わりました", storyScenarioName);
					}

					// Default branch: "+=" appends the scenario line to whatever text the label
					// already holds.
					break;
			}


            // This second chain runs after the status switch and can override its buttons. For
            // example, status 4 in mission mode ends with the control button hidden and the
            // mission button shown.
            if (isStoryMission)
			{
                
				// Same label rules as the mission case in Start. Here the button size is not
				// reset, but the control button is hidden.
				int missionType = PlayerPrefs.GetInt ("dalsanix_mission_type");

                UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

                //分岐選択の場合
                if (missionType == 3)
				{
			        missionButtonBackground.spriteName = "BtnEveStoryPlane";
                    missionButtonLavel.text = "エンド選択へ";
				}
                else if(AppData.isDalsanixBranchSelect)
                {
                    missionButtonBackground.spriteName = "BtnEveStoryPlane";
                    missionButtonLavel.text = "ルート選択へ";
                }
                else
                {
                    missionButtonBackground.spriteName = "BtnEveMission";
                    missionButtonLavel.text = "";
                }

				objControlButton.SetActive (false);
                objMissionButton.SetActive(true);
			}
            else if (AppData.isDalsanixSecretOpen)
            {
                //ストーリーシークレット表示
                UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

                missionButtonBackground.spriteName = "BtnEveStoryPlane";
                missionButtonLavel.text = "シークレットストーリー";
                // Unlike in Start, the secret case widens the sprite and collider to
                // SCALE_SECRET_BUTTON instead of scaling the label.
                missionButtonBackground.transform.localScale = SCALE_SECRET_BUTTON;
                missionButtonBackground.transform.parent.GetComponent<BoxCollider>().size = SCALE_SECRET_BUTTON;

                objControlButton.SetActive(false);
                objMissionButton.SetActive(true);

            }
            else if(PlayerPrefs.GetInt("dalsanix_farm_open_flag") == 1)
            {
                //イベント畑オープンフラグ
                UISprite missionButtonBackground = objMissionButton.transform.FindChild("Background").GetComponent<UISprite>();
                UILabel missionButtonLavel = objMissionButton.transform.FindChild(NAME_LABEL).GetComponent<UILabel>();

                missionButtonBackground.spriteName = "BtnEveStoryPlane";
                missionButtonLavel.text = "イベント畑へ";

                // Stored so OnClickControlButton goes to the farm scene after the flag key has
                // been deleted below.
                isFesFarmOpen = true;
                objControlButton.SetActive(false);
                objMissionButton.SetActive(true);
            }

            //イベント畑オープンフラグ後処理
            if (PlayerPrefs.GetInt("dalsanix_farm_open_flag") == 1)
            {
                // Clears the farm flag after use, whichever branch ran above.
                PlayerPrefs.DeleteKey("dalsanix_farm_open_flag");
            }

        }

		/// <summary>
		/// APIで代償が足りないorサーバーエラー
		/// </summary>
		public void errFatalToTop()
		{
			//章１の1話目からやり直す場合、ストーリーが分岐できるとおかしくなるので、ちゃんとFes1stのシナリオを０にしておく
			PlayerPrefs.SetInt ("save_dalsanix_scenario_id", 0);

			//ストーリーの再生状態を終了に設定
			PlayerPrefs.SetInt ("dalsanix_story_play_status", (int)Config.DALSANIX_STATUS.FINISH);

			// The scenario id and play status are written before the error popup opens, so they
			// are saved whatever the player does next.
			storyResultPopupManager.displayErrorPopup ();
        }


        /// <summary>
        /// コントロールボタンのタッチ処理
        /// </summary>
        public void OnClickControlButton()
        {
            //前シーンの情報を削除しておく
            PlayerPrefs.DeleteKey("prev_scene");

            // Routing order: mission, then secret story, then route clear, then event farm, then a
            // new story start. Only the first matching condition runs.
            if (PlayerPrefs.GetInt("is_dalsanix_mission") == 1 ? true : false)
            {
                //表示する項目が終わった場合、次はミッションシーンへ移動する

                //ミッション再生フラグがあったら、ミッション再生にする
                if (PlayerPrefs.HasKey("is_must_play_dalsanix_story_mission_animation") && PlayerPrefs.GetInt("is_must_play_dalsanix_story_mission_animation") == 1)
                {
                    //１章のアバターミッション
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(53);
                }
                else
                {
                    //アバターミッションシーンへ移動する
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(51);
                }
            }
            else if (AppData.isDalsanixSecretOpen)
            {
                //シークレットストーリー開放リザルト
                ExecuteSecretStoryApi();
            }
            else if (PlayerPrefs.GetInt("is_dalsanix_route_clear") == 1)
            {
                // A special stage goes to scene 60 and an ordinary route clear goes to 46. HasKey
                // guards the check, but a missing key would read as 0 anyway.
                if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1)
                {
                    //特別ストーリー分岐リザルト
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(60);
                }
                else
                {
                    //分岐リザルト
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(46);
                }
            }
            else if (isFesFarmOpen)
            {
                //ストーリー完読してイベント畑到達ロゴを表示させるか判定させる

                PlayerPrefs.SetInt("dalsanix_farm_first_view_flag", 1);
                // Sets the first-view flag before passing scene 35 to the fade-out helper.
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);

            }
            else
            {
                //ストーリー開始APIを呼び出す
                ExecuteStoryStartApi();
            }
        }



        /// <summary>
        /// マイページに戻る
        /// </summary>
        public void OnClickButton_Mypage()
        {
            
            // Target of the UIButtonMessage rewired in ChangeDisplay and Start, so this method
            // name must stay as it is.
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(44);
        }

        /// <summary>
        /// ストックボックスへ行くページに遷移
        /// </summary>
        public void OnClickStockBoxButton()
        {
            // Passes scene 12 to the fade-out helper.
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
        }




        /// <summary>
        /// ストーリー開始APIを呼び出す
        /// </summary>
        private void ExecuteStoryStartApi()
        {
            // The API name and this controller are set on the data access before ApiBegin, so they
            // are in place when the call starts.
            storyStartDataAccess = gameObject.GetComponent<StoryStartDataAccess> ();
			storyStartDataAccess.CallApi = "dalsanix_story_start_api";
			storyStartDataAccess.StoryResultController = gameObject.GetComponent<StoryResultController> ();
            storyStartDataAccess.ApiBegin(false);
        }

        /// <summary>
        /// ストーリー開始API結果処理
        /// </summary>
        public void StoryStartApiResult()
        {
            // 遷移 
            Debug.Log("AppData.IsPetRegist=" + AppData.IsPetRegist);
            // storyStatus 0 plays the story (scene 48). Status 2 goes to a mission. Status 3 goes
            // to a branch result. Status 1 shows a ticket popup. Any other value shows the error
            // popup.
            switch (storyStatus)
            {
                case 0:
                    //ストーリー開始シーンへ遷移する
                    AppData.StoryPlayMode = Config.StoryPlayMode.DalsanixStory;
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(48);
                    break;
                case 2:
                    //ミッションへ遷移する
                    int sceneNo = (storyMissionType == 0 ? 51 : 53);
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel(sceneNo);
                    break;
                case 3:

					if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1)
					{
						//特別ストーリー分岐在り
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel(60);
					}
					else
					{
						//選択肢分岐したリザルト
						NGUIFadeInAndOut.FadeOutApplicationLoadLevel(46);
					}
                    break;
                // A non-zero "charge_ticket_count" opens the fill-up popup. Zero, or a missing
                // key, opens the buy-ticket popup.
                case 1:
                    //チケットが足りない場合はポップアップを表示する
                    if(PlayerPrefs.GetInt("charge_ticket_count") != 0)
                    {
                        //ポップアップにユーザーが使用できるチケット数を登録する
                        storyResultPopupManager.displayFillupTicketPopup();
                    }
                    else
                    {
                        //ストーリー購入画面（チケットショップに回す）
                        storyResultPopupManager.displayBuyTicketPopup();
                    }
                    break;
                default:
                    storyResultPopupManager.displayErrorPopup();
                    break;
            }
        }

        /// <summary>
        /// メール登録API
        /// </summary>
        public void ExecuteMailRegistApi()
		{
			// Same pattern as ExecuteStoryStartApi, using the mail registration data access
			// component.
			mailRegistDataAccess = gameObject.GetComponent<MailRegistDataAccess> ();
			mailRegistDataAccess.CallApi = "mail_regist_api";
			mailRegistDataAccess.StoryResultController = gameObject.GetComponent<StoryResultController> ();
			mailRegistDataAccess.ApiBegin(false);
		}

        /// <summary>
        /// メール回りAPI結果受け取り
        /// </summary>
		public void MailRegistApiResult()
		{
            //メールアプリケーションを開く
			Application.OpenURL("mailto:sign-up@mail.example?subject=MailRegist&body=" + messageRegistMail);
        }

        /// <summary>
        /// コントロールボタンをストーリー再生に移行する
        /// </summary>
        public void setControllButtonStoryPlay()
        {
            // Unity's null check on the field. objControlButton is assigned only on the normal
            // result page, so this method does nothing while the choice-item page is shown.
            if (objControlButton)
            {
                // ボタンスプライト変更
                objControlButton.GetComponent<UISprite>().spriteName = "BtnEveStoryContinue";
                // Points the button's message back at OnClickControlButton on this object. This
                // undoes a rewire to OnClickButton_Mypage.
                uibuttonmessage = objControlButton.GetComponent<UIButtonMessage>();
                uibuttonmessage.functionName = "OnClickControlButton";
                uibuttonmessage.target = gameObject;

                objControlButton.SetActive(true);
                objMissionButton.SetActive(false);
            }
        }

        /// <summary>
        /// シークレットストーリー用API
        /// </summary>
        private void ExecuteSecretStoryApi()
        {
            // Starts the secret story with the album id stored in AppData. Any scene change is
            // left to that component.
            DalsanixSecretStoryDataAccess sec = gameObject.GetComponent<DalsanixSecretStoryDataAccess>();
            sec.SecretStoryStart(AppData.dalsanixSecretEndStoryAlbumId);

        }
        
    }
}
