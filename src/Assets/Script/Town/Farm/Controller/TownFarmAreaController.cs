/*
 * Runs a farm scene made of normal and event plot panels. It creates the panel prefabs, indexes
 * every plot object by a generated key, and sends each plot touch to a harvest, an info popup or a
 * paid expansion dialog. setParam fills each plot's AreaManager from incoming data. The two active
 * lists record which plot numbers are open and drive bulk work such as time shortening and the
 * event harvest date. Dialogs are three copies of one popup prefab created in Start and driven
 * through Unity SendMessage with method names passed as strings, so the private handlers they name
 * are reached only by name, while selectArea carries the touched plot from the touch handler to
 * the popup timer, the time-short callback and the expansion result handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FarmItem = Dalsanix.FarmMate.FarmItem;
using Town.Farm;
using Town.Main;

namespace Town.Farm
{
    /// <summary>
    /// 畑ローカルシーンのコントローラークラスです。
    /// </summary>
	public class TownFarmAreaController : MonoBehaviour {

        /// <summary>
        /// Passed to the data access object when a normal plot is bought; the normal and event
        /// expansion handlers send identical payloads, so this name and the event one are what tell
        /// the two requests apart.
        /// </summary>
        public const string EXPANSION_API_NAME = "town_farm_expansion_api";
        public const string EVENT_EXPANSION_API_NAME = "dalsanix_town_farm_expansion_api";

        /// <summary>
        /// Each element becomes one panel, and the array length decides how many FarmArea_NN
        /// children of FarmAreaParent Start looks up, so the scene needs one such child per
        /// element.
        /// </summary>
        public GameObject[] AreaTablePref;              // 各区画パネル（セットメニュー、区画のプレハブ等から構成される１パネル）
        /// <summary>
        /// Same role as AreaTablePref, but the panels go under EventFarmAreaParent as
        /// EventFarmArea_NN.
        /// </summary>
        public GameObject[] EventAreaTablePref;         // 各区画パネル（セットメニュー、区画のプレハブ等から構成される１パネル）
        
        /// <summary>
        /// Holds normal and event plots in one dictionary; only the key prefix keeps them apart, so
        /// Area_011 and EventArea_011 are different plots.
        /// </summary>
        private Dictionary<string, GameObject> areaTables;          // 区画パネルのゲームオブジェクトディクショナリ
        /// <summary>
        /// Keys are plot numbers as unpadded decimal strings such as "5"; true marks an opened
        /// plot, and each lookup turns the key into "Area_005" before reading areaTables.
        /// </summary>
        private IDictionary<string, bool> areaActiveLists;           // アクティブになっている区画リスト
        /// <summary>
        /// Same key scheme as areaActiveLists, but the numbers resolve through eventAreaFormat.
        /// </summary>
        private IDictionary<string, bool> eventAreaActiveLists;

        /// <summary>
        /// D2 pads the 1-based panel number, so the first slot object must be named FarmArea_01.
        /// </summary>
        private readonly string farmAreaFormat = "FarmArea_{0:D2}"; // 通常畑表示名称のフォーマット
        /// <summary>
        /// D3 pads the plot number, e.g. 11 becomes Area_011; the plot objects must carry these
        /// exact names because OnArea looks plots up by object name.
        /// </summary>
        private readonly string areaFormat = "Area_{0:D3}";         // 通常区画名称のフォーマット
        private readonly string eventFarmAreaFormat = "EventFarmArea_{0:D2}"; // イベント畑表示名称のフォーマット
        private readonly string eventAreaFormat = "EventArea_{0:D3}";         // イベント区画名称のフォーマット

        private readonly string areaInfoPopup = "TownFarm/PopupFarmArea";       // 区画情報ポップアップのプレハブ名
        private readonly string eventAreaInfoPopup = "TownFarm/PopupEventFarmArea";       // 区画情報ポップアップのプレハブ名

        public GameObject FarmAreaParent;                           // 畑を展開した時に通常の区画を配置するオブジェクト
        public GameObject EventFarmAreaParent;                      // 畑を展開した時にイベントの区画を配置するオブジェクト
        public GameObject EventFarmBackground1;                     // イベントの背景１
        public GameObject EventFarmBackground2;                     // イベントの背景２
        public GameObject EventFarmBackgroundArrow1;                // イベントの背景矢印１
        public GameObject EventFarmBackgroundArrow2;                // イベントの背景矢印２
        public GameObject MenuAnchor;                               // ダイアログ表示用のポップアップ

        private AreaManager selectArea;                             // 選択した区画の情報
        /// <summary>
        /// General dialog that hosts the plot info popup and is reused for the expansion result
        /// messages.
        /// </summary>
        private GameObject clonePopUp;                              
        /// <summary>
        /// Info popup currently placed in clonePopUp; while it is present, Update rewrites its
        /// timer every frame.
        /// </summary>
        private GameObject cloneAreaPopup;
        /// <summary>
        /// Item state recorded when the info popup opened; Update compares the plot's live state
        /// against it, and Awake starts it at 1.
        /// </summary>
        private int popUpItemState;
        /// <summary>
        /// Large dialog that hosts the time-short item panel.
        /// </summary>
        private GameObject cloneLargePopUp;                              
        /// <summary>
        /// Dialog used only for the expansion confirmation, so it can close on its own while
        /// clonePopUp shows the result.
        /// </summary>
        private GameObject cloneExchangePopUp;                              
        private TownFarmDataAccess dataAccess;                      // てにとミの本番データをアクセスするクラス

        private readonly string timeShortPopup = "TownAtelier/UseTimeShortItemPanel";           // 時短アイテムポップアップのプレハブ名

        /// <summary>
        /// Only fills in the price shown in the expansion dialog text; the expansion request itself
        /// sends just the payment type.
        /// </summary>
        private int farmExchangeCoinCount = 1;                      // 畑拡張に必要な町コインの消費数

        /// <summary>
        /// Hidden once the event backgrounds have finished loading in SetEventFarmBackground.
        /// </summary>
        public GameObject EventTownFarmTips;

        /// <summary>
        /// Result of comparing a date with the ticks stored under a PlayerPrefs key: nothing
        /// stored, the new date is later, or the new date is not later.
        /// </summary>
        private enum DateCheckType
        {
            NoData, Further, Nearer
        };

        // 取り出しボタンを表示したかの記録
        public bool IsFirstHarvest;

        /// <summary>Sets the atlas.</summary>
        public UIAtlas AtlasTownFarm;

		/// <summary>
		/// Runs before Start, so the dictionaries exist when Start registers plots;
		/// TownFarmDataAccess must be a component on this same GameObject.
		/// </summary>
		void Awake(){
            areaTables = new Dictionary<string, GameObject>();
            areaActiveLists = new Dictionary<string, bool>();
            eventAreaActiveLists = new Dictionary<string, bool>();
            selectArea = null;
            clonePopUp = null;
            cloneLargePopUp = null;
            cloneAreaPopup = null;
            cloneExchangePopUp = null;
            popUpItemState = 1;
            dataAccess = transform.GetComponent<TownFarmDataAccess>();
		}

        /// <summary>
        /// Gets or sets the area tables.
        /// </summary>
        /// <value>The area tables.</value>
        public Dictionary<string, GameObject> AreaTables {
            get {
                return this.areaTables;
            }
            set {
                // Replaces the whole dictionary; Start adds plots into whichever dictionary the
                // field holds at that moment.
                this.areaTables = value;
            }
        }

        /// <summary>
        /// Gets or sets the area active lists.
        /// </summary>
        /// <value>The area active lists.</value>
        public IDictionary<string, bool> AreaActiveLists {
            get {
                return this.areaActiveLists;
            }
            set {
                this.areaActiveLists = value;
            }
        }

        /// <summary>
        /// Gets or sets the event area active lists.
        /// </summary>
        /// <value>The event area active lists.</value>
        public IDictionary<string, bool> EventAreaActiveLists {
            get {
                return this.eventAreaActiveLists;
            }
            set {
                this.eventAreaActiveLists = value;
            }
        }

		/// <summary>
		/// Builds both plot grids and then the three dialogs. A missing FarmArea_NN slot or
		/// FarmArea child makes FindChild return null, and the chained .transform then throws.
		/// </summary>
		void Start () {
            // 通常区画生成
            for (int farmAreaIndex = 0; farmAreaIndex < AreaTablePref.Length; farmAreaIndex++) {
                GameObject setFarmAreaObject = FarmAreaParent.transform.FindChild(string.Format(farmAreaFormat, farmAreaIndex + 1)).transform.FindChild("FarmArea").gameObject;
                GameObject farmArea = (GameObject)Instantiate(AreaTablePref[farmAreaIndex], Vector3.zero, Quaternion.identity);
                farmArea.transform.parent = setFarmAreaObject.transform;
                // Every panel gets the same fixed local offset and unit scale inside its slot, so
                // the panels' screen layout comes from the slot objects, not from the prefabs.
                farmArea.transform.localPosition = new Vector3(-425, 21, -10);
                farmArea.transform.localScale = new Vector3(1, 1, 1);
                // Plot numbers run in blocks of seven per panel: panel index 1, child 3 gives
                // 1*7+3+1 = 11, i.e. Area_011. A panel with more than seven children would produce
                // a number the next panel also produces, and Dictionary.Add throws on a duplicate
                // key.
                for (int k = 0; k < farmArea.transform.childCount; k++) {
                    // 通常区画キーを登録する。
                    int areaIndex = (farmAreaIndex * 7) + k + 1;
                    this.areaTables.Add(string.Format(areaFormat, areaIndex), farmArea.transform.GetChild(k).gameObject);
                }
            }

            // イベント区画生成
            for (int eventFarmIndex = 0; eventFarmIndex < EventAreaTablePref.Length; eventFarmIndex++) {
                GameObject setFarmAreaObject = EventFarmAreaParent.transform.FindChild(string.Format(eventFarmAreaFormat, eventFarmIndex + 1)).transform.FindChild("FarmArea").gameObject;
                GameObject farmArea = (GameObject)Instantiate(EventAreaTablePref[eventFarmIndex], Vector3.zero, Quaternion.identity);
                farmArea.transform.parent = setFarmAreaObject.transform;
                farmArea.transform.localPosition = new Vector3(-425, 21, -10);
                farmArea.transform.localScale = new Vector3(1, 1, 1);
                // Event plots use the same seven-per-panel numbering with their own prefix, which
                // is why EventArea_001 and Area_001 can live side by side in areaTables.
                for (int k = 0; k < farmArea.transform.childCount; k++) {
                    // イベント区画キーを登録する。
                    int areaIndex = (eventFarmIndex * 7) + k + 1;
                    areaTables.Add(string.Format(eventAreaFormat, areaIndex), farmArea.transform.GetChild(k).gameObject);
                }
            }

            // The dialogs exist only after this point, so any handler that sends messages to them
            // must not run before Start has finished.
            instantiatePopUpWindow();
            instantiateTimeShortPopUpWindow();
            instantiateExchangePopUpWindow();
		}

        /// <summary>
        /// 時間が経ったとき処理
        /// </summary>
        void Update() {
            // The popup methods set cloneAreaPopup and selectArea together, so selectArea is
            // filled whenever this block runs. If the plot's state no longer matches the state
            // recorded when the popup opened, the timer shows 00:00:00 instead of the remaining
            // time.
            if (cloneAreaPopup != null) {
                UILabel remainTime = cloneAreaPopup.transform.FindChild("RestTime").GetComponent<UILabel>();
                string timeStr = this.calcTime(selectArea.AreaData.RemainTime);
                if (string.IsNullOrEmpty(timeStr) || popUpItemState != (int)selectArea.AreaData.State) {
                    timeStr = "00:00:00";
                }
                // A recorded state of 1, the Awake default, picks the "until complete" wording;
                // any other value picks the "until it grows" wording.
                if (popUpItemState == 1) {
                    remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで完成", timeStr);
                } else {
                    remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで成長するよ", timeStr);
                }
            }
        }

        /// <summary>
        /// ポップアップウィンドに関数を与える
        /// </summary>
        private void instantiatePopUpWindow()
        {
            // Unity's implicit bool conversion is false for both a null field and a destroyed
            // object, so a destroyed dialog is recreated but a live one is never duplicated.
            if (!clonePopUp)
            {
                this.clonePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                this.clonePopUp.layer = 0;
                this.clonePopUp.transform.parent = MenuAnchor.transform;
                this.clonePopUp.transform.localPosition = new Vector3(0f, 0f, -90f);
                this.clonePopUp.transform.localScale = new Vector3(1f, 1f, 1f);

                // SetSize and CloseButtonCreate are invoked by name on the dialog's components;
                // clonePopUp is later switched to Small for plot info and back to Medium for
                // messages.
                clonePopUp.SendMessage("SetSize", "Medium");
                clonePopUp.SendMessage("CloseButtonCreate");
            }
        }

        /// <summary>
        /// 時短アイテムポップアップウィンドに関数を与える
        /// </summary>
        private void instantiateTimeShortPopUpWindow()
        {
            if (!cloneLargePopUp)
            {
                this.cloneLargePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                this.cloneLargePopUp.layer = 0;  // layer0はUILayer
                this.cloneLargePopUp.transform.parent = MenuAnchor.transform;
                // Uses z -150 while the other two dialogs use -90, so this dialog sits at a
                // different depth from them.
                this.cloneLargePopUp.transform.localPosition = new Vector3(0f, 0f, -150f);
                this.cloneLargePopUp.transform.localScale = new Vector3(1f, 1f, 1f);

                cloneLargePopUp.SendMessage("SetSize", "Large");
                cloneLargePopUp.SendMessage("CloseButtonCreate");
            }
        }

        /// <summary>
        /// 交換アイテムポップアップウィンドに関数を与える
        /// </summary>
        private void instantiateExchangePopUpWindow()
        {
            // Kept apart from clonePopUp so the success and failure handlers can close the
            // confirmation and show their message in clonePopUp.
            if (!cloneExchangePopUp)
            {
                this.cloneExchangePopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
                this.cloneExchangePopUp.layer = 0;
                this.cloneExchangePopUp.transform.parent = MenuAnchor.transform;
                this.cloneExchangePopUp.transform.localPosition = new Vector3(0f, 0f, -90f);
                this.cloneExchangePopUp.transform.localScale = new Vector3(1f, 1f, 1f);

                cloneExchangePopUp.SendMessage("SetSize", "Medium");
                cloneExchangePopUp.SendMessage("CloseButtonCreate");
            }
        }

        /// <summary>
        /// 区画がタッチされた。
        /// </summary>
        /// <param name="areaObject">タッチされたアイテム。</param>
        public void OnArea(GameObject areaObject) {
            // The touched object's name is the lookup key, so each plot object must be named
            // exactly like the key it was registered under in Start.
            this.AreaTouched(areaObject.name);
        }

		public void AreaTouched(string areaName){
            // Indexing the dictionary throws if the name is not a registered key.
            GameObject area = areaTables[areaName];
			Debug.Log(area);
            AreaManager areaMgr = area.GetComponent<AreaManager>();
            // 開放状態確認
            if (areaMgr.AreaData.OpenState == Area.AreaOpenState.Open) {
                // 状態確認
                if (areaMgr.AreaData.State == Area.ItemState.Growth) {
                    // 成長済み
                    Debug.Log("harvest item");
                    areaMgr.HarvestItem();
                } else if (areaMgr.AreaData.State == Area.ItemState.Bud) {
                    // 芽が出ている
                    if (!areaMgr.IsEventArea) {
                        this.displayAreaPopup(areaMgr);
                    } else {
                        displayEventAreaPopup(areaMgr);
                    }
                }
            } else if (areaMgr.AreaData.OpenState == Area.AreaOpenState.Unopen) {
                // てにとミ通常区画の未開放状態
                selectArea = areaMgr;
                // The touched plot is stored in selectArea first, because the expansion success
                // handlers read it after the API call to know which plot to open.
                this.displayFarmExpansion();

            } else if (areaMgr.AreaData.OpenState == Area.AreaOpenState.EventUnopen) {
                // てにとミイベント区画の未開放状態
                selectArea = areaMgr;
                // Same as the normal case; selectArea.IsEventArea later makes exchangeAreaOpen
                // update the event list and keys.
                this.displayEventUnopenAreaPopUp();
            }
        }

        /// <summary>
        /// 成長時間を短縮する
        /// </summary>
        /// <param name="effectPoint">成長時間を短くするポイント</param>
        /// <param name="areaNumber">0以下のとき、開いているエリアすべてに適用</param>
        public void TimeSaving(int effectPoint, int areaNumber, bool isEventArea)
        {
            // An areaNumber of 0 or less shortens every open plot and ignores isEventArea. Event
            // plots join only when the PlayerPrefs flag reads exactly 1, and PlayerPrefs.GetInt
            // returns 0 for a missing key, which leaves them out.
            if (areaNumber <= 0)
            {
                // 全畑に適用
                AotSafe.ForEach(AreaActiveLists.Keys, (areaId) =>
                 {
                     if (AreaActiveLists[areaId])
                     {
                         // Convert.ToInt32 turns the unpadded key into a number so that "5"
                         // becomes Area_005; a non-numeric key would throw here.
                         string areaOffset = string.Format(areaFormat, Convert.ToInt32(areaId));
                         areaTables[areaOffset].GetComponent<AreaManager>().FarmTimeShort(effectPoint);
                     }
                 });

                if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1)
                {
                    
                    AotSafe.ForEach(EventAreaActiveLists.Keys, (areaId) =>
                    {
                        if (EventAreaActiveLists[areaId])
                        {
                            string areaOffset = string.Format(eventAreaFormat, Convert.ToInt32(areaId));
                            areaTables[areaOffset].GetComponent<AreaManager>().FarmTimeShort(effectPoint);
                        }
                    });
                }

            }
            else
            {
                // 一つの畑に適用
                if (!isEventArea)
                {
                    // For a single plot, the number is looked up by its decimal string to match
                    // the active-list keys, and the plot is shortened only if it is marked open.
                    if (AreaActiveLists[areaNumber.ToString()])
                    {
                        string areaOffset = string.Format(areaFormat, areaNumber);
                        areaTables[areaOffset].GetComponent<AreaManager>().FarmTimeShort(effectPoint);
                    }
                }
                else
                {
                    if (this.EventAreaActiveLists[areaNumber.ToString()])
                    {
                        string areaOffset = string.Format(eventAreaFormat, areaNumber);
                        this.areaTables[areaOffset].GetComponent<AreaManager>().FarmTimeShort(effectPoint);
                    }
                }
            }


            // 通知全体再登録
            LocalNotificationUtility.UpdateLocalNotificationHarvestSearchAll(AreaActiveLists, EventAreaActiveLists, areaTables);
            // Notifications are registered again for all plots, not just the changed one, and the
            // event harvest date is rebuilt from scratch, so both reflect every plot after the
            // change.
            this.UpdateEventHarvestAll();
        }

		public void AreaLongTouched(string areaName){

		}

        /// <summary>
        /// 区画ポップアップを表示する。
        /// </summary>
        /// <param name="touchedAreaMgr"></param>
        public void displayAreaPopup(AreaManager touchedAreaMgr) {
            // Only one info popup can exist at a time. Once the previous popup object has been
            // destroyed, Unity's overloaded comparison reports the field as null and a new popup
            // can open.
            if (cloneAreaPopup != null) {
                return;
            }
            // Item definitions keyed by item id as a decimal string; a Bud plot whose ItemId is
            // missing from this dictionary makes the lookup below throw.
            Dictionary<string, FarmItem> itemData = dataAccess.AvailableFarmItems;

            this.cloneAreaPopup = (GameObject)Instantiate(Resources.Load(areaInfoPopup),
            Vector3.zero, Quaternion.identity);

            this.clonePopUp.SendMessage("PUGameObject", this.cloneAreaPopup);

            UILabel inItemName = cloneAreaPopup.transform.FindChild("FarmItemName").GetComponent<UILabel>();
            UILabel getCoin = cloneAreaPopup.transform.FindChild("GetCoin").transform.FindChild("GetCoinInfo").GetComponent<UILabel>();
            UILabel remainTime = cloneAreaPopup.transform.FindChild("RestTime").GetComponent<UILabel>();
            GameObject rankCoin = cloneAreaPopup.transform.FindChild("RankCoin").gameObject;
            UILabel getRankCoin = rankCoin.transform.FindChild("RankCoinInfo").GetComponent<UILabel>();
            GameObject itemImage = cloneAreaPopup.transform.FindChild("FarmItemImage").gameObject;

            float harvestTime = 0;

            if (touchedAreaMgr.AreaData.State == Area.ItemState.Bud) {
                
                // The label's own text from the prefab serves as the format string, so its {0}
                // placeholder receives the item name; the coin label works the same way.
                inItemName.text = string.Format(inItemName.text, itemData[touchedAreaMgr.AreaData.ItemId.ToString()].Name);
                getCoin.text = string.Format(getCoin.text, touchedAreaMgr.AreaData.AppliPoint.ToString());
                remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで完成", this.calcTime(touchedAreaMgr.AreaData.RemainTime));
                harvestTime = itemData[touchedAreaMgr.AreaData.ItemId.ToString()].PickTime;
            } else {
                // Any state other than Bud shows a placeholder seed name, hides the coin value
                // behind ??? and uses a fixed 60-second span for the progress bar.
                inItemName.text = string.Format(inItemName.text, "なにかの種");
                getCoin.text = string.Format(getCoin.text, "???");
                remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで成長するよ", this.calcTime(touchedAreaMgr.AreaData.RemainTime));
                harvestTime = 60f;
            }

            // The rank-coin row appears only for a positive RankPoint.
            if (touchedAreaMgr.AreaData.RankPoint > 0) {
                rankCoin.SetActive(true);
                getRankCoin.text = string.Format("＋{0}", (touchedAreaMgr.AreaData.RankPoint));
            } else {
                rankCoin.SetActive(false);
            }

            // The bar's span is the item's full growth time and ends at the predicted finish. With
            // RemainTime 30 and a 60-second span, start is now minus 30 s and end is now plus 30
            // s, so now sits halfway between them.
            float remainSeconds = touchedAreaMgr.AreaData.RemainTime;
            DateTime endTime = System.DateTime.Now.AddSeconds(remainSeconds);
            DateTime startTime = endTime.AddSeconds(-harvestTime);

            cloneAreaPopup.transform.FindChild("ProgressBar").GetComponent<ProgressBarTimerController>().setProgress(startTime, endTime);

            // The popup's button sends DisplayUseShortTimePopUp by name to this object, which is
            // why that private method must keep its exact name.
            var btn = cloneAreaPopup.transform.FindChild("Button").GetComponent<UIButtonMessage>();
            btn.target = this.gameObject;
            btn.functionName = "DisplayUseShortTimePopUp";

            // The thumbnail address is a fixed host prefix plus the item file name and a
            // _thumb.png suffix. The image loads in a coroutine and can appear after the popup is
            // already shown.
            string urlString = "http://thumbs.example/" + touchedAreaMgr.AreaData.ItemFileName + "_thumb.png";
            Vector3 tmpVec = new Vector3(itemImage.transform.localPosition.x, itemImage.transform.localPosition.y, itemImage.transform.localPosition.z);
            Vector3 tmpScale = itemImage.transform.localScale;
            StartCoroutine(NGUIImageSetter.ImgSetUrl(urlString, itemImage, tmpVec, tmpVec, tmpScale));

            this.clonePopUp.SendMessage("SetSize", "Small");
            this.clonePopUp.SendMessage("Active", true);

            // Set last, so Update, the time-short callback and the expansion handlers all work on
            // the plot this popup shows; popUpItemState fixes the state that Update compares
            // against.
            selectArea = touchedAreaMgr;
            popUpItemState = (int)touchedAreaMgr.AreaData.State;
        }

        /// <summary>
        /// てにとミイベント区画ポップアップを表示する。
        /// </summary>
        /// <param name="touchedAreaMgr"></param>
        public void displayEventAreaPopup(AreaManager touchedAreaMgr) {
            // Same single-popup guard as displayAreaPopup; this version differs in its prefab, the
            // event point line, the coin icon rules and the rank-coin rule.
            if (cloneAreaPopup != null) {
                return;
            }

            // Event item definitions, keyed by item id string the same way as the normal
            // dictionary.
            Dictionary<string, FarmItem> itemData = dataAccess.AvailableEventFarmItems;

            // イベント用のポップアップ情報を作成
            this.cloneAreaPopup = (GameObject)Instantiate(Resources.Load(eventAreaInfoPopup),
                                                                Vector3.zero,
                                                                Quaternion.identity);

            this.clonePopUp.SendMessage("PUGameObject", this.cloneAreaPopup);

            // 個別UIを取得
            UILabel inItemName = cloneAreaPopup.transform.FindChild("FarmItemName").GetComponent<UILabel>();
            UILabel getCoin = cloneAreaPopup.transform.FindChild("GetCoin").transform.FindChild("GetCoinInfo").GetComponent<UILabel>();
            UILabel remainTime = cloneAreaPopup.transform.FindChild("RestTime").GetComponent<UILabel>();
            GameObject rankCoin = cloneAreaPopup.transform.FindChild("RankCoin").gameObject;
            UILabel getRankCoin = rankCoin.transform.FindChild("RankCoinInfo").GetComponent<UILabel>();
            GameObject itemImage = cloneAreaPopup.transform.FindChild("FarmItemImage").gameObject;
            UILabel getEventFarmPoint = cloneAreaPopup.transform.FindChild("GetFarmPoint").transform.FindChild("GetFarmPointInfo").GetComponent<UILabel>();
            UISprite getCoinSprite = cloneAreaPopup.transform.FindChild("GetCoin/Icon").GetComponent<UISprite>();

            // 初期化バー値初期化
            float harvestTime = 0;

            // For a Bud plot the name, time, span and event points come from the item data, and
            // the coin line then chooses between special points and regular points.
            if (touchedAreaMgr.AreaData.State == Area.ItemState.Bud) {

                // あるアイテムの種を植えている場合ポップアップ情報を更新
                inItemName.text = string.Format(inItemName.text, itemData[touchedAreaMgr.AreaData.ItemId.ToString()].Name);
                remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで完成", this.calcTime(touchedAreaMgr.AreaData.RemainTime));
                harvestTime = itemData[touchedAreaMgr.AreaData.ItemId.ToString()].PickTime;
                getEventFarmPoint.text = string.Format(getEventFarmPoint.text, touchedAreaMgr.AreaData.EffectPoint.ToString());

                // Special points take the place of the regular count only when the item has
                // special points and no regular points. In that case the icon borrows the atlas of
                // the event point icon before its sprite name changes, while the regular case
                // keeps the current atlas and uses IconPero.
                if (touchedAreaMgr.AreaData.SpecialEffectPoint > 0 && touchedAreaMgr.AreaData.AppliPoint <= 0) {
                    // イベントコインのカウント
                    getCoin.text = string.Format(getCoin.text, touchedAreaMgr.AreaData.SpecialEffectPoint.ToString());
                    getCoinSprite.atlas = getEventFarmPoint.transform.parent.FindChild("Icon").GetComponent<UISprite>().atlas;
                    getCoinSprite.spriteName = "IconEvePickUpPt_p";
                } else {
                    // ペロのカウント
                    getCoin.text = string.Format(getCoin.text, touchedAreaMgr.AreaData.AppliPoint.ToString());
                    getCoinSprite.spriteName = "IconPero";
                }
            } else {

                // なにかの種を植えている場合ポップアップ情報を更新
                inItemName.text = string.Format(inItemName.text, "なにかの種");
                getCoin.text = string.Format(getCoin.text, "???");
                remainTime.text = string.Format("[F2618F]あと{0}[5c4a54]\nで成長するよ", this.calcTime(touchedAreaMgr.AreaData.RemainTime));
                harvestTime = 60f;
                getEventFarmPoint.text = string.Format(getEventFarmPoint.text, "???");

                // With no item data shown, the icon choice rests on SpecialEffectPoint alone, and
                // the count stays hidden as ???.
                if (touchedAreaMgr.AreaData.SpecialEffectPoint > 0) {
                    getCoinSprite.atlas = getEventFarmPoint.transform.parent.FindChild("Icon").GetComponent<UISprite>().atlas;
                    getCoinSprite.spriteName = "IconEvePickUpPt_p";
                } else {
                    getCoinSprite.spriteName = "IconPero";
                }
            }

            // アイテムサイズの調整
            StartCoroutine(Helper.ResizeSprite(getCoinSprite, false));

            // The rank-coin row is hidden whenever special points exist, even when RankPoint is
            // positive.
            if (touchedAreaMgr.AreaData.RankPoint > 0 && touchedAreaMgr.AreaData.SpecialEffectPoint <= 0) {
                // ランクポイントがある場合
                rankCoin.SetActive(true);
                getRankCoin.text = string.Format("＋{0}", (touchedAreaMgr.AreaData.RankPoint));
            } else {
                // ランクポイントが0
                rankCoin.SetActive(false);
            }

            // Same progress calculation as the normal popup: the span ends RemainTime seconds from
            // now.
            float remainSeconds = touchedAreaMgr.AreaData.RemainTime;
            DateTime endTime = System.DateTime.Now.AddSeconds(remainSeconds);
            DateTime startTime = endTime.AddSeconds(-harvestTime);

            cloneAreaPopup.transform.FindChild("ProgressBar").GetComponent<ProgressBarTimerController>().setProgress(startTime, endTime);
            // 時短ボタンのアクション設定
            var btn = cloneAreaPopup.transform.FindChild("Button").GetComponent<UIButtonMessage>();
            btn.target = this.gameObject;
            btn.functionName = "DisplayUseShortTimePopUp";

            string urlString = "http://thumbs.example/" + touchedAreaMgr.AreaData.ItemFileName + "_thumb.png";
            Vector3 tmpVec = new Vector3(itemImage.transform.localPosition.x, itemImage.transform.localPosition.y, itemImage.transform.localPosition.z);
            Vector3 tmpScale = itemImage.transform.localScale;
            StartCoroutine(NGUIImageSetter.ImgSetUrl(urlString, itemImage, tmpVec, tmpVec, tmpScale));

            clonePopUp.SendMessage("SetSize", "Small");
            clonePopUp.SendMessage("Active", true);

            selectArea = touchedAreaMgr;
            popUpItemState = (int)touchedAreaMgr.AreaData.State;
        }

        ///<summary> 時短アイテム使用画面を表示する</summary>
        private void DisplayUseShortTimePopUp()
        {
            // A new item panel is created on each call, and its result comes back through the
            // UseTimeShortItemFinish method named here.
            GameObject itemPop = (GameObject)Instantiate(Resources.Load(timeShortPopup),
            Vector3.zero, Quaternion.identity);
            itemPop.GetComponent<UseTimeShortItemWindowController>().SetCallBack(gameObject, "UseTimeShortItemFinish");
            // RemainTime is cut to whole seconds for the panel; selectArea must already hold the
            // plot that the info popup showed.
            itemPop.GetComponent<UseTimeShortItemWindowController>().SetParam((int)selectArea.AreaData.RemainTime,Config.TimeShortScreenType.TownFarm,selectArea.AreaData.TownFarmId, selectArea.IsEventArea);
            cloneLargePopUp.SendMessage("PUGameObject", itemPop);

            // The item panel shows inside the large dialog, above the info popup that stays open
            // underneath.
            cloneLargePopUp.SendMessage("Active", true);
        }

        /// <summary>(コールバック関数)時短のアイテム使用完了したときに呼ばれる</summary>
        private void UseTimeShortItemFinish(IDictionary timeShortParam)
        {
            Debug.Log("UseTimeShortItemFinish");
            int effectPoint = Convert.ToInt32(timeShortParam["effect_point"]);

            // An effect of zero or less only closes the dialogs. The plot's AreaId is passed as
            // areaNumber, so an AreaId of 0 or less would make TimeSaving shorten every open plot.
            if (effectPoint > 0)
            {
                TimeSaving(effectPoint, selectArea.AreaId, selectArea.IsEventArea);
            }
            // Both the item panel's dialog and the info dialog close whatever the effect was.
            cloneLargePopUp.SendMessage("Close");
            clonePopUp.SendMessage("Close");
        }

        /// <summary>
        /// 畑拡張ダイヤログを表示する。
        /// </summary>
        private void displayFarmExpansion() {

            // The yes and no buttons call OnFarmExpansion and cloneExchangePopUpClose on this
            // object by name. The dialog is hidden, rewired and relabelled, then shown again.
            string str = string.Format("[F2618F]畑の開放\n\nラブダイヤ【{0}】[5c4a54]で\n畑を拡げますか？",
                                        farmExchangeCoinCount.ToString());
            this.cloneExchangePopUp.SendMessage("Active", false);
            this.cloneExchangePopUp.SendMessage("PUYesButtonMethodSetter", "OnFarmExpansion");
            this.cloneExchangePopUp.SendMessage("PUNoButtonMethodSetter", "cloneExchangePopUpClose");
            this.cloneExchangePopUp.SendMessage("PUYNButton", this.gameObject);
            this.cloneExchangePopUp.SendMessage("PULabel", str);
            this.cloneExchangePopUp.SendMessage("SetSize", "Medium");
            this.cloneExchangePopUp.SendMessage("Active", true);
        }

        /// <summary>
        /// 畑拡張、はいの選択イベント
        /// </summary>
        private void OnFarmExpansion() {
            // The request carries only the payment type, set from the enum member name; the price
            // in farmExchangeCoinCount is not sent, and nothing here waits for the response.
            dataAccess.CallApi = EXPANSION_API_NAME;
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            sendData.Add("payment_type", FarmConfig.PaymentType.exchange_coin.ToString());
            dataAccess.SendData = sendData;
            dataAccess.ApiBegin(false);
        }

        /// <summary>
        /// 畑拡張成功時のメッセージ表示
        /// </summary>
        public void DisplayFarmExpansionSuccess() {
            // Closes the confirmation, turns clonePopUp into an OK message whose button calls
            // Close on the dialog itself, then opens the plot held in selectArea.
            this.cloneExchangePopUp.SendMessage("Close");
            this.clonePopUp.SendMessage("Active", false);
            this.clonePopUp.SendMessage("PUOkButtonMethodSetter", "Close");
            this.clonePopUp.SendMessage("PUOkButton", this.clonePopUp);
            this.clonePopUp.SendMessage("PULabel", "畑を拡張しました！");
            this.clonePopUp.SendMessage("SetSize", "Medium");
            this.clonePopUp.SendMessage("Active", true);
            exchangeAreaOpen();
        }

        /// <summary>
        /// 畑拡張失敗時のメッセージ表示
        /// </summary>
        public void DisplayFarmExpansionInsufficient() {
            // The shared dialog becomes a yes/no prompt: yes goes through OnConfirmPayment to the
            // shop, and no only closes it.
            this.cloneExchangePopUp.SendMessage("Close");
            this.clonePopUp.SendMessage("Active", false);
            this.clonePopUp.SendMessage("PUYesButtonMethodSetter", "OnConfirmPayment");
            this.clonePopUp.SendMessage("PUNoButtonMethodSetter", "clonePopUpClose");
            this.clonePopUp.SendMessage("PUYNButton", this.gameObject);
            this.clonePopUp.SendMessage("PULabel", "ラブダイヤが足りません\nショップでラブダイヤを購入しますか？");
            this.clonePopUp.SendMessage("SetSize", "Medium");
            this.clonePopUp.SendMessage("Active", true);
        }

        /// <summary>
        /// 畑拡張ダイヤログクローズ
        /// </summary>
        private void cloneExchangePopUpClose() {
            this.cloneExchangePopUp.SendMessage("Close");
        }

        /// <summary>
        /// 畑拡張に必要なコインの枚数指定
        /// </summary>
        /// <param name="coinCount"></param>
        public void SetFarmExchangeCoinCount(int coinCount) {
            // Affects only expansion dialogs built after this call, since the text is formatted
            // when the dialog opens.
            this.farmExchangeCoinCount = coinCount;
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        private void clonePopUpClose() {
            this.clonePopUp.SendMessage("Close");
        }

        /// <summary>
        /// 購入画面を開く
        /// </summary>
        private void OnConfirmPayment() {
            // ポップアップを閉じる
            clonePopUp.SendMessage("Close");
            // 購入画面を開く
            GameObject shopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
            // The instance is renamed to drop Unity's "(Clone)" suffix and is set up through
            // SetDataShopCategory before the shop screen is created.
            shopCategoryData.name = "ShopCategoryData";
            shopCategoryData.GetComponent<ShopCategoryData>().SetDataShopCategory(4, 1);

            GameObject clone = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
            clone.name = "ShopTop";
            clone.layer = 0;
            clone.transform.parent = MenuAnchor.transform;
            // The shop screen goes under MenuAnchor at z -200, a different depth from the dialogs
            // at -90 and -150.
            clone.transform.localPosition = new Vector3(0f, 0f, -200f);
            clone.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        /// <summary>
        /// イベント畑拡張ダイヤログを表示する。
        /// </summary>
        private void displayEventUnopenAreaPopUp() {
            // Same dialog as displayFarmExpansion, except that yes calls OnEventFarmExpansion, so
            // the API name is the only difference that reaches the request.
            string str = string.Format("[F2618F]畑の開放\n\nラブダイヤ【{0}】[5c4a54]で\n畑を拡げますか？",
                                        farmExchangeCoinCount.ToString());
            this.cloneExchangePopUp.SendMessage("Active", false);
            this.cloneExchangePopUp.SendMessage("PUYesButtonMethodSetter", "OnEventFarmExpansion");
            this.cloneExchangePopUp.SendMessage("PUNoButtonMethodSetter", "cloneExchangePopUpClose");
            this.cloneExchangePopUp.SendMessage("PUYNButton", this.gameObject);
            this.cloneExchangePopUp.SendMessage("PULabel", str);
            this.cloneExchangePopUp.SendMessage("SetSize", "Medium");
            this.cloneExchangePopUp.SendMessage("Active", true);
        }
        
        /// <summary>
        /// イベント畑拡張、はいの選択イベント
        /// </summary>
        private void OnEventFarmExpansion() {
            // Same payload as the normal expansion; only the API name differs.
            dataAccess.CallApi = EVENT_EXPANSION_API_NAME;
            Dictionary<string, object> sendData = new Dictionary<string, object>();
            sendData.Add("payment_type", FarmConfig.PaymentType.exchange_coin.ToString());
            dataAccess.SendData = sendData;
            dataAccess.ApiBegin(false);
        }
        
        /// <summary>
        /// イベント畑拡張成功時のメッセージ表示
        /// </summary>
        public void DisplayEventFarmExpansionSuccess() {
            // Identical to the normal success handler; exchangeAreaOpen uses
            // selectArea.IsEventArea to pick the event list and key format.
            this.cloneExchangePopUp.SendMessage("Close");
            this.clonePopUp.SendMessage("Active", false);
            this.clonePopUp.SendMessage("PUOkButtonMethodSetter", "Close");
            this.clonePopUp.SendMessage("PUOkButton", this.clonePopUp);
            this.clonePopUp.SendMessage("PULabel", "畑を拡張しました！");
            this.clonePopUp.SendMessage("SetSize", "Medium");
            this.clonePopUp.SendMessage("Active", true);
            exchangeAreaOpen();
        }


        /// <summary>
        /// 消費時間を計算する。
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string calcTime(float time) {
            // Worked example: 3725.9 is cut to 3725, so sec = 5, tmpMin = 62, min = 2, and tmpMin
            // becomes 1, giving hour = 1 and "01:02:05". Hours do not wrap at 24: 90000 gives
            // "25:00:00".
            int sec = 0;
            int min = 0;
            int hour = 0;

            // 残時間算出
            // [秒]出力
            sec = (int)time % 60;

            // 分単位の取得
            //（1）端数切り捨て
            //（2）１分＝６０秒なので６０で割る
            int tmpMin = (int)time / 60;
            
            // [分]出力
            if (tmpMin > 0) {
                
                // 60分で余りを算出
                min = tmpMin % 60;

                //（1）端数切り捨て
                //（2）６０分＝１時間なので６０で割る
                tmpMin = tmpMin / 60;
                
                // [時]出力
                if (tmpMin > 0) {
                    hour = tmpMin;
                }
            }

            // 数値をもとに文字列を作る
            string timeStr = string.Format("{0}:{1}:{2}", hour.ToString("D2"), min.ToString("D2"), sec.ToString("D2"));

            return timeStr;
        }

        /// <summary>
        /// エリアを開く
        /// </summary>
        private void exchangeAreaOpen() {

            // ローカル情報の更新
            selectArea.ExchangeArea();

            // 次のエリア区画ラベルに情報を反映
            string openAreaName = string.Empty;
            // The opened plot is marked in its active list, and the following number becomes the
            // next plot offered for sale: AreaId 7 gives Area_008, the first plot of the second
            // panel. selectArea must be set, as AreaTouched does for unopened plots.
            if (!selectArea.IsEventArea) {
                this.AreaActiveLists[selectArea.AreaId.ToString()] = true;
                openAreaName = string.Format(areaFormat, selectArea.AreaId + 1);
            } else {
                this.EventAreaActiveLists[selectArea.AreaId.ToString()] = true;
                openAreaName = string.Format(this.eventAreaFormat, selectArea.AreaId + 1);
            }
            
            // For the last plot no next key exists, and nothing more changes.
            if (this.areaTables.ContainsKey(openAreaName)) {
                AreaManager nextAreaMgr = this.areaTables[openAreaName].GetComponent<AreaManager>();
                nextAreaMgr.IsAvailable = true;
                nextAreaMgr.collider.enabled = true;
                if (!selectArea.IsEventArea) {
                    // The next plot gets the unopened state of its own kind, so touching it opens
                    // the matching expansion dialog.
                    nextAreaMgr.AreaData.OpenState = Area.AreaOpenState.Unopen;
                } else {
                    nextAreaMgr.AreaData.OpenState = Area.AreaOpenState.EventUnopen;
                }
                nextAreaMgr.UpdateFarmItemImage();
            }

        }


        /// <summary>
        /// 区画情報を設定する。
        /// </summary>
        /// <param name="areaId">区画ID。</param>
        /// <param name="areaData">区画情報。</param>
        /// <param name="isAvailable">利用可能かどうか。</param>
        /// <param name="item">区域内アイテム情報。</param>
        public void setParam(string areaId, IDictionary areaData, bool isAvailable, FarmItem item, bool isEventArea, Area.AreaOpenState openState) {
            // areaId is the plot number as text, and the event flag only picks the key prefix:
            // "11" with isEventArea gives EventArea_011. A key that is not registered is ignored
            // without any error.
            string areaOffset = string.Format(this.areaFormat, Convert.ToInt32(areaId));
            if (isEventArea) {
                areaOffset = string.Format(eventAreaFormat, Convert.ToInt32(areaId));
            }
            if (this.areaTables.ContainsKey(areaOffset)) {
                // Every registered plot is wired so its button sends OnArea to this controller,
                // whatever its state.
                UIButtonMessage btn = this.areaTables[areaOffset].GetComponent<UIButtonMessage>();
                if (btn != null) {
                    btn.target = this.gameObject;
                    btn.functionName = "OnArea";
                }
                
                AreaManager areaMgr = this.areaTables[areaOffset].GetComponent<AreaManager>();
                areaMgr.SetAtlasTownFarm(AtlasTownFarm);
                //通常エリアの場合
                if (openState == Area.AreaOpenState.Open) {
                    areaMgr.IsAvailable = isAvailable;
                    areaMgr.AreaId = Convert.ToInt32(areaId);
                    if (isEventArea == true) {
                        areaMgr.AreaData.TownFarmId = Convert.ToInt32(areaData["u_fes_town_farm_id"]);
                    } else {
                        areaMgr.AreaData.TownFarmId = Convert.ToInt32(areaData["u_town_farm_id"]);
                    }
                    areaMgr.AreaData.ItemId = Convert.ToInt32(areaData["farm_item_id"]);
                    areaMgr.AreaData.AppliPoint = item.AppliPoint;
                    areaMgr.AreaData.State = (Area.ItemState)(Area.ItemState)Enum.ToObject(typeof(Area.ItemState), Convert.ToInt32(areaData["farm_item_status"]));
                    areaMgr.AreaData.RemainTime = Convert.ToInt32(areaData["rest_time"]);
                    // complete_time is read as a tick count for the DateTime constructor.
                    areaMgr.AreaData.RemainTimeDateTime = new System.DateTime(Convert.ToInt64(areaData["complete_time"]));
                    areaMgr.AreaData.RankPoint = item.RankCoin;
                    areaMgr.AreaData.ItemFileName = item.ItemFileName;
                    areaMgr.IsEventArea = isEventArea;
                    areaMgr.AreaData.EffectPoint = item.EventPoint;
                    areaMgr.AreaData.SpecialEffectPoint = item.SpecialEventPoint;
                    // A grown item takes its rank points from dataAccess instead of from the item
                    // definition.
                    if (areaMgr.AreaData.State == Area.ItemState.Growth) {
                        areaMgr.AreaData.RankPoint = dataAccess.GetFarmRankCoin();
                    }
                //開放カウント用のエリアの場合    
                } else {
                    // For any other open state, earlier item fields are kept and only
                    // availability, id, event flag and rank points are updated.
                    areaMgr.IsAvailable = isAvailable;
                    areaMgr.AreaId = Convert.ToInt32(areaId);
                    areaMgr.IsEventArea = isEventArea;
                    areaMgr.AreaData.RankPoint = dataAccess.GetFarmRankCoin();
                }
                // The collider follows isAvailable, so a plot that is not available cannot be
                // touched.
                if (isAvailable) {
                    areaMgr.collider.enabled = true;
                } else {
                    areaMgr.collider.enabled = false;
                }
                // OpenState is written after all other fields and right before the image refresh,
                // so UpdateFarmItemImage sees the complete data.
                areaMgr.AreaData.OpenState = openState;
                areaMgr.UpdateFarmItemImage();
            }
        }

        /// <summary>
        /// てにとミイベントモードにセットする
        /// </summary>
        /// <param name="isEvent"></param>
		public void SetActiveEventFarm(bool isEvent){
			EventFarmAreaParent.SetActive(isEvent);
		}

        /// <summary>指の表示されている畑のアイコンの指を削除する</summary>
        public void DeleteAreaFingerIcon()
        {
            // Covers normal plots only; the literal format here is the same as areaFormat.
            AotSafe.ForEach(AreaActiveLists.Keys, (areaId) =>
                     {
                         if (AreaActiveLists[areaId])
                         {
                             string areaOffset = string.Format("Area_{0:D3}", Convert.ToInt32(areaId));
                             areaTables[areaOffset].GetComponent<AreaManager>().DeleteFingerIcon();
                         }
                     });
        }

        /// <summary>
        /// Stored values are DateTime ticks written as decimal strings; a stored value that is not
        /// numeric would make Convert.ToInt64 throw.
        /// </summary>
        private DateCheckType CompareWithReservedDate(string prefsKey, DateTime dateTime)
        {
            if (!PlayerPrefs.HasKey(prefsKey))
            {
                return DateCheckType.NoData;
            }
            // Further means strictly later; an equal date counts as Nearer and is not written.
            if (dateTime.Ticks > Convert.ToInt64(PlayerPrefs.GetString(prefsKey)))
            {
                return DateCheckType.Further;
            }
            return DateCheckType.Nearer;
        }

        /// <summary>
        /// ホームボタン用の回収時間を更新する
        /// </summary>
        /// <param name="dtNextTapDate"></param>
        public void UpdateEventHarvestTime(DateTime dtNextTapDate, bool forceUpdateFlag)
        {
            // A forced write replaces the stored date even with an earlier one; without the flag
            // the stored date can only move later.
            if (forceUpdateFlag)
            {
                PlayerPrefs.SetString("all_dalsanix_harvest_date", dtNextTapDate.Ticks.ToString());
                return;
            }
            switch (CompareWithReservedDate("all_dalsanix_harvest_date", dtNextTapDate))
            {
                case DateCheckType.NoData:
                case DateCheckType.Further:
                    PlayerPrefs.SetString("all_dalsanix_harvest_date", dtNextTapDate.Ticks.ToString());
                    break;
                case DateCheckType.Nearer:
                default:
                    break;
            }
        }

        /// <summary>
        /// ホームボタン用の回収時間を更新する
        /// </summary>
        public void UpdateEventHarvestAll()
        {
            // Runs only when the loaded scene index is 35; in any other scene the stored date is
            // left as it is.
            if (Application.loadedLevel != 35)
            {
                return;
            }

            // new DateTime() is the minimum value and also means "nothing found", so any real
            // future time replaces it.
            DateTime furthestDate = new DateTime();
            DateTime tempDate = new DateTime();

            GameObject areaData = null;
            double remainigTime = 0;

            // 一番遅い回収可能日付を割り出す
            AotSafe.ForEach(EventAreaActiveLists.Keys, (areaId) =>
                            {
                                if (EventAreaActiveLists[areaId])
                                {
                                    string areaOffset = string.Format(eventAreaFormat, Convert.ToInt32(areaId));
                                    areaData = areaTables[areaOffset];
                                    remainigTime = areaData.GetComponent<AreaManager>().GetRemainingHarvestTime();
                                    // Plots with no remaining time are skipped; each other plot
                                    // gives now plus its remaining seconds, and the latest of
                                    // these is kept.
                                    if (remainigTime > 0)
                                    {
                                        DateTime now = System.DateTime.Now;
                                        tempDate = now.AddSeconds(remainigTime);

                                        if (tempDate > furthestDate)
                                        {
                                            // 値を更新する
                                            furthestDate = tempDate;
                                        }
                                    }
                                }
                            });

            // 時間が取れなかったら初期化する
            if (furthestDate != new DateTime())
            {
                // The forced write lets the rebuilt date move earlier, e.g. after time shortening;
                // when no open event plot is still growing, the key is deleted instead.
                UpdateEventHarvestTime(furthestDate, true);
            }
            else
            {
                PlayerPrefs.DeleteKey("all_dalsanix_harvest_date");
            }
        }

        /// <summary>
        /// イベントの背景、背景の矢印を設定する。
        /// </summary>
        /// <param name="path1">背景１。</param>
        /// <param name="path2">背景２。</param>
        /// <param name="arrow1">背景矢印１。</param>
        /// <param name="arrow2">背景矢印２。</param>
        public IEnumerator SetEventFarmBackground(string path1, string path2, string arrow1, string arrow2) {
			// The caller must start this coroutine. It adds a helper component, queues the four
			// sprite loads, and then polls once per frame until the helper reports that it is
			// done.
			WebBaseSceneCreater webBaseSceneCreater = this.gameObject.AddComponent<WebBaseSceneCreater>();

            webBaseSceneCreater.AddSpriteObjectsInfoList(path1, EventFarmBackground1, false, true);
            webBaseSceneCreater.AddSpriteObjectsInfoList(path2, EventFarmBackground2, false, true);
            webBaseSceneCreater.AddSpriteObjectsInfoList(arrow1, EventFarmBackgroundArrow1, false, true);
            webBaseSceneCreater.AddSpriteObjectsInfoList(arrow2, EventFarmBackgroundArrow2, false, true);

            StartCoroutine(webBaseSceneCreater.CreateStart());

            while (!webBaseSceneCreater.isDone()) {
                yield return null;
            }

            // Destroy removes the first WebBaseSceneCreater found on this object, and the tips
            // object is hidden only after all four images have finished.
            Destroy(this.gameObject.GetComponent<WebBaseSceneCreater>());

            EventTownFarmTips.SetActive(false);
        }
	}
}
