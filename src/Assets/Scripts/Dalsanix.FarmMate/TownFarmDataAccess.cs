/*
 * Reads the farm screen's server replies and sends them on to the screen's controllers. ApiFinish
 * is the BaseDataAccess callback. It shows the time-agreement notice when the list reply's
 * time_agreement is false; otherwise it stores shared currencies and dispatches by API name. The
 * list reply goes to setReceiveData, which builds the item catalogue, sets up every plot through
 * TownFarmAreaController.setParam, sets the assist state and label, loads pets and avatars, and
 * starts the background download. AreaManager later reads items from the catalogue through
 * GetFarmItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Dalsanix.FarmMate
{
	public class TownFarmDataAccess : BaseDataAccess
	{
		public Dictionary<string, FarmItem>	AvailableFarmItems { get; set; }
		
		private TownFarmMateController farmMateController;
		private TownFarmAreaController areaController;
		private TownFarmPetController  petContorller;
		
		public GameObject DataTranceiverSendOnlyPref;
		private DataTranceiverSendOnly tranceiverSendOnly;
		
		private System.Collections.Queue apiQueue;
		private List<DataTranceiverSendOnly> unUsedTranceiver;
		
		private int seedRankPoint;
		
		private void Awake () {
			farmMateController = gameObject.GetComponent<TownFarmMateController>();
			areaController = gameObject.GetComponent<TownFarmAreaController>();
			petContorller = gameObject.GetComponent<TownFarmPetController>();
			
			apiQueue = new System.Collections.Queue();
			unUsedTranceiver = new List<DataTranceiverSendOnly>();
			
			AvailableFarmItems = new Dictionary<string, FarmItem>();
		}

		protected override void ApiFinish (System.Collections.IDictionary receiveData)
		{
			if(receiveData != null){
				// Other APIs always continue; the list API continues only when time_agreement is
				// true.
				if(callApi != "dalsanix_mate_town_farm_list_api" || System.Convert.ToBoolean(receiveData["time_agreement"])){
					// Converting through double accepts numbers of any numeric or string type;
					// fractional values are truncated by the cast.
					PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
					PlayerPrefs.SetInt("stamina", (int)System.Convert.ToDouble(receiveData["stamina"]));
					PlayerPrefs.SetInt("exchange_coin", (int)System.Convert.ToDouble(receiveData["exchange_coin"]));
					
					switch(callApi){
					case "dalsanix_mate_town_farm_list_api":
						PlayerPrefs.SetInt("appli_point", (int)System.Convert.ToDouble(receiveData["appli_point"]));
						setReceiveData(receiveData);
						Resources.UnloadUnusedAssets();
						break;
					case "dalsanix_mate_town_farm_touch_crop_api":
						PlayerPrefs.SetInt("dalsanix_mate_assist_point", System.Convert.ToInt32(receiveData["farm_point"]));
						break;
					}
					
					GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
				} else {
					farmMateController.DisplayTimeAgreement();
				}
			}
		}
		
		private void setReceiveData(System.Collections.IDictionary receiveData)
		{
			GameObject realTimeCheckPref = GameObject.Instantiate(Resources.Load<GameObject>("Dalsanix/Common/DalsanixRealTimeCheckController")) as GameObject;
			
			var real = realTimeCheckPref.GetComponent<DalsanixRealTimeCheckController>();
			real.StartDalsanixCheck(System.Convert.ToDateTime(receiveData["dalsanix_end_date"]));
			
			// エリア情報
			System.Collections.IDictionary areaAcitiveInfo	= (System.Collections.IDictionary)receiveData["box_info"];
			
			System.Collections.IDictionary boxFarmItemList = (System.Collections.IDictionary)receiveData["box_farm_item_list"];
			
			System.Collections.IDictionary petList = (System.Collections.IDictionary)receiveData["pet_list"];

			// アシスト時間取得											
			System.Collections.IList assistTimes = (System.Collections.IList)receiveData["assist_time"];
			
			// 収穫可能な品目リスト作成
			System.Collections.IDictionary farmItems = (System.Collections.IDictionary)receiveData["farm_item_info"];
			// Add throws on a repeated id, so the catalogue must be empty when a list reply
			// arrives; Awake creates it empty.
			AotSafe.ForEach(farmItems.Keys, (string itemId) => {
				System.Collections.IDictionary item = (System.Collections.IDictionary) farmItems[itemId];
			    AvailableFarmItems.Add(itemId, new FarmItem()
			    {
				    ItemId = System.Convert.ToInt32(itemId),
				    Name = item["farm_item_name"].ToString(),
				    AppliPoint = System.Convert.ToInt32(item["get_coin"]),
				    ItemFileName = item["item_file_name"].ToString(),
				    PickTime = System.Convert.ToInt64(item["pick_time"])	
				});
			});
			
			bool mateFlag = Helper.IsEmpty(receiveData, "mate_flag") ? false : System.Convert.ToBoolean(receiveData["mate_flag"]);
			bool assistFlag = System.Convert.ToBoolean(receiveData["assist_flag"]);
			
			// Three assists are granted only when the player is a mate and the server allows
			// assisting.
			if(assistFlag && mateFlag){
				areaController.RemainingAssistCount = 3;
			} else {
				areaController.RemainingAssistCount = 0;
			}

			// 担当装飾ボックスを開けれるか判定
			IDictionary<string, bool> areaActiveLists = new Dictionary<string, bool>();
			bool isExtensionArea = true;
			AotSafe.ForEach(areaAcitiveInfo.Keys, (string areaId) => {
				Area.AreaOpenState openState = Area.AreaOpenState.Open;
				bool areaActiveFlag = System.Convert.ToBoolean(areaAcitiveInfo[areaId]);
				
				areaActiveLists.Add(areaId, areaActiveFlag);
					
				// 開かないエリアが1回目はアクティブに、それ以外は白枠で出来たよーってする。
				if(!areaActiveFlag){
					openState = Area.AreaOpenState.Unopen;
					if(isExtensionArea){
						areaActiveFlag = true;
						isExtensionArea = false;
					}
				}
				
	            // Boxes with no entry in box_farm_item_list get a null farm box and an empty
	            // FarmItem.
	            System.Collections.IDictionary farmBox = boxFarmItemList.Contains(areaId)
	                ? (System.Collections.IDictionary)boxFarmItemList[areaId]
	                : null;
				int farmId = farmBox != null 
					? System.Convert.ToInt32(farmBox["farm_item_id"])
					: 0;
				FarmItem item = new FarmItem();
				if(farmId != 0){
					// Throws if the box names an item id that is missing from farm_item_info.
					item = AvailableFarmItems[farmId.ToString()];
				}
					
				areaController.setParam(areaId, farmBox, areaActiveFlag, item, false, openState);
			});
			
			// Assigned after the loop; ChangeAssistCount later reads this map to clear icons from
			// active plots.
			areaController.AreaActiveLists = areaActiveLists;
			
			areaController.SetMateFarmLabel((string)receiveData["mate_first_name"], assistFlag, assistTimes, mateFlag);

			// Pet data is optional, while chara and self avatars are always set.
			if(petList != null){
				Debug.Log("TownFarmDataAccess SetPetData");
				
				int avatar_pet_id = System.Convert.ToInt32(petList["avatar_pet_id"]);
				int pet_type = System.Convert.ToInt32(petList["pet_type"]);
				int pet_level = System.Convert.ToInt32(petList["pet_level"]);
				petContorller.SetPetAvatar(avatar_pet_id, pet_type, pet_level);
			}
			
			petContorller.SetCharaAvatar(System.Convert.ToInt16(receiveData["m_route_id"]), (string)receiveData["chara_avatar_id"]);
			petContorller.SetSelfAvatar(PlayerPrefs.GetString("sns_id"));

			farmMateController.SelfUserId = PlayerPrefs.GetString("sns_id");
			
			StartCoroutine(areaController.SetEventFarmBackground((string)receiveData["background_image1"],
															     (string)receiveData["background_image2"], 
															     (string)receiveData["background_image1_a"],
															     (string)receiveData["background_image2_a"]
			));
		}
		
		/// <summary>
		/// Returns null for ids of 0 or less and throws KeyNotFoundException for a positive id that
		/// is not in the catalogue.
		/// </summary>
		public FarmItem GetFarmItem(int farmItemId)
		{
			FarmItem retval = null;
			if(farmItemId > 0){
				retval = AvailableFarmItems[farmItemId.ToString()];
			}
			return retval;
		}				
	}
}
