/*
 * Applies wallpaper sprites through AvatarUtility to walls tagged TownWall, using item IDs from
 * TownMainData or passed in. Walls are told apart by name. The garden, living and upper-floor
 * walls match fixed enum names. The rest are extension rooms whose number is parsed from the name;
 * they are shown only when below the extension count and deactivated otherwise. Each kind of wall
 * is searched for once and then cached in its own list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Town.Main
{
	public class TownWallInteriorSetter : MonoBehaviour
	{
		private TownMainData TownMainData;
		private AvatarUtility AvatarUtility;
		/// <summary>
		/// Each cache is filled by the first call of its method, and later calls repaint the cached
		/// objects without searching. The three extension methods share extendLivingList, so only
		/// the first of them to run fills TownRoomWallObjectlist.
		/// </summary>
		List<GameObject> gardenWallList;
		List<GameObject> livingWallList;
		List<GameObject> extendLivingList;

		/// <summary>
		/// Four slots indexed by a room wall's TownWall enum value minus 3, so those values must
		/// lie between 3 and 6.
		/// </summary>
		public GameObject[] TownRoomWallObjectlist = new GameObject[4];
		private void Awake()
		{
			TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
			AvatarUtility = gameObject.GetComponent<AvatarUtility>();
		}

		public void SetWallAll(int extendNum)
		{
			//カメラ奥の壁をリスト化する
			GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");

			//壁の種類だけループしそれぞれに対応した壁紙を貼る
			for (int i = 0; i < ObjectList.Length; i++) {
				// Garden and living walls use fixed IDs from TownMainData. The upper-floor wall
				// reuses the living wall's ID but passes 3 as the last argument instead of 1.
				if (ObjectList[i].name == TownMainConfig.TownWall.Garden_0.ToString()) {//庭の壁のときgardenWall
					AvatarUtility.GetHouseNormalUISprite(ObjectList[i], TownMainData.GardenWallMHouseItemID.ToString(), 1);
				} else if (ObjectList[i].name == TownMainConfig.TownWall.Main_1.ToString()) {//リビングの壁のとき
					AvatarUtility.GetHouseNormalUISprite(ObjectList[i], TownMainData.TownWallMHouseItemID.ToString(), 1);
				} else if (ObjectList[i].name == TownMainConfig.TownWall.Main_3.ToString()) {//二階の壁のとき
					AvatarUtility.GetHouseNormalUISprite(ObjectList[i], TownMainData.TownWallMHouseItemID.ToString(), 3);
				} else {//それ以外の壁のとき
					string objectName = ObjectList[i].name;
					string str = String.Empty;
					// Drops the first five characters ("room".Length + 1) and parses the rest as
					// the room number. A remainder that is not an integer makes Convert.ToInt32
					// throw.
					str = objectName.Remove(0, "room".Length + 1);
					int structureNum = Convert.ToInt32(str);
				    // Rooms are numbered from 0. With extendNum 2, rooms 0 and 1 get their stored
				    // wallpaper and room 2 or higher is hidden; extendNum 0 hides every room.
				    if (structureNum <= (extendNum - 1)) {
						AvatarUtility.GetHouseNormalUISprite(ObjectList[i], TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
					} else{
						// FindGameObjectsWithTag returns only active objects, so a wall hidden
						// here is not found by later searches.
						ObjectList[i].SetActive(false);
					}
					// Enum.Parse throws unless the name exactly matches a TownWall member.
					TownRoomWallObjectlist[(int)Enum.Parse(typeof(TownMainConfig.TownWall), objectName)-3] = ObjectList[i];
				}
			}
		}

		//リビングの壁の着替え
		public void SetLivingWall(int houseId)
		{
			Debug.Log("SetLivingWall");
			// The first call keeps the living and upper-floor walls from the tag search; later
			// calls repaint only that cached pair.
			if (livingWallList == null) {
				livingWallList = new List<GameObject>();
				GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");
				foreach (GameObject i in ObjectList) {
					if (i.name == TownMainConfig.TownWall.Main_1.ToString()) {
						livingWallList.Add(i);
						AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 1);
					} else if (i.name == TownMainConfig.TownWall.Main_3.ToString()) {
						livingWallList.Add(i);
						AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 3);
					}
				}
			} else {
				foreach (GameObject i in livingWallList) {
					if (i.name == TownMainConfig.TownWall.Main_1.ToString()) {
						AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 1);
					} else if (i.name == TownMainConfig.TownWall.Main_3.ToString()) {
						AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 3);
					}
				}
			}
		}

		//増築した壁の着替え
		/// <param name="extendNum">増築の数</param>
		/// <param name="changeHouseId">ハウスアイテムのid</param>
		/// <param name="targetNumber">対象となる増築のNo Noが0から始まっている</param>
		/// <param name="isAll">全ての増築を対象にするかどうか targetNumberに０を入れて切り替えると増築が必ず変更されてしまうので引数を追加</param>
		public void SetExtendLivingWall(int extendNum, int changeHouseId, int targetNumber, bool isAll)
		{
			// A negative target without isAll falls back to the two-argument overload, which calls
			// back here with isAll true and target 0. For example, (2, 500, -1, false) repaints
			// rooms 0 and 1 with 500.
			if (!isAll && targetNumber < 0) {
				SetExtendLivingWall(extendNum, changeHouseId);
				return;
			}
			if (extendLivingList == null) {
				extendLivingList = new List<GameObject>();
				GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");
				foreach (GameObject i in ObjectList) {
					if ((i.name != TownMainConfig.TownWall.Main_1.ToString())//リビングの壁
						&& (i.name != TownMainConfig.TownWall.Main_3.ToString())//二階の壁
						&& (i.name != TownMainConfig.TownWall.Garden_0.ToString())) {//庭の壁
						extendLivingList.Add(i);
						string objectName = i.name;
						string str = String.Empty;
						str = objectName.Remove(0, "room".Length + 1);
						int structureNum = Convert.ToInt32(str);
						if (structureNum <= (extendNum - 1)) {
							// With isAll, every shown room gets the new ID. Otherwise only the
							// room equal to targetNumber does, and the rest are reset to their
							// stored IDs. For example, target 1 with extendNum 3 changes room 1
							// and resets rooms 0 and 2.
							if (isAll) {
								AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
							} else if (targetNumber == structureNum) {
								AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
							} else {
								AvatarUtility.GetHouseNormalUISprite(i, TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
							}
						} else {
							i.SetActive(false);
						}
						TownRoomWallObjectlist[(int)Enum.Parse(typeof(TownMainConfig.TownWall), objectName)-3] = i;
					}

				}
			} else {
				foreach (GameObject i in extendLivingList) {
					string objectName = i.name;
					string str = String.Empty;
					str = objectName.Remove(0, "room".Length + 1);
					int structureNum = Convert.ToInt32(str);
					if (structureNum <= (extendNum - 1)) {
						if (isAll) {
							AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
						} else if (targetNumber == structureNum) {
							AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
						} else {
							AvatarUtility.GetHouseNormalUISprite(i, TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
						}
					} else {
						i.SetActive(false);
					}
				}
			}
		}

		public void SetExtendLivingWall(int extendNum, int houseItemId)
		{
			SetExtendLivingWall(extendNum, houseItemId, 0, true);
		}

		/// <summary>
		/// Changes only the given room. Target 0 is a valid room here, which is why isAll is passed
		/// separately.
		/// </summary>
		public void SetExtendLivingWall(int extendNum, int changeHouseItemId, int targetNumber)
		{
			SetExtendLivingWall(extendNum, changeHouseItemId, targetNumber, false);
		}

		//指定したもの以外を部屋もセットするので今は使わないかも
		public void SetExtendLivingWallOneShot(int extendNum, int changeHouseId, int targetNumber)
		{
			// A target equal to extendNum passes this check but matches no shown room, since only
			// rooms up to extendNum - 1 are painted.
			if (targetNumber > extendNum) {
				return;
			}
			if (extendLivingList == null) {
				extendLivingList = new List<GameObject>();
				GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");
				foreach (GameObject i in ObjectList) {
					if ((i.name != TownMainConfig.TownWall.Main_1.ToString())//リビングの壁
						&& (i.name != TownMainConfig.TownWall.Main_3.ToString())//二階の壁
						&& (i.name != TownMainConfig.TownWall.Garden_0.ToString())) {//庭の壁
						extendLivingList.Add(i);
						string objectName = i.name;
						string str = String.Empty;
						str = objectName.Remove(0, "room".Length + 1);
						int structureNum = Convert.ToInt32(str);
						if (structureNum <= (extendNum - 1)) {
							if (targetNumber == structureNum) {
								AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
							} else {
								AvatarUtility.GetHouseNormalUISprite(i, TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
							}
						} else {
							i.SetActive(false);
						}
						TownRoomWallObjectlist[(int)Enum.Parse(typeof(TownMainConfig.TownWall), objectName)-3] = i;
					}

				}
			} else {
				// Once cached, only the matching shown room is repainted, and the loop stops at
				// the first match. Other rooms and their visibility are left as they are, unlike
				// the first call, which also resets and hides them.
				foreach (GameObject i in extendLivingList) {
					string objectName = i.name;
					string str = String.Empty;
					str = objectName.Remove(0, "room".Length + 1);
					int structureNum = Convert.ToInt32(str);
					if ((structureNum <= (extendNum - 1)) && targetNumber == structureNum) {
						AvatarUtility.GetHouseNormalUISprite(i, changeHouseId.ToString(), 1);
						break;
					}
				}
			}
		}


		/// <summary>
		/// Resets every shown extension room to its stored wallpaper ID and hides rooms at or
		/// beyond extendNum.
		/// </summary>
		public void SetExtendLivingWallDefault(int extendNum)
		{
			if (extendLivingList == null) {
				extendLivingList = new List<GameObject>();
				GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");
				foreach (GameObject i in ObjectList) {
					if ((i.name != TownMainConfig.TownWall.Main_1.ToString())//リビングの壁
						&& (i.name != TownMainConfig.TownWall.Main_3.ToString())//二階の壁
						&& (i.name != TownMainConfig.TownWall.Garden_0.ToString())) {//庭の壁
						extendLivingList.Add(i);
						string objectName = i.name;
						string str = String.Empty;
						str = objectName.Remove(0, "room".Length + 1);
						int structureNum = Convert.ToInt32(str);
						if (structureNum <= (extendNum - 1)) {
							AvatarUtility.GetHouseNormalUISprite(i, TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
						} else {
							i.SetActive(false);
						}
						TownRoomWallObjectlist[(int)Enum.Parse(typeof(TownMainConfig.TownWall), objectName)-3] = i;
					}

				}
			} else {
				foreach (GameObject i in extendLivingList) {
					string objectName = i.name;
					string str = String.Empty;
					str = objectName.Remove(0, "room".Length + 1);
					int structureNum = Convert.ToInt32(str);
					if (structureNum <= (extendNum - 1)) {
						AvatarUtility.GetHouseNormalUISprite(i, TownMainData.GetRoomWallMHouseItemID(structureNum).ToString(), 1);
					} else {
						i.SetActive(false);
					}
				}
			}
		}

		//庭の壁の着替え
		public void SetGardenWall(int houseId)
		{
			// Only the first wall named Garden_0 is cached, because the search stops there; later
			// calls repaint that single wall.
			if (gardenWallList == null) {
				gardenWallList = new List<GameObject>();
				GameObject[] ObjectList = GameObject.FindGameObjectsWithTag("TownWall");
				foreach (GameObject i in ObjectList) {
					if (i.name == TownMainConfig.TownWall.Garden_0.ToString()) {//庭の壁
						gardenWallList.Add(i);
						AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 1);
						break;
					}
				}
			} else {
				foreach (GameObject i in gardenWallList) {
					AvatarUtility.GetHouseNormalUISprite(i, houseId.ToString(), 1);
				}
			}
		}
	}
}
