/*
 * Turns farm server responses into game state and screen updates, and runs a retrying queue of
 * send-only requests. ApiFinish receives every reply and, based on callApi, routes it to a parser
 * that builds the crop tables, area setup, pet, fever and event data and passes them to the farm,
 * area and pet controllers on the same GameObject. A normal farm list reply that flags an event
 * farm starts the event list request, whose reply comes back through ApiFinish to
 * setEventReceiveData. LotNextFarmItem and LotNextEventFarmItem draw crops from the tables those
 * parsers fill, so they only give results after a list reply has loaded.
 */
using UnityEngine;
using static Config;
using System;
using System.Collections;
using System.Collections.Generic;
using FarmItem = Dalsanix.FarmMate.FarmItem;
using Dalsanix.Story.Mission;

namespace Town.Farm
{
	public class TownFarmDataAccess : BaseDataAccess
	{
		/// <summary>
		/// Awake looks these up on this same GameObject, so all three controllers must be attached
		/// beside this component.
		/// </summary>
		private TownFarmController farmController;
		private TownFarmAreaController areaController;
		private TownFarmPetController petContorller;
		
		/// <summary>
		/// Prefab cloned once per send-only request; it must carry a DataTranceiverSendOnly
		/// component.
		/// </summary>
		public GameObject DataTranceiverSendOnlyPref;
		private DataTranceiverSendOnly tranceiverSendOnly;
		
		/// <summary>
		/// Non-generic FIFO of DataTranceiverSendOnly; only its head is ever started, so requests
		/// go one at a time in the order they were queued.
		/// </summary>
		private Queue apiQueue;
		/// <summary>
		/// Cleared at the start of each processQueue pass, then filled with the transceivers that
		/// pass removed after a Success.
		/// </summary>
		private List<DataTranceiverSendOnly> unUsedTranceiver;
		
		//種のランクコイン
		private int seedRankPoint;
				
		/// <summary>
		/// Normal-farm crop table keyed by the item id as a string, as read from farm_item_info;
		/// lookups elsewhere use ItemId.ToString() to find entries.
		/// </summary>
		public Dictionary<string, FarmItem> AvailableFarmItems {
			get;
			set;
		}
		
		/// <summary>
		/// Event-farm crop table, filled by setEventReceiveData with the same keying as
		/// AvailableFarmItems.
		/// </summary>
		public Dictionary<string, FarmItem> AvailableEventFarmItems{
			get;
			set;
		}
		
		/// <summary>
		/// Set only when a list reply includes pet_list; updatePetData writes into it, so it needs
		/// a pet from an earlier list reply.
		/// </summary>
		public Pet PetInfo {
			get;
			set;
		}
		/// <summary>
		/// Prefab cloned on every event list reply and renamed to DalsanixMissionCheckController.
		/// </summary>
		public GameObject EventMissionCheckController;
		/// <summary>
		/// Shared by both parsers so one fever controller is created under Anchor and reused;
		/// Unity's null check also recreates it after it has been destroyed.
		/// </summary>
		private GameObject feverCheck;
		
		/// <summary>
		/// Creates the containers here so the properties and queue are non-null before any reply or
		/// request arrives.
		/// </summary>
		private void Awake() {
			farmController = gameObject.GetComponent<TownFarmController>();
			areaController = gameObject.GetComponent<TownFarmAreaController>();
			petContorller = gameObject.GetComponent<TownFarmPetController>();
			apiQueue = new Queue();
			unUsedTranceiver = new List<DataTranceiverSendOnly>();
			AvailableFarmItems = new Dictionary<string,FarmItem>();
			AvailableEventFarmItems = new Dictionary<string, FarmItem>();
		}
		
		/// <summary>
		/// Builds a transceiver for apiName and starts it at once only if nothing is ahead of it;
		/// otherwise it waits in the queue until a processQueue pass brings it to the head.
		/// </summary>
		public void setSendOnlyApiData(string apiName, IDictionary sendData)
		{
			GameObject obj = (GameObject)Instantiate(DataTranceiverSendOnlyPref, Vector3.zero, Quaternion.identity);
			DataTranceiverSendOnly tranceiver = obj.GetComponent<DataTranceiverSendOnly>();
			tranceiver.SetApi(apiName);
			tranceiver.SendData = sendData;
			
			// The empty-queue branch and the drained-queue branch both start the new request right
			// away, so it never sits idle behind nothing.
			if (apiQueue.Count == 0) {
				tranceiver.StartTranceive();
			}
			else {
				processQueue();
				if (apiQueue.Count == 0) {
					tranceiver.StartTranceive();
				}
			}
			
			// Queued after any start so it is tracked and later cleared or retried by processQueue
			// like the rest.
			apiQueue.Enqueue(tranceiver);
		}
		
		/// <summary>
		/// Pops finished requests off the head, disposes successes, moves failures to the back,
		/// then makes sure the new head is running. Example: queue [A success, B error, C in
		/// progress] leaves [C, B], with C left running and B waiting for a retry.
		/// </summary>
		public void processQueue()
		{
			unUsedTranceiver.Clear();
			// Peek throws on an empty queue, so callers must only call this while requests are
			// pending.
			var tranceiver = (DataTranceiverSendOnly)apiQueue.Peek();
			// Caps the pass at the starting length so failed requests moved to the back cannot
			// keep the loop spinning forever.
			int remaining = apiQueue.Count;
			while(remaining > 0 && tranceiver.IsDone()){
				remaining--;
				tranceiver = (DataTranceiverSendOnly)apiQueue.Dequeue();
				if (tranceiver.TranceiveStatus == TranceiveStatus.Success) {
					tranceiver.DestoyTranceiver();
					unUsedTranceiver.Add(tranceiver);
				}
				else if (tranceiver.TranceiveStatus == TranceiveStatus.Error || tranceiver.TranceiveStatus == TranceiveStatus.TimeOut) {
					// Error and TimeOut requests go to the back and are started again once they
					// reach the head.
					apiQueue.Enqueue(tranceiver);
				}
				
				// Everything succeeded, so nothing is left to start.
				if (apiQueue.Count == 0) {
					return;
				}
				tranceiver = (DataTranceiverSendOnly)apiQueue.Peek();
			}
			
			// Starts a waiting or failed head; a head already in progress (During) is left alone
			// so it is not sent twice.
			if (tranceiver.TranceiveStatus != TranceiveStatus.During) {
				tranceiver.StartTranceive();
			}
			
		}
		
		
		/// <summary>
		/// Does nothing on a null reply. A farm list reply with time_agreement false only opens the
		/// agreement dialog and skips every save and the status refresh below.
		/// </summary>
		protected override void ApiFinish(IDictionary receiveData)
		{	
				if (receiveData != null) {
					if (callApi == "town_farm_list_api" && !Convert.ToBoolean(receiveData["time_agreement"])) {
						farmController.DisplayTimeAgreement();
					}
					else {
						// ユーザ個別情報のペルシスタンスストレージへの保存
						PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
						PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData["stamina"]));
						PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receiveData["exchange_coin"]));
						
						// Unrecognised api names fall through with only the shared counters saved
						// and the status bar refreshed.
						switch(callApi) {
						case "town_farm_list_api":
							PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));
							setReceiveData(receiveData);
							Resources.UnloadUnusedAssets();
							break;
						case "dalsanix_town_farm_list_api":
							setEventReceiveData(receiveData);
							break;
						case "town_farm_touch_pet_api":
							updatePetData(receiveData);
							break;
						case "town_farm_expansion_api":
							setExpansionResult(receiveData);
							break;
						case "dalsanix_town_farm_expansion_api":
							setEventExpansionResult(receiveData);
							break;
						}
						
						// Runs after every handled reply so the window's status display shows the
						// counters just written to PlayerPrefs.
						GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
					}
				}
		}
		
		/// <summary>
		/// Weighted draw: each item's id is added Odds times, then one slot is picked at random.
		/// Example: item 10 with odds 3 and item 20 with odds 1 give [10,10,10,20]; Range(0,4)
		/// returns 0–3, so item 10 comes out three times in four. It needs at least one item with
		/// positive odds, or the list index fails.
		/// </summary>
		public FarmItem LotNextFarmItem() {
			
			// 該当分布表をループする
			// 種のID一つにつき、オッズの数handListに入れる
			int denominator = 0; //母数 
			List<int> randomList = new List<int>();
			AotSafe.ForEach(AvailableFarmItems.Keys, farmItemId => {
				FarmItem farm = AvailableFarmItems[farmItemId];
				
				denominator += farm.Odds;
				
				// オッズ分のアイテムのIDをPush
				for (int i = 0; i < farm.Odds; i++) {
					randomList.Add(farm.ItemId);
				}
			});
			
			// listの中で乱数で出す
			int randam = UnityEngine.Random.Range(0, denominator);
			
			//randomListからAvailableFarmItemsを抜きだして返す。
			return AvailableFarmItems[randomList[randam].ToString()];
		}
		
		/// <summary>
		/// Same weighted draw as LotNextFarmItem, taken from the event crop table.
		/// </summary>
		public FarmItem LotNextEventFarmItem()
		{
			int denominator = 0; //母数 
			List<int> randomList = new List<int>();
			AotSafe.ForEach(AvailableEventFarmItems.Keys, farmItemId => {
				FarmItem farm = AvailableEventFarmItems[farmItemId];
				denominator += farm.Odds;
				for (int i = 0; i < farm.Odds; i++) {
					randomList.Add(farm.ItemId);
				}
			});
			int randam = UnityEngine.Random.Range(0, denominator);
			
			return AvailableEventFarmItems[randomList[randam].ToString()];
		}
		
		
		/// <summary>
		/// Order matters here: the crop table is built before the areas because an area that is
		/// growing a crop looks it up by id, and pet, avatar, fever and promotion data are then
		/// applied before the event or normal path is chosen.
		/// </summary>
		private void setReceiveData(IDictionary receiveData)
		{
			// エリアの開通状態のセット
			IDictionary areaAcitiveInfo = (IDictionary)receiveData["box_info"];
			// ボックスで栽培中の情報　key:areaId, value:activeFlg, farm_item_id
			IDictionary boxFarmItemList = (IDictionary)receiveData["box_farm_item_list"];
			
			// ペットゲット
			IDictionary pet_list = (IDictionary)receiveData["pet_list"];
			
			// 作物(設定定数)を作る
			IDictionary farmItems = (IDictionary)receiveData["farm_item_info"]; 	
			AotSafe.ForEach(farmItems.Keys, (string itemId) => {
				IDictionary farm = (IDictionary)farmItems[itemId];
				FarmItem item = new FarmItem();
				item.ItemId = Convert.ToInt32(itemId);
				item.Name = farm["farm_item_name"].ToString();
				item.AppliPoint = Convert.ToInt32(farm["get_coin"]);
				item.Odds = Convert.ToInt32(farm["odds"]);
				item.PickTime = Convert.ToInt32(farm["pick_time"]);
				item.RankCoin = Convert.ToInt32(farm["rank_coin"]);
				item.ItemFileName = farm["item_file_name"].ToString();
				AvailableFarmItems.Add(itemId, item);
				// Overwritten on each loop pass, so GetFarmRankCoin returns the RankCoin of
				// whichever item the dictionary lists last.
				seedRankPoint = item.RankCoin;
			});
			
			// 取得したユーザ情報をもとに作る。
			IDictionary<string, bool> areaActiveLists = new Dictionary<string, bool>();
			// Lets only the first closed area in key order be offered for expansion. Example:
			// {1:true, 2:false, 3:false} gives area 2 Unopen but active (the expansion slot), and
			// area 3 Unopen and inactive.
			bool isExtensionArea = true;
			AotSafe.ForEach(areaAcitiveInfo.Keys, (string areaId) => {
				
				Area.AreaOpenState areaOpenState = Area.AreaOpenState.Open;
				bool isActive = Convert.ToBoolean(areaAcitiveInfo[areaId]);
				areaActiveLists.Add(areaId, isActive);
				
				if (!isActive) {
					areaOpenState = Area.AreaOpenState.Unopen;
					
					// 該当のエリアが未開通だった場合、開通可能エリアとして設定する
					if (isExtensionArea) {
						// Only the value passed to setParam changes; areaActiveLists already holds
						// the server's false for this area.
						isActive = true;
						isExtensionArea = false;
					}
				}
				
				// このエリアに栽培中の作物情報
				IDictionary farmNowInfo = (boxFarmItemList.Contains(areaId)) ? (IDictionary)boxFarmItemList[areaId] : null;
				// An area with no growing entry gets id 0 and an empty FarmItem rather than null.
				int farmItemId = (farmNowInfo != null) ? Convert.ToInt32(farmNowInfo["farm_item_id"]) : 0;
				FarmItem farmItem = new FarmItem();
				if (farmItemId != 0) {
					farmItem = AvailableFarmItems[farmItemId.ToString()];
				}
				
				// エリアのセットアップ				
				areaController.setParam(areaId, farmNowInfo, isActive, farmItem, false, areaOpenState);
			});
			// Keeps the server's raw open flags, without the expansion-slot override.
			areaController.AreaActiveLists = areaActiveLists;
			
			areaController.SetFarmExchangeCoinCount(Convert.ToInt32(receiveData["farm_expansion_coin_count"]));
			
			bool isEventFarm = Convert.ToBoolean(receiveData["dalsanix_farm_flag"]);
			// Saves the bool as 1 or 0.
			PlayerPrefs.SetInt("dalsanix_farm_flag", Convert.ToInt32(isEventFarm));
			
			// get pet info
			if (pet_list != null) {
				Debug.Log("TownFarmDataAccess SetPetData");
				// Skipped when pet_list is absent, leaving PetInfo as it was.
				int user_pet_id = Convert.ToInt32(pet_list["avatar_pet_id"]);
				int petType = Convert.ToInt32(pet_list["pet_type"]);
				string name = pet_list["pet_name"].ToString();
				int level = Convert.ToInt32(pet_list["pet_level"]);
				int nextHelpTime = Convert.ToInt32(pet_list["next_assist_time"]);
				int nextLevelUpCnt = Convert.ToInt32(pet_list["next_level_up_count"]);
				int effectPoint = Convert.ToInt32(pet_list["effect_point"]);
				
				int itemDropOdds = Convert.ToInt32(pet_list["item_drop_odds"]);
				string itemName = pet_list["item_drop_item_name"].ToString();
				int itemId = Convert.ToInt32(pet_list["item_drop_item_id"]);
				int assist_span = Convert.ToInt32(pet_list["assist_span"]);
				
				PetInfo = new Pet(user_pet_id, petType, name, level, nextHelpTime, nextLevelUpCnt, effectPoint, itemId, itemName, itemDropOdds, assist_span);
				PetInfo.isLevelUp = false;
				Debug.Log("TownFarmDataAccess SetPetInfo");
				petContorller.setPetInfo(PetInfo);
				petContorller.SetPetAvatar();
				
			}
			
			// The avatars are set whether or not a pet was sent.
			petContorller.SetCharaAvatar(Convert.ToInt16(receiveData["m_route_id"]), (String)receiveData["chara_avatar_id"]);
			petContorller.SetSelfAvatar((String)receiveData["sns_id"]);
			
			
			bool isFeverCheck = Convert.ToBoolean(receiveData["is_fever_check"]);
			int feverStatus = Convert.ToInt16(receiveData["fever_status"]);
			
			// Statuses 1–3 (report, in progress, after) show the fever checker; status 0 does not.
			if((feverStatus > 0) && (feverStatus <= 3)) {
				
				//FeverCheckOn
				
				if(!feverCheck){
				feverCheck = (GameObject)Instantiate(Resources.Load("TownMain/TownFeverCheckController"), Vector3.zero, Quaternion.identity);
					feverCheck.layer=0;
				feverCheck.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				feverCheck.transform.localPosition = Vector3.zero;
				feverCheck.transform.localScale = Vector3.one;
				
				}
				
				DateTime feverStartDate = new DateTime();
				DateTime feverEndDate = new DateTime();
				if (receiveData["fever_start_date"] != null) {
					
					   feverStartDate  = Convert.ToDateTime(receiveData["fever_start_date"]);
					
					
				} else {
					
					// A missing date is passed as tick 0.
					feverStartDate = new DateTime(0);
					
				}
			
				if (receiveData["fever_end_date"] != null) {
					
					feverEndDate  = Convert.ToDateTime(receiveData["fever_end_date"]);
					
				} else {
					
					feverEndDate = new DateTime(0);

				}
				
				TownFeverCheckController component = feverCheck.GetComponent<TownFeverCheckController>();
				component.StartFeverCheck(feverStartDate,feverEndDate,feverStatus,1);
				
				
			}
			
			bool is_daily_promotion = Convert.ToBoolean(receiveData["is_daily_promotion"]);
			IList promotion_list = receiveData["promotion_list"] as IList;
			
			// The promotion data is stored before CheckPromotion below can read it.
			farmController.SetPromotionData(is_daily_promotion, promotion_list);
			farmController.SelfUserId = (String)receiveData["sns_id"];
			
			// On the event path the camera, tutorial and promotion steps are skipped; the event
			// reply handles the tutorial or comment step instead.
			if (isEventFarm) {
				farmController.SetBackEventMypageButtonActive(true);
				// The event list reply later comes back through ApiFinish as
				// dalsanix_town_farm_list_api.
				StartCoroutine(farmController.RequestEventTownFarmListApi());
			}
			else {
				farmController.SetBackEventMypageButtonActive(false);
				// Resets the camera to the origin for the normal farm view.
				Camera.main.transform.localPosition = new Vector3(0, 0, 0);
				if (UserData.IsFirstFarm) {
					farmController.DisplayTutorialTownFarmComment();
				}
				else {
					farmController.CheckPromotion();
				}
				areaController.SetActiveEventFarm(false);
			}
		}
		
		/// <summary>
		/// Event version of setReceiveData: it starts the end-time checker, loads the event crops
		/// with their points, sets up the areas as event areas, saves the point totals and sets up
		/// the fever icon and checker from fever_status.
		/// </summary>
		private void setEventReceiveData(IDictionary receiveData)
		{
			GameObject eventTime = UnityEngine.Object.Instantiate<GameObject>(UnityEngine.Resources.Load<GameObject>("Dalsanix/Common/DalsanixRealTimeCheckController"));
			DalsanixRealTimeCheckController eventCheck = eventTime.GetComponent<DalsanixRealTimeCheckController>();
			eventCheck.StartDalsanixCheck(Convert.ToDateTime(receiveData["dalsanix_end_date"]));
			
			// エリアの開通状態のセット
			IDictionary areaAcitiveInfo = (IDictionary)receiveData["box_info"];
			// ボックスで栽培中の情報　key:areaId, value:activeFlg, farm_item_id
			IDictionary boxFarmItemList = (IDictionary)receiveData["box_farm_item_list"];
			
			IDictionary farmItems = (IDictionary)receiveData["farm_item_info"]; 
			// A reply without farm_item_info leaves the event crop table unchanged.
			if (farmItems != null) {
				AotSafe.ForEach(farmItems.Keys, (string itemId) => {
					IDictionary farm = (IDictionary)farmItems[itemId];
					
					FarmItem item = new FarmItem();
					item.ItemId = Convert.ToInt32(itemId);
					item.Name = farm["farm_item_name"].ToString();
					item.AppliPoint = Convert.ToInt32(farm["get_coin"]);
					item.Odds = Convert.ToInt32(farm["odds"]);
					item.PickTime = Convert.ToInt32(farm["pick_time"]);
					item.RankCoin = Convert.ToInt32(farm["rank_coin"]);
					item.ItemFileName = farm["item_file_name"].ToString();
					item.EventPoint = Convert.ToInt32(farm["farm_point"]);
					// The special point falls back to 0 when the field is missing or empty
					// according to Helper.IsEmpty.
					item.SpecialEventPoint = !Helper.IsEmpty(farm, "special_farm_point") ? Convert.ToInt32(farm["special_farm_point"]) : 0;
					int test_point = Convert.ToInt32(farm["farm_point"]);
					Debug.Log("event farm item " + itemId + " " + test_point);
					AvailableEventFarmItems.Add(itemId, item);
					seedRankPoint = item.RankCoin;
				});
			}
			
			// 取得したユーザ情報をもとに作る。
			IDictionary<string, bool> areaActiveLists = new Dictionary<string, bool>();
			bool isExtensionArea = true;
			// Without box_info the event farm is switched off and EventAreaActiveLists becomes
			// empty.
			if (areaAcitiveInfo != null) {
				areaController.SetActiveEventFarm(true);
				AotSafe.ForEach(areaAcitiveInfo.Keys, (string areaId) => {
					
					Area.AreaOpenState areaOpenState = Area.AreaOpenState.Open;
					bool isActive = Convert.ToBoolean(areaAcitiveInfo[areaId]);
					areaActiveLists.Add(areaId, isActive);
					
					if (!isActive) {
						// Closed event areas use EventUnopen, but the same first-closed-area
						// expansion rule applies.
						areaOpenState = Area.AreaOpenState.EventUnopen;
						
						// 該当のエリアが未開通だった場合、開通可能エリアとして設定する
						if (isExtensionArea) {
							isActive = true;
							isExtensionArea = false;
						}
					}
					
					// このエリアに栽培中の作物情報
					IDictionary farmNowInfo = (boxFarmItemList.Contains(areaId)) ? (IDictionary)boxFarmItemList[areaId] : null;
					int farmItemId = (farmNowInfo != null) ? Convert.ToInt32(farmNowInfo["farm_item_id"]) : 0;
					FarmItem farmItem = new FarmItem();
					if (farmItemId != 0) {
						farmItem = AvailableEventFarmItems[farmItemId.ToString()];
					}
					
					// エリアのセットアップ				
					areaController.setParam(areaId, farmNowInfo, isActive, farmItem , true, areaOpenState);
				});
			}
			else {
				areaController.SetActiveEventFarm(false);
			}
			areaController.EventAreaActiveLists = areaActiveLists;
			
			bool commentFlag = Convert.ToBoolean(receiveData["comment_flag"]);
			if (commentFlag) {
				IDictionary commentList = (IDictionary)receiveData["comment_list"];
				if (commentList != null) {
					farmController.SetEventComment(true, commentList);
				}
			}
			
			// The running event total is saved each time an event list reply is received.
			PlayerPrefs.SetInt("dalsanix_farm_effect_point", Convert.ToInt32(receiveData["total_farm_point"]));
			
			// The special total is only taken during a special stage; outside one, any leftover
			// special total is reset to 0.
			if (PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1) {
				if (!Helper.IsEmpty(receiveData, "total_special_farm_point")) {
					PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", Convert.ToInt32(receiveData["total_special_farm_point"]));
				}
			} else {
				// 通常ステージに移行したら
				if (PlayerPrefs.GetInt("dalsanix_sp_farm_effect_point") > 0) {
					PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", 0);
				}
			}
			StartCoroutine(areaController.SetEventFarmBackground((string)receiveData["background_image1"], (String)receiveData["background_image2"], (String)receiveData["background_image1_a"], (String)receiveData["background_image2_a"]));
			
			// A new mission checker is created on each call.
			GameObject MissionCheckObject = UnityEngine.Object.Instantiate(EventMissionCheckController) as GameObject;
			MissionCheckObject.name = "DalsanixMissionCheckController";
			
			// hover menu load
			int point_add_value = 0;
			// These stay 0 unless fever_status is 2, so the checker gets value 0 for statuses 1
			// and 3.
			int point_multiply_value = 0;
			int fever_type = 0;
			
			DateTime feverStartDate = new DateTime();
			DateTime feverEndDate = new DateTime();
			if (receiveData["fever_start_date"] != null) {
				
				feverStartDate  = Convert.ToDateTime(receiveData["fever_start_date"]);
				
			} else {
				
				feverStartDate = new DateTime(0);
				
			}
			
			if (receiveData["fever_end_date"] != null) {
				
				feverEndDate  = Convert.ToDateTime(receiveData["fever_end_date"]);
				
			} else {
				
				feverEndDate = new DateTime(0);

			}

			
			// Status 2 means fever in progress; only then are the fever type, bonus values and
			// icon read and shown.
			if (Convert.ToInt32(receiveData["fever_status"]) == 2) {
				StoryMissionCheckController storyMissionCheckController = MissionCheckObject.GetComponent<StoryMissionCheckController>();
				string missionHoverContent = (string)receiveData["fever_deco_image"];
				fever_type = Convert.ToInt16(receiveData["fever_type"]);
				point_add_value = Convert.ToInt32(receiveData["farm_point_add_value"]);
				point_multiply_value = Convert.ToInt32(receiveData["farm_point_multiply_value"]);
				if (storyMissionCheckController.AnchorParent == null) {
					storyMissionCheckController.AnchorParent = GameObject.Find("Anchor").gameObject;
				}
				storyMissionCheckController.CreateTownFarmFeverIcon(missionHoverContent, fever_type, point_add_value, point_multiply_value, feverEndDate);
			}
			
				
				//この辺でフィーバーチェック表記
			bool isFeverCheck = Convert.ToBoolean(receiveData["is_fever_check"]);
			int feverStatus = Convert.ToInt16(receiveData["fever_status"]);
			
			/*
			fever_status int(1) フィーバー状態 0:通常、1:報告、2:フィーバー中、3:フィーバー後
			is_fever_check boolean フィーバー報告ポップアップ表示判断 true：報告して未表示　false:次の二択
				fever_status ０=通常
			fever_status 3=フィーバー後 
				
			*/
			
			if((feverStatus > 0) && (feverStatus <= 3)) {
				
				//FeverCheckOn
				
				if(!feverCheck){
					feverCheck = (GameObject)Instantiate(Resources.Load("TownMain/TownFeverCheckController"), Vector3.zero, Quaternion.identity);
					feverCheck.layer=0;
					feverCheck.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					feverCheck.transform.localPosition = Vector3.zero;
					feverCheck.transform.localScale = Vector3.one;
				
				}
				
				int value = 0;
				// Type 1 passes the additive bonus and type 2 the multiplier. Example: type 2 with
				// farm_point_multiply_value 3 gives 3; any other type gives 0.
				switch(fever_type) {
					
				case 1:
					value = point_add_value;
					break;
				case 2:
					value = point_multiply_value;
					break;
				default:
					value = 0;
					break;
				}
				
				
				TownFeverCheckController component = feverCheck.GetComponent<TownFeverCheckController>();
				// The end date passed here is the same one given to the fever icon.
				component.StartFeverCheckDalsanix(feverStartDate,feverEndDate,feverStatus,1,fever_type,value);
				
				
			}
			
			// Tutorial comments take priority over event comments, as in the normal path.
			if (UserData.IsFirstFarm) {
				farmController.DisplayTutorialTownFarmComment();
			}
			else {
				farmController.CheckEventFarmComment();
			}
		}
		
		/// <summary>
		/// Applies a pet-touch reply to the PetInfo that already exists, then reschedules the help
		/// notification.
		/// </summary>
		private void updatePetData(IDictionary receiveData) {
			farmController.SoundPlayer.Play("se.u12.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			IDictionary pet_list = (IDictionary)receiveData["pet_list"];
			PetInfo.isAvailableHelp = false;
			PetInfo.Level = Convert.ToInt32(pet_list["pet_level"]);
			// This is a direct unbox, not Convert, so pet_level_flag must arrive as an actual bool
			// or an InvalidCastException is thrown.
			PetInfo.isLevelUp = (bool)pet_list["pet_level_flag"];
			PetInfo.NextHelpTime = Convert.ToInt32(pet_list["next_assist_time"]);
			PetInfo.NextLevelUpCnt = Convert.ToInt32(pet_list["next_level_up_count"]);
			PetInfo.EffectPoint = Convert.ToInt32(pet_list["effect_point"]);
			petContorller.setPetInfo(PetInfo);
			
			DateTime utchelpTime = new DateTime(0);
			DateTime helpTime = new DateTime(0);
			
			//Now 
			utchelpTime = DateTime.Now;
			
			// Uses local DateTime.Now despite the variable name. Example: NextHelpTime 3600
			// schedules the notification one hour from now.
			helpTime = utchelpTime.AddSeconds(PetInfo.NextHelpTime);
			
			LocalNotificationUtility.UpdateLocalNotificationPetHelp(helpTime, PetInfo.Name);
		}
		
		/// <summary>
		/// Status 0 shows the success dialog and 1 shows the not-enough-coins dialog; any other
		/// value shows nothing.
		/// </summary>
		private void setExpansionResult(IDictionary receiveData)
		{
			short executeStatus = Convert.ToInt16(receiveData["exchange_execute_status"]);
			if (executeStatus == 0) {
				areaController.DisplayFarmExpansionSuccess();
			}	else if (executeStatus == 1) {
				areaController.DisplayFarmExpansionInsufficient();
			}
		}
		
		
		/// <summary>
		/// Same status codes as setExpansionResult, with an event success dialog and the shared
		/// not-enough-coins dialog.
		/// </summary>
		private void setEventExpansionResult(IDictionary receiveData)
		{
			short eventExpansionStatus = Convert.ToInt16(receiveData["exchange_execute_status"]);
			if (eventExpansionStatus == 0) {
				areaController.DisplayEventFarmExpansionSuccess();
			} else if (eventExpansionStatus == 1) {
				areaController.DisplayFarmExpansionInsufficient();
			}
		}
		
		public int GetFarmRankCoin()
		{
			return seedRankPoint;
		}
		
		/// <summary>
		/// Returns null for ids of zero or less; a positive id must exist in the chosen table or
		/// the lookup throws KeyNotFoundException.
		/// </summary>
		public FarmItem GetFarmItem(int farmItemId, bool isEvent)
		{
			FarmItem farmItem = null;
			if (!isEvent) {
				if (farmItemId > 0) {
					farmItem = AvailableFarmItems[farmItemId.ToString()];
				}
			}
			else {
				if (farmItemId > 0) {
					farmItem = AvailableEventFarmItems[farmItemId.ToString()];
				}
			}
			return farmItem;
		}
	}
}
