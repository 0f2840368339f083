/*
 * Shows and manages mission icons and mission pop-ups over the current scene, for story missions
 * and for the request-mission categories (normal, tutorial, daily, hunt). PlayerPrefs flags decide
 * which kinds are active. The StoryMissonAccess and RequestMissionAccess components on the same
 * GameObject fetch the data, and the results come back through public entry points such as
 * SetRequestMissionParam, SetStoryMissionParam, DisplayMissionList and
 * DisplayRequestMissionClearPopUp. CheckMissionList builds one shared MissionListPanel with a
 * button for each active kind, and UIButtonMessage routes each button click back here by method
 * name. Request-mission flows share requestMissionParam and displayRequestMissionCategoryType, so
 * both must be set before the detail, clear and time-over steps read them; story flows share
 * missionList and storyMissionType.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SmoothMoves;

namespace Story.Mission
{
    /// <summary>
    /// Expects StoryMissonAccess and RequestMissionAccess on the same GameObject, because
    /// ExecuteApi, ExecuteRequestMissinApi and ExecuteRequestMissinClearApi fetch them with
    /// GetComponent and pass this component to them.
    /// </summary>
    public class StoryMissionCheckController : MonoBehaviour
    {
        /// <summary>
        /// Every avatar object that createCharaAvatar creates or copies is renamed to this,
        /// whichever branch produced it.
        /// </summary>
        public const string CreateAvatarName = "RequestMissionPopupAvatar";

        /// <summary>
        /// 依頼ミッションのカテゴリー
        /// </summary>
        public enum MissionType
        {
            /// <summary>
            /// Each value equals its DefinitionModel.RequestMissionCategoryType counterpart, so the
            /// two enums convert with plain int casts; the methods below pass the DefinitionModel
            /// values directly.
            /// </summary>
            MainMission = (int)DefinitionModel.RequestMissionCategoryType.NORMAL,
            TutorialMission = (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL,
            DailyMission = (int)DefinitionModel.RequestMissionCategoryType.DAILY,
            HuntMission = (int)DefinitionModel.RequestMissionCategoryType.HUNT,
        }

        /// <summary>
        /// 依頼中フラグ（is_request_mission 系の PlayerPrefs）
        /// </summary>
        public enum RequestMissionFlag
        {
            /// <summary>
            /// Matches the 0 and 1 stored under the is_request_mission keys; the checks in this
            /// class compare those keys against the literal 1.
            /// </summary>
            NotRequest = 0,
            Request = 1,
        }

        /// <summary>
        /// is_tutorial_mission の値（1:チュートリアル）
        /// </summary>
        public enum MissionMode
        {
            NormalMission = 0,
        }

        /// <summary>
        /// 依頼ミッション完了APIの is_mission_clear（1:クリア）
        /// </summary>
        public enum MissionClearFlag
        {
            Timeover = 0,
        }

        /// <summary>
        /// Parent transform for every panel, pop-up and avatar created here. When it is left
        /// unassigned, Start and ReLoadMissionIcon fall back to the scene object named "Anchor".
        /// </summary>
        public GameObject AnchorParent;
        /// <summary>
        /// Prefab that createCharaAvatar instantiates when no avatar with a matching CharaId is
        /// found among the objects tagged CharaAvatar.
        /// </summary>
        public GameObject CharaAvatarObject;
        /// <summary>
        /// Generic dialog shared by the unknown-type error in DisplayStoryMissionPopUp and by
        /// DisplayTimeOverMission; it is created on first use and reused afterwards.
        /// </summary>
        GameObject popUpWindow;
        /// <summary>
        /// Story mission pop-up base. OnLeftButton and OnRightButton destroy it and set it to null,
        /// so the next DisplayStoryMissionPopUp builds a new one.
        /// </summary>
        GameObject popUpMissionBase;
        /// <summary>
        /// Layout panel for the story mission. DisplayStoryMissionPopUp creates a new one as a
        /// child of popUpMissionBase each time, and DisplayMissionList fills it, so
        /// DisplayMissionList needs it to exist.
        /// </summary>
        GameObject detailPanel;
        /// <summary>
        /// Single panel shared by every mission category. Whichever block of CheckMissionList runs
        /// first creates it, and the other blocks add their buttons to its "Grid" child.
        /// </summary>
        GameObject missionListPanel;
        GameObject requestMissionListPanel;
        /// <summary>
        /// Request-mission detail panel, created by every DisplayRequestMissionData call.
        /// Suspension, the gacha close path and time-over destroy it.
        /// </summary>
        GameObject requestDetailPanel;
        /// <summary>
        /// Request-mission pop-up base, created once. Other methods close it with
        /// SendMessage("Close") and do not destroy it, so later calls reuse it and rebind its
        /// buttons.
        /// </summary>
        GameObject popUpRequestMissionBase;
        GameObject popUpWindowClear;
        /// <summary>
        /// Clear-result pop-up, created new by DisplayRequestMissionClearPopUp and again by
        /// CharaConversationTutorialEnd.
        /// </summary>
        GameObject popUpRequestMissionClear;
        /// <summary>
        /// Avatar shown next to the pop-ups. If it still refers to a live object and the scene
        /// search finds no match, createCharaAvatar reuses it instead of creating another.
        /// </summary>
        GameObject charaAvatar;
        GameObject charaConversationWindow;
        /// <summary>
        /// Title label of the clear pop-up. CharaConversationTutorialEnd hides it when the clear
        /// pop-up is shown a second time.
        /// </summary>
        GameObject getItemTitleLabel;
        /// <summary>
        /// Avatar id passed in with the story mission list. createCharaAvatar uses it as CharaSnsId
        /// only when no saved clothes exist for the character.
        /// </summary>
        private string storyMissionCharaAvatarId = string.Empty;

        StoryMissonAccess storyMissonAccess;
        RequestMissionAccess requestMissionAccess;
        /// <summary>
        /// Read from the "mission_type" PlayerPrefs key in CheckMissionList. Only the ITEM and FARM
        /// values lead to a story button, a pop-up layout and a clear check.
        /// </summary>
        int storyMissionType;
        /// <summary>
        /// Story mission entries as dictionaries. DisplayStoryMissionPopUp calls the story API
        /// again when this is null or empty.
        /// </summary>
        IList missionList;
        /// <summary>
        /// Taken from mission_type_id in DisplayRequestMissionData. It selects the pet or the other
        /// detail layout, and OnUnattainmentButton reacts only to GACHA.
        /// </summary>
        int requestMissionType;
        int requestMissionRouteId;
        string requestMissionAvatarId;         
        /// <summary>
        /// Request-mission response. Its "active_mission_list" holds one entry per category, keyed
        /// by strings that contain the category number; "sns_id", "pet_item_id" and "pet_item_name"
        /// sit at the top level. While it is null, RequestMissionClearCheck returns false and
        /// DisplayRequestMissionPopUp calls the API.
        /// </summary>
        IDictionary requestMissionParam;
        /// <summary>
        /// Clear response. DisplayRequestMissionClearPopUp adds "again" = 0 to it and
        /// CharaConversationTutorialEnd sets it to 1. OnEndButton and OnMissionCloseButton read
        /// m_story_album_id, tutorial_finish_flag and again from it.
        /// </summary>
        IDictionary requestMissionClearParam;
        IList conversationList;

        /// <summary>
        /// Decides which active_mission_list entry the conversation, detail, clear API and
        /// time-over reset work on. DisplayRequestMissionPopUp overwrites it before any of those
        /// run.
        /// </summary>
        int displayRequestMissionCategoryType = 1; // 1:通常 2:チュートリアル 3:毎日

        /// <summary>
        /// Counts from the hunt entry's mission_list, set in CheckMissionList.
        /// AddHuntMissionOwnCount increases the local own count without fetching again.
        /// </summary>
        int huntMissionOwnCount;
        int huntMissionConditionCount;

        // Use this for initialization
        void Start()
        {

            // Used both here and in ReLoadMissionIcon so panels can be parented even when no
            // anchor was assigned in the inspector.
            if (AnchorParent == null)
            {
                AnchorParent = GameObject.Find("Anchor").gameObject;
            }

            // Request missions come first: if any of the four request flags is set, only the
            // request API is called here, even when is_mission is also 1. SetRequestMissionParam
            // calls ExecuteApi for the story list when is_mission is 1.
            if (PlayerPrefs.GetInt("is_request_mission") == 1 
                || PlayerPrefs.GetInt("is_request_mission_tutorial") == 1
                || PlayerPrefs.GetInt("is_request_mission_daily") == 1
                || PlayerPrefs.GetInt("is_request_mission_hunt") == 1)
            {
                // Requests with category 0 rather than a single category. CheckMissionList then
                // reads every active category from the one stored response.
                ExecuteRequestMissinApi(0);
            }
            else if (PlayerPrefs.GetInt("is_mission") == 1)
            {
                ExecuteApi();
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Stores the request response. With a story mission active it calls the story API instead
        /// of building icons. Otherwise it builds the icons at once from the request data alone.
        /// </summary>
        public void SetRequestMissionParam(IDictionary dictionary)
        {
            this.requestMissionParam = dictionary;

            if (PlayerPrefs.GetInt("is_mission") == 1)
            {
                ExecuteApi();
            } else {
                // Started by name. Each run adds buttons to missionListPanel, so callers that
                // rebuild the icons destroy the panel before starting it again.
                StartCoroutine("CheckMissionList");
            }
        }

        /// <summary>
        /// Stores the story list and the avatar id, then rebuilds the icons. When both APIs were
        /// called, this is the path that builds the combined button list.
        /// </summary>
        public void SetStoryMissionParam(IList recieveList, string charaAvatarId)
        {
            this.missionList = recieveList;
            this.storyMissionCharaAvatarId = charaAvatarId;

            StartCoroutine("CheckMissionList");
        }

        /// <summary>
        /// Adds buttons in a fixed order: tutorial, normal, daily, hunt, then story. Each flag is
        /// read from PlayerPrefs at run time, so the buttons reflect the flags as they are when the
        /// coroutine runs.
        /// </summary>
        IEnumerator CheckMissionList()
        {
            // タウンメインの待機モードの場合
            if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain)
            {
                // In the town main scene, waits frame by frame while TownMainController reports
                // UpdateMode.Wall, so no buttons appear during that mode.
                GameObject controller = GameObject.Find("TownMainController");
                Town.Main.TownMainController townMainController = controller.GetComponent<Town.Main.TownMainController>();

                while (townMainController.GetUpdateMode() == Town.TownMainConfig.UpdateMode.Wall)
                {
                    // 空待機
                    yield return 0;
                }
            }

            // チュートリアルリクエストミッション
            if (PlayerPrefs.GetInt("is_request_mission_tutorial") == 1)
            {
                // Each category block repeats this lazy creation with the same position (-300,
                // 140, -5), so the panel looks the same whichever category creates it.
                if (!missionListPanel)
                {
                    missionListPanel = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListPanel"), Vector3.zero, Quaternion.identity);
                    missionListPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListPanel.transform.parent = AnchorParent.transform;
                    missionListPanel.transform.localPosition = new Vector3(-300f, 140f, -5f);
                    missionListPanel.transform.localScale = new Vector3(1, 1, 1);
                    missionListPanel.name = "MissionListPanel";
                }
                // チュートリアル
                {
                    // Clicking this button makes UIButtonMessage call TutorialRequestMissionPopUp
                    // on this object.
                    GameObject missionListButton = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListButton"), Vector3.zero, Quaternion.identity);
                    missionListButton.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListButton.transform.parent = missionListPanel.transform.FindChild("Grid").gameObject.transform;
                    missionListButton.transform.localPosition = new Vector3(0f, 0f, -5f);
                    missionListButton.transform.localScale = new Vector3(1, 1, 1);
                    missionListButton.GetComponent<UIButtonMessage>().target = gameObject;
                    missionListButton.GetComponent<UIButtonMessage>().functionName = "TutorialRequestMissionPopUp";
                    UISprite missionListButtonBackground = missionListButton.transform.FindChild("Background").gameObject.GetComponent("UISprite") as UISprite;
                    missionListButtonBackground.spriteName = "IconMissionTutorial";
                    GameObject missionClearIcon = missionListButton.transform.FindChild("ClearIcon").gameObject;
                    // The clear mark shows only when every entry in the tutorial mission_list has
                    // item_count_clear_flag true. It is hidden when requestMissionParam is null or
                    // has no tutorial entry.
                    missionClearIcon.SetActive(RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.TUTORIAL));

                    // On a cleared tutorial mission, places a swinging finger on the button,
                    // removes finger icons from TownInterior objects and writes 99 as the tutorial
                    // step. OnRequestMissionSuspensionButton writes the same 99 for a cleared
                    // tutorial mission.
                    if (RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.TUTORIAL))
                    {
                        GameObject fingerIcon = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
                        fingerIcon.layer = missionListButton.layer;
                        fingerIcon.transform.parent = missionListButton.transform;
                        fingerIcon.transform.localPosition = new Vector3(30f, -30f, -50f);
                        fingerIcon.transform.localScale = new Vector3(1, 1, 1);

                        // The start position is read after localPosition is set, so
                        // RepeatObjectHandler swings the finger around (30, -30, -50) relative to
                        // the button.
                        fingerIcon.GetComponent<RepeatObjectHandler>().Vec3PositionStart = fingerIcon.transform.localPosition;
                        fingerIcon.GetComponent<RepeatObjectHandler>().IsSwing = true;

                        var interiorObj = GameObject.FindGameObjectsWithTag("TownInterior");
                        for (int i = 0; i < interiorObj.Length; i++)
                        {
                            if (interiorObj[i].GetComponent<Town.Main.TownMainInterior>() != null)
                            {
                                interiorObj[i].GetComponent<Town.Main.TownMainInterior>().DeleteFingerIcon();
                            }
                        }

                        PlayerPrefs.SetInt("tutorial_request_mission_step", 99);
                    }

                    // Only BACKYARD and AVATAR tutorial missions reach this branch. Other tutorial
                    // mission types leave the finger step unchanged here.
                    if (PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.BACKYARD || PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.AVATAR)
                    {
                        // && binds tighter than ||, so this reads as (BACKYARD and
                        // IsFirstFarmItem) or (AVATAR and IsFirstMateAssist). For example,
                        // BACKYARD with IsFirstFarmItem false skips the menu-bar finger and moves
                        // the step to FINGER_END.
                        if (PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.BACKYARD && UserData.IsFirstFarmItem || PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.AVATAR && UserData.IsFirstMateAssist)
                        {
                            // Looks the menu bar up by its instantiated clone name and asks it to
                            // show a finger icon on a bar button.
                            GameObject menuBar = GameObject.Find("StatusBarAndMenuBar(Clone)").gameObject;
                            menuBar.GetComponent<StatusBarAndMenuBarController>().MakeBarButtonFingerIcon();
                        } else {
                            // フィンガーアイコン作成条件の確認
                            PlayerPrefs.SetInt("tutorial_request_mission_step", (int)Tutorial.TutorialRequestMission.Step.FINGER_END);
                        }
                    }
                }

            }

            // 通常リクエストミッション、リクエストミッション接客
            if (PlayerPrefs.GetInt("is_request_mission") == 1)
            {
                // The stored character id picks the button sprite. An id not listed in the switch
                // keeps the prefab's default sprite.
                int requestMissionCharaId = PlayerPrefs.GetInt("reqeust_mission_chara_id");

                if (!missionListPanel)
                {
                    missionListPanel = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListPanel"), Vector3.zero, Quaternion.identity);
                    missionListPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListPanel.transform.parent = AnchorParent.transform;
                    missionListPanel.transform.localPosition = new Vector3(-300f, 140f, -5f);
                    missionListPanel.transform.localScale = new Vector3(1, 1, 1);
                    missionListPanel.name = "MissionListPanel";
                }

                {
                    // 通常
                    GameObject missionListButton = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListButton"), Vector3.zero, Quaternion.identity);
                    missionListButton.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListButton.transform.parent = missionListPanel.transform.FindChild("Grid").gameObject.transform;
                    missionListButton.transform.localPosition = new Vector3(0f, 0f, -5f);
                    missionListButton.transform.localScale = new Vector3(1, 1, 1);
                    missionListButton.GetComponent<UIButtonMessage>().target = gameObject;
                    // Routes this button's click to NormalRequestMissionPopUp, which opens the
                    // normal category.
                    missionListButton.GetComponent<UIButtonMessage>().functionName = "NormalRequestMissionPopUp";

                    UISprite missionListButtonBackground = missionListButton.transform.FindChild("Background").gameObject.GetComponent("UISprite") as UISprite;
                    switch (requestMissionCharaId)
                    {
                        case (int)DefinitionModel.RequestMissionCharaIdType.KS:
                            missionListButtonBackground.spriteName = "IconMissionKs";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KB:
                            missionListButtonBackground.spriteName = "IconMissionKb";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KT:
                            missionListButtonBackground.spriteName = "IconMissionKt";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.SY:
                            missionListButtonBackground.spriteName = "IconMissionSy";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.AD:
                            missionListButtonBackground.spriteName = "IconMissionAd";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.HK:
                            missionListButtonBackground.spriteName = "IconMissionHk";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.ST:
                            missionListButtonBackground.spriteName = "IconMissionSt";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KM:
                            missionListButtonBackground.spriteName = "IconMissionKm";
                            break;
                        default:
                            break;
                    }
                    GameObject missionClearIcon = missionListButton.transform.FindChild("ClearIcon").gameObject;
                    // Checks the normal category entry against the same every-mission-cleared rule
                    // that the tutorial button uses.
                    missionClearIcon.SetActive(RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.NORMAL));
                }
            }

            // デイリーリクエストミッション
            if (PlayerPrefs.GetInt("is_request_mission_daily") == 1)
            {
                // Daily missions keep their own character id key, so the daily button icon can
                // differ from the normal one.
                int requestMissionCharaId = PlayerPrefs.GetInt("reqeust_mission_chara_id_daily");

                if (!missionListPanel)
                {
                    missionListPanel = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListPanel"), Vector3.zero, Quaternion.identity);
                    missionListPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListPanel.transform.parent = AnchorParent.transform;
                    missionListPanel.transform.localPosition = new Vector3(-300f, 140f, -5f);
                    missionListPanel.transform.localScale = new Vector3(1, 1, 1);
                    missionListPanel.name = "MissionListPanel";
                }

                {
                    // 通常
                    GameObject missionListButton = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListButton"), Vector3.zero, Quaternion.identity);
                    missionListButton.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListButton.transform.parent = missionListPanel.transform.FindChild("Grid").gameObject.transform;
                    missionListButton.transform.localPosition = new Vector3(0f, 0f, -5f);
                    missionListButton.transform.localScale = new Vector3(1, 1, 1);
                    missionListButton.GetComponent<UIButtonMessage>().target = gameObject;
                    missionListButton.GetComponent<UIButtonMessage>().functionName = "DailyRequestMissionPopUp";

                    UISprite missionListButtonBackground = missionListButton.transform.FindChild("Background").gameObject.GetComponent("UISprite") as UISprite;
                    // Same character-to-sprite mapping as the normal button. An unlisted id keeps
                    // the prefab sprite.
                    switch (requestMissionCharaId)
                    {
                        case (int)DefinitionModel.RequestMissionCharaIdType.KS:
                            missionListButtonBackground.spriteName = "IconMissionKs";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KB:
                            missionListButtonBackground.spriteName = "IconMissionKb";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KT:
                            missionListButtonBackground.spriteName = "IconMissionKt";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.SY:
                            missionListButtonBackground.spriteName = "IconMissionSy";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.AD:
                            missionListButtonBackground.spriteName = "IconMissionAd";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.HK:
                            missionListButtonBackground.spriteName = "IconMissionHk";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.ST:
                            missionListButtonBackground.spriteName = "IconMissionSt";
                            break;
                        case (int)DefinitionModel.RequestMissionCharaIdType.KM:
                            missionListButtonBackground.spriteName = "IconMissionKm";
                            break;
                    }
                    GameObject missionClearIcon = missionListButton.transform.FindChild("ClearIcon").gameObject;
                    // The clear mark follows the daily entry's item_count_clear_flag values.
                    missionClearIcon.SetActive(RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.DAILY));
                }
            }

            // ハントイベントリクエストミッション
            if (PlayerPrefs.GetInt("is_request_mission_hunt") == 1)
            {
                // Requires requestMissionParam to be set whenever is_request_mission_hunt is 1,
                // because it is indexed here without a null check. The literal 4 is matched as a
                // substring of each active_mission_list key.
                var categoryType = 4;
                IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
                IDictionary requestMissionData = null;
                // Visits every key, and later matches overwrite earlier ones. With keys "4" and
                // "14", both contain "4", so the entry stored is whichever key is visited last.
                AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                    if (Key.Contains(categoryType.ToString())) {
                        requestMissionData = (IDictionary)activeMissionList[Key];
                    }
                });

                // When the response has no hunt entry, the else branch clears the three hunt keys,
                // so later runs skip the hunt block until the flag is set again.
                if (requestMissionData != null) {
                    IList huntMissionList = (IList)requestMissionData["mission_list"];
                    // Overwritten for each item, so the counts of the last mission_list item
                    // remain. For [own 3 / condition 5, own 1 / condition 2] the fields end as 1
                    // and 2.
                    AotSafe.ForEach<IDictionary>(huntMissionList, (IDictionary huntMissionData) => {
                        huntMissionOwnCount = System.Convert.ToInt32(huntMissionData["own_count"]);
                        huntMissionConditionCount = System.Convert.ToInt32(huntMissionData["condition_count"]);
                    });

                    if (!missionListPanel)
                    {
                        missionListPanel = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListPanel"), Vector3.zero, Quaternion.identity);
                        missionListPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                        missionListPanel.transform.parent = AnchorParent.transform;
                        missionListPanel.transform.localPosition = new Vector3(-300f, 140f, -5f);
                        missionListPanel.transform.localScale = new Vector3(1, 1, 1);
                        missionListPanel.name = "MissionListPanel";
                    }

                    {
                        // 通常
                        GameObject missionListButton = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListButton"), Vector3.zero, Quaternion.identity);
                        missionListButton.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                        missionListButton.transform.parent = missionListPanel.transform.FindChild("Grid").gameObject.transform;
                        missionListButton.transform.localPosition = new Vector3(0f, 0f, -5f);
                        missionListButton.transform.localScale = new Vector3(1, 1, 1);
                        missionListButton.GetComponent<UIButtonMessage>().target = gameObject;
                        missionListButton.GetComponent<UIButtonMessage>().functionName = "HuntRequestMissionPopUp";

                        UISprite missionListButtonBackground = missionListButton.transform.FindChild("Background").gameObject.GetComponent("UISprite") as UISprite;
                        // The hunt icon is an image downloaded from the mission's
                        // mission_icon_image URL rather than an atlas sprite.
                        // GetHuntMissionIconName returns an empty string when no hunt entry
                        // exists.
                        string imageUrl = GetHuntMissionIconName();
                        // Copies the background's current local position and scale so the
                        // downloaded image keeps the same placement; the position is passed as
                        // both position arguments.
                        Vector3 iconPos = new Vector3(missionListButtonBackground.gameObject.transform.localPosition.x, missionListButtonBackground.gameObject.transform.localPosition.y, missionListButtonBackground.gameObject.transform.localPosition.z);
                        Vector3 iconScale = new Vector3(missionListButtonBackground.gameObject.transform.localScale.x, missionListButtonBackground.gameObject.transform.localScale.y, missionListButtonBackground.gameObject.transform.localScale.z);
                        StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, missionListButtonBackground.gameObject, iconPos, iconPos, iconScale));

                        GameObject missionClearIcon = missionListButton.transform.FindChild("ClearIcon").gameObject;
                        missionClearIcon.SetActive(RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.HUNT));
                    }
                } else {
                    // Resets the hunt flag, character id and type together, matching the hunt
                    // reset in DisplayTimeOverMission.
                    PlayerPrefs.SetInt("is_request_mission_hunt", 0);
                    PlayerPrefs.SetInt("reqeust_mission_chara_id_hunt", 0);
                    PlayerPrefs.SetInt("reqeust_mission_type_hunt", 0);
                }
            }

            // ストーリーミッション
            if (PlayerPrefs.GetInt("is_mission") == 1)
            {
                // A story button is added only for ITEM or FARM missions. Any other stored
                // mission_type shows no story button even when is_mission is 1.
                storyMissionType = PlayerPrefs.GetInt("mission_type");

                if (storyMissionType ==  (int)DefinitionModel.MissionType.ITEM 
                    || storyMissionType == (int)DefinitionModel.MissionType.FARM)
                {
                    if (!missionListPanel)
                    {
                        missionListPanel = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListPanel"), Vector3.zero, Quaternion.identity);
                        missionListPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                        missionListPanel.transform.parent = AnchorParent.transform;
                        missionListPanel.transform.localPosition = new Vector3(-300f, 140f, -5f);
                        missionListPanel.transform.localScale = new Vector3(1, 1, 1);
                        missionListPanel.name = "MissionListPanel";
                    }

                    GameObject missionListButton = (GameObject)Instantiate(Resources.Load("StoryMission/MissionListButton"), Vector3.zero, Quaternion.identity);
                    missionListButton.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    missionListButton.transform.parent = missionListPanel.transform.FindChild("Grid").gameObject.transform;
                    missionListButton.transform.localPosition = new Vector3(0f, 0f, -5f);
                    missionListButton.transform.localScale = new Vector3(1, 1, 1);
                    // Only the story button is given a fixed name; the request buttons keep their
                    // clone names.
                    missionListButton.name = "MissionListButton";
                    missionListButton.GetComponent<UIButtonMessage>().target = gameObject;
                    // Clicking goes through OnStoryMissionIcon, which chooses between the intro
                    // animation scene and the pop-up.
                    missionListButton.GetComponent<UIButtonMessage>().functionName = "OnStoryMissionIcon";

                    UISprite missionListButtonBackground = missionListButton.transform.FindChild("Background").gameObject.GetComponent("UISprite") as UISprite;
                    if (storyMissionType == (int)DefinitionModel.MissionType.ITEM)
                    {
                        // アバター
                        missionListButtonBackground.spriteName = "IconMissionAvatar";
                    }
                    else if (storyMissionType == (int)DefinitionModel.MissionType.FARM)
                    {
                        // タウンパーツ
                        missionListButtonBackground.spriteName = "IconMissionInterior";
                    }

                    GameObject missionClearIcon = missionListButton.transform.FindChild("ClearIcon").gameObject;
                    if (missionClearIcon)
                    {
                        // StoryMissionClearCheck returns false while missionList is null. On the
                        // Start path with only the story flag, CheckMissionList runs from
                        // SetStoryMissionParam after missionList is stored.
                        bool clearFlag = this.StoryMissionClearCheck() ? true : false;

                        if (clearFlag)
                        {
                            missionClearIcon.SetActive(true);

                            // Starts the town tutorial finger only in the town main scene, for
                            // FARM missions, while tutorial_mission_step is not FINISH. It first
                            // sets the step to FINGER_SHOW.
                            if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain && PlayerPrefs.GetInt("mission_type") == (int)DefinitionModel.MissionType.FARM)
                            {
                                if (PlayerPrefs.GetInt("tutorial_mission_step") != (int)Tutorial.TutorialMission.Step.FINISH)
                                {
                                    PlayerPrefs.SetInt("tutorial_mission_step", (int)Tutorial.TutorialMission.Step.FINGER_SHOW);

                                    GameObject TownMainController = GameObject.Find("TownMainController");
                                    Town.Main.TownMainTutorialController tutorial = TownMainController.GetComponent<Town.Main.TownMainTutorialController>();
                                    // Runs on this MonoBehaviour, so the tutorial coroutine stops
                                    // if this object is disabled or destroyed.
                                    StartCoroutine(tutorial.TutorialTownMainFingerUpCheck());
                                }
                            }
                        }
                        else
                        {
                            missionClearIcon.SetActive(false);
                        }
                    }
                }
            }
        }

        public void OnStoryMissionIcon()
        {
            // Plays the mission start animation scene when the flag exists and equals ACTIVE. A
            // missing key or any other value opens the pop-up directly.
            if (PlayerPrefs.HasKey("is_must_play_story_mission_animation") && PlayerPrefs.GetInt("is_must_play_story_mission_animation") == (int)DefinitionModel.PlayerPrefs_Value.ACTIVE)
            {
                // ミッション開始演出へ遷移
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC21_StoryMissionAnimation);
            }
            else
            {
                //通常ミッション遷移
                DisplayStoryMissionPopUp();
            }
        }

        public void DisplayStoryMissionPopUp()
        {
            // Created only when the error path may need it, and kept for reuse by later dialogs.
            if (!popUpWindow)
            {
                popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                popUpWindow.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                popUpWindow.transform.parent = AnchorParent.transform;
                popUpWindow.transform.localPosition = new Vector3(0, 0f, -90);
                popUpWindow.transform.localScale = new Vector3(1, 1, 1); ;
            }

            // The layout prefab follows storyMissionType: ITEM uses the avatar layout and FARM the
            // town parts layout.
            string resourcesUrl = string.Empty;
            if (storyMissionType == (int)DefinitionModel.MissionType.ITEM)
            {
                resourcesUrl = "StoryMission/MissionPopUpAvatar";
            }
            else if (storyMissionType == (int)DefinitionModel.MissionType.FARM)
            {
                resourcesUrl = "StoryMission/MissionPopUpTownParts";
            }

            // Any other type shows an error dialog whose yes button calls
            // YesButtonForGoToTopScene. It returns before any pop-up base or detail panel is
            // built.
            if (string.IsNullOrEmpty(resourcesUrl))
            {
                popUpWindow.SendMessage("PULabel", "予期せぬエラーが発生しました\nタイトルページへ移動します");
                popUpWindow.SendMessage("PUYesButtonMethodSetter", "YesButtonForGoToTopScene");
                popUpWindow.SendMessage("PUYButton", gameObject);
                popUpWindow.SendMessage("CloseButtonDelete");
                popUpWindow.SendMessage("SetSize", "small");

                popUpWindow.SendMessage("Active", true);
                return;
            }

            // Recreated after OnLeftButton or OnRightButton destroyed it. Otherwise the existing
            // base is reused and only re-activated.
            if (popUpMissionBase == null)
            {
                popUpMissionBase = (GameObject)Instantiate(Resources.Load("StoryMission/MissionPopUpBase"), Vector3.zero, Quaternion.identity);
                popUpMissionBase.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                popUpMissionBase.transform.parent = AnchorParent.transform;
                popUpMissionBase.transform.localPosition = new Vector3(120f, -30f, -90f);
                popUpMissionBase.transform.localScale = new Vector3(1, 1, 1);
            }

            // The button targets are rebound on every display, so a recreated base always sends
            // its clicks to this component.
            GameObject leftButton = popUpMissionBase.transform.FindChild("LeftButton").transform.gameObject;
            GameObject rightButton = popUpMissionBase.transform.FindChild("RightButton").transform.gameObject;
            popUpMissionBase.SendMessage("Active", true);
            leftButton.GetComponent<UIButtonMessage>().target = gameObject;
            leftButton.GetComponent<UIButtonMessage>().functionName = "OnLeftButton";
            rightButton.GetComponent<UIButtonMessage>().target = gameObject;
            rightButton.GetComponent<UIButtonMessage>().functionName = "OnRightButton";

            // Must exist before DisplayMissionList runs, because that method looks up the layout's
            // child objects by name under detailPanel.
            detailPanel = (GameObject)Instantiate(Resources.Load(resourcesUrl), Vector3.zero, Quaternion.identity);
            detailPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
            detailPanel.transform.parent = popUpMissionBase.gameObject.transform;
            detailPanel.transform.localPosition = new Vector3(0f, 0f, -2f);
            detailPanel.transform.localScale = new Vector3(1f, 1f, 1f);

            // Without a stored list it calls the story API and leaves the panel unfilled for now.
            // With a list it fills the panel immediately.
            if (missionList == null || missionList.Count == 0)
            {
                ExecuteApi();
            } else {
                DisplayMissionList(missionList, storyMissionCharaAvatarId);
            }

            // チュートリアルのタウンメインでペットミッションを達成になっていたらSTEPを変更する
            if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain && PlayerPrefs.GetInt("mission_type") == (int)DefinitionModel.MissionType.FARM)
            {
                if (PlayerPrefs.GetInt("tutorial_mission_step") != (int)Tutorial.TutorialMission.Step.FINISH)
                {
                    if (StoryMissionClearCheck())
                    {

                        PlayerPrefs.SetInt("tutorial_mission_step", (int)Tutorial.TutorialMission.Step.FINGER_HIDE);

                    }
                }
            }

        }

        /// <summary>
        /// Fills detailPanel from each mission entry according to storyMissionType, then shows the
        /// character avatar. It needs detailPanel and storyMissionType to be set beforehand.
        /// </summary>
        public void DisplayMissionList(IList recieveList, string charaAvatarId)
        {
            this.missionList = recieveList;
            this.storyMissionCharaAvatarId = charaAvatarId;

            for (int i = 0; i < recieveList.Count; i++) //ミッション数ループ
            {
                IDictionary missionData = (IDictionary)recieveList[i];

                if (storyMissionType == (int)DefinitionModel.MissionType.ITEM)
                {
                    // story_branch_type picks one of three label/icon/clear-mark slots (First,
                    // Sweet, Normal) in the avatar layout.
                    int storyBranchType = System.Convert.ToInt32(missionData["story_branch_type"]);
                    IDictionary itemData = (IDictionary)missionData["m_self_item_id"];
                    string avatarLabel = System.Convert.ToString(itemData["avatar_item_name"]);
                    string imagePath = System.Convert.ToString(itemData["avatar_item_path"]);
                    string labelName = string.Empty;
                    string iconName = string.Empty;
                    string clearIconName = string.Empty;

                    // The FIRST branch hides all Sweet and Normal slot objects, so only the First
                    // slot can show.
                    if (storyBranchType == (int)DefinitionModel.MissionBranchType.FIRST) //メンバーに声をかけて衣装を用意しよう
                    {
                        labelName = "FirstMissionLabel";
                        iconName = "FirstMissionIcon";
                        clearIconName = "FirstClearIcon";

                        GameObject sweetMissionIcon = detailPanel.transform.FindChild("SweetMissionIcon").gameObject;
                        GameObject sweetMissionLabel = detailPanel.transform.FindChild("SweetMissionLabel").gameObject;
                        GameObject sweetClearIcon = detailPanel.transform.FindChild("SweetClearIcon").gameObject;
                        GameObject normalMissionIcon = detailPanel.transform.FindChild("NormalMissionIcon").gameObject;
                        GameObject normalMissionLabel = detailPanel.transform.FindChild("NormalMissionLabel").gameObject;
                        GameObject normalClearIcon = detailPanel.transform.FindChild("NormalClearIcon").gameObject;

                        sweetMissionIcon.SetActive(false);
                        sweetMissionLabel.SetActive(false);
                        sweetClearIcon.SetActive(false);
                        normalMissionIcon.SetActive(false);
                        normalMissionLabel.SetActive(false);
                        normalClearIcon.SetActive(false);
                    }
                    else if (storyBranchType == (int)DefinitionModel.MissionBranchType.SECOND) //一息つこう・おしゃれバリエーションを探そう
                    {
                        labelName = "SweetMissionLabel";
                        iconName = "SweetMissionIcon";
                        clearIconName = "SweetClearIcon";

                        GameObject firstMissionIcon = detailPanel.transform.FindChild("FirstMissionIcon").gameObject;
                        GameObject firstMissionLabel = detailPanel.transform.FindChild("FirstMissionLabel").gameObject;
                        GameObject firstClearIcon = detailPanel.transform.FindChild("FirstClearIcon").gameObject;
                        firstMissionIcon.SetActive(false);
                        firstMissionLabel.SetActive(false);
                        firstClearIcon.SetActive(false);
                    }
                    else if (storyBranchType == (int)DefinitionModel.MissionBranchType.THIRD) //ミッションを達成しよう
                    {
                        labelName = "NormalMissionLabel";
                        iconName = "NormalMissionIcon";
                        clearIconName = "NormalClearIcon";

                        GameObject firstMissionIcon = detailPanel.transform.FindChild("FirstMissionIcon").gameObject;
                        GameObject firstMissionLabel = detailPanel.transform.FindChild("FirstMissionLabel").gameObject;
                        GameObject firstClearIcon = detailPanel.transform.FindChild("FirstClearIcon").gameObject;

                        firstMissionIcon.SetActive(false);
                        firstMissionLabel.SetActive(false);
                        firstClearIcon.SetActive(false);
                    }

                    // Names longer than 7 characters are cut to 7 and followed by "…". A
                    // 10-character name shows as 7 characters plus the ellipsis. The text is
                    // appended to the label, so each run adds another line to the label's existing
                    // text.
                    if (!string.IsNullOrEmpty(labelName))
                    {
                        UILabel missionLabel = detailPanel.transform.FindChild(labelName).gameObject.transform.GetComponent("UILabel") as UILabel;
                        missionLabel.gameObject.SetActive(true);

                        if (avatarLabel.Length > 7)
                        {
                            avatarLabel = avatarLabel.Substring(0, 7);
                            avatarLabel += "…";
                        }
                        missionLabel.text = missionLabel.text + "\n" + "「" + avatarLabel + "」";//商品の名前

                    }

                    if (!string.IsNullOrEmpty(iconName))
                    {
                        GameObject missionIcon = detailPanel.transform.FindChild(iconName).gameObject;
                        missionIcon.SetActive(true);

                        // The icon image is downloaded from avatar_item_path into the slot at the
                        // slot's own position and scale.
                        StartCoroutine(NGUIImageSetter.ImgSetUrl(imagePath, missionIcon, missionIcon.transform.localPosition, missionIcon.transform.localPosition, missionIcon.transform.localScale));
                    }

                    if (!string.IsNullOrEmpty(clearIconName))
                    {
                        GameObject missionClearIcon = detailPanel.transform.FindChild(clearIconName).gameObject;

                        // is_clear is unboxed straight to bool, so the value must be a boxed
                        // boolean here. StoryMissionClearCheck uses Convert instead.
                        if ((bool)itemData["is_clear"])
                        {
                            missionClearIcon.SetActive(true);
                        }
                        else
                        {
                            missionClearIcon.SetActive(false);
                        }
                    }

                }
                else if (storyMissionType == (int)DefinitionModel.MissionType.FARM)
                {
                    // FARM data sits under m_town_parts_id but uses the same avatar_item_name and
                    // avatar_item_path fields. Here the name is put before the label text instead
                    // of after it.
                    IDictionary townPartsData = (IDictionary)missionData["m_town_parts_id"];
                    string townPartsName = System.Convert.ToString(townPartsData["avatar_item_name"]);
                    string imagePath = System.Convert.ToString(townPartsData["avatar_item_path"]);

                    UILabel missionLabel = detailPanel.transform.FindChild("MissionLabel").gameObject.transform.GetComponent("UILabel") as UILabel;
                    missionLabel.text = "「" + townPartsName + "」" + "\n" + missionLabel.text;

                    GameObject missionIcon = detailPanel.transform.FindChild("MissionIcon").gameObject;

                    StartCoroutine(NGUIImageSetter.ImgSetUrl(imagePath, missionIcon, missionIcon.transform.localPosition, missionIcon.transform.localPosition, missionIcon.transform.localScale));

                    GameObject missionClearIcon = detailPanel.transform.FindChild("ClearIcon").gameObject;

                    if ((bool)townPartsData["is_clear"])
                    {
                        missionClearIcon.SetActive(true);

                        // In town main, a cleared town part starts the tutorial finger coroutine,
                        // the same one CheckMissionList starts.
                        if(Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain){
                            GameObject TownMainController = GameObject.Find("TownMainController");
                            Town.Main.TownMainTutorialController tutorial = TownMainController.GetComponent<Town.Main.TownMainTutorialController>();       
                            StartCoroutine(tutorial.TutorialTownMainFingerUpCheck());
                        }
                    }
                    else
                    {
                        missionClearIcon.SetActive(false);
                    }

                }
                // Written inside the loop, so every entry writes the same values. An empty list
                // leaves both keys as they were.
                PlayerPrefs.SetInt("is_mission", 1);
                PlayerPrefs.SetInt("mission_type", storyMissionType);
            }

            // Until the route is decided (m_route_id not above PM), the RITSU character is used;
            // after that m_chara_id is. One is added because createCharaAvatar treats route ids as
            // character id + 1 and subtracts it again.
            int avatarCharaRouteId = (int)DefinitionModel.AvatarCharaId.RITSU;
            if (PlayerPrefs.GetInt("m_route_id") > (int)DefinitionModel.AvatarCharaRouteId.PM)  //ルート決定後
            {
                avatarCharaRouteId = PlayerPrefs.GetInt("m_chara_id");
            }
            avatarCharaRouteId += 1;
            createCharaAvatar(avatarCharaRouteId, storyMissionCharaAvatarId);
        }

        // TutorialRequestMissionTalk.cs の ButtonClick から呼ばれる
        public void TutorialRequestMissionPopUp()
        {
            // Opens the request-mission flow for the tutorial category.
            DisplayRequestMissionPopUp((int)DefinitionModel.RequestMissionCategoryType.TUTORIAL);
        }

        // TownMainButtonMessage.cs の ButtonClick から呼ばれる
        public void NormalRequestMissionPopUp()
        {
            DisplayRequestMissionPopUp((int)DefinitionModel.RequestMissionCategoryType.NORMAL);
        }

        // TownMainButtonMessage.cs の ButtonClick から呼ばれる
        public void DailyRequestMissionPopUp()
        {
            DisplayRequestMissionPopUp((int)DefinitionModel.RequestMissionCategoryType.DAILY);
        }

        // TownMainButtonMessage.cs の ButtonClick から呼ばれる
        public void HuntRequestMissionPopUp()
        {
            DisplayRequestMissionPopUp((int)DefinitionModel.RequestMissionCategoryType.HUNT);
        }

        /// <summary>
        /// The category is stored first because the conversation, detail, clear and time-over steps
        /// all read it. Without a stored response the API is called for this one category.
        /// </summary>
        public void DisplayRequestMissionPopUp(int categoryType)
        {
            // パラメータが存在しない場合（メニューからのリクエストミッションの場合）
            this.displayRequestMissionCategoryType = categoryType;

            if (requestMissionParam == null)
            {
                ExecuteRequestMissinApi(categoryType);
            }
            else
            {
                DisplayCharaConversation(this.requestMissionParam);
            }
        }

        /// <summary>
        /// Shows the character conversation once per category. When the category's comment_end key
        /// is ACTIVE, it goes straight to the detail pop-up.
        /// </summary>
        public void DisplayCharaConversation(IDictionary dictionary) {
            this.requestMissionParam = dictionary;

            var conversationEndFlag = false;
            // An unlisted category leaves the flag false, so the conversation path is taken.
            switch (displayRequestMissionCategoryType) {
                case (int)DefinitionModel.RequestMissionCategoryType.NORMAL:
                    if (PlayerPrefs.GetInt("reqeust_mission_comment_end") == (int)DefinitionModel.PlayerPrefs_Value.ACTIVE) {
                        conversationEndFlag = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL:
                    if (PlayerPrefs.GetInt("reqeust_mission_comment_end_tutorial") == (int)DefinitionModel.PlayerPrefs_Value.ACTIVE) {
                        conversationEndFlag = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.DAILY:
                    if (PlayerPrefs.GetInt("reqeust_mission_comment_end_daily") == (int)DefinitionModel.PlayerPrefs_Value.ACTIVE) {
                        conversationEndFlag = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.HUNT:
                    if (PlayerPrefs.GetInt("reqeust_mission_comment_end_hunt") == (int)DefinitionModel.PlayerPrefs_Value.ACTIVE) {
                        conversationEndFlag = true;
                    }
                    break;
            }

            if (conversationEndFlag == true) {
                DisplayRequestMissionData(this.requestMissionParam);
            } else {
                // Finds the current category's entry by substring match, as the other lookups do.
                // A missing entry counts as timed out.
                IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
                IDictionary requestMissionData = null;
                AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                    if (Key.Contains(displayRequestMissionCategoryType.ToString())) {
                        requestMissionData = (IDictionary)activeMissionList[Key];
                    }
                });

                if (requestMissionData == null) {
                    DisplayTimeOverMission();               
                    return;
                }

                // A null limit means no deadline. Otherwise the value is converted with
                // Convert.ToDateTime and compared to local DateTime.Now; a past deadline shows the
                // time-over dialog.
                if (requestMissionData["clear_limit_date"] != null) {
                    System.DateTime clearLimitDate = System.Convert.ToDateTime(requestMissionData["clear_limit_date"]);
                    if (clearLimitDate < System.DateTime.Now) {
                        DisplayTimeOverMission();
                        return;
                    }
                }

                // With a comment list, the conversation panel plays it and calls
                // CharaConversationEnd by name on this object when finished. Without one, the
                // detail pop-up shows at once.
                IDictionary conversationList = (IDictionary)requestMissionData["comment_list"];
                if (conversationList != null) {
                    charaConversationWindow = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
                    charaConversationWindow.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                    charaConversationWindow.name = "CharaConversationPanel";
                    charaConversationWindow.transform.parent = AnchorParent.transform;
                    charaConversationWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
                    charaConversationWindow.transform.localScale = new Vector3(1f, 1f, 1f);

                    charaConversationWindow.GetComponent<CharaConversationController>().SetParam(conversationList, (string)requestMissionParam["sns_id"], gameObject, "CharaConversationEnd");
                } else {
                    DisplayRequestMissionData(this.requestMissionParam);
                }
            }

        }

        /// <summary>
        /// Replays the conversation after a tutorial clear using the clear response, which replaces
        /// requestMissionParam. That response must hold an active_mission_list entry with a
        /// comment_list for the current category, because nothing here checks for null.
        /// </summary>
        public void CharaConversationTutorialFinish(IDictionary dictionary)
        {
            this.requestMissionParam = dictionary;

            IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
            IDictionary requestMissionData = null;
            AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                if (Key.Contains(displayRequestMissionCategoryType.ToString())) {
                    requestMissionData = (IDictionary)activeMissionList[Key];
                }
            });

            IDictionary conversationList = (IDictionary)requestMissionData["comment_list"];

            charaConversationWindow = (GameObject)Instantiate(Resources.Load("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
            charaConversationWindow.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
            charaConversationWindow.name = "CharaConversationPanel";
            charaConversationWindow.transform.parent = AnchorParent.transform;
            charaConversationWindow.transform.localPosition = new Vector3(0f, 0f, -100f);
            charaConversationWindow.transform.localScale = new Vector3(1f, 1f, 1f);

            // Finishing this conversation calls CharaConversationTutorialEnd rather than
            // CharaConversationEnd.
            charaConversationWindow.GetComponent<CharaConversationController>().SetParam(conversationList, (string)requestMissionParam["sns_id"], gameObject, "CharaConversationTutorialEnd");
        }

        /// <summary>
        /// Shows the clear pop-up again with "again" set to 1. The tutorial-finish test in
        /// OnEndButton and OnMissionCloseButton then fails, and they load a scene instead of
        /// replaying the conversation.
        /// </summary>
        public void CharaConversationTutorialEnd()
        {
            requestMissionClearParam["again"] = 1;
            popUpRequestMissionClear = (GameObject)Instantiate(Resources.Load("RequestMission/RequestMissionPopUpClear"), Vector3.zero, Quaternion.identity);
            popUpRequestMissionClear.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
            popUpRequestMissionClear.transform.parent = AnchorParent.transform;
            popUpRequestMissionClear.transform.localPosition = new Vector3(25f, -30f, -200f);
            popUpRequestMissionClear.transform.localScale = new Vector3(1f, 1f, 1f);
            popUpRequestMissionClear.SendMessage("SetParam", requestMissionClearParam);
            popUpRequestMissionClear.transform.FindChild("EndButton").GetComponent<UIButtonMessage>().target = gameObject;
            popUpRequestMissionClear.transform.FindChild("EndButton").GetComponent<UIButtonMessage>().functionName = "OnEndButton";
            popUpRequestMissionClear.transform.FindChild("MissionCloseButton").GetComponent<UIButtonMessage>().target = gameObject;
            popUpRequestMissionClear.transform.FindChild("MissionCloseButton").GetComponent<UIButtonMessage>().functionName = "OnMissionCloseButton";
            getItemTitleLabel = popUpRequestMissionClear.transform.FindChild("GetItemTitleLabel").gameObject;
            // The item title stays hidden on this second showing of the clear result.
            getItemTitleLabel.SetActive(false);
            popUpRequestMissionClear.SendMessage("Active", true);
        }

        // CharaConversationController.cs の SendMessage から呼ばれる
        public void CharaConversationEnd()
        {
            // Marks the category's conversation as seen, so DisplayCharaConversation skips it next
            // time, and then shows the detail pop-up. An unlisted category does nothing.
            switch (displayRequestMissionCategoryType) {
                case (int)DefinitionModel.RequestMissionCategoryType.NORMAL:
                    PlayerPrefs.SetInt("reqeust_mission_comment_end", (int)DefinitionModel.PlayerPrefs_Value.ACTIVE);
                    DisplayRequestMissionData(this.requestMissionParam);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL:
                    PlayerPrefs.SetInt("reqeust_mission_comment_end_tutorial", (int)DefinitionModel.PlayerPrefs_Value.ACTIVE);
                    DisplayRequestMissionData(this.requestMissionParam);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.DAILY:
                    PlayerPrefs.SetInt("reqeust_mission_comment_end_daily", (int)DefinitionModel.PlayerPrefs_Value.ACTIVE);
                    DisplayRequestMissionData(this.requestMissionParam);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.HUNT:
                    PlayerPrefs.SetInt("reqeust_mission_comment_end_hunt", (int)DefinitionModel.PlayerPrefs_Value.ACTIVE);
                    DisplayRequestMissionData(this.requestMissionParam);
                    break;
            }
        }

        /// <summary>
        /// リクエストミッションレスポンス（こちらはパーティクル取得後）
        /// </summary>
        /// <param name="dictionary">リクエストミッションリスト</param>
        public void DisplayRequestMissionData(IDictionary dictionary)
        {
            // Builds the detail pop-up for the current category. The first time a mission is
            // viewed while its flag is not yet 1, it also marks the mission in progress and
            // rebuilds the icons.
            this.requestMissionParam = dictionary;

            IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
            IDictionary requestMissionData = null;
            AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                if (Key.Contains(displayRequestMissionCategoryType.ToString())) {
                    requestMissionData = (IDictionary)activeMissionList[Key];
                }
            });

            // Repeats DisplayCharaConversation's lookup and deadline check, because this method is
            // also entered directly when the conversation was already seen.
            if (requestMissionData == null) {
                DisplayTimeOverMission();               
                return;
            }

            if (requestMissionData["clear_limit_date"] != null) {
                System.DateTime clearLimitDate = System.Convert.ToDateTime(requestMissionData["clear_limit_date"]);
                if (clearLimitDate < System.DateTime.Now) {
                    DisplayTimeOverMission();
                    return;
                }
            }

            // Convert.ToInt16 throws OverflowException for values outside −32768..32767, so these
            // ids must fit in a short.
            this.requestMissionType = System.Convert.ToInt16(requestMissionData["mission_type_id"]);
            this.requestMissionRouteId = System.Convert.ToInt16(requestMissionData["m_route_id"]);
            this.requestMissionAvatarId = (string)requestMissionData["chara_avatar_id"];

            var resourcesUri = string.Empty;

            // PARTICLE missions use the pet layout; every other type uses the "Other" layout with
            // an unattainment button.
            if (this.requestMissionType == (int)DefinitionModel.RequestMissionType.PARTICLE)
            {
                resourcesUri = "RequestMission/RequestMissionPopUpPet";
            }
            else {
                resourcesUri = "RequestMission/RequestMissionPopUpOther";
            }

            if (popUpRequestMissionBase == null)
            {
                popUpRequestMissionBase = (GameObject)Instantiate(Resources.Load("RequestMission/RequestMissionPopUpBase"), Vector3.zero, Quaternion.identity);
                popUpRequestMissionBase.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                popUpRequestMissionBase.transform.parent = AnchorParent.transform;
                popUpRequestMissionBase.transform.localPosition = new Vector3(120f, -30f, -90f);
                popUpRequestMissionBase.transform.localScale = new Vector3(1, 1, 1);
            }

            // Left is the clear button, wired to the clear API; right is the suspension button.
            GameObject leftButton = popUpRequestMissionBase.transform.FindChild("LeftButton").transform.gameObject;
            GameObject rightButton = popUpRequestMissionBase.transform.FindChild("RightButton").transform.gameObject;
            leftButton.GetComponent<UIButtonMessage>().target = gameObject;
            leftButton.GetComponent<UIButtonMessage>().functionName = "OnRequestMissionClearButton";
            rightButton.GetComponent<UIButtonMessage>().target = gameObject;
            rightButton.GetComponent<UIButtonMessage>().functionName = "OnRequestMissionSuspensionButton";

            // リクエストミッションを達成した場合
            if (RequestMissionClearCheck(displayRequestMissionCategoryType)) {
                leftButton.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1, 1);
                leftButton.GetComponentInChildren<UILabel>().color = new Color(1, 1, 1, 1);
                leftButton.GetComponent<Collider>().enabled = true;
            } else {
                leftButton.GetComponentInChildren<UISprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                leftButton.GetComponentInChildren<UILabel>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                leftButton.GetComponent<Collider>().enabled = false;
            }

            popUpRequestMissionBase.SendMessage("Active", true);

            requestDetailPanel = (GameObject)Instantiate(Resources.Load(resourcesUri), Vector3.zero, Quaternion.identity);
            requestDetailPanel.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
            requestDetailPanel.transform.parent = popUpRequestMissionBase.gameObject.transform;
            requestDetailPanel.transform.localPosition = new Vector3(0f, 0f, -2f);
            requestDetailPanel.transform.localScale = new Vector3(1f, 1f, 1f);

            if (requestMissionType != (int)DefinitionModel.RequestMissionType.PARTICLE) 
            {
                // The other layout gets the entry and the category. Its UnattainmentButton calls
                // OnUnattainmentButton, which reacts only to GACHA missions.
                requestDetailPanel.GetComponent<RequestMissionPopUpOther>().SetParam(requestMissionData, displayRequestMissionCategoryType);
                requestDetailPanel.transform.FindChild("UnattainmentButton").GetComponent<UIButtonMessage>().target = gameObject;
                requestDetailPanel.transform.FindChild("UnattainmentButton").GetComponent<UIButtonMessage>().functionName = "OnUnattainmentButton";
            } 
            else 
            {
                // The pet layout takes pet_item_id and pet_item_name from the top level of the
                // response, not from the category entry.
                requestDetailPanel.GetComponent<RequestMissionPopUpPet>().SetParam(requestMissionData, System.Convert.ToInt32(requestMissionParam["pet_item_id"]), (string)requestMissionParam["pet_item_name"]);
            }
              
            // Uses the entry's own route id and avatar id. A route id of 0 skips the scene search
            // in createCharaAvatar.
            createCharaAvatar(requestMissionRouteId, requestMissionAvatarId);

            // Checks whether this category is already marked in progress. Only a first view while
            // the flag is not 1 runs the setup below.
            bool IsMissionActive = false;
            switch (displayRequestMissionCategoryType) {
                case (int)DefinitionModel.RequestMissionCategoryType.NORMAL:
                    if (PlayerPrefs.GetInt("is_request_mission") == 1) {
                        IsMissionActive = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL:
                    if (PlayerPrefs.GetInt("is_request_mission_tutorial") == 1) {
                        IsMissionActive = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.DAILY:
                    if (PlayerPrefs.GetInt("is_request_mission_daily") == 1) {
                        IsMissionActive = true;
                    }
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.HUNT:
                    if (PlayerPrefs.GetInt("is_request_mission_hunt") == 1) {
                        IsMissionActive = true;
                    }
                    break;
            }

            if (!IsMissionActive) {
                switch (displayRequestMissionCategoryType) {
                    case (int)DefinitionModel.RequestMissionCategoryType.NORMAL:
                        PlayerPrefs.SetInt("is_request_mission", 1);
                        PlayerPrefs.SetInt("reqeust_mission_type_main", this.requestMissionType);         
                        break;
                    case (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL:
                        PlayerPrefs.SetInt("is_request_mission_tutorial", 1);
                        PlayerPrefs.SetInt("reqeust_mission_type", this.requestMissionType);

                        // Tutorial side effects by mission type: BACKGROUND refreshes the
                        // BaseWindowController status, INTERIOR asks town interiors for a finger
                        // icon with id 0, and FURNITURE passes a house item id.
                        if (requestMissionType == (int)DefinitionModel.RequestMissionType.BACKGROUND) {
                            GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
                        } else if (requestMissionType == (int)DefinitionModel.RequestMissionType.INTERIOR) {
                            var interiorObj = GameObject.FindGameObjectsWithTag("TownInterior");
                            for (int i = 0; i < interiorObj.Length; i++) {
                                if (interiorObj[i].GetComponent<Town.Main.TownMainInterior>() != null) {
                                    interiorObj[i].GetComponent<Town.Main.TownMainInterior>().MakeUpRequestMissionFingerIcon(0);
                                }
                            }
                        } else if (requestMissionType == (int)DefinitionModel.RequestMissionType.FURNITURE) {
                            var interiorObj = GameObject.FindGameObjectsWithTag("TownInterior");

                            IList missionDataList = (IList)requestMissionData["mission_list"];
                            var houseItemId = 0;
                            // Overwritten for each item, so the finger goes to the last
                            // mission_list item's m_house_item_id. An empty list leaves it 0.
                            AotSafe.ForEach<IDictionary>(missionDataList, (IDictionary missionData) => {
                                houseItemId = System.Convert.ToInt32(missionData["m_house_item_id"]);
                            });

                            for (int i = 0; i < interiorObj.Length; i++) {
                                if (interiorObj[i].GetComponent<Town.Main.TownMainInterior>() != null) {
                                    interiorObj[i].GetComponent<Town.Main.TownMainInterior>().MakeUpRequestMissionFingerIcon(houseItemId);
                                }
                            }
                        }
                        break;
                    case (int)DefinitionModel.RequestMissionCategoryType.DAILY:
                        PlayerPrefs.SetInt("is_request_mission_daily", 1);
                        PlayerPrefs.SetInt("reqeust_mission_type_daily", this.requestMissionType);
                        break;
                    case (int)DefinitionModel.RequestMissionCategoryType.HUNT:
                        PlayerPrefs.SetInt("is_request_mission_hunt", 1);
                        PlayerPrefs.SetInt("reqeust_mission_type_hunt", this.requestMissionType);
                        break;
                }

                // The panel is destroyed and set to null first so the rerun creates a fresh panel
                // instead of adding buttons to the old one.
                if (missionListPanel != null)
                {
                    Destroy(missionListPanel);
                    missionListPanel = null;
                }
                StartCoroutine("CheckMissionList");

            }
        }

        /// <summary>
        /// For a non-zero route id, copies the first scene avatar whose controller CharaId equals
        /// it. If none is found and charaAvatar is not live, a new avatar is made from
        /// CharaAvatarObject.
        /// </summary>
        private void createCharaAvatar(int routeId, string avatarId)
        {
            if (routeId != 0)
            {
                // シーン内のキャラアバターを見つける
                GameObject[] searchCharaList = GameObject.FindGameObjectsWithTag("CharaAvatar");
                for (int i = 0; i < searchCharaList.Length; i++)
                {
                    // アタッチされているスクリプトがキャラアバターコントローラかどうか
                    if (searchCharaList[i].GetComponent<AvatarCharaController>() != null)
                    {
                        // キャラアバターコントローラがアタッチされていれば処理
                        if (searchCharaList[i].GetComponent<AvatarCharaController>().CharaId == routeId)
                        {
                            charaAvatar = (GameObject)Instantiate(searchCharaList[i], Vector3.zero, Quaternion.identity);
                            break;
                        }
                    }
                    else
                    {// 違う場合Transform直下に階層は作られていない想定である為、配下を確認
                        // An object tagged CharaAvatar without the controller on itself is
                        // expected to carry one further down its hierarchy, and that child is the
                        // one compared and copied.
                        GameObject uiAvatarConrtoller = searchCharaList[i].GetComponentInChildren<AvatarCharaController>().gameObject;
                        if (uiAvatarConrtoller.GetComponent<AvatarCharaController>().CharaId == routeId)
                        {
                            charaAvatar = (GameObject)Instantiate(uiAvatarConrtoller, Vector3.zero, Quaternion.identity);
                            break;
                        }
                    }

                }
            }

            // Unity's overloaded null test also treats a destroyed object as missing, so an avatar
            // destroyed by a button handler is rebuilt here.
            if (!charaAvatar)
            {

                // Undoes the +1 route offset. For route 0 the id is -1, which matches no case, so
                // CharaSnsId falls back to avatarId.
                int charaId = routeId - 1;
                string charaSnsId = checkCharaClothes(charaId);

                charaAvatar = (GameObject)Instantiate(CharaAvatarObject, Vector3.zero, Quaternion.identity);
                charaAvatar.GetComponent<AvatarCharaController>().CharaId = routeId;
                // The player's saved clothes for the character take priority over the avatar id
                // passed in.
                charaAvatar.GetComponent<AvatarCharaController>().CharaSnsId = (!string.IsNullOrEmpty(charaSnsId)) ? charaSnsId : avatarId;

                // One coroutine swaps the image; CheckCharaImage keeps the avatar off-screen until
                // PicGetter reports isDone.
                StartCoroutine(charaAvatar.GetComponent<AvatarCharaController>().ChangeAvatarImg());

                // アバター画像更新を待つ為の処理
                StartCoroutine(CheckCharaImage(charaAvatar.GetComponent<AvatarCharaController>()));

                charaAvatar.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                // Moves every child onto the dialog UI layer as well as the root.
                AotSafe.ForEach<Transform>(charaAvatar.GetComponentsInChildren<Transform>(), (Transform child) =>
                {
                    child.gameObject.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                });

                charaAvatar.transform.parent = AnchorParent.transform;
            }
            else
            {
                charaAvatar.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                AotSafe.ForEach<Transform>(charaAvatar.GetComponentsInChildren<Transform>(), (Transform child) =>
                {
                    child.gameObject.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                });
                charaAvatar.transform.parent = AnchorParent.transform;
                // A copied avatar is placed at (-220, -30, -90) with scale 150.
                // charaAvatarMoveStop applies this again one frame later after stopping its
                // movement.
                charaAvatar.transform.localPosition = new Vector3(-220f, -30f, -90f);
                charaAvatar.transform.localScale = new Vector3(150f, 150f, 1f);
                StartCoroutine(charaAvatarMoveStop());
            }

            charaAvatar.name = CreateAvatarName;

            // Removes a MissionStartIcon child, which a copied scene avatar may carry.
            if (charaAvatar.transform.FindChild("MissionStartIcon") != null)
            {
                Destroy(charaAvatar.transform.FindChild("MissionStartIcon").gameObject);
            }
        }

        /// <summary>
        /// Maps a character id to that character's saved clothes id in UserData. Returns empty when
        /// nothing is saved or the id matches no case.
        /// </summary>
        private string checkCharaClothes(int charaId)
        {
            string charaClothes = string.Empty;

            switch (charaId)
            {
                case (int)DefinitionModel.AvatarCharaId.KOHTA:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesKs)) ? UserData.CharaClothesKs : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.KOTONE:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesKb)) ? UserData.CharaClothesKb : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.KUMAKICHI:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesKc)) ? UserData.CharaClothesKc : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.RITSU:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesSy)) ? UserData.CharaClothesSy : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.SHINTA:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesAd)) ? UserData.CharaClothesAd : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.WAKANA:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesHk)) ? UserData.CharaClothesHk : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.SUMIRETAN:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesSt)) ? UserData.CharaClothesSt : string.Empty;
                    break;
                case (int)DefinitionModel.AvatarCharaId.KOMUGI:
                    charaClothes = (!string.IsNullOrEmpty(UserData.CharaClothesKm)) ? UserData.CharaClothesKm : string.Empty;
                    break;
                default:
                    break;
            }

            return charaClothes;
        }

        /// <summary>
        /// Waits one frame, then stops walking and resets the transform, so movement started in the
        /// copy's first frame is undone.
        /// </summary>
        private IEnumerator charaAvatarMoveStop()
        {
            yield return 0;
            if (charaAvatar != null)
            {
                charaAvatar.GetComponent<AvatarCharaController>().MoveFlag = false;
                charaAvatar.GetComponent<AvatarCharaController>().NextLotTime = 0;
                charaAvatar.transform.localPosition = new Vector3(-220f, -30f, -90f);
                charaAvatar.transform.localScale = new Vector3(150f, 150f, 1f);
            }
        }

        /// <summary>
        /// Parks the new avatar at y = -1000 until its picture download reports done, then moves it
        /// to the normal spot (-220, -30, -90). Walking is stopped after the first frame.
        /// </summary>
        private IEnumerator CheckCharaImage(AvatarCharaController avatarCharaController)
        {
            charaAvatar.transform.localPosition = new Vector3(-220f, -1000f, -90f);
            charaAvatar.transform.localScale = new Vector3(150f, 150f, 1f);

            yield return 0;

            // 歩行は止める
            charaAvatar.GetComponent<AvatarCharaController>().MoveFlag = false;
            charaAvatar.GetComponent<AvatarCharaController>().NextLotTime = 0;

            // WaitForSeconds(0) resumes on a later frame, so this polls about once per frame.
            // PicGetter must not be null by then.
            while (!avatarCharaController.PicGetter.isDone)
            {
                yield return new WaitForSeconds(0f);
            }

            charaAvatar.transform.localPosition = new Vector3(-220f, -30f, -90f);
            charaAvatar.transform.localScale = new Vector3(150f, 150f, 1f);

            yield return null;
        }

        /// <summary>
        /// Entry point for the clear response. Add throws if "again" is already present, so each
        /// response dictionary can pass through here only once. popUpRequestMissionBase must
        /// already exist because it is closed next.
        /// </summary>
        public void DisplayRequestMissionClearPopUp(IDictionary dictionary)
        {
            requestMissionClearParam = dictionary;
            requestMissionClearParam.Add("again", 0);

            popUpRequestMissionBase.SendMessage("Close");

            popUpRequestMissionClear = (GameObject)Instantiate(Resources.Load("RequestMission/RequestMissionPopUpClear"), Vector3.zero, Quaternion.identity);
            popUpRequestMissionClear.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
            popUpRequestMissionClear.transform.parent = AnchorParent.transform;
            popUpRequestMissionClear.transform.localPosition = new Vector3(120f, -30f, -200f);
            popUpRequestMissionClear.transform.localScale = new Vector3(1f, 1f, 1f);
            popUpRequestMissionClear.SendMessage("SetParam", requestMissionClearParam);
            popUpRequestMissionClear.transform.FindChild("EndButton").GetComponent<UIButtonMessage>().target = gameObject;
            popUpRequestMissionClear.transform.FindChild("EndButton").GetComponent<UIButtonMessage>().functionName = "OnEndButton";
            popUpRequestMissionClear.transform.FindChild("MissionCloseButton").GetComponent<UIButtonMessage>().target = gameObject;
            popUpRequestMissionClear.transform.FindChild("MissionCloseButton").GetComponent<UIButtonMessage>().functionName = "OnMissionCloseButton";
            popUpRequestMissionClear.SendMessage("Active", true);

            // Rebuilds the icons after a clear so the buttons reflect the flags as they are now.
            if (missionListPanel != null)
            {
                Destroy(missionListPanel);
                missionListPanel = null;
            }
            StartCoroutine("CheckMissionList");
        }

        /// <summary>
        /// True only when the category entry exists and every mission_list item has
        /// item_count_clear_flag true. False for a null response, a null list or no matching key.
        /// An empty mission_list leaves the flag true.
        /// </summary>
        private bool RequestMissionClearCheck(int categoryType) {
            if (this.requestMissionParam == null) {
                return false;
            }

            IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
            if (activeMissionList == null) {
                return false;
            }

            IDictionary requestMissionData = null;
            AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                if (Key.Contains(categoryType.ToString())) {
                    requestMissionData = (IDictionary)activeMissionList[Key];
                }
            });

            if (requestMissionData == null) {
                return false;
            }

            IList missionDataList = (IList)requestMissionData["mission_list"];
            bool clearFlag = true;

            AotSafe.ForEach<IDictionary>(missionDataList, (IDictionary missionData) => {
                // The flag is unboxed straight to bool, so the response must carry booleans here.
                if (!(bool)missionData["item_count_clear_flag"])
                {
                    clearFlag = false;
                }
            });

            return clearFlag;
        }

        /// <summary>
        /// Returns the hunt entry's mission_icon_image, or an empty string when there is no
        /// response or no hunt entry. The hunt lookup uses the same literal 4 substring match as
        /// CheckMissionList.
        /// </summary>
        private string GetHuntMissionIconName() {
            if (requestMissionParam == null) {
                return string.Empty;
            }

            var categoryType = 4;
            IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
            IDictionary requestMissionData = null;
            AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                if (Key.Contains(categoryType.ToString())) {
                    requestMissionData = (IDictionary)activeMissionList[Key];
                }
            });

            if (requestMissionData == null) {
                return string.Empty;
            }

            string imageName = (string)requestMissionData["mission_icon_image"];
            return imageName;
        }

        /// <summary>
        /// False while missionList is null. An empty list, or a type other than ITEM or FARM,
        /// returns true. For ITEM a null is_clear does not count as uncleared, while FARM unboxes
        /// is_clear directly.
        /// </summary>
        private bool StoryMissionClearCheck()
        {
            if (missionList == null)
            {
                return false;
            }

            bool clearFlag = true;

            for (int i = 0; i < missionList.Count; i++) //ミッション数ループ
            {
                IDictionary missionData = (IDictionary)missionList[i];

                if (storyMissionType == (int)DefinitionModel.MissionType.ITEM)
                {
                    IDictionary itemData = (IDictionary)missionData["m_self_item_id"];

                    if ((itemData["is_clear"] != null) && (!System.Convert.ToBoolean(itemData["is_clear"])))
                    {
                        clearFlag = false;
                    }
                }
                else if (storyMissionType == (int)DefinitionModel.MissionType.FARM)
                {
                    IDictionary townPartsData = (IDictionary)missionData["m_town_parts_id"];

                    if (!(bool)townPartsData["is_clear"])
                    {
                        clearFlag = false;
                    }
                }
            }

            return clearFlag;
        }

        /// <summary>
        /// Accepts the story mission: destroys the pop-up, advances the town tutorial step from
        /// FINGER_HIDE to FINGER_END, and fades to the story mission scene.
        /// </summary>
        private void OnLeftButton()
        {
            popUpMissionBase.SendMessage("Close");
            Destroy(popUpMissionBase);
            popUpMissionBase = null;

            // タウンインテリアからの遷移でまだ未達成の場合チュートリアルフラグを変更
            if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain && PlayerPrefs.GetInt("mission_type") == (int)DefinitionModel.MissionType.FARM) {
                if (PlayerPrefs.GetInt("tutorial_mission_step") == (int)Tutorial.TutorialMission.Step.FINGER_HIDE) {
                    PlayerPrefs.SetInt("tutorial_mission_step", (int)Tutorial.TutorialMission.Step.FINGER_END);
                }
            }

            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC20_StoryMission);
        }

        /// <summary>
        /// Closes the story pop-up and its avatar. In the town tutorial, a step that is not FINISH
        /// but at least FINGER_HIDE goes back to FINGER_SHOW.
        /// </summary>
        private void OnRightButton()
        {
            popUpMissionBase.SendMessage("Close");
            Destroy(popUpMissionBase);
            popUpMissionBase = null;
            Destroy(charaAvatar);

            if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain && PlayerPrefs.GetInt("mission_type") == (int)DefinitionModel.MissionType.FARM)
            {
                if (PlayerPrefs.GetInt("tutorial_mission_step") != (int)Tutorial.TutorialMission.Step.FINISH &&
                    PlayerPrefs.GetInt("tutorial_mission_step") >= (int)Tutorial.TutorialMission.Step.FINGER_HIDE)
                {
                    PlayerPrefs.SetInt("tutorial_mission_step", (int)Tutorial.TutorialMission.Step.FINGER_SHOW);
                }
            }
        }

        /// <summary>
        /// Points the access component back at this controller before ApiBegin, so the component
        /// has this controller's reference before the request starts.
        /// </summary>
        private void ExecuteApi()
        {
            storyMissonAccess = gameObject.GetComponent<StoryMissonAccess>();
            storyMissonAccess.CallApi = "story_mission_api";
            storyMissonAccess.StoryMissionCheckController = gameObject.GetComponent<StoryMissionCheckController>();
            storyMissonAccess.ApiBegin(false);
        }

        /// <summary>
        /// Passes the category straight through; Start and ReLoadMissionIcon use 0, and
        /// DisplayRequestMissionPopUp uses a single category.
        /// </summary>
        private void ExecuteRequestMissinApi(int categoryType)
        {
            requestMissionAccess = gameObject.GetComponent<RequestMissionAccess>();
            requestMissionAccess.StoryMissionCheckController = gameObject.GetComponent<StoryMissionCheckController>();
            requestMissionAccess.RequestMissionAPI(categoryType);
        }

        /// <summary>
        /// Sends the current category entry's m_town_mission_id, converted to Int16, together with
        /// the category. It assumes the entry exists, because the clear button is enabled only
        /// after RequestMissionClearCheck found it.
        /// </summary>
        private void ExecuteRequestMissinClearApi()
        {
            requestMissionAccess = gameObject.GetComponent<RequestMissionAccess>();
            requestMissionAccess.StoryMissionCheckController = gameObject.GetComponent<StoryMissionCheckController>();

            IDictionary activeMissionList = (IDictionary)requestMissionParam["active_mission_list"];
            IDictionary requestMissionData = null;
            AotSafe.ForEach<string>(activeMissionList.Keys, (string Key) => {
                if (Key.Contains(displayRequestMissionCategoryType.ToString())) {
                    requestMissionData = (IDictionary)activeMissionList[Key];
                }
            });

            int missionListId = System.Convert.ToInt16(requestMissionData["m_town_mission_id"]);

            requestMissionAccess.RequestMissionClearAPI(missionListId, displayRequestMissionCategoryType);
        }

        private void OnRequestMissionClearButton()
        {
            ExecuteRequestMissinClearApi();
        }

        /// <summary>
        /// Closes the request pop-up, its detail panel and the avatar. During the tutorial it
        /// resets the finger step depending on whether the tutorial mission is cleared.
        /// </summary>
        private void OnRequestMissionSuspensionButton()
        {
            popUpRequestMissionBase.SendMessage("Close");

            if (requestDetailPanel != null)
            {
                Destroy(requestDetailPanel);
            }
            Destroy(charaAvatar);

            // タウンインテリアからの遷移でまだ未達成の場合チュートリアルフラグを変更
            if (PlayerPrefs.GetInt("is_tutorial_mission") == 1)
            {
                if (!RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.TUTORIAL))
                {
                    // フィンガーアイコンで指を合わせるSTEPに戻る
                    PlayerPrefs.SetInt("tutorial_request_mission_step", (int)Tutorial.TutorialRequestMission.Step.FINGER_START);
                }
                else
                {
                    // 99 is the same step value CheckMissionList writes when the tutorial button
                    // shows as cleared.
                    PlayerPrefs.SetInt("tutorial_request_mission_step", 99);
                }

                if (PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.BACKYARD || PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.AVATAR)
                {
                    // Reached only when the step was just set back to FINGER_START, that is, when
                    // the tutorial mission is not cleared.
                    if (PlayerPrefs.GetInt("tutorial_request_mission_step") == (int)Tutorial.TutorialRequestMission.Step.FINGER_START)
                    {
                        if (PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.BACKYARD && UserData.IsFirstFarmItem || PlayerPrefs.GetInt("reqeust_mission_type") == (int)DefinitionModel.RequestMissionType.AVATAR && UserData.IsFirstMateAssist)
                        {
                            // フィンガーアイコン作成条件の確認
                            GameObject menuBar = GameObject.Find("StatusBarAndMenuBar(Clone)").gameObject;
                            menuBar.GetComponent<StatusBarAndMenuBarController>().MakeBarButtonFingerIcon();
                        } else {
                            // フィンガーアイコン作成条件の確認
                            PlayerPrefs.SetInt("tutorial_request_mission_step", (int)Tutorial.TutorialRequestMission.Step.FINGER_END);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only GACHA missions react. In town main the pop-up closes in place; in any other scene
        /// it fades to town main.
        /// </summary>
        private void OnUnattainmentButton()
        {
            if (requestMissionType == (int)DefinitionModel.RequestMissionType.GACHA)
            {
                if (Application.loadedLevel == (int)GameState.SCENE_This.SC37_TownMain) {
                    popUpRequestMissionBase.SendMessage("Close");
                    if (requestDetailPanel != null)
                    {
                        Destroy(requestDetailPanel);
                    }
                    Destroy(charaAvatar);
                } else {
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC37_TownMain);
                }
            }
        }

        /// <summary>
        /// A non-zero m_story_album_id goes to the story scene. Otherwise a first tutorial finish
        /// (again 0) replays the conversation, and anything else goes to judgement. Convert.ToInt32
        /// turns a null value into 0.
        /// </summary>
        private void OnEndButton()
        {
            // お話or審査結果から遷移したか判断
            bool isStoryMission = false;
            if (System.Convert.ToInt32(requestMissionClearParam["m_story_album_id"]) != 0)
            {
                isStoryMission = true;
            } else {

                isStoryMission = false;
            }

            if (isStoryMission) {
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC10_Story);
            } else {
                if (System.Convert.ToInt32(requestMissionClearParam["tutorial_finish_flag"]) == 1 && System.Convert.ToInt32(requestMissionClearParam["again"]) == 0)
                {
                    // The avatar is hidden rather than destroyed before the tutorial conversation
                    // replay starts.
                    charaAvatar.SetActive(false);
                    popUpRequestMissionClear.SendMessage("Close");
                    CharaConversationTutorialFinish(requestMissionClearParam);
                } else {
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC12_Judgement);
                }
            }
        }

        /// <summary>
        /// On the first tutorial finish, closing behaves like the end button and replays the
        /// conversation. Every other case returns to town main.
        /// </summary>
        private void OnMissionCloseButton()
        {
            if (System.Convert.ToInt32(requestMissionClearParam["tutorial_finish_flag"]) == 1 && System.Convert.ToInt32(requestMissionClearParam["again"]) == 0)
            {
                OnEndButton();
            }
            else
            {
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC37_TownMain);
            }
        }

        /// <summary>
        /// Closes the error dialog with false, then loads the login scene.
        /// </summary>
        private void YesButtonForGoToTopScene()
        {
            popUpWindow.SendMessage("Close", false);
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GameState.SCENE_This.SC01_Login);
        }

        /// <summary>
        /// リクエストミッションアイコンを再ロードする。
        /// </summary>
        public void ReLoadMissionIcon()
        {
            if (missionListPanel != null)
            {
                Destroy(missionListPanel);
            }

            // AnchorParentはタウンメインの更新や遷移先によって更新するようにする。
            if (AnchorParent == null)
            {
                AnchorParent = GameObject.Find("Anchor").gameObject;
            }

            if (PlayerPrefs.GetInt("is_request_mission") == 1 
                || PlayerPrefs.GetInt("is_request_mission_tutorial") == 1
                || PlayerPrefs.GetInt("is_request_mission_daily") == 1
                || PlayerPrefs.GetInt("is_request_mission_hunt") == 1)
            {
                ExecuteRequestMissinApi(0);
            } 
            else if (PlayerPrefs.GetInt("is_mission") == 1) 
            {
                ExecuteApi();
            }
        }

        /// <summary>
        /// 指定時間後にリクエストミッションアイコンを再ロードする。
        /// </summary>
        /// <param name="waitTime">待機時間</param>
        public void WaitReloadMissionIcon(float waitTime)
        {
            // Runs on this component, so the delayed reload is dropped if the component is
            // disabled or destroyed first.
            StartCoroutine(waitReloadMission(waitTime));
        }

        /// <summary>
        /// 指定時間後にリクエストミッションアイコンを再ロードする。
        /// </summary>
        /// <param name="waitTime">待機時間</param>
        private IEnumerator waitReloadMission(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            ReLoadMissionIcon();
        }

        ///<summary>
        ///リクエストミッションタイムオーバー処理
        ///</summary>
        public void DisplayTimeOverMission()
        {
            // 接客・ウィンドウ片付け・アイコン再ロード
            if (this.popUpRequestMissionBase != null) {
                popUpRequestMissionBase.SendMessage("Close");
            }

            if (this.requestDetailPanel != null)
            {
                Destroy(this.requestDetailPanel);
            }

            if(charaAvatar){
                Destroy(this.charaAvatar);
            }

            ReLoadMissionIcon();

            // ポップアップ表示
            if (!popUpWindow)
            {
                popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                popUpWindow.layer = (int)GameState.GAMELAYER.DLG_UI_LAYER;
                popUpWindow.transform.parent = AnchorParent.transform;
                popUpWindow.transform.localPosition = new Vector3(0, 0f, -90);
                popUpWindow.transform.localScale = new Vector3(1, 1, 1); ;
            }
            // The time-over content is created at the scene root and handed to the dialog through
            // PUGameObject.
            GameObject timeOverLabel = (GameObject)Instantiate(Resources.Load("RequestMission/MissionTimeOverWindow"), Vector3.zero, Quaternion.identity);
            timeOverLabel.transform.localPosition = new Vector3(0f, 0f, -10f);

            popUpWindow.SendMessage("PUGameObject", timeOverLabel);
            popUpWindow.SendMessage("PUOkButtonMethodSetter", "TimeOverMissionPopUpClose");
            popUpWindow.SendMessage("PUOkButton", gameObject);
            popUpWindow.SendMessage("CloseButtonCreate");
            popUpWindow.SendMessage("SetSize", "medium");
            popUpWindow.SendMessage("Active", true);


            // 各フラグを0に戻す
            switch (displayRequestMissionCategoryType) {
                case (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL :
                    PlayerPrefs.SetInt("is_request_mission_tutorial", 0);
                    PlayerPrefs.SetInt("reqeust_mission_type", 0);
                    PlayerPrefs.SetInt("reqeust_mission_chara_id_tutorial", 0);
                    PlayerPrefs.SetInt("is_tutorial_mission", 0);
                    PlayerPrefs.SetInt("tutorial_request_mission_step", 0);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.NORMAL :
                    PlayerPrefs.SetInt("is_request_mission", 0);
                    PlayerPrefs.SetInt("reqeust_mission_chara_id", 0);
                    PlayerPrefs.SetInt("reqeust_mission_type_main", 0);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.DAILY:
                    PlayerPrefs.SetInt("is_request_mission_daily", 0);
                    PlayerPrefs.SetInt("reqeust_mission_chara_id_daily", 0);
                    PlayerPrefs.SetInt("reqeust_mission_type_daily", 0);
                    break;
                case (int)DefinitionModel.RequestMissionCategoryType.HUNT:
                    PlayerPrefs.SetInt("is_request_mission_hunt", 0);
                    PlayerPrefs.SetInt("reqeust_mission_chara_id_hunt", 0);
                    PlayerPrefs.SetInt("reqeust_mission_type_hunt", 0);
                    break;
           }
        }

        /// <summary>
        /// Ok-button handler for the time-over dialog, set through PUOkButtonMethodSetter.
        /// </summary>
        private void TimeOverMissionPopUpClose()
        {
            popUpWindow.SendMessage("Close", false);
        }

        /// <summary>
        /// Adds one to the local hunt count. If the stored hunt entry is not yet cleared and the
        /// count reaches the condition, INTERIOR missions send town data and PUZZLE missions reload
        /// the icons. For example own 4 and condition 5 becomes 5 ≥ 5, which triggers the action.
        /// </summary>
        public void AddHuntMissionOwnCount() {
            huntMissionOwnCount++;

            if(!RequestMissionClearCheck((int)DefinitionModel.RequestMissionCategoryType.HUNT)) {
                if (huntMissionOwnCount >= huntMissionConditionCount) {
                    if (PlayerPrefs.GetInt("reqeust_mission_type_hunt") == (int)DefinitionModel.RequestMissionType.INTERIOR) {
                        Town.TownKeepData townKeepData = GameObject.Find("TownKeepDataObject").gameObject.GetComponent<Town.TownKeepData>();
                        townKeepData.TranceiveDbTownMainData();
                    } else if (PlayerPrefs.GetInt("reqeust_mission_type_hunt") == (int)DefinitionModel.RequestMissionType.PUZZLE){
                        ReLoadMissionIcon();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the local count, including increments made since the last response.
        /// </summary>
        public int GetHuntMissionOwnCount() {
            return huntMissionOwnCount;
        }

    }

}
