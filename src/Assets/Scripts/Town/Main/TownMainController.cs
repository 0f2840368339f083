/*
 * Builds the living room's town, garden and extension-room containers from TownMainData. It keeps
 * an AreaSet per container holding its interiors, occupancy flags and area backgrounds, and
 * switches between interaction modes. Callers pick a mode with SetUpdateMode and apply it with
 * ChangeMode. Returning to Normal or Wall finishes a pending move or swap by sending its API
 * request, rebuilds occupancy from interiorList, passes it to each AreaManager and saves the free
 * areas to PlayerPrefs. Room containers are named RoomContainer_N and are found by that number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Town.Main
{
	/// <summary>
	/// タウンメイン(リビング)のコントローラー
	/// 街・庭・増築部屋にインテリアを並べ、移動・入れ替え・片付け・売却・ショップ/ストック/アイテムからの配置・壁紙変更のモードを切り替える
	/// </summary>
	public class TownMainController : MonoBehaviour
	{
		private const string ROOM_CONTAINER_PATH = "TownMain/RoomContainer";
		private const string ARROW_DOWN_PATH = "TownMain/ArrowDown";
		/// <summary>
		/// Horizontal spacing between extension rooms, and also how far the extend button shifts
		/// for each room.
		/// </summary>
		private const int ROOM_WIDTH = 854;

		// 移動・入れ替え・配置中のインテリア
		[NonSerialized]
		public GameObject ActionObject;
		// 増築部屋の数
		public int extendNum = 0;

		[NonSerialized]
		public GameObject townContainerObj;
		[NonSerialized]
		public GameObject gardenContainerObj;
		/// <summary>
		/// Indexed by room number in the order makeRoomArea creates the rooms.
		/// </summary>
		public List<GameObject> roomContainerObj = new List<GameObject>();

		// エリア番号 → インテリアが置かれているか(大フロア・小フロア)
		public Dictionary<int, bool> townFloorInteriorSetInfo = new Dictionary<int, bool>();
		/// <summary>
		/// These public dictionaries are the same instances the AreaSets hold, so a write through
		/// either path is seen by both.
		/// </summary>
		public Dictionary<int, bool> townSmallFloorInteriorSetInfo = new Dictionary<int, bool>();
		public Dictionary<int, bool> gardenFloorInteriorSetInfo = new Dictionary<int, bool>();
		public Dictionary<int, bool> gardenSmallFloorInteriorSetInfo = new Dictionary<int, bool>();
		public List<Dictionary<int, bool>> roomFloorInteriorSetInfo = new List<Dictionary<int, bool>>();
		public List<Dictionary<int, bool>> roomSmallFloorInteriorSetInfo = new List<Dictionary<int, bool>>();

		// エリア番号 → エリアの背景(AreaManager)
		public Dictionary<int, GameObject> townInteriorBackGround = new Dictionary<int, GameObject>();
		public Dictionary<int, GameObject> gardenInteriorBackGround = new Dictionary<int, GameObject>();
		public List<Dictionary<int, GameObject>> roomInteriorBackGround = new List<Dictionary<int, GameObject>>();

		// グレードアップ完了ポップアップを閉じる時に消すオブジェクト
		public List<GameObject> GradeUpFinishList = new List<GameObject>();

		/// <summary>
		/// コンテナ(街・庭・増築部屋)ごとの配置情報
		/// </summary>
		private class AreaSet
		{
			/// <summary>
			/// The Floor and SmallFloor children of this container are looked up by area name from
			/// areaType.
			/// </summary>
			public GameObject container;
			/// <summary>
			/// An enum whose names are the area object names and whose values are the area keys.
			/// </summary>
			public Type areaType;
			// area_category_type 1:庭 2:街 3:ルーム
			public int categoryType;
			public int roomNo;
			/// <summary>
			/// The same dictionary instances as the matching public fields.
			/// </summary>
			public Dictionary<int, bool> floorSetInfo;
			public Dictionary<int, bool> smallFloorSetInfo;
			public Dictionary<int, GameObject> backGround;
			// エリア番号 → 置かれているインテリア
			public Dictionary<int, GameObject> interiorList = new Dictionary<int, GameObject>();
		}

		/// <summary>
		/// Null until makeTownMain runs, and GetAllAreaSet returns an empty list until then.
		/// </summary>
		private AreaSet townSet;
		private AreaSet gardenSet;
		private List<AreaSet> roomSet = new List<AreaSet>();

		/// <summary>
		/// The requested mode; it differs from appliedMode between a SetUpdateMode call and the
		/// next ChangeMode.
		/// </summary>
		private TownMainConfig.UpdateMode updateMode = TownMainConfig.UpdateMode.Normal;
		// ChangeModeで画面に反映済みのモード
		private TownMainConfig.UpdateMode appliedMode = TownMainConfig.UpdateMode.Normal;
		// 移動・入れ替えを始めた時のインテリアの場所
		private string actionBeforeContainer = string.Empty;
		private string actionBeforeFloor = string.Empty;
		/// <summary>
		/// Kept so that ChangeInterior can disable this floor's collider and FinishChangeInterior
		/// can re-enable it.
		/// </summary>
		private Transform actionBeforeFloorTrans;

		private TownMainData TownMainData;
		private TownOneAreaInteriorSetter TownOneAreaInteriorSetter;
		private TownTwoAreaInteriorSetter TownTwoAreaInteriorSetter;
		private TownWallInteriorSetter TownWallInteriorSetter;
		private TownSkySetter TownSkySetter;
		private TownComboAnimationSetter TownComboSetter;

		private void Awake()
		{
			TownOneAreaInteriorSetter = gameObject.GetComponent<TownOneAreaInteriorSetter>();
			TownTwoAreaInteriorSetter = gameObject.GetComponent<TownTwoAreaInteriorSetter>();
			TownWallInteriorSetter = gameObject.GetComponent<TownWallInteriorSetter>();
			TownSkySetter = gameObject.GetComponent<TownSkySetter>();
			TownComboSetter = gameObject.GetComponent<TownComboAnimationSetter>();
			// Found by object name, so a TownMainData object must exist when this Awake runs.
			TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
		}

		#region モード
		public TownMainConfig.UpdateMode GetUpdateMode()
		{
			return updateMode;
		}

		public void SetUpdateMode(TownMainConfig.UpdateMode mode)
		{
			updateMode = mode;
		}

		/// <summary>
		/// SetUpdateModeで指定したモードを画面に反映する
		/// 通常モードに戻る時は、移動・入れ替えの結果を保存する
		/// </summary>
		/// <param name="interiorObj">モードの対象になるインテリア</param>
		public void ChangeMode(GameObject interiorObj)
		{
			// The mode shown until now decides which pending action must be finished.
			TownMainConfig.UpdateMode beforeMode = appliedMode;
			appliedMode = updateMode;

			if (updateMode == TownMainConfig.UpdateMode.Normal || updateMode == TownMainConfig.UpdateMode.Wall) {
				// A move is saved only when an interior is passed; a swap is finished even with
				// null, which still re-enables the source floor's collider.
				if (beforeMode == TownMainConfig.UpdateMode.Move && interiorObj != null) {
					FinishMoveInterior(interiorObj);
				} else if (beforeMode == TownMainConfig.UpdateMode.Change) {
					FinishChangeInterior(interiorObj);
				}
				if (ActionObject != null && ActionObject.transform.FindChild("ArrowDown") != null) {
					Destroy(ActionObject.transform.FindChild("ArrowDown").gameObject);
				}
				ActionObject = null;
				// Order matters here: occupancy is rebuilt first, because both the background
				// update and the free-area save read the rebuilt flags.
				RebuildAreaInfo();
				setAreaInteriorInfo();
				saveFreeAreaInfo();
			} else {
				ActionObject = interiorObj;
				// Adds at most one arrow per interior, even when ChangeMode is called again on the
				// same object.
				if (ActionObject != null && ActionObject.transform.FindChild("ArrowDown") == null) {
					GameObject arrow = (GameObject)Instantiate(Resources.Load(ARROW_DOWN_PATH), Vector3.zero, Quaternion.identity);
					arrow.name = "ArrowDown";
					arrow.layer = ActionObject.layer;
					arrow.transform.parent = ActionObject.transform;
					// Places the arrow 120 units above the interior and in front of it.
					arrow.transform.localPosition = new Vector3(0, 120, -20);
					arrow.transform.localScale = Vector3.one;
				}
			}
			// Runs in both branches, so colliders, dragging and backgrounds always match the newly
			// applied mode.
			SetInteriorState();
			SetBackGroundMode();
		}

		/// <summary>
		/// モードに合わせてインテリアのタッチ・ドラッグを切り替える
		/// </summary>
		private void SetInteriorState()
		{
			// In Normal and Wall modes every interior can be tapped; otherwise only ActionObject
			// responds. It can be dragged in every edit mode except Change, where the target is
			// chosen by tapping a floor.
			bool isNormal = (updateMode == TownMainConfig.UpdateMode.Normal || updateMode == TownMainConfig.UpdateMode.Wall);
			bool isDrag = (updateMode != TownMainConfig.UpdateMode.Change) && !isNormal;
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				foreach (GameObject interior in areaSet.interiorList.Values) {
					if (interior != null && interior != ActionObject) {
						interior.GetComponent<Collider>().enabled = isNormal;
						interior.GetComponent<DragDropInterior>().enabled = false;
					}
				}
			}
			if (ActionObject != null) {
				ActionObject.GetComponent<Collider>().enabled = true;
				ActionObject.GetComponent<DragDropInterior>().enabled = isDrag;
			}
		}

		/// <summary>
		/// モードに合わせてエリアの背景(置ける・置けない)を表示する
		/// </summary>
		private void SetBackGroundMode()
		{
			// Set to 0 when nothing is being acted on.
			int actionAreaId = (ActionObject != null) ? ActionObject.GetComponent<DragDropInterior>().AreaId : 0;
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				foreach (GameObject backGround in areaSet.backGround.Values) {
					AreaManager areaManager = backGround.GetComponent<AreaManager>();
					areaManager.AreaId = actionAreaId;
					switch (updateMode) {
					case TownMainConfig.UpdateMode.Move:
						areaManager.MovaModeBackGround();
						break;
					case TownMainConfig.UpdateMode.Change:
						areaManager.ChangeModeBackGround();
						break;
					case TownMainConfig.UpdateMode.Trial:
						areaManager.TrialModeBackGround();
						break;
					case TownMainConfig.UpdateMode.Item:
					case TownMainConfig.UpdateMode.Stock:
						areaManager.ItemModeBackGround();
						break;
					default:
						areaManager.NormalModeBackGround();
						break;
					}
				}
			}
		}
		#endregion

		#region タウンの生成
		/// <summary>
		/// タウンメイン生成(TownMainDataのTOWNメインAPI受信後に呼ばれる)
		/// </summary>
		private void makeTownMain()
		{
			// Runs only once; later calls return because townContainerObj is already set.
			if (townContainerObj != null) {
				return;
			}
			townContainerObj = GameObject.Find("TownContainer").gameObject;
			gardenContainerObj = GameObject.Find("GardenContainer").gameObject;
			// The town is category 2 and the garden is category 1, both with room number 0.
			townSet = InitAreaSet(townContainerObj, typeof(TownMainConfig.TownArea), 2, 0,
			                      townFloorInteriorSetInfo, townSmallFloorInteriorSetInfo, townInteriorBackGround);
			gardenSet = InitAreaSet(gardenContainerObj, typeof(TownMainConfig.GardenAndRoomArea), 1, 0,
			                        gardenFloorInteriorSetInfo, gardenSmallFloorInteriorSetInfo, gardenInteriorBackGround);
			SetAreaInterior(townSet, TownMainData.GetTownPartsData());
			SetAreaInterior(gardenSet, TownMainData.GetGardenPartsData());

			extendNum = TownMainData.GetExtendeNum();
			// Rooms are built in order, so each roomSet index equals its room number.
			for (int roomNo = 0; roomNo < extendNum; roomNo++) {
				makeRoomArea(roomNo);
				SetAreaInterior(roomSet[roomNo], TownMainData.GetRoomPartsData(roomNo));
			}
			GameObject extendButton = GameObject.Find("ExtendBtn");
			// Shifts the button one room width per room; for example, 2 rooms move it 1708 to the
			// right.
			extendButton.transform.localPosition += new Vector3(ROOM_WIDTH * extendNum, 0, 0);

			// コンボのアニメーション
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				// Each container gets two combo passes, one using the Furniture value and one
				// using the Wall value as the area ID.
				StartCoroutine(TownComboSetter.CheckTownCombo(areaSet.container.name, (int)TownMainConfig.ObjAttribute.Furniture));
				StartCoroutine(TownComboSetter.CheckTownCombo(areaSet.container.name, (int)TownMainConfig.ObjAttribute.Wall));
			}

			GameObject.Find("TownAvatarController").SendMessage("finishTownMainInit");
			TownSkySetter.SetSky();
			TownWallInteriorSetter.SetWallAll(extendNum);

			RebuildAreaInfo();
			setAreaInteriorInfo();
			saveFreeAreaInfo();
			// Applies Normal mode with no interior, so colliders and backgrounds start in their
			// normal state.
			ChangeMode(null);

			// ショップ・ストックボックス・アイテムから選んだインテリアや壁紙があれば配置する(配置したらモードが変わる)
			gameObject.SendMessage("CheckShopItemData");
			// The stock and item checks run only while the mode is still Normal, so once one
			// source changes the mode the later sources are skipped.
			if (updateMode == TownMainConfig.UpdateMode.Normal) {
				gameObject.SendMessage("CheckStockItemData");
			}
			if (updateMode == TownMainConfig.UpdateMode.Normal) {
				gameObject.SendMessage("CheckItemData");
			}
		}

		/// <summary>
		/// コンテナのエリア・背景を取得して配置情報を初期化する
		/// </summary>
		private AreaSet InitAreaSet(GameObject container, Type areaType, int categoryType, int roomNo,
		                            Dictionary<int, bool> floorSetInfo, Dictionary<int, bool> smallFloorSetInfo, Dictionary<int, GameObject> backGround)
		{
			AreaSet areaSet = new AreaSet();
			areaSet.container = container;
			areaSet.areaType = areaType;
			areaSet.categoryType = categoryType;
			areaSet.roomNo = roomNo;
			areaSet.floorSetInfo = floorSetInfo;
			areaSet.smallFloorSetInfo = smallFloorSetInfo;
			areaSet.backGround = backGround;
			foreach (string areaName in Enum.GetNames(areaType)) {
				int areaKey = (int)Enum.Parse(areaType, areaName);
				// Area names starting with "s" are small-floor areas and are looked up under
				// SmallFloor.
				bool isSmall = areaName.StartsWith("s");
				Transform area = container.transform.FindChild(isSmall ? "SmallFloor" : "Floor").FindChild(areaName);
				// Both flags are reset for every key, whatever the floor kind, because later code
				// indexes both dictionaries by every key.
				floorSetInfo[areaKey] = false;
				smallFloorSetInfo[areaKey] = false;
				backGround[areaKey] = area.FindChild(isSmall ? "InteriorSFloorBackGround" : "InteriorFloorBackGround").gameObject;
			}
			return areaSet;
		}

		/// <summary>
		/// 増築部屋のコンテナを生成
		/// </summary>
		private void makeRoomArea(int roomNo)
		{
			GameObject roomContainer = (GameObject)Instantiate(Resources.Load(ROOM_CONTAINER_PATH), Vector3.zero, Quaternion.identity);
			roomContainer.name = "RoomContainer_" + roomNo;
			roomContainer.transform.parent = GameObject.Find("InteriorArea").gameObject.transform;
			// x is 1708 plus 854 times roomNo; for example, room 1 sits at 2562.
			roomContainer.transform.localPosition = new Vector3(1708 + (ROOM_WIDTH * roomNo), -90.0f, 0.0f);
			roomContainer.transform.localScale = Vector3.one;
			roomContainerObj.Add(roomContainer);
			roomFloorInteriorSetInfo.Add(new Dictionary<int, bool>());
			roomSmallFloorInteriorSetInfo.Add(new Dictionary<int, bool>());
			roomInteriorBackGround.Add(new Dictionary<int, GameObject>());
			// The new dictionaries are added first, so this AreaSet shares the entries at index
			// roomNo of the public lists.
			roomSet.Add(InitAreaSet(roomContainer, typeof(TownMainConfig.GardenAndRoomArea), 3, roomNo,
			                        roomFloorInteriorSetInfo[roomNo], roomSmallFloorInteriorSetInfo[roomNo], roomInteriorBackGround[roomNo]));
		}

		/// <summary>
		/// コンテナにAPIで受け取ったインテリアを並べる
		/// </summary>
		private void SetAreaInterior(AreaSet areaSet, IDictionary interiorList)
		{
			if (interiorList == null) {
				return;
			}
			foreach (string areaName in interiorList.Keys) {
				// Keys are area names, and each must exist both in areaType and in the parts list,
				// otherwise Parse or the indexer throws.
				int areaKey = (int)Enum.Parse(areaSet.areaType, areaName);
				stTownPartsList parts = GetPartsList(areaSet)[areaKey];
				string floorType = (parts.area_id >= 3) ? "SmallFloor" : "Floor";
				GameObject interiorObj;
				// Area IDs 2 and 4 are two-cell interiors and 1 and 3 are one-cell; 3 and 4 go on
				// the small floor.
				if (parts.area_id == 2 || parts.area_id == 4) {
					interiorObj = TownTwoAreaInteriorSetter.SetInterior(areaSet.container.transform, floorType, areaName, parts.m_house_item_id, parts.level, parts.category_id);
				} else {
					interiorObj = TownOneAreaInteriorSetter.SetInterior(areaSet.container.transform, floorType, areaName, parts.m_house_item_id, parts.level, parts.category_id);
				}
				SetInteriorObjectData(areaSet, interiorObj, areaKey);
			}
		}
		#endregion

		#region インテリアの配置情報
		public void UpdateTownInteriorObjectData(GameObject interiorObj, int areaKey)
		{
			SetInteriorObjectData(townSet, interiorObj, areaKey);
		}

		public void UpdateGardenInteriorObjectData(GameObject interiorObj, int areaKey)
		{
			SetInteriorObjectData(gardenSet, interiorObj, areaKey);
		}

		public void UpdateRoomInteriorObjectData(GameObject interiorObj, int areaKey, int roomNo)
		{
			SetInteriorObjectData(roomSet[roomNo], interiorObj, areaKey);
		}

		/// <summary>
		/// インテリアをエリアに登録する(データがあればエリアIDと家具IDをデータから)
		/// </summary>
		private void SetInteriorObjectData(AreaSet areaSet, GameObject interiorObj, int areaKey)
		{
			Dictionary<int, stTownPartsList> partsList = GetPartsList(areaSet);
			if (partsList != null && partsList.ContainsKey(areaKey)) {
				DragDropInterior dragDropInterior = interiorObj.GetComponent<DragDropInterior>();
				dragDropInterior.AreaId = partsList[areaKey].area_id;
				// With no parts data for the key, the interior keeps its existing AreaId and
				// MHouseItemId.
				dragDropInterior.MHouseItemId = partsList[areaKey].m_house_item_id;
			}
			// Replaces any interior already registered at this key.
			areaSet.interiorList[areaKey] = interiorObj;
		}

		/// <summary>
		/// インテリアを移動・入れ替えした時のエリア情報の更新
		/// (beforeContainerのbeforeFloorにあったインテリアがafterFloorへ、afterFloorにあったものはbeforeFloorへ)
		/// </summary>
		public void UpdateAreaInfo(string beforeContainer, string beforeFloor, Transform afterFloor)
		{
			AreaSet beforeSet = GetAreaSet(beforeContainer);
			// A floor's grandparent is its container: floor, then Floor or SmallFloor, then the
			// container.
			AreaSet afterSet = GetAreaSet(afterFloor.parent.transform.parent.name);
			int beforeKey = (int)Enum.Parse(beforeSet.areaType, beforeFloor);
			int afterKey = (int)Enum.Parse(afterSet.areaType, afterFloor.name);
			// Dropping onto the same container and area changes nothing.
			if (beforeSet == afterSet && beforeKey == afterKey) {
				return;
			}
			GameObject moveInterior = beforeSet.interiorList.ContainsKey(beforeKey) ? beforeSet.interiorList[beforeKey] : null;
			GameObject otherInterior = afterSet.interiorList.ContainsKey(afterKey) ? afterSet.interiorList[afterKey] : null;
			// Handles the case where both lookups return the same object, so it is not put back at
			// the old key.
			if (otherInterior == moveInterior) {
				otherInterior = null;
			}
			// Both keys are removed before anything is added, so Add cannot meet an existing key.
			// Example: A at town key 2 and B at key 5 end up with A at key 5 and B at key 2.
			beforeSet.interiorList.Remove(beforeKey);
			afterSet.interiorList.Remove(afterKey);
			if (moveInterior != null) {
				afterSet.interiorList.Add(afterKey, moveInterior);
			}
			if (otherInterior != null) {
				beforeSet.interiorList.Add(beforeKey, otherInterior);
			}
			RebuildAreaInfo();
		}

		/// <summary>
		/// 購入・ストックから置いたインテリアのエリア情報の更新(仮置きした場所を空ける)
		/// </summary>
		public void UpdateAreaInfoInteriorBuy(string beforeContainer, string beforeFloor, Transform afterFloor)
		{
			RebuildAreaInfo();
		}

		/// <summary>
		/// エリアにインテリアが置かれた・無くなった時の空きエリア情報の更新
		/// </summary>
		public void UpdateFreeAreaInfo(GameObject floorObj, bool isSet)
		{
			// Occupancy is rebuilt first, then the flag set below overrides the InteriorSetFlg
			// just rebuilt for this one area.
			RebuildAreaInfo();
			// 背景はAreaManagerが名前を変えるので、登録した背景から引く
			AreaSet areaSet = GetAreaSet(floorObj.transform.parent.transform.parent.name);
			areaSet.backGround[(int)Enum.Parse(areaSet.areaType, floorObj.name)].GetComponent<AreaManager>().InteriorSetFlg = isSet;
		}

		/// <summary>
		/// 各エリアの背景にインテリアが置かれているかを伝える
		/// </summary>
		public void setAreaInteriorInfo()
		{
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				foreach (int areaKey in areaSet.backGround.Keys) {
					// An area counts as occupied when either floor kind is in use at that key.
					areaSet.backGround[areaKey].GetComponent<AreaManager>().InteriorAreaSetFlg =
						areaSet.floorSetInfo[areaKey] || areaSet.smallFloorSetInfo[areaKey];
				}
			}
		}

		/// <summary>
		/// 1マス・2マスのインテリアを置ける空きエリアを保存する(無ければ"0")
		/// </summary>
		public void saveFreeAreaInfo()
		{
			// Each value is an area name, or "0" when no space is free; sizes 1 and 2 are saved
			// for both floor kinds.
			PlayerPrefs.SetString("free_floor_one_area", SearchFreeArea(false, 1));
			PlayerPrefs.SetString("free_floor_two_area", SearchFreeArea(false, 2));
			PlayerPrefs.SetString("free_sfloor_one_area", SearchFreeArea(true, 1));
			PlayerPrefs.SetString("free_sfloor_two_area", SearchFreeArea(true, 2));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// 空きエリア名を街、庭、増築部屋の順に探す
		/// </summary>
		private string SearchFreeArea(bool isSmall, int size)
		{
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				Dictionary<int, bool> setInfo = isSmall ? areaSet.smallFloorSetInfo : areaSet.floorSetInfo;
				// Enum.GetNames returns names in value order, so the lowest free key in each
				// container wins.
				foreach (string areaName in Enum.GetNames(areaSet.areaType)) {
					if (areaName.StartsWith("s") != isSmall) {
						continue;
					}
					int areaKey = (int)Enum.Parse(areaSet.areaType, areaName);
					// A two-cell interior also needs the next key on the same floor kind; for
					// example, keys 3 and 4 both free returns the name of key 3.
					if (size == 2 && !Enum.IsDefined(areaSet.areaType, areaKey + 1)) {
						continue;
					}
					if (size == 2 && Enum.GetName(areaSet.areaType, areaKey + 1).StartsWith("s") != isSmall) {
						continue;
					}
					if (!setInfo[areaKey] && (size == 1 || !setInfo[areaKey + 1])) {
						return areaName;
					}
				}
			}
			return "0";
		}

		/// <summary>
		/// 登録されたインテリアから、エリアの使用状況を作り直す
		/// </summary>
		private void RebuildAreaInfo()
		{
			foreach (AreaSet areaSet in GetAllAreaSet()) {
				// Iterates over a copy of the keys because values are written during the loop.
				foreach (int areaKey in new List<int>(areaSet.floorSetInfo.Keys)) {
					areaSet.floorSetInfo[areaKey] = false;
					areaSet.smallFloorSetInfo[areaKey] = false;
					// The flag comes from whether an interior is registered at this key, whatever
					// its size.
					areaSet.backGround[areaKey].GetComponent<AreaManager>().InteriorSetFlg = areaSet.interiorList.ContainsKey(areaKey);
				}
				foreach (int areaKey in areaSet.interiorList.Keys) {
					int areaId = areaSet.interiorList[areaKey].GetComponent<DragDropInterior>().AreaId;
					Dictionary<int, bool> setInfo = (areaId >= 3) ? areaSet.smallFloorSetInfo : areaSet.floorSetInfo;
					setInfo[areaKey] = true;
					// A two-cell interior also marks the next key if that key exists; for example,
					// area ID 2 at key 4 marks keys 4 and 5.
					if ((areaId == 2 || areaId == 4) && setInfo.ContainsKey(areaKey + 1)) {
						setInfo[areaKey + 1] = true;
					}
				}
			}
		}
		#endregion

		#region ポップアップ・ショップ・ストック・アイテムからの操作
		/// <summary>
		/// インテリアの移動を始める
		/// </summary>
		public void MoveInterior(GameObject interiorObj)
		{
			// Records the starting place before the mode changes so FinishMoveInterior can compare
			// against it.
			SetActionBefore(interiorObj);
			SetUpdateMode(TownMainConfig.UpdateMode.Move);
			ChangeMode(interiorObj);
		}

		/// <summary>
		/// インテリアの入れ替えを始める(入れ替え先のフロアをタップする)
		/// </summary>
		public void ChangeInterior(GameObject interiorObj)
		{
			SetActionBefore(interiorObj);
			// Disables the source floor's collider so it cannot be picked as the swap target;
			// FinishChangeInterior re-enables it.
			actionBeforeFloorTrans.GetComponent<Collider>().enabled = false;
			SetUpdateMode(TownMainConfig.UpdateMode.Change);
			ChangeMode(interiorObj);
		}

		/// <summary>
		/// ショップの体験インテリアを置く
		/// </summary>
		public void TraialInterior(GameObject interiorObj)
		{
			SetUpdateMode(TownMainConfig.UpdateMode.Trial);
			ChangeMode(interiorObj);
		}

		/// <summary>
		/// アイテムから選んだインテリアを置く
		/// </summary>
		public void ItemInteriorSet(GameObject interiorObj)
		{
			SetUpdateMode(TownMainConfig.UpdateMode.Item);
			ChangeMode(interiorObj);
		}

		/// <summary>
		/// ストックボックスから選んだインテリアを置く
		/// </summary>
		public void StockInteriorSet(GameObject interiorObj)
		{
			SetUpdateMode(TownMainConfig.UpdateMode.Stock);
			ChangeMode(interiorObj);
		}

		/// <summary>
		/// 壁紙の変更確認中にする
		/// </summary>
		public void ItemWallSet(GameObject wallObj)
		{
			SetUpdateMode(TownMainConfig.UpdateMode.Wall);
			ChangeMode(wallObj);
		}

		/// <summary>
		/// 選んだ壁紙を試しに貼り、壁紙の変更確認を始める
		/// </summary>
		/// <param name="wallCategory">1:庭 2:リビング 3:増築部屋 4:空</param>
		public void ChangeWallProc(int wallCategory, int mHouseItemId)
		{
			switch (wallCategory) {
			case 1:
				TownWallInteriorSetter.SetGardenWall(mHouseItemId);
				break;
			case 2:
				TownWallInteriorSetter.SetLivingWall(mHouseItemId);
				break;
			case 3:
				TownWallInteriorSetter.SetExtendLivingWall(extendNum, mHouseItemId);
				break;
			case 4:
				TownSkySetter.SetSky(mHouseItemId);
				break;
			}
			// After the trial wall is applied, pending item data is checked again.
			gameObject.SendMessage("CheckItemData");
		}

		/// <summary>
		/// 試しに貼った壁紙を元に戻す
		/// </summary>
		public void SetBeforeWall(int wallCategory)
		{
			switch (wallCategory) {
			case 1:
				TownWallInteriorSetter.SetGardenWall(TownMainData.GardenWallMHouseItemID);
				break;
			case 2:
				TownWallInteriorSetter.SetLivingWall(TownMainData.TownWallMHouseItemID);
				break;
			case 3:
				TownWallInteriorSetter.SetExtendLivingWallDefault(extendNum);
				break;
			case 4:
				TownSkySetter.SetSky();
				break;
			}
		}

		/// <summary>
		/// インテリアを倉庫に戻す
		/// </summary>
		public void PutInterior(GameObject floorObj)
		{
			AreaSet areaSet = GetAreaSet(floorObj.transform.parent.transform.parent.name);
			Transform floorTrans = floorObj.transform;
			// The request is built before the local removal because the IDs are read from the
			// floor's current data.
			TownMainData.RequestTownPartsSetApi(TownMainData.GetInteriorUTownPartsStatusId(floorTrans), floorTrans.name,
			                                    TownMainConfig.PutMode.put_off, areaSet.categoryType, areaSet.roomNo, string.Empty);
			RemoveInterior(areaSet, floorTrans);
		}

		/// <summary>
		/// インテリアを売る
		/// </summary>
		public void SellInterior(GameObject floorObj)
		{
			AreaSet areaSet = GetAreaSet(floorObj.transform.parent.transform.parent.name);
			Transform floorTrans = floorObj.transform;
			// The parts ID is read before RemoveInterior deletes the floor's data.
			TownMainData.RequestTownPartsDeleteApi(TownMainData.GetInteriorUTownPartsId(floorTrans), areaSet.categoryType, areaSet.roomNo);
			RemoveInterior(areaSet, floorTrans);
		}

		/// <summary>
		/// 部屋を増築する(おうち拡張API成功後)
		/// </summary>
		public void ExtendRoom()
		{
			// The new room's number is the count before the increment; with 2 rooms, the new room
			// is number 2.
			int roomNo = extendNum;
			TownMainData.CountUpExtendeNum();
			extendNum = TownMainData.GetExtendeNum();
			makeRoomArea(roomNo);
			// The room's wall is shown only if the wall list has a non-null entry for it.
			if (roomNo < TownWallInteriorSetter.TownRoomWallObjectlist.Length && TownWallInteriorSetter.TownRoomWallObjectlist[roomNo] != null) {
				TownWallInteriorSetter.TownRoomWallObjectlist[roomNo].SetActive(true);
			}
			GameObject extendButton = GameObject.Find("ExtendBtn");
			// Each extension shifts the button by one more room width.
			extendButton.transform.localPosition += new Vector3(ROOM_WIDTH, 0, 0);
			RebuildAreaInfo();
			setAreaInteriorInfo();
			saveFreeAreaInfo();
		}
		#endregion

		#region 移動・入れ替えの保存
		private void SetActionBefore(GameObject interiorObj)
		{
			// The floor is the interior's parent, and the container is the floor's grandparent.
			actionBeforeFloorTrans = interiorObj.transform.parent;
			actionBeforeFloor = actionBeforeFloorTrans.name;
			actionBeforeContainer = actionBeforeFloorTrans.parent.transform.parent.name;
		}

		/// <summary>
		/// 移動したインテリアのデータを更新し、パーツ配置変更APIを呼ぶ
		/// </summary>
		private void FinishMoveInterior(GameObject interiorObj)
		{
			Transform afterFloor = interiorObj.transform.parent;
			string afterContainer = afterFloor.parent.transform.parent.name;
			// An interior dropped back where it started needs no data change and no request.
			if (afterContainer == actionBeforeContainer && afterFloor.name == actionBeforeFloor) {
				return;
			}
			AreaSet beforeSet = GetAreaSet(actionBeforeContainer);
			AreaSet afterSet = GetAreaSet(afterContainer);
			// Local data is updated first, so the IDs read from afterFloor below refer to the
			// moved interior. The category types and room numbers are sent in after, then before
			// order.
			TownMainData.UpdateMoveInteriorData(actionBeforeContainer, actionBeforeFloor, afterFloor);
			TownMainData.RequestTownPartsMoveApi(TownMainData.GetInteriorUTownPartsId(afterFloor),
			                                     TownMainData.GetInteriorUTownPartsStatusId(afterFloor),
			                                     afterFloor.name,
			                                     new int[] { afterSet.categoryType, beforeSet.categoryType },
			                                     new int[] { afterSet.roomNo, beforeSet.roomNo });
		}

		/// <summary>
		/// 入れ替えた2つのインテリアのパーツ配置変更APIを呼ぶ(データはDragDropFloorが入れ替え済み)
		/// </summary>
		private void FinishChangeInterior(GameObject interiorObj)
		{
			// Re-enabled first, even when no request is sent.
			actionBeforeFloorTrans.GetComponent<Collider>().enabled = true;
			// Nothing is sent when there is no target, when the target is the action object
			// itself, or when the action object is still on its original floor.
			if (interiorObj == null || ActionObject == null || interiorObj == ActionObject
			    || ActionObject.transform.parent == actionBeforeFloorTrans) {
				return;
			}
			// Floors of both objects after the swap; their data has already been exchanged, so
			// each ID is read from its new floor.
			Transform[] floors = new Transform[] { ActionObject.transform.parent, interiorObj.transform.parent };
			int[] uTownPartsId = new int[2];
			int[] uTownPartsStatusId = new int[2];
			string[] floorName = new string[2];
			int[] containerId = new int[2];
			int[] openTownNumber = new int[2];
			for (int i = 0; i < 2; i++) {
				AreaSet areaSet = GetAreaSet(floors[i].parent.transform.parent.name);
				uTownPartsId[i] = TownMainData.GetInteriorUTownPartsId(floors[i]);
				uTownPartsStatusId[i] = TownMainData.GetInteriorUTownPartsStatusId(floors[i]);
				floorName[i] = floors[i].name;
				containerId[i] = areaSet.categoryType;
				openTownNumber[i] = areaSet.roomNo;
			}
			TownMainData.RequestTownPartsChangeApi(uTownPartsId, uTownPartsStatusId, floorName, containerId, openTownNumber);
		}

		/// <summary>
		/// 片付け・売却したインテリアをエリアとデータから除く
		/// </summary>
		private void RemoveInterior(AreaSet areaSet, Transform floorTrans)
		{
			TownMainData.DeletePartsData(floorTrans);
			// The area key is parsed from the floor's name.
			areaSet.interiorList.Remove((int)Enum.Parse(areaSet.areaType, floorTrans.name));
			RebuildAreaInfo();
			setAreaInteriorInfo();
			saveFreeAreaInfo();
		}
		#endregion

		#region コンテナ
		private AreaSet GetAreaSet(string containerName)
		{
			if (containerName == townContainerObj.name) {
				return townSet;
			} else if (containerName == gardenContainerObj.name) {
				return gardenSet;
			}
			// Takes the number after the 14-character prefix; for example, RoomContainer_3 gives
			// roomSet[3].
			return roomSet[Convert.ToInt32(containerName.Substring(14))];
		}

		private List<AreaSet> GetAllAreaSet()
		{
			List<AreaSet> areaSetList = new List<AreaSet>();
			// The order town, garden, then rooms is also the search order used by SearchFreeArea.
			if (townSet != null) {
				areaSetList.Add(townSet);
				areaSetList.Add(gardenSet);
				areaSetList.AddRange(roomSet);
			}
			return areaSetList;
		}

		private Dictionary<int, stTownPartsList> GetPartsList(AreaSet areaSet)
		{
			// Picks the source list by comparing object references with the stored sets.
			if (areaSet == townSet) {
				return TownMainData.GetTownPartsList();
			} else if (areaSet == gardenSet) {
				return TownMainData.GetGardenPartsList();
			}
			return TownMainData.GetRoomPartsList(areaSet.roomNo);
		}
		#endregion
	}
}
