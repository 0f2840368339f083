/*
 * Loads and holds everything the town main screen needs while visiting a mate's town, then answers
 * per-part queries from other scripts. Awake sets up empty tables, finds the labels and the
 * TownMainMateController, reads the mate id from PlayerPrefs and sends two requests: the top
 * request fills stData with town, garden, room and wall parts, and the avatar request fills
 * character, pet and mate avatars. Each response handler ends by sending a message to a scene
 * controller, "makeTownMain" or "finishTownAvatarDataInit", so those controllers can build from
 * the finished tables. Other scripts then read or change one part's values by passing the part's
 * Transform, whose grandparent name picks the town, garden or room table. ChangeCleanCount records
 * each assist into a TownMainMateManager object and lowers the remaining count shown on screen.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Town.MateMain
{
    public class TownMainData : BaseDataAccess
    {
        // 仲間お手伝い画面に画面遷移する際のパスを指定
        private const string PATH_ASSIST = "TownMainMate/TownMainMateManager_Remain";

        // 女の子の部屋に遷移するアイコンのパス
        private const string PathToHisRoomSoichi = "ToHisRoomSoichi";
        private const string PathToHisRoomBunta = "ToHisRoomBunta";
        private const string PathToHisRoomYusuke = "ToHisRoomYusuke";
        private const string PathToHisRoomChihiro = "ToHisRoomChihiro";
        private const string PathToHisRoomDaisuke = "ToHisRoomDaisuke";
        private const string PathToHisRoomKazuto = "ToHisRoomKazuto";

        /// <summary>
        /// These API names are public fields, so a value set on the component in the Unity
        /// inspector replaces the default string given here.
        /// </summary>
        public string CallApiMateTownMainTop = "mate_town_main_top_api";
        public string CallApiTownPartsDetail = "town_parts_detail_api";
        public string CallApiTownMainExpansion = "town_main_expansion_api";
        public string CallApiTownMainTouchDust = "town_main_touch_dust_api";
        public string CallApiMateTownMainAvatar = "mate_town_main_avatar_api";

        /// <summary>
        /// Read from PlayerPrefs in Awake before either request is sent. Both requests post it,
        /// ChangeCleanCount copies it into the assist data, and CnvReciveData compares it with
        /// "npc001" to decide on the room icons.
        /// </summary>
        private string MateSnsId = string.Empty;
        /// <summary>
        /// Number of assists still allowed on this visit. It starts at 3 and ChangeCleanCount
        /// lowers it by one per call. CnvReciveData shows it on the label only when clean_flag is
        /// nonzero.
        /// </summary>
        private int cleanCount = 3;

        // 町メイン画面の画面情報を受け渡しするデータ
        private stTownMainTopApi stData = new stTownMainTopApi();

        /// <summary>
        /// Found by name in Awake. CnvReciveData gives it the user's sns_id and may start its
        /// tutorial comment, and ChangeCleanCount may call its finger icon display.
        /// </summary>
        private TownMainMateController TownMainMateController;
        /// <summary>
        /// These three public fields are overwritten in Awake by scene lookups, so any reference
        /// assigned in the inspector is replaced.
        /// </summary>
        public GameObject MateMainLabelObj;             /// 「アユムの体力」などが表示されているラベル
        public UILabel cleanCountLabel;                 /// 「あと2回お手伝い出来るよ。」と書かれているラベルのUILabelコンポーネント
        public UILabel MateFirstNameLabel;              /// 「おじいちゃん」などの名前が書かれているラベルのUILabelコンポーネント
        /// <summary>
        /// Numbers each assist sent through ChangeCleanCount. It starts at 0 and is raised before
        /// use, so the first assist is stored under index 1.
        /// </summary>
        private int AssistCnt;                         //////////お手伝い用カウント
        /// <summary>
        /// Created on the first ChangeCleanCount call from the PATH_ASSIST resource and reused on
        /// every later call, so all assists of the visit build up in one TownMainMateManager.
        /// </summary>
        private GameObject assistGameobject;           ///お手伝い図鑑パス

        // 女の子の部屋に遷移するアイコンを格納するリスト
        private List<GameObject> hisRoomList = new List<GameObject>();

        /// <summary>
        /// Order matters here. InitialData must run before any response can arrive, because the
        /// handlers write into the stData tables. The labels and controller are looked up before
        /// the requests are sent, because CnvReciveData writes to them. MateSnsId is read before
        /// the requests because both post it.
        /// </summary>
        private void Awake()
        {
            InitialData();

            /// ゲームオブジェクトの取得
            this.MateMainLabelObj = GameObject.Find("Anchor/MateMainLabel");                                           /// 「〇〇の体力」と書かれているラベルゲームオブジェクトを取得
            this.cleanCountLabel = this.MateMainLabelObj.transform.FindChild("MateMainLabelCount").GetComponent<UILabel>();     /// 「あと2回お手伝い出来るよ。」と表示されているラベルのUILabelを取得
            this.MateFirstNameLabel = this.MateMainLabelObj.transform.FindChild("MateMainLabelName").GetComponent<UILabel>();    /// 「おじいちゃんげんき」などの名前が書かれているラベルのUILabelを取得
            this.TownMainMateController = GameObject.Find("TownMainController").GetComponent<TownMainMateController>();

            //TrialVisitDataが存在している場合は、OfficialMainViewControllerの処理ではなくTrialMainViewControllerの処理になるので「○回お手伝いできるよ」は取得できない。そのため、表示しないようにする。
            if (GameObject.Find("TrialVisitData") != null)
            {
                // The count label is hidden when a TrialVisitData object exists in the scene.
                // CnvReciveData still writes its text, but the label stays inactive.
                cleanCountLabel.gameObject.SetActive(false);
            }
            else
            {
                cleanCountLabel.gameObject.SetActive(true);
            }
            this.MateSnsId = PlayerPrefs.GetString("town_mate_sns_id");
            // Both requests are sent back to back. The avatar request goes through its own
            // transceiver instead of the base class fields, so it leaves the callback, API name
            // and post data set up for the top request as they are.
            RequestTownMainTopApi();
            RequestTownMainAvatarApi();
        }

        /// <summary>
        /// Runs after Awake. It fills hisRoomList with the six room icons found under
        /// MateMainLabelObj. Each child must exist, since .gameObject is read directly from each
        /// lookup result.
        /// </summary>
        private void Start()
        {
            // 女の子の部屋に遷移するアイコンをリストに格納する
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomSoichi).gameObject);
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomBunta).gameObject);
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomYusuke).gameObject);
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomChihiro).gameObject);
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomDaisuke).gameObject);
            this.hisRoomList.Add(this.MateMainLabelObj.transform.FindChild(PathToHisRoomKazuto).gameObject);

            // 女の子の部屋に遷移するアイコンの表示を制御する
            this.SetDisplayHisRoomIcon(false);
        }

        /// データの初期化
        private void InitialData()
        {
            // Every room array gets four slots. CnvReciveData later replaces town_room_status with
            // an array of extended_num entries, and CnvTownWall does the same for town_room_wall
            // when extended_num is above zero. room_parts_list keeps these four slots, and
            // CnvTownRoom fills them one by one.
            this.stData.town_room_status = new IDictionary[4];
            this.stData.town_parts_list = new Dictionary<int, stTownPartsList>();
            this.stData.garden_parts_list = new Dictionary<int, stTownPartsList>();
            this.stData.room_parts_list = new Dictionary<int, stTownPartsList>[4];
            this.stData.town_parts_wall = new stTownWallList();
            this.stData.town_garden_wall = new stTownWallList();
            this.stData.town_room_wall = new stTownWallList[4];
        }

        /// <summary>
        /// 継承が切れていないのでオーバーライドしています。
        /// </summary>
        /// <param name="receiveData"></param>
        protected override void ApiFinish(IDictionary receiveData)
        {
        }

        /// <summary>
        /// Uses the base class's single request path. The callback, API name and post data are all
        /// assigned before ApiBegin, so the response is routed to CnvReciveData.
        /// </summary>
        public void RequestTownMainTopApi()
        {
            this.CallbackFunction = this.CnvReciveData;
            this.CallApi = this.CallApiMateTownMainTop;

            IDictionary postData = new Dictionary<string, object>();
            postData["mate_sns_id"] = this.MateSnsId;

            this.SendData = postData;

            this.ApiBegin();
        }

        /**
         * ゴミ取りタップしてからゴミが発生するまでのAPIコール
         * @param int m_town_parts_id
         */
        public void RequestTownMainTouchDustApi(int m_town_parts_id)
        {
            // Uses the same base class fields as RequestTownMainTopApi, so calling it replaces the
            // callback and API name stored by that request. The response is handed to
            // CnvTownExpansionInfo.
            this.CallbackFunction = this.CnvTownExpansionInfo;
            this.CallApi = this.CallApiTownMainTouchDust;

            IDictionary postData = new Dictionary<string, object>();
            postData["m_town_parts_id"] = m_town_parts_id;

            SendData = postData;

            ApiBegin();
        }

        public void RequestTownMainAvatarApi()
        {
            IDictionary mainAvatarParam = new Dictionary<string, object>();
            // PlayerPrefs.GetInt returns 0 when the "m_route_id" key has never been stored, so the
            // request then carries a route id of 0.
            mainAvatarParam["m_route_id"] = PlayerPrefs.GetInt("m_route_id");
            mainAvatarParam["mate_sns_id"] = this.MateSnsId;

            // A fresh transceiver object is made from dataTranceiverPref for each call. Success
            // goes to CnvTownAvatarReciveData and failure goes to the base class's
            // ApiAsyncCallBackFuncError.
            var instance = Instantiate(this.dataTranceiverPref) as GameObject;
            instance.GetComponent<DataTranceiver>().TranceiverApiAsync(this.CallApiMateTownMainAvatar, mainAvatarParam, this.CnvTownAvatarReciveData, this.ApiAsyncCallBackFuncError);
        }

        /*=======================開始系API==============================*/
        /// <summary>
        /// APIコール先で呼び出すメソッド
        /// </summary>
        /// <param name="receiveData"></param>
        private void CnvReciveData(IDictionary receiveData)
        {
            // A missing or null mate_flag counts as false. The flag controls three things below:
            // whether clean_flag is read, which count text is shown, and whether the room icons
            // may appear.
            bool bMate = receiveData.Contains("mate_flag") && receiveData["mate_flag"] != null ? Convert.ToBoolean(receiveData["mate_flag"]) : false;
            this.stData.town_parts_status = (IDictionary)receiveData["town_parts_status"];
            this.stData.town_garden_status = (IDictionary)receiveData["town_garden_status"];
            this.stData.town_wall_status = (IDictionary)receiveData["town_wall_status"];
            // town_open_count becomes extended_num, the number of opened rooms. Every room loop
            // and room getter below uses this value as its bound or guard.
            this.stData.extended_num = Convert.ToInt32(receiveData["town_open_count"]);
            this.stData.town_parts_sky_id = Convert.ToInt32(receiveData["town_parts_sky_id"]);
            this.stData.mate_first_name = Convert.ToString(receiveData["mate_first_name"]);

            // clean_flag is read from the response only for a mate. For anyone else it is forced
            // to 0, which is also what SetCleanFlag later reports.
            if (bMate)
            {
                this.stData.clean_flag = Convert.ToInt32(receiveData["clean_flag"]);
            }
            else
            {
                this.stData.clean_flag = 0;
            }

            // Room data comes in numbered keys that start at 1, while the array starts at 0. For
            // example, town_open_count 2 reads "town_room_status_1" into index 0 and
            // "town_room_status_2" into index 1.
            if (this.stData.extended_num > 0)
            {
                this.stData.town_room_status = new IDictionary[this.stData.extended_num];

                for (int i = 0; i < this.stData.extended_num; i++)
                {
                    this.stData.town_room_status[i] = (IDictionary)receiveData["town_room_status_" + (i + 1)];
                }
            }

            // Each table is converted only when its status block is present. A null block leaves
            // the matching list from InitialData empty, and the getters below then return null for
            // that area.
            if (this.stData.town_parts_status != null)
            {
                this.CnvTownParts();
            }

            if (this.stData.town_garden_status != null)
            {
                this.CnvTownGarden();
            }

            if (this.stData.extended_num > 0)
            {
                for (int i = 0; i < this.stData.extended_num; i++)
                {
                    // A room whose status entry is null is skipped, so its room_parts_list slot is
                    // not rebuilt by this response.
                    if (this.stData.town_room_status[i] != null)
                    {
                        this.CnvTownRoom(i);
                    }
                }
            }

            if (bMate)
            {
                // With clean_flag set, the label shows the current cleanCount (3 on a fresh
                // component). With it cleared, the label shows zero remaining. A non-mate gets a
                // message instead of a number.
                if (this.stData.clean_flag != 0)
                {
                    this.cleanCountLabel.text = "あと" + this.cleanCount + "回お手伝い出来るよ。";
                }
                else
                {
                    this.cleanCountLabel.text = "あと0回お手伝い出来るよ。";
                }
            }
            else
            {
                this.cleanCountLabel.text = "仲間になるとお手伝いができるよ。";
            }

            if (this.stData.town_wall_status != null)
            {
                this.CnvTownWall();
            }

            // TownMainMateControllerに値を渡す
            this.TownMainMateController.SelfUserId = (string)receiveData["sns_id"];

            // 初めてのお手伝いの場合、説明を表示する
            if (UserData.IsFirstMateAssist)
            {
                this.TownMainMateController.DisplayTutorialTownMainMateComment();
            }

            // 女の子の部屋に遷移するアイコンの表示を制御する
            if (!UserData.IsBtnCharaRoomEnable || this.MateSnsId == "npc001" || !bMate)
            {
                // The room icons are shown only when all three conditions pass: the character room
                // button is enabled, the mate id is not "npc001", and the visitor is a mate. If
                // any check fails, they stay hidden.
                this.SetDisplayHisRoomIcon(false);
            }
            else
            {
                this.SetDisplayHisRoomIcon(true);
            }

            this.MateFirstNameLabel.text = this.stData.mate_first_name;

            // This message is sent last, after every parts, wall and label update above, so
            // TownMainController builds the town from completed tables.
            GameObject townMainController = GameObject.Find("TownMainController");
            townMainController.SendMessage("makeTownMain");
        }

        // APIの町パーツ情報を取得
        private void CnvTownParts()
        {
            // Each key of town_parts_status is an area name and must match a member of
            // TownMainConfig.TownArea. Enum.Parse throws for any other name, and the parsed value
            // becomes the dictionary key. For example, a key naming a member with value 2 is
            // stored under 2.
            stTownPartsList stPartsData = new stTownPartsList();
            IDictionary townPartsInfo = null;
            string areaName = string.Empty;
            AotSafe.ForEach<string>(this.stData.town_parts_status.Keys, Key =>
            {
                areaName = Key;
                townPartsInfo = (IDictionary)this.stData.town_parts_status[Key];
                stPartsData.u_town_parts_id = Convert.ToInt32(townPartsInfo["u_town_parts_id"]);
                stPartsData.m_house_item_id = Convert.ToInt32(townPartsInfo["m_house_item_id"]);
                stPartsData.category_id = Convert.ToInt32(townPartsInfo["category_id"]);
                stPartsData.area_id = Convert.ToInt32(townPartsInfo["area_id"]);
                stPartsData.level = Convert.ToInt32(townPartsInfo["level"]);
                // A null date is stored as new DateTime(0L), which equals DateTime.MinValue. Later
                // comparisons with DateTime.Now, as in the grade-up flag methods, treat that value
                // as already in the past.
                if ((townPartsInfo["grade_up_start_date"] != null))
                {
                    stPartsData.grade_up_start_date = Convert.ToDateTime(townPartsInfo["grade_up_start_date"]);
                }
                else
                {
                    stPartsData.grade_up_start_date = new DateTime(0L);
                }
                if ((townPartsInfo["grade_up_finish_date"] != null))
                {
                    stPartsData.grade_up_finish_date = Convert.ToDateTime(townPartsInfo["grade_up_finish_date"]);
                }
                else
                {
                    stPartsData.grade_up_finish_date = new DateTime(0L);
                }
                if ((townPartsInfo["next_tap_date"] != null))
                {
                    stPartsData.next_tap_date = Convert.ToDateTime(townPartsInfo["next_tap_date"]);
                }
                else
                {
                    stPartsData.next_tap_date = new DateTime(0L);
                }
                stPartsData.clean_interval = Convert.ToDouble(townPartsInfo["clean_interval"]);
                // Convert.ToUInt32 throws an OverflowException for negative input, so both
                // level-up conditions must arrive as non-negative numbers before they are cast to
                // int.
                stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townPartsInfo["level_up_point_condition"]);
                stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townPartsInfo["level_up_tap_condition"]);
                stPartsData.grade_up_flg = Convert.ToInt32(townPartsInfo["grade_up_flg"]);
                stPartsData.name = (string)townPartsInfo["name"];
                stPartsData.combo_id = Convert.ToInt32(townPartsInfo["combo_id"]);
                // Dictionary.Add throws if the same area value is already present, so a second top
                // response on the same component would fail here unless the lists were rebuilt
                // first.
                this.stData.town_parts_list.Add((int)Enum.Parse(typeof(TownMainConfig.TownArea), areaName), stPartsData);
                // A fresh record is made after each Add, so the next area starts from default
                // field values instead of sharing the one just stored.
                stPartsData = new stTownPartsList();
            });
        }

        // APIの庭パーツ情報を取得
        private void CnvTownGarden()
        {
            // Same conversion as CnvTownParts, except that the area names are parsed with
            // TownMainConfig.GardenAndRoomArea and the results go into garden_parts_list.
            stTownPartsList stPartsData = new stTownPartsList();
            IDictionary townGardenInfo = null;
            string areaName = string.Empty;
            AotSafe.ForEach<string>(this.stData.town_garden_status.Keys, Key =>
            {
                areaName = Key;
                townGardenInfo = (IDictionary)this.stData.town_garden_status[Key];
                stPartsData.u_town_parts_id = Convert.ToInt32(townGardenInfo["u_town_parts_id"]);
                stPartsData.m_house_item_id = Convert.ToInt32(townGardenInfo["m_house_item_id"]);
                stPartsData.category_id = Convert.ToInt32(townGardenInfo["category_id"]);
                stPartsData.area_id = Convert.ToInt32(townGardenInfo["area_id"]);
                stPartsData.level = Convert.ToInt32(townGardenInfo["level"]);
                if ((townGardenInfo["grade_up_start_date"] != null))
                {
                    stPartsData.grade_up_start_date = Convert.ToDateTime(townGardenInfo["grade_up_start_date"]);
                }
                else
                {
                    stPartsData.grade_up_start_date = new DateTime(0L);
                }
                if ((townGardenInfo["grade_up_finish_date"] != null))
                {
                    stPartsData.grade_up_finish_date = Convert.ToDateTime(townGardenInfo["grade_up_finish_date"]);
                }
                else
                {
                    stPartsData.grade_up_finish_date = new DateTime(0L);
                }
                if ((townGardenInfo["next_tap_date"] != null))
                {
                    stPartsData.next_tap_date = Convert.ToDateTime(townGardenInfo["next_tap_date"]);
                }
                else
                {
                    stPartsData.next_tap_date = new DateTime(0L);
                }
                stPartsData.clean_interval = Convert.ToDouble(townGardenInfo["clean_interval"]);
                stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townGardenInfo["level_up_point_condition"]);
                stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townGardenInfo["level_up_tap_condition"]);
                stPartsData.grade_up_flg = Convert.ToInt32(townGardenInfo["grade_up_flg"]);
                stPartsData.name = (string)townGardenInfo["name"];
                stPartsData.combo_id = Convert.ToInt32(townGardenInfo["combo_id"]);
                this.stData.garden_parts_list.Add((int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), areaName), stPartsData);
                stPartsData = new stTownPartsList();
            });
        }

        // APIの部屋パーツ情報を取得
        private void CnvTownRoom(int roomNo)
        {
            // Builds one room's table from town_room_status[roomNo], where roomNo is 0-based. Area
            // names use the same GardenAndRoomArea enum as the garden, so garden and room entries
            // share their key values.
            stTownPartsList stPartsData = new stTownPartsList();
            IDictionary townRoomInfo = null;
            string areaName = string.Empty;
            // The room's dictionary is created anew on every call, so converting the same room
            // again replaces its earlier entries instead of hitting duplicate keys in Add.
            this.stData.room_parts_list[roomNo] = new Dictionary<int, stTownPartsList>();
            AotSafe.ForEach<string>(this.stData.town_room_status[roomNo].Keys, Key =>
            {
                areaName = Key;
                townRoomInfo = (IDictionary)this.stData.town_room_status[roomNo][Key];
                stPartsData.u_town_parts_id = Convert.ToInt32(townRoomInfo["u_town_parts_id"]);
                stPartsData.m_house_item_id = Convert.ToInt32(townRoomInfo["m_house_item_id"]);
                stPartsData.category_id = Convert.ToInt32(townRoomInfo["category_id"]);
                stPartsData.area_id = Convert.ToInt32(townRoomInfo["area_id"]);
                stPartsData.level = Convert.ToInt32(townRoomInfo["level"]);
                if ((townRoomInfo["grade_up_start_date"] != null))
                {
                    stPartsData.grade_up_start_date = Convert.ToDateTime(townRoomInfo["grade_up_start_date"]);
                }
                else
                {
                    stPartsData.grade_up_start_date = new DateTime(0L);
                }
                if ((townRoomInfo["grade_up_finish_date"] != null))
                {
                    stPartsData.grade_up_finish_date = Convert.ToDateTime(townRoomInfo["grade_up_finish_date"]);
                }
                else
                {
                    stPartsData.grade_up_finish_date = new DateTime(0L);
                }
                if ((townRoomInfo["next_tap_date"] != null))
                {
                    stPartsData.next_tap_date = Convert.ToDateTime(townRoomInfo["next_tap_date"]);
                }
                else
                {
                    stPartsData.next_tap_date = new DateTime(0L);
                }
                stPartsData.clean_interval = Convert.ToDouble(townRoomInfo["clean_interval"]);
                stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townRoomInfo["level_up_point_condition"]);
                stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townRoomInfo["level_up_tap_condition"]);
                stPartsData.grade_up_flg = Convert.ToInt32(townRoomInfo["grade_up_flg"]);
                stPartsData.name = (string)townRoomInfo["name"];
                stPartsData.combo_id = Convert.ToInt32(townRoomInfo["combo_id"]);
                this.stData.room_parts_list[roomNo].Add((int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), areaName), stPartsData);
                stPartsData = new stTownPartsList();
            });
        }

        // APIの壁パーツ情報データを取得
        private void CnvTownWall()
        {
            IDictionary wallInfo = null;
            string areaName = string.Empty;

            // The room wall array is resized to the number of opened rooms before the loop, so
            // room wall keys can be stored by their 0-based index.
            if (this.stData.extended_num > 0)
            {
                this.stData.town_room_wall = new stTownWallList[this.stData.extended_num];
            }

            AotSafe.ForEach<string>(this.stData.town_wall_status.Keys, Key =>
            {
                areaName = Key;
                wallInfo = (IDictionary)this.stData.town_wall_status[Key];

                // Walls arrive keyed by area. "parts" is the town wall, "garden" is the garden
                // wall, and every other key is treated as a room wall.
                if (Key == "parts")
                {
                    this.stData.town_parts_wall.u_town_parts_id = Convert.ToInt32(wallInfo["u_town_parts_id"]);
                    this.stData.town_parts_wall.m_house_item_id = Convert.ToInt32(wallInfo["m_house_item_id"]);
                }
                else if (Key == "garden")
                {
                    this.stData.town_garden_wall.u_town_parts_id = Convert.ToInt32(wallInfo["u_town_parts_id"]);
                    this.stData.town_garden_wall.m_house_item_id = Convert.ToInt32(wallInfo["m_house_item_id"]);
                }
                else
                {
                    string roomNoStr = areaName;
                    int roomNoValue = 0;

                    // The first "room".Length + 1 characters, five in total, are removed and the
                    // rest is read as a 1-based room number. For example, a key "room_2" leaves
                    // "2", which becomes index 1.
                    roomNoValue = Convert.ToInt32(roomNoStr.Remove(0, "room".Length + 1));
                    roomNoValue--;

                    this.stData.town_room_wall[roomNoValue].u_town_parts_id = Convert.ToInt32(wallInfo["u_town_parts_id"]);
                    this.stData.town_room_wall[roomNoValue].m_house_item_id = Convert.ToInt32(wallInfo["m_house_item_id"]);
                }
            });
        }

        // キャラアバター情報データを取得
        private void CnvChara()
        {
            // Fills chara_avatar with one entry per key in chara_list. The original key is kept as
            // the dictionary key, and a new record is made after each Add. m_chara_id is stored as
            // avatar_id and m_route_id as route_id.
            stCharaAvatarList stAvatarData = new stCharaAvatarList();
            IDictionary charaAvatarInfo = null;
            string charaKey = string.Empty;
            this.stData.chara_avatar = new Dictionary<string, stCharaAvatarList>();
            AotSafe.ForEach<string>(this.stData.chara_list.Keys, Key =>
            {
                charaKey = Key;
                charaAvatarInfo = (IDictionary)this.stData.chara_list[Key];
                stAvatarData.chara_avatar_id = (string)charaAvatarInfo["chara_avatar_id"];
                stAvatarData.avatar_id = Convert.ToInt32(charaAvatarInfo["m_chara_id"]);
                stAvatarData.area_category_id = Convert.ToInt32(charaAvatarInfo["area_category_id"]);
                stAvatarData.town_open_number = Convert.ToInt32(charaAvatarInfo["town_open_number"]);
                stAvatarData.story_game_score = Convert.ToInt32(charaAvatarInfo["story_game_score"]);
                stAvatarData.name = (string)charaAvatarInfo["name"];
                stAvatarData.route_id = Convert.ToInt32(charaAvatarInfo["m_route_id"]);
                this.stData.chara_avatar.Add(charaKey, stAvatarData);
                stAvatarData = new stCharaAvatarList();
            });
        }


        // ペットアバター情報データを取得
        private void CnvPet()
        {
            // The pet block holds a single pet, so its fields are copied straight into pet_avatar
            // without a loop. pet_level_id is stored as level.
            this.stData.pet_avatar.avatar_id = Convert.ToInt32(this.stData.pet_list["avatar_pet_id"]);
            this.stData.pet_avatar.pet_type = Convert.ToInt32(this.stData.pet_list["pet_type"]);
            this.stData.pet_avatar.level = Convert.ToInt32(this.stData.pet_list["pet_level_id"]);
            this.stData.pet_avatar.area_category_id = Convert.ToInt32(this.stData.pet_list["area_category_id"]);
            this.stData.pet_avatar.town_open_number = Convert.ToInt32(this.stData.pet_list["town_open_number"]);
        }

        // 仲間アバター情報データを取得
        private void CnvMate()
        {
            // Fills mate_avatar with one entry per key in mate_list. mate_sns_id is converted with
            // Convert.ToInt32, so each value must be a number or a numeric string.
            stAvatarList stAvatarData = new stAvatarList();
            IDictionary mateAvatarInfo = null;
            string mateKey = string.Empty;
            this.stData.mate_avatar = new Dictionary<string, stAvatarList>();
            AotSafe.ForEach<string>(this.stData.mate_list.Keys, Key =>
            {
                mateKey = Key;
                mateAvatarInfo = (IDictionary)this.stData.mate_list[Key];
                stAvatarData.avatar_id = Convert.ToInt32(mateAvatarInfo["mate_sns_id"]);
                stAvatarData.area_category_id = Convert.ToInt32(mateAvatarInfo["area_category_id"]);
                stAvatarData.town_open_number = Convert.ToInt32(mateAvatarInfo["town_open_number"]);
                this.stData.mate_avatar.Add(mateKey, stAvatarData);
                stAvatarData = new stAvatarList();
            });
        }


        private void CnvTownAvatarReciveData(IDictionary receiveData)
        {
            // Handles the avatar request sent by RequestTownMainAvatarApi. Each of the three lists
            // is converted only when present. The sns_id stored here is the one exposed by the
            // SnsId property.
            this.stData.sns_id = (string)receiveData["sns_id"];
            this.stData.chara_list = (IDictionary)receiveData["chara_list"];
            this.stData.pet_list = (IDictionary)receiveData["pet_list"];
            this.stData.mate_list = (IDictionary)receiveData["mate_list"];

            if (this.stData.chara_list != null)
            {
                this.CnvChara();
            }

            if (this.stData.pet_list != null)
            {
                this.CnvPet();
            }

            if (this.stData.mate_list != null)
            {
                this.CnvMate();
            }

            // Sent after all three avatar lists are converted, so the avatar controller reads
            // complete data through CharaAvatarList, MateAvatarList and the pet properties.
            GameObject TownAvatar = GameObject.Find("TownAvatarController");
            TownAvatar.SendMessage("finishTownAvatarDataInit");
        }

        private void CnvTownExpansionInfo(IDictionary receiveData)
        {
        }

        /// <summary>
        /// Returns the raw town status block from the top response, which is null before a response
        /// arrives or when the response had no such block.
        /// </summary>
        public IDictionary GetTownPartsData()
        {
            if (this.stData.town_parts_status != null)
            {
                return this.stData.town_parts_status;
            }
            else
            {
                return null;
            }
        }

        public IDictionary GetGardenPartsData()
        {
            if (this.stData.town_garden_status != null)
            {
                return this.stData.town_garden_status;
            }
            else
            {
                return null;
            }
        }

        public IDictionary GetRoomPartsData(int roomNo)
        {

            // roomNo is 0-based, matching the index used in CnvReciveData. When no rooms are
            // opened, the method returns null without touching the array.
            if (this.stData.extended_num > 0)
            {
                return this.stData.town_room_status[roomNo];
            }
            else
            {
                return null;
            }
        }

        public Dictionary<int, stTownPartsList> GetTownPartsList()
        {
            // The converted list is returned only when the raw status block existed. Otherwise
            // callers get null rather than the empty dictionary created in InitialData.
            if (this.stData.town_parts_status != null)
            {
                return this.stData.town_parts_list;
            }
            else
            {
                return null;
            }
        }

        public Dictionary<int, stTownPartsList> GetGardenPartsList()
        {
            if (this.stData.town_garden_status != null)
            {
                return this.stData.garden_parts_list;
            }
            else
            {
                return null;
            }
        }

        public Dictionary<int, stTownPartsList> GetRoomPartsList(int roomNo)
        {

            // This is guarded only by extended_num, not by whether the slot was filled, so a room
            // skipped for a null status returns whatever that room_parts_list slot holds.
            if (this.stData.extended_num > 0)
            {
                return this.stData.room_parts_list[roomNo];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// areaKey is the enum value used as the dictionary key in CnvTownParts. The Dictionary
        /// indexer throws KeyNotFoundException for an area that was not in the response.
        /// </summary>
        public int GetTownPartAreaId(int areaKey)
        {
            return this.stData.town_parts_list[areaKey].area_id;
        }

        public int GetGradenAreaId(int areaKey)
        {
            return this.stData.garden_parts_list[areaKey].area_id;
        }

        public int GetRoomAreaId(int roomNo, int areaKey)
        {
            return this.stData.room_parts_list[roomNo][areaKey].area_id;
        }

        /// <summary>
        /// The part is located through its Transform. The grandparent's name picks the table:
        /// "TownContainer" uses the town list with TownArea names, "GardenContainer" uses the
        /// garden list, and any other name is treated as a room. The Transform's own name must
        /// parse as an area enum member.
        /// </summary>
        public int GetInteriorUTownPartsId(Transform floorTrans)
        {
            int areaKey = 0;
            int res;

            // floorTrans must have both a parent and a grandparent, since the grandparent's name
            // is what chooses the table.
            string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                res = this.GetTownInteriorUTownPartsId(areaKey);
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetGardenInteriorUTownPartsId(areaKey);
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                // For rooms, everything from the 15th character of the grandparent's name on is
                // read as the room index. For example, a 14-character prefix followed by "1" gives
                // room_parts_list[1].
                res = this.GetRoomInteriorUTownPartsId(Convert.ToInt32(wkName.Substring(14)), areaKey);
            }
            return res;
        }

		public int GetTownInteriorUTownPartsId(int areaKey)
		{
            return this.stData.town_parts_list[areaKey].u_town_parts_id;
		}

		public int GetGardenInteriorUTownPartsId(int areaKey)
		{
            return this.stData.garden_parts_list[areaKey].u_town_parts_id;
		}

		public int GetRoomInteriorUTownPartsId(int roomNo, int areaKey)
		{
            return this.stData.room_parts_list[roomNo][areaKey].u_town_parts_id;
		}

        public int GetInteriorMHouseItemId(Transform floorTrans)
	    {
		    int areaKey = 0;
		    int res;

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				res = this.GetTownInteriorMHouseItemId(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetGardenInteriorMHouseItemId(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetRoomInteriorMHouseItemId(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }
		    return res;
	    }

		public int GetTownInteriorMHouseItemId(int areaKey)
		{
            return this.stData.town_parts_list[areaKey].m_house_item_id;
        }

		public int GetGardenInteriorMHouseItemId(int areaKey)
		{
            return this.stData.garden_parts_list[areaKey].m_house_item_id;
		}

		public int GetRoomInteriorMHouseItemId(int roomNo, int areaKey)
		{
            return this.stData.room_parts_list[roomNo][areaKey].m_house_item_id;
		}

	    /// <summary>
	    /// Reads and writes the town wall item id directly inside stData. The garden wall property
	    /// below and the room wall methods work the same way, with the room methods indexing by
	    /// 0-based room number.
	    /// </summary>
	    public int TownWallMHouseItemID
	    {
		    set { this.stData.town_parts_wall.m_house_item_id = value; }
		    get { return this.stData.town_parts_wall.m_house_item_id; }
	    }

	    public int GardenWallMHouseItemID
	    {
		    set { this.stData.town_garden_wall.m_house_item_id = value; }
		    get { return this.stData.town_garden_wall.m_house_item_id; }
	    }

	    /// <summary>
	    /// roomNo indexes the array built in CnvTownWall, so it must be below extended_num when
	    /// that method has resized the array.
	    /// </summary>
	    public int GetRoomWallMHouseItemID(int roomNo)
	    {
		    return this.stData.town_room_wall[roomNo].m_house_item_id;
	    }

	    public void SetRoomWallMHouseItemID(int roomNo, int m_house_item_id)
	    {
            this.stData.town_room_wall[roomNo].m_house_item_id = m_house_item_id;
	    }

	    /// <summary>
	    /// Resolves the Transform with the same grandparent-name routing as
	    /// GetInteriorUTownPartsId, then falls back to "UNKNOWN" when the stored name is null.
	    /// </summary>
	    public string GetInteriorName(Transform floorTrans)
        {
            int areaKey = 0;
            string res = string.Empty;

            string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                res = this.GetTownInteriorName(areaKey);
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetGardenInteriorName(areaKey);
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetRoomInteriorName(Convert.ToInt32(wkName.Substring(14)), areaKey);
            }
            return res;
        }

        /// <summary>
        /// A part whose response carried no name, so that the string cast produced null, is
        /// reported as "UNKNOWN" instead of null.
        /// </summary>
        private string GetTownInteriorName(int areaKey)
        {
            if (this.stData.town_parts_list[areaKey].name != null)
            {
                return this.stData.town_parts_list[areaKey].name;
            }
            return "UNKNOWN";
        }

        private string GetGardenInteriorName(int areaKey)
        {
            if (this.stData.garden_parts_list[areaKey].name != null)
            {
                return this.stData.garden_parts_list[areaKey].name;
            }
            return "UNKNOWN";
        }

        private string GetRoomInteriorName(int roomNo, int areaKey)
        {
            if (this.stData.room_parts_list[roomNo][areaKey].name != null)
            {
                return this.stData.room_parts_list[roomNo][areaKey].name;
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Returns the grade-up finish date, not the start date. Parts whose response had no finish
        /// date give new DateTime(0L).
        /// </summary>
        public DateTime GetTownMateInteriorGradeUpTime(Transform floorTrans)
        {
            int areaKey = 0;
            DateTime date = new DateTime(0L);

            string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                // This method reads the tables directly instead of calling a per-area helper. It
                // returns the same value as GetInteriorGradeUpFinishDate.
                date = this.stData.town_parts_list[areaKey].grade_up_finish_date;
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                date = this.stData.garden_parts_list[areaKey].grade_up_finish_date;
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                date = this.stData.room_parts_list[Convert.ToInt32(wkName.Substring(14))][areaKey].grade_up_finish_date;
            }

            return date;
        }

        /// <summary>
        /// Routes by the grandparent name to the town, garden or room level getter, as in
        /// GetInteriorUTownPartsId.
        /// </summary>
        public int GetInteriorLevel(Transform floorTrans)
        {
            int areaKey = 0;
            int res;

            string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                res = this.GetTownInteriorLevel(areaKey);
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetGardenInteriorLevel(areaKey);
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetRoomInteriorLevel(Convert.ToInt32(wkName.Substring(14)), areaKey);
            }

            return res;
        }

		public int GetTownInteriorLevel(int areaKey)
		{
            return this.stData.town_parts_list[areaKey].level;
		}

		public int GetGardenInteriorLevel(int areaKey)
		{
            return this.stData.garden_parts_list[areaKey].level;
		}

		public int GetRoomInteriorLevel(int roomNo, int areaKey)
		{
            return this.stData.room_parts_list[roomNo][areaKey].level;
		}

		/// <summary>
		/// Raises the stored level of the part found from the Transform by one step. The per-area
		/// methods below decide when that step is allowed.
		/// </summary>
		public void UpdateInteriorLevel(Transform floorTrans)
		{
			int areaKey = 0;

			string wkName = floorTrans.parent.parent.name;

			if (wkName == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				this.UpdateTownInteriorLevel(areaKey);
			}
			else if (wkName == "GardenContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.UpdateGardenInteriorLevel(areaKey);
			}
			else
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.UpdateRoomInteriorLevel(Convert.ToInt32(wkName.Substring(14)), areaKey);
			}
		}

		private void UpdateTownInteriorLevel(int areaKey)
		{
			stTownPartsList data = new stTownPartsList();

			// Only levels 1 and 2 are raised. Level 0 and any level of 3 or above stay as they
			// are, so for example 2 becomes 3 and a second call leaves it at 3.
			if (this.stData.town_parts_list[areaKey].level != 0)
			{
				if (this.stData.town_parts_list[areaKey].level < 3)
				{
					// The record is copied out, changed and written back to the dictionary. When
					// stTownPartsList is a value type, this write-back is what stores the change,
					// since editing the copy alone leaves the dictionary untouched.
					data = this.stData.town_parts_list[areaKey];
					data.level++;
					this.stData.town_parts_list[areaKey] = data;
				}
			}
		}

		private void UpdateGardenInteriorLevel(int areaKey)
		{
			stTownPartsList data = new stTownPartsList();

			if (this.stData.garden_parts_list[areaKey].level != 0)
			{
				if (this.stData.garden_parts_list[areaKey].level < 3)
				{
					data = this.stData.garden_parts_list[areaKey];
					data.level++;
					this.stData.garden_parts_list[areaKey] = data;
				}
			}
		}

        private void UpdateRoomInteriorLevel(int roomNo, int areaKey)
		{
			stTownPartsList data = new stTownPartsList();

			// Same level rule as the town and garden methods, applied to room_parts_list[roomNo].
			if (this.stData.room_parts_list[roomNo][areaKey].level != 0)
			{
				if (this.stData.room_parts_list[roomNo][areaKey].level < 3)
				{
					data = this.stData.room_parts_list[roomNo][areaKey];
					data.level++;
					this.stData.room_parts_list[roomNo][areaKey] = data;
				}
			}
		}

        /// <summary>
        /// Returns the stored next tap date for the part, or new DateTime(0L) when the response had
        /// none.
        /// </summary>
        public DateTime GetInteriorNextTapDate(Transform floorTrans)
	    {
		    int areaKey = 0;
		    DateTime nextTapDate = new DateTime(0L);

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				nextTapDate = this.GetTownInteriorNextTapDate(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				nextTapDate = this.GetGardenInteriorNextTapDate(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				nextTapDate = this.GetRoomInteriorNextTapDate(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }

			return nextTapDate;
	    }

		private DateTime GetTownInteriorNextTapDate(int areaKey)
		{
            return this.stData.town_parts_list[areaKey].next_tap_date;
		}

		private DateTime GetGardenInteriorNextTapDate(int areaKey)
		{
            return this.stData.garden_parts_list[areaKey].next_tap_date;
		}
        
		private DateTime GetRoomInteriorNextTapDate(int roomNo, int areaKey)
		{
            return this.stData.room_parts_list[roomNo][areaKey].next_tap_date;
		}
        
		/// <summary>
		/// Stores a new next tap date for the part found from the Transform. It uses the same copy,
		/// change and write-back pattern as the level update.
		/// </summary>
		public void SetInteriorNextTapDate(Transform floorTrans, DateTime nextTapDate)
		{
			int areaKey = 0;

            string wkName = floorTrans.parent.parent.name;

			if (wkName == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				this.SetTownInteriorNextTapDate(areaKey, nextTapDate);
			}
			else if (wkName == "GardenContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetGardenInteriorNextTapDate(areaKey, nextTapDate);
			}
			else
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetRoomInteriorNextTapDate(Convert.ToInt32(wkName.Substring(14)), areaKey, nextTapDate);
			}
		}
        
		/// <summary>
		/// The stTownPartsList created on the first line is replaced straight away by the stored
		/// record. Only the copied record is changed and written back.
		/// </summary>
		private void SetTownInteriorNextTapDate(int areaKey, DateTime nextTapDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.town_parts_list[areaKey];
			data.next_tap_date = nextTapDate;
			this.stData.town_parts_list[areaKey] = data;
		}

		private void SetGardenInteriorNextTapDate(int areaKey, DateTime nextTapDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.garden_parts_list[areaKey];
			data.next_tap_date = nextTapDate;
			this.stData.garden_parts_list[areaKey] = data;
		}

		private void SetRoomInteriorNextTapDate(int roomNo, int areaKey, DateTime nextTapDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.room_parts_list[roomNo][areaKey];
			data.next_tap_date = nextTapDate;
			this.stData.room_parts_list[roomNo][areaKey] = data;
		}

		public double GetInteriorCleanInterval(Transform floorTrans)
	    {
		    int areaKey = 0;
		    double res = 0;

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				res = this.GetTownInteriorCleanInterval(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetGardenInteriorCleanInterval(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetRoomInteriorCleanInterval(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }
		    
		    return res;
	    }

	    private double GetTownInteriorCleanInterval(int areaKey)
	    {
            return this.stData.town_parts_list[areaKey].clean_interval;
	    }

	    private double GetGardenInteriorCleanInterval(int areaKey)
	    {
            return this.stData.garden_parts_list[areaKey].clean_interval;
	    }

	    private double GetRoomInteriorCleanInterval(int roomNo, int areaKey)
	    {
            return this.stData.room_parts_list[roomNo][areaKey].clean_interval;
	    }

        /// <summary>
        /// Returns the level-up point condition, which was read as non-negative through
        /// Convert.ToUInt32 when the response was converted.
        /// </summary>
        public int GetInteriorLevelupPointCondition(Transform floorTrans)
	    {
		    int areaKey = 0;
		    int res;

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				res = this.GetTownInteriorLevelupPointCondition(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetGardenInteriorLevelupPointCondition(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetRoomInteriorLevelupPointCondition(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }
		    
		    return res;
	    }

	    private int GetTownInteriorLevelupPointCondition(int areaKey)
	    {
            return this.stData.town_parts_list[areaKey].level_up_point_condition;
	    }

	    private int GetGardenInteriorLevelupPointCondition(int areaKey)
	    {
            return this.stData.garden_parts_list[areaKey].level_up_point_condition;
	    }

	    private int GetRoomInteriorLevelupPointCondition(int roomNo, int areaKey)
	    {
            return this.stData.room_parts_list[roomNo][areaKey].level_up_point_condition;
	    }

	    /// <summary>
	    /// Reads a room part's remaining tap condition. Unlike the other per-area getters, this one
	    /// exists only for rooms.
	    /// </summary>
	    private int GetRoomInteriorLevelupTapCondition(int roomNo, int areaKey)
	    {
            return this.stData.room_parts_list[roomNo][areaKey].level_up_tap_condition;
	    }

	    /// <summary>
	    /// Counts down the tap condition of the part found from the Transform by one.
	    /// </summary>
	    public void UpdateInteriorLevelupTapCondition(Transform floorTrans)
	    {
		    int areaKey = 0;

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				this.UpdateTownInteriorLevelupTapCondition(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.UpdateGardenInteriorLevelupTapCondition(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.UpdateRoomInteriorLevelupTapCondition(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }
	    }

	    private void UpdateTownInteriorLevelupTapCondition(int areaKey)
	    {
		    stTownPartsList data = new stTownPartsList();

		    // The count is lowered only while it is above zero, so it stops at 0. For example, 3
		    // becomes 2, and a call at 0 changes nothing.
		    if (this.stData.town_parts_list[areaKey].level_up_tap_condition > 0)
		    {
			    data = this.stData.town_parts_list[areaKey];
			    data.level_up_tap_condition--;
			    this.stData.town_parts_list[areaKey] = data;
		    }
	    }

	    private void UpdateGardenInteriorLevelupTapCondition(int areaKey)
	    {
		    stTownPartsList data = new stTownPartsList();

		    if (this.stData.garden_parts_list[areaKey].level_up_tap_condition > 0)
		    {
			    data = this.stData.garden_parts_list[areaKey];
			    data.level_up_tap_condition--;
			    this.stData.garden_parts_list[areaKey] = data;
		    }
	    }

	    private void UpdateRoomInteriorLevelupTapCondition(int roomNo, int areaKey)
	    {
		    stTownPartsList data = new stTownPartsList();

		    if (this.stData.room_parts_list[roomNo][areaKey].level_up_tap_condition > 0)
		    {
			    data = this.stData.room_parts_list[roomNo][areaKey];
			    data.level_up_tap_condition--;
			    this.stData.room_parts_list[roomNo][areaKey] = data;
		    }
	    }

        /// <summary>
        /// Returns 1 while the part's grade-up finish date is still later than the local clock, and
        /// 0 otherwise.
        /// </summary>
        public int GetInteriorGradeUpTimeFlg(Transform floorTrans)
	    {
		    int areaKey = 0;
		    int res = 0;

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				res = this.GetTownInteriorGradeUpFlg(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetGardenInteriorGradeUpFlg(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				res = this.GetRoomInteriorGradeUpFlg(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }

		    return res;
	    }

	    private int GetTownInteriorGradeUpFlg(int areaKey)
	    {
		    int res = 0;

		    // DateTime.Now is the device's local time. A finish date stored as new DateTime(0L)
		    // never passes this test, so a part with no grade-up date always reports 0.
		    if (this.stData.town_parts_list[areaKey].grade_up_finish_date > DateTime.Now)
		    {
			    res = 1;
		    }

		    return res;
	    }

	    private int GetGardenInteriorGradeUpFlg(int areaKey)
	    {
		    int res = 0;

		    if (this.stData.garden_parts_list[areaKey].grade_up_finish_date > DateTime.Now)
		    {
			    res = 1;
		    }

		    return res;
	    }

	    private int GetRoomInteriorGradeUpFlg(int roomNo, int areaKey)
	    {
		    int res = 0;

		    if (this.stData.room_parts_list[roomNo][areaKey].grade_up_finish_date > DateTime.Now)
		    {
			    res = 1;
		    }

		    return res;
	    }

	    /// <summary>
	    /// Returns the grade-up start date. A part whose response had no start date gives new
	    /// DateTime(0L).
	    /// </summary>
	    public DateTime GetInteriorGradeUpStartDate(Transform floorTrans)
	    {
		    int areaKey = 0;
		    DateTime date = new DateTime(0L);
		    
			string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
			    date = this.GetTownInteriorGradeUpStartDate(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
			    date = this.GetGardenInteriorGradeUpStartDate(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
			    date = this.GetRoomInteriorGradeUpStartDate(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }

		    return date;
	    }

	    private DateTime GetTownInteriorGradeUpStartDate(int areaKey)
	    {
            return this.stData.town_parts_list[areaKey].grade_up_start_date;
	    }

	    private DateTime GetGardenInteriorGradeUpStartDate(int areaKey)
	    {
            return this.stData.garden_parts_list[areaKey].grade_up_start_date;
	    }

	    private DateTime GetRoomInteriorGradeUpStartDate(int roomNo, int areaKey)
	    {
            return this.stData.room_parts_list[roomNo][areaKey].grade_up_start_date;
	    }

	    /// <summary>
	    /// Writes a new grade-up start date into the chosen table, using the same copy and
	    /// write-back pattern as the other setters.
	    /// </summary>
	    public void SetInteriorGradeUpStartDate(Transform floorTrans, DateTime gradeUpStartDate)
	    {
		    int areaKey = 0;

            string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				this.SetTownInteriorGradeUpStartDate(areaKey, gradeUpStartDate);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetGardenInteriorGradeUpStartDate(areaKey, gradeUpStartDate);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetRoomInteriorGradeUpStartDate(Convert.ToInt32(wkName.Substring(14)), areaKey, gradeUpStartDate);
		    }
	    }

	    private void SetTownInteriorGradeUpStartDate(int areaKey, DateTime gradeUpStartDate)
	    {
		    stTownPartsList data = new stTownPartsList();
		    
			data = this.stData.town_parts_list[areaKey];
		    data.grade_up_start_date = gradeUpStartDate;
		    this.stData.town_parts_list[areaKey] = data;
	    }

	    private void SetGardenInteriorGradeUpStartDate(int areaKey, DateTime gradeUpStartDate)
	    {
		    stTownPartsList data = new stTownPartsList();
		    
			data = this.stData.garden_parts_list[areaKey];
		    data.grade_up_start_date = gradeUpStartDate;
		    this.stData.garden_parts_list[areaKey] = data;
	    }

	    private void SetRoomInteriorGradeUpStartDate(int roomNo, int areaKey, DateTime gradeUpStartDate)
	    {
		    stTownPartsList data = new stTownPartsList();
		    
			data = this.stData.room_parts_list[roomNo][areaKey];
		    data.grade_up_start_date = gradeUpStartDate;
		    this.stData.room_parts_list[roomNo][areaKey] = data;
	    }

	    /// <summary>
	    /// Returns the same stored finish date as GetTownMateInteriorGradeUpTime, but reaches it
	    /// through per-area helper methods.
	    /// </summary>
	    public DateTime GetInteriorGradeUpFinishDate(Transform floorTrans)
	    {
		    int areaKey = 0;
		    DateTime date = new DateTime(0L);

		    string wkName = floorTrans.parent.parent.name;

		    if (wkName == "TownContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
			    date = this.GetTownInteriorGradeUpFinishDate(areaKey);
		    }
		    else if (wkName == "GardenContainer")
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
			    date = this.GetGardenInteriorGradeUpFinishDate(areaKey);
		    }
		    else
		    {
			    areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
			    date = this.GetRoomInteriorGradeUpFinishDate(Convert.ToInt32(wkName.Substring(14)), areaKey);
		    }

		    return date;
	    }

	    private DateTime GetTownInteriorGradeUpFinishDate(int areaKey)
	    {
            return this.stData.town_parts_list[areaKey].grade_up_finish_date;
	    }

	    private DateTime GetGardenInteriorGradeUpFinishDate(int areaKey)
	    {
            return this.stData.garden_parts_list[areaKey].grade_up_finish_date;
	    }

	    private DateTime GetRoomInteriorGradeUpFinishDate(int roomNo, int areaKey)
	    {
            return this.stData.room_parts_list[roomNo][areaKey].grade_up_finish_date;
	    }
        
		/// <summary>
		/// Changing the finish date here also changes the result of GetInteriorGradeUpTimeFlg,
		/// which compares this date with DateTime.Now.
		/// </summary>
		public void SetInteriorGradeUpFinishDate(Transform floorTrans, DateTime gradeUpFinishDate)
		{
			int areaKey = 0;

			string wkName = floorTrans.parent.parent.name;

			if (wkName == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
				this.SetTownInteriorGradeUpFinishDate(areaKey, gradeUpFinishDate);
			}
			else if (wkName == "GardenContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetGardenInteriorGradeUpFinishDate(areaKey, gradeUpFinishDate);
			}
			else
			{
				areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
				this.SetRoomInteriorGradeUpFinishDate(Convert.ToInt32(wkName.Substring(14)), areaKey, gradeUpFinishDate);
			}
		}

		private void SetTownInteriorGradeUpFinishDate(int areaKey, DateTime gradeUpFinishDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.town_parts_list[areaKey];
			data.grade_up_finish_date = gradeUpFinishDate;
			this.stData.town_parts_list[areaKey] = data;
		}

		private void SetGardenInteriorGradeUpFinishDate(int areaKey, DateTime gradeUpFinishDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.garden_parts_list[areaKey];
			data.grade_up_finish_date = gradeUpFinishDate;
			this.stData.garden_parts_list[areaKey] = data;
		}

		private void SetRoomInteriorGradeUpFinishDate(int roomNo, int areaKey, DateTime gradeUpFinishDate)
		{
			stTownPartsList data = new stTownPartsList();
		
			data = this.stData.room_parts_list[roomNo][areaKey];
			data.grade_up_finish_date = gradeUpFinishDate;
			this.stData.room_parts_list[roomNo][areaKey] = data;
		}

        /// <summary>
        /// Returns the combo_id stored from the response for the part found from the Transform.
        /// </summary>
        public int GetInteriorComboId(Transform floorTrans)
        {
            int areaKey = 0;
            int res;
            
			string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                res = this.GetTownInteriorComboId(areaKey);
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetGardenInteriorComboId(areaKey);
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetRoomInteriorComboId(Convert.ToInt32(wkName.Substring(14)), areaKey);
            }

            return res;
        }

		public int GetTownInteriorComboId(int areaKey)
		{
            return this.stData.town_parts_list[areaKey].combo_id;
			}

		public int GetGardenInteriorComboId(int areaKey)
		{
            return this.stData.garden_parts_list[areaKey].combo_id;
		}

		public int GetRoomInteriorComboId(int roomNo, int areaKey)
		{
            return this.stData.room_parts_list[roomNo][areaKey].combo_id;
		}

		/// <summary>
		/// Despite the name, this only returns the stored clean_flag. That value is 0 for a
		/// non-mate and is otherwise taken from the top response.
		/// </summary>
		public int SetCleanFlag()
		{
			return this.stData.clean_flag;
		}

        public void ChangeCleanCount(string u_town_parts_id, string assist_type, string last_tap_date)
        {
            // The remaining count is lowered before the label text is built, so the first call on
            // a fresh component shows 2.
            cleanCount--;
            cleanCountLabel.text = "あと" + cleanCount + "回お手伝い出来るよ。";    /// UILabelに表示するメッセージを作成

            // AssistCnt is raised first so each call writes its own numbered keys. For example,
            // the first call adds "town_parts_list[1][u_town_parts_id]" and
            // "town_parts_list[1][assist_type]", because an enum's ToString returns the member
            // name.
            AssistCnt++;
            if (assistGameobject == null)
            {
                assistGameobject = (GameObject)Instantiate(Resources.Load(PATH_ASSIST), Vector3.zero, Quaternion.identity);
            }

            TownMainMateManager townMainMateManager = assistGameobject.GetComponent<TownMainMateManager>();

            // These two keys are added with Add, which throws if the key already exists. They stay
            // distinct as long as AssistCnt rises on every call against the same manager.
            townMainMateManager.MateAssist.Add(
                "town_parts_list[" + AssistCnt + "][" + TownMainMateConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString() + "]", u_town_parts_id);
            townMainMateManager.MateAssist.Add(
                "town_parts_list[" + AssistCnt + "][" + TownMainMateConfig.CLEAN_TAP_SEND_DATA_COLUMN.assist_type.ToString() + "]", assist_type);

            // These three entries use the indexer, so each call overwrites them. Only the latest
            // tap date, the latest count and the mate id remain.
            townMainMateManager.MateAssist["town_parts_list[last_tap_date]"] = last_tap_date;

            townMainMateManager.MateAssist["town_parts_list[assist_cnt]"] = AssistCnt;

            townMainMateManager.MateAssist["mate_sns_id"] = this.MateSnsId;

            // Only the call that brings the count to exactly 0 removes every object tagged "Icon"
            // in the scene. During the first assist, it also starts the finger icon display.
            if (this.cleanCount == 0)
            {
                GameObject[] GameObjects = GameObject.FindGameObjectsWithTag("Icon");
                for (int i = 0; i < GameObjects.Length; i++)
                {
                    Destroy(GameObjects[i]);
                }

                // 初めてのお手伝い中の場合、ウインドウコライダーとお手伝いアイコンの透明アニメーションを再生する
                if (UserData.IsFirstMateAssist)
                {
                    this.TownMainMateController.DisplayMoveFingerIcon();
                }
            }

        }

        /// <summary>
        /// Parses the area name, adds 1 to its enum value and returns the name of the next area. If
        /// no member has that value, enum ToString returns the number as text. For example, a
        /// member with value 4 and no member 5 gives "5".
        /// </summary>
        public string GetAddTownArea(string areaKey)
        {
            var totalTowwArea = (TownMainConfig.TownArea)Enum.Parse(typeof(TownMainConfig.TownArea), areaKey);
            totalTowwArea = totalTowwArea + 1;
            return totalTowwArea.ToString();
        }

        /// <summary>
        /// Same step to the next area as GetAddTownArea, but it uses the GardenAndRoomArea enum
        /// shared by the garden and the rooms.
        /// </summary>
        public string GetAddGardenRoomArea(string areaKey)
        {
            var totalGardentArea = (TownMainConfig.GardenAndRoomArea)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), areaKey);
            totalGardentArea = totalGardentArea + 1;
            return totalGardentArea.ToString();
        }

        /// <summary>
        /// Taken from town_parts_sky_id in the top response. It reads as the struct's default until
        /// that response has been handled.
        /// </summary>
        public int SkyPartsID
        {
            get { return this.stData.town_parts_sky_id; }
        }

        /// <summary>
        /// The character and mate avatar dictionaries are created only by CnvChara and CnvMate,
        /// after the avatar response arrives and only when the matching list is present.
        /// </summary>
        public Dictionary<string, stCharaAvatarList> CharaAvatarList
        {
            get { return this.stData.chara_avatar; }
        }

        /// <summary>
        /// The five pet properties read pet_avatar, which CnvPet fills only when the avatar
        /// response contains a pet_list.
        /// </summary>
        public int PetAvatarId
        {
            get { return this.stData.pet_avatar.avatar_id; }
        }

        public int PetType
        {
            get { return this.stData.pet_avatar.pet_type; }
        }

        public int PetLevel
        {
            get { return this.stData.pet_avatar.level; }
        }

        public int PetContainerId
        {
            get { return this.stData.pet_avatar.area_category_id; }
        }

        public int PetRoomNo
        {
            get { return this.stData.pet_avatar.town_open_number; }
        }

        public Dictionary<string, stAvatarList> MateAvatarList
        {
            get { return this.stData.mate_avatar; }
        }

        public string SnsId
        {
            get { return this.stData.sns_id; }
        }

        /// <summary>
        /// Returns the opened room count from town_open_count. Callers can use it as the upper
        /// bound for the 0-based room indexes taken by the room methods.
        /// </summary>
        public int GetExtendeNum()
        {
            return this.stData.extended_num;
        }

        /// <summary>
        /// Returns the category_id of the part found from the Transform, using the same
        /// grandparent-name routing as the other lookups.
        /// </summary>
        public int GetInteriorCategoryId(Transform floorTrans)
        {
            int areaKey = 0;
            int res;

            string wkName = floorTrans.parent.parent.name;

            if (wkName == "TownContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
                res = this.GetTownInteriorCategoryId(areaKey);
            }
            else if (wkName == "GardenContainer")
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetGardenInteriorCategoryId(areaKey);
            }
            else
            {
                areaKey = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
                res = this.GetRoomInteriorCategoryId(Convert.ToInt32(wkName.Substring(14)), areaKey);
            }

            return res;
        }

        public int GetTownInteriorCategoryId(int areaKey)
        {
            return this.stData.town_parts_list[areaKey].category_id;
        }

        public int GetGardenInteriorCategoryId(int areaKey)
        {
            return this.stData.garden_parts_list[areaKey].category_id;
        }

        public int GetRoomInteriorCategoryId(int roomNo, int areaKey)
        {
            return this.stData.room_parts_list[roomNo][areaKey].category_id;
        }

        /// <summary>
        /// 女の子の部屋に遷移するアイコンの表示を制御する
        /// </summary>
        /// <param name="displayFlag">「true」の場合は表示、「false」の場合は非表示</param>
        private void SetDisplayHisRoomIcon(bool displayFlag)
        {
            // Returns without change while hisRoomList is empty, as it is before Start has filled
            // it.
            if (this.hisRoomList == null || this.hisRoomList.Count <= 0)
            {
                return;
            }

            foreach (GameObject btn in this.hisRoomList)
            {
                // Null entries are skipped, and SetActive is called only when the icon's own
                // active state differs from the requested one.
                if (btn != null && btn.activeSelf != displayFlag)
                {
                    btn.SetActive(displayFlag);
                }
            }
        }
	}
}
