/*
 * Turns server responses into item-list state and screen updates. The base class calls ApiFinish
 * with each decoded response, and the inherited callApi name picks which keys are read into
 * itemList, itemCount and the other counters. The method then tells ItemController either to
 * redraw the list or, for a delete, wall discard or clothes change, to show a result popup or
 * reload the list. The ItemController property must be set before any response or DeleteItemList
 * call, because both use it directly. The getters expose the last stored values to ItemController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemDataAccess : BaseDataAccess {

	private	ItemController				itemController;
	private IList						itemList;
	private int							itemCount;
	/// <summary>
	/// Starts at 1 and DeleteItemList resets it to 1. Only card_item_list_api changes it.
	/// </summary>
	private int							pageMaxCount = 1;
	private int							avatarRoomItemCountMax;
	private int							townOpenCount;
	private int							recentPage;
	private bool						cardItemUsedFlag;
	private IList						defaultWallList;

	/// <summary>
	/// Sets the item controller.
	/// </summary>
	/// <value>The item controller.</value>
	public ItemController ItemController {
		set {
			itemController = value;
		}
	}

	/// <summary>
	/// Apis the finish.
	/// </summary>
	/// <param name="receiveData">Receive data.</param>
	protected override void ApiFinish(IDictionary receiveData) {
		if (receiveData != null) {
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble (receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble (receiveData ["stamina"]));
            // いいね！ボタン追加に伴う項目（ブラウザゲーム）
            PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));

			// Runs after the PlayerPrefs writes above, so the status bar can read the new ticket,
			// stamina and point values.
			GameObject.Find ("BaseWindowController").GetComponent<BaseWindowController> ().StatusUpdate ();

			// 最近使用したページ数をクリア
			recentPage = 0;

			// Every response first sets recentPage to 0, so GetRecentPage is non-zero only after
			// chara_avatar_clothes_list_api. API names with no case here, such as the delete,
			// discard and change calls, leave itemList and the counters unchanged.
			switch (callApi) {			
			case "item_list_api":
				itemList = null;
				itemList = new List<IDictionary>();

				AotSafe.ForEach((IList)receiveData ["item_list"], delegate (IDictionary itemInfo) {
					// Only category types 4, 5 and 3 are kept. itemCount below comes from the
					// server's item_count, so it can be larger than itemList.Count when other
					// categories were dropped.
					if ( Convert.ToInt16( itemInfo[ "item_category_type" ] ) == 4 ) {
						// インテリアのみリスト化
						itemList.Add(itemInfo);
					} else if ( Convert.ToInt16( itemInfo[ "item_category_type" ] ) == 5 ) {
						// 家具のみリスト化
                        itemList.Add(itemInfo);
                    } else if ( Convert.ToInt16( itemInfo[ "item_category_type" ] ) == 3 ) {
						// 外壁のみリスト化
						itemList.Add(itemInfo);
					}
					
				});

				itemCount = (int)Convert.ToDouble(receiveData["item_count"]);
				break;

			case "town_parts_list_api":
				itemList = null;
				itemList = new List<IDictionary>();
				// Town parts arrive as a dictionary, and its values are appended in
				// key-enumeration order. If the dictionary is null, itemList stays empty.
				IDictionary itemDataList = (IDictionary)receiveData["item_list"];
				if (itemDataList != null) {
					AotSafe.ForEach(((IDictionary)itemDataList).Keys, delegate (string key) {
						
					    itemList.Add((IDictionary)itemDataList[key]);
						
					});
				}
				itemCount = (int)Convert.ToDouble(receiveData["town_parts_item_count"]);
				// SetAvatarRoomItemCountMax can also overwrite this value from outside a response.
				avatarRoomItemCountMax = (int)Convert.ToDouble(receiveData["town_parts_item_count_max"]);
				// 建設したタウンの数を保持
				townOpenCount = (int)Convert.ToDouble(receiveData["town_open_count"]);
				break;

			case "town_parts_wall_list_api":
				itemList = null;
				itemList = new List<IDictionary>();

				// Both new lists are replaced at once by the response's own collections through
				// casts. itemList and defaultWallList therefore refer to the response objects
				// themselves, not to copies.
				defaultWallList = new List<IDictionary>();

				// 外壁データを格納
				itemList = (IList)receiveData["wall_list"];

				// デフォルト外壁リストを保持
				defaultWallList = (IList)receiveData["default_town_parts_wall_list"];

				itemCount = (int)Convert.ToDouble(receiveData["item_count"]);
				break;

			case "chara_avatar_list_api":
				itemList = null;
				itemList = new List<IDictionary>();

                IDictionary CharaDataList = null;
				// If chara_avatar_list is null, CharaDataList stays null and itemList is left
				// empty, while itemCount is still updated.
				if (receiveData["chara_avatar_list"] != null) {
					CharaDataList = (IDictionary) receiveData["chara_avatar_list"];
				}

				if (CharaDataList != null) {
					AotSafe.ForEach(((IDictionary)CharaDataList).Keys, delegate (string key) {

						itemList.Add((IDictionary)CharaDataList[key]);
						
					});
				}

				itemCount = (int)Convert.ToDouble(receiveData["item_count"]);
				break;

			case "chara_avatar_clothes_list_api":
				itemList = null;
				itemList = new List<IDictionary>();

				// As with walls, itemList becomes the response's list object itself.
				itemList = (IList)receiveData["chara_avatar_clothes_list"];
				// 最近使用したページ数を保持
				recentPage = Convert.ToInt32(receiveData["page"]);
				itemCount = (int)Convert.ToDouble(receiveData["item_count"]);
				break;

			case "card_item_list_api":
				
				itemList = null;
				itemList = new List<IDictionary>();
				
				itemList = (IList)receiveData["card_item_list"];
				// This case does not touch itemCount, so GetItemCount keeps the value from the
				// previous list response.
				pageMaxCount = (int)Convert.ToDouble(receiveData["page_max"]);
				break;

			case "card_item_used_api":
				// The flag is stored for GetcCardItemUsedFlag. This API is not in the exclusion
				// test below, so after the story starts the list is redrawn as well.
				cardItemUsedFlag = Convert.ToBoolean(receiveData["card_item_used_result"]);

				if (cardItemUsedFlag == true) {
					// カードアイテム使用時通信成功の場合
					itemController.CardItemsStoryPlay();
				}
				break;
			default:
				break;
			}

			// 消去、差し替えの場合はアイテムリストを再描画しない
			if ((callApi != "town_parts_delete_api") && (callApi != "town_parts_wall_discard_api") && (callApi != "chara_avatar_clothes_change_api")) {
				// Every callApi except the three named in the test redraws, including
				// card_item_used_api and names with no case in the switch.
				itemController.DisplayItemList();
			}
			else {
				if (callApi == "town_parts_wall_discard_api") {
					// 外壁の使用状態を取り消した場合のみポップアップ表示

					// 使用状態を取り消した表示ポップアップを表示する
					itemController.gameObject.SendMessage("DisplayThrowAwayResultPopUp");

				} else if (callApi == "chara_avatar_clothes_change_api") {
					// ユーザーデータの着衣ステータス変更
					SetDataCharaStatus(receiveData);

					// アバター部屋で着替えた場合
					if (Application.loadedLevel == 37) {
						GameObject[] charaAvatarList = GameObject.FindGameObjectsWithTag("CharaAvatar");
						AotSafe.ForEach(charaAvatarList, delegate (GameObject avatar) {
							// Avatars are matched by comparing the GameObject name with chara_id
							// cast to string.
							if (avatar.name == (string)receiveData["chara_id"]) {
								itemController.GetComponent<ItemController>().ChangeCharaAvatarClothes(avatar, (string)receiveData["chara_sns_id"]);
							}
						});
					}
						// ひみつの部屋で着替えた場合
					else if ( Application.loadedLevel == 36 )
					{
						GameObject charaAvatar = GameObject.Find( "CharaAvatar" ).gameObject;
						// Route id to character id, for example route 9 → 7 → 7 % 6 = 1 → 1 + 2 -
						// 1 = 2. Route ids of 2 or more give ids cycling through 1 to 6.
						int iRouteId = PlayerPrefs.GetInt("his_room_route_id");
						iRouteId -= 2;
						int iHisCharaId = (iRouteId % 6) + 2 - 1;

						// 表示しているキャラクターと取得したキャラIDが一致した場合
						if(iHisCharaId == System.Convert.ToInt32(receiveData["chara_id"])) {
							itemController.GetComponent<ItemController>().ChangeCharaAvatarClothes( charaAvatar, (string)receiveData["chara_sns_id"] );
						}
					}
						// 衣装替え画面で着替えた場合
					else if ( Application.loadedLevel == 35 )
					{
						GameObject charaAvatar = GameObject.Find( "CharaAvatar(Clone)" ).gameObject;
						
						int			routeId		= PlayerPrefs.GetInt( "m_route_id" );
						int iChangeCharaId = 0;
						// When the entry flag is 1 and a positive stored chara id exists, that id
						// is used. Otherwise the same route formula as in scene 36 applies, with
						// m_route_id as its input.
						if ( PlayerPrefs.HasKey( "is_dalsanix_entry" ) && PlayerPrefs.GetInt( "is_dalsanix_entry" ) == 1 && PlayerPrefs.HasKey( "m_dalsanix_chara_id" ) && PlayerPrefs.GetInt( "m_dalsanix_chara_id" ) > 0 )
						{
							iChangeCharaId = PlayerPrefs.GetInt( "m_dalsanix_chara_id" );
						}
						else
						{
							routeId -= 2;
							iChangeCharaId = (routeId % 6) + 2 - 1;
						}
						// 表示しているキャラクターと取得したキャラIDが一致した場合
						if(iChangeCharaId == System.Convert.ToInt32(receiveData["chara_id"])) {
							itemController.GetComponent<ItemController>().ChangeCharaAvatarClothes( charaAvatar, (string)receiveData["chara_sns_id"] );
						}
					}
					
					// 着衣ステータスを変更した場合、結果を表示する
					itemController.gameObject.SendMessage("DisplayAvatarChangeResultPopUp");

				}else {
					// タウン管理画面でのアイテム消去時
					if ( Application.loadedLevel == 37 ) {
						// タウン部品数を更新
						Town.Main.TownMainData TownMainData = new Town.Main.TownMainData();
						// The stored town part count drops by one only when scene 37 is loaded. In
						// other scenes only the reload happens.
						int townParts = TownMainData.GetTownPartsCount();
						TownMainData.SetTownPartsCount(townParts - 1);
					}

					// アイテムを消去した場合は、アイテムリストを再度取得する
					StartCoroutine(ReloadList());
				}
			}
		}
	}

	/// <summary>
	/// 一コマ後にロードさせるAPIの設定
	/// </summary>
	/// <returns>The list.</returns>
	private IEnumerator ReloadList() {
		// Waits one frame before RestartApi is sent, so the request starts after this response
		// handling has finished.
		yield return 0;

		// 同じ名称のアイテムのリストを再度リロード
		itemController.transform.gameObject.SendMessage( "RestartApi" );
	}


	/// <summary>
	/// Sets the item list his wear.
	/// </summary>
	/// <param name="closetData">Closet data.</param>
	private void SetItemListHisWear(IDictionary closetData) {
		// Builds a fresh list of name and image_path entries from the closet entries' NAME and URL
		// values, in key order.
		itemList = new List<object>();
		AotSafe.ForEach(closetData.Keys, delegate (string itemId) {
			IDictionary closetInfo = (IDictionary)closetData[itemId];
			IDictionary itemInfo = new Dictionary<string, object>();
			itemInfo["name"] = Convert.ToString(closetInfo["NAME"]);
			itemInfo["image_path"] = Convert.ToString(closetInfo["URL"]);
			itemList.Add(itemInfo);
		});
	}

	/// <summary>
	/// ユーザーデータの着衣ステータスを更新
	/// </summary>
	/// <param name="receive_data">Receive_data.</param>
	private void SetDataCharaStatus(IDictionary receive_data){
		// Chara ids 1 to 6, 11 and 14 each map to one UserData clothes field. Any other id changes
		// nothing.
		int Chara = Convert.ToInt32 (receive_data ["chara_id"]);
		string CharaClothesID = (string)receive_data ["chara_sns_id"];

		switch (Chara) {
			case 1:
				UserData.CharaClothesKs = CharaClothesID;
				break;
			case 2:
				UserData.CharaClothesKb = CharaClothesID;
				break;
			case 3:
				UserData.CharaClothesKc = CharaClothesID;
				break;
			case 4:
				UserData.CharaClothesSy = CharaClothesID;
				break;
			case 5:
				UserData.CharaClothesAd = CharaClothesID;
				break;
			case 6:
				UserData.CharaClothesHk = CharaClothesID;
				break;
			case 11:
				UserData.CharaClothesSt = CharaClothesID;
				break;
			case 14:
				UserData.CharaClothesKm = CharaClothesID;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// アイテムリストのゲッター
	/// </summary>
	/// <returns>The item list.</returns>
	public IList GetItemList() {
		return itemList;
	}

	/// <summary>
	/// Clears only the list, the count and the page max, then redraws. townOpenCount,
	/// avatarRoomItemCountMax, defaultWallList and recentPage keep their values.
	/// </summary>
	public void DeleteItemList() {
		itemList = null;
		itemCount = 0;
		pageMaxCount = 1;

		itemController.DisplayItemList();
	}

	/// <summary>
	/// The item count.
	/// </summary>
	/// <returns>The item count.</returns>
	public int GetItemCount() {
		return itemCount;
	}

	/// <summary>
	/// Gets the page max count.
	/// </summary>
	/// <returns>The page max count.</returns>
	public int GetPageMaxCount() {
		return pageMaxCount;
	}

	/// <summary>
	/// Gets the card item used flag.
	/// </summary>
	/// <returns>The card item used flag.</returns>
	public bool GetcCardItemUsedFlag() {
		// This changes only when a card_item_used_api response arrives.
		return cardItemUsedFlag;
	}
	/// <summary>
	/// Gets the avatar room item count max.
	/// </summary>
	/// <returns>The avatar room item count max.</returns>
	public int GetAvatarRoomItemCountMax() {
		return avatarRoomItemCountMax;
	}

	public void SetAvatarRoomItemCountMax(int itemCountMax) {
		avatarRoomItemCountMax = itemCountMax;
	}

	/// <summary>
	/// Gets the tawn open count.
	/// </summary>
	/// <returns>The tawn open count.</returns>
	public int GetTownOpenCount() {
		return townOpenCount;
	}

	/// <summary>
	/// Gets the default wall list.
	/// </summary>
	/// <returns>The default wall list.</returns>
	public IList GetDefaultWallList() {
		return defaultWallList;
	}

	public int GetRecentPage() {
		return recentPage;
	}
}
