/*
 * Places an interior item chosen in the shop into the town scene as a trial placement.
 * CheckShopItemData must run first: it caches the sibling controllers and the ViewCamera, pulls
 * the selection dictionary from the ShopItemData object, and only then calls setSelectShopItem.
 * That method uses the item's type to pick a floor or small-floor slot kind and reads the slot
 * name from PlayerPrefs. It tries the town area first, then the garden, then each room in order,
 * places the item in the first free slot and marks that slot in TownMainController's occupancy
 * tables. The placed object is then handed to the buy and town controllers, and the view camera is
 * moved onto it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Town.Main;

namespace Town.Main
{
/// <summary>
/// Needs TownMainController, ShopInteriorBuyController and both interior setters on the same
/// GameObject, since CheckShopItemData fetches them with GetComponent.
/// </summary>
public class ShopItemSelectInterior : MonoBehaviour
{
	/// <summary>
	/// Selected item data, read by the EInOutAvatar keys TYPE, ID and CATEGORYID; TYPE chooses the
	/// placement case, while ID and CATEGORYID are passed to the setter. Stays null until
	/// CheckShopItemData reads it.
	/// </summary>
	public IDictionary shopItemSelectList;
	
	/// <summary>
	/// Owns the town, garden and room occupancy tables, the container objects and the background
	/// objects that setSelectShopItem reads and updates.
	/// </summary>
	private TownMainController TownMainController;
	
	private ShopInteriorBuyController ShopInteriorBuyController;

	private TownOneAreaInteriorSetter TownOneAreaInteriorSetter;
	private TownTwoAreaInteriorSetter TownTwoAreaInteriorSetter;
	
	/// <summary>
	/// Used only after placement, to move the view onto the new object.
	/// </summary>
	private TownMainCamera townMainCamera;
	
	/// <summary>
	/// Object returned by the last SetInterior call; kept in a field so the steps after the switch
	/// can reach whichever branch set it.
	/// </summary>
	private GameObject interiorObj;
	
	/// <summary>
	/// Exposed through IsDataResult; it is set to false only when no ShopItemData object exists.
	/// </summary>
	private bool isDataFlg;
	public bool IsDataResult{
		get{return isDataFlg;}
	}
	
	/// <summary>
	/// Must run before any placement, since it fills every cached reference that setSelectShopItem
	/// dereferences.
	/// </summary>
	public void CheckShopItemData (){
		if(GameObject.Find("ShopItemData") != null){
			TownMainController = gameObject.GetComponent<TownMainController>();
			
			ShopInteriorBuyController = gameObject.GetComponent<ShopInteriorBuyController>();
			
			TownOneAreaInteriorSetter = gameObject.GetComponent<TownOneAreaInteriorSetter>();
			TownTwoAreaInteriorSetter = gameObject.GetComponent<TownTwoAreaInteriorSetter>();
			
			// Requires a ViewCamera object carrying TownMainCamera whenever ShopItemData exists;
			// otherwise this line throws.
			townMainCamera = GameObject.Find("ViewCamera").GetComponent<TownMainCamera>();

			shopItemSelectList = GameObject.Find("ShopItemData").GetComponent<ShopItemData>().GetSelectShopItemData();	// どのデータが帰ってくるかわからない
			// Placement runs only when data is in hand; a null result skips it and leaves
			// isDataFlg as it was.
			if(shopItemSelectList != null)
			{
				isDataFlg = true;
				setSelectShopItem ();
			}
		}else{
			Debug.Log("NothingCheckShopItemData");
			isDataFlg = false;
		}
	}
	
	/// <summary>
	/// Chooses setter and table family from TYPE: 1 and 3 use the one-area setter, 2 and 4 the
	/// two-area setter; 1 and 2 use the Floor tables, 3 and 4 the SmallFloor tables. Every case
	/// follows the same search order: town, then garden, then rooms by index.
	/// </summary>
	private void setSelectShopItem(){
		int _pos = 0;
		
		// TYPE is converted through Int16, so it must fit in a short; a value outside 1 to 4
		// matches no case, and no slot is searched.
		int _type = Convert.ToInt16(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.TYPE]);
		string _layer = string.Empty;
		
		switch(_type)
		{
        // One-slot floor item. The PlayerPrefs string must be a member name of both TownArea and
        // GardenAndRoomArea: it is parsed as TownArea for the town table and re-parsed as
        // GardenAndRoomArea before the garden and room tables are read, so the same name can map
        // to different indexes.
        case 1: // _one_area
			
			// アイテムのあるエリアの場所を取得
			_layer = PlayerPrefs.GetString("free_floor_one_area");
			
			// そのエリアの場所を取得
			_pos = (int)Enum.Parse(typeof(TownMainConfig.TownArea), _layer);
			
        	// そのエリアが他のインテリアに使用されていないかを見る
			// 使用されているとき
			if(this.TownMainController.townFloorInteriorSetInfo[_pos] == true){
				
				// 家テクスチャにそのエリアの場所があるかを見る
				_pos = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), _layer);
				
				// ある場合
				if(this.TownMainController.gardenFloorInteriorSetInfo[_pos] == true){
					
					// 全部の部屋の同じ場所を見る
					for(int _i = 0; _i < this.TownMainController.extendNum; _i++){
						
						// あるとき
						if(this.TownMainController.roomFloorInteriorSetInfo[_i][_pos] == true){
							// This room's slot is taken, so the loop moves to the next room; if
							// every room below extendNum is taken, this case sets no object.
							Debug.Log("not area");
						}
						
						// ないとき
						else if(this.TownMainController.roomFloorInteriorSetInfo[_i][_pos] == false){
							// インテリアをセット
							interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.roomContainerObj[_i].transform
																,"Floor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
							
							// インテリアセットのリストを更新
							this.TownMainController.roomFloorInteriorSetInfo[_i].Remove(_pos);
							// Together with the Remove above, this replaces the slot's entry with
							// true so later searches see it as taken. The loop index is then
							// pushed to extendNum, so only the first free room receives the item.
							this.TownMainController.roomFloorInteriorSetInfo[_i].Add(_pos, true);
							
							// 背景を変更
							this.TownMainController.roomInteriorBackGround[_i][_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
							
							// ループを終了
							_i = this.TownMainController.extendNum;
						}
					}
					
				// ない場合
				}else if(this.TownMainController.gardenFloorInteriorSetInfo[_pos] == false){
					// インテリアをセット
					interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.gardenContainerObj.transform
																,"Floor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
					
					// インテリアセットのリストを更新
					this.TownMainController.gardenFloorInteriorSetInfo.Remove(_pos);
					// Marks the garden slot as taken at its GardenAndRoomArea index; the garden
					// background at that same index is flagged next.
					this.TownMainController.gardenFloorInteriorSetInfo.Add(_pos, true);
					
					// 背景を変更
					this.TownMainController.gardenInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				
			// 使用されてないとき
			}else{
				// インテリアをセット
				interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.townContainerObj.transform
															,"Floor"
															,_layer
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
															,1
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
				
				// インテリアセットのリストを更新
				this.TownMainController.townFloorInteriorSetInfo.Remove(_pos);
				// The town slot was free, so it is marked at its TownArea index; _pos still holds
				// that index here because the re-parse happens only in the occupied branch.
				this.TownMainController.townFloorInteriorSetInfo.Add(_pos, true);
				
				// 背景を変更
				this.TownMainController.townInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
			}
			
        	break;
		// Two-slot floor item covering the parsed index and the one after it. For example, a name
		// parsed to index 3 checks slots 3 and 4, treats the area as taken if either is true, and
		// places the item only when both are false. Each table therefore needs a key at index + 1
		// as well.
		case 2: // _two_area
			// アイテムのあるエリアの場所を取得
			_layer = PlayerPrefs.GetString("free_floor_two_area");
			
			// そのエリアの場所を取得
			_pos = (int)Enum.Parse(typeof(TownMainConfig.TownArea), _layer);
			
        	// そのエリアが他のインテリアに使用されていないかを見る
			// 使用されているとき
			if(this.TownMainController.townFloorInteriorSetInfo[_pos] == true || this.TownMainController.townFloorInteriorSetInfo[_pos + 1] == true){
				
				// 家テクスチャにそのエリアの場所があるかを見る
				_pos = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), _layer);
				
				// ある場合
				if(this.TownMainController.gardenFloorInteriorSetInfo[_pos] == true 
					|| this.TownMainController.gardenFloorInteriorSetInfo[_pos + 1] == true){
					// 全部の部屋の同じ場所を見る
					for(int _i = 0; _i < this.TownMainController.extendNum; _i++){
						
						// あるとき
						if(this.TownMainController.roomFloorInteriorSetInfo[_i][_pos] == true 
							|| this.TownMainController.roomFloorInteriorSetInfo[_i][_pos + 1] == true){
							// At least one of the two slots in this room is taken, so this room is
							// passed over.
							Debug.Log("not area");
						}
						
						// ないとき
						else if(this.TownMainController.roomFloorInteriorSetInfo[_i][_pos] == false 
							&& this.TownMainController.roomFloorInteriorSetInfo[_i][_pos + 1] == false){
							
							// インテリアをセット
							interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.roomContainerObj[_i].transform
																,"Floor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
							
							// インテリアセットのリストを更新
							this.TownMainController.roomFloorInteriorSetInfo[_i].Remove(_pos);
							// Both covered slots are marked as taken, while the background flag
							// below is set only at the first index.
							this.TownMainController.roomFloorInteriorSetInfo[_i].Add(_pos, true);
							this.TownMainController.roomFloorInteriorSetInfo[_i].Remove(_pos + 1);
							this.TownMainController.roomFloorInteriorSetInfo[_i].Add(_pos + 1, true);
							
							// 背景を変更
							this.TownMainController.roomInteriorBackGround[_i][_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
							
							// ループを終了
							_i = this.TownMainController.extendNum;
						}
					}
					
				// ない場合
				}else if(this.TownMainController.gardenFloorInteriorSetInfo[_pos] == false 
					&& this.TownMainController.gardenFloorInteriorSetInfo[_pos + 1] == false){
					
					// インテリアをセット
					interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.gardenContainerObj.transform
																,"Floor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
					
					// インテリアセットのリストを更新
					this.TownMainController.gardenFloorInteriorSetInfo.Remove(_pos);
					// The same two-slot marking for the garden table, at _pos and _pos + 1.
					this.TownMainController.gardenFloorInteriorSetInfo.Add(_pos, true);
					this.TownMainController.gardenFloorInteriorSetInfo.Remove(_pos + 1);
					this.TownMainController.gardenFloorInteriorSetInfo.Add(_pos + 1, true);
					
					// 背景を変更
					this.TownMainController.gardenInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				
			// 使用されてないとき
			}else{
				// インテリアをセット
				interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.townContainerObj.transform
															,"Floor"
															,_layer
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
															,1
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
				
				// インテリアセットのリストを更新
				this.TownMainController.townFloorInteriorSetInfo.Remove(_pos);
				// The town path keeps the TownArea index, so the slots marked here are that index
				// and its successor.
				this.TownMainController.townFloorInteriorSetInfo.Add(_pos, true);
				this.TownMainController.townFloorInteriorSetInfo.Remove(_pos + 1);
				this.TownMainController.townFloorInteriorSetInfo.Add(_pos + 1, true);
				
				// 背景を変更
				this.TownMainController.townInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
			}
			
        	break;
		
        // Mirrors case 1 with the SmallFloor tables and the "SmallFloor" kind, reading the slot
        // name from its own PlayerPrefs key. Room and garden backgrounds still come from the same
        // background tables that floor items use.
        case 3: // _one_area
			
			// アイテムのあるエリアの場所を取得
			_layer = PlayerPrefs.GetString("free_sfloor_one_area");
			
			// そのエリアの場所を取得
			_pos = (int)Enum.Parse(typeof(TownMainConfig.TownArea), _layer);
			
        	// そのエリアが他のインテリアに使用されていないかを見る
			// 使用されているとき
			if(this.TownMainController.townSmallFloorInteriorSetInfo[_pos] == true){
				
				// 家テクスチャにそのエリアの場所があるかを見る
				_pos = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), _layer);
				
				// ある場合
				if(this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos] == true){
					
					// 全部の部屋の同じ場所を見る
					for(int _i = 0; _i < this.TownMainController.extendNum; _i++){
						
						// あるとき
						if(this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos] == true){
							// This room's small-floor slot is taken, so the search continues with
							// the next room.
							Debug.Log("not area");
						}
						
						// ないとき
						else if(this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos] == false){
							// インテリアをセット
							interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.roomContainerObj[_i].transform
																,"SmallFloor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
							
							// インテリアセットのリストを更新
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Remove(_pos);
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Add(_pos, true);
							
							// 背景を変更
							this.TownMainController.roomInteriorBackGround[_i][_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
							
							// ループを終了
							_i = this.TownMainController.extendNum;
						}
					}
					
				// ない場合
				}else if(this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos] == false){
					// インテリアをセット
					interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.gardenContainerObj.transform
																,"SmallFloor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
					
					// インテリアセットのリストを更新
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Remove(_pos);
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Add(_pos, true);
					
					// 背景を変更
					this.TownMainController.gardenInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				
			// 使用されてないとき
			}else{
				// インテリアをセット
				interiorObj = TownOneAreaInteriorSetter.SetInterior(this.TownMainController.townContainerObj.transform
															,"SmallFloor"
															,_layer
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
															,1
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
				
				// インテリアセットのリストを更新
				this.TownMainController.townSmallFloorInteriorSetInfo.Remove(_pos);
				this.TownMainController.townSmallFloorInteriorSetInfo.Add(_pos, true);
				
				// 背景を変更
				this.TownMainController.townInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
			}
			
        	break;
		// Mirrors case 2 for small-floor items: two adjacent SmallFloor slots must both be free,
		// and both are marked once the item is placed.
		case 4: // _two_area
			// アイテムのあるエリアの場所を取得
			_layer = PlayerPrefs.GetString("free_sfloor_two_area");
			
			// そのエリアの場所を取得
			_pos = (int)Enum.Parse(typeof(TownMainConfig.TownArea), _layer);
			
        	// そのエリアが他のインテリアに使用されていないかを見る
			// 使用されているとき
			if(this.TownMainController.townSmallFloorInteriorSetInfo[_pos] == true || this.TownMainController.townSmallFloorInteriorSetInfo[_pos + 1] == true){
				
				// 家テクスチャにそのエリアの場所があるかを見る
				_pos = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), _layer);
				
				// ある場合
				if(this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos] == true 
					|| this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos + 1] == true){
					// 全部の部屋の同じ場所を見る
					for(int _i = 0; _i < this.TownMainController.extendNum; _i++){
						
						// あるとき
						if(this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos] == true 
							|| this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos + 1] == true){
							// One of the two small-floor slots in this room is taken, so the room
							// is skipped.
							Debug.Log("not area");
						}
						
						// ないとき
						else if(this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos] == false 
							&& this.TownMainController.roomSmallFloorInteriorSetInfo[_i][_pos + 1] == false){
							
							// インテリアをセット
							interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.roomContainerObj[_i].transform
																,"SmallFloor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
							
							// インテリアセットのリストを更新
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Remove(_pos);
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Add(_pos, true);
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Remove(_pos + 1);
							this.TownMainController.roomSmallFloorInteriorSetInfo[_i].Add(_pos + 1, true);
							
							// 背景を変更
							this.TownMainController.roomInteriorBackGround[_i][_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
							
							// ループを終了
							_i = this.TownMainController.extendNum;
						}
					}
					
				// ない場合
				}else if(this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos] == false 
					&& this.TownMainController.gardenSmallFloorInteriorSetInfo[_pos + 1] == false){
					
					// インテリアをセット
					interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.gardenContainerObj.transform
																,"SmallFloor"
																,_layer
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
																,1
																,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
					
					// インテリアセットのリストを更新
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Remove(_pos);
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Add(_pos, true);
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Remove(_pos + 1);
					this.TownMainController.gardenSmallFloorInteriorSetInfo.Add(_pos + 1, true);
					
					// 背景を変更
					this.TownMainController.gardenInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
				}
				
			// 使用されてないとき
			}else{
				// インテリアをセット
				interiorObj = TownTwoAreaInteriorSetter.SetInterior(this.TownMainController.townContainerObj.transform
															,"SmallFloor"
															,_layer
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])
															,1
															,Convert.ToInt32(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CATEGORYID]));
				
				// インテリアセットのリストを更新
				this.TownMainController.townSmallFloorInteriorSetInfo.Remove(_pos);
				// Marks both small-floor town slots as taken; the background flag below covers
				// only the first.
				this.TownMainController.townSmallFloorInteriorSetInfo.Add(_pos, true);
				this.TownMainController.townSmallFloorInteriorSetInfo.Remove(_pos + 1);
				this.TownMainController.townSmallFloorInteriorSetInfo.Add(_pos + 1, true);
				
				// 背景を変更
				this.TownMainController.townInteriorBackGround[_pos].GetComponent<AreaManager>().InteriorSetFlg = true;
			}
			
        	break;
		}
		// Every step below dereferences interiorObj, so the method stops here when no object is
		// held.
		if(interiorObj == null){ return; }
		// Stores TYPE (1 to 4 in any case above) as the area id on the placed object, which must
		// carry a DragDropInterior component.
		interiorObj.GetComponent<DragDropInterior>().AreaId = Convert.ToInt16(shopItemSelectList[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.TYPE]);
		
		// Gives the buy controller the parent of the placed object; SetInterior received a town,
		// garden or room container transform.
		ShopInteriorBuyController.SetBeforeInteriorParent(interiorObj.transform.parent);
		TownMainController.TraialInterior(interiorObj);
		
		// The camera is reset first and then moved to the placed object's world position.
		townMainCamera.setStartPosition();
		// 配置するインテリアの位置にビューカメラを移動
		townMainCamera.SetWorldPosition(interiorObj.transform.position);
	}
}
}
