/*
 * Finds interiors sharing a combo ID in the town, garden or a room container, and places one combo
 * animation on the lowest-keyed area of each combo. Per-container dictionaries map every area key
 * in a combo to the name of the area that holds the animation, so ResetComboAnimation can find all
 * members and remove it. Parts data is fetched by reflection from the BaseDataAccess component on
 * TownMainData. Containers other than TownContainer and GardenContainer are read as
 * RoomContainer_N, with N taken after the first 14 characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Town;

/// <summary>
/// 同じコンボIDのインテリアを並べた時のコンボアニメーションを設定するクラスです。
/// (自分のタウンと、仲間のタウンで使う)
/// </summary>
public class TownComboAnimationSetter : MonoBehaviour
{
	private const string COMBO_ANIMATION_PATH = "TownMain/ComboAnimation";
	private const string COMBO_ANIMATION_NAME = "ComboAnimation";
	/// <summary>
	/// Sets the size of roomComboAreaKey, so valid room numbers are 0 to 3.
	/// </summary>
	private const int ROOM_MAX = 4;

	// エリア番号 → そのエリアが属するコンボのアニメーションを置いたエリア名
	public Dictionary<int, string> townComboAreaKey = new Dictionary<int, string>();
	public Dictionary<int, string> gardenComboAreaKey = new Dictionary<int, string>();
	/// <summary>
	/// The slots are filled in Awake and are null before it runs.
	/// </summary>
	public Dictionary<int, string>[] roomComboAreaKey = new Dictionary<int, string>[ROOM_MAX];

	private void Awake()
	{
		for (int i = 0; i < ROOM_MAX; i++) {
			roomComboAreaKey[i] = new Dictionary<int, string>();
		}
	}

	/// <summary>
	/// コンテナのフロア(areaId 1,2:大フロア 3,4:小フロア)に並んだインテリアのコンボをチェックし、アニメーションを設定する
	/// </summary>
	public IEnumerator CheckTownCombo(string containerName, int areaId)
	{
		// インテリアの配置を待つ
		yield return null;

		// Read one frame after the call so that interiors placed in the same frame are included.
		Dictionary<int, stTownPartsList> partsList = GetPartsList(containerName);
		if (partsList == null) {
			yield break;
		}
		Dictionary<int, string> comboAreaKey = GetComboAreaKey(containerName);
		// Area IDs 3 and 4 are small floors; only parts on the same floor kind as the argument are
		// checked.
		bool isSmallFloor = areaId >= 3;
		List<int> keys = new List<int>(partsList.Keys);
		// Sorted so that the lowest key of each combo is visited first and receives the animation.
		keys.Sort();
		Dictionary<int, string> comboStartArea = new Dictionary<int, string>();
		foreach (int key in keys) {
			stTownPartsList parts = partsList[key];
			// Skips parts without a combo (0 or less) and parts on the other floor kind.
			if (parts.combo_id <= 0 || (parts.area_id >= 3) != isSmallFloor) {
				continue;
			}
			string areaName = GetAreaName(containerName, key);
			// 一番左のエリアにアニメーションを置く
			if (!comboStartArea.ContainsKey(parts.combo_id)) {
				// Example: keys 2, 3 and 5 with combo 7. Key 2 comes first and gets the animation,
				// then keys 3 and 5 map to key 2's area name.
				comboStartArea.Add(parts.combo_id, areaName);
				SetTownComboAnimation(containerName, parts.area_id, parts.combo_id, areaName);
			}
			// Overwrites any earlier entry for this key.
			comboAreaKey[key] = comboStartArea[parts.combo_id];
		}
	}

	/// <summary>
	/// コンボアニメーションを指定のエリアに置く
	/// </summary>
	public void SetTownComboAnimation(string containerName, int areaId, int comboId, string areaKey)
	{
		Transform floor = GetFloor(containerName, areaId, areaKey);
		// Skips missing floors and floors that already hold an animation, so repeated checks do
		// not stack copies.
		if (floor == null || floor.FindChild(COMBO_ANIMATION_NAME) != null) {
			return;
		}
		GameObject comboAnimation = (GameObject)Instantiate(Resources.Load(COMBO_ANIMATION_PATH), Vector3.zero, Quaternion.identity);
		comboAnimation.name = COMBO_ANIMATION_NAME;
		comboAnimation.layer = floor.gameObject.layer;
		comboAnimation.transform.parent = floor;
		// A z of -20 puts the animation in front of the floor.
		comboAnimation.transform.localPosition = new Vector3(0, 0, -20);
		comboAnimation.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// エリアのインテリアを動かす・片付ける時、そのエリアを含むコンボのアニメーションを止める
	/// </summary>
	public void ResetComboAnimation(string containerName, int areaId, string floorName)
	{
		Dictionary<int, string> comboAreaKey = GetComboAreaKey(containerName);
		int key = GetAreaKey(containerName, floorName);
		// An area that belongs to no combo has no animation to stop.
		if (!comboAreaKey.ContainsKey(key)) {
			return;
		}
		string startArea = comboAreaKey[key];
		List<int> members = new List<int>();
		// Members are collected first because removing keys while enumerating Keys would throw.
		foreach (int member in comboAreaKey.Keys) {
			if (comboAreaKey[member] == startArea) {
				members.Add(member);
			}
		}
		foreach (int member in members) {
			comboAreaKey.Remove(member);
		}
		// The areaId argument picks Floor or SmallFloor, so it must match the floor kind of the
		// combo's start area.
		Transform floor = GetFloor(containerName, areaId, startArea);
		if (floor != null && floor.FindChild(COMBO_ANIMATION_NAME) != null) {
			Destroy(floor.FindChild(COMBO_ANIMATION_NAME).gameObject);
		}
	}

	/// <summary>
	/// インテリアを置いたエリアでコンボができるかを移動コンボAPIで確認する(結果はTownMainDataがアニメーションを設定)
	/// </summary>
	public void ComboAnimationCheck(string containerName, int areaId, int mHouseItemId, string floorName)
	{
		// Category 1 is garden, 2 is town, 3 is room; roomNo stays 0 outside rooms.
		int areaCategoryType = 3;
		int roomNo = 0;
		if (containerName == "GardenContainer") {
			areaCategoryType = 1;
		} else if (containerName == "TownContainer") {
			areaCategoryType = 2;
		} else {
			roomNo = Convert.ToInt32(containerName.Substring(14));
		}
		IDictionary sendCombo = new Dictionary<string, object>();
		sendCombo.Add("combo_list[0][area_category_type]", areaCategoryType);
		// Sent one-based: RoomContainer_0 sends 1, and town and garden also send 1.
		sendCombo.Add("combo_list[0][town_open_number]", roomNo + 1);
		sendCombo.Add("combo_list[0][area]", floorName);
		sendCombo.Add("combo_list[0][m_house_item_id]", mHouseItemId);
		// The response is handled by TownMainData, which sets the animation.
		GameObject.Find("TownMainData").GetComponent<Town.Main.TownMainData>().RequestTownPartsComboMoveApi(sendCombo);
	}

	/// <summary>
	/// コンテナのパーツ一覧
	/// (自分のタウン(Town.Main)・仲間のタウン(Town.MateMain)のTownMainDataは、同じ名前の取得メソッドを持つ)
	/// </summary>
	private Dictionary<int, stTownPartsList> GetPartsList(string containerName)
	{
		// The method is looked up by name at runtime, so the component on TownMainData must expose
		// a public method with that name.
		Component townMainData = GameObject.Find("TownMainData").GetComponent(typeof(BaseDataAccess));
		string methodName = "GetRoomPartsList";
		object[] args = null;
		if (containerName == "TownContainer") {
			methodName = "GetTownPartsList";
		} else if (containerName == "GardenContainer") {
			methodName = "GetGardenPartsList";
		} else {
			// Room lists take the room number as their argument; the town and garden methods take
			// none.
			args = new object[] { Convert.ToInt32(containerName.Substring(14)) };
		}
		return (Dictionary<int, stTownPartsList>)townMainData.GetType().GetMethod(methodName).Invoke(townMainData, args);
	}

	private Dictionary<int, string> GetComboAreaKey(string containerName)
	{
		if (containerName == "TownContainer") {
			return townComboAreaKey;
		} else if (containerName == "GardenContainer") {
			return gardenComboAreaKey;
		}
		return roomComboAreaKey[Convert.ToInt32(containerName.Substring(14))];
	}

	private int GetAreaKey(string containerName, string areaName)
	{
		if (containerName == "TownContainer") {
			// The town uses TownArea names, while the garden and rooms share GardenAndRoomArea.
			// Enum.Parse throws on a name missing from the enum.
			return (int)Enum.Parse(typeof(TownMainConfig.TownArea), areaName);
		}
		return (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), areaName);
	}

	private string GetAreaName(string containerName, int areaKey)
	{
		if (containerName == "TownContainer") {
			return ((TownMainConfig.TownArea)areaKey).ToString();
		}
		return ((TownMainConfig.GardenAndRoomArea)areaKey).ToString();
	}

	private Transform GetFloor(string containerName, int areaId, string areaName)
	{
		GameObject container = GameObject.Find(containerName);
		if (container == null) {
			return null;
		}
		// Area IDs 3 and above live under SmallFloor, and the rest under Floor.
		Transform floorTable = container.transform.FindChild(areaId >= 3 ? "SmallFloor" : "Floor");
		return floorTable.FindChild(areaName);
	}
}
