/*
 * Builds the town main screen and routes taps away from it. Awake resets a PlayerPrefs route key,
 * remembers the mate sns id, and caches the sibling setter components and the scene's
 * TownMainData. makeTownMain then runs once. It creates the containers and dictionaries, places
 * the town, garden and each extended room's interiors through the one- and two-area setters, and
 * starts combo-animation coroutines per container. It then notifies the avatar controller, sets
 * the sky and walls, and destroys objects tagged TownMainMateInterior. The public ToMateHisRoom
 * handlers write the remembered sns id and a checked route id to PlayerPrefs, then fade to scene
 * index 36.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using System.Collections;
using System.Collections.Generic;
using FiveRocks.WebApi.MateLibrary;
using FiveRocks.WebAPI;
using System;

	
namespace Town.MateMain
{

	public class TownMainMateController : MonoBehaviour
	{
		/// <summary>
		/// NonSerialized keeps this field out of Unity's scene data, so it only ever holds a value
		/// assigned from code.
		/// </summary>
		[NonSerialized]
		public GameObject ActionObject;
		/// <summary>
		/// Resources path of the finger prefab that DisplayMoveFingerIcon instantiates.
		/// </summary>
		const string PATH_FINGER_IMG_RIGHT = "Prefab/FingerIconRight";

	
		/// <summary>
		/// Holds the x position last computed by makeRoomArea.
		/// </summary>
		private int positionX;
		/// <summary>
		/// Count of extended rooms, copied from TownMainData in initTownDataObj. It sizes
		/// setRoomInteriorList, bounds the room loop in makeTownMain, and is passed to SetWallAll.
		/// </summary>
		public int extendNum = 0;
	
		/// <summary>
		/// These references are filled in Awake. Each setter is looked up only on this same
		/// GameObject, so a missing component is left null.
		/// </summary>
		private TownMainData TownMainData;
		private TownOneAreaInteriorSetter TownOneAreaInteriorSetter;
		private TownTwoAreaInteriorSetter TownTwoAreaInteriorSetter;
		private TownWallInteriorSetter TownWallInteriorSetter;
		private TownComboAnimationSetter TownComboSetter;
		private TownSkySetter TownSkySetter;


		/// <summary>
		/// Read from the "town_mate_sns_id" key in Awake and written back to the same key by each
		/// ToMateHisRoom handler.
		/// </summary>
		private string MateSnsId = string.Empty;

		private string selfUserId = string.Empty;

		/// <summary>
		/// Passed to CharaConversationController.SetParam in DisplayTutorialTownMainMateComment.
		/// </summary>
		public string SelfUserId {
			get {
				return selfUserId;
			}
			set {
				selfUserId = value;
			}
		}
	
		[NonSerialized]
		public GameObject townContainerObj;
		[NonSerialized]
		public GameObject gardenContainerObj;
		/// <summary>
		/// Replaced by a fresh list in initTownDataObj only when extendNum &gt; 0. makeRoomArea
		/// then appends one container per room.
		/// </summary>
		public List<GameObject> roomContainerObj;
	
		/// <summary>
		/// Maps an area's parsed enum value to the interior object placed there, so each area key
		/// can appear only once per container.
		/// </summary>
		private Dictionary<int,GameObject> setTownInteriorList;
		private Dictionary<int,GameObject> setGardenInteriorList;
		/// <summary>
		/// Holds one dictionary per extended room, indexed by room number 0 to extendNum - 1.
		/// </summary>
		private Dictionary<int,GameObject>[] setRoomInteriorList;

		void Awake ()
		{
			//マイタウ状態の場合、TutorialDataObjにセットされていることがあるので初期化
			PlayerPrefs.SetInt ("his_room_route_id", 0);

			//マイタウ状態の切り替わり時に遷移元のお友達のsnsidを保持
			MateSnsId = PlayerPrefs.GetString("town_mate_sns_id");

			// All five setters are taken from this GameObject, not from children.
			TownOneAreaInteriorSetter = gameObject.GetComponent<TownOneAreaInteriorSetter> ();
			TownTwoAreaInteriorSetter = gameObject.GetComponent<TownTwoAreaInteriorSetter> ();
			TownWallInteriorSetter = gameObject.GetComponent<TownWallInteriorSetter> ();
			TownSkySetter = gameObject.GetComponent<TownSkySetter> ();
			TownComboSetter = gameObject.GetComponent<TownComboAnimationSetter>();

			// GameObject.Find returns null when no object is named TownMainData, and the chained
			// GetComponent then throws NullReferenceException.
			TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();


		}


		void Start ()
		{
		}
	

		void Update ()
		{
		}
		
		//============================================================
		//  context	    ：タウンデータ情報を保持しておくための空オブジェクトを作成
		//  return      ：void
		//=============================================================
		private void initTownDataObj ()
		{
			//タウン用空オブジェクトインスタンス
			townContainerObj = GameObject.Find("TownContainer").gameObject;
			// Fresh dictionaries are created on each call, so no earlier entries survive and the
			// later Add calls start from empty maps.
			setTownInteriorList = new Dictionary<int,GameObject> ();

			//ガーデン用空オブジェクトインスタンス
			gardenContainerObj = GameObject.Find("GardenContainer").gameObject;
			setGardenInteriorList = new Dictionary<int,GameObject> ();
	
			// When extendNum is 0 or less, no room list or room dictionaries are created, and
			// makeTownMain skips every room step.
			extendNum = TownMainData.GetExtendeNum ();
			//ルーム用空オブジェクトインスタンス
			if (extendNum > 0) {
				roomContainerObj = new List<GameObject> ();
				// There is one dictionary slot per room. For example, extendNum 2 gives indices 0
				// and 1.
				setRoomInteriorList = new Dictionary<int,GameObject>[extendNum];
		
				for (int num = 0; num < extendNum; num++) {
					setRoomInteriorList [num] = new Dictionary<int,GameObject> ();
				}
			}
		}
	
		//============================================================
		//  context	    ：増築部屋のコンテナを生成
		//  argument    ：roomNo
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		private void makeRoomArea (int roomNo)
		{
			// The new container is appended and then read back at index roomNo. This only lines up
			// when rooms are made in order from 0 on an empty list, as makeTownMain's loop does.
			roomContainerObj.Add ((GameObject)Instantiate (Resources.Load ("TownMainMate/RoomContainer"), Vector3.zero, Quaternion.identity));
			roomContainerObj [roomNo].name = "RoomContainer_" + roomNo;
			// Rooms are placed under the object named InteriorArea, so their positions are local
			// to it.
			roomContainerObj [roomNo].transform.parent = GameObject.Find ("InteriorArea").gameObject.transform;
			// Each room is offset 854 further right. For example, room 0 sits at x 1708 and room 1
			// at 1708 + 854 = 2562.
			positionX = 1708 + (854 * roomNo);
			roomContainerObj [roomNo].transform.localPosition = new Vector3 (positionX, -90.0f, 0.0f);
			roomContainerObj [roomNo].transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

		}

		//============================================================
		//  context	    ：タウンメイン
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		private void makeTownMain ()
		{
			// These hold the per-area part data returned by TownMainData; a null list means that
			// container gets no interiors.
			IDictionary townInteriorList = null;
			IDictionary gardenInteriorList = null;
			IDictionary roomInteriorList = null;
			// The null check makes the build run once. initTownDataObj assigns townContainerObj,
			// so a later call finds it set and does nothing.
			if (townContainerObj == null) {

				//デフォルトを設定
				initTownDataObj ();

				//タウンデータを取得
				townInteriorList = TownMainData.GetTownPartsData ();

				//タウンデータがなかったら、表示しない
				if (townInteriorList != null) {
					// setTownInterior needs the containers and dictionaries from initTownDataObj,
					// which is why initialisation comes first.
					setTownInterior (townInteriorList);
				}

				//見た目をキレイにするアニメーションモーション
				StartCoroutine (TownComboSetter.CheckTownCombo (townContainerObj.name, (int)TownMainConfig.ObjAttribute.Furniture));
				// Each container gets two coroutines, one for the Furniture attribute and one for
				// the Wall attribute, both keyed by the container's object name.
				StartCoroutine (TownComboSetter.CheckTownCombo (townContainerObj.name, (int)TownMainConfig.ObjAttribute.Wall));

	
				//ガーデンデータを取得
				gardenInteriorList = TownMainData.GetGardenPartsData ();
		
				//ガーデンデータがなかったら、表示しない
				if (gardenInteriorList != null) {
					setGardenInterior (gardenInteriorList);
				}
		
				StartCoroutine (TownComboSetter.CheckTownCombo (gardenContainerObj.name, (int)TownMainConfig.ObjAttribute.Furniture));
				StartCoroutine (TownComboSetter.CheckTownCombo (gardenContainerObj.name, (int)TownMainConfig.ObjAttribute.Wall));
		
		
				//ルームデータを取得
				if (extendNum > 0) {
					// makeRoomArea must run before setRoomInterior and the combo checks, because
					// both read roomContainerObj[num].
					for (int num = 0; num < extendNum; num++) {
						makeRoomArea (num);
				
						roomInteriorList = TownMainData.GetRoomPartsData (num);
				
						//ルームデータがなかったら、表示しない
						if (roomInteriorList != null) {
							setRoomInterior (roomInteriorList, num);
						}
						StartCoroutine (TownComboSetter.CheckTownCombo (roomContainerObj [num].name, (int)TownMainConfig.ObjAttribute.Furniture));
						StartCoroutine (TownComboSetter.CheckTownCombo (roomContainerObj [num].name, (int)TownMainConfig.ObjAttribute.Wall));
					}
				}
		
		
		
				GameObject TownAvatarController = (GameObject)GameObject.Find ("TownAvatarController");
				// SendMessage with default options logs an error if no script on that object has
				// finishTownMainInit. Find returning null would instead throw.
				TownAvatarController.SendMessage ("finishTownMainInit");

		
				// Sky and walls are set after all interiors and the avatar notification.
				// SetWallAll receives the room count so it can build walls for each room.
				TownSkySetter.SetSky ();
		
				//階数に合わせて、壁を生成
				TownWallInteriorSetter.SetWallAll (extendNum);
		

				//PrefabDataオブジェクトを削除
				GameObject[] townMainMateInteriocrPrefabObj = GameObject.FindGameObjectsWithTag ("TownMainMateInterior");
				// Every object carrying the TownMainMateInterior tag is destroyed once the town is
				// built.
				for (int num = 0; num < townMainMateInteriocrPrefabObj.Length; num++) {
					Destroy (townMainMateInteriocrPrefabObj [num]);
				}
			}
		}
	
		//============================================================
		//  context	    ：タウン情報をセットする
		//  argument    ：townInteriorList
		//  return      ：void
		//  updatetime  :2015/01/14
		//=============================================================
		private void setTownInterior (IDictionary townInteriorList)
		{
			// The Floor and SmallFloor children hold one slot object per area key. These are
			// looked up once and reused for every key.
			Transform floorTableObj = null;
			Transform smallFloorTableObj = null;
	
			int floorName = 0;
			GameObject townInteriorObj = null;
	
			floorTableObj = townContainerObj.transform.FindChild ("Floor").transform;
			smallFloorTableObj = townContainerObj.transform.FindChild ("SmallFloor").transform;
	
			// The dictionary is cleared before filling, so rerunning this method does not hit
			// duplicate keys in Add.
			setTownInteriorList.Clear ();
			// Each key is an enum member name. Enum.Parse turns it into the integer used as the
			// dictionary key and data index, and throws ArgumentException for a name that is not
			// in TownArea.
			AotSafe.ForEach(townInteriorList.Keys,(string foreachkey)=>{
				floorName = ((int)Enum.Parse (typeof(TownMainConfig.TownArea), foreachkey));
		
				// The area id picks the setter and the table. Ids 1 and 2 use the one-area and
				// two-area setters on "Floor"; ids 3 and 4 use the same setters on "SmallFloor".
				switch (TownMainData.GetTownPartAreaId (floorName)) {
				case 1:
					townInteriorObj = TownOneAreaInteriorSetter.SetInterior (townContainerObj.transform, "Floor", foreachkey, TownMainData.GetTownInteriorMHouseItemId (floorName), TownMainData.GetTownInteriorLevel (floorName));
					// The slot with the same name as the key has its collider turned off, and the
					// placed interior's collider is turned on after the switch.
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 2:
					townInteriorObj = TownTwoAreaInteriorSetter.SetInterior (townContainerObj.transform, "Floor", foreachkey, TownMainData.GetTownInteriorMHouseItemId (floorName), TownMainData.GetTownInteriorLevel (floorName));
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 3:
					townInteriorObj = TownOneAreaInteriorSetter.SetInterior (townContainerObj.transform, "SmallFloor", foreachkey, TownMainData.GetTownInteriorMHouseItemId (floorName), TownMainData.GetTownInteriorLevel (floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 4:
					townInteriorObj = TownTwoAreaInteriorSetter.SetInterior (townContainerObj.transform, "SmallFloor", foreachkey, TownMainData.GetTownInteriorMHouseItemId (floorName), TownMainData.GetTownInteriorLevel (floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				default:
					break;
				}
		
				// Dictionary.Add throws ArgumentException if floorName is already present.
				setTownInteriorList.Add (floorName, townInteriorObj);
				townInteriorObj.GetComponent<Collider> ().enabled = true;
			});
		}
	
		//============================================================
		//  context	    ：ガーデン情報をセットする
		//  argument    ：townInteriorList
		//  return      ：void
		//  updatetime  :2015/01/29
		//=============================================================
		private void setGardenInterior (IDictionary townInteriorList)
		{
			Transform floorTableObj = null;
			Transform smallFloorTableObj = null;
	
			int floorName = 0;
			GameObject gardenInteriorObj = null;
	
			// Same flow as setTownInterior but on the garden container, with keys parsed as
			// GardenAndRoomArea. This method has no Clear; it relies on the fresh dictionary from
			// initTownDataObj.
			floorTableObj = gardenContainerObj.transform.FindChild ("Floor").transform;
			smallFloorTableObj = gardenContainerObj.transform.FindChild ("SmallFloor").transform;
	
			AotSafe.ForEach(townInteriorList.Keys,(string foreachkey)=>{
				floorName = ((int)Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), foreachkey));
		
				// The area id mapping is the same as for the town: 1 and 2 go on "Floor", 3 and 4
				// on "SmallFloor", with one-area setters for odd ids and two-area setters for even
				// ids.
				switch (TownMainData.GetGradenAreaId (floorName)) {
				case 1:
					gardenInteriorObj = TownOneAreaInteriorSetter.SetInterior (gardenContainerObj.transform, "Floor", foreachkey, TownMainData.GetGardenInteriorMHouseItemId (floorName), TownMainData.GetGardenInteriorLevel (floorName));
					// In the garden, the slot collider is set enabled, whereas the town and room
					// versions set it disabled.
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = true;
					break;
				case 2:
					gardenInteriorObj = TownTwoAreaInteriorSetter.SetInterior (gardenContainerObj.transform, "Floor", foreachkey, TownMainData.GetGardenInteriorMHouseItemId (floorName), TownMainData.GetGardenInteriorLevel (floorName));
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = true;
					break;
				case 3:
					gardenInteriorObj = TownOneAreaInteriorSetter.SetInterior (gardenContainerObj.transform, "SmallFloor", foreachkey, TownMainData.GetGardenInteriorMHouseItemId (floorName), TownMainData.GetGardenInteriorLevel (floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = true;
					break;
				case 4:
					gardenInteriorObj = TownTwoAreaInteriorSetter.SetInterior (gardenContainerObj.transform, "SmallFloor", foreachkey, TownMainData.GetGardenInteriorMHouseItemId (floorName), TownMainData.GetGardenInteriorLevel (floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = true;
					break;
				default:
					break;
				}
		
				setGardenInteriorList.Add (floorName, gardenInteriorObj);
				gardenInteriorObj.GetComponent<Collider> ().enabled = true;
			});
		}
	
		//============================================================
		//  context	    ：増築部屋情報をセットする
		//  argument    ：townInteriorList, roomNo
		//  return      ：void
		//  updatetime  :2015/01/14
		//=============================================================
		private void setRoomInterior (IDictionary townInteriorList, int roomNo)
		{
			Transform floorTableObj = null;
			Transform smallFloorTableObj = null;
	
			int floorName = 0;
			GameObject roomInteriorObj = null;
	
			// roomContainerObj[roomNo] must already exist, so makeRoomArea(roomNo) has to run
			// first.
			floorTableObj = roomContainerObj [roomNo].transform.FindChild ("Floor").transform;
			smallFloorTableObj = roomContainerObj [roomNo].transform.FindChild ("SmallFloor").transform;
	
			AotSafe.ForEach(townInteriorList.Keys,(string foreachkey)=>{
				floorName = ((int)Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), foreachkey));
		
				// Area ids and item data are looked up per room, using both roomNo and the parsed
				// area value.
				switch (TownMainData.GetRoomAreaId (roomNo, floorName)) {
				case 1:
					roomInteriorObj = TownOneAreaInteriorSetter.SetInterior (roomContainerObj [roomNo].transform, "Floor", foreachkey, TownMainData.GetRoomInteriorMHouseItemId (roomNo, floorName), TownMainData.GetRoomInteriorLevel (roomNo, floorName));
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 2:
					roomInteriorObj = TownTwoAreaInteriorSetter.SetInterior (roomContainerObj [roomNo].transform, "Floor", foreachkey, TownMainData.GetRoomInteriorMHouseItemId (roomNo, floorName), TownMainData.GetRoomInteriorLevel (roomNo, floorName));
					floorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 3:
					roomInteriorObj = TownOneAreaInteriorSetter.SetInterior (roomContainerObj [roomNo].transform, "SmallFloor", foreachkey, TownMainData.GetRoomInteriorMHouseItemId (roomNo, floorName), TownMainData.GetRoomInteriorLevel (roomNo, floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				case 4:
					roomInteriorObj = TownTwoAreaInteriorSetter.SetInterior (roomContainerObj [roomNo].transform, "SmallFloor", foreachkey, TownMainData.GetRoomInteriorMHouseItemId (roomNo, floorName), TownMainData.GetRoomInteriorLevel (roomNo, floorName));
					smallFloorTableObj.FindChild (foreachkey).GetComponent<Collider> ().enabled = false;
					break;
				default:
					break;
				}
		
				// Each room writes only into its own dictionary, so the same area key can appear
				// in different rooms.
				setRoomInteriorList [roomNo].Add (floorName, roomInteriorObj);
				roomInteriorObj.GetComponent<Collider> ().enabled = true;
			});
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（住人項目ノボタン）保持しておいたお友達sns_idを格納し、シーン遷移
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		public void ToMateHisRoomSoichi ()
		{
			// The sns id read in Awake is written back, so the next scene reads the same mate from
			// "town_mate_sns_id".
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			// PlayerPrefs.GetInt returns 0 when "m_route_id" was never saved.
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			// routeId indexes StageIdByRouteArray directly, so a route id outside that array
			// throws.
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.KsRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.KsRouteIdByStageId [1];
			}
			// The chosen route goes to "his_room_route_id", the key Awake resets to 0.
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			// Save is called here so the keys are flushed before the scene change starts.
			PlayerPrefs.Save ();
	
			// This fades out and then loads build index 36.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（住人項目Mボタン）
		//  return      ：void
		//=============================================================
		public void ToMateHisRoomBunta ()
		{
			// Same flow as the handler above, but the route is checked against
			// Config.KbRouteIdByStageId.
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.KbRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.KbRouteIdByStageId [1];
			}
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			PlayerPrefs.Save ();
	
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（住人項目Mボタン）
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		public void ToMateHisRoomChihiro ()
		{
			// Same flow as the handlers above, using Config.KcRouteIdByStageId for the route check
			// and fallback.
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.KcRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.KcRouteIdByStageId [1];
			}
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			PlayerPrefs.Save ();
	
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景処理（住人項目Mボタン）
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		public void ToMateHisRoomYusuke ()
		{
			// Same flow as the handlers above, using Config.SyRouteIdByStageId.
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.SyRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.SyRouteIdByStageId [1];
			}
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			PlayerPrefs.Save ();
	
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
		
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（住人項目Mボタン）
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		public void ToMateHisRoomDaisuke ()
		{
			// Same flow as the handlers above, using Config.AdRouteIdByStageId.
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.AdRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.AdRouteIdByStageId [1];
			}
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			PlayerPrefs.Save ();
	
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（住人項目Mボタン）
		//  return      ：void
		//  updatetime  ：2015/01/14
		//=============================================================
		public void ToMateHisRoomKazuto ()
		{
			// Same flow as the handlers above, using Config.HkRouteIdByStageId.
			PlayerPrefs.SetString ("town_mate_sns_id", MateSnsId);
			int routeId = PlayerPrefs.GetInt ("m_route_id");
			int stageId = Config.StageIdByRouteArray [routeId];
			//userのルートidが選択したgmainstoryルートと違う場合そのままだとこの先のストーリーが見られない。
			if (routeId != Config.HkRouteIdByStageId [stageId]) {
				//hisstoryのルートid取得groutestage
				routeId = Config.HkRouteIdByStageId [1];
			}
			PlayerPrefs.SetInt ("his_room_route_id", routeId);
			PlayerPrefs.Save ();
	
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (36);
		}
	
		//============================================================
		//  context	    ：マイタウ画面背景タッチ時処理（メイト一覧）
		//  return      ：void
		//  updatetime  :2015/01/14
		//=============================================================
		private void ToMateList ()
		{
			// A stored return scene is used once and then reset to -1, so later calls go to
			// MateList. For example, with ReturnScene 5, scene 5 loads and ReturnScene becomes -1.
			if (AppData.ReturnScene >= 1) {
				var doScene = AppData.ReturnScene;
				AppData.ReturnScene = -1;
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (doScene);
			} else {
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel ((int)Config.SceneList.MateList);
			}
	
		}
		
				
		//============================================================
		//  context	    ：マイタウ画面移動指アイコン表示
		//  return      ：void
		//  updatetime  ：2015/11/20
		//=============================================================
		public void DisplayMoveFingerIcon ()
		{
			// The finger prefab is parented under Anchor/MateMainLabel and placed at a fixed local
			// offset to the right.
			GameObject fingerIcon = (GameObject)Instantiate (Resources.Load (PATH_FINGER_IMG_RIGHT), Vector3.zero, Quaternion.identity);
			fingerIcon.layer = 0;
			fingerIcon.transform.parent = GameObject.Find ("Anchor/MateMainLabel").gameObject.transform;
			fingerIcon.transform.localPosition = new Vector3 (412.0f, -23.0f, -40.0f);
			fingerIcon.transform.localScale = new Vector3 (1, 1, 1.0f);
			fingerIcon.name = "FingerImgTownMainMate";
			//指アイコンに揺れるような動きを付ける
			RepeatObjectHandler repeatObj = fingerIcon.GetComponent<RepeatObjectHandler> ();
			// The swing start is copied after localPosition is set, so the swing begins from (412,
			// -23, -40).
			repeatObj.Vec3PositionStart = fingerIcon.transform.localPosition;
			repeatObj.IsSwing = true;
		}
		
		//============================================================
		//  context	    ：アバター自動チュートリアル終了後タウンメインのメイト部屋でメイトからのコメント表示
		//  return      ：void
		//  updatetime  ：2015/11/21
		//=============================================================
		public void DisplayTutorialTownMainMateComment ()
		{
			// The panel is placed under the object named Anchor, at the shared default
			// conversation position.
			GameObject charaConversationPanelObj = (GameObject)Instantiate (Resources.Load ("RequestMission/CharaConversationPanel"), Vector3.zero, Quaternion.identity);
			charaConversationPanelObj.layer = 0;
			charaConversationPanelObj.transform.parent = GameObject.Find ("Anchor").transform;
			charaConversationPanelObj.transform.localPosition = Config.CHARA_CONVERSATION_DEFUALT_POSITION;
			charaConversationPanelObj.transform.localScale = new Vector3 (1, 1, 1.0f);
			
			IDictionary tutorialMateRoomComment = TutorialCommentData.GetTutorialMateRoomComment ();
			
			// The comment data and the self user id are handed to the panel, which displays them.
			charaConversationPanelObj.GetComponent<CharaConversationController> ().SetParam (tutorialMateRoomComment, SelfUserId);
		}
		
		/// <summary>
		/// アイコンを左右に動かし続けるRepeatObjectHandlerコンポーネントをセット
		/// </summary>
		private void SetRepeatObjectHandler (GameObject iconObj)
		{
			// This sets Interval 5 and Distance 10, where the TownMainInterior version uses a
			// Distance of 5.
			iconObj.AddComponent<RepeatObjectHandler> ();
			iconObj.GetComponent<RepeatObjectHandler> ().Interval = 5.0f;
			iconObj.GetComponent<RepeatObjectHandler> ().Distance = 10.0f;
		}
		
	}
}
