/*
 * Places an item chosen in the stock box again when the town scene comes back. CheckStockItemData
 * looks for the StockBoxInteriorData object; if one is found, it caches components, reads the
 * saved item and calls setSelectStockBoxItem. That method picks a free slot from the item's type
 * and a free-area name kept in PlayerPrefs. It tries the town layer, then the garden, then each
 * extended room in order, builds the object with the one- or two-slot setter and marks the slot
 * used in TownMainController's tables. The placed object then gets its ids, its first parent goes
 * to StockInteriorSetController, and the camera move and combo check follow.
 */
using UnityEngine;
using System.Collections;
using Shop.Avatar;

namespace Town.Main {

    public class StockItemSelectInterior : MonoBehaviour
	{
		//-----------格納場所--------------
		public IDictionary stockItemSelectList;
		//---------------------------------

		private TownMainController TownMainController;
		/// <summary>
		/// All of these but the camera are taken from this same GameObject, so it must carry each
		/// of those components.
		/// </summary>
		private StockInteriorSetController StockInteriorSetController;
		private TownOneAreaInteriorSetter TownOneAreaInteriorSetter;
		private TownTwoAreaInteriorSetter TownTwoAreaInteriorSetter;
		private TownComboAnimationSetter townComboAnimationSetter;
		/// <summary>
		/// Found by the name ViewCamera each time data is present.
		/// </summary>
		private TownMainCamera townMainCamera;
		
		// 選択したアイテムを設置
		private GameObject interiorObj;

		//選択したアイテムを進行度チェックした結果
		private bool isDataFlg = false;

		//進行度チェックの結果
		public bool IsDataResult {
			// True only after a CheckStockItemData call found the selection object; false before
			// any call or when none was found.
			get {
				return isDataFlg;
			}
		}

		/// <summary>
		/// 更新時にストックボックスから戻ってきた時にボックスから選択したアイテムデータが残っていないか検索
		/// </summary>
		/// <returns></returns>
		public void CheckStockItemData() {

			// The selection object still being present means a chosen item has not been sent yet,
			// since StockInteriorSetController destroys it after a true result.
			if (GameObject.Find ("StockBoxInteriorData") != null) {
				TownMainController = this.gameObject.GetComponent<TownMainController> ();
				StockInteriorSetController = this.gameObject.GetComponent<StockInteriorSetController> ();
				TownOneAreaInteriorSetter = this.gameObject.GetComponent<TownOneAreaInteriorSetter> ();
				TownTwoAreaInteriorSetter = this.gameObject.GetComponent<TownTwoAreaInteriorSetter> ();
				townComboAnimationSetter = this.gameObject.GetComponent<TownComboAnimationSetter> ();
				townMainCamera = GameObject.Find ("ViewCamera").GetComponent<TownMainCamera> ();
				
				// Holds whatever dictionary was last given to SetDataStockBoxItem.
				stockItemSelectList = GameObject.Find ("StockBoxInteriorData").GetComponent<StockBoxInteriorData> ().GetSelectStockBoxItemData();
				
				isDataFlg = true;
				
				// Runs only after the components above are cached, as it uses all of them.
				this.setSelectStockBoxItem();
			} else {
				Debug.Log("NothingCheckStockItemData");
				// Without the selection object nothing is cached or placed.
				isDataFlg = false;
			}
		}

		/// <summary>
		/// 家具ストックボックスから選択したアイテムを確認して家具設置処理を呼び出しストックからアイテム削除 
		/// </summary>
		private void setSelectStockBoxItem () {

			int Num = 0;
			//家具の種類の判断先の値を格納
			string areaNo = string.Empty;
			// 1 single floor, 2 double floor, 3 single small floor, 4 double small floor; any
			// other value places nothing.
			int type = 0;
			
			//選択したアイテムから家具の種類を選択
			type = System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.TYPE]);

			// Every case searches town, then garden, then rooms; single cases check one slot,
			// double cases the slot and the next one.
			switch (type) {
			//単層家具
			case 1:				
				//Freeエリアで設置が必要な場所を特定			
				areaNo = PlayerPrefs.GetString("free_floor_one_area");
				// The free-area name is parsed against TownArea for the town tables; it must be a
				// member name or Enum.Parse throws.
				Num = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), areaNo);

				//家具セット
				if (TownMainController.townFloorInteriorSetInfo[Num]){
					// The same name is parsed again against GardenAndRoomArea, whose number may
					// differ, and that number indexes the garden and room tables.
					Num = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), areaNo);
					if (TownMainController.gardenFloorInteriorSetInfo[Num]){
						// Rooms are tried from 0 up to extendNum - 1; the first free one is used.
						for (int i = 0; i < TownMainController.extendNum; i++) {
							if (TownMainController.roomFloorInteriorSetInfo[i][Num]){
								// This room's slot is taken, so the loop moves on; if every room
								// is taken, no new object is built.
								Debug.Log("not area");
							} else {
								// The fourth argument is the item's ID and the sixth its
								// CATEGORYID; the fifth is 1 in every call here.
								interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.roomContainerObj[i].transform, "Floor", areaNo, 
						           	System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
						           	1,
						           	System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
								);

								// Remove then Add leaves this slot's entry set to true.
								TownMainController.roomFloorInteriorSetInfo[i].Remove(Num);
								TownMainController.roomFloorInteriorSetInfo[i].Add(Num, true);
								// Flags the slot's background so it is marked as holding
								// furniture.
								TownMainController.roomInteriorBackGround[i][Num].GetComponent<AreaManager>().InteriorSetFlg = true;
								// Setting i to extendNum ends the loop right after the first
								// placement.
								i = TownMainController.extendNum;
							}						
						}					
					}else{					
						// The garden slot is free, so the garden container gets the object.
						interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.gardenContainerObj.transform, "Floor", areaNo, 
						          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
						          1,
						          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
						);
										
						TownMainController.gardenFloorInteriorSetInfo.Remove(Num);				
						TownMainController.gardenFloorInteriorSetInfo.Add(Num, true);				
						TownMainController.gardenInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;					
					}				
				}else{					
					// The town slot is free, so the town container gets the object and no garden
					// or room check happens.
					interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.townContainerObj.transform, "Floor", areaNo, 
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
					          1,
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
					);
					
					TownMainController.townFloorInteriorSetInfo.Remove(Num);				
					TownMainController.townFloorInteriorSetInfo.Add(Num, true);
					TownMainController.townInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;

			//ダブル家具
			case 2:
				//Freeエリアで設置が必要な場所を特定			
				areaNo = PlayerPrefs.GetString("free_floor_two_area");
				// With a TownArea value of 3, town slots 3 and 4 must both be free; if either is
				// taken, the garden and then the rooms are tried with the same pair rule.
				Num = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), areaNo);

				//家具セット
				//チェックする場所が家具で埋まっていたら棚をよけて床の板を変える
				if (TownMainController.townFloorInteriorSetInfo[Num] || 
					TownMainController.townFloorInteriorSetInfo[Num+1]){
					Num = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), areaNo);				
					if (TownMainController.gardenFloorInteriorSetInfo[Num] ||
				    TownMainController.gardenFloorInteriorSetInfo[Num+1]){					
						for(int i = 0; i < TownMainController.extendNum; i++){							
							if (TownMainController.roomFloorInteriorSetInfo[i][Num] || 
							    TownMainController.roomFloorInteriorSetInfo[i][Num+1]){
								Debug.Log("not area");
							} else {
								// The two-slot setter builds one object spanning Num and Num + 1.
								interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.roomContainerObj [i].transform, "Floor", areaNo, 
							                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
							                                                     1,
							                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));								
								TownMainController.roomFloorInteriorSetInfo[i].Remove(Num);
								TownMainController.roomFloorInteriorSetInfo[i].Add(Num, true);
								// Both slots of the pair are set to true so neither is offered
								// again.
								TownMainController.roomFloorInteriorSetInfo[i].Remove(Num+1);
								TownMainController.roomFloorInteriorSetInfo[i].Add(Num+1, true);
								// Only the first slot's background is flagged, while both slots
								// are marked taken in the table.
								TownMainController.roomInteriorBackGround[i][Num].GetComponent<AreaManager>().InteriorSetFlg = true;
								// Ends the room loop after the first free pair.
								i = TownMainController.extendNum;
							}							
						}						
					} else {						
						interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.gardenContainerObj.transform, "Floor", areaNo, 
						                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
						                                                     1,
						                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));

						TownMainController.gardenFloorInteriorSetInfo.Remove(Num);				
						TownMainController.gardenFloorInteriorSetInfo.Add(Num, true);				
						TownMainController.gardenFloorInteriorSetInfo.Remove(Num+1);				
						TownMainController.gardenFloorInteriorSetInfo.Add(Num+1, true);
						TownMainController.gardenInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
					}				
				} else {
					// Both town slots are free, so the item goes to the town layer.
					interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.townContainerObj.transform, "Floor", areaNo, 
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
					          1,
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));

					TownMainController.townFloorInteriorSetInfo.Remove (Num);
					TownMainController.townFloorInteriorSetInfo.Add (Num, true);		
					TownMainController.townFloorInteriorSetInfo.Remove(Num+1);				
					TownMainController.townFloorInteriorSetInfo.Add(Num+1, true);
					TownMainController.townInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;

			//単層床小物
			case 3:
				//Freeエリアで設置が必要な場所を特定			
				areaNo = PlayerPrefs.GetString("free_sfloor_one_area");
				// Small-floor items use their own PlayerPrefs key and the SmallFloor tables, apart
				// from the floor tables above.
				Num = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), areaNo);
				
				//家具セット
				if (TownMainController.townSmallFloorInteriorSetInfo[Num]){
					Num = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), areaNo);
					if (TownMainController.gardenSmallFloorInteriorSetInfo[Num]){
						for (int i = 0; i < TownMainController.extendNum; i++) {
							if (TownMainController.roomSmallFloorInteriorSetInfo[i][Num]){
								Debug.Log("not area");
							} else {
								// SmallFloor tells the setter which part of the container to put
								// the object under.
								interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.roomContainerObj[i].transform, "SmallFloor", areaNo, 
								           System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
								           1,
								           System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
								);

								TownMainController.roomSmallFloorInteriorSetInfo[i].Remove(Num);
								TownMainController.roomSmallFloorInteriorSetInfo[i].Add(Num, true);
								TownMainController.roomInteriorBackGround[i][Num].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = TownMainController.extendNum;
							}						
						}					
					}else{					
						interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.gardenContainerObj.transform, "SmallFloor", areaNo, 
						          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
						          1,
						          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
						);

						TownMainController.gardenSmallFloorInteriorSetInfo.Remove(Num);				
						TownMainController.gardenSmallFloorInteriorSetInfo.Add(Num, true);				
						TownMainController.gardenInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;					
					}
				} else {					
					interiorObj = TownOneAreaInteriorSetter.SetInterior(TownMainController.townContainerObj.transform, "SmallFloor", areaNo, 
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
					          1,
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID])
					);

					TownMainController.townSmallFloorInteriorSetInfo.Remove(Num);				
					TownMainController.townSmallFloorInteriorSetInfo.Add(Num, true);
					TownMainController.townInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;

			//ダブル床小物
			case 4:
				//Freeエリアで設置が必要な場所を特定			
				areaNo = PlayerPrefs.GetString("free_sfloor_two_area");
				// Same pair search as case 2, but on the small-floor key and tables.
				Num = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), areaNo);

				//家具セット
				if (TownMainController.townSmallFloorInteriorSetInfo[Num] || 
					TownMainController.townSmallFloorInteriorSetInfo[Num+1]){
					Num = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), areaNo);
					if (TownMainController.gardenSmallFloorInteriorSetInfo[Num] ||
				    TownMainController.gardenSmallFloorInteriorSetInfo[Num+1]){
						for(int i = 0; i < TownMainController.extendNum; i++){
							if (TownMainController.roomSmallFloorInteriorSetInfo[i][Num] || 
							    TownMainController.roomSmallFloorInteriorSetInfo[i][Num+1]){
								Debug.Log("not area");
							} else {
								interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.roomContainerObj [i].transform, "SmallFloor", areaNo, 
							                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
							                                                     1,
							                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
								
								TownMainController.roomSmallFloorInteriorSetInfo[i].Remove(Num);
								TownMainController.roomSmallFloorInteriorSetInfo[i].Add(Num, true);
								TownMainController.roomSmallFloorInteriorSetInfo[i].Remove(Num+1);
								TownMainController.roomSmallFloorInteriorSetInfo[i].Add(Num+1, true);
								TownMainController.roomInteriorBackGround[i][Num].GetComponent<AreaManager>().InteriorSetFlg = true;
								i = TownMainController.extendNum;
							}							
						}						
					} else {
						interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.gardenContainerObj.transform, "SmallFloor", areaNo, 
						                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
						                                                     1,
						                                                     System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));

						TownMainController.gardenSmallFloorInteriorSetInfo.Remove(Num);				
						TownMainController.gardenSmallFloorInteriorSetInfo.Add(Num, true);				
						TownMainController.gardenSmallFloorInteriorSetInfo.Remove(Num+1);				
						TownMainController.gardenSmallFloorInteriorSetInfo.Add(Num+1, true);
						TownMainController.gardenInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
					}
				} else {
					interiorObj = TownTwoAreaInteriorSetter.SetInterior (TownMainController.townContainerObj.transform, "SmallFloor", areaNo, 
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]),
					          1,
					          System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.CATEGORYID]));

					TownMainController.townSmallFloorInteriorSetInfo.Remove (Num);
					TownMainController.townSmallFloorInteriorSetInfo.Add (Num, true);		
					TownMainController.townSmallFloorInteriorSetInfo.Remove(Num+1);				
					TownMainController.townSmallFloorInteriorSetInfo.Add(Num+1, true);
					TownMainController.townInteriorBackGround[Num].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				break;
			// An unknown type leaves interiorObj as it was.
			default:
				break;
			}
			// The steps below need a placed object, so they are skipped when none is held.
			if (interiorObj == null) { return; }
			
			// AreaId receives the item type 1 to 4 chosen above, not an area number.
			interiorObj.GetComponent<DragDropInterior> ().AreaId = type;
			interiorObj.GetComponent<DragDropInterior>().MHouseItemId = System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]);
			
			// Records the slot the object was first built in; StockInteriorSetController reads it
			// after a true server result.
			StockInteriorSetController.SetBeforeInteriorParent (interiorObj.transform.parent);
			TownMainController.StockInteriorSet (interiorObj);
			
			// The camera is reset to its start position before moving onto the placed object.
			townMainCamera.setStartPosition();
			townMainCamera.SetWorldPosition(interiorObj.transform.position);
			
			// Three parents up from the object is the floor's grandparent, the same container name
			// StockInteriorSetController reads to pick the layer.
			townComboAnimationSetter.ComboAnimationCheck(interiorObj.transform.parent.transform.parent.transform.parent.name, type, System.Convert.ToInt32(stockItemSelectList[ShopAvatarConfig.EInOutAvatar.ID]), areaNo );
		}
	}
}
