/*
 * Loads, caches and updates the town screen's data and keeps the server in step with it. On start
 * it pauses game time, waits for TownKeepData to finish its local load, then requests the town top
 * data and the avatar data. Each response handler copies the server dictionaries into the static
 * stData and stTapGameData records and then notifies scene objects found by name, mostly through
 * SendMessage. Placement, swap, put and delete requests prepare sendComboData before their
 * response arrives, and the response handler sends it as a follow-up combo request. Most remaining
 * members resolve a floor Transform to its container and area key, then read or write one field of
 * the part stored there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Story.Mission;

namespace Town.Main
{
	/// <summary>
	/// Uses the BaseDataAccess members CallbackFunction, CallApi, SendData, ApiBegin and
	/// ApiAsyncBegin for requests that go through the base class. The avatar, tap game and combo
	/// requests also create their own DataTranceiver from dataTranceiverPref, one per API name.
	/// </summary>
	public class TownMainData : BaseDataAccess
	{
		/// <summary>
		/// Endpoint names, passed either as CallApi or as the first argument of TranceiverApiAsync;
		/// the async ones also serve as keys of tranceiverArray. Unity serializes public string
		/// fields, so a value saved on the scene object replaces these initializers.
		/// </summary>
		public string CallApiTownMainTop = "town_main_top_api";
		public string CallApiTownMainTouchDust = "town_main_touch_dust_api";
		public string CallApiTownPartsChange = "town_parts_change_api";
		public string CallApiTownPartsSet = "town_parts_set_api";
		public string CallApiTownPartsDelete = "town_parts_delete_api";
		public string CallApiTownMainTapGame = "town_main_tap_game_api";
		public string CallApiTownMainTapButterfly = "town_main_tap_butterfly_api";
		public string CallApiTownMainAvatar = "town_main_avatar_api";
		public string CallApiTownPartsCombo = "town_parts_combo_api";
		
		/// <summary>
		/// Time-agreement popup, created on first use by DisplayTimeAgreement and reused on later
		/// calls while the object still exists.
		/// </summary>
		private GameObject clonePopUpTimeAgreement;
		private GameObject dataTranceiverPrefClone;
		/// <summary>
		/// Fever check controller instance, created the first time a top response has
		/// is_fever_check set, then reused for later responses.
		/// </summary>
		private GameObject feverCheck;
		/// <summary>
		/// Wall command kept between RequestTownPartsWallSetApi and CallBackTownPartsWallSet: 1
		/// reads the selected item, 2 reads the default wall data.
		/// </summary>
		private int useWallCommand;
		/// <summary>
		/// Combo request payload. Each placement request clears and refills it, and the matching
		/// response handler passes it to RequestTownPartsComboApi, so it always describes the most
		/// recent placement request.
		/// </summary>
		IDictionary sendComboData = new Dictionary<string, object>();
		/// <summary>
		/// One DataTranceiver per API name. A new request for the same name replaces the entry, and
		/// the response handler destroys whichever instance the entry holds when it runs.
		/// </summary>
		Dictionary<string, DataTranceiver> tranceiverArray = new Dictionary<string, DataTranceiver>();
		
		/// <summary>
		/// Static, so every TownMainData instance shares the same town record and it outlives scene
		/// loads; InitialData, run from Awake, replaces its part lists and wall records with empty
		/// ones.
		/// </summary>
		static stTownMainTopApi stData = new stTownMainTopApi();
		/// <summary>
		/// Static record of the tap game settings, filled by CnvTapGameReciveData and exposed
		/// through the TapGame properties and PromotionList.
		/// </summary>
		static stTownTapGame stTapGameData = new stTownTapGame();

		/// <summary>
		/// Write-only switch for the global Time.timeScale: assigning 0 freezes scaled time for
		/// every script, assigning 1 restores normal speed.
		/// </summary>
		public float StartInteriorUpdate {
			set { Time.timeScale = value; }
		}

		private void Awake () {
			// Runs before Start, so the static lists are empty before any request is sent and
			// before any response can add to them.
			InitialData ();
		}
		
		private void Start () {
			// Pauses scaled time for the whole scene while data loads; CnvTapGameReciveData sets
			// it back to 1.
			Time.timeScale = 0;
			// Uses a TownKeepData assigned through the property if one was set before Start;
			// otherwise finds the scene object by name, which must exist.
			if ( TownKeepData == null ) {
				TownKeepData = GameObject.Find( "TownKeepDataObject" ).GetComponent<TownKeepData>();
			}
			// Starts the local database load; processApiData polls IsDoneTranceiveTownData to
			// learn when it is done.
			TownKeepData.TranceiveDbTownMainData ();
			StartCoroutine( processApiData () );
		}

		private IEnumerator processApiData () {
			// yield return null resumes every frame even with timeScale at 0, so this wait is not
			// stalled by the pause set in Start.
			while ( !TownKeepData.IsDoneTranceiveTownData ) {
				yield return null;
			}

			// Both requests start only after local data is ready. The top request goes through the
			// base class, while the avatar request uses its own DataTranceiver.
			RequestTownMainTopApi ();
			RequestTownMainAvatarApi ();			
		}
		
		/// <summary>
		/// Link to the TownKeepData component; Start fills it by name lookup when it is still null.
		/// </summary>
		public TownKeepData TownKeepData {
			get;
			set;
		}
		
		private void InitialData(){
			// Placeholder of four null room statuses; CnvReciveData replaces it with an array of
			// exactly extended_num entries when that number is above 0.
			stData.town_room_status = new IDictionary[4];
			stData.town_parts_list = new Dictionary<int, stTownPartsList>();
			stData.garden_parts_list = new Dictionary<int, stTownPartsList>();
			// Four room dictionaries, so every roomNo used by the room methods must be 0 to 3; a
			// larger index throws IndexOutOfRangeException.
			stData.room_parts_list = new Dictionary<int, stTownPartsList>[4];
			for ( int i = 0; i < 4; i++ ) {
				stData.room_parts_list[i] = new Dictionary<int, stTownPartsList>();
			}
			// The wall records are replaced here; the sky wall record is not, so it keeps whatever
			// the last top response wrote.
			stData.town_parts_wall = new stTownWallList();
			stData.town_garden_wall = new stTownWallList();
			// Four room wall slots; CnvTownWall resizes this to extended_num when rooms are
			// present.
			stData.town_room_wall = new stTownWallList[4];
			// Fever values stay 0 until a top response with time_agreement true sets them.
			stData.fever_type = 0;
			stData.add_value = 0;
			stData.multiply_value = 0;
		}

		/// <summary>
		/// Override of the base class hook; it caches ticket_count and stamina from the response.
		/// Converting through double accepts numbers or numeric strings, and the int cast truncates
		/// toward zero, so 12.0 gives 12 and 3.7 gives 3.
		/// </summary>
		protected override void ApiFinish (IDictionary receiveData)	{
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData["stamina"]));
		}
		
		#region  リクエストAPI
		/// <summary>
		/// "TOWNメインAPI"
		/// </summary>
		public void RequestTownMainTopApi() {
			// The response goes to CnvReciveData, which builds all part lists and then asks
			// TownMainController to build the town.
			this.CallbackFunction = this.CnvReciveData;
			this.CallApi = this.CallApiTownMainTop;
			IDictionary sendData = new Dictionary<string, object>();
			// Device local time in "yyyy-MM-dd HH:mm:ss" form; the response's time_agreement flag
			// then decides whether the town is built or the time popup is shown.
			sendData["date_time_now"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			SendData = sendData;
			ApiBegin();
		}
		
		/// <summary>
		/// "TOWNメイン画面ホコリタップAPI"
		/// </summary>
		public void RequestTownMainTouchDustApi(int m_town_parts_id) {
			// No callback, so the response to a dust tap is not processed here.
			this.CallbackFunction = null;
			this.CallApi = this.CallApiTownMainTouchDust;
			IDictionary sendData = new Dictionary<string, object>();
			sendData["m_town_parts_id"] = m_town_parts_id;
			SendData = sendData;
			ApiBegin();
		}
		
		/// <summary>
		/// "パーツ配置変更API"
		/// </summary>
		public void RequestTownPartsMoveApi(int u_town_parts_id, int u_town_parts_status_id, string floorName, int[] containerId, int[] open_town_number){
			// Moves one part: only index 0 goes into the request, but the combo payload names two
			// containers, so containerId and open_town_number need at least two elements. Room
			// numbers are zero-based on the client and one-based on the wire, so room index 0 is
			// sent as 1.
			this.CallbackFunction = this.CnvTownPartsChangeReciveData;
			this.CallApi = this.CallApiTownPartsChange;
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add("town_parts_list[0][u_town_parts_id]", u_town_parts_id);
			sendData.Add("town_parts_list[0][u_town_parts_status_id]", u_town_parts_status_id);
			sendData.Add("town_parts_list[0][area_name]", floorName);
			sendData.Add("town_parts_list[0][area_category_type]", containerId[0]);
			sendData.Add("town_parts_list[0][town_open_number]", open_town_number[0] + 1);
			SendData = sendData;
			ApiBegin();
			// Filled after ApiBegin; CnvTownPartsChangeReciveData later sends it as the combo
			// request for both the source and the target container.
			sendComboData.Clear ();
			sendComboData.Add ("combo_list[0][area_category_type]", containerId [0]);
			sendComboData.Add ("combo_list[0][town_open_number]", open_town_number [0] + 1);
			sendComboData.Add ("combo_list[1][area_category_type]", containerId [1]);
			sendComboData.Add ("combo_list[1][town_open_number]", open_town_number [1] + 1);
		}
		
		/// <summary>
		/// Swaps two parts: index 0 and index 1 of every array form two entries, so each array
		/// needs at least two elements.
		/// </summary>
		public void RequestTownPartsChangeApi(int[] u_town_parts_id, int[] u_town_parts_status_id, string[] floorName, int[] containerId, int[] open_town_number){
			this.CallbackFunction = this.CnvTownPartsChangeReciveData;
			this.CallApi = this.CallApiTownPartsChange;
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add("town_parts_list[0][u_town_parts_id]", u_town_parts_id[0]);
			sendData.Add("town_parts_list[0][u_town_parts_status_id]", u_town_parts_status_id[0]);
			sendData.Add("town_parts_list[0][area_name]", floorName[0]);
			sendData.Add("town_parts_list[0][area_category_type]", containerId[0]);
			sendData.Add("town_parts_list[0][town_open_number]", open_town_number[0] + 1);
			sendData.Add("town_parts_list[1][u_town_parts_id]", u_town_parts_id[1]);
			sendData.Add("town_parts_list[1][u_town_parts_status_id]", u_town_parts_status_id[1]);
			sendData.Add("town_parts_list[1][area_name]", floorName[1]);
			sendData.Add("town_parts_list[1][area_category_type]", containerId[1]);
			sendData.Add("town_parts_list[1][town_open_number]", open_town_number[1] + 1);
			SendData = sendData;
			ApiBegin();
			sendComboData.Clear ();
			sendComboData.Add ("combo_list[0][area_category_type]", containerId [0]);
			sendComboData.Add ("combo_list[0][town_open_number]", open_town_number [0] + 1);
			sendComboData.Add ("combo_list[1][area_category_type]", containerId [1]);
			sendComboData.Add ("combo_list[1][town_open_number]", open_town_number [1] + 1);
		}
		
		/// <summary>
		/// Puts on or takes off a part. parts_status_id is sent under a different key depending on
		/// mode, and open_town_number is zero-based and sent plus one.
		/// </summary>
		public void RequestTownPartsSetApi(int parts_status_id, string floorName, TownMainConfig.PutMode mode, int containerId, int open_town_number, string next_tap_date) {
			this.CallbackFunction = this.CnvTownPartsChange;
			this.CallApi = this.CallApiTownPartsSet;
			IDictionary sendData = new Dictionary<string, object>();
			// For put_on the value goes out as u_town_parts_id together with next_tap_date; for
			// any other mode it goes out as u_town_parts_status_id and next_tap_date is not sent.
			if (mode == TownMainConfig.PutMode.put_on) {
				sendData["u_town_parts_id"] = parts_status_id;
				sendData["next_tap_date"] = next_tap_date;
			} else {
				sendData["u_town_parts_status_id"] = parts_status_id;
			}
			sendData["area"] = floorName;
			// Sends the enum member name as text, since ToString on an enum gives its name.
			sendData["is_puton"] = mode.ToString();
			sendData["area_category_type"] = containerId;
			sendData["town_open_number"] = open_town_number + 1;
			SendData = sendData;
			ApiBegin();
			sendComboData.Clear ();
			// Only one container is involved, so the combo payload has just index 0.
			sendComboData.Add ("combo_list[0][area_category_type]", containerId);
			sendComboData.Add ("combo_list[0][town_open_number]", open_town_number + 1);
		}
		
		/// <summary>
		/// Only u_town_parts_id reaches the delete request; containerId and open_town_number serve
		/// only the follow-up combo request sent by CnvTownPartsDelete.
		/// </summary>
		public void RequestTownPartsDeleteApi(int u_town_parts_id, int containerId, int open_town_number) {
			this.CallbackFunction = this.CnvTownPartsDelete;
			this.CallApi = this.CallApiTownPartsDelete;
			IDictionary sendData = new Dictionary<string, object>();
			sendData["u_town_parts_id"] = u_town_parts_id;
			SendData = sendData;
			ApiBegin();
			sendComboData.Clear ();
			sendComboData.Add ("combo_list[0][area_category_type]", containerId);
			sendComboData.Add ("combo_list[0][town_open_number]", open_town_number + 1);
		}
		
		/// <summary>
		/// The tap game request carries an empty payload.
		/// </summary>
		public void RequestTownMainTapGameApi() {
			IDictionary sendData = new Dictionary<string, object>();
			// Creates a fresh DataTranceiver from the prefab on every call and stores it under the
			// API name, replacing any previous entry; CnvTapGameReciveData destroys the stored
			// instance when the response arrives.
			if ( tranceiverArray.ContainsKey( CallApiTownMainTapGame ) ) {
				tranceiverArray[CallApiTownMainTapGame] = ((GameObject)Instantiate( dataTranceiverPref )).
					GetComponent<DataTranceiver>();
			} else {
				tranceiverArray.Add( CallApiTownMainTapGame, ((GameObject)Instantiate( dataTranceiverPref )).
				                    GetComponent<DataTranceiver>() );
			}
			// Success goes to CnvTapGameReciveData and failure to ApiAsyncCallBackFuncError.
			tranceiverArray[CallApiTownMainTapGame].TranceiverApiAsync( CallApiTownMainTapGame, sendData, 
			                                                           CnvTapGameReciveData, ApiAsyncCallBackFuncError );
		}
		
		/// <summary>
		/// Writes the error text to the Unity console with a class and method prefix; it has no
		/// other effect.
		/// </summary>
		private void CnvErrorCatchCallBack( string error_msg ) {
			Debug.Log("[TownMainData:CnvErrorCatchCallBack:Error]" + error_msg );
		}

		/// <summary>
		/// Goes through the base class with ApiAsyncBegin rather than through tranceiverArray;
		/// CnvTapButterflyReciveData handles the result.
		/// </summary>
		public void RequestTownMainTapButterflyApi() {
			this.CallbackFunction = this.CnvTapButterflyReciveData;
			this.CallApi = this.CallApiTownMainTapButterfly;
			IDictionary sendData = new Dictionary<string, object>();
			// Sends the locally cached fever score, which the top response and each successful
			// butterfly response keep current.
			sendData["town_fever_score"] = PlayerPrefs.GetFloat("town_fever_score");
			SendData = sendData;
			ApiAsyncBegin();
		}
		
		public void RequestTownMainAvatarApi() {
			IDictionary sendData = new Dictionary<string, object>();
			// PlayerPrefs.GetInt returns 0 when m_route_id was never stored, so the request then
			// sends 0.
			sendData ["m_route_id"] = PlayerPrefs.GetInt("m_route_id");
			// SendData is also set on the base class, while the request below passes sendData
			// straight to the tranceiver.
			SendData = sendData;

			// Same replace-or-add pattern as the tap game request; CnvTownAvatarReciveData
			// destroys this instance.
			if ( tranceiverArray.ContainsKey(CallApiTownMainAvatar) ) {
				tranceiverArray[CallApiTownMainAvatar] = ((GameObject)Instantiate( dataTranceiverPref )).
					GetComponent<DataTranceiver>();
			} else {
				tranceiverArray.Add( CallApiTownMainAvatar, ((GameObject)Instantiate( dataTranceiverPref )).
				                    GetComponent<DataTranceiver>() );
			}
			tranceiverArray[CallApiTownMainAvatar].TranceiverApiAsync( CallApiTownMainAvatar, sendData,
			                                                          CnvTownAvatarReciveData, ApiAsyncCallBackFuncError );
		}

		/// <summary>
		/// Combo check after a part change. sendCombo is normally sendComboData as filled by the
		/// last placement request, and CnvTownComboReciveData handles the result.
		/// </summary>
		public void RequestTownPartsComboApi( IDictionary sendCombo ) {
			this.CallbackFunction = this.CnvTownComboReciveData;
			this.CallApi = this.CallApiTownPartsCombo;
			SendData = sendCombo;

			// RequestTownPartsComboMoveApi uses the same key, so the two combo requests share one
			// slot and the later one replaces the stored instance.
			if ( tranceiverArray.ContainsKey(CallApiTownPartsCombo) ) {
				tranceiverArray[CallApiTownPartsCombo] = ((GameObject)Instantiate( dataTranceiverPref )).
					GetComponent<DataTranceiver>();
			} else {
				tranceiverArray.Add( CallApiTownPartsCombo, ((GameObject)Instantiate( dataTranceiverPref )).
				                    GetComponent<DataTranceiver>() );
			}
			tranceiverArray[CallApiTownPartsCombo].TranceiverApiAsync( CallApiTownPartsCombo, sendCombo,
			                                                            CnvTownComboReciveData, ApiAsyncCallBackFuncError );
		}

		/// <summary>
		/// Same request as RequestTownPartsComboApi, but the result goes to
		/// CnvTownComboMoveReciveData, which plays a single combo animation instead of running
		/// per-area checks.
		/// </summary>
		public void RequestTownPartsComboMoveApi( IDictionary sendCombo ) {
			this.CallbackFunction = this.CnvTownComboMoveReciveData;
			this.CallApi = this.CallApiTownPartsCombo;
			SendData = sendCombo;

			if ( tranceiverArray.ContainsKey(CallApiTownPartsCombo) ) {
				tranceiverArray[CallApiTownPartsCombo] = ((GameObject)Instantiate( dataTranceiverPref )).
					GetComponent<DataTranceiver>();
			} else {
				tranceiverArray.Add( CallApiTownPartsCombo, ((GameObject)Instantiate( dataTranceiverPref )).
				                    GetComponent<DataTranceiver>() );
			}
			tranceiverArray[CallApiTownPartsCombo].TranceiverApiAsync( CallApiTownPartsCombo, sendCombo,
			                                                            CnvTownComboMoveReciveData, ApiAsyncCallBackFuncError );
		}
		#endregion

		#region  レスポンスAPI
		/// <summary>
		/// API受信処理1
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvReciveData(IDictionary receiveData){
			// When time_agreement is false nothing is stored or built and only the time popup is
			// shown.
			bool timeAgreement = Convert.ToBoolean(receiveData["time_agreement"]);
			if(timeAgreement){
				// Caches the player values in PlayerPrefs; BaseWindowController.StatusUpdate below
				// runs after these writes so the status display reads the new values.
				PlayerPrefs.SetInt("town_level_id", Convert.ToInt32(receiveData["town_level_id"]));
				PlayerPrefs.SetFloat("town_score", (float)Convert.ToDouble(receiveData["town_score"]));
				PlayerPrefs.SetFloat("town_fever_score", (float)Convert.ToDouble(receiveData["town_fever_score"]));
				PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
				PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData["stamina"]));
				PlayerPrefs.SetFloat("town_level_up_condition", (float)Convert.ToDouble(receiveData["town_level_up_condition"]));
				PlayerPrefs.SetInt("is_texture_grouping", Convert.ToInt32(receiveData["is_texture_grouping"]));
				GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
				
				// The raw status dictionaries are kept as received; GetTownPartsData,
				// GetGardenPartsData and GetRoomPartsData return them unchanged.
				stData.town_parts_status = (IDictionary)receiveData["town_parts_status"];
				stData.town_garden_status = (IDictionary)receiveData["town_garden_status"];
				stData.town_wall_status = (IDictionary)receiveData["town_wall_status"];
				// town_open_count becomes extended_num, the number of open rooms; it sizes the
				// room status and room wall arrays and bounds every room loop.
				stData.extended_num = Convert.ToInt32(receiveData["town_open_count"]);
				stData.town_parts_num = Convert.ToInt32(receiveData["town_parts_num"]);
				stData.town_garden_num = Convert.ToInt32(receiveData["town_garden_num"]);
				stData.town_room_num = Convert.ToInt32(receiveData["town_room_num"]);
				stData.town_parts_count = Convert.ToInt32(receiveData["town_parts_count"]);
				stData.town_parts_count_max = Convert.ToInt32(receiveData["town_parts_count_max"]);
				// Convert.ToInt16 throws OverflowException for values outside the short range,
				// although the value is stored as an int.
				stData.fever_type = Convert.ToInt16(receiveData["fever_type"]);
				stData.add_value = Convert.ToInt32(receiveData["add_value"]);
				stData.multiply_value = Convert.ToInt32(receiveData["multiply_value"]);

				bool isFeverCheck = Convert.ToBoolean(receiveData["is_fever_check"]);
				
				// The controller is created once under the Anchor object at local zero with unit
				// scale, then reused for later fever checks.
				if(isFeverCheck){
					if (!feverCheck) {
						feverCheck = (GameObject)Instantiate(Resources.Load("TownMain/TownFeverCheckController"), Vector3.zero, Quaternion.identity);
						feverCheck.layer = 0;
						feverCheck.transform.parent = GameObject.Find("Anchor").gameObject.transform;
						feverCheck.transform.localPosition = Vector3.zero;
						feverCheck.transform.localScale    = Vector3.one;
					}
					DateTime feverStartDate;
					// A null fever date becomes the default DateTime, DateTime.MinValue, instead
					// of throwing in Convert.ToDateTime.
					if (receiveData["fever_start_date"] != null){
						feverStartDate = Convert.ToDateTime(receiveData["fever_start_date"]);
					}else{
						feverStartDate = new DateTime();
					}
					DateTime feverEndDate;
					if (receiveData["fever_end_date"] != null){
						feverEndDate = Convert.ToDateTime(receiveData["fever_end_date"]);
					}else{
						feverEndDate = new DateTime();
					}
					int feverStatus = Convert.ToInt16(receiveData["fever_status"]);
					TownFeverCheckController feverController = (TownFeverCheckController)feverCheck.GetComponent<TownFeverCheckController>();
					// The status is converted through Int16 as well; the last argument is always 0
					// here.
					feverController.StartFeverCheck(feverStartDate, feverEndDate, feverStatus, 0);
				}
				
				// Room statuses come under keys numbered from 1 and are stored from index 0: with
				// extended_num 2, town_room_status_1 goes to [0] and town_room_status_2 to [1].
				// Null entries are skipped when the rooms are converted below.
				if ( stData.extended_num > 0 ) {
					stData.town_room_status = new IDictionary[stData.extended_num];
					for ( int i = 0; i < stData.extended_num; i++ ) {
						stData.town_room_status[i] = (IDictionary)receiveData["town_room_status_" + (i + 1)];
					}
				}

				// is_texture_grouping 0 clears every file held by the shared TextureManager; any
				// other value calls TownTextureManagerDontDestory on the TownTextureManager object
				// instead.
				if ( PlayerPrefs.GetInt("is_texture_grouping") == 0 ) {
					TextureManager._textureManager.ClearAllFiles();
				} else {
					GameObject.Find("TownTextureManager").GetComponent<TownTextureManager>().TownTextureManagerDontDestory();
				}

				// Converts parts, garden, rooms, then walls. Each converter adds with
				// Dictionary.Add, which throws on a repeated area key, so this depends on the
				// lists being empty as InitialData leaves them.
				if ( stData.town_parts_status != null ) { CnvTownParts (); }
				if ( stData.town_garden_status != null ) { CnvTownGarden (); }
				if ( stData.extended_num > 0 ) {
					for ( int j = 0; j < stData.extended_num; j++ ) {
						if ( stData.town_room_status[j] != null ) {
							// j indexes both town_room_status and room_parts_list, so only the
							// first four rooms can be converted without an index error.
							CnvTownRoom ( j );
						}
					}
				}
				// Walls are converted after the rooms because CnvTownWall resizes town_room_wall
				// from extended_num.
				if ( stData.town_wall_status != null ) { CnvTownWall (); }
				
				// A town_wall_sky entry gives all three sky wall ids; otherwise only the item id
				// is read from town_parts_sky_id and the other two keep their previous values.
				if( receiveData.Contains("town_wall_sky") ) {
					IDictionary skyWallData = receiveData["town_wall_sky"] as IDictionary;
					stData.town_sky_wall.m_house_item_id = Convert.ToInt32(
						skyWallData["m_house_item_id"]);
					stData.town_sky_wall.u_town_parts_id = Convert.ToInt32(
						skyWallData["u_town_parts_id"]);
					stData.town_sky_wall.u_town_parts_wall_status_id = Convert.ToInt32(
						skyWallData["u_town_parts_status_id"]);
				} else {
					stData.town_sky_wall.m_house_item_id = Convert.ToInt32(receiveData["town_parts_sky_id"]);
				}
				
				GameObject mainController = GameObject.Find("TownMainController");
				// Sent only after all lists are filled, so the town builder reads complete data;
				// the camera size is set up after the build request.
				mainController.SendMessage ( "makeTownMain");
				GameObject.Find("ViewCamera").GetComponent<TownMainCamera>().SetInitOrthographicSize();
			}else{
				DisplayTimeAgreement();
			}
		}

		/// <summary>
		/// ダウンロード時間が異常の場合に呼ばれるメソッド
		/// </summary>
		private void DisplayTimeAgreement(){
			// The popup is created once under Anchor at z -330, presumably to draw in front of the
			// town, and later calls only resend its settings.
			if (!clonePopUpTimeAgreement) {
				clonePopUpTimeAgreement = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				clonePopUpTimeAgreement.layer = 0;
				clonePopUpTimeAgreement.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				clonePopUpTimeAgreement.transform.localPosition = new Vector3(0.0f, 0.0f, -330.0f);
				clonePopUpTimeAgreement.transform.localScale    = new Vector3(1, 1, 1);
			}
			// The Japanese label asks the user to set the phone's clock to Japan time
			// automatically and access the game again.
			clonePopUpTimeAgreement.SendMessage("PULabel", "携帯電話端末の時間を日本時間に自動設定してアクセスし直してください。");
			// Registers OnTimeAgreementOk as the OK handler on this object, so pressing OK calls
			// it through the popup.
			clonePopUpTimeAgreement.SendMessage("PUOkButtonMethodSetter", "OnTimeAgreementOk");
			clonePopUpTimeAgreement.SendMessage("PUOkButton", this.gameObject);
			clonePopUpTimeAgreement.SendMessage("CloseButtonDelete");
			clonePopUpTimeAgreement.SendMessage("SetSize", "Small");
			clonePopUpTimeAgreement.SendMessage("Active", true);
		}
		private void OnTimeAgreementOk(){
			// Fades out and loads scene index 1, leaving the town screen.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
		}
		
		/// <summary>
		/// TOWNパーツデータを処理
		/// </summary>
		private void CnvTownParts() {
			// One blank record is filled per key and then replaced with a new one after it is
			// added, so each key starts from empty fields.
			stTownPartsList stPartsData = new stTownPartsList();
			IDictionary townPartsInfo = null;
			int areaName = 0;

			foreach( string Key in stData.town_parts_status.Keys ){
				// Each key is a TownArea member name and the entry is stored under that member's
				// int value. Enum.Parse throws ArgumentException for a name that is not a member.
				areaName = (int)System.Enum.Parse(typeof(TownMainConfig.TownArea), Key );
				townPartsInfo = (IDictionary)stData.town_parts_status[Key];
				stPartsData.u_town_parts_status_id = Convert.ToInt32(townPartsInfo["u_town_parts_status_id"]);
				stPartsData.u_town_parts_id = Convert.ToInt32(townPartsInfo["u_town_parts_id"]);
				stPartsData.m_house_item_id = Convert.ToInt32(townPartsInfo["m_house_item_id"]);
				stPartsData.category_id = Convert.ToInt32(townPartsInfo["category_id"]);
				stPartsData.area_id = Convert.ToInt32(townPartsInfo["area_id"]);
				stPartsData.level = Convert.ToInt32(townPartsInfo["level"]);
				// Null dates become DateTime.MinValue; non-null values go through
				// Convert.ToDateTime.
				if (townPartsInfo["grade_up_start_date"] != null){
					stPartsData.grade_up_start_date = Convert.ToDateTime(townPartsInfo["grade_up_start_date"]);	
				}else{
					stPartsData.grade_up_start_date = new DateTime();
				}

				if (townPartsInfo["grade_up_finish_date"] != null){
					stPartsData.grade_up_finish_date = Convert.ToDateTime(townPartsInfo["grade_up_finish_date"]);	
				}else{
					stPartsData.grade_up_finish_date = new DateTime();
				}
				stPartsData.grade_up_require_time = Convert.ToDouble(townPartsInfo["grade_up_require_time"]);
				if (townPartsInfo["next_tap_date"] != null){
					stPartsData.next_tap_date = Convert.ToDateTime(townPartsInfo["next_tap_date"]);	
				}else{
					stPartsData.next_tap_date = new DateTime();
				}
				stPartsData.clean_interval = Convert.ToDouble(townPartsInfo["clean_interval"]);
				// Converting through UInt32 throws OverflowException for negative values before
				// the cast to int.
				stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townPartsInfo["level_up_point_condition"]);
				stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townPartsInfo["level_up_tap_condition"]);
				stPartsData.grade_up_flg = Convert.ToInt32(townPartsInfo["grade_up_flg"]);
				stPartsData.name = (string)townPartsInfo["name"];
				stPartsData.combo_id = Convert.ToInt32(townPartsInfo["combo_id"]);

				// Dictionary.Add throws ArgumentException if this area key is already in the list.
				stData.town_parts_list.Add ( areaName, stPartsData );
				stPartsData = new stTownPartsList();
			}
		}
		
		/// <summary>
		/// TOWNガーデン装飾データを処理
		/// </summary>
		private void CnvTownGarden() {
			stTownPartsList stPartsData = new stTownPartsList();
			IDictionary townGardenInfo = null;
			int areaName = 0;
			
			foreach( string Key in stData.town_garden_status.Keys ){
				// Garden keys use GardenAndRoomArea, not TownArea, so the same int can mean
				// different floors in the town and garden lists.
				areaName = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), Key );
				townGardenInfo = (IDictionary)stData.town_garden_status[Key];
				stPartsData.u_town_parts_status_id = Convert.ToInt32(townGardenInfo["u_town_parts_status_id"]);
				stPartsData.u_town_parts_id = Convert.ToInt32(townGardenInfo["u_town_parts_id"]);
				stPartsData.m_house_item_id = Convert.ToInt32(townGardenInfo["m_house_item_id"]);
				stPartsData.category_id = Convert.ToInt32(townGardenInfo["category_id"]);
				stPartsData.area_id = Convert.ToInt32(townGardenInfo["area_id"]);
				stPartsData.level = Convert.ToInt32(townGardenInfo["level"]);
				if (townGardenInfo["grade_up_start_date"] != null){
					stPartsData.grade_up_start_date = Convert.ToDateTime(townGardenInfo["grade_up_start_date"]);	
				}else{
					stPartsData.grade_up_start_date = new DateTime();
				}

				if (townGardenInfo["grade_up_finish_date"] != null){
					stPartsData.grade_up_finish_date = Convert.ToDateTime(townGardenInfo["grade_up_finish_date"]);	
				}else{
					stPartsData.grade_up_finish_date = new DateTime();
				}
				stPartsData.grade_up_require_time = Convert.ToDouble(townGardenInfo["grade_up_require_time"]);
				// Same null-date rule as the town parts: a missing next tap date becomes
				// DateTime.MinValue.
				if (townGardenInfo["next_tap_date"] != null){
				stPartsData.next_tap_date = Convert.ToDateTime(townGardenInfo["next_tap_date"]);	
				}else{
					stPartsData.next_tap_date = new DateTime();
				}
				stPartsData.clean_interval = Convert.ToDouble(townGardenInfo["clean_interval"]);
				stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townGardenInfo["level_up_point_condition"]);
				stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townGardenInfo["level_up_tap_condition"]);
				stPartsData.grade_up_flg = Convert.ToInt32(townGardenInfo["grade_up_flg"]);
				stPartsData.name = (string)townGardenInfo["name"];
				stPartsData.combo_id = Convert.ToInt32(townGardenInfo["combo_id"]);
				
				// Adds to garden_parts_list and throws if the garden area key already exists.
				stData.garden_parts_list.Add ( areaName, stPartsData );
				stPartsData = new stTownPartsList();
			}
		}

		/// <summary>
		/// TOWN部屋装飾データを処理
		/// </summary>
		private void CnvTownRoom( int roomNo ) {
			stTownPartsList stPartsData = new stTownPartsList();
			IDictionary townRoomInfo = null;
			int areaName = 0;
			
			// roomNo indexes town_room_status, sized by extended_num, and room_parts_list, which
			// has four entries.
			foreach( string Key in stData.town_room_status[roomNo].Keys ){
				areaName = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), Key );
				townRoomInfo = (IDictionary)stData.town_room_status[roomNo][Key];
				stPartsData.u_town_parts_status_id = Convert.ToInt32(townRoomInfo["u_town_parts_status_id"]);
				stPartsData.u_town_parts_id = Convert.ToInt32(townRoomInfo["u_town_parts_id"]);
				stPartsData.m_house_item_id = Convert.ToInt32(townRoomInfo["m_house_item_id"]);
				stPartsData.category_id = Convert.ToInt32(townRoomInfo["category_id"]);
				stPartsData.area_id = Convert.ToInt32(townRoomInfo["area_id"]);
				stPartsData.level = Convert.ToInt32(townRoomInfo["level"]);
				if (townRoomInfo["grade_up_start_date"] != null){
					stPartsData.grade_up_start_date = Convert.ToDateTime(townRoomInfo["grade_up_start_date"]);	
				}else{
					stPartsData.grade_up_start_date = new DateTime();
				}

				if (townRoomInfo["grade_up_finish_date"] != null){
					stPartsData.grade_up_finish_date = Convert.ToDateTime(townRoomInfo["grade_up_finish_date"]);	
				}else{
					stPartsData.grade_up_finish_date = new DateTime();
				}
				stPartsData.grade_up_require_time = Convert.ToDouble(townRoomInfo["grade_up_require_time"]);
				if (townRoomInfo["next_tap_date"] != null){
					stPartsData.next_tap_date = Convert.ToDateTime(townRoomInfo["next_tap_date"]);	
				}else{
					stPartsData.next_tap_date = new DateTime();
				}
				stPartsData.clean_interval = Convert.ToDouble(townRoomInfo["clean_interval"]);
				stPartsData.level_up_point_condition = (int)Convert.ToUInt32(townRoomInfo["level_up_point_condition"]);
				stPartsData.level_up_tap_condition = (int)Convert.ToUInt32(townRoomInfo["level_up_tap_condition"]);
				stPartsData.grade_up_flg = Convert.ToInt32(townRoomInfo["grade_up_flg"]);
				stPartsData.name = (string)townRoomInfo["name"];
				stPartsData.combo_id = Convert.ToInt32(townRoomInfo["combo_id"]);
				
				// Each room has its own dictionary, so the same area key can appear once per room.
				stData.room_parts_list[roomNo].Add ( areaName, stPartsData );
				stPartsData = new stTownPartsList();
			}
		}
		
		/// <summary>
		/// TOWN壁紙データを処理
		/// </summary>
		private void CnvTownWall() {
			IDictionary wallInfo = null;

			// Room wall slots are reallocated to extended_num; with no rooms the four slots from
			// InitialData are kept.
			if ( stData.extended_num > 0 ) {
				stData.town_room_wall = new stTownWallList[stData.extended_num];
			}
			foreach ( string Key in stData.town_wall_status.Keys ) {
				wallInfo = (IDictionary)stData.town_wall_status[Key];
				// Keys are "parts", "garden", or any key containing "room"; other keys are
				// ignored.
				if ( Key == "parts" ) {
					stData.town_parts_wall.u_town_parts_id = Convert.ToInt32 ( wallInfo["u_town_parts_id"] );
					stData.town_parts_wall.m_house_item_id = Convert.ToInt32 ( wallInfo["m_house_item_id"] );
				} else if ( Key == "garden" ) {
					stData.town_garden_wall.u_town_parts_id = Convert.ToInt32 ( wallInfo["u_town_parts_id"] );
					stData.town_garden_wall.m_house_item_id = Convert.ToInt32 ( wallInfo["m_house_item_id"] );
				} else if ( Key.Contains ( "room" ) ) {
					string temp = Key;
					int roomNo = 0;
					// "room" plus a one-character separator is cut off and the rest parsed as a
					// one-based number: "room_2" loses its first five characters, leaving "2", and
					// becomes index 1.
					roomNo = Convert.ToInt32 ( temp.Remove ( 0, "room".Length + 1 ) );
					roomNo--;
					// The room number must not exceed the room wall array length, or the index
					// throws.
					stData.town_room_wall[roomNo].u_town_parts_id = Convert.ToInt32 ( wallInfo["u_town_parts_id"] );
					stData.town_room_wall[roomNo].m_house_item_id = Convert.ToInt32 ( wallInfo["m_house_item_id"] );
				}
			}
		}
		
		/// <summary>
		/// "キャラアバターリストデータ"を処理
		/// </summary>
		private void CnvChara() {
			// One blank record is reused per key and replaced after each Add.
			stCharaAvatarList stAvatarData = new stCharaAvatarList();
			IDictionary charaAvatarInfo = null;

			// A new dictionary replaces the previous one on every call, so avatars from an earlier
			// response do not remain.
			stData.chara_avatar = new Dictionary<string, stCharaAvatarList>();
			foreach ( string Key in stData.chara_list.Keys ) {
				charaAvatarInfo = (IDictionary)stData.chara_list[Key];
				stAvatarData.chara_avatar_id		= (string)charaAvatarInfo["chara_avatar_id"];
				// avatar_id is taken from m_chara_id, and route_id from m_route_id below.
				stAvatarData.avatar_id				= Convert.ToInt32 ( charaAvatarInfo["m_chara_id"] );
				stAvatarData.area_category_id		= Convert.ToInt32 ( charaAvatarInfo["area_category_id"] );
				stAvatarData.town_open_number		= Convert.ToInt32 ( charaAvatarInfo["town_open_number"] );
				stAvatarData.story_game_score		= Convert.ToInt32 ( charaAvatarInfo["story_game_score"] );
				stAvatarData.name					= (string)charaAvatarInfo["name"];
				stAvatarData.route_id				= Convert.ToInt32 ( charaAvatarInfo["m_route_id"] );

				stData.chara_avatar.Add( Key, stAvatarData );
				stAvatarData = new stCharaAvatarList();
			}
		}

		/// <summary>
		/// "PETアバターリストデータ"を処理
		/// </summary>
		private void CnvPet() {
			// Copies five pet fields into the single pet record; no list is built for pets.
			stData.pet_avatar.avatar_id = Convert.ToInt32 ( stData.pet_list["avatar_pet_id"] );
			stData.pet_avatar.pet_type = Convert.ToInt32 ( stData.pet_list["pet_type"] );
			stData.pet_avatar.level = Convert.ToInt32 ( stData.pet_list["pet_level_id"] );
			stData.pet_avatar.area_category_id = Convert.ToInt32 ( stData.pet_list["area_category_id"] );
			stData.pet_avatar.town_open_number = Convert.ToInt32 ( stData.pet_list["town_open_number"] );
		}
		
		/// <summary>
		/// "友達かキャラアバターリストデータ"を処理
		/// </summary>
		private void CnvMate() {
			stAvatarList stAvatarData = new stAvatarList();
			IDictionary mateAvatarInfo = null;

			// A new dictionary per call; avatar_id here is mate_sns_id converted to int.
			stData.mate_avatar = new Dictionary<string, stAvatarList>();
			foreach ( string Key in stData.mate_list.Keys ) {
				mateAvatarInfo = (IDictionary)stData.mate_list[Key];
				stAvatarData.avatar_id				= Convert.ToInt32 ( mateAvatarInfo["mate_sns_id"] );
				stAvatarData.area_category_id		= Convert.ToInt32 ( mateAvatarInfo["area_category_id"] );
				stAvatarData.town_open_number		= Convert.ToInt32 ( mateAvatarInfo["town_open_number"] );
				stData.mate_avatar.Add( Key, stAvatarData );
				stAvatarData = new stAvatarList();
			}
		}

		/// <summary>
		/// TOWNパーツ変更データを処理
		/// </summary>
		private void CnvTownPartsChange(IDictionary receiveData) {
			int u_town_parts_id;
			int u_town_parts_status_id;
			int areaId;
			string floorName;
			int areaName = 0;
			int open_number = 0;
			stTownPartsList partList = new stTownPartsList();

			// Only put_status 1 updates anything; other values leave local data as it was and send
			// no combo request.
			if ( Convert.ToInt32 ( receiveData["put_status"] ) == 1 ) {
				stData.town_parts_count = Convert.ToInt32(receiveData["town_parts_count"]);
				stData.town_parts_count_max = Convert.ToInt32(receiveData["town_parts_count_max"]);
				
				u_town_parts_id = Convert.ToInt32(receiveData["u_town_parts_id"]);
				u_town_parts_status_id = Convert.ToInt32(receiveData["u_town_parts_status_id"]);
				
				// When both ids are nonzero the local entry is patched; when either is 0 the whole
				// local database is reloaded through TownKeepData.TranceiveDbData instead.
				if ( u_town_parts_id != 0 && u_town_parts_status_id != 0 ) {
					areaId = Convert.ToInt32(receiveData["area_category_id"]);
					floorName = (string)receiveData["area_name"];
					// town_open_number arrives one-based and becomes a zero-based room index: 1
					// becomes 0.
					open_number = Convert.ToInt32(receiveData["town_open_number"]) - 1;

					// area_category_id selects the list: 1 garden, 2 town, 3 room; any other value
					// changes nothing.
					switch ( areaId ) {
					case 1:
						areaName = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorName );
						// The status id is replaced only when the stored part id matches the
						// response; the indexer throws KeyNotFoundException if the floor has no
						// entry.
						if ( stData.garden_parts_list[areaName].u_town_parts_id == u_town_parts_id ) {
							partList = stData.garden_parts_list[areaName];
							partList.u_town_parts_status_id = u_town_parts_status_id;
							// The entry is copied out, changed, and stored back under the same key
							// so the dictionary holds the new status id.
							stData.garden_parts_list[areaName] = partList;
						}
						break;
					case 2:
						areaName = (int)System.Enum.Parse(typeof(TownMainConfig.TownArea), floorName );
						if ( stData.town_parts_list[areaName].u_town_parts_id == u_town_parts_id ) {
							partList = stData.town_parts_list[areaName];
							partList.u_town_parts_status_id = u_town_parts_status_id;
							stData.town_parts_list[areaName] = partList;
						}
						break;
					case 3:
						areaName = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorName );
						if ( stData.room_parts_list[open_number][areaName].u_town_parts_id == u_town_parts_id ) {
							partList = stData.room_parts_list[open_number][areaName];
							partList.u_town_parts_status_id = u_town_parts_status_id;
							stData.room_parts_list[open_number][areaName] = partList;
						}
						break;
					default:
						break;
					}
				} else {
					TownKeepData tempTownKeepData = GameObject.Find("TownKeepDataObject").gameObject.
						GetComponent< TownKeepData >();
					tempTownKeepData.TranceiveDbData();
				}

				// The mission icon is reloaded only when is_mission is 1 and mission_type is 2,
				// and only if the mission controller clone exists.
				if ( PlayerPrefs.GetInt ("is_mission") == 1 && PlayerPrefs.GetInt ("mission_type") == 2 ) {
					if (GameObject.Find ("MissionCheckController(Clone)") != null) {
						GameObject mission = GameObject.Find ("MissionCheckController(Clone)").gameObject;
						mission.GetComponent<Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
					}
				}

				// The combo request goes out after every put_status 1 response, whether the data
				// was patched or reloaded.
				RequestTownPartsComboApi( sendComboData );
			}
		}
				
		/// <summary>
		/// TOWNパーツ片付けデータを処理
		/// </summary>
		private void CnvTownPartsDelete(IDictionary receiveData) {
			int applicationPoint = 0;
			
			// Caches appli_point and refreshes the status display before the combo request.
			applicationPoint = Convert.ToInt32(receiveData["appli_point"]);
			PlayerPrefs.SetInt("appli_point", applicationPoint);
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
			
			// The combo request is sent without checking any result flag in the delete response.
			RequestTownPartsComboApi( sendComboData );
		}
		
		/// <summary>
		/// "TOWNタップゲームAPI"を処理
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTapGameReciveData(IDictionary receiveData) {
			// Stores the tap game settings that the TapGame properties and PromotionList expose.
			stTapGameData.effect_point = Convert.ToInt32(receiveData["effect_point"]);
			stTapGameData.appear_cycles = Convert.ToDouble(receiveData["appear_cycles"]);
			stTapGameData.max_appear_count = Convert.ToInt32(receiveData["max_appear_count"]);
			stTapGameData.promotion_list = (IList)receiveData["promotion_list"];
			stTapGameData.is_daily_promotion = Convert.ToBoolean(receiveData["is_daily_promotion"]);

			GameObject tapGame = GameObject.Find("TownTapGame");
			tapGame.SendMessage("makeMissionCheck");
			// Undoes the pause from Start, so scaled time runs again from here.
			Time.timeScale = 1;

			GameObject townMainController = GameObject.Find("TownMainController");
			TownMainTutorialController tutorialController = townMainController.GetComponent<TownMainTutorialController>();

			// SelfUserId comes from stData.sns_id, which CnvTownAvatarReciveData sets; until that
			// runs it holds whatever the static record held before.
			tutorialController.SelfUserId = stData.sns_id;
			tutorialController.TutorialTownMainFirstTimeCheck();
			tutorialController.TutorialTownMainLevelUpCheck();
			// The finger tutorial coroutine runs only while tutorial_mission_step is below 7; a
			// missing key reads as 0.
			if ( PlayerPrefs.GetInt("tutorial_mission_step") < 7) {
				StartCoroutine(tutorialController.TutorialTownMainFingerUpCheck());
			}
			if( stTapGameData.is_daily_promotion ){
				// The promotion popup uses the list received in this same response.
				StartCoroutine(tutorialController.DisplayPromotionPopup( stTapGameData.promotion_list ));
			}
			// Destroys the tranceiver stored under this API name and frees assets no longer
			// referenced.
			tranceiverArray[CallApiTownMainTapGame].DestroyTranceiver();
			Resources.UnloadUnusedAssets();

			// Calls deleteUnusedDbData by name one second later.
			Invoke ( "deleteUnusedDbData", 1.0f );
		}

		/// <summary>
		/// "TOWN蝶タップAPI"を処理
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTapButterflyReciveData(IDictionary receiveData)	{
			float townFeverScore = 0;
			// The result value is unboxed with a (bool) cast, so it must be a boolean; a string or
			// number throws InvalidCastException.
			if ( (bool)receiveData["result"] == true ) {
				townFeverScore = (float)Convert.ToDouble(receiveData["town_fever_score"]);
				PlayerPrefs.SetFloat("town_fever_score", townFeverScore);

				// The status bar is found by type and refreshed by message after the new fever
				// score is stored.
				StatusBarAndMenuBarController statusUpdate = (StatusBarAndMenuBarController)
					FindObjectOfType(typeof(StatusBarAndMenuBarController));
				GameObject searchGameObject = statusUpdate.gameObject;
				searchGameObject.SendMessage("StatusUpdate");

				// Mission type 6 reloads the mission icon; hunt mission type 6 adds one to the
				// hunt count. Both need the mission controller clone to exist.
				if ( PlayerPrefs.GetInt("reqeust_mission_type") == 6) {
					if (GameObject.Find ("MissionCheckController(Clone)") != null) {
						GameObject mission = GameObject.Find ("MissionCheckController(Clone)").gameObject;
						mission.GetComponent<Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
					}
				}
				if( PlayerPrefs.GetInt("reqeust_mission_type_hunt")==6){
					if(GameObject.Find("MissionCheckController(Clone)")!=null){
						GameObject counter = GameObject.Find("MissionCheckController(Clone)").gameObject;
						counter.GetComponent<Story.Mission.StoryMissionCheckController>().AddHuntMissionOwnCount();
					}
				}
			}
		}
		
		/// <summary>
		/// "TOWNメインのキャラ表示API"をここで実行し、後継処理を事項する
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTownAvatarReciveData(IDictionary receiveData) {
			// A null mission_list takes the else branch, which zeroes every mission-related key.
			if ( receiveData["mission_list"] != null ) {
				IDictionary activeMissionList = (IDictionary)receiveData ["mission_list"];
				// Set to 0 first and raised to 1 only when a tutorial mission is found below.
				PlayerPrefs.SetInt ("is_tutorial_mission", 0);
				int requestMissionCharaId = 0;
				int requestMissionCharaIdTutorial = 0;
				int requestMissionCharaIdDaily = 0;
				int requestMissionCharaIdHunt = 0;
				// Missions are sorted by mission_category_type: 1 regular, 2 tutorial, 3 daily, 4
				// hunt. When two missions share a category, the one read last decides the chara
				// id.
				foreach(string key in activeMissionList.Keys){
					IDictionary missionInfo = (IDictionary)activeMissionList[key];
					switch(Convert.ToInt32(missionInfo["mission_category_type"])){
					case 1:
						requestMissionCharaId = Convert.ToInt32(missionInfo["mission_chara_id"]);
						break;
					case 2:
						requestMissionCharaIdTutorial = Convert.ToInt32(missionInfo["mission_chara_id"]);
						PlayerPrefs.SetInt ("is_tutorial_mission", 1);
						break;
					case 3:
						requestMissionCharaIdDaily = Convert.ToInt32(missionInfo["mission_chara_id"]);
						break;
					case 4:
						requestMissionCharaIdHunt = Convert.ToInt32(missionInfo["mission_chara_id"]);
						break;
					default:
						break;
					}					
				}
				// Categories with no mission keep their initial 0.
				PlayerPrefs.SetInt ("reqeust_mission_chara_id", requestMissionCharaId);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_tutorial", requestMissionCharaIdTutorial);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_daily", requestMissionCharaIdDaily);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_hunt",requestMissionCharaIdHunt);
			} else {
				// Besides the chara ids, the request flags, comment-end flags and mission ids of
				// all four categories are reset to 0.
				PlayerPrefs.SetInt ("reqeust_mission_chara_id", 0);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_tutorial", 0);
				PlayerPrefs.SetInt ("is_tutorial_mission", 0);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_daily", 0);
				PlayerPrefs.SetInt ("reqeust_mission_chara_id_hunt", 0);

				PlayerPrefs.SetInt ("is_request_mission", 0);
				PlayerPrefs.SetInt ("is_request_mission_tutorial", 0);
				PlayerPrefs.SetInt ("is_request_mission_daily", 0);
				PlayerPrefs.SetInt ("is_request_mission_hunt", 0);
				PlayerPrefs.SetInt ("reqeust_mission_comment_end", 0);
				PlayerPrefs.SetInt ("reqeust_mission_comment_end_tutorial", 0);
				PlayerPrefs.SetInt ("reqeust_mission_comment_end_daily", 0);
				PlayerPrefs.SetInt ("reqeust_mission_comment_end_hunt", 0);
				PlayerPrefs.SetInt ("reqeust_mission_id", 0);
				PlayerPrefs.SetInt ("reqeust_mission_id_tutorial", 0);
				PlayerPrefs.SetInt ("reqeust_mission_id_daily", 0);
				PlayerPrefs.SetInt ("reqeust_mission_id_hunt", 0);
			}

			// Lists that are null skip conversion, so the matching avatar data keeps its previous
			// contents.
			stData.sns_id = (string)receiveData["sns_id"];
			stData.chara_list = (IDictionary)receiveData["chara_list"];
			stData.pet_list = (IDictionary)receiveData["pet_list"];
			stData.mate_list = (IDictionary)receiveData["mate_list"];
			if ( stData.chara_list != null ) { CnvChara(); }
			if ( stData.pet_list != null ) { CnvPet(); }
			if ( stData.mate_list != null ) { CnvMate(); }
			// The farm button is hidden only when the flag is false and a FarmBtn object is found.
			if ( UserData.IsBtnFarmEnable == false ) {
				GameObject farmButton = GameObject.Find ("FarmBtn");
				if ( farmButton ) {
					farmButton.SetActive( false );
				}
			}
			
			GameObject townAvatarController = GameObject.Find("TownAvatarController");
			// Tells the avatar controller that chara, pet and mate data are ready.
			townAvatarController.SendMessage("finishTownAvatarDataInit");

			tranceiverArray[CallApiTownMainAvatar].DestroyTranceiver(); //動的に作ったDataTranceiverは破壊する
		}
		
		/// <summary>
		/// アイテム配置変更API受信処理
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTownPartsChangeReciveData(IDictionary receiveData)	{
			// Logs the result; the (bool) cast throws if result is not a boolean.
			Debug.Log("CnvTownPartsChangeReciveData=" + (bool)receiveData["result"]);

			// The combo request is sent only on success, using the payload prepared by the move or
			// swap request.
			if ( (bool)receiveData["result"] == true ) {
				RequestTownPartsComboApi( sendComboData );
			}
		}
		
		/// <summary>
		/// コンボAPI受信処理
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTownComboReciveData( IDictionary receiveData ) {
			IDictionary town_parts_status;
			IDictionary town_garden_status;
			IDictionary[] town_room_status;
			IDictionary comboInfo = null;
			int areaName = 0;
			int areaId = 0;
			// Slot n-1 marks that area_id n occurred; area_id must be 1 to 4 or the index throws.
			// The same array serves the town, garden and room sections below.
			int[] areaIdList = new int[4];
			TownComboAnimationSetter townComboSetter =
				GameObject.Find( "TownMainController" ).GetComponent<TownComboAnimationSetter>();
			Debug.Log ( "CnvTownComboReciveData START");

			if ( (bool)receiveData["result"] == true ) {
				town_parts_status = (IDictionary)receiveData["town_parts_status"];
				if ( town_parts_status != null ) {
					foreach ( string Key in town_parts_status.Keys ) {
						areaName = (int)System.Enum.Parse(typeof(TownMainConfig.TownArea), Key );
						comboInfo = (IDictionary)town_parts_status[Key];
						// Writes the new combo id into the stored town entry, which must already
						// exist for this area key.
						SetTownInteriorComboId(areaName, Convert.ToInt32(comboInfo["combo_id"]));
						areaId = Convert.ToInt32(comboInfo["area_id"]);
						areaIdList[areaId - 1] = areaId;
					}
					// Areas 1 or 2 start the check with 1, and areas 3 or 4 with 3; for example
					// area_id 3 sets slot 2 and starts CheckTownCombo("TownContainer", 3).
					if ( areaIdList[0] > 0 || areaIdList[1] > 0 ) {
						StartCoroutine( townComboSetter.CheckTownCombo( "TownContainer", 1 ) );
					}
					if ( areaIdList[2] > 0 || areaIdList[3] > 0 ) {
						StartCoroutine( townComboSetter.CheckTownCombo( "TownContainer", 3 ) );
					}
				}
				
				town_garden_status = (IDictionary)receiveData["town_garden_status"];
				if ( town_garden_status != null ) {
					foreach ( string Key in town_garden_status.Keys ) {
						areaName = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), Key );
						comboInfo = (IDictionary)town_garden_status[Key];
						// Garden combo ids go to garden_parts_list, which is keyed by
						// GardenAndRoomArea.
						SetGardenInteriorComboId(areaName, Convert.ToInt32(comboInfo["combo_id"]));
						areaId = Convert.ToInt32(comboInfo["area_id"]);
						areaIdList[areaId - 1] = areaId;
					}
					if ( areaIdList[0] > 0 || areaIdList[1] > 0 ) {
						StartCoroutine( townComboSetter.CheckTownCombo( "GardenContainer", 1 ) );
					}
					if ( areaIdList[2] > 0 || areaIdList[3] > 0 ) {
						StartCoroutine( townComboSetter.CheckTownCombo( "GardenContainer", 3 ) );
					}
				}

				// Rooms are read from town_room_status_1 up to town_room_status_N and handled with
				// zero-based indexes.
				if ( GetExtendeNum() > 0 ) {
					town_room_status = new IDictionary[GetExtendeNum()];
					for ( int i = 0; i < GetExtendeNum(); i++ ) {
						town_room_status[i] =
							(IDictionary)receiveData["town_room_status_" + (i + 1)];
						if ( town_room_status[i] != null ) {
							foreach ( string Key in town_room_status[i].Keys ) {
								areaName = (int)System.Enum.Parse(
									typeof(TownMainConfig.GardenAndRoomArea), Key );
								comboInfo = (IDictionary)town_room_status[i][Key];
								SetRoomInteriorComboId(i, areaName,
								                       Convert.ToInt32(comboInfo["combo_id"]));
								areaId = Convert.ToInt32(comboInfo["area_id"]);
								areaIdList[areaId - 1] = areaId;
							}
						}
						if ( areaIdList[0] > 0 || areaIdList[1] > 0 ) {
							// The container name "RoomContainer_" plus the index is the same form
							// the Transform-based methods parse with Substring(14).
							StartCoroutine( townComboSetter.CheckTownCombo( 
								"RoomContainer_" + i, 1 ) );
						}
						if ( areaIdList[2] > 0 || areaIdList[3] > 0 ) {
							StartCoroutine( townComboSetter.CheckTownCombo( 
								"RoomContainer_" + i, 3 ) );
						}
					}
				}
			}
			// The tranceiver is destroyed whether or not the result was true.
			tranceiverArray[CallApiTownPartsCombo].DestroyTranceiver();
		}

		/// <summary>
		/// 移動コンボAPI受信処理
		/// </summary>
		/// <param name="receiveData">Receive data.</param>
		private void CnvTownComboMoveReciveData( IDictionary receiveData ) {
			IDictionary town_parts_status;
			IDictionary town_garden_status;
			IDictionary[] town_room_status;
			IDictionary comboInfo = null;
			int areaId = 0;
			int comboId = 0;
			// Only the first part with a positive combo id, across all three sections, starts the
			// animation; comboArea keeps that part's key.
			bool comboSetFlag = false;
			string comboArea = string.Empty;
			int areaName = 0;
			TownComboAnimationSetter townComboSetter =
				GameObject.Find( "TownMainController" ).GetComponent<TownComboAnimationSetter>();
			Debug.Log ( "CnvTownComboMoveReciveData START");
			
			if ( (bool)receiveData["result"] == true ) {
				town_parts_status = (IDictionary)receiveData["town_parts_status"];
				if ( town_parts_status != null ) {
					foreach ( string Key in town_parts_status.Keys ) {
						comboInfo = (IDictionary)town_parts_status[Key];
						comboId = Convert.ToInt32(comboInfo["combo_id"]);
						// Every part with a combo maps to the first key. If town keys A and B both
						// have combos, the animation plays on A, and both A and B map to "A" in
						// townComboAreaKey.
						if ( comboId > 0 ) {
							if ( comboSetFlag == false ) {
								areaId = Convert.ToInt32(comboInfo["area_id"]);
								townComboSetter.SetTownComboAnimation(
									"TownContainer", areaId, comboId, Key );
								comboArea = Key;
								comboSetFlag = true;
							}
							areaName = (int)System.Enum.Parse(
								typeof(TownMainConfig.TownArea), Key );
							townComboSetter.townComboAreaKey[areaName] = comboArea;
						}

					}
				}
				
				town_garden_status = (IDictionary)receiveData["town_garden_status"];
				if ( town_garden_status != null ) {
					foreach ( string Key in town_garden_status.Keys ) {
						comboInfo = (IDictionary)town_garden_status[Key];
						comboId = Convert.ToInt32(comboInfo["combo_id"]);
						if ( comboId > 0 ) {
							// comboSetFlag carries over from the town section, so garden combos
							// map to a town key when the town already had one.
							if ( comboSetFlag == false ) {
								areaId = Convert.ToInt32(comboInfo["area_id"]);
								townComboSetter.SetTownComboAnimation(
									"GardenContainer", areaId, comboId, Key );
								comboArea = Key;
								comboSetFlag = true;
							}
							areaName = (int)System.Enum.Parse(
								typeof(TownMainConfig.GardenAndRoomArea), Key );
							townComboSetter.gardenComboAreaKey[areaName] = comboArea;
						}
					}
				}
				
				if ( GetExtendeNum() > 0 ) {
					town_room_status = new IDictionary[GetExtendeNum()];
					for ( int i = 0; i < GetExtendeNum(); i++ ) {
						town_room_status[i] =
							(IDictionary)receiveData["town_room_status_" + (i + 1)];
						if ( town_room_status[i] != null ) {
							foreach ( string Key in town_room_status[i].Keys ) {
								comboInfo = (IDictionary)town_room_status[i][Key];
								comboId = Convert.ToInt32(comboInfo["combo_id"]);
								if ( comboId > 0 ) {
									// Room combos follow the same first-wins rule, and
									// roomComboAreaKey is indexed by the zero-based room number.
									if ( comboSetFlag == false ) {
										areaId = Convert.ToInt32(comboInfo["area_id"]);
										townComboSetter.SetTownComboAnimation(
											"RoomContainer_" + i, areaId, comboId, Key );
										comboArea = Key;
										comboSetFlag = true;
									}
									areaName = (int)System.Enum.Parse(
										typeof(TownMainConfig.GardenAndRoomArea), Key );
									townComboSetter.roomComboAreaKey[i][areaName] = comboArea;
								}
							}
						}
					}
				}
			}
			// Destroyed whether or not the result was true.
			tranceiverArray[CallApiTownPartsCombo].DestroyTranceiver();
		}
		#endregion
		
		#region 壁紙変更
		public void RequestTownPartsWallSetApi(IDictionary sendData, int command) {
			// Remembered for the callback, which reads the wall data according to this command.
			useWallCommand = command;
			// Sets the callApi field directly and goes through ApiBegin; CallBackTownPartsWallSet
			// handles the result.
			callApi = "town_parts_wall_set_api";
			CallbackFunction = CallBackTownPartsWallSet;
			SendData = sendData;
			ApiBegin();
		}
		public void CallBackTownPartsWallSet(IDictionary recieveData){
			GameObject townMainController = GameObject.Find("TownMainController");
			GameObject itemData = GameObject.Find("ItemData");
			IDictionary itemInfo = null;
			// itemInfo stays null for commands other than 1 and 2, and it is read unconditionally
			// below.
			if(useWallCommand == 1){
				itemInfo = itemData.GetComponent<ItemData>().GetSelectItemData();
			}else if(useWallCommand == 2){
				itemInfo = itemData.GetComponent<ItemData>().GetDefaultWallData();
			}
			// wall_category picks the record: 1 garden wall, 2 town parts wall, 4 sky wall; 3
			// updates no local record.
			switch(Convert.ToInt32(itemInfo["wall_category"]))
			{
			case 1:
				stData.town_garden_wall.m_house_item_id = Convert.ToInt32(itemInfo["m_house_item_id"]);
				break;
			case 2:
				stData.town_parts_wall.m_house_item_id = Convert.ToInt32(itemInfo["m_house_item_id"]);
				break;
			case 3:
				break;
			case 4:
				stData.town_sky_wall.m_house_item_id = Convert.ToInt32(itemInfo["m_house_item_id"]);
				break;
			}
			
			if ( townMainController != null ) {
				// The popup gets is_success, while the local wall id above was already updated
				// before it was checked.
				townMainController.SendMessage("DisplayWallChangeResultPopUp", Convert.ToBoolean(recieveData["is_success"]));
			}
			// Destroys the ItemData object that supplied the item info.
			Destroy(itemData);
		}
		#endregion
		
		#region パーツデータ操作
		/// <summary>
		/// Adds a newly placed town part under areaName; Dictionary.Add throws if that area already
		/// has a part.
		/// </summary>
		public void AddTownPartsData(IDictionary interiorData, int areaName) {
			DateTime gradeUpDateTime = new DateTime();
			stTownPartsList partsList = new stTownPartsList();
			partsList.u_town_parts_status_id = Convert.ToInt32(interiorData["u_town_parts_status_id"]);
			partsList.u_town_parts_id = Convert.ToInt32(interiorData["u_town_parts_id"]);
			partsList.m_house_item_id = Convert.ToInt32(interiorData["m_house_item_id"]);
			partsList.category_id = Convert.ToInt32(interiorData["category_id"]);
			partsList.area_id = Convert.ToInt32(interiorData["area_id"]);
			partsList.level = Convert.ToInt32(interiorData["level"]);
			partsList.clean_interval = Convert.ToDouble(interiorData["clean_interval"]);
			// Missing grade dates keep the default DateTime, DateTime.MinValue.
			if(interiorData ["grade_up_start_date"] != null){
				partsList.grade_up_start_date = Convert.ToDateTime(interiorData["grade_up_start_date"]);	
			}else{
				partsList.grade_up_start_date = gradeUpDateTime;
			}
			if(interiorData ["grade_up_finish_date"] != null){
				partsList.grade_up_finish_date = Convert.ToDateTime(interiorData["grade_up_finish_date"]);	
			}else{
				partsList.grade_up_finish_date = gradeUpDateTime;
			}
			partsList.grade_up_require_time = Convert.ToDouble(interiorData["grade_up_require_time"]);
			gradeUpDateTime = DateTime.Now;
			// The next tap time is computed locally as now plus clean_interval minutes, not read
			// from the data: an interval of 30 at 12:00 gives 12:30.
			partsList.next_tap_date = gradeUpDateTime.AddMinutes(partsList.clean_interval);
			partsList.level_up_point_condition = (int)Convert.ToUInt32(interiorData["level_up_point_condition"]);
			partsList.level_up_tap_condition = (int)Convert.ToUInt32(interiorData["level_up_tap_condition"]);
			partsList.grade_up_flg = Convert.ToInt32(interiorData["grade_up_flg"]);
			partsList.name = (string)interiorData["name"];
			partsList.combo_id = Convert.ToInt32(interiorData["combo_id"]);

			stData.town_parts_list.Add ( areaName, partsList );
		}
		
		/// <summary>
		/// Same build as AddTownPartsData, stored in garden_parts_list; the key must not already be
		/// present.
		/// </summary>
		public void AddTownGardenData(IDictionary interiorData, int areaName) {
			DateTime gradeUpDateTime = new DateTime();
			stTownPartsList partsList = new stTownPartsList();
			partsList.u_town_parts_status_id = Convert.ToInt32(interiorData["u_town_parts_status_id"]);
			partsList.u_town_parts_id = Convert.ToInt32(interiorData["u_town_parts_id"]);
			partsList.m_house_item_id = Convert.ToInt32(interiorData["m_house_item_id"]);
			partsList.category_id = Convert.ToInt32(interiorData["category_id"]);
			partsList.area_id = Convert.ToInt32(interiorData["area_id"]);
			partsList.level = Convert.ToInt32(interiorData["level"]);
			partsList.clean_interval = Convert.ToDouble(interiorData["clean_interval"]);
			if(interiorData ["grade_up_start_date"] != null){
				partsList.grade_up_start_date = Convert.ToDateTime(interiorData["grade_up_start_date"]);	
			}else{
				partsList.grade_up_start_date = gradeUpDateTime;
			}
			if(interiorData ["grade_up_finish_date"] != null){
				partsList.grade_up_finish_date = Convert.ToDateTime(interiorData["grade_up_finish_date"]);	
			}else{
				partsList.grade_up_finish_date = gradeUpDateTime;
			}
			partsList.grade_up_require_time = Convert.ToDouble(interiorData["grade_up_require_time"]);
			gradeUpDateTime = DateTime.Now;
			partsList.next_tap_date = gradeUpDateTime.AddMinutes(partsList.clean_interval);
			partsList.level_up_point_condition = (int)Convert.ToUInt32(interiorData["level_up_point_condition"]);
			partsList.level_up_tap_condition = (int)Convert.ToUInt32(interiorData["level_up_tap_condition"]);
			partsList.grade_up_flg = Convert.ToInt32(interiorData["grade_up_flg"]);
			partsList.name = (string)interiorData["name"];
			partsList.combo_id = Convert.ToInt32(interiorData["combo_id"]);

			stData.garden_parts_list.Add ( areaName, partsList );
		}

		/// <summary>
		/// Same build, stored in the dictionary of room roomNo, which must be 0 to 3.
		/// </summary>
		public void AddTownRoomData(IDictionary interiorData, int areaName, int roomNo) {
			DateTime gradeUpDateTime = new DateTime();
			stTownPartsList partsList = new stTownPartsList();
			partsList.u_town_parts_status_id = Convert.ToInt32(interiorData["u_town_parts_status_id"]);
			partsList.u_town_parts_id = Convert.ToInt32(interiorData["u_town_parts_id"]);
			partsList.m_house_item_id = Convert.ToInt32(interiorData["m_house_item_id"]);
			partsList.category_id = Convert.ToInt32(interiorData["category_id"]);
			partsList.area_id = Convert.ToInt32(interiorData["area_id"]);
			partsList.level = Convert.ToInt32(interiorData["level"]);
			partsList.clean_interval = Convert.ToDouble(interiorData["clean_interval"]);
			if(interiorData ["grade_up_start_date"] != null){
				partsList.grade_up_start_date = Convert.ToDateTime(interiorData["grade_up_start_date"]);	
			}else{
				partsList.grade_up_start_date = gradeUpDateTime;
			}
			if(interiorData ["grade_up_finish_date"] != null){
				partsList.grade_up_finish_date = Convert.ToDateTime(interiorData["grade_up_finish_date"]);	
			}else{
				partsList.grade_up_finish_date = gradeUpDateTime;
			}
			partsList.grade_up_require_time = Convert.ToDouble(interiorData["grade_up_require_time"]);
			gradeUpDateTime = DateTime.Now;
			partsList.next_tap_date = gradeUpDateTime.AddMinutes(partsList.clean_interval);
			partsList.level_up_point_condition = (int)Convert.ToUInt32(interiorData["level_up_point_condition"]);
			partsList.level_up_tap_condition = (int)Convert.ToUInt32(interiorData["level_up_tap_condition"]);
			partsList.grade_up_flg = Convert.ToInt32(interiorData["grade_up_flg"]);
			partsList.name = (string)interiorData["name"];
			partsList.combo_id = Convert.ToInt32(interiorData["combo_id"]);

			stData.room_parts_list[roomNo].Add ( areaName, partsList );
		}
		
		/// <summary>
		/// The container is the floor's grandparent. TownContainer and GardenContainer are named;
		/// any other container is taken as a room whose number follows the first 14 characters.
		/// </summary>
		public void DeletePartsData(Transform floorTrans) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				DeleteTownPartsData ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				DeleteGardenPartsData ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				// "RoomContainer_2" gives Substring(14) = "2", so room index 2.
				DeleteRoomPartsData ( Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
		}
		
		public void DeleteTownPartsData(int areaKey) {
			// Dictionary.Remove returns false for a missing key, so deleting an empty area does
			// nothing.
			stData.town_parts_list.Remove( areaKey );
		}
		
		public void DeleteGardenPartsData(int areaKey) {
			stData.garden_parts_list.Remove ( areaKey );
		}
		
		public void DeleteRoomPartsData(int roomNo, int areaKey) {
			stData.room_parts_list[roomNo].Remove( areaKey );
		}
		
		/// <summary>
		/// Returns the raw town status dictionary from the last top response, or null if none has
		/// been received.
		/// </summary>
		public IDictionary GetTownPartsData() {
			if ( stData.town_parts_status != null ) {
				return stData.town_parts_status;
			}
			return null;
		}
		
		public IDictionary GetGardenPartsData() {
			if ( stData.town_garden_status != null ) {
				return stData.town_garden_status;
			}
			return null;
		}
		
		/// <summary>
		/// Returns null when no rooms are open; otherwise roomNo must be below extended_num.
		/// </summary>
		public IDictionary GetRoomPartsData(int roomNo) {
			if ( stData.extended_num > 0 ) {
				return stData.town_room_status[roomNo];
			}
			return null;
		}

		/// <summary>
		/// Returns the live dictionary, so changes made by callers change the shared record.
		/// </summary>
		public Dictionary<int, stTownPartsList> GetTownPartsList() {
			return stData.town_parts_list;
		}
		
		public Dictionary<int, stTownPartsList> GetGardenPartsList() {
			return stData.garden_parts_list;
		}
		
		/// <summary>
		/// Returns null when no rooms are open, otherwise the live dictionary of room roomNo.
		/// </summary>
		public Dictionary<int, stTownPartsList> GetRoomPartsList(int roomNo) {
			Dictionary<int, stTownPartsList> temp = null;
			if ( stData.extended_num > 0 ) {
				return stData.room_parts_list[roomNo];
			}
			return temp;
		}
		
		/// <summary>
		/// Returns a copy of the stored entry; the indexer throws KeyNotFoundException if the floor
		/// has no part.
		/// </summary>
		public stTownPartsList GetPartList(Transform floorTrans){
			int areaKey = 0;
			stTownPartsList partsList = new stTownPartsList();
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				partsList = stData.town_parts_list[areaKey];
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				partsList = stData.garden_parts_list[areaKey];
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				partsList = stData.room_parts_list[
					Convert.ToInt32( containerName.Substring(14) )][areaKey];
			}
			return partsList;
		}
		
		/// <summary>
		/// Like every Transform-based accessor below, this dispatches on the grandparent container
		/// name, parses the floor name into an area key, and calls the matching town, garden or
		/// room method.
		/// </summary>
		public int GetPartAreaId(Transform floorTrans){
			int areaKey = 0;
			int areaId = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				areaId = GetTownPartAreaId ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				areaId = GetGradenAreaId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				areaId = GetRoomAreaId ( Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return areaId;
		}
		
		public int GetTownPartAreaId( int areaKey ) {
			return stData.town_parts_list[areaKey].area_id;
		}
		
		public int GetGradenAreaId( int areaKey ) {
			return stData.garden_parts_list[areaKey].area_id;
		}
		
		public int GetRoomAreaId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].area_id;
		}
		
		public int GetInteriorUTownPartsStatusId( Transform floorTrans ) {
			int areaKey = 0;
			int u_town_parts_status_id = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				u_town_parts_status_id = GetTownInteriorUTownPartsStatusId ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				u_town_parts_status_id = GetGardenInteriorUTownPartsStatusId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				u_town_parts_status_id = GetRoomInteriorUTownPartsStatusId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return u_town_parts_status_id;
		}
		
		public int GetTownInteriorUTownPartsStatusId( int areaKey ) {
			return stData.town_parts_list[areaKey].u_town_parts_status_id;
		}
		
		public int GetGardenInteriorUTownPartsStatusId( int areaKey ) {
			return stData.garden_parts_list[areaKey].u_town_parts_status_id;
		}
		
		public int GetRoomInteriorUTownPartsStatusId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].u_town_parts_status_id;
		}
		
		public int GetInteriorUTownPartsId( Transform floorTrans ) {
			int areaKey = 0;
			int u_town_parts_id = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				u_town_parts_id = GetTownInteriorUTownPartsId ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				u_town_parts_id = GetGardenInteriorUTownPartsId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				u_town_parts_id = GetRoomInteriorUTownPartsId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return u_town_parts_id;
		}
		
		public int GetTownInteriorUTownPartsId( int areaKey ) {
			return stData.town_parts_list[areaKey].u_town_parts_id;
		}
		
		public int GetGardenInteriorUTownPartsId( int areaKey ) {
			return stData.garden_parts_list[areaKey].u_town_parts_id;
		}
		
		public int GetRoomInteriorUTownPartsId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].u_town_parts_id;
		}
		
		public int GetInteriorMHouseItemId( Transform floorTrans ) {
			int areaKey = 0;
			int m_house_item_id = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				m_house_item_id = GetTownInteriorMHouseItemId( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				m_house_item_id = GetGardenInteriorMHouseItemId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				m_house_item_id = GetRoomInteriorMHouseItemId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return m_house_item_id;
		}
		
		public int GetTownInteriorMHouseItemId( int areaKey ) {
			return stData.town_parts_list[areaKey].m_house_item_id;
		}
		
		public int GetGardenInteriorMHouseItemId( int areaKey ) {
			return stData.garden_parts_list[areaKey].m_house_item_id;
		}
		
		public int GetRoomInteriorMHouseItemId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].m_house_item_id;
		}
		
		/// <summary>
		/// Returns the part name, with "UNKNOWN" standing in when the stored name is null.
		/// </summary>
		public string GetInteriorName( Transform floorTrans ) {
			int areaKey = 0;
			string partsName = string.Empty;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				partsName = GetTownInteriorName ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				partsName = GetGardenInteriorName ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				partsName = GetRoomInteriorName ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return partsName;
		}
		
		/// <summary>
		/// Returns "UNKNOWN" when the stored name is null.
		/// </summary>
		string GetTownInteriorName( int areaKey ) {
			if ( stData.town_parts_list[areaKey].name != null ) {
				return stData.town_parts_list[areaKey].name;
			}
			return "UNKNOWN";
		}
		
		string GetGardenInteriorName( int areaKey ) {
			if ( stData.garden_parts_list[areaKey].name != null ) {
				return stData.garden_parts_list[areaKey].name;
			}
			return "UNKNOWN";
		}
		
		string GetRoomInteriorName( int roomNo, int areaKey ) {
			if ( stData.room_parts_list[roomNo][areaKey].name != null ) {
				return stData.room_parts_list[roomNo][areaKey].name;
			}
			return "UNKNOWN";
		}
		
		public int GetInteriorLevel( Transform floorTrans ) {
			int areaKey = 0;
			int level = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				level = GetTownInteriorLevel ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				level = GetGardenInteriorLevel ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				level = GetRoomInteriorLevel ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return level;
		}
		
		public int GetTownInteriorLevel( int areaKey ) {
			return stData.town_parts_list[areaKey].level;
		}
		
		public int GetGardenInteriorLevel( int areaKey ) {
			return stData.garden_parts_list[areaKey].level;
		}
		
		public int GetRoomInteriorLevel( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].level;
		}
		
		/// <summary>
		/// Raises the level by one, as the level methods below allow.
		/// </summary>
		public void UpdateInteriorLevel( Transform floorTrans ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				UpdateTownInteriorLevel ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				UpdateGardenInteriorLevel ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				UpdateRoomInteriorLevel ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
		}
		
		void UpdateTownInteriorLevel( int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// A nonzero level below 3 goes up by one; 0 and 3 or more stay as they are. So 2
			// becomes 3, and 3 stays 3.
			if ( stData.town_parts_list[areaKey].level != 0 ) {
				if ( stData.town_parts_list[areaKey].level < 3 ) {
					partsList = stData.town_parts_list[areaKey];
					partsList.level++;
					// The copy is stored back so the dictionary holds the raised level.
					stData.town_parts_list[areaKey] = partsList;
				}
			}
		}
		
		void UpdateGardenInteriorLevel( int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// Same rule as the town parts: level 0 is left alone and the level stops at 3.
			if ( stData.garden_parts_list[areaKey].level != 0 ) {
				if ( stData.garden_parts_list[areaKey].level < 3 ) {
					partsList = stData.garden_parts_list[areaKey];
					partsList.level++;
					stData.garden_parts_list[areaKey] = partsList;
				}
			}
		}
		
		void UpdateRoomInteriorLevel( int roomNo, int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// Same rule for rooms; roomNo must be 0 to 3 and the floor must have an entry.
			if ( stData.room_parts_list[roomNo][areaKey].level != 0 ) {
				if ( stData.room_parts_list[roomNo][areaKey].level < 3 ) {
					partsList = stData.room_parts_list[roomNo][areaKey];
					partsList.level++;
					stData.room_parts_list[roomNo][areaKey] = partsList;
				}
			}
		}
		
		public int GetInteriorCategoryId( Transform floorTrans ) {
			int areaKey = 0;
			int category_id = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				category_id = GetTownInteriorCategoryId ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				category_id = GetGardenInteriorCategoryId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				category_id = GetRoomInteriorCategoryId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return category_id;
		}
		
		public int GetTownInteriorCategoryId( int areaKey ) {
			return stData.town_parts_list[areaKey].category_id;
		}
		
		public int GetGardenInteriorCategoryId( int areaKey ) {
			return stData.garden_parts_list[areaKey].category_id;
		}
		
		public int GetRoomInteriorCategoryId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].category_id;
		}
		
		public DateTime GetInteriorNextTapDate( Transform floorTrans ) {
			int areaKey = 0;
			DateTime next_tap_date = new DateTime();
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				next_tap_date = GetTownInteriorNextTapDate ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				next_tap_date = GetGardenInteriorNextTapDate ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				next_tap_date = GetRoomInteriorNextTapDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return next_tap_date;
		}
		
		DateTime GetTownInteriorNextTapDate ( int areaKey ) {
			return stData.town_parts_list[areaKey].next_tap_date;
		}
		
		DateTime GetGardenInteriorNextTapDate ( int areaKey ) {
			return stData.garden_parts_list[areaKey].next_tap_date;
		}
		
		DateTime GetRoomInteriorNextTapDate ( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].next_tap_date;
		}
		
		/// <summary>
		/// Stores the next tap time of the part on this floor, replacing the value set when it was
		/// added or loaded.
		/// </summary>
		public void SetInteriorNextTapDate( Transform floorTrans, DateTime nextTapDate ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorNextTapDate ( areaKey, nextTapDate );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorNextTapDate ( areaKey, nextTapDate );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorNextTapDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, nextTapDate );
			}
		}
		
		/// <summary>
		/// Copies the entry out, sets one field, and stores it back; every Set method below follows
		/// this pattern.
		/// </summary>
		void SetTownInteriorNextTapDate( int areaKey, DateTime nextTapDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.next_tap_date = nextTapDate;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorNextTapDate( int areaKey, DateTime nextTapDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.next_tap_date = nextTapDate;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorNextTapDate( int roomNo, int areaKey, DateTime nextTapDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.next_tap_date = nextTapDate;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}
		
		public double GetInteriorCleanInterval( Transform floorTrans ) {
			int areaKey = 0;
			double time = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				time = GetTownInteriorCleanInterval ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				time = GetGardenInteriorCleanInterval ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				time = GetRoomInteriorCleanInterval( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return time;
		}
		
		double GetTownInteriorCleanInterval( int areaKey ) {
			return stData.town_parts_list[areaKey].clean_interval;
		}
		
		double GetGardenInteriorCleanInterval( int areaKey ) {
			return stData.garden_parts_list[areaKey].clean_interval;
		}
		
		double GetRoomInteriorCleanInterval( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].clean_interval;
		}
		
		/// <summary>
		/// Stores the clean interval in minutes, the unit AddMinutes uses for the next tap time.
		/// </summary>
		public void SetInteriorCleanInterval( Transform floorTrans, double interval ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorCleanInterval ( areaKey, interval );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorCleanInterval ( areaKey, interval );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorCleanInterval ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, interval );
			}
		}
		
		void SetTownInteriorCleanInterval( int areaKey, double interval ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.clean_interval = interval;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorCleanInterval( int areaKey, double interval ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.clean_interval = interval;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorCleanInterval( int roomNo, int areaKey, double interval ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.clean_interval = interval;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}
		
		public int GetInteriorLevelupPointCondition( Transform floorTrans ) {
			int areaKey = 0;
			int pointCondition = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				pointCondition = GetTownInteriorLevelupPointCondition ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				pointCondition = GetGardenInteriorLevelupPointCondition ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				pointCondition = GetRoomInteriorLevelupPointCondition ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return pointCondition;
		}
		
		int GetTownInteriorLevelupPointCondition( int areaKey ) {
			return stData.town_parts_list[areaKey].level_up_point_condition;
		}
		
		int GetGardenInteriorLevelupPointCondition( int areaKey ) {
			return stData.garden_parts_list[areaKey].level_up_point_condition;
		}
		
		int GetRoomInteriorLevelupPointCondition( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].level_up_point_condition;
		}
		
		public void SetInteriorLevelupPointCondition( Transform floorTrans, int pointCondition ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorLevelupPointCondition ( areaKey, pointCondition );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorLevelupPointCondition ( areaKey, pointCondition );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorLevelupPointCondition ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, pointCondition );
			}
		}
		
		void SetTownInteriorLevelupPointCondition( int areaKey, int pointCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.level_up_point_condition = pointCondition;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorLevelupPointCondition( int areaKey, int pointCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.level_up_point_condition = pointCondition;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorLevelupPointCondition( int roomNo, int areaKey, int pointCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.level_up_point_condition = pointCondition;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}

		public int GetInteriorLevelupTapCondition( Transform floorTrans ) {
			int areaKey = 0;
			int tapCondition = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				tapCondition = GetTownInteriorLevelupTapCondition ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				tapCondition = GetGardenInteriorLevelupTapCondition ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				tapCondition = GetRoomInteriorLevelupTapCondition ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return tapCondition;
		}
		
		int GetTownInteriorLevelupTapCondition( int areaKey ) {
			return stData.town_parts_list[areaKey].level_up_tap_condition;
		}
		
		int GetGardenInteriorLevelupTapCondition( int areaKey ) {
			return stData.garden_parts_list[areaKey].level_up_tap_condition;
		}
		
		int GetRoomInteriorLevelupTapCondition( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].level_up_tap_condition;
		}
		
		/// <summary>
		/// Lowers the remaining tap count by one, never below 0.
		/// </summary>
		public void UpdateInteriorLevelupTapCondition( Transform floorTrans ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				UpdateTownInteriorLevelupTapCondition ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				UpdateGardenInteriorLevelupTapCondition ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				UpdateRoomInteriorLevelupTapCondition ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
		}
		
		void UpdateTownInteriorLevelupTapCondition( int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// Decrements only while the count is above 0, so 2 becomes 1, then 0, then stays 0.
			if ( stData.town_parts_list[areaKey].level_up_tap_condition > 0 ) {
				partsList = stData.town_parts_list[areaKey];
				partsList.level_up_tap_condition--;
				stData.town_parts_list[areaKey] = partsList;
			}
		}
		
		void UpdateGardenInteriorLevelupTapCondition( int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// Same floor-at-zero rule for garden parts.
			if ( stData.garden_parts_list[areaKey].level_up_tap_condition > 0 ) {
				partsList = stData.garden_parts_list[areaKey];
				partsList.level_up_tap_condition--;
				stData.garden_parts_list[areaKey] = partsList;
			}
		}
		
		void UpdateRoomInteriorLevelupTapCondition( int roomNo, int areaKey ) {
			stTownPartsList partsList = new stTownPartsList();
			// Same floor-at-zero rule for room parts; roomNo must be 0 to 3.
			if ( stData.room_parts_list[roomNo][areaKey].level_up_tap_condition > 0 ) {
				partsList = stData.room_parts_list[roomNo][areaKey];
				partsList.level_up_tap_condition--;
				stData.room_parts_list[roomNo][areaKey] = partsList;
			}
		}
		
		/// <summary>
		/// Replaces the tap count outright, with no lower bound.
		/// </summary>
		public void SetInteriorLevelupTapCondition( Transform floorTrans, int tapCondition ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorLevelupTapCondition ( areaKey, tapCondition );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorLevelupTapCondition ( areaKey, tapCondition );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorLevelupTapCondition ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, tapCondition );
			}
		}
		
		void SetTownInteriorLevelupTapCondition( int areaKey, int tapCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.level_up_tap_condition = tapCondition;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorLevelupTapCondition( int areaKey, int tapCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.level_up_tap_condition = tapCondition;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorLevelupTapCondition( int roomNo, int areaKey, int tapCondition ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.level_up_tap_condition = tapCondition;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}
		
		public int GetInteriorGradeUpFlg( Transform floorTrans ) {
			int areaKey = 0;
			int gradeUpFlg = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				gradeUpFlg = GetTownInteriorGradeUpFlg ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpFlg = GetGardenInteriorGradeUpFlg ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpFlg = GetRoomInteriorGradeUpFlg ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return gradeUpFlg;
		}
		
		int GetTownInteriorGradeUpFlg( int areaKey ) {
			return stData.town_parts_list[areaKey].grade_up_flg;
		}
		
		int GetGardenInteriorGradeUpFlg( int areaKey ) {
			return stData.garden_parts_list[areaKey].grade_up_flg;
		}
		
		int GetRoomInteriorGradeUpFlg( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].grade_up_flg;
		}
		
		public void SetInteriorGradeUpFlg( Transform floorTrans, int gradeUpFlg ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorGradeUpFlg ( areaKey, gradeUpFlg );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorGradeUpFlg ( areaKey, gradeUpFlg );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorGradeUpFlg ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, gradeUpFlg );
			}
		}
		
		void SetTownInteriorGradeUpFlg( int areaKey, int gradeUpFlg ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.grade_up_flg = gradeUpFlg;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorGradeUpFlg( int areaKey, int gradeUpFlg ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.grade_up_flg = gradeUpFlg;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorGradeUpFlg( int roomNo, int areaKey, int gradeUpFlg ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.grade_up_flg = gradeUpFlg;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}

		/// <summary>
		/// Returns DateTime.MinValue when the part had no grade-up start date when it was stored.
		/// </summary>
		public DateTime GetInteriorGradeUpStartDate( Transform floorTrans ) {
			int areaKey = 0;
			DateTime gradeUpStartDate = new DateTime();
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				gradeUpStartDate = GetTownInteriorGradeUpStartDate ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpStartDate = GetGardenInteriorGradeUpStartDate ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpStartDate = GetRoomInteriorGradeUpStartDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return gradeUpStartDate;
		}
		
		DateTime GetTownInteriorGradeUpStartDate( int areaKey ) {
			return stData.town_parts_list[areaKey].grade_up_start_date;
		}
		
		DateTime GetGardenInteriorGradeUpStartDate( int areaKey ) {
			return stData.garden_parts_list[areaKey].grade_up_start_date;
		}
		
		DateTime GetRoomInteriorGradeUpStartDate( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].grade_up_start_date;
		}
		
		public void SetInteriorGradeUpStartDate( Transform floorTrans, DateTime gradeUpStartDate ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorGradeUpStartDate ( areaKey, gradeUpStartDate );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorGradeUpStartDate ( areaKey, gradeUpStartDate );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorGradeUpStartDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, gradeUpStartDate );
			}
		}
		
		void SetTownInteriorGradeUpStartDate( int areaKey, DateTime gradeUpStartDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.grade_up_start_date = gradeUpStartDate;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorGradeUpStartDate( int areaKey, DateTime gradeUpStartDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.grade_up_start_date = gradeUpStartDate;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorGradeUpStartDate( int roomNo, int areaKey, DateTime gradeUpStartDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.grade_up_start_date = gradeUpStartDate;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}

		/// <summary>
		/// Returns DateTime.MinValue when the part had no grade-up finish date when it was stored.
		/// </summary>
		public DateTime GetInteriorGradeUpFinishDate( Transform floorTrans ) {
			int areaKey = 0;
			DateTime gradeUpFinishDate = new DateTime();
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				gradeUpFinishDate = GetTownInteriorGradeUpFinishDate ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpFinishDate = GetGardenInteriorGradeUpFinishDate ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpFinishDate = GetRoomInteriorGradeUpFinishDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return gradeUpFinishDate;
		}
		
		DateTime GetTownInteriorGradeUpFinishDate( int areaKey ) {
			return stData.town_parts_list[areaKey].grade_up_finish_date;
		}
		
		DateTime GetGardenInteriorGradeUpFinishDate( int areaKey ) {
			return stData.garden_parts_list[areaKey].grade_up_finish_date;
		}
		
		DateTime GetRoomInteriorGradeUpFinishDate( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].grade_up_finish_date;
		}
		
		public void SetInteriorGradeUpFinishDate( Transform floorTrans, DateTime gradeUpFinishDate ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorGradeUpFinishDate ( areaKey, gradeUpFinishDate );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorGradeUpFinishDate ( areaKey, gradeUpFinishDate );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorGradeUpFinishDate ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, gradeUpFinishDate );
			}
		}
		
		void SetTownInteriorGradeUpFinishDate( int areaKey, DateTime gradeUpFinishDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.grade_up_finish_date = gradeUpFinishDate;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorGradeUpFinishDate( int areaKey, DateTime gradeUpFinishDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.grade_up_finish_date = gradeUpFinishDate;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorGradeUpFinishDate( int roomNo, int areaKey, DateTime gradeUpFinishDate ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.grade_up_finish_date = gradeUpFinishDate;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}

		public double GetInteriorGradeUpRequireTime( Transform floorTrans ) {
			int areaKey = 0;
			double gradeUpRequireTime = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				gradeUpRequireTime = GetTownInteriorGradeUpRequireTime ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpRequireTime = GetGardenInteriorGradeUpRequireTime ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				gradeUpRequireTime = GetRoomInteriorGradeUpRequireTime ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return gradeUpRequireTime;
		}
		
		double GetTownInteriorGradeUpRequireTime( int areaKey ) {
			return stData.town_parts_list[areaKey].grade_up_require_time;
		}
		
		double GetGardenInteriorGradeUpRequireTime( int areaKey ) {
			return stData.garden_parts_list[areaKey].grade_up_require_time;
		}
		
		double GetRoomInteriorGradeUpRequireTime( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].grade_up_require_time;
		}
		
		public void SetInteriorGradeUpRequireTime( Transform floorTrans, double gradeUpRequireTime ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorGradeUpRequireTime ( areaKey, gradeUpRequireTime );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorGradeUpRequireTime ( areaKey, gradeUpRequireTime );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorGradeUpRequireTime ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, gradeUpRequireTime );
			}
		}
		
		void SetTownInteriorGradeUpRequireTime( int areaKey, double gradeUpRequireTime ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.grade_up_require_time = gradeUpRequireTime;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		void SetGardenInteriorGradeUpRequireTime( int areaKey, double gradeUpRequireTime ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.grade_up_require_time = gradeUpRequireTime;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		void SetRoomInteriorGradeUpRequireTime( int roomNo, int areaKey, double gradeUpRequireTime ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.grade_up_require_time = gradeUpRequireTime;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}

		public int GetInteriorComboId( Transform floorTrans ) {
			int areaKey = 0;
			int comboId = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				comboId = GetTownInteriorComboId ( areaKey );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				comboId = GetGardenInteriorComboId ( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				comboId = GetRoomInteriorComboId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey );
			}
			return comboId;
		}
		
		public int GetTownInteriorComboId( int areaKey ) {
			return stData.town_parts_list[areaKey].combo_id;
		}
		
		public int GetGardenInteriorComboId( int areaKey ) {
			return stData.garden_parts_list[areaKey].combo_id;
		}
		
		public int GetRoomInteriorComboId( int roomNo, int areaKey ) {
			return stData.room_parts_list[roomNo][areaKey].combo_id;
		}
		
		/// <summary>
		/// Sets the combo id of the part on this floor; the combo response handler calls the
		/// per-container setters below directly.
		/// </summary>
		public void SetInteriorComboId( Transform floorTrans, int comboId ) {
			int areaKey = 0;
			string containerName = floorTrans.parent.transform.parent.name;
			if ( containerName == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), floorTrans.name );
				SetTownInteriorComboId ( areaKey, comboId );
			} else if ( containerName == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetGardenInteriorComboId ( areaKey, comboId );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name );
				SetRoomInteriorComboId ( 
					Convert.ToInt32( containerName.Substring(14) ), areaKey, comboId );
			}
		}
		
		/// <summary>
		/// Public because CnvTownComboReciveData also uses it by area key; the area must already
		/// have an entry.
		/// </summary>
		public void SetTownInteriorComboId( int areaKey, int comboId ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.town_parts_list[areaKey];
			partsList.combo_id = comboId;
			stData.town_parts_list[areaKey] = partsList;
		}
		
		public void SetGardenInteriorComboId( int areaKey, int comboId ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.garden_parts_list[areaKey];
			partsList.combo_id = comboId;
			stData.garden_parts_list[areaKey] = partsList;
		}
		
		public void SetRoomInteriorComboId( int roomNo, int areaKey, int comboId ) {
			stTownPartsList partsList = new stTownPartsList();
			partsList = stData.room_parts_list[roomNo][areaKey];
			partsList.combo_id = comboId;
			stData.room_parts_list[roomNo][areaKey] = partsList;
		}
		#endregion
		
		#region 壁紙データ操作
		/// <summary>
		/// Item id of the town parts wall, as set by CnvTownWall or the wall set callback.
		/// </summary>
		public int TownWallMHouseItemID {
			get {
				return stData.town_parts_wall.m_house_item_id;
			}
			set {
				stData.town_parts_wall.m_house_item_id = value;
			}
		}
		
		/// <summary>
		/// Item id of the garden wall.
		/// </summary>
		public int GardenWallMHouseItemID {
			get {
				return stData.town_garden_wall.m_house_item_id;
			}
			set {
				stData.town_garden_wall.m_house_item_id = value;
			}
		}
		
		/// <summary>
		/// roomNo must be below the length of town_room_wall: four, or extended_num once walls were
		/// converted with rooms open.
		/// </summary>
		public int GetRoomWallMHouseItemID( int roomNo ) {
			return stData.town_room_wall[roomNo].m_house_item_id;
		}
		
		public void SetRoomWallMHouseItemID( int roomNo, int m_house_item_id ) {
			stData.town_room_wall[roomNo].m_house_item_id = m_house_item_id;
		}
		
		/// <summary>
		/// Item id of the sky wall, read from the top response or set by wall category 4.
		/// </summary>
		public int SkyWallMHouseItemID {
			get {
				return stData.town_sky_wall.m_house_item_id;
			}
			set {
				stData.town_sky_wall.m_house_item_id = value;
			}
		}
		#endregion

		/// <summary>
		/// Tap game settings from the last tap game response; they stay at their defaults until
		/// that response arrives.
		/// </summary>
		public int TapGameEffectPoint {
			get { return stTapGameData.effect_point; }
			set { stTapGameData.effect_point = value; }
		}

		public double TapGameAppearCycles {
			get { return stTapGameData.appear_cycles; }
			set { stTapGameData.appear_cycles = value; }
		}

		public int TapGameMaxAppearCount {
			get { return stTapGameData.max_appear_count; }
			set { stTapGameData.max_appear_count = value; }
		}
		
		/// <summary>
		/// Read-only, as received in the tap game response.
		/// </summary>
		public IList PromotionList {
			get { return stTapGameData.promotion_list; }
		}
		
		public bool IsDailyPromotion {
			get { return stTapGameData.is_daily_promotion; }
		}
			
		#region TOWNアバターメインデータ操作
		/// <summary>
		/// Set by CnvTownAvatarReciveData and used as the tutorial's SelfUserId.
		/// </summary>
		public string SnsId {
			get { return stData.sns_id; }
		}

		/// <summary>
		/// Null until an avatar response with a chara_list arrives; each later response replaces
		/// it.
		/// </summary>
		public Dictionary<string, stCharaAvatarList> CharaAvatarList {
			get { return stData.chara_avatar; }
		}
		
		/// <summary>
		/// Pet values come from the last avatar response that had a pet_list.
		/// </summary>
		public int PetAvatarId {
			get { return stData.pet_avatar.avatar_id; }
		}
		
		public int PetType {
			get { return stData.pet_avatar.pet_type; }
		}
		
		public int PetLevel {
			get { return stData.pet_avatar.level; }
		}
		
		public int PetContainerId {
			get { return stData.pet_avatar.area_category_id; }
		}
		
		public int PetRoomNo {
			get { return stData.pet_avatar.town_open_number; }
		}
		
		/// <summary>
		/// Null until an avatar response with a mate_list arrives.
		/// </summary>
		public Dictionary<string, stAvatarList> MateAvatarList {
			get { return stData.mate_avatar; }
		}
		#endregion
		
		#region 拡張エリア操作
		/// <summary>
		/// Returns the name of the TownArea member whose value is one above that of areaKey. If no
		/// member has that value, ToString gives the number as text.
		/// </summary>
		public string GetAddTownArea( string areaKey ) {
			TownMainConfig.TownArea key =
				(TownMainConfig.TownArea)(int)System.Enum.Parse(typeof(TownMainConfig.TownArea), areaKey );
			key++;
			return key.ToString();
		}
		
		/// <summary>
		/// Same step for GardenAndRoomArea.
		/// </summary>
		public string GetAddGardenRoomArea( string areaKey ) {
			TownMainConfig.GardenAndRoomArea key =
				(TownMainConfig.GardenAndRoomArea)(int)System.Enum.Parse(
				typeof(TownMainConfig.GardenAndRoomArea), areaKey );
			key++;
			return key.ToString();
		}
		
		#region 拡張数操作
		/// <summary>
		/// Number of open rooms; room loops and room array sizes depend on it.
		/// </summary>
		public int GetExtendeNum() {
			return stData.extended_num;
		}
		
		/// <summary>
		/// Counts one more open room in local data only; it does not resize the room status or room
		/// wall arrays.
		/// </summary>
		public void CountUpExtendeNum() {
			stData.extended_num++;
		}
		#endregion
		#endregion
		
		#region インテリアデータ変更
		/// <summary>
		/// Moves a part record from the old floor to the new one. The old entry must exist and the
		/// new floor must be empty, or Dictionary.Add throws.
		/// </summary>
		public void UpdateMoveInteriorData(string beforeContainer, string beforeFloor, Transform afterFloor) {
			int areaKey = 0;
			stTownPartsList partsList = new stTownPartsList();
			// The old container and floor come as names because the old floor Transform may
			// already have moved.
			string beforeCon = beforeContainer;
			string afterCon = afterFloor.parent.transform.parent.name;
			
			if ( beforeCon == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), beforeFloor );
				partsList = stData.town_parts_list[areaKey];
				// Removing before adding lets a part move back onto its own key without a
				// duplicate-key error.
				stData.town_parts_list.Remove( areaKey );
			} else if ( beforeCon == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), beforeFloor );
				partsList = stData.garden_parts_list[areaKey];
				stData.garden_parts_list.Remove( areaKey );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), beforeFloor );
				partsList = stData.room_parts_list[Convert.ToInt32(beforeCon.Substring(14))][areaKey];
				stData.room_parts_list[Convert.ToInt32(beforeCon.Substring(14))].Remove ( areaKey );
			}
			
			if ( afterCon == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), afterFloor.name );
				stData.town_parts_list.Add ( areaKey, partsList );
			} else if ( afterCon == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), afterFloor.name );
				stData.garden_parts_list.Add ( areaKey, partsList );
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), afterFloor.name );
				// Room containers again parse their number after the first 14 characters of the
				// name.
				stData.room_parts_list[Convert.ToInt32(afterCon.Substring(14))].Add( areaKey, partsList );
			}
		}
		
		/// <summary>
		/// Swaps the part records of two floors, but each floor keeps its own status id. With part
		/// P and status S1 on the first floor and part Q and status S2 on the second, the first
		/// ends with Q and S1 and the second with P and S2.
		/// </summary>
		public void UpdateChangeInteriorData(Transform beforeFloor, Transform afterFloor) {
			int areaKey = 0;
			int beforeId = 0;
			int afterId = 0;
			string beforeCon = beforeFloor.parent.transform.parent.name;
			string afterCon = afterFloor.parent.transform.parent.name;
			stTownPartsList beforePartList = new stTownPartsList();
			stTownPartsList afterPartList = new stTownPartsList();

			// Both floors must hold a part, since GetPartList uses the throwing indexer.
			beforePartList = GetPartList(beforeFloor);
			afterPartList = GetPartList(afterFloor);
			beforeId = beforePartList.u_town_parts_status_id;
			afterId = afterPartList.u_town_parts_status_id;
			beforePartList.u_town_parts_status_id = afterId;
			afterPartList.u_town_parts_status_id = beforeId;

			if ( beforeCon == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), beforeFloor.name );
				// The first floor gets the second floor's part, now carrying the first floor's
				// status id.
				stData.town_parts_list[areaKey] = afterPartList;
			} else if ( beforeCon == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), beforeFloor.name );
				stData.garden_parts_list[areaKey] = afterPartList;
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), beforeFloor.name );
				stData.room_parts_list[Convert.ToInt32(beforeCon.Substring(14))][areaKey] = afterPartList;
			}
			
			if ( afterCon == "TownContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.TownArea), afterFloor.name );
				stData.town_parts_list[areaKey] = beforePartList;
			} else if ( afterCon == "GardenContainer" ) {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), afterFloor.name );
				stData.garden_parts_list[areaKey] = beforePartList;
			} else {
				areaKey = (int)System.Enum.Parse( typeof(TownMainConfig.GardenAndRoomArea), afterFloor.name );
				stData.room_parts_list[Convert.ToInt32(afterCon.Substring(14))][areaKey] = beforePartList;
			}
		}
		#endregion

		/// <summary>
		/// Counts taken from the top response.
		/// </summary>
		public int PartsTownNum {
			get { return stData.town_parts_num; }
			set { stData.town_parts_num = value; }
		}

		public int PartsGardenNum {
			get { return stData.town_garden_num; }
			set { stData.town_garden_num = value; }
		}
		
		public int PartsRoomNum {
			get { return stData.town_room_num; }
			set { stData.town_room_num = value; }
		}

		/// <summary>
		/// Placed part count, refreshed by the top and put-on responses.
		/// </summary>
		public int GetTownPartsCount() {
			return stData.town_parts_count;
		}
		
		public void SetTownPartsCount(int townPartsCount) {
			stData.town_parts_count = townPartsCount;
		}

		public int GetTownPartsCountMax() {
			return stData.town_parts_count_max;
		}
		
		public void SetTownPartsCountMax(int townPartsCountMax) {
			stData.town_parts_count_max = townPartsCountMax;
		}

		/// <summary>
		/// Fever values from the top response; all are 0 after InitialData.
		/// </summary>
		public int FeverType {
			get { return stData.fever_type; }
			set { stData.fever_type = value; }
		}
		
		public int AddValue {
			get { return stData.add_value; }
			set { stData.add_value = value; }
		}

		public int MultiplyValue {
			get { return stData.multiply_value; }
			set { stData.multiply_value = value; }
		}
	}
}
