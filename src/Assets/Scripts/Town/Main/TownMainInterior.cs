/*
 * Runs one town interior part's status icons and its grade-up flow, keyed by its parent transform
 * in TownMainData. On Start it reads the part's grade-up dates and flag and either shows the
 * curtain image and progress bar (grade-up running) or shows the orange or gray grade-up icon and
 * turns on polling. While polling is on and the mode is Normal or Wall, Update swaps in the clean
 * icon once the next tap date passes, and toggles the orange and gray icons as appli_point crosses
 * the level-up cost. The popup methods share GradeUpPopUpWindowClone, so
 * instantiateGradeUpPopUpWindow must run before any of them. OnOkGradeUp sends the start request,
 * and ApiFinish stores the returned dates, shows the curtain and bar, and refreshes points and
 * notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Town.Main
{
    /// <summary>
    /// Extends BaseDataAccess, whose CallApi, SendData, CallbackFunction and ApiBegin members this
    /// class sets before a request, and whose ApiFinish it overrides to handle the reply.
    /// </summary>
    public class TownMainInterior : BaseDataAccess
    {
        /// <summary>
        /// API name that RequestTownPartsGradeUpApi copies into CallApi.
        /// </summary>
        public string CallApiTownPartsGradeUpStart = "town_parts_grade_up_start_api";

        /// <summary>
        /// When true, Update runs CleanTimeChecker and GradeUpConditionChecker each frame. It is
        /// cleared once the clean icon appears or a grade-up is requested, so icons are not rebuilt
        /// every frame.
        /// </summary>
        private bool cleanFlg;
        private bool moveFlg;
        /// <summary>
        /// Its own TownMainData instance; every lookup and store passes the parent transform to say
        /// which part is meant.
        /// </summary>
        private TownMainData TownMainData = new TownMainData();
        private TownMainController TownMainController;
        /// <summary>
        /// Orange icon shown when a grade-up is possible; the gray one below is shown while waiting
        /// for enough points.
        /// </summary>
        private GameObject GreadUpIcon;
        private GameObject GreadUpGrayIcon;
        private GameObject GradeUpPopUpWindowClone;
        private MoveObjectHandler handler;
        private AvatarUtility AvatarUtility;
        /// <summary>
        /// Cached copy of the part's flag: 1 pairs with the orange icon, 2 with the gray one, and
        /// other values show no icon at Start.
        /// </summary>
        private int gradeUpFlg;
        private int appliPoint;
        private int nextLevelAppliPoint;
        /// <summary>
        /// Tutorial pointer; each creator checks it is null first, so one finger is attached at a
        /// time.
        /// </summary>
        private GameObject FingerIcon;

        /// <summary>
        /// DateTime(0) has zero ticks, which CleanTimeChecker reads as "no next tap date".
        /// </summary>
        private DateTime dtToday = new DateTime(0);
        private DateTime dtNext = new DateTime(0);
        private DateTime gradeUpStartDate = new DateTime(0);
        private DateTime gradeUpFinishDate = new DateTime(0);

        public TownMainInterior()
        {
        }

        private void Awake()
        {
        }

        // Use this for initialization
        private void Start()
        {
            // Town
            if (Application.loadedLevel == (int)GlobalDefine.LoadLevel.Town)
            {
                // Both components are looked up on the scene object named TownMainController, so
                // that object must exist when Start runs in the Town scene.
                TownMainController = GameObject.Find("TownMainController").GetComponent<TownMainController>();
                handler = gameObject.GetComponent<MoveObjectHandler>();
                AvatarUtility = GameObject.Find("TownMainController").GetComponent<AvatarUtility>();

                // Trial・Stockで矢印がついていた場合はなにもしない
                if (TownMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Trial ||
                    TownMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Stock)
                {
                    // Returning here skips reading the dates, but leaves cleanFlg true. The Update
                    // checks still wait until the mode becomes Normal or Wall.
                    if (gameObject.transform.FindChild("ArrowDown") != null)
                    {
                        cleanFlg = true;
                        return;
                    }
                }

                // Start and finish dates bound the running grade-up. For example, start 10:00,
                // finish 12:00 and now 11:00 falls inside and draws the curtain.
                gradeUpStartDate = TownMainData.GetInteriorGradeUpStartDate(gameObject.transform.parent.transform);
                gradeUpFinishDate = TownMainData.GetInteriorGradeUpFinishDate(gameObject.transform.parent.transform);

                // 現在時刻がグレードアップ時間中だったらグレードアップ
                if (gradeUpStartDate <= DateTime.Now && DateTime.Now < gradeUpFinishDate)
                {
                    // In this branch cleanFlg stays false, so no clean or grade-up polling runs
                    // while the curtain is shown.
                    MakeCurtain();
                    MakeProgresBar();
                }
                else
                {
                    // Outside the grade-up window, the stored flag chooses which icon to rebuild
                    // before polling starts.
                    gradeUpFlg = TownMainData.GetInteriorGradeUpFlg(gameObject.transform.parent.transform);

                    // gradeUpFlgが1だったらグレードアップ中、2だったらグレードアップ中にならずに時間が経った
                    if (gradeUpFlg == 1)
                    {
                        MakeUpGreadUpIcon();
                    }
                    else if (gradeUpFlg == 2)
                    {
                        MakeUpGreadUpGrayIcon();
                    }

                    // Polling is enabled whether or not an icon was made, so a later flag change
                    // can still show one.
                    cleanFlg = true;
                }
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // Town
            if (Application.loadedLevel == (int)GlobalDefine.LoadLevel.Town)
            {
                if (cleanFlg)
                {
                    // Trial and Stock modes suspend both checks without clearing cleanFlg, so they
                    // resume when the mode returns.
                    if (TownMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Normal || 
                    TownMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Wall)
                    
                    {
                        // CleanTimeChecker can clear cleanFlg, but GradeUpConditionChecker still
                        // runs in this frame because the flag was read above.
                        CleanTimeChecker();
                        GradeUpConditionChecker();
                    }
                }

                if (moveFlg)
                {
                    if (handler.IsDone())
                    {
                    }
                }
            }
        }


        /// <summary>
        /// OnOkGradeUp calls this with false to stop the per-frame checks while the grade-up
        /// request is sent.
        /// </summary>
        public void SetCleanFlag(bool flag)
        {
            cleanFlg = flag;
        }

        public bool GetCleanFlag()
        {
            return cleanFlg;
        }

        private void CleanTimeChecker()
        {
            // Now is taken fresh each call and compared by ticks with the stored next tap date.
            dtToday = DateTime.Now;
            dtNext = TownMainData.GetInteriorNextTapDate(transform.parent.transform);

            // 次のタップ可能時間を過ぎていたら綺麗なマークを表示して、綺麗なマークからタップ可能になる
            if (dtNext.Ticks != 0 && dtNext.Ticks <= dtToday.Ticks)
            {
                // Both grade-up icons are removed so the clean icon takes their place at the same
                // local position. For example, a next tap date of 09:00 checked at 09:05 passes,
                // while 0 ticks never does.
                if (GreadUpIcon != null) { Destroy(GreadUpIcon); }
                if (GreadUpGrayIcon != null) { Destroy(GreadUpGrayIcon); }

                // Clearing cleanFlg right after stops this branch from creating another clean icon
                // on the next frame.
                MakeCleanIcon();
                cleanFlg = false;
            }
        }

        /**
         * グレードアップ条件チェック
         *
         * グレードアップ可能かどうかアイコンの状態が変わったとき表示を切り替える
         * アイコンが灰色になる条件は、家を上げることだけ
         * アイコンがオレンジになる条件は上記+お金が足りるとき
         */
        private void GradeUpConditionChecker()
        {
            // Flag, points and cost are reread every frame, so outside changes to PlayerPrefs or
            // TownMainData show up without a reload.
            gradeUpFlg = TownMainData.GetInteriorGradeUpFlg(gameObject.transform.parent.transform);
            appliPoint = PlayerPrefs.GetInt("appli_point");
            nextLevelAppliPoint = TownMainData.GetInteriorLevelupPointCondition(transform.parent.transform);

            if (gradeUpFlg == 1)
            {
                // Trace: flag 1, the finish date has passed, points 30 and cost 50 give 30 < 50,
                // so the orange icon becomes gray and the flag is stored as 2.
                gradeUpStartDate = TownMainData.GetInteriorGradeUpStartDate(gameObject.transform.parent.transform);
                gradeUpFinishDate = TownMainData.GetInteriorGradeUpFinishDate(gameObject.transform.parent.transform);

                // 次ポイントを待っている時間に変わっていたら表示を切り替える
                if (gradeUpStartDate < DateTime.Now && 
                    DateTime.Now > gradeUpFinishDate && 
                    appliPoint < nextLevelAppliPoint)
                {
                    Destroy(GreadUpIcon);
                    GreadUpIcon = null;

                    MakeUpGreadUpGrayIcon();
                    // gradeUpFlgを、次のポイントを待っているときの2にする
                    TownMainData.SetInteriorGradeUpFlg(transform.parent.transform, 2);
                }
            }
            else if (gradeUpFlg == 2)
            {
                // Trace: flag 2, points 50 and cost 50 give 50 >= 50, so the gray icon becomes
                // orange and the flag is stored as 1.
                if (appliPoint >= nextLevelAppliPoint)
                {
                    Destroy(GreadUpGrayIcon);
                    GreadUpGrayIcon = null;

                    MakeUpGreadUpIcon();
                    // gradeUpFlgを、グレードアップが可能になったときの1にする
                    TownMainData.SetInteriorGradeUpFlg(transform.parent.transform, 1);
                }
            }
        }

        private void MakeCleanIcon()
        {
            GameObject CleanIcon;
            // The icon is loaded from Resources, named so that FindChild("CleanIcon") in this
            // class can find it, and placed 90 units above this object.
            CleanIcon = (GameObject)Instantiate(Resources.Load("TownMain/CleanIcon"), Vector3.zero, Quaternion.identity);
            CleanIcon.name = "CleanIcon";
            CleanIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
            CleanIcon.transform.parent = transform;
            CleanIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            CleanIcon.transform.localPosition = new Vector3(0, 90, 0);
            
            // A finger is added only during the title tutorial mission, for a Clean request at
            // step Common1, and only if none exists yet.
            if (FingerIcon == null &&
                PlayerPrefs.GetInt("is_tutorial_mission") == (int)GlobalDefine.IsTutorialMission.Title &&
                PlayerPrefs.GetInt("reqeust_mission_type") == (int)TownTutorial.RequestMissionType.Clean &&
                PlayerPrefs.GetInt("tutorial_request_mission_step") == (int)TownTutorial.TutorialRequestMissionStep.Common1)
            {
                FingerIcon = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
                FingerIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
                FingerIcon.transform.parent = CleanIcon.transform;
                FingerIcon.transform.localPosition = new Vector3(30, -30, -50);
                FingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            
        }

        /// <summary>
        /// The orange icon is named "LivingUpIcon" and uses the same parent and offset as the clean
        /// icon.
        /// </summary>
        public void MakeUpGreadUpIcon()
        {
            GreadUpIcon = (GameObject)Instantiate(Resources.Load("TownMain/GradeUpIcon"), Vector3.zero, Quaternion.identity);
            GreadUpIcon.name = "LivingUpIcon";
            GreadUpIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
            GreadUpIcon.transform.parent = transform;
            GreadUpIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            GreadUpIcon.transform.localPosition = new Vector3(0, 90, 0);
            
            // Same finger rule as the clean icon, but tied to the Move request type.
            if (FingerIcon == null &&
                PlayerPrefs.GetInt("is_tutorial_mission") == (int)GlobalDefine.IsTutorialMission.Title &&
                PlayerPrefs.GetInt("reqeust_mission_type") == (int)TownTutorial.RequestMissionType.Move &&
                PlayerPrefs.GetInt("tutorial_request_mission_step") == (int)TownTutorial.TutorialRequestMissionStep.Common1)
            {
                FingerIcon = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
                FingerIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
                FingerIcon.transform.parent = GreadUpIcon.transform;
                FingerIcon.transform.localPosition = new Vector3(30, -30, -50);
                FingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Picks the icon to point at for the current request mission: the CleanIcon child for
        /// Clean, or the orange icon for Move when missionHouseId matches this part's house item
        /// id. It returns early outside the tutorial, when a finger already exists, or when no
        /// target icon is found.
        /// </summary>
        public void MakeUpRequestMissionFingerIcon(int missionHouseId)
        {
            if(PlayerPrefs.GetInt("is_tutorial_mission") != (int)GlobalDefine.IsTutorialMission.Title) { return; }

            if(FingerIcon != null){ return; }

            GameObject icon = null;

            // リクエストミッション掃除またはリクエストミッションお引越し
            if(PlayerPrefs.GetInt("reqeust_mission_type") == (int)TownTutorial.RequestMissionType.Clean)
            {
                if(gameObject.transform.FindChild("CleanIcon") != null)
                {
                    icon = gameObject.transform.FindChild("CleanIcon").gameObject;
                }
            }
            else if(PlayerPrefs.GetInt("reqeust_mission_type") == (int)TownTutorial.RequestMissionType.Move && missionHouseId == TownMainData.GetInteriorMHouseItemId(transform.parent.transform))
            {
                icon = GreadUpIcon;
            }

            if(icon == null){ return; }

            // 共通Step1の場合
            if(PlayerPrefs.GetInt("tutorial_request_mission_step") == (int)TownTutorial.TutorialRequestMissionStep.Common1)
            {
                // The finger is parented to the chosen icon, so it moves with that icon and is
                // destroyed along with it.
                FingerIcon = (GameObject)Instantiate(Resources.Load("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
                FingerIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
                FingerIcon.transform.parent = icon.transform;
                FingerIcon.transform.localPosition = new Vector3(30, -30, -50);
                FingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// Clears the field as well, so the creators' null checks allow a new finger later.
        /// </summary>
        public void DeleteFingerIcon()
        {
            if(FingerIcon != null)
            {
                Destroy(FingerIcon);
                FingerIcon = null;
            }
        }

        /// <summary>
        /// Gray icon, named "LivingUpGrayIcon", placed at the same offset as the other icons.
        /// </summary>
        public void MakeUpGreadUpGrayIcon()
        {
            GreadUpGrayIcon = (GameObject)Instantiate(Resources.Load("TownMain/GradeUpGrayIcon"), Vector3.zero, Quaternion.identity);
            GreadUpGrayIcon.name = "LivingUpGrayIcon";
            GreadUpGrayIcon.layer = (int)GlobalDefine.TownLayer.TownObject;
            GreadUpGrayIcon.transform.parent = transform;
            GreadUpGrayIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            GreadUpGrayIcon.transform.localPosition = new Vector3(0, 90, 0);
        }

        /// <summary>
        /// Replaces the sprite on the "Img" child according to the part's area id 1 to 4, passing
        /// that area's string id to AvatarUtility. With texture grouping on, the overload that also
        /// takes the matching E_TYPE is used. Any other area id leaves the image unchanged.
        /// </summary>
        private void MakeCurtain()
        {
            GameObject toroPlane = null;
            GameObject img = null;
            
            toroPlane = transform.gameObject;
            img = toroPlane.transform.FindChild("Img").gameObject;
            E_TYPE type = E_TYPE.Front1;

            // グレードアップ画像
            switch (TownMainData.GetPartAreaId(transform.parent))
            {
                // 裏側Aエリア
                case 1:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Back1;
                        AvatarUtility.GetHouseNormalUISprite(type, img, "108", 1);
					}
					else
					{
	                    AvatarUtility.GetHouseNormalUISprite(img, "108", 1);
					}
                    break;
                // 裏側Bエリア
                case 2:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Back2;
                        AvatarUtility.GetHouseNormalUISprite(type, img, "109", 1);
					}
					else
					{
	                    AvatarUtility.GetHouseNormalUISprite(img, "109", 1);
					}
                    break;
                // 表側Aエリア
                case 3:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Front1;
                        AvatarUtility.GetHouseNormalUISprite(type, img, "106", 1);
					}
					else
					{
	                    AvatarUtility.GetHouseNormalUISprite(img, "106", 1);
					}
                    break;
                // 表側Bエリア
                case 4:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Front2;
                        AvatarUtility.GetHouseNormalUISprite(type, img, "107", 1);
					}
					else
					{
	                    AvatarUtility.GetHouseNormalUISprite(img, "107", 1);
					}
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The bar sits 50 units up, below the 90-unit icon slot, so both can be shown at once.
        /// </summary>
        private void MakeProgresBar()
        {
            GameObject progressBar;
            progressBar = (GameObject)Instantiate(Resources.Load("TownMain/ProgressBarIcon"), Vector3.zero, Quaternion.identity);
            progressBar.name = "ProgressBarIcon";
            progressBar.layer = (int)GlobalDefine.TownLayer.TownObject;
            progressBar.transform.parent = transform;
            progressBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            progressBar.transform.localPosition = new Vector3(0, 50, 0);
        }

        /// <summary>
        /// Casts a ray 1 unit along +z from this object and re-parents it to the first collider
        /// hit. Nothing changes if the ray hits nothing.
        /// </summary>
        public void ChageParentRay()
        {
            RaycastHit hit;
            hit = new RaycastHit();

            if (Physics.Raycast(transform.position, new Vector3(0, 0, 1), out hit, 1.0f))
            {
                GameObject hitObject = hit.collider.gameObject;
                gameObject.transform.parent = hitObject.transform;
            }
        }

        /// <summary>
        /// The popup is created only when none exists. It is placed under the scene object named
        /// "Anchor" at z -90, on layer 0.
        /// </summary>
        public void instantiateGradeUpPopUpWindow()
        {
            if(!GradeUpPopUpWindowClone)
            {
                
                GradeUpPopUpWindowClone = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity); 
                GradeUpPopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
                GradeUpPopUpWindowClone.transform.localPosition = new Vector3(0,0,-90);
                GradeUpPopUpWindowClone.transform.localScale = new Vector3(1,1,1);
                GradeUpPopUpWindowClone.layer = 0;
            }
        }

        /// <summary>
        /// Yes on the gray popup closes it and fades into the Farm scene.
        /// </summary>
        public void OnClickGradeUpGrayBtnYes()
        {
            GradeUpPopUpWindowClone.SendMessage("Active", false);
            Destroy(GradeUpPopUpWindowClone);
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.Farm);
        }

        /// <summary>
        /// No, and the OK handler below, only close and destroy the popup, so a later popup needs a
        /// new instantiateGradeUpPopUpWindow call.
        /// </summary>
        public void OnClickGradeUpGrayBtnNo()
        {
            GradeUpPopUpWindowClone.SendMessage("Active", false);
            Destroy(GradeUpPopUpWindowClone);
        }

        /// <summary>
        /// Shows or hides the existing popup without destroying it.
        /// </summary>
        public void GradeUpPopActive()
        {
            GradeUpPopUpWindowClone.SendMessage("Active", true);
        }

        public void GradeUpPopNonActive()
        {
            GradeUpPopUpWindowClone.SendMessage("Active", false);
        }

        public void OnOkButtonGrayGradeUp()
        {
            GradeUpPopUpWindowClone.SendMessage("Active", false);
            Destroy(GradeUpPopUpWindowClone);
        }

        /// <summary>
        /// When the farm button is enabled, Yes and No are routed by method name to this object's
        /// handlers. Otherwise OK calls "Close" on the popup itself. Either way, the
        /// TownMain/PopupGradeUpGray content is loaded.
        /// </summary>
        public void SetSizeGradeUpGrayPopUpWindow()
        {
            GradeUpPopUpWindowClone.SendMessage("SetSize", "Medium");

            if(UserData.IsBtnFarmEnable)
            {
                GradeUpPopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "OnClickGradeUpGrayBtnYes");
                GradeUpPopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "OnClickGradeUpGrayBtnNo");
                GradeUpPopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
            }
            else
            {
                GradeUpPopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "Close");
                GradeUpPopUpWindowClone.SendMessage("PUOkButton", GradeUpPopUpWindowClone);
            }
            GradeUpPopUpWindowClone.SendMessage ("PUGameObject", "TownMain/PopupGradeUpGray");
        }

        /// <summary>
        /// Nothing is done unless "result" converts to true. Dates, times and points are read with
        /// Convert from the reply dictionary.
        /// </summary>
        protected override void ApiFinish(IDictionary receiveData)
        {
            if (Convert.ToBoolean(receiveData["result"]))
            {
                if (gameObject.transform.FindChild("CleanIcon") != null)
                {
                    // An existing clean icon is sent "GradeUpBackGround" before the curtain is
                    // drawn.
                    gameObject.transform.FindChild("CleanIcon").SendMessage("GradeUpBackGround");
                }

                DateTime dateStartDate = Convert.ToDateTime(receiveData["grade_up_start_date"]);
                DateTime dateFinnishDate = Convert.ToDateTime(receiveData["grade_up_finish_date"]);
                DateTime dateNext = Convert.ToDateTime(receiveData["next_tap_date"]);
                double requereTime = Convert.ToDouble(receiveData["grade_up_require_time"]);

                // The dates are stored before MakeCurtainIcon and MakeProgresBar run, so later
                // Start or check calls see the running grade-up.
                TownMainData.SetInteriorGradeUpStartDate(transform.parent, dateStartDate);
                TownMainData.SetInteriorGradeUpFinishDate(transform.parent, dateFinnishDate);
                TownMainData.SetInteriorGradeUpRequireTime(transform.parent, requereTime);
                MakeCurtainIcon();
                MakeProgresBar();

                // Points are converted through double before the int cast. For example, 120.0 is
                // stored as 120.
                PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));

                // FindObjectOfType needs a StatusBarAndMenuBarController in the scene, or the
                // gameObject access fails.
                GameObject statusBar = FindObjectOfType<StatusBarAndMenuBarController>().gameObject;
                statusBar.SendMessage("StatusUpdate");

                // Schedules the grade-up notice for the finish date and resets the cleaning notice
                // to the returned next tap date.
                LocalNotificationUtility.UpdateLocalNotificationGradeUp(TownMainData.GetInteriorUTownPartsId(transform.parent), dateFinnishDate, TownMainData.GetInteriorName(transform.parent));
                LocalNotificationUtility.UpdateLocalNotificationCleaning(dateNext, false);

                // The orange icon is removed because the grade-up is now running.
                if(GreadUpIcon!= null)
                {
                    Destroy(GreadUpIcon);
                }
            }
        }

        /// <summary>
        /// Same area-to-sprite choice as MakeCurtain, used after a grade-up starts from the API
        /// reply.
        /// </summary>
        private void MakeCurtainIcon()
        {
            GameObject img = null;

            img = gameObject.transform.FindChild("Img").gameObject;
            E_TYPE type = E_TYPE.Front1;

            // グレードアップ画像
            switch (TownMainData.GetPartAreaId(transform.parent))
            {
                // 裏側Aエリア
                case 1:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Back1;
	                    AvatarUtility.GetHouseNormalUISprite(type, img, "108", 1);
					}
					else
					{
                        AvatarUtility.GetHouseNormalUISprite(img, "108", 1);
					}
                    break;
                // 裏側Bエリア
                case 2:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Back2;
						AvatarUtility.GetHouseNormalUISprite(type, img, "109", 1);
					}
					else
					{
						AvatarUtility.GetHouseNormalUISprite(img, "109", 1);
					}
                    break;
                // 表側Aエリア
                case 3:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Front1;
						AvatarUtility.GetHouseNormalUISprite(type, img, "106", 1);
					}
                    else
					{
						AvatarUtility.GetHouseNormalUISprite(img, "106", 1);
					}
                    break;
                // 表側Bエリア
                case 4:
					if (PlayerPrefs.GetInt("is_texture_grouping") == (int)TownGrouping.RenderGroupingFlag.ON)
					{
						type = E_TYPE.Front2;
						AvatarUtility.GetHouseNormalUISprite(type, img, "107", 1);
					}
					else
					{
						AvatarUtility.GetHouseNormalUISprite(img, "107", 1);
					}
                    break;
                default:
                    break;
            }
        }

        // TownPartsGradeUpStart通信
        private void RequestTownPartsGradeUpApi(int u_town_parts_id)
        {
            // These base-class fields are set before ApiBegin, so the request carries this API
            // name and the single u_town_parts_id field.
            CallbackFunction = null;
            CallApi = CallApiTownPartsGradeUpStart;
            IDictionary sendData = new Dictionary<string, object>();
            sendData["u_town_parts_id"] = u_town_parts_id;
            SendData = sendData;
            ApiBegin(false);
        }

        /// <summary>
        /// Needs GradeUpPopUpWindowClone to exist already. The labels and button are found by name
        /// across the whole scene, and the popup's GradeUpButton is pointed at this object.
        /// </summary>
        public void SetGradeUpPopUpWindow()
        {
            GradeUpPopUpWindowClone.SendMessage("SetSize", "Medium");
            GradeUpPopUpWindowClone.SendMessage("PUGameObject", "TownMain/PopUpGradeUp");
            GameObject titleBar = GameObject.Find("TitleLable");
            GameObject cointInfo = GameObject.Find("CoinInfo");
            titleBar.GetComponent<UILabel>().text = string.Format("[5c4a54]" + TownMainData.GetInteriorName(gameObject.transform.parent) + "のグレードアップ[5c4a54]");
            // The cost shown is the same level-up point condition that GradeUpConditionChecker
            // compares with appli_point.
            cointInfo.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}でグレードアップできます[5c4a54]", TownMainData.GetInteriorLevelupPointCondition(gameObject.transform.parent));
            GameObject.Find("GradeUpButton").GetComponent<UIButtonMessage>().target = gameObject;
            GradeUpPopUpWindowClone.SendMessage("Active", true);
        }


        /// <summary>
        /// Hides the popup, stops polling with SetCleanFlag(false), reads this part's id and sends
        /// the start request, then destroys the popup. ApiFinish later draws the curtain and
        /// progress bar.
        /// </summary>
        private void OnOkGradeUp()
        {
            SoundPlayer.GetInstance().Play("se.u08.mp3", SoundPlayer.UseType.ExclusiveSE);
            int u_town_parts_id = 0;
            GradeUpPopUpWindowClone.SendMessage("Active", false);
            SetCleanFlag(false);
            u_town_parts_id = TownMainData.GetInteriorUTownPartsId(transform.parent);

            RequestTownPartsGradeUpApi(u_town_parts_id);

            // 切り替え処理
            Destroy(GradeUpPopUpWindowClone);
        }
    }
}
