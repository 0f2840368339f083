/*
 * Takes the selection stored on a scene object named "ItemData" and either places a furniture
 * piece in the first free floor slot of the town, the garden or a room, or opens a panel to put on
 * or remove a wallpaper. CheckItemData must run first: it caches the sibling components and the
 * selection, then branches on the selection type. SetSelectItem writes the placement into
 * TownMainData and into the occupancy tables of TownMainController, and records where the piece
 * went. The wallpaper path runs through a confirm panel, a popup and a request sent through
 * TownMainData. SetPutonInterior later commits a moved piece from that recorded location and
 * destroys the ItemData object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Town.Main
{
	public class ItemSelectInterior : MonoBehaviour
	{
		/// <summary>
		/// Selection read from ItemData; the keys used here are area_id, m_house_item_id, level,
		/// house_category_type, wall_category, wall_name, u_town_parts_wall_id and u_town_parts_id.
		/// </summary>
		public IDictionary itemSelectData = null;

		private TownMainController townMainController = null;
		private TownOneAreaInteriorSetter townOneAreaInteriorSetter = null;
		private TownTwoAreaInteriorSetter townTwoAreaInteriorSetter = null;
		private TownMainData townMainData = null;
		private TownWallInteriorSetter townWallInteriorSetter = null;
		private TownComboAnimationSetter townComboAnimationSetter = null;
		private TownMainCamera townMainCamera = null;
		// 設置された家具のオブジェクト
		private GameObject interiorObj = null;
		// 家具・壁の切り替えスイッチ
		private int itemSelectType;
		/// <summary>
		/// Wallpaper command: 1 puts on the selected wallpaper, 2 removes it by sending the default
		/// wallpaper's id; any other value opens no panel.
		/// </summary>
		private int wallCommandType;
		private int beforeWallId;
		private GameObject popUpWindow = null;
		private GameObject wallChangeTrial = null;
		private GameObject anchor = null;
		private Transform viewCamera = null;
		private GameObject wallChangePanel = null;
		/// <summary>
		/// Slot name and container name chosen by SetSelectItem; SetPutonInterior passes them on as
		/// the piece's previous location.
		/// </summary>
		private string beforeFloorName = string.Empty;
		private string beforeContainer = string.Empty;
		private IDictionary defaultWallData = null;
		/// <summary>
		/// True only after CheckItemData has found an ItemData object.
		/// </summary>
		private bool isDataFlg = false;
		private GameObject itemData = null;
		/// <summary>
		/// Cleared when a wallpaper request starts and set again in DisplayWallChangeResultPopUp,
		/// so further taps in between send nothing.
		/// </summary>
		private bool buttonTrigger = true;

		public bool IsDataResult {
			get {
				return isDataFlg;
			}
		}

		/// <summary>
		/// With no ItemData object this only sets isDataFlg to false and leaves every cached
		/// reference null, so the other methods must not run in that case. Components come from
		/// this GameObject, while the camera and data come from objects named ViewCamera and
		/// TownMainData.
		/// </summary>
		public void CheckItemData() {
			itemData = GameObject.Find("ItemData");
			if(itemData != null) {
				townMainController = this.gameObject.GetComponent<TownMainController>();
				townOneAreaInteriorSetter = this.gameObject.GetComponent<TownOneAreaInteriorSetter>();
				townTwoAreaInteriorSetter = this.gameObject.GetComponent<TownTwoAreaInteriorSetter>();
				townMainCamera = GameObject.Find("ViewCamera").GetComponent<TownMainCamera>();
				townMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
				townWallInteriorSetter = this.gameObject.GetComponent<TownWallInteriorSetter>();
				townComboAnimationSetter = this.gameObject.GetComponent<TownComboAnimationSetter>();
				itemSelectData = itemData.GetComponent<ItemData>().GetSelectItemData();
				itemSelectType = itemData.GetComponent<ItemData>().GetSelectItemsearchType();
				wallCommandType = itemData.GetComponent<ItemData>().GetSelectWallCommandType();
				defaultWallData = itemData.GetComponent<ItemData>().GetDefaultWallData();
				isDataFlg = true;
	
				// Type 0 places furniture and type 1 handles wallpaper; any other value only
				// caches the data.
				if(itemSelectType == 0) {
					SetSelectItem();
				} else if(itemSelectType == 1) {
					//Main初期化後にWallChange処理を呼び出す場合
					//Wall表示オブジェクトの生成に移動する前の家具アイテムまたは壁紙アイテムが
					//前回表示されていた場所の位置と次表示する場所の位置が異なる場合のOBJ表示不具合回避
					SetSelectWall();
					townMainController.ItemWallSet(null);
					
					// A null entry or a value int.Parse rejects is caught and leaves the category
					// at 0, which skips the camera move below.
					int selectedCategory = 0;
					try {
						object selectedCategoryObj = itemSelectData["wall_category"];
						if (selectedCategoryObj != null) {
							selectedCategory = int.Parse(selectedCategoryObj.ToString());
						}
					} catch (System.Exception) {
						Debug.Log("select category is none");
					}
					
					// Categories 0 and 4 leave the camera alone; 1 and 3 move it to the Garden_0
					// or Room_0 point; 2 and any other value reset its X to 0.
					if (selectedCategory != 0 && selectedCategory != 4) {
						if (viewCamera == null) {
							GameObject view = GameObject.Find("ViewCamera");
							viewCamera = view != null ? view.transform : null;
						}
						if (viewCamera != null) {
							// This local anchor is the RoomAnchor transform, not the anchor field
							// used to parent UI objects.
							Transform anchor = viewCamera.parent.FindChild("RoomAnchor");
							Transform TWindow = anchor.GetChild(0).FindChild("TownMainWindow");
							Transform wallPos = null;
							string wallPosStr = string.Empty;
							switch(selectedCategory) {
							case 1: // 庭
								wallPosStr = TownMainConfig.TownWall.Garden_0.ToString();
								break;
							case 3: // 部屋
								wallPosStr = TownMainConfig.TownWall.Room_0.ToString();
								break;
							case 2: // ペット (初期状態では表示位置が存在しないはず)
							default:
								wallPosStr = string.Empty;
								break;
							}
							// The return leaves CheckItemData at once, which skips nothing here
							// since this is its last step.
							if(wallPosStr == null || wallPosStr.Equals(string.Empty)) {
								viewCamera.localPosition = new Vector3(0.0f, viewCamera.localPosition.y, viewCamera.localPosition.z);
								return;
							}
							wallPos = TWindow.FindChild(wallPosStr);
							// Adds the local X of the wall point, TownMainWindow and RoomAnchor;
							// for example 120 + (-40) + 300 gives a camera X of 380, while Y and Z
							// are kept.
							float camPosX = wallPos.localPosition.x + TWindow.localPosition.x + anchor.localPosition.x;
							viewCamera.localPosition = new Vector3(camPosX, viewCamera.localPosition.y, viewCamera.localPosition.z);
						}
					}
				}
			} else {
				isDataFlg = false;
			}
		}

		// 家具を設置する
		private void SetSelectItem() {
			int freeAreaNum = 0;
			int selectAreaSize = 0;

			// area_id gives the footprint: 1 or 2 normal floor slots for cases 1 and 2, 1 or 2
			// small floor slots for cases 3 and 4. Any other value places nothing but still
			// reaches the calls after the switch.
			selectAreaSize = System.Convert.ToInt32(itemSelectData["area_id"]);
			
			switch(selectAreaSize) {
			//　アイテムの面積が1エリアの場合
			case 1:
				// The slot name comes from PlayerPrefs and is parsed against TownArea; Enum.Parse
				// throws if the name is not a member of that enum.
				beforeFloorName = PlayerPrefs.GetString("free_floor_one_area");
				freeAreaNum = (int)(TownMainConfig.TownArea)System.Enum.Parse(typeof(TownMainConfig.TownArea), beforeFloorName);
				// Search order: the town slot first; if it is taken, the same name is parsed as a
				// GardenAndRoomArea index for the garden; if that is taken too, each room from 0
				// to extendNum - 1 is tried in turn. A true entry means occupied.
				if(townMainController.townFloorInteriorSetInfo[freeAreaNum]) {
					freeAreaNum = (int)(TownMainConfig.GardenAndRoomArea)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), beforeFloorName);
					if(townMainController.gardenFloorInteriorSetInfo[freeAreaNum]) {
						// Setting i to extendNum ends the loop after the first free room. If every
						// room's slot is taken, it only logs and interiorObj is not reassigned.
						for(int i = 0; i < townMainController.extendNum; i++) {
							if(townMainController.roomFloorInteriorSetInfo[i][freeAreaNum]) {
								Debug.Log("not area");
							} else {
								townMainData.AddTownRoomData(itemSelectData, freeAreaNum, i);
								beforeContainer = townMainController.roomContainerObj[i].name;
								interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.roomContainerObj[i].transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
								townMainController.UpdateRoomInteriorObjectData(interiorObj, freeAreaNum, i);
								// Removing the key first lets Add store true under a key that is
								// already present.
								townMainController.roomFloorInteriorSetInfo[i].Remove(freeAreaNum);
								townMainController.roomFloorInteriorSetInfo[i].Add(freeAreaNum, true);
								// Only the background of the placed slot is flagged here.
								townMainController.roomInteriorBackGround[i][freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = townMainController.extendNum;
							}
						}
					} else {
						townMainData.AddTownGardenData(itemSelectData, freeAreaNum);
						beforeContainer = townMainController.gardenContainerObj.name;
						interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.gardenContainerObj.transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
						townMainController.UpdateGardenInteriorObjectData(interiorObj, freeAreaNum);
						townMainController.gardenFloorInteriorSetInfo.Remove(freeAreaNum);
						townMainController.gardenFloorInteriorSetInfo.Add(freeAreaNum, true);
						townMainController.gardenInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
					}
				} else {
					townMainData.AddTownPartsData(itemSelectData, freeAreaNum);
					beforeContainer = townMainController.townContainerObj.name;
					interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.townContainerObj.transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
					townMainController.UpdateTownInteriorObjectData(interiorObj, freeAreaNum);
					townMainController.townFloorInteriorSetInfo.Remove(freeAreaNum);
					townMainController.townFloorInteriorSetInfo.Add(freeAreaNum, true);
					townMainController.townInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;
			case 2:
				beforeFloorName = PlayerPrefs.GetString("free_floor_two_area");
				freeAreaNum = (int)(TownMainConfig.TownArea)System.Enum.Parse(typeof(TownMainConfig.TownArea), beforeFloorName);
				// A two-slot piece needs slots n and n+1 both free in one place; for example, if
				// slot 3 is free but slot 4 is taken, the town is skipped and the garden is tried.
				if(townMainController.townFloorInteriorSetInfo[freeAreaNum] || townMainController.townFloorInteriorSetInfo[freeAreaNum + 1]) {
					freeAreaNum = (int)(TownMainConfig.GardenAndRoomArea)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), beforeFloorName);
					if(townMainController.gardenFloorInteriorSetInfo[freeAreaNum] || townMainController.gardenFloorInteriorSetInfo[freeAreaNum + 1]) {
						for(int i = 0; i < townMainController.extendNum; i++) {
							if(townMainController.roomFloorInteriorSetInfo[i][freeAreaNum] || townMainController.roomFloorInteriorSetInfo[i][freeAreaNum + 1]) {
								Debug.Log("not area");
							}else {
								townMainData.AddTownRoomData(itemSelectData, freeAreaNum, i);
								beforeContainer = townMainController.roomContainerObj[i].name;
								interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.roomContainerObj[i].transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
								townMainController.UpdateRoomInteriorObjectData(interiorObj, freeAreaNum, i);
								townMainController.roomFloorInteriorSetInfo[i].Remove(freeAreaNum);
								townMainController.roomFloorInteriorSetInfo[i].Add(freeAreaNum, true);
								townMainController.roomFloorInteriorSetInfo[i].Remove(freeAreaNum + 1);
								townMainController.roomFloorInteriorSetInfo[i].Add(freeAreaNum + 1, true);
								// Both slots are marked occupied above, but only slot n's
								// background gets InteriorSetFlg.
								townMainController.roomInteriorBackGround[i][freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = townMainController.extendNum;
							}
						}
					} else {
						townMainData.AddTownGardenData(itemSelectData, freeAreaNum);
						beforeContainer = townMainController.gardenContainerObj.name;
						interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.gardenContainerObj.transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
						townMainController.UpdateGardenInteriorObjectData(interiorObj, freeAreaNum);
						townMainController.gardenFloorInteriorSetInfo.Remove(freeAreaNum);
						townMainController.gardenFloorInteriorSetInfo.Add(freeAreaNum, true);
						townMainController.gardenFloorInteriorSetInfo.Remove(freeAreaNum + 1);
						townMainController.gardenFloorInteriorSetInfo.Add(freeAreaNum + 1, true);
						townMainController.gardenInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
					}
				} else {
					townMainData.AddTownPartsData(itemSelectData, freeAreaNum);
					beforeContainer = townMainController.townContainerObj.name;
					interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.townContainerObj.transform, "Floor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
					townMainController.UpdateTownInteriorObjectData(interiorObj, freeAreaNum);
					townMainController.townFloorInteriorSetInfo.Remove(freeAreaNum);
					townMainController.townFloorInteriorSetInfo.Add(freeAreaNum, true);
					townMainController.townFloorInteriorSetInfo.Remove(freeAreaNum + 1);
					townMainController.townFloorInteriorSetInfo.Add(freeAreaNum + 1, true);
					townMainController.townInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;
			// Same as case 1, but it uses the small floor tables and the "SmallFloor" parent name.
			case 3:
				beforeFloorName = PlayerPrefs.GetString("free_sfloor_one_area");
				freeAreaNum = (int)(TownMainConfig.TownArea)System.Enum.Parse(typeof(TownMainConfig.TownArea), beforeFloorName);
				if(townMainController.townSmallFloorInteriorSetInfo[freeAreaNum]) {
					freeAreaNum = (int)(TownMainConfig.GardenAndRoomArea)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), beforeFloorName);
					if(townMainController.gardenSmallFloorInteriorSetInfo[freeAreaNum]) {
						for(int i = 0; i < townMainController.extendNum; i++) {
							if(townMainController.roomSmallFloorInteriorSetInfo[i][freeAreaNum]) {
								Debug.Log("not area");
							} else {
								townMainData.AddTownRoomData(itemSelectData, freeAreaNum, i);
								beforeContainer = townMainController.roomContainerObj[i].name;
								interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.roomContainerObj[i].transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
								townMainController.UpdateRoomInteriorObjectData(interiorObj, freeAreaNum, i);
								townMainController.roomSmallFloorInteriorSetInfo[i].Remove(freeAreaNum);
								townMainController.roomSmallFloorInteriorSetInfo[i].Add(freeAreaNum, true);
								townMainController.roomInteriorBackGround[i][freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = townMainController.extendNum;
							}
						}
					} else {
						townMainData.AddTownGardenData(itemSelectData, freeAreaNum);
						beforeContainer = townMainController.gardenContainerObj.name;
						interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.gardenContainerObj.transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
						townMainController.UpdateGardenInteriorObjectData(interiorObj, freeAreaNum);
						townMainController.gardenSmallFloorInteriorSetInfo.Remove(freeAreaNum);
						townMainController.gardenSmallFloorInteriorSetInfo.Add(freeAreaNum, true);
						townMainController.gardenInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
					}
				} else {
					townMainData.AddTownPartsData(itemSelectData, freeAreaNum);
					beforeContainer = townMainController.townContainerObj.name;
					interiorObj = townOneAreaInteriorSetter.SetInterior(townMainController.townContainerObj.transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
					townMainController.UpdateTownInteriorObjectData(interiorObj, freeAreaNum);
					townMainController.townSmallFloorInteriorSetInfo.Remove(freeAreaNum);
					townMainController.townSmallFloorInteriorSetInfo.Add(freeAreaNum, true);
					townMainController.townInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;
			// Same as case 2, but it uses the small floor tables and the "SmallFloor" parent name.
			case 4:
				beforeFloorName = PlayerPrefs.GetString("free_sfloor_two_area");
				freeAreaNum = (int)(TownMainConfig.TownArea)System.Enum.Parse(typeof(TownMainConfig.TownArea), beforeFloorName);
				if(townMainController.townSmallFloorInteriorSetInfo[freeAreaNum] || townMainController.townSmallFloorInteriorSetInfo[freeAreaNum + 1]) {
					freeAreaNum = (int)(TownMainConfig.GardenAndRoomArea)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), beforeFloorName);
					if(townMainController.gardenSmallFloorInteriorSetInfo[freeAreaNum] || townMainController.gardenSmallFloorInteriorSetInfo[freeAreaNum + 1]) {
						for(int i = 0; i < townMainController.extendNum; i++) {
							if(townMainController.roomSmallFloorInteriorSetInfo[i][freeAreaNum] || townMainController.roomSmallFloorInteriorSetInfo[i][freeAreaNum + 1]) {
								Debug.Log("not area");
							}else {
								townMainData.AddTownRoomData(itemSelectData, freeAreaNum, i);
								beforeContainer = townMainController.roomContainerObj[i].name;
								interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.roomContainerObj[i].transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
								townMainController.UpdateRoomInteriorObjectData(interiorObj, freeAreaNum, i);
								townMainController.roomSmallFloorInteriorSetInfo[i].Remove(freeAreaNum);
								townMainController.roomSmallFloorInteriorSetInfo[i].Add(freeAreaNum, true);
								townMainController.roomSmallFloorInteriorSetInfo[i].Remove(freeAreaNum + 1);
								townMainController.roomSmallFloorInteriorSetInfo[i].Add(freeAreaNum + 1, true);
								townMainController.roomInteriorBackGround[i][freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = townMainController.extendNum;
							}
						}
					} else {
						townMainData.AddTownGardenData(itemSelectData, freeAreaNum);
						beforeContainer = townMainController.gardenContainerObj.name;
						interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.gardenContainerObj.transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
						townMainController.UpdateGardenInteriorObjectData(interiorObj, freeAreaNum);
						townMainController.gardenSmallFloorInteriorSetInfo.Remove(freeAreaNum);
						townMainController.gardenSmallFloorInteriorSetInfo.Add(freeAreaNum, true);
						townMainController.gardenSmallFloorInteriorSetInfo.Remove(freeAreaNum + 1);
						townMainController.gardenSmallFloorInteriorSetInfo.Add(freeAreaNum + 1, true);
						townMainController.gardenInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
					}
				} else {
					townMainData.AddTownPartsData(itemSelectData, freeAreaNum);
					beforeContainer = townMainController.townContainerObj.name;
					interiorObj = townTwoAreaInteriorSetter.SetInterior(townMainController.townContainerObj.transform, "SmallFloor", beforeFloorName, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), System.Convert.ToInt32(itemSelectData["level"]), System.Convert.ToInt32(itemSelectData["house_category_type"]));
					townMainController.UpdateTownInteriorObjectData(interiorObj, freeAreaNum);
					townMainController.townSmallFloorInteriorSetInfo.Remove(freeAreaNum);
					townMainController.townSmallFloorInteriorSetInfo.Add(freeAreaNum, true);
					townMainController.townSmallFloorInteriorSetInfo.Remove(freeAreaNum + 1);
					townMainController.townSmallFloorInteriorSetInfo.Add(freeAreaNum + 1, true);
					townMainController.townInteriorBackGround[freeAreaNum].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;
			default:
				break;
			}
			// Reports the result to the controller and resets the camera. Only when an object
			// exists does it centre the camera on that object and run the combo check with the
			// container, footprint, item id and slot name.
			townMainController.ItemInteriorSet(interiorObj);
			townMainCamera.setStartPosition();
			if(interiorObj != null) {
				townMainCamera.SetWorldPosition(interiorObj.transform.position);
				townComboAnimationSetter.ComboAnimationCheck(beforeContainer, selectAreaSize, System.Convert.ToInt32(itemSelectData["m_house_item_id"]), beforeFloorName);
			}
		}

		// ポップアップを表示する
		private GameObject GetPopUpWindow() {
			// 親オブジェクトにポップアップのプレファブを反映
			if(popUpWindow == null) {
				// The popup is created once under Anchor at z -150 and then reused.
				popUpWindow = Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI")) as GameObject;
				if(anchor == null) {
					anchor = GameObject.Find("Anchor");
				}
				popUpWindow.transform.parent = anchor.transform;
				popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -150.0f);
				popUpWindow.transform.localScale = Vector3.one;
			} else {
				// A reused popup is closed before it is set up again.
				popUpWindow.SendMessage("Close");
			}
			// Its label is reset on both paths, so each caller starts from empty text.
			popUpWindow.SendMessage("PULabelTextReset");
			return popUpWindow;
		}
		
		// 壁紙変更確認ポップアップを表示する
		private void SetSelectWall() {
			// Only commands 1 and 2 build the confirm panel.
			if((wallCommandType == 1) || (wallCommandType == 2)) {
				if(anchor == null) {
					anchor = GameObject.Find("Anchor");
				}
				// The panel is created once and kept until SafeDeleteWallChangePanel destroys it
				// and clears the field.
				if(wallChangePanel == null) {
					wallChangePanel = Instantiate(Resources.Load("TownMain/WallChangePanel")) as GameObject;
					wallChangePanel.transform.parent = anchor.transform;
					wallChangePanel.transform.localScale = Vector3.one;
					wallChangePanel.transform.localPosition = new Vector3(0.0f, -120.0f, -100.0f);
				}
				// Both buttons target this GameObject, so their messages reach this component's
				// methods by name.
				UIButtonMessage cancelButton = wallChangePanel.transform.FindChild("CancelButton").GetComponent<UIButtonMessage>();
				cancelButton.target = this.gameObject;
				UIButtonMessage excuteButton = wallChangePanel.transform.FindChild("ExcuteButton").GetComponent<UIButtonMessage>();
				excuteButton.target = this.gameObject;
				UISprite buttonSprite = excuteButton.GetComponentInChildren<UISprite>();
				// For command 1, execute goes straight to OnExcuteButton; for command 2 it first
				// shows DisplayRemovePopUp, whose Yes button calls WallChangeAPI_Start.
				if(wallCommandType == 1) {
					buttonSprite.spriteName = "Btn_wallpaper_on";
					excuteButton.functionName = "OnExcuteButton";
				} else if(wallCommandType == 2) {
					buttonSprite.spriteName = "Btn_wallpaper_off";
					excuteButton.functionName = "DisplayRemovePopUp";
				}
			}
		}

		// 壁紙変更・削除処理の是非を問うポップアップのOKが押されたら
		public void OnExcuteButton() {
			WallChangeAPI_Start();
		}

		// 壁紙変更APIを呼ぶ
		private void WallChangeAPI_Start() {
			// Drops repeat calls while a request is pending; see buttonTrigger.
			if (buttonTrigger == false) return;
			buttonTrigger = false;
			// town_open_number is always 0 and is_puton equals the command type. The wall id is
			// the selected wallpaper for 1 and the default wallpaper from ItemData for 2.
			IDictionary setPartsData = new Dictionary<string, object>();
			setPartsData.Add("area_category_type", System.Convert.ToInt32(itemSelectData["wall_category"]));
			setPartsData.Add("town_open_number", 0);
			
			if(wallCommandType == 1) {
				setPartsData.Add("is_puton", 1);
				setPartsData.Add("u_town_parts_wall_id", System.Convert.ToInt32(itemSelectData["u_town_parts_wall_id"]));
			} else if(wallCommandType == 2) {
				setPartsData.Add("is_puton", 2);

				// Defaultに変更するUIDを設定する
				setPartsData.Add("u_town_parts_wall_id", System.Convert.ToInt32(defaultWallData["u_town_parts_wall_id"]));
			}
			// buttonTrigger stays false until DisplayWallChangeResultPopUp runs.
			townMainData.RequestTownPartsWallSetApi(setPartsData, wallCommandType);
		}

		// 壁紙変更結果のポップアップを表示する
		private void DisplayWallChangeResultPopUp(bool success) {
			// Re-enables the button, removes the panel and shows a small popup at z -250.
			buttonTrigger = true;
			SafeDeleteWallChangePanel();
			popUpWindow = GetPopUpWindow();
			popUpWindow.SendMessage("SetSize", "small");
			popUpWindow.transform.localPosition = new Vector3(0, 0, -250);
			string resultStr = string.Empty;
			// On success the OK button closes the popup itself. On failure OK calls OnCancelButton
			// here, which restores the previous wall and reopens the wallpaper list.
			if(success == true) {
				popUpWindow.SendMessage("PUOkButton", popUpWindow);
				popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
				resultStr = "変更しました。";
			} else {
				popUpWindow.SendMessage("PUOkButton", this.gameObject);
				popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnCancelButton");
				resultStr = "変更に失敗しました。";
			}
			popUpWindow.SendMessage("PULabel", resultStr);
			popUpWindow.SendMessage("Active", true);
			// Both outcomes return the controller to Normal mode with no selected object.
			townMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
			townMainController.ChangeMode(null);
		}

		// 壁紙外す確認ポップアップ
		private void DisplayRemovePopUp() {
			// The close button is removed, so the user must answer with Yes or No.
			popUpWindow = GetPopUpWindow();
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("SetSize", "medium");
			popUpWindow.SendMessage("PUYNButton", this.gameObject);
			popUpWindow.SendMessage("PUYesButtonMethodSetter", "WallChangeAPI_Start");
			popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCancelButton");
			string labelText = string.Empty;
			// If wall_name is missing, ToString throws; the catch shows the message with empty
			// quotes instead.
			try {
				labelText = "「" + itemSelectData["wall_name"].ToString() + "」\nを外します。\nよろしいですか？";
			}catch(System.Exception e) {
				Debug.Log("itemSelectData Error : " + e.Message);
				labelText = "「」\nを外します。\nよろしいですか？";
			}
			popUpWindow.SendMessage("PULabel", (labelText));
			popUpWindow.SendMessage("Active", true);
		}

		public void SafeDeleteWallChangePanel() {
			// Safe to call repeatedly; clearing the field lets SetSelectWall build a fresh panel
			// next time.
			if(wallChangePanel != null) {
				Destroy(wallChangePanel);
				wallChangePanel = null;
			}
		}

		// ポップアップのNOが押されたら（家具の設置の続行）
		public void OnCancelButton() {
			// Unity's bool conversion is also false for a destroyed popup, so this skips Close
			// then.
			if(popUpWindow) {
				popUpWindow.SendMessage("Close");
			}
			SafeDeleteWallChangePanel();
			// Restores the previous wall of this category, returns to Normal mode, opens the item
			// list on the wallpaper tab and sends OnItemBtn to the status bar.
			int wallCategtory = (int)System.Convert.ToInt32(itemSelectData["wall_category"]);
			townMainController.SetBeforeWall(wallCategtory);
			townMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
			townMainController.ChangeMode(null);
			ItemListManager manager = ItemListManager.Instance;
			manager.SetOpenTab (Item.User.ItemConfig.ESearchType.Wall);
			// Needs the anchor field already found by SetSelectWall or GetPopUpWindow.
			StatusBarAndMenuBarController statusBarAndMenuBarController = (StatusBarAndMenuBarController)anchor.GetComponentInChildren<StatusBarAndMenuBarController>();
			statusBarAndMenuBarController.gameObject.SendMessage("OnItemBtn");
		}

		// 壁紙切り替え確認ポップアップのYESが押され、壁紙変更に成功したら
		private void OnWallChangeYesButton() {
			popUpWindow.SendMessage("Close");
		}

		// 壁紙外す確認ポップアップのYESが押され、壁紙外しに成功したら
		private void DisplayWallRemovePopUp() {
			// Unity's bool conversion also treats a destroyed popup as missing, so a new one is
			// created at z -100 on layer 0.
			if(popUpWindow == false) {
				popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
				popUpWindow.layer = 0;
				popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
				popUpWindow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			popUpWindow.SendMessage("PULabel", string.Format("{0}を外しました", (string)itemSelectData["wall_name"]));
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
			// Closing through the X calls OnCancelButton here, while OK only closes the popup.
			popUpWindow.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter("OnCancelButton", this.gameObject);
			popUpWindow.SendMessage("PUOkButton", popUpWindow);
			popUpWindow.SendMessage("SetSize", "Small");
			popUpWindow.SendMessage("Active", true);
		}

		//未保存のインテリア配置オブジェクト(interiorObj)をセットする
		public void SetPutonInterior(GameObject interiorObj){
			// The parameter hides the interiorObj field. The slot is the object's parent, and the
			// slot's grandparent names the owning container.
			Transform area = interiorObj.transform.parent;
			string areaOwner = ((Transform)area.parent.transform.parent).name;
			int areaCategory = 0;
			int roomNumber = 0;
			//次回のタップ可能時刻用
			System.DateTime now = System.DateTime.Now;
			System.DateTime nextTapDate = new System.DateTime(0);
			double cleanInterval = 0;
			GameObject itemDataObj = null;
			
			// Owner names map to area categories: TownContainer is 2, GardenContainer is 1, and
			// any other name is a room, category 3.
			if(areaOwner == "TownContainer") {
				areaCategory = 2;
				int beforeAreaNum = (int)System.Enum.Parse(typeof(TownMainConfig.TownArea), area.name);
				townMainController.UpdateTownInteriorObjectData(interiorObj, beforeAreaNum);
			} else if(areaOwner == "GardenContainer") {
				areaCategory = 1;
				int beforeAreaNum = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), area.name);
				townMainController.UpdateGardenInteriorObjectData(interiorObj, beforeAreaNum);
			}else {
				areaCategory = 3;
				int beforeAreaNum = (int)System.Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), area.name);
				// The room index is the owner name after its first 14 characters; for example, a
				// 14-character prefix followed by "2" gives room 2.
				roomNumber = System.Convert.ToInt32(areaOwner.Substring(14));
				townMainController.UpdateRoomInteriorObjectData(interiorObj, beforeAreaNum, roomNumber);
			}
			// The old location from SetSelectItem and the new parent are both passed, so the
			// controller and the data can move the record.
			townMainController.UpdateAreaInfo(beforeContainer, beforeFloorName, interiorObj.transform.parent);
			townMainData.UpdateMoveInteriorData(beforeContainer, beforeFloorName, area);
			cleanInterval = townMainData.GetInteriorCleanInterval(area);
			// Next tap time is the local time plus the clean interval in minutes; for example,
			// 10:00 with an interval of 30 gives 10:30, sent as yyyy-MM-dd HH:mm:ss.
			nextTapDate = now.AddMinutes(cleanInterval);
			townMainData.SetInteriorNextTapDate(area, nextTapDate);
			townMainData.RequestTownPartsSetApi(
				System.Convert.ToInt32(itemSelectData["u_town_parts_id"]),
				area.name,
				TownMainConfig.PutMode.put_on,
				areaCategory,
				roomNumber,
				nextTapDate.ToString("yyyy-MM-dd HH:mm:ss")
				);
			// Marks the new slot occupied, returns to Normal mode with this object selected, and
			// reschedules the cleaning notification.
			townMainController.UpdateFreeAreaInfo(interiorObj.transform.parent.gameObject, true);
			townMainController.setAreaInteriorInfo();
			townMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
			townMainController.ChangeMode(interiorObj);
			LocalNotificationUtility.UpdateLocalNotificationCleaning(townMainData.GetInteriorNextTapDate(area), false);
			
			//家具情報破棄
			itemDataObj = GameObject.Find("ItemData");
			// With ItemData gone, a later CheckItemData finds nothing and sets isDataFlg to false.
			Destroy(itemDataObj);
		}
	}
}
