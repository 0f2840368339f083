/*
 * Loads the data for a town home party from the server and holds it for the party scene. Awake
 * resets the wall record and fires two requests. The first goes through the base class's shared
 * CallApi/CallbackFunction slots and returns the town layout and party odds. The second goes
 * through its own DataTranceiver instance and returns the avatars. Each response is converted into
 * the stData struct, which the getters expose, and is then announced by SendMessage to
 * TownPartyController or TownAvatarController. During play, callers bump four reward counters;
 * RequestTownHomePartyGetItemApi sends them, and its callback writes the returned player status to
 * PlayerPrefs and refreshes the status bar.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Town.Party
{
	public class TownPartyData : BaseDataAccess 
	{
		/// <summary>
		/// Server API names; these are public fields, so values set on the component in the
		/// Inspector replace these defaults.
		/// </summary>
		public string CallApiTownHomeParty = "town_home_party_api";
		public string CallApiTownHomePartyAvatar = "town_home_party_avatar_api";
		public string CallApiTownHomePartyItemReceive = "town_home_party_item_receive_api";
		
		
		// パーティーで加算された経験値
		private int getTownScore = 0;
		// パーティーで加算された友達の証
		private int getAppliPoint = 0;
		// パーティーで加算されたガンコイン
		private int getExchangeCoin = 0;
		// パーティーで加算されたパートナーのご飯
		private int getPetItem = 0;
		// tempが一度でも作られたかどうか
		private bool isDone = false;

		// Data Managent Struct
		private stTownPartyApi stData = new stTownPartyApi();
		
		public TownPartyData(){}
		
		/// <summary>
		/// The wall record is created before either request starts, so a response always has a
		/// record to fill. The two requests run independently and either callback may arrive first;
		/// nothing here waits for both.
		/// </summary>
		private void Awake(){
			InitialData();
			RequestTownHomePartyTopApi();
			RequestTownHomePartyAvatarApi();
		}
		
		
		// DATA初期化
		private void InitialData(){
			stData.town_parts_wall = new stTownWallList();
		}
		
		/// <summary>
		/// Reached from CallBackGetItemApi. This method only ever sets town_levelup_flg to 1 and
		/// never clears it.
		/// </summary>
		protected override void ApiFinish(IDictionary receiveData)
		{
			bool tmpLevelUpFlg;

			tmpLevelUpFlg = Convert.ToBoolean(receiveData["level_up_flag"]);
			
			if (tmpLevelUpFlg)
			{
				PlayerPrefs.SetInt("town_levelup_flg", 1);
			}
			
			PlayerPrefs.SetInt("town_level_id", Convert.ToInt32(receiveData["town_level_id"]));
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData["stamina"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));
			PlayerPrefs.SetFloat("town_score", (float)Convert.ToDouble(receiveData["town_score"]));
			// The extra (int) cast drops any fraction before the value is stored as a float: 12.7
			// becomes 12 and then 12f, whereas town_score keeps 12.7.
			PlayerPrefs.SetFloat("town_fever_score", (float)(int)Convert.ToDouble(receiveData["town_fever_score"]));
			PlayerPrefs.SetFloat("town_level_up_condition", (float)(int)Convert.ToDouble(receiveData["town_level_up_condition"]));
			// GameObject.Find returns null when no active object has that name, so this throws
			// unless BaseWindowController is in the scene. It runs after every PlayerPrefs write
			// above.
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
		}
		
		/// <summary>
		/// Sets the base class's callback and API name, then starts the request with
		/// ApiBegin(true); the response goes to CnvReciveData.
		/// </summary>
		public void RequestTownHomePartyTopApi( )
		{
			// Api通信
			this.CallbackFunction = CnvReciveData;
			this.CallApi = CallApiTownHomeParty;
			this.ApiBegin( true );
		}

		/// <summary>
		/// Sends an empty body through a newly instantiated DataTranceiver rather than through the
		/// base class's CallApi/CallbackFunction fields, so it leaves those fields as the top
		/// request set them. Success goes to CnvTownAvatarReciveData.
		/// </summary>
		public void RequestTownHomePartyAvatarApi( )
		{
			IDictionary arrData = new Dictionary<string, object>();

			GameObject go = Instantiate( this.dataTranceiverPref ) as GameObject;
			go.GetComponent<DataTranceiver>().TranceiverApiAsync(this.CallApiTownHomePartyAvatar,
			                                                     arrData,
			                                                     CnvTownAvatarReciveData,
			                                                     ApiAsyncCallBackFuncError);

		}
		
		/// <summary>
		/// Reports the rewards gathered in this party. The four counters are sent as they stand and
		/// are not reset here.
		/// </summary>
		public void RequestTownHomePartyGetItemApi( )
		{
			this.CallbackFunction = CallBackGetItemApi;
			this.CallApi = CallApiTownHomePartyItemReceive;

			IDictionary arrData = new Dictionary<string, object>();

			arrData["appli_point"] = getAppliPoint;
			arrData["exchange_coin"] = getExchangeCoin;
			arrData["town_score"] = getTownScore;
			arrData["pet_item"] = getPetItem;
			// With bingo mission counting on, the condition sent is the party count after this
			// party: a stored 4 sends 5, and no stored key sends 1. The stored value itself is
			// raised only in CallBackGetItemApi, once the response arrives.
			if(AppData.isBingoMissionCount){
				int partyCnt = 0;
				if(PlayerPrefs.HasKey("party_count")){
					partyCnt = PlayerPrefs.GetInt("party_count");
				}
				partyCnt ++;
				arrData.Add("condition",partyCnt);
				arrData.Add("panel_type",(int)BingoConfig.MissionType.Party);
			}
			this.SendData = arrData;
			this.ApiBegin( false );
		}
		
		// APIから受け取ったDataを変換して格納
		private void CnvReciveData(IDictionary receiveData)
		{
			PlayerPrefs.SetInt("town_level_id", Convert.ToInt32(receiveData["town_level_id"]));
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receiveData["stamina"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));
			PlayerPrefs.SetFloat("town_score", (float)Convert.ToDouble(receiveData["town_score"]));
			PlayerPrefs.SetFloat("town_level_up_condition", (float)Convert.ToDouble(receiveData["town_level_up_condition"]));
			
			GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
			
			stData.sns_id = (string)receiveData["sns_id"];
			
			stData.town_parts_status = (IDictionary)receiveData["town_parts_status"];
			stData.town_wall_status = (IDictionary)receiveData["town_wall_status"];
			stData.town_parts_sky_id = Convert.ToInt32(receiveData["town_parts_sky_id"]);

			// Both maps are optional. When one is null its conversion is skipped, so
			// town_parts_list or the wall record keeps whatever it held before.
			if(stData.town_parts_status != null) CnvTownParts();
			if(stData.town_wall_status != null) CnvTownWall();
			
			CnvHomeParty(receiveData);

			// Notified last, after every field is filled, so makeTownMain is sent only once the
			// data is complete; a missing TownPartyController object throws here.
			GameObject to = GameObject.Find("TownPartyController");
			to.SendMessage("makeTownMain");
		}
		
		/// <summary>
		/// Rebuilds town_parts_list from scratch. Each entry is keyed by the TownArea enum value
		/// whose name matches the server key; a key that is not a TownArea name makes Enum.Parse
		/// throw.
		/// </summary>
		private void CnvTownParts()
		{
			int areaName = 0;
			stTownPartsList	stPartsData = new stTownPartsList();
			IDictionary townPartsInfo = null;
			
			stData.town_parts_list = new Dictionary<int, stTownPartsList>();
			
			AotSafe.ForEach<string>(stData.town_parts_status.Keys, (string Key) =>
			{
				areaName = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), Key);
				townPartsInfo = (IDictionary)stData.town_parts_status[Key];

				stPartsData.u_town_parts_id 	= Convert.ToInt32(townPartsInfo["u_town_parts_id"]); 
				stPartsData.m_house_item_id 	= Convert.ToInt32(townPartsInfo["m_house_item_id"]);
				stPartsData.area_id 			= Convert.ToInt32(townPartsInfo["area_id"]);
				stPartsData.level 				= Convert.ToInt32(townPartsInfo["level"]);

				stData.town_parts_list.Add(areaName, stPartsData);
				
				// A new record is made for each key, so the next entry starts empty.
				stPartsData = new stTownPartsList();
			});
		}
		
		/// <summary>
		/// Only the entry under "parts" is read; other keys are skipped. It writes into the record
		/// created by InitialData.
		/// </summary>
		private void CnvTownWall()
		{
			IDictionary wallInfo = null;
			
			AotSafe.ForEach<string>(stData.town_wall_status.Keys, (string Key) =>
			{
				wallInfo = (IDictionary)stData.town_wall_status[Key];

				if(Key == "parts")
				{
					stData.town_parts_wall.u_town_parts_id = Convert.ToInt32(wallInfo["u_town_parts_id"]);
					stData.town_parts_wall.m_house_item_id = Convert.ToInt32(wallInfo["m_house_item_id"]);
				}
			});
		}

		// パーティー時に取得するアイテム情報
		private void CnvHomeParty(IDictionary receiveData)
		{
			stData.tap_odds_max = Convert.ToInt32(receiveData["tap_odds_max"]);
			stData.tap_odds_min = Convert.ToInt32(receiveData["tap_odds_min"]);

			stData.town_score_odds = Convert.ToInt32(receiveData["town_score_odds"]);
			stData.appli_point_odds = Convert.ToInt32(receiveData["appli_point_odds"]);
			stData.exchange_coin_odds = Convert.ToInt32(receiveData["exchange_coin_odds"]);
			
			stData.party_play_limit_time = Convert.ToDouble(receiveData["party_play_limit_time"]);

			stData.rank_id = Convert.ToDouble(receiveData["rank_id"]);
		}
		
		/// <summary>
		/// Each list is optional, and a null list keeps its previous converted data.
		/// TownAvatarController is notified either way.
		/// </summary>
		private void CnvTownAvatarReciveData(IDictionary receiveData)
		{

			stData.chara_list = (IDictionary)receiveData["chara_list"];
			stData.pet_list = (IDictionary)receiveData["pet_list"];
			stData.mate_list = (IDictionary)receiveData["mate_list"];
			
			if(stData.chara_list != null) CnvChara();
			if(stData.pet_list != null) CnvPet();
			if(stData.mate_list != null) CnvMate();

			GameObject to = GameObject.Find("TownAvatarController");
			to.SendMessage("finishTownAvatarDataInit");
		}

		// キャラ用の値
		private void CnvChara()
		{
			stCharaAvatarList stAvatarData = new stCharaAvatarList();
			IDictionary charaAvatarInfo = null;
			
			// Entries are keyed by the server's own keys, unchanged. chara_avatar_id is cast
			// directly, so it must be a string or null.
			stData.chara_avatar = new Dictionary<string, stCharaAvatarList>();
			
			AotSafe.ForEach<string>(stData.chara_list.Keys, (string Key) =>
			{
				charaAvatarInfo = (IDictionary)stData.chara_list[Key];

				stAvatarData.chara_avatar_id	= (string)charaAvatarInfo["chara_avatar_id"]; 
				stAvatarData.avatar_id 			= Convert.ToInt32(charaAvatarInfo["m_chara_id"]);
				stAvatarData.route_id 			= Convert.ToInt32(charaAvatarInfo["m_route_id"]);
				stData.chara_avatar.Add(Key, stAvatarData);
				stAvatarData = new stCharaAvatarList();
			});
		}
		
		// ペット用
		private void CnvPet()
		{
			// pet_list is a single record, not a map of records. Its values are written into the
			// existing pet_avatar rather than into a new one.
			stData.pet_avatar.avatar_id = Convert.ToInt32(stData.pet_list["avatar_pet_id"]);
			stData.pet_avatar.pet_type = Convert.ToInt32(stData.pet_list["pet_type"]);
			stData.pet_avatar.level = Convert.ToInt32(stData.pet_list["pet_level_id"]);
			stData.pet_avatar.area_category_id = Convert.ToInt32(stData.pet_list["area_category_id"]);
			stData.pet_avatar.town_open_number = Convert.ToInt32(stData.pet_list["town_open_number"]);
		}
		
		// フレンド用
		private void CnvMate()
		{
			stAvatarList stAvatarData = new stAvatarList();
			IDictionary mateAvatarInfo = null;
			
			stData.mate_avatar = new Dictionary<string, stAvatarList>();
			
			AotSafe.ForEach<string>(stData.mate_list.Keys, (string Key) =>
			{
				mateAvatarInfo = (IDictionary)stData.mate_list[Key];

				// avatar_id holds the mate's sns id, converted to int.
				stAvatarData.avatar_id				= Convert.ToInt32(mateAvatarInfo["mate_sns_id"]);
				stAvatarData.area_category_id 		= Convert.ToInt32(mateAvatarInfo["area_category_id"]);
				stAvatarData.town_open_number 		= Convert.ToInt32(mateAvatarInfo["town_open_number"]);
				
				stData.mate_avatar.Add(Key, stAvatarData);
				stAvatarData = new stAvatarList();
			});
		}
		
		/// <summary>
		/// Returns the raw server map, not the converted list; it is null until a top response that
		/// includes parts has arrived.
		/// </summary>
		public IDictionary GetTownPartsData()
		{
			if(stData.town_parts_status != null) return stData.town_parts_status;
			return null;
		}

		// アイテムゲット時の記憶領域
		public void CallBackGetItemApi(IDictionary receiveData)
		{
			// The status update is applied first. Then, with bingo counting on, party_count goes
			// up by one, matching the condition value that was sent (a stored 4 becomes 5).
			this.ApiFinish(receiveData);
			if(AppData.isBingoMissionCount){
				int partyCnt = 0;
				if(PlayerPrefs.HasKey("party_count")){
					partyCnt = PlayerPrefs.GetInt("party_count");
				}
				partyCnt ++;
				PlayerPrefs.SetInt("party_count",partyCnt);
			}
		}

		// パーティー時のアイテムのあたり判定用
		public stTownPartsList GetPartList(Transform floorTrans)
		{
			// Only a floor whose grandparent is named TownContainer is looked up, by parsing the
			// floor's own name as a TownArea; any other floor gets an empty record. The floor
			// needs a parent and a grandparent, and an area missing from town_parts_list throws
			// KeyNotFoundException.
			int areaKey = 0;

			// This local shadows the field, so the field is reached below as this.stData.
			stTownPartsList stData = new stTownPartsList();
			
			string parentText = floorTrans.parent.transform.parent.name;
			
			if(parentText == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), floorTrans.name);
				stData = this.stData.town_parts_list[areaKey];
			}
			return stData;
		}
		
		// パーティー時のアイテムのあたり判定用
		public int GetPartAreaId(Transform floorTrans)
		{
			// Uses the same grandparent check as GetPartList. It returns 0 for floors outside
			// TownContainer, so a result of 0 can also mean a floor that was not looked up.
			int areaKey = 0;
			
			int routeId = 0;

			string parentText = floorTrans.parent.transform.parent.name;
			
			if(parentText == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), floorTrans.name);
				
				routeId = GetTownPartAreaId(areaKey);
			}
			
			return routeId;
		}

		// エリア毎
		public int GetTownPartAreaId(int areaKey)
		{
			// Throws KeyNotFoundException if the area was not in the last top response.
			return this.stData.town_parts_list[areaKey].area_id;
		}
		
		public int GetInteriorUTownPartsId(Transform floorTrans)
		{
			// Same lookup as GetPartAreaId, but returns the record's u_town_parts_id; 0 when the
			// floor is outside TownContainer.
			int areaKey = 0;
			
			int routeId = 0;
			
			string parentText = floorTrans.parent.transform.parent.name;
			
			if(parentText == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), floorTrans.name);
				
				routeId = GetTownInteriorUTownPartsId(areaKey);
			}
			
			return routeId;
		}
		
		// エリア毎
		public int GetTownInteriorUTownPartsId(int areaKey)
		{
			return this.stData.town_parts_list[areaKey].u_town_parts_id;
		}
		
		public int GetInteriorMHouseItemId(Transform floorTrans)
		{
			// Same lookup, returning m_house_item_id, or 0 outside TownContainer.
			int areaKey = 0;
			
			int routeId = 0;
			
			string parentText = floorTrans.parent.transform.parent.name;
			
			if(parentText == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), floorTrans.name);
				
				routeId = GetTownInteriorMHouseItemId(areaKey);
			}
			
			return routeId;
		}
		
		// エリア毎
		public int GetTownInteriorMHouseItemId(int areaKey)
		{
			return this.stData.town_parts_list[areaKey].m_house_item_id;
		}
		
		public int GetInteriorLevel(Transform floorTrans)
		{
			// Same lookup, returning level, or 0 outside TownContainer.
			int areaKey = 0;
			
			int routeId = 0;
			
			string parentText = floorTrans.parent.transform.parent.name;
			
			if(parentText == "TownContainer")
			{
				areaKey = (int)Enum.Parse(typeof(TownPartyConfig.TownArea), floorTrans.name);
				
				routeId = GetTownInteriorLevel(areaKey);
			}
			
			return routeId;
		}
		
		// エリア毎
		public int GetTownInteriorLevel(int areaKey)
		{
			return this.stData.town_parts_list[areaKey].level;
		}
		
		
		//  壁指定
		public int TownWallMHouseItemID{
			// The setter changes only the local copy; nothing here sends the new value to the
			// server.
			get{return stData.town_parts_wall.m_house_item_id;}
			set{stData.town_parts_wall.m_house_item_id = value;}
		}

		//  空指定
		public int SkyPartsID{
			get{return stData.town_parts_sky_id;}
		}
		
		// 座標検索時に使用する値
		public int TapOddsMax{
			get{return stData.tap_odds_max;}
		}
		
		// 座標検索時に使用する値
		public int TapOddsMin{
			get{return stData.tap_odds_min;}
		}
		
		// クレイ取得量
		public int TownScoreOdds{
			get{return stData.town_score_odds;}
		}

		// しるし取得量
		public int AppliPointOdds{
			get{return stData.appli_point_odds;}
		}

		// ガンコイン取得量
		public int ExchangeCoinOdds{
			get{return stData.exchange_coin_odds;}
		}
		
		// パーティーのタイムリミット
		public double PartyTime{
			get{return stData.party_play_limit_time;}
		}

		// ギルド情報
		public double RankId{
			get{return stData.rank_id;}
		}
		
		//パーティー中のユーザー情報
		public string SnsId{
			get{return stData.sns_id;}
		}

		// キャラクタアバターリスト
		public Dictionary<string, stCharaAvatarList> CharaAvatarList{
			get{return stData.chara_avatar;}
		}

		// ペットアバター
		public int PetAvatarId{
			get{return stData.pet_avatar.avatar_id;}
		}
		
		public int PetType{
			get{return stData.pet_avatar.pet_type;}
		}
		
		public int PetLevel{
			get{return stData.pet_avatar.level;}
		}
		
		public int PetContainerId{
			get{return stData.pet_avatar.area_category_id;}
		}
		
		public int PetRoomNo{
			get{return stData.pet_avatar.town_open_number;}
		}
		
		// フレンドリスト
		public Dictionary<string, stAvatarList> MateAvatarList{
			get{return stData.mate_avatar;}
		}

		// 経験値
		public int TownScore {
			get { return getTownScore; }
		}
		// 友達の証
		public int AppliPoint {
			get { return getAppliPoint; }
		}

		// ガンコイン
		public int ExchangeCoin {
			get { return getExchangeCoin; }
		}
		// ペットご飯
		public int PetItem {
			get { return getPetItem; }
		}


		//経験値取得
		public void TownScoreAdd()
		{
			getTownScore += 1;
		}

		//友達の証取得
		public void AppliPointAdd()
		{
			// Each pickup adds 10 here, while the other counters add 1: three pickups give 30.
			getAppliPoint += 10;
		}

		// ガンコイン取得
		public void ExchangeCoinAdd()
		{
			getExchangeCoin += 1;
		}

		// ペットご飯取得
		public void PetItemAdd()
		{
			getPetItem += 1;
		}
		//initがあるなら使用しない
		public bool IsDone{
			// Stored for callers only; nothing in this class reads or sets it.
			get{return isDone;}
			set{isDone = value;}
		}
		// Areaを順番に変更できるようにする 
		public string GetAddTownArea(string areaKey)
		{
			
			// Steps to the next TownArea by value: parse the name, add 1 and return the new name.
			// If the value plus one has no named member, ToString returns it as digits, which
			// Enum.Parse still accepts on the next call.
			TownPartyConfig.TownArea townArea = (TownPartyConfig.TownArea)Enum.Parse(typeof(TownPartyConfig.TownArea), areaKey);
			townArea = townArea += 1;
			return townArea.ToString();
			
		}

		public string GetAddGardenRoomArea(string areaKey)
		{
			// Same stepping for GardenAndRoomArea.
			TownMainConfig.GardenAndRoomArea gardenArea = (TownMainConfig.GardenAndRoomArea)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), areaKey);
			gardenArea = gardenArea += 1;
			return gardenArea.ToString();
		}
	}
}
