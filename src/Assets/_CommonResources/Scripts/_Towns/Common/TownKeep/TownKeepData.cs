/*
 * Uploads locally cached play results that have not yet reached the server. The component survives
 * scene loads, and on each load it resets the queues of the TownKeepDataAccess beside it. Except
 * at scene index 1, it then reads the u_request rows whose request_flag is "0" for up to three
 * request keys. Each row's encrypted payload is decrypted and parsed as JSON, and the rows are
 * merged into one form-style dictionary per API. That dictionary goes to setSendOnlyApiData with
 * the row ids. After the server reports success, UpdateSuccessFarmData marks those rows as sent
 * and raises the matching done flag.
 */
namespace Town
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using MiniJSON;

	public class TownKeepData : MonoBehaviour
	{
		/// <summary>
		/// Both components are looked up on this same GameObject in Awake, so DBAccessUtility and
		/// TownKeepDataAccess must be attached beside this one.
		/// </summary>
		private DBAccessUtility		dbUtil;
		private TownKeepDataAccess	dataAccess;

		/// <summary>
		/// A done flag becomes true when there is nothing to send, when the local select fails, or
		/// when a send succeeds. Callers poll the flags through the read-only properties below.
		/// </summary>
		private bool isDoneTranceiveFarmData;
		private bool isDoneTranceiveTownData;
		private bool isDoneTranceiveEventFarmData;
		public bool IsDoneTranceiveFarmData
		{
			get
			{
				return this.isDoneTranceiveFarmData;
			}
		}

		public bool IsDoneTranceiveTownData
		{
			get
			{
				return this.isDoneTranceiveTownData;
			}
		}

		public bool IsDoneTranceiveEventFarmData
		{
			get
			{
				return this.isDoneTranceiveEventFarmData;
			}
		}
		
		void Awake()
		{
			// Keeping the object alive across loads lets OnLevelWasLoaded run in every later scene
			// and resend whatever is still pending.
			DontDestroyOnLoad(this.gameObject);
			dbUtil = transform.GetComponent<DBAccessUtility>();
			dataAccess = transform.GetComponent<TownKeepDataAccess>();
		}
		void Start()
		{
		}
		void OnLevelWasLoaded()
		{
			// Looked up again when still null, so Init is not called on a missing reference.
			if( dataAccess == null ){
				dataAccess = transform.GetComponent<TownKeepDataAccess>();
			}
			// Init empties the send queues before this scene queues new sends.
			dataAccess.Init();

			// Nothing is sent at scene index 1; every other scene calls TranceiveDbData.
			if (Application.loadedLevel != 1) {
				this.TranceiveDbData ();
			}
		}

		/// <summary>
		/// These three methods are registered on TownKeepDataAccess as TranceiveFinishTrigger
		/// delegates just before each send, so the data access side can report completion for one
		/// API.
		/// </summary>
		private void FinishTranceiveFarmData(bool isDone)
		{
			this.isDoneTranceiveFarmData = isDone;
		}

		private void FinishTranceiveTownData(bool isDone)
		{
			this.isDoneTranceiveTownData = isDone;
		}

		private void FinishTranceiveEventFarmData(bool isDone)
		{
			this.isDoneTranceiveEventFarmData = isDone;
		}

		/// <summary>
		/// Scene index 35 sends only the town rows, and 37 sends only the farm and event farm rows;
		/// every other scene sends all three. Each call queues its own request, and the data access
		/// side runs the requests one after another in the order queued.
		/// </summary>
		public void TranceiveDbData()
		{
			if (Application.loadedLevel == 35) {
				this.TranceiveDbTownMainData ();
			} else if (Application.loadedLevel == 37) {
				// 農場に行った時のトランシーバ処理
				this.TranceiveDbFarmData();
				this.TranceiveDbEventFarmData();
			} else {
				// 農場に行った時のトランシーバ処理
				this.TranceiveDbFarmData();
				// 街内部のトランシーバ処理
				this.TranceiveDbTownMainData ();

				// イベント内部でイベント農場にでく行くときのトランシーバ処理
				this.TranceiveDbEventFarmData();
			}
		}

		/// <summary>
		/// Pending farm rows are those with request_key "town_farm_touch_crop_api" and request_flag
		/// "0". Each result row holds the row id at index 0 and the encrypted payload at index 1.
		/// </summary>
		public void TranceiveDbFarmData()
		{
			// 農場の更新履歴を取ってくる
			DBAccessUtility.SelectCondition selectQuery = new DBAccessUtility.SelectCondition ();
			selectQuery.TableName = "u_request";
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString (), "town_farm_touch_crop_api");
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString (), "0");

			if (this.dbUtil.DBSelect (selectQuery)) {
				// With no pending rows nothing is queued and the flag is set at once, so a caller
				// waiting on it does not stall.
				if( selectQuery.Result.Count == 0 ){
					this.isDoneTranceiveFarmData = true;
					return;
				}

				string[] requestIds		= new string[selectQuery.Result.Count];

				// areaのデータを更新して、各ユニットを1つにまとめる
				Dictionary<string, object> updateArea = new Dictionary<string, object>();
				int cnt = 0;
				int getCoin = 0;
				int pickCount = 0;

				// The concatenated payloads become the queue key in setSendOnlyApiData, which does
				// not add a key that is already queued. The same unsent rows are therefore not
				// queued twice.
				string hashValAll = string.Empty;
				AotSafe.ForEach<string[]>(selectQuery.Result, dbData => {
					string requestId = dbData[0];
					string hashVal = dbData[1];
					hashValAll += hashVal;

					// A row that fails to decrypt, parse or convert is left out of the payload.
					// Its id is still stored after the try block, so it is marked sent with the
					// rest when the send succeeds. If the failure comes after the area was stored,
					// the area is sent but its points are not counted.
					try{
						string decriptData = dbUtil.Decrypt(hashVal);

						IDictionary sendValue = (IDictionary)MiniJSON.Json.Deserialize(decriptData);

						string areaId = sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()].ToString();
						// Rows for the same area overwrite each other, so the last row in result
						// order wins. With two rows for area 5, only the later row's fields are
						// sent, while both rows' points still add to the totals.
						if( updateArea.ContainsKey(areaId) == false ){
							updateArea.Add(areaId, sendValue);
						} else {
							updateArea[areaId] = sendValue;
						}

						int applicationPoint = Convert.ToInt32(sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()]);
						// Only positive points count: rows with points 30, 0 and 20 give
						// total_appli_point 50 and pick_count 2.
						if( 0 < applicationPoint ){
							getCoin += applicationPoint;
							pickCount ++;
						}

					} catch( Exception ) {
					}

					requestIds[cnt] = requestId;
					cnt ++;
				});

				IDictionary sendData = new Dictionary<string, object>();
				int i = 1;
				// Each merged area becomes five form fields indexed by its area id; area id 3
				// yields keys such as "area[3][farm_item_id]" and "area[3][grow_level]".
				AotSafe.ForEach<string>(updateArea.Keys, areaData => {
					var temp = (IDictionary)updateArea[areaData];
					int keyNum =  Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()]);
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()		+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString()	+"]", (string)temp[FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString()]);
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()]));
					
					i ++;
				});

				sendData.Add("total_appli_point", getCoin);
				sendData.Add("pick_count", pickCount);

				// The finish callback is registered before queuing, so it is in place whenever the
				// data access side reports completion.
				this.dataAccess.FarmFinishTrigger = new TownKeepDataAccess.TranceiveFinishTrigger(this.FinishTranceiveFarmData);

				// This API name must match a case in UpdateSuccessFarmData; otherwise the rows are
				// marked sent but no done flag is raised.
				this.dataAccess.setSendOnlyApiData("town_farm_touch_crop_api", sendData, requestIds, hashValAll);
			} else {
				// A failed select still sets the flag, so waiting code moves on. The rows stay
				// unsent and are read again on the next scene load.
				this.isDoneTranceiveFarmData = true;
				Debug.Log("Failed");
			}
		}

		/// <summary>
		/// Same flow as TranceiveDbFarmData, but for the event farm request key and with two more
		/// totals: the positive farm points and special farm points summed over all decoded rows.
		/// These two are sent only as totals, not per area.
		/// </summary>
		public void TranceiveDbEventFarmData(){
			// 農場の更新履歴を取ってくる
			DBAccessUtility.SelectCondition selectQuery = new DBAccessUtility.SelectCondition ();
			selectQuery.TableName = "u_request";
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString (), "dalsanix_town_farm_touch_crop_api");
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString (), "0");

			if (this.dbUtil.DBSelect (selectQuery)) {
				if( selectQuery.Result.Count == 0 ){
					this.isDoneTranceiveEventFarmData = true;
					return;
				}
				
				string[] requestIds		= new string[selectQuery.Result.Count];
				
				// areaのデータを更新して、各ユニットを1つにまとめる
				Dictionary<string, object> updateArea = new Dictionary<string, object>();
				int cnt = 0;
				int getCoin = 0;
				int pickCount = 0;
				int totalFarmPoint = 0;
				int totalSpecialFarmPoint = 0;
				
				string hashValAll = string.Empty;	
				AotSafe.ForEach<string[]>(selectQuery.Result, dbData => {
					string requestId = dbData[0];
					string hashVal = dbData[1];
					hashValAll += hashVal;
					
					try{
						string decriptData = dbUtil.Decrypt(hashVal);
						
						IDictionary sendValue = (IDictionary)MiniJSON.Json.Deserialize(decriptData);
						
						string areaId = sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()].ToString();
						if( updateArea.ContainsKey(areaId) == false ){
							updateArea.Add(areaId, sendValue);
						} else {
							updateArea[areaId] = sendValue;
						}
						
						int applicationPoint = Convert.ToInt32(sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()]);
						if( 0 < applicationPoint ){
							getCoin += applicationPoint;
							pickCount ++;
						}

						var farmPoint = Convert.ToInt32(sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.get_farm_point.ToString()]);
						if( 0 < farmPoint ){
							totalFarmPoint += farmPoint;
						}

						var specialFarmPoint = Convert.ToInt32(sendValue[FarmConfig.AREA_SEND_DATA_COLUMN.get_special_farm_point.ToString()]);
						if( 0 < specialFarmPoint ){
							totalSpecialFarmPoint += specialFarmPoint;
						}
						
					} catch( Exception ) {
					}
					
					requestIds[cnt] = requestId;
					cnt ++;
				});
				
				IDictionary sendData = new Dictionary<string, object>();
				int i = 1;
				AotSafe.ForEach<string>(updateArea.Keys, areaData => {
					var temp = (IDictionary)updateArea[areaData];
					int keyNum =  Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()]);
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()		+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.area_id.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.farm_item_id.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString()	+"]", (string)temp[FarmConfig.AREA_SEND_DATA_COLUMN.grow_date.ToString()]);
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.grow_level.ToString()]));
					sendData.Add("area[" + keyNum + "][" + FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()	+"]", Convert.ToInt32(temp[FarmConfig.AREA_SEND_DATA_COLUMN.get_appli_point.ToString()]));
					
					i ++;
				});
				
				sendData.Add("total_appli_point", getCoin);
				sendData.Add("pick_count", pickCount);
				sendData.Add("total_farm_point", totalFarmPoint);
				sendData.Add("total_special_farm_point", totalSpecialFarmPoint);
				
				this.dataAccess.EventFarmFinishTrigger = new TownKeepDataAccess.TranceiveFinishTrigger(this.FinishTranceiveEventFarmData);
				
				this.dataAccess.setSendOnlyApiData("dalsanix_town_farm_touch_crop_api", sendData, requestIds, hashValAll);
			} else {
				this.isDoneTranceiveEventFarmData = true;
				Debug.Log("Failed");
			}
		}

		/// <summary>
		/// Town rows are not merged. Each row keeps its own slot by result index, so every decoded
		/// row becomes one entry of town_parts_list.
		/// </summary>
		public void TranceiveDbTownMainData()
		{
			// 街メインの更新履歴を取ってくる
			DBAccessUtility.SelectCondition selectQuery = new DBAccessUtility.SelectCondition ();
			selectQuery.TableName = "u_request";
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_key.ToString (), "town_parts_count_up_api");
			selectQuery.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString (), "0");

			if (this.dbUtil.DBSelect (selectQuery)) {
				if( selectQuery.Result.Count == 0 ){
					this.isDoneTranceiveTownData = true;

					return;
				}

				string[] requestIds		= new string[selectQuery.Result.Count];

				var updateInterior = new Dictionary<string,string>[selectQuery.Result.Count];
				int cnt = 0;

				string hashValAll = string.Empty;	
				AotSafe.ForEach<string[]>(selectQuery.Result, dbData => {
					string requestId = dbData[0];
					string hashVal = dbData[1];
					hashValAll += hashVal;

					try{
						string decriptData = dbUtil.Decrypt(hashVal);
						
						IDictionary sendValue = (IDictionary)MiniJSON.Json.Deserialize(decriptData);

						// The string casts require each field to be a JSON string or null. Any
						// other value throws, and the catch below skips the row while its id is
						// still recorded.
						string uTownPartsId = (string)sendValue[TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString()];
						string level = (string)sendValue[TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString()];
						string lastTapDate = (string)sendValue[TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString()];
						string nextTapDate = (string)sendValue[TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString()];
						string addTownScore = (string)sendValue[TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString()];

						updateInterior[cnt] = new Dictionary<string, string>();
						updateInterior[cnt].Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString(), uTownPartsId);
						updateInterior[cnt].Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString(), level);
						updateInterior[cnt].Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString(), lastTapDate);
						updateInterior[cnt].Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString(), nextTapDate);
						updateInterior[cnt].Add(TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString(), addTownScore);
					} catch( Exception ) {
					}

					requestIds[cnt] = requestId;
					cnt ++;
				} );

				IDictionary sendData = new Dictionary<string, object>();
				// Slots of rows that failed stay null and are skipped, leaving gaps in the index.
				// With rows 0, 1 and 2 where row 1 failed, only town_parts_list[0] and
				// town_parts_list[2] are sent.
				for( int i=0; i<cnt; i++ ){
					if( updateInterior[i] == null ){
						continue;
					}
					sendData.Add("town_parts_list["+ i +"][" + TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString() + "]",	updateInterior[i][TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.u_town_parts_id.ToString()]);
					sendData.Add("town_parts_list["+ i +"][" + TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString() + "]",				updateInterior[i][TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.level.ToString()]);
					sendData.Add("town_parts_list["+ i +"][" + TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString() + "]",		updateInterior[i][TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.last_tap_date.ToString()]);
					sendData.Add("town_parts_list["+ i +"][" + TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString() + "]",		updateInterior[i][TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.next_tap_date.ToString()]);
					sendData.Add("town_parts_list["+ i +"][" + TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString() + "]",		updateInterior[i][TownMainConfig.CLEAN_TAP_SEND_DATA_COLUMN.add_town_score.ToString()]);
				}

				this.dataAccess.TownFinishTrigger = new TownKeepDataAccess.TranceiveFinishTrigger( this.FinishTranceiveTownData);

				this.dataAccess.setSendOnlyApiData("town_parts_count_up_api", sendData, requestIds, hashValAll);
			} else {
				this.isDoneTranceiveTownData = true;
				Debug.Log("Failed");
			}
		}

		/// <summary>
		/// Called by TownKeepDataAccess after the server reports success; it sets request_flag to
		/// "1" so later selects on "0" skip these rows.
		/// </summary>
		public void UpdateSuccessFarmData(string[] requestIds, string apiName)
		{
			// Only ids that parse as a long are kept and joined into the condition value: ids "4",
			// "x" and "7" give " IN ( 4,7 ) ". With no numeric id nothing is updated and no flag
			// changes.
			string[] numericIds = Array.FindAll(requestIds, id => { long parsed; return long.TryParse(id, out parsed); });
			if( 0 < numericIds.Length ){
				string setId = " IN ( " + string.Join (",", numericIds) + " ) ";

				DBAccessUtility.UpdateCondition query = new DBAccessUtility.UpdateCondition ();
				query.TableName = "u_request";
				query.UpdateValue.Add (FarmConfig.CACHE_TABLE_COLUMN.request_flag.ToString (), "1");
				query.Condition.Add (FarmConfig.CACHE_TABLE_COLUMN.u_request_id.ToString(), setId);

				if (this.dbUtil.DBUpdate (query)) {
					// A done flag is raised only when the update succeeds, and it is chosen by the
					// API name the tranceiver carried.
					switch( apiName ) {
						case "town_parts_count_up_api":
						this.isDoneTranceiveTownData = true;
						break;
						case "town_farm_touch_crop_api":
						this.isDoneTranceiveFarmData = true;
						break;
						case "dalsanix_town_farm_touch_crop_api":
						this.isDoneTranceiveEventFarmData = true;
						break;
						default:
						break;
					}
				}
			}
		}
	}
}
