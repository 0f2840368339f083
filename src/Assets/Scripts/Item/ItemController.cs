/*
 * Drives a tabbed, paged item popup covering interior parts, wallpapers, owned items, characters
 * with their clothes, and card items. Each entry point or tab handler sets searchType, the page
 * and the filter ids, then ExecuteApi hands the API name and parameters to ItemDataAccess and
 * starts the request. DisplayItemList later reads the result back from ItemDataAccess, clears the
 * previous page and passes the list to the Display method that searchType selects. Those methods
 * build at most six thumbnail panels named by index, store each entry under that name, and open a
 * detail panel whose buttons message itemPanel or this component. Confirmation popups start
 * follow-up requests (sell, discard, send, change clothes) through the same ExecuteApi path, and
 * the list is reloaded through RestartApi.
 */
using UnityEngine;
using System.Collections;
using System;
//Dictionary,List 使用
using System.Collections.Generic;

/// <summary>
/// Expects to sit on the same GameObject as an ItemDataAccess component; ExecuteApi fetches that
/// component from gameObject each time and registers this controller on it before starting a
/// request.
/// </summary>
public class ItemController : MonoBehaviour
{
	/// <summary>
	/// Name of the last API requested; OnPagerButton sends it again with a new page, and RestartApi
	/// overwrites it from searchType before reloading.
	/// </summary>
	private string callApi;
	
	/// <summary>
	/// Shared confirm and result popup used by the sell, discard and card-send dialogs; it is
	/// created lazily under the ItemPanel clone and reused for as long as it exists.
	/// </summary>
	private GameObject popUpWindow;
	/// <summary>
	/// Popup for the take-off confirmation; while it exists, ChangeAnimation leaves the avatar
	/// where ShowHisWearPutOffConfirmWindow moved it.
	/// </summary>
	private GameObject AvatarPutOffPopUpWindow;
	/// <summary>
	/// Short-lived result popup for clothes changes; SetDestroyPopupTime destroys it and sets it to
	/// null after 1.3 seconds.
	/// </summary>
	private GameObject AvatarChangePopUpWindow;
	/// <summary>
	/// Root of the item popup, built once by CreateItemPanelPopUpWindow; most detail buttons send
	/// their messages to it rather than to this component.
	/// </summary>
	private GameObject itemPanel;
	/// <summary>
	/// Parent of the thumbnail panels; DisplayItemList empties it before each redraw, and UIGrid on
	/// it lays the panels out.
	/// </summary>
	private GameObject itemPanelGrid;
	/// <summary>
	/// Pager driven only by SendMessage; it is hidden and shown through its UIPanel alpha rather
	/// than by deactivating it.
	/// </summary>
	private GameObject itemPager;
	/// <summary>
	/// Detail panels for plain entries and for characters; each is created on first use and
	/// destroyed when DisplayItemList clears a previously filled grid.
	/// </summary>
	private GameObject itemDetailPanel;
	private GameObject charaDetailPanel;
	/// <summary>
	/// UseIcon objects of the clothes list, one slot per received entry; UseIconSet turns on only
	/// the one under the tapped thumbnail.
	/// </summary>
	private GameObject[] useIconObjectPool;
	
	/// <summary>
	/// Tab buttons and their background sprites; the current tab has its button and collider
	/// disabled and its sprite name shortened by one character.
	/// </summary>
	private UIButton interiorTabButton;
	private UIButton wallTabButton;
	private UIButton itemTabButton;
	private UIButton hisWearTabButton;
	private UIButton cardItemTabButton;
	private UISprite interiorTabButtonBackground;
	private UISprite wallTabButtonBackground;
	private UISprite itemTabButtonBackground;
	private UISprite hisWearTabButtonBackground;
	private UISprite cardItemTabButtonBackground;
	
	/// <summary>
	/// Fetched from this same GameObject; it carries the API name and request parameters in, and
	/// the list, counts and page data back out.
	/// </summary>
	private ItemDataAccess itemDataAccess;
	
	/// <summary>
	/// 1-based page sent as 'page' with every request; each launcher and tab handler resets it to
	/// 1.
	/// </summary>
	private int selectPage;
	/// <summary>
	/// Sent as category_id only when above zero; the character and clothes lists set it to 2, the
	/// other tabs to 0.
	/// </summary>
	private int avatarCategoryId;
	/// <summary>
	/// Wallpaper id sent only when above zero; it is set just before a discard and cleared only by
	/// the popup launchers.
	/// </summary>
	private int uTowmPartsWallId;
	/// <summary>
	/// Character whose clothes are listed; 0 means none chosen, which makes DisplayDetailChara show
	/// only the info label instead of the avatar.
	/// </summary>
	private int charaId;
	/// <summary>
	/// Clothes id sent only when above zero; it is set for a clothes change and cleared by
	/// OnHisAvatarButton.
	/// </summary>
	private int mCharaClothesId;
	/// <summary>
	/// Card item id sent only when above zero; it is set just before the card-used request.
	/// </summary>
	private int mCardItemId ;
	
	/// <summary>
	/// Fallback avatar id for DisplayDetailChara when an entry carries no chara_avatar_sns_id of
	/// its own.
	/// </summary>
	private string charaAvatarSnsId;
	
	/// <summary>
	/// Entry dictionaries keyed by thumbnail name such as '0_ItemThumbnailPanel'; each Display
	/// method replaces the map, so detail lookups see only the current page.
	/// </summary>
	private Dictionary<string,IDictionary> itemInfoData;
	/// <summary>
	/// Entry shown in a detail panel; the confirm dialogs and follow-up API calls all read from it,
	/// so they act on the most recently selected entry.
	/// </summary>
	private IDictionary itemDetailInfo;
	
	/// <summary>
	/// Chooses the list and the detail layout: 0 interior, 1 wallpaper, 2 items, 3 characters, 4 a
	/// character's clothes, 5 card items.
	/// </summary>
	private int searchType;
	/// <summary>
	/// Number of panels placed in the last redraw, including empty and lock slots; it also supplies
	/// the index used in each new panel name.
	/// </summary>
	private int lastLoopCount;
	/// <summary>
	/// Read from ItemDataAccess on every redraw and handed out unchanged by GetTownOpenCount.
	/// </summary>
	private int townOpenCount;
	
	private IList defaultWallList;
	
	/// <summary>
	/// Set by OnPutOffButton so the next clothes-change result is reported as taken off;
	/// DisplayAvatarChangeResultPopUp clears it again.
	/// </summary>
	private bool putOffPopFlag;
	/// <summary>
	/// Length of the last clothes list received; UseIconSet uses it as its loop bound over
	/// useIconObjectPool.
	/// </summary>
	private int CharalistCount;
	
	//---- add start 2014/11/27 Avatar表示 ----
	private AvatarAnimationController AvatarAnimationCnt;
	/// <summary>
	/// Set after putting clothes on so the next DisplayDetailChara plays the happy animation once;
	/// it is cleared as soon as that happens.
	/// </summary>
	private bool CharaActionHappyFlag;
	//---- add end 2014/11/27 Avatar表示 ----
	
	//--------------------------------
	// Awake
	//--------------------------------
	void Awake () {
	}
	
	//--------------------------------
	// 初期化
	//--------------------------------
	void Start (){}
	
	//--------------------------------
	// Update
	//--------------------------------
	void Update () {}
	
	//--------------------------------
	// ここからパブリックメソッド
	//--------------------------------
	
	//--------------------------------
	// 【置く】用ポップ起動メソッド
	//--------------------------------
	public void DisplayItemPopUp ()
	{
		// Builds the panel, grid, pager and tab references on the first call; the tab buttons used
		// below are null until this has run.
		CreateItemPanelPopUpWindow();
		
		itemDataAccess = gameObject.GetComponent<ItemDataAccess>();
		
		string apiName = String.Empty;
		//--- add start 2014/10/08 ---
		searchType = (int)ItemListManager.Instance.GetOpenTab();
		//--- add end 2014/10/08 ---
			
		switch( searchType )
		{
			// Each case resets the page and the filter ids it relies on, then marks its tab; the
			// clothes list (4) reuses the character tab button.
			case 1:
				apiName = "town_parts_wall_list_api";
				selectPage = 1;
				avatarCategoryId = 0;
				uTowmPartsWallId = 0;
				mCardItemId = 0;
				
				ResetAllTabButton();
				SetActiveTabButton( wallTabButton, wallTabButtonBackground );
				break;
			case 2:
				apiName = "item_list_api";
				selectPage = 1;
				avatarCategoryId = 0;
				uTowmPartsWallId = 0;
				mCardItemId = 0;
			
				ResetAllTabButton();
				SetActiveTabButton( itemTabButton, itemTabButtonBackground );
				break;
			// Case 3 clears charaId, so the first character tapped becomes the one whose clothes
			// are listed; mCardItemId is left as it was.
			case 3:
				apiName = "chara_avatar_list_api";
				selectPage = 1;
				avatarCategoryId = 0;
				uTowmPartsWallId = 0;
				charaId = 0;
			
				ResetAllTabButton();
				SetActiveTabButton( hisWearTabButton, hisWearTabButtonBackground );
				break;
			case 4:
				apiName = "chara_avatar_clothes_list_api";
				selectPage = 1;
				avatarCategoryId = 0;
				uTowmPartsWallId = 0;
				mCardItemId = 0;
			
				ResetAllTabButton();
				SetActiveTabButton( hisWearTabButton, hisWearTabButtonBackground );
				break;
			case 5:
				apiName = "card_item_list_api";
				selectPage = 1;
				avatarCategoryId = 0;
				uTowmPartsWallId = 0;
				mCardItemId = 0;
			
				ResetAllTabButton();
				SetActiveTabButton( cardItemTabButton, cardItemTabButtonBackground );
				break;
			// An unknown tab leaves apiName empty, and ExecuteApi then switches to the interior
			// list, the interior tab and searchType 0.
			default:
				//データからちゃんと読み込めなかったらインテリアを表示
				break;
		}
		
		ExecuteApi( apiName );
		
		// The popup is activated after the request has been started; its grid is filled only when
		// DisplayItemList runs.
		itemPanel.SendMessage( "Active", true );
	}
	
	//--------------------------------
	// 【持ち物】ボタンからのポップ起動メソッド
	//--------------------------------
	public void GetStockItemPopUp ()
	{
		// Opens directly on the item tab, ignoring the stored tab choice that DisplayItemPopUp
		// reads from ItemListManager.
		CreateItemPanelPopUpWindow();
		
		ResetAllTabButton();
		SetActiveTabButton( itemTabButton, itemTabButtonBackground );
		
		searchType = 2;
		selectPage = 1;
		avatarCategoryId = 0;
		uTowmPartsWallId = 0;
		mCardItemId = 0;
		
		ExecuteApi("item_list_api");
		
		itemPanel.SendMessage( "Active", true );
	}
	
	//--------------------------------
	// 【部屋にあるもの】ボタンからのポップ起動メソッド
	//--------------------------------
	public void GetStockTownPartsPopUp ()
	{
		// Opens on the interior tab; searchType 0 also makes DisplayInterior add empty slots and a
		// lock slot after the owned parts.
		CreateItemPanelPopUpWindow();
		
		ResetAllTabButton();
		SetActiveTabButton( interiorTabButton, interiorTabButtonBackground );
		
		searchType = 0;
		selectPage = 1;
		avatarCategoryId = 0;
		uTowmPartsWallId = 0;
		mCardItemId = 0;
		ExecuteApi("town_parts_list_api");
		
		itemPanel.SendMessage( "Active", true );
	}
	
	//--------------------------------
	// 【記念】ボタンからのポップ起動メソッド
	//--------------------------------
	public void GetCardItemPopUp()
	{
		// Opens on the card item tab with the card id cleared, so the list request carries no
		// m_card_item_id.
		CreateItemPanelPopUpWindow();
		
		ResetAllTabButton();
		SetActiveTabButton( cardItemTabButton, cardItemTabButtonBackground );
		
		searchType = 5;
		selectPage = 1;
		avatarCategoryId = 0;
		uTowmPartsWallId = 0;
		mCardItemId = 0;
		
		ExecuteApi("card_item_list_api");
		
		itemPanel.SendMessage( "Active", true );
	}

	//--------------------------------
	// ここからプライベートメソッド
	//--------------------------------
	
	//--------------------------------
	// 共通API起動
	//--------------------------------
	private void ExecuteApi(string callApiName = "")
	{
		// An empty name, which is the default, means the interior list: this branch resets the
		// tab, searchType, page and filter ids before choosing town_parts_list_api.
		if( String.IsNullOrEmpty( callApiName ) )
		{
			//--- add start 2014/08/05 ---
			ResetAllTabButton();
			SetActiveTabButton( interiorTabButton, interiorTabButtonBackground );
			//--- add end 2014/08/05 ---
			
			searchType = 0;
			selectPage = 1;
			avatarCategoryId = 0;
			uTowmPartsWallId = 0;
			mCardItemId = 0;
			callApi = "town_parts_list_api";
		}
		else
		{
			callApi = callApiName;
		}
		
		// The request travels through ItemDataAccess: the API name, this controller as sender and
		// the parameter map are set on it, then ApiBegin starts it.
		itemDataAccess = gameObject.GetComponent<ItemDataAccess>();
		itemDataAccess.CallApi = callApi;
		itemDataAccess.ItemController = gameObject.GetComponent<ItemController>();
		
		// Only the page is always sent; each id below is added only when it is set, so an id left
		// over from an earlier action is sent again until something resets it.
		IDictionary dataSendCustomAPI = new Dictionary<string,object>();
		
		dataSendCustomAPI[ "page" ] = selectPage;
		
		if( avatarCategoryId > 0 )
		{
			dataSendCustomAPI["category_id"] = avatarCategoryId;
		}
		
		// The delete request needs the user-side part id of the entry in the detail panel, so
		// itemDetailInfo must already be set before a delete is requested.
		if( callApi.Contains("town_parts_delete_api") )
		{
			dataSendCustomAPI["u_town_parts_id"] = Convert.ToInt32( itemDetailInfo["u_town_parts_id"] );
		}
		
		if( uTowmPartsWallId > 0 )
		{
			dataSendCustomAPI["u_town_parts_wall_id"] = uTowmPartsWallId;
		}
		
		if( charaId > 0 )
		{
			dataSendCustomAPI["m_chara_id"] = charaId;
		}

		if( mCharaClothesId > 0 )
		{
			dataSendCustomAPI["m_chara_clothes_id"] = mCharaClothesId;
		}

		if( mCardItemId > 0 )
		{
			dataSendCustomAPI["m_card_item_id"] = mCardItemId;
		}
		
		itemDataAccess.SendData = dataSendCustomAPI;
		
		itemDataAccess.ApiBegin( false );
	}
	
	//--------------------------------
	// API結果表示で使う元データ取得
	//--------------------------------
	public void DisplayItemList()
	{
		// Reads the result ItemDataAccess holds; the Display method below gets it unchanged and
		// handles a null or empty list by drawing no entries.
		IList recieveItemList = itemDataAccess.GetItemList();
		townOpenCount = itemDataAccess.GetTownOpenCount() ;
		// Panels from the previous redraw are found by name, '0_ItemThumbnailPanel' up to
		// lastLoopCount-1, which also reaches empty and lock slots because they follow the same
		// naming.
		if(lastLoopCount > 0)
		{
			for(int i = 0; i < lastLoopCount; i++)
			{
				//ポケットアイコンパネル削除
				string iconPanelName = Convert.ToString(i);
				if(itemPanelGrid.transform.FindChild(iconPanelName + "_ItemThumbnailPanel"))
				{
					// Destroy only takes effect at the end of the frame; the DetachChildren call
					// after this block is what takes the old panels out of the grid straight away.
					Destroy(itemPanelGrid.transform.FindChild(iconPanelName + "_ItemThumbnailPanel").gameObject);
				}
			}
			//テーブル内の詳細パネル削除
			if(itemDetailPanel)
			{
				// Detail panels are dropped as well, so each redraw creates fresh ones bound to
				// the new list.
				Destroy(itemDetailPanel);
				itemDetailPanel = null;
			}
			if(charaDetailPanel)
			{
				Destroy(charaDetailPanel);
				charaDetailPanel = null;
			}
			//指定した親から、すべての子オブジェクトを切り離す
			itemPanelGrid.transform.DetachChildren();
		}
		// Reset here even when the grid was already empty; the Display method counts it up again
		// as it adds panels.
		lastLoopCount = 0;
		
		// searchType is whatever the last handler set, so it must still match the API whose result
		// is being shown.
		switch( searchType )
		{
			case 2:
				DisplayItem( recieveItemList );
				break;
			case 0:
				DisplayInterior( recieveItemList );
				break;
			case 1:
				DisplayWallList( recieveItemList );
				break;
			case 3:
				DisplayHisAvatar( recieveItemList );
				break;
			case 4:
				DisplayHisWear( recieveItemList );
				break;
			case 5:
				DisplayCardItem( recieveItemList );
				break;
			default: 
				break;
		}
		
		//作成したアイテムを並び替えする
		UIGrid grid = itemPanelGrid.GetComponent<UIGrid>();
		// UIGrid sorts its children by name, so the index prefix of each panel name fixes the
		// on-screen order; one digit is enough because a page holds at most six panels.
		grid.sorted = true;
		grid.repositionNow = true;
		
		//不要アセットを破棄する
		Resources.UnloadUnusedAssets();
	}
	
	//--------------------------------
	// アイテムリスト表示
	//--------------------------------
	private void DisplayItem(IList recieveItemList)
	{
		// A fresh map for each redraw; entries from the previous page can no longer be looked up
		// after this.
		itemInfoData = new Dictionary<string, IDictionary>();
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			int itemListCount = recieveItemList.Count;
			bool getFlag = true;
			
			// Builds at most six thumbnails: the loop stops once lastLoopCount reaches 6 even if
			// the server sent more entries.
			for(int i = 0; i < itemListCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				GameObject ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				//アイテムネーム表示
				UILabel ItemNameLabel  = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");				
				
				// Default thumbnail url built from m_house_item_id; the branch below swaps in the
				// entry's own image_path on the item tab.
				string imgurl = string.Format("{0}{1}_{2}{3}", "http://image-server.example/public_api/house_item_image/", itemInfo["m_house_item_id"], "thumb", ".png");
				
				// Items use item_name and their own image_path; other searchTypes use name and
				// write the built url back into the entry as image_path, which DisplayDetailInfo
				// reads later.
				if( searchType == 2 )
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["item_name"] );
					imgurl = (string)itemInfo["image_path"];
				}
				else
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["name"] );
					//画像欠損時に表示するデフォルト画像に表示させるためのダミーデータ
					itemInfo["image_path"] =  imgurl;
				}
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");

				//ボタン制御
				ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( false );

				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				// Icon taps are sent to this component; the function name is left as the prefab
				// has it, unlike the character and clothes lists, which set their own.
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
				
				//アイテム枚数表示
				UILabel ItemCount = (UILabel)ItemThumbnail.transform.FindChild("ItemCountLabel").gameObject.GetComponent("UILabel");
				
				// The count badge is shown on this tab for every entry, even a count of one,
				// unlike the card item tab.
				ItemCount.text = Convert.ToString( itemInfo["item_count"] );
				badge.alpha = 1f; //表示
				
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//最初の1個のみ詳細表示の呼び出し
				if(getFlag)
				{
					// Only the first thumbnail opens the detail panel; getFlag keeps later
					// iterations from replacing it.
					DisplayDetailInfo(ItemIconButton);
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
		}
		
		// The server's total count, not the number of panels drawn, decides whether the pager
		// appears.
		int itemCount = itemDataAccess.GetItemCount();
		
		//6以上の場合、ページャーの表示
		if( 6 < itemCount )
		{
			// Ceiling division: 13 items give 13/6 = 2 with remainder 1, so 3 pages; exactly 12
			// items give 2 pages.
			int itemMaxPage = itemCount / 6;
			
			if( (itemCount % 6) != 0)
			{
				itemMaxPage++;
			}
			
			// The pager is shown and hidden through UIPanel alpha, so the object stays active
			// either way.
			itemPager.GetComponent<UIPanel>().alpha = 1f;
			
			// Maximum page, current page and then setPagerInfo are sent to the pager in this
			// order.
			itemPager.SendMessage( "setMaxPage", itemMaxPage );
			itemPager.SendMessage( "setCurrentPage", selectPage );
			itemPager.SendMessage( "setPagerInfo" );
		}
		else
		{
			itemPager.GetComponent<UIPanel>().alpha = 0f;
		}
	}
	
	//--------------------------------
	// インテリアリスト表示
	//--------------------------------
	private void DisplayInterior(IList recieveItemList)
	{	
		itemInfoData = new Dictionary<string, IDictionary>();
		
		GameObject ItemThumbnail;
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			int itemListCount = recieveItemList.Count;
			bool getFlag = true;
			
			for(int i = 0; i < itemListCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				//アイテムネーム表示
				UILabel ItemNameLabel = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
				
				string imgurl = string.Format("{0}{1}_{2}{3}", "http://image-server.example/public_api/house_item_image/", itemInfo["m_house_item_id"], "thumb", ".png");
				
				if( searchType == 2 )
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["item_name"] );
					imgurl = (string)itemInfo["image_path"];
				}
				else
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["name"] );
					//画像欠損時に表示するデフォルト画像に表示させるためのダミーデータ
					itemInfo["image_path"] =  imgurl;
				}
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");
				// Interior parts never show the count badge.
				badge.alpha = 0f;//非表示
				
				//ボタン制御
				ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( false );

				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
				
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//最初の1個のみ詳細表示の呼び出し
				if(getFlag)
				{
					DisplayDetailInfo(ItemIconButton);
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
		}
		
		int itemCount = itemDataAccess.GetItemCount();
		
		// Interior tab only: pads the page with empty slots for free capacity, then adds a lock
		// slot whose extend button messages itemPanel.
		if(searchType == 0)
		{
			int maxItemNum = itemDataAccess.GetAvatarRoomItemCountMax();
			// Free slots left for this page: with a capacity of 10, 3 owned parts and page 1, this
			// gives 10 - 3 - 0 = 7.
			int remainItemCount = maxItemNum - itemCount - ((selectPage - 1) * 6);
			
			//空きのアイテムポケットの表示
			if( lastLoopCount < 6 && remainItemCount > 0 )
			{
				// Empty slots are added until the page holds six panels: with 3 parts and 7 free
				// slots, 3 empties fill the page and the lock slot is skipped; with capacity 4 and
				// 3 parts, one empty slot and then the lock slot are added.
				for(int i = 0; i < remainItemCount; i++)
				{
					// Empty slots get no entry in itemInfoData and no button wiring; they only
					// occupy grid positions.
					GameObject ItemThumbnailEmpty = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailEmptyPanel"), Vector3.zero, Quaternion.identity );
					ItemThumbnailEmpty.layer = 0;
					ItemThumbnailEmpty.transform.parent = itemPanelGrid.transform;
					ItemThumbnailEmpty.transform.localPosition = new Vector3( 0f, 0f, 0f );
					ItemThumbnailEmpty.transform.localScale = new Vector3( 1f, 1f, 1f );
					ItemThumbnailEmpty.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
					
					lastLoopCount++;
					if(6 <= lastLoopCount)
					{
						Debug.Log("over display count");
						break;
					}
				}
			}
			
			// lastLoopCount が 6 の時は表示対象ではないので、処理なし
			if( lastLoopCount < 6 )
			{
				//拡張ボタンの表示
				GameObject ItemThumbnailLock = (GameObject)Instantiate( Resources.Load("Item/ItemLockPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnailLock.layer = 0;
				ItemThumbnailLock.transform.parent = itemPanelGrid.transform;
				ItemThumbnailLock.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnailLock.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnailLock.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				lastLoopCount++;
				
				GameObject ItemExtendButton = ItemThumbnailLock.transform.FindChild("ExtendButton").gameObject;
				// The extend button targets itemPanel, so its handler lives on the panel rather
				// than on this component.
				ItemExtendButton.GetComponent<UIButtonMessage>().target = itemPanel;
			}
			
			
			// For interiors the pager counts capacity plus the lock slot: a capacity of 11 gives
			// 12, which is 2 pages.
			itemCount = maxItemNum + 1;
		}
		
		//6個以上の場合、ページャーの表示
		if(6 < itemCount)
		{
			int maxPage = itemCount / 6;
			
			if(itemCount%6 != 0)
			{
				maxPage++;
			}
			
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 1f;
			
			itemPager.SendMessage("setMaxPage", maxPage );
			itemPager.SendMessage("setCurrentPage", selectPage );
			itemPager.SendMessage("setPagerInfo");
		}
		else
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 0f;
		}
	}
	
	//--------------------------------
	// 壁紙の一覧取得
	//--------------------------------
	private void DisplayWallList(IList recieveItemList)
	{
		itemInfoData = new Dictionary<string,IDictionary>();
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			int itemListCount = recieveItemList.Count;
			bool getFlag = true;
			
			for(int i = 0; i < itemListCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				GameObject ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				//アイテムネーム表示
				UILabel ItemNameLabel = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
				
				string imgurl = string.Format("{0}{1}_{2}{3}", "http://image-server.example/public_api/house_item_image/", itemInfo["m_house_item_id"], "thumb", ".png");
				
				// Wallpapers are labelled from wall_name, and the built url is always stored back
				// into the entry as image_path.
				ItemNameLabel.text = Convert.ToString( itemInfo["wall_name"] );
				//画像欠損時に表示するデフォルト画像に表示させるためのダミーデータ
				itemInfo["image_path"] =  imgurl;
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");
				badge.alpha = 0f;//非表示
				
				//ボタン制御
				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
	
				// The UseIcon marks the wallpaper currently in use; a missing or null use_flag
				// counts as not in use.
				if( itemInfo["use_flag"] != null && Convert.ToBoolean( itemInfo["use_flag"] ) )
				{
					ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( true ); //表示
				}
				else
				{
					ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( false ); //非表示
				}
				
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//最初の1個のみ詳細表示の呼び出し
				if(getFlag)
				{
					DisplayDetailInfo(ItemIconButton);
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
		}
		
		int itemCount = itemDataAccess.GetItemCount();
		
		//6個以上の場合、ページャーの表示
		if(6 < itemCount)
		{
			int maxPage = itemCount / 6;
			
			if(itemCount%6 != 0)
			{
				maxPage++;
			}
			
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 1f;
			
			itemPager.SendMessage("setMaxPage", maxPage );
			itemPager.SendMessage("setCurrentPage", selectPage );
			itemPager.SendMessage("setPagerInfo");
		}
		else
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 0f;
		}
	}
	
	//--------------------------------
	// 着せ替え→ 着る キャラ一覧取得
	//--------------------------------
	private void DisplayHisAvatar(IList recieveItemList)
	{	
		itemInfoData = new Dictionary<string, IDictionary>();
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			int itemListCount = recieveItemList.Count;
			bool getFlag = true;
			
			for(int i = 0; i < itemListCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				GameObject ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";

				//アイテムネーム表示
				UILabel ItemNameLabel = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
				// Character entries carry their own image_path, so no url is built for them.
				ItemNameLabel.text = Convert.ToString( itemInfo["chara_name"] );
				
				string imgurl = (string)itemInfo["image_path"];
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");

				//ボタン制御
				ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( false );

				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
				// Taps here go to OnHisWearButton, which opens that character's clothes list
				// instead of refreshing a detail panel.
				ItemIconButton.GetComponent<UIButtonMessage>().functionName = "OnHisWearButton";

				//枚数欄非表示
				badge.alpha = 0f;
				
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//最初の1個のみ詳細表示の呼び出し
				if(getFlag)
				{
					// The first character is shown through DisplayDetailChara; while charaId is 0
					// that panel shows only its info label.
					DisplayDetailChara(ItemIconButton);
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
		}
		
		int itemCount = itemDataAccess.GetItemCount();
		
		//6個以上の場合、ページャーの表示
		if(6 < itemCount)
		{
			int maxPage = itemCount / 6;
			
			if(itemCount%6 != 0)
			{
				maxPage++;
			}
			
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 1f;
			
			itemPager.SendMessage("setMaxPage", maxPage );
			itemPager.SendMessage("setCurrentPage", selectPage );
			itemPager.SendMessage("setPagerInfo");
		}
		else
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 0f;
		}
	}
	
	//--------------------------------
	// 着せ替え→ 着せる 持ち服一覧取得
	//--------------------------------
	private void DisplayHisWear(IList recieveItemList)
	{
		itemInfoData = new Dictionary<string, IDictionary>();

		GameObject ItemThumbnail;
		
		GameObject firstItemIconButton = null;
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			// One pool slot per received entry; CharalistCount keeps that length for the loop in
			// UseIconSet.
			useIconObjectPool = new GameObject[ recieveItemList.Count ];
			CharalistCount = recieveItemList.Count;
			//---Start 2014/12/03 着替え時に脱げないバグ修正
			bool getUseIconFlag = false;
			//---End 2014/12/03 着替え時に脱げないバグ修正
			bool getFlag = true;
			
			for(int i = 0; i < CharalistCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				//アイテムネーム表示
				UILabel ItemNameLabel = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
				ItemNameLabel.text = Convert.ToString( itemInfo["chara_avatar_item_name"] );
				
				string imgurl = (string)itemInfo["image_path"];
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");

				//ボタン制御
				useIconObjectPool[i] =  ItemThumbnail.transform.FindChild("UseIcon").gameObject;

				// put_status is cast straight to bool, so each clothes entry must carry it; its
				// UseIcon marks the piece currently worn.
				if( ((bool)itemInfo["put_status"]) == false ){
					useIconObjectPool[i].SetActive( false );
				}else{
					useIconObjectPool[i].SetActive( true );
				}

				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
				// Taps go to UseIconSet, which moves the worn marker and refreshes the character
				// detail.
				ItemIconButton.GetComponent<UIButtonMessage>().functionName = "UseIconSet";
				
				//枚数欄非表示
				badge.alpha = 0f; //非表示
				
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//着ているものを詳細表示する
				if(System.Convert.ToBoolean(itemInfo["put_status"]))
				{
					// Each worn entry on the page is shown in the detail panel in turn, so the
					// last worn one stays displayed.
					DisplayDetailChara(ItemIconButton);
					getUseIconFlag = true;
				}
				//記録しといて止める
				else if(getFlag)
				{
					// Remembers the first unworn entry as the fallback for a page where nothing is
					// worn.
					firstItemIconButton = ItemIconButton;
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
			// With nothing worn, the first unworn entry is shown and marked as if tapped; since
			// every entry either is worn or can set the fallback, firstItemIconButton is always
			// set when this runs.
			if(!getUseIconFlag){
				DisplayDetailChara(firstItemIconButton);
				UseIconSet(firstItemIconButton);
			}
		}
		
		int itemCount = itemDataAccess.GetItemCount();
		
		//6個以上の場合、ページャーの表示
		if(6 < itemCount)
		{
			int maxPage = itemCount / 6;
			
			if(itemCount%6 != 0)
			{
				maxPage++;
			}
			
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 1f;
			
			itemPager.SendMessage("setMaxPage", maxPage );
			itemPager.SendMessage("setCurrentPage", selectPage );
			itemPager.SendMessage("setPagerInfo");
		}
		else
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 0f;
		}
	}
	
	//--------------------------------
	// カードアイテムリスト表示
	//--------------------------------
	private void DisplayCardItem(IList recieveItemList)
	{
		itemInfoData = new Dictionary<string,IDictionary>();
		
		if( recieveItemList != null && recieveItemList.Count > 0 )
		{
			int itemListCount = recieveItemList.Count;
			bool getFlag = true;
			
			for(int i = 0; i < itemListCount; i++)
			{
			  	IDictionary itemInfo = (IDictionary)recieveItemList[i];
				
				//vvv アイテムポケットのインスタンス vvv
				GameObject ItemThumbnail = (GameObject)Instantiate( Resources.Load("Item/ItemThumbnailPanel"), Vector3.zero, Quaternion.identity );
				ItemThumbnail.layer = 0;
				ItemThumbnail.transform.parent = itemPanelGrid.transform;
				ItemThumbnail.transform.localPosition = new Vector3( 0f, 0f, 0f );
				ItemThumbnail.transform.localScale = new Vector3( 1f, 1f, 1f );
				ItemThumbnail.name = Convert.ToString(lastLoopCount) + "_ItemThumbnailPanel";
				
				//アイテムネーム表示
				UILabel ItemNameLabel = (UILabel)ItemThumbnail.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
				
				string imgurl = string.Format("{0}{1}_{2}{3}", "http://image-server.example/public_api/house_item_image/", itemInfo["m_house_item_id"], "thumb", ".png");
				
				if( searchType == 5 )
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["item_name"] );
					imgurl = (string)itemInfo["image_path"];
				}
				else
				{
					ItemNameLabel.text = Convert.ToString( itemInfo["name"] );
					
					//画像欠損時に表示するデフォルト画像に表示させるためのダミーデータ
					itemInfo["image_path"] =  imgurl;
				}
				
				//アイテムアイコン配置
				GameObject ItemIcon = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject.transform.FindChild("ItemIcon").gameObject;

				StartCoroutine(
					NGUIImageSetter.ImgSetUrl(imgurl,
					                          ItemIcon,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localPosition,
					                          ItemIcon.transform.localScale
					)
				);
				
				//カードアイテム 枚数欄表示
				UISprite badge = (UISprite)ItemThumbnail.transform.FindChild("Badge").gameObject.GetComponent("UISprite");

				//ボタン制御
				ItemThumbnail.transform.FindChild("UseIcon").gameObject.SetActive( false );

				GameObject ItemIconButton = ItemThumbnail.transform.FindChild("ItemIconButton").gameObject;
				ItemIconButton.GetComponent<UIButtonMessage>().target = gameObject;
				
				//アイテム枚数表示
				UILabel ItemCount = (UILabel)ItemThumbnail.transform.FindChild("ItemCountLabel").gameObject.GetComponent("UILabel");
				
				ItemCount.text = Convert.ToString( itemInfo["item_count"] );
				// The badge appears only for two or more copies, while the count label itself is
				// filled for every entry.
				if( Convert.ToInt32( itemInfo["item_count"] ) >= 2 ){
					badge.alpha = 1f; //表示
				}else{
					badge.alpha = 0f; //非表示
				}
				//^^^ アイテムポケットのインスタンス ^^^
				
				itemInfoData.Add(ItemThumbnail.name, itemInfo);
				lastLoopCount++;
				
				//最初の1個のみ詳細表示の呼び出し
				if(getFlag)
				{
					DisplayDetailInfo(ItemIconButton);
					getFlag = false;
				}
				if(6 <= lastLoopCount)
				{
					break;
				}
			}
		}
		
		// Card items take the page count straight from ItemDataAccess and show the pager from 2
		// pages on, instead of deriving pages from an item count.
		int pageMaxCount = itemDataAccess.GetPageMaxCount();
		
		//ページャーの表示
		if( pageMaxCount >= 2 )
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 1f;
			
			itemPager.SendMessage("setMaxPage", pageMaxCount );
			itemPager.SendMessage("setCurrentPage", selectPage );
			itemPager.SendMessage("setPagerInfo");
		}
		else
		{
			UIPanel panel = itemPager.GetComponent<UIPanel>();
			panel.alpha = 0f;
		}
	}
	
	//--------------------------------
	//詳細パネル表示
	//--------------------------------
	private void DisplayDetailInfo ( GameObject touchObject )
	{
		// Created once and reused while it exists; DisplayItemList destroys it before redrawing a
		// filled grid.
		if( !itemDetailPanel )
		{
			itemDetailPanel = (GameObject)Instantiate( Resources.Load("Item/ItemDetailPanel"), Vector3.zero, Quaternion.identity );
			itemDetailPanel.layer = 0;
			itemDetailPanel.transform.parent = itemPanel.transform;
			itemDetailPanel.transform.localScale = new Vector3( 1f, 1f, 1f );
			itemDetailPanel.transform.localPosition = new Vector3( 0f, 0f, 0f );
		}
		
		// The tapped object is the icon button, and its parent's name is the key its entry was
		// stored under.
		itemDetailInfo = itemInfoData[touchObject.transform.parent.name];
		
		//アイテムネーム
		UILabel ItemNameLabel = (UILabel)itemDetailPanel.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
		
		// Entries with a name use it, otherwise item_name fills the label; wallpapers overwrite
		// this label again in InitItemDetailInfoForWall.
		if( itemDetailInfo["name"] != null )
		{
			ItemNameLabel.text = "『" + Convert.ToString( itemDetailInfo["name"] ) + "』";
		}
		else
		{
			ItemNameLabel.text = "『" + Convert.ToString( itemDetailInfo["item_name"] ) + "』";
		}
		
		//アイテムアイコン配置
		string imgurl = (string)itemDetailInfo["image_path"];
		
		GameObject ItemIcon = itemDetailPanel.transform.FindChild("ItemIcon").gameObject;
		
		StartCoroutine(
			NGUIImageSetter.ImgSetUrl(imgurl,
			                          ItemIcon,
			                          ItemIcon.transform.localPosition,
			                          ItemIcon.transform.localPosition,
			                          ItemIcon.transform.localScale
		)
		);
		
		// The character list (3) has no case here, since it uses DisplayDetailChara instead; the
		// other tabs each set up their own buttons.
		switch(searchType)
		{
			case 2:
				InitItemDetailInfoForItem();
				break;
			case 0:
				InitItemDetailInfoForInterior();
				break;
			case 1:
				InitItemDetailInfoForWall();
				break;
			case 4:
				InitItemDetailInfoForHisWear();
				break;
			case 5:
				InitItemDetailInfoForCardItem();
				break;
		}
	}
	
	//--------------------------------
	//着せ替えの着せる詳細表示
	//--------------------------------
	private void UseIconSet ( GameObject touchObject )
	{
		// Refreshes the character detail for the tapped clothes, then turns on only the UseIcon
		// whose panel name matches the tapped thumbnail and turns every other one off.
		DisplayDetailChara(touchObject);
		
		for(int i = 0; i < CharalistCount; i++)
		{
			if(this.useIconObjectPool[i].transform.parent.name == touchObject.transform.parent.name)
				useIconObjectPool[i].SetActive(true);
			else
				useIconObjectPool[i].SetActive(false);
		}
	}
	
	private void DisplayDetailChara( GameObject touchObject )
	{
		// Built once and reused; the avatar animation controller is looked up only here, so
		// ChangeAnimation depends on this having run first.
		if( !charaDetailPanel )
		{
			charaDetailPanel = (GameObject)Instantiate( Resources.Load("Item/CharaDetailPanel"), Vector3.zero, Quaternion.identity );
			charaDetailPanel.layer = 0;
			charaDetailPanel.transform.parent = itemPanel.transform;
			charaDetailPanel.transform.localScale = new Vector3( 1f, 1f, 1f );
			charaDetailPanel.transform.localPosition = new Vector3( 0f, 0f, 0f );
			//---- add start 2014/11/27 Avatar表示 ----
			AvatarAnimationCnt = charaDetailPanel.transform.FindChild("AvatarAnimationCnt").GetComponent<AvatarAnimationController>();
			//---- add end 2014/11/27 Avatar表示 ----
		}
		
		itemDetailInfo = itemInfoData[touchObject.transform.parent.name];
		
		//キャラアバター配置
		GameObject CharaAvatar = charaDetailPanel.transform.FindChild("PopUpCharaAvatar").gameObject ;
		AvatarCharaController avatarController = CharaAvatar.GetComponent<AvatarCharaController>();
		
		GameObject backButton = charaDetailPanel.transform.FindChild("BackArrowButton").gameObject;
		
		// The back arrow is shown only when ItemDataAccess reports page 1 as the most recent page,
		// and its message goes to this component.
		if(itemDataAccess.GetRecentPage() == 1){
			backButton.SetActive( true );
			
			backButton.GetComponent<UIButtonMessage>().target = gameObject;
		}
		else{
			backButton.SetActive( false );
		}
		
		// A chosen character gets its avatar, name and dress buttons; with charaId 0 only
		// ItemInfoLabel is turned on.
		if( charaId != 0 )
		{
			// Uses the entry's chara_avatar_sns_id when present, otherwise the id saved by
			// OnHisWearButton.
			avatarController.CharaSnsId = itemDetailInfo["chara_avatar_sns_id"] != null ? (string)itemDetailInfo["chara_avatar_sns_id"] : charaAvatarSnsId ;
			StartCoroutine( avatarController.ChangeAvatarImg () );//縫い目情報をセットし、キャラクターアバター表示を入れ替える
			//アバター名表示
			charaDetailPanel.transform.FindChild("ItemNameLabel").GetComponent<UILabel>().text = (string)itemDetailInfo["chara_avatar_item_name"];
			
			//着る
			GameObject dressUpButton = charaDetailPanel.transform.FindChild("ItemButton1").gameObject;
			//脱ぐ
			GameObject dressDownButton = charaDetailPanel.transform.FindChild("ItemButton2").gameObject;
			
			// Unworn clothes get a put-on button; worn clothes get a take-off button, except the
			// item whose id is '001', which gets neither.
			bool isTee = (bool)itemDetailInfo["put_status"];
			
			if(isTee==false)
			{
				dressUpButton.SetActive( true );
				
				// Both dress buttons message itemPanel, so the put-on and take-off handlers live
				// on the panel.
				dressUpButton.GetComponent<UIButtonMessage>().target = itemPanel;
				dressUpButton.GetComponent<UIButtonMessage>().functionName = "OnHisWaerPutOnButton";
				dressDownButton.SetActive( false );
			}
			else
			{
				if( (string)itemDetailInfo["chara_avatar_item_id"] != "001" ){
					dressDownButton.SetActive( true );
					
					dressDownButton.GetComponent<UIButtonMessage>().target = itemPanel;
					dressDownButton.GetComponent<UIButtonMessage>().functionName = "OnHisWaerPutOffButton";
					dressUpButton.SetActive( false );
				}else{
					dressUpButton.SetActive( false );
				  	dressDownButton.SetActive( false );
				}
			}
			
			//---- modify start 2014/11/27 Avatar表示 ----
			//---Start 2014/11/27 服を脱いだ時の処理を調整
			if( CharaActionHappyFlag )
			//---End 2014/11/27 服を脱いだ時の処理を調整
			{
				// The happy flag is consumed here, so only the first detail refresh after putting
				// clothes on plays it.
				StartCoroutine(ChangeAnimation(CharaAvatar,"happy"));
				CharaActionHappyFlag = false ;
			} else {
				StartCoroutine(ChangeAnimation(CharaAvatar,"idle"));
			}
			//---- modify end 2014/11/27 Avatar表示 ----
		}
		else
		{
			//キャラクター詳細不明の為空情報を開示
			charaDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.SetActive(true);
		}
	}
	
	//
	// ---- add start 2014/11/27 Avatar表示 ----
	//
	IEnumerator ChangeAnimation(GameObject CharaAvatar,string action){
		// Stops the avatar from moving and from taking taps while the animation sequence runs.
		CharaAvatar.GetComponent<AvatarCharaController>().MoveFlag = false;
		CharaAvatar.GetComponent<BoxCollider> ().enabled = false;
		
		Animation CharaAnim = CharaAvatar.GetComponent<Animation>();
		
		switch(action){
		case "idle":
			// Idle is not forced over a Happy clip that is still playing.
			if(!CharaAnim.IsPlaying("Happy")){
				AvatarAnimationCnt.SendMessage("PlayIdleAnimation2D", CharaAnim);
			}
			CharaAvatar.GetComponent<AvatarCharaController>().NextLotTime = 0 ;
			// After 0.7 seconds the avatar is put back in the panel unless the take-off popup
			// exists; a destroyed popup tests false in Unity, so a closed one no longer holds it
			// back.
			yield return new WaitForSeconds(0.7f);
			//---Strart add 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
			if(!AvatarPutOffPopUpWindow)
			//---End add 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
			{
			CharaAvatar.transform.localPosition = new Vector3(-235f,-1f,-20f);
			}
			CharaAvatar.transform.localScale = new Vector3(80f,80f,0f);
			break;
		case "happy":
			// Happy sequence: wait 0.7 seconds, place the avatar, play Happy for 1.5 seconds, then
			// return to idle.
			yield return new WaitForSeconds(0.7f);
			//---Strart add 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
			if(!AvatarPutOffPopUpWindow)
			//---End add 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
			{
			CharaAvatar.transform.localPosition = new Vector3(-235f,-1f,-20f);
			}
			CharaAvatar.transform.localScale = new Vector3(80f,80f,0f);
			AvatarAnimationCnt.SendMessage("PlayHappyAnimation2D", CharaAnim);
			yield return new WaitForSeconds(1.5f);
			AvatarAnimationCnt.SendMessage("PlayIdleAnimation2D", CharaAnim);
			CharaAvatar.GetComponent<AvatarCharaController>().NextLotTime = 0 ;
			break;
		// Any other action just starts idle, with no waiting and no repositioning.
		default:
			AvatarAnimationCnt.SendMessage("PlayIdleAnimation2D", CharaAnim);
			break;
		}
		
		CharaAvatar.GetComponent<AvatarCharaController>().MoveFlag = false;
	}
	//
	// ---- add end 2014/11/27 Avatar表示 ----
	//
	
	//--------------------------------
	//アイテムの詳細ボタン表示
	//--------------------------------
	 private void InitItemDetailInfoForItem(){
		GameObject InfoButton1 = itemDetailPanel.transform.FindChild("ItemButton1").gameObject;
		GameObject InfoButton2 = itemDetailPanel.transform.FindChild("ItemButton2").gameObject;
		
		UILabel ItemInfoLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.GetComponent("UILabel");
		
		ItemInfoLabel.text = "個数：" + Convert.ToString( itemDetailInfo["item_count"] );
		
		// The first button is not used for items at all.
		InfoButton1.SetActive(false);
		
		int itemCategoryType = Convert.ToInt16( itemDetailInfo["item_category_type"] );
		
		// Category 3 gets no action button; category 4 gets a gift button and any other category a
		// use button, both messaging itemPanel.
		if( itemCategoryType == 3 ){ //カードアイテム = 3
			InfoButton2.SetActive(false);
		}else{
			UISprite infoButton2Background = (UISprite)InfoButton2.transform.FindChild("Background").gameObject.GetComponent("UISprite");
			infoButton2Background.spriteName = "BtnPlainShort1";
			
			UILabel infoButton2Label = (UILabel)InfoButton2.transform.FindChild("Label").gameObject.GetComponent("UILabel");
			
			if( itemCategoryType == 4 )
			{
				infoButton2Label.text = "贈る";
				InfoButton2.GetComponent<UIButtonMessage>().target = itemPanel;
				InfoButton2.GetComponent<UIButtonMessage>().functionName = "OnItemGiftButton";
			}
			else
			{
				infoButton2Label.text = "使う";
				InfoButton2.GetComponent<UIButtonMessage>().target = itemPanel;
				InfoButton2.GetComponent<UIButtonMessage>().functionName = "OnItemUseButton";
			}

			InfoButton2.SetActive(true);
		}
		
	}
	
	//--------------------------------
	//インテリアの詳細ボタン表示
	//--------------------------------
	private void InitItemDetailInfoForInterior(){
		GameObject InfoButton1 = itemDetailPanel.transform.FindChild("ItemButton1").gameObject;
		GameObject InfoButton2 = itemDetailPanel.transform.FindChild("ItemButton2").gameObject;
		
		UILabel ItemInfoLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.GetComponent("UILabel");
		
		
		// Shows the charm value with two buttons, place and sell, both handled by itemPanel.
		ItemInfoLabel.text = "魅力：" + Convert.ToString( itemDetailInfo["charm"] );
		
		UISprite infoButton1Background = (UISprite)InfoButton1.transform.FindChild("Background").gameObject.GetComponent("UISprite");
		infoButton1Background.spriteName = "BtnPlainShort1";
		
		UILabel infoButton1Label = (UILabel)InfoButton1.transform.FindChild("Label").gameObject.GetComponent("UILabel");
		infoButton1Label.text = "置く";

	
		InfoButton1.GetComponent<UIButtonMessage>().target = itemPanel;
		InfoButton1.GetComponent<UIButtonMessage>().functionName = "OnTownPartsInstallationButton";
		InfoButton1.SetActive(true);
		
		UISprite infoButton2Background = (UISprite)InfoButton2.transform.FindChild("Background").gameObject.GetComponent("UISprite");
		infoButton2Background.spriteName = "BtnPlainShort4";
		
		UILabel infoButton2Label = (UILabel)InfoButton2.transform.FindChild("Label").gameObject.GetComponent("UILabel");
		infoButton2Label.text = "売る";

		InfoButton2.GetComponent<UIButtonMessage>().target = itemPanel;
		InfoButton2.GetComponent<UIButtonMessage>().functionName = "OnTownPartsSellButton";
		InfoButton2.SetActive(true);
		
	}
	
	//--------------------------------
	//壁紙の詳細ボタンの初期表示
	//--------------------------------
	private void InitItemDetailInfoForWall()
	{	
		// Overwrites the name that DisplayDetailInfo set with wall_name.
		UILabel ItemNameLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemNameLabel").gameObject.GetComponent("UILabel");
		
		ItemNameLabel.text = "『" + Convert.ToString( itemDetailInfo["wall_name"] ) + "』";
		
		GameObject InfoButton1 = itemDetailPanel.transform.FindChild("ItemButton1").gameObject;
		GameObject InfoButton2 = itemDetailPanel.transform.FindChild("ItemButton2").gameObject;

		string categoryLabel = string.Empty;
		// wall_category must be present and numeric, since int.Parse throws otherwise; categories
		// 1 to 4 get a label, anything else is logged and leaves the label empty.
		int categoryNumber = int.Parse(itemDetailInfo["wall_category"].ToString());
		switch ( categoryNumber )
		{
			case 1:
				categoryLabel = "中庭";
				break;
			case 2:
				categoryLabel = "リビング";
				break;
			case 3:
				categoryLabel = "ルーム";
				break;
			case 4:
				categoryLabel = "そら";
				break;
			default:
				Debug.Log("none wall category : " + categoryNumber );
				Debug.Log("house id : " + itemDetailInfo["m_house_item_id"] );
				break;
		}
		UILabel ItemInfoLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.GetComponent("UILabel");
		ItemInfoLabel.text = categoryLabel;
		
		InfoButton1.SetActive(true);
		UISprite infoButton1Background = (UISprite)InfoButton1.transform.FindChild("Background").gameObject.GetComponent("UISprite");
		UILabel infoButton1Label = (UILabel)InfoButton1.transform.FindChild("Label").gameObject.GetComponent("UILabel");
		
		InfoButton1.GetComponent<UIButtonMessage>().target = itemPanel;
		
		// A wallpaper in use can only be removed, one not in use can be selected or discarded; a
		// missing or null use_flag counts as not in use.
		if( 
			itemDetailInfo.Contains( "use_flag" ) 
			&& itemDetailInfo["use_flag"] != null
			&& Convert.ToBoolean( itemDetailInfo["use_flag"] )
		){
			infoButton1Background.spriteName = "BtnPlainShort4";
			infoButton1Label.text = "外す";

			InfoButton1.GetComponent<UIButtonMessage>().functionName = "OnWallRemoveButton";
		}
		else
		{
			infoButton1Background.spriteName = "BtnPlainShort1";
			infoButton1Label.text = "模様替え";

			InfoButton1.GetComponent<UIButtonMessage>().functionName = "OnWallSelectButton";
			
		}
		
		if(
			itemDetailInfo.Contains( "use_flag" )
			&& itemDetailInfo["use_flag"] != null
			&& Convert.ToBoolean( itemDetailInfo[ "use_flag" ] )
		){
			// The discard button is hidden for the wallpaper that is in use.
			InfoButton2.SetActive(false);
		}
		else
		{
			InfoButton2.SetActive(true);
			UISprite infoButton2Background = (UISprite)InfoButton2.transform.FindChild("Background").gameObject.GetComponent("UISprite");
			infoButton2Background.spriteName = "BtnPlainShort4";
			
			UILabel infoButton2Label = (UILabel)InfoButton2.transform.FindChild("Label").gameObject.GetComponent("UILabel");
			infoButton2Label.text = "捨てる";
			
			InfoButton2.GetComponent<UIButtonMessage>().target = itemPanel;
			InfoButton2.GetComponent<UIButtonMessage>().functionName = "OnWallThrowAway";
			
		}
		
	}
	
	/// <summary>
	/// The clothes tab takes its actions from the character panel, so both buttons of the plain
	/// detail panel are hidden.
	/// </summary>
	private void InitItemDetailInfoForHisWear()
	{
		GameObject InfoButton1 = itemDetailPanel.transform.FindChild("ItemButton1").gameObject;
		GameObject InfoButton2 = itemDetailPanel.transform.FindChild("ItemButton2").gameObject;
		
		InfoButton1.SetActive(false);
		InfoButton2.SetActive(false);
	}
	
	private void InitItemDetailInfoForCardItem()
	{
		GameObject infoButton1 = itemDetailPanel.transform.FindChild("ItemButton1").gameObject;
		GameObject infoButton2 = itemDetailPanel.transform.FindChild("ItemButton2").gameObject;
		
		string receiveDate = string.Empty;
		
		// A parsable receive_start_date is shown as yyyy/MM/dd under a heading with the label
		// shifted left; an unparsable one clears the label, and a missing one leaves it as it was.
		if( 
			itemDetailInfo.Contains( "receive_start_date" ) 
			&& itemDetailInfo["receive_start_date"] != null
		)
		{
			
			DateTime dt;
			if( DateTime.TryParse( (string)itemDetailInfo["receive_start_date"], out dt ) )
			{
				receiveDate = dt.ToString("yyyy/MM/dd");
				
				UILabel ItemInfoLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.GetComponent("UILabel");
				
				ItemInfoLabel.text = "【返信予定日】\n" + receiveDate ;
				
				ItemInfoLabel.transform.localPosition = new Vector3(-235f,ItemInfoLabel.transform.localPosition.y,ItemInfoLabel.transform.localPosition.z);
			}
			else
			{
				UILabel ItemInfoLabel  = (UILabel)itemDetailPanel.transform.FindChild("ItemInfoLabel").gameObject.GetComponent("UILabel");
				
				ItemInfoLabel.text = receiveDate;
			}
		}

		infoButton1.SetActive(true);
		
		UISprite infoButton1Background = (UISprite)infoButton1.transform.FindChild("Background").gameObject.GetComponent("UISprite");
		UILabel infoButton1Label = (UILabel)infoButton1.transform.FindChild("Label").gameObject.GetComponent("UILabel");
		
		infoButton1.GetComponent<UIButtonMessage>().target = itemPanel;
		
		// send_flag 1 with receive_flag 1 shows received, send_flag 1 alone shows sent, and both
		// clear the function name; otherwise the button sends OnCardItemSendConfirmButton to
		// itemPanel.
		if( itemDetailInfo.Contains( "send_flag" )  && itemDetailInfo[ "send_flag" ] != null && Convert.ToInt16( itemDetailInfo[ "send_flag" ] ) == 1 )
		{
			
			if( itemDetailInfo.Contains( "receive_flag" )  && itemDetailInfo[ "receive_flag" ] != null && Convert.ToInt16( itemDetailInfo[ "receive_flag" ] ) == 1 )
			{
				infoButton1Background.spriteName = "BtnShopPlainG";
				infoButton1Label.text = "お返し\n受け取り済";
				infoButton1.GetComponent<UIButtonMessage>().functionName = string.Empty;
				
				// Smaller label scale for the two-line caption.
				infoButton1Label.transform.localScale = new Vector3(18f,18f,1f);
			}
			else
			{
				infoButton1Background.spriteName = "BtnShopPlainG";
				infoButton1Label.text = "送信済";
				infoButton1.GetComponent<UIButtonMessage>().functionName = string.Empty;
				
				infoButton1Label.transform.localScale = new Vector3(28f,28f,1f);
			}			
		}
		else
		{
			infoButton1Background.spriteName = "BtnPlainShort1";
			infoButton1Label.text = "送信";
			infoButton1Label.transform.localScale = new Vector3(28f,28f,1f);
			infoButton1.GetComponent<UIButtonMessage>().functionName = "OnCardItemSendConfirmButton";
		}

		infoButton2.SetActive(false);
	}
	
	//--------------------------------
	//マテ一覧表示 ItemRequestMateListPanel
	//--------------------------------
	public void DisplayMateList()
	{
		// Builds the mate list under the scene's Anchor at z -200 and registers this component's
		// OnItemButton as its callback.
		GameObject mateListPanel = (GameObject)Instantiate( Resources.Load("Item/ItemRequestMateListPanel"), Vector3.zero, Quaternion.identity );
		mateListPanel.layer = 0;
		mateListPanel.transform.parent = GameObject.Find( "Anchor" ).gameObject.transform;
		mateListPanel.transform.localPosition = new Vector3( 0f, 0f, -200f );
		mateListPanel.transform.localScale = new Vector3( 1f, 1f, 1f );
		
		mateListPanel.GetComponent<ItemRequestMateListController>().SetCallBack( gameObject, "OnItemButton" );
		// m_item_id, item_name and image_path must all be present in the selected entry.
		mateListPanel.GetComponent<ItemRequestMateListController>().SetParam( 
		Convert.ToInt32(itemDetailInfo[ "m_item_id" ]), //item_id
		(string)itemDetailInfo [ "item_name" ],      //item_name
		0,                                           //receive_start_date
		String.Empty,                                //receive_finish_date
		1,                                            //witch_useI
		(string)itemDetailInfo[ "image_path" ]      //img_url          
		);
	}

	//--------------------------------
	//プレゼント送信確認
	//--------------------------------
	public void DisplayCardItemConfirm()
	{
		// Reuses the shared popup while it exists; creating it needs the ItemPanel clone in the
		// scene, the name Unity gives the instantiated ItemPanel prefab.
		if( !popUpWindow )
		{
			popUpWindow = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find( "ItemPanel(Clone)" ).gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3( 0f, 0f, -100f );
			popUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
		}
		
		popUpWindow.SendMessage( "SetSize", "medium" );
		
		// The square-bracket codes are NGUI colour tags, giving the item name and the question
		// different colours.
		string comfirmMessage = string.Format( "[f7398e]{0}\n\n[5c4a54]を送信しますか？", Convert.ToString( itemDetailInfo[ "item_name" ] ) );
		
		popUpWindow.SendMessage( "PULabel", comfirmMessage );
		
		popUpWindow.SendMessage( "PUYNButton", gameObject );
		// Yes sends the card through OnThrowCardItemButton, and no just closes the popup.
		popUpWindow.SendMessage( "PUYesButtonMethodSetter", "OnThrowCardItemButton" );
		popUpWindow.SendMessage( "PUNoButtonMethodSetter", "OnCloseWindow" );
		popUpWindow.SendMessage( "CloseButtonDelete" );

		popUpWindow.SendMessage( "Active", true );
	}
	
	private void OnThrowCardItemButton(){
		
		// The id stays set after this request, so later requests keep sending m_card_item_id until
		// a launcher resets it.
		mCardItemId = Convert.ToInt32(itemDetailInfo[ "m_card_item_id" ] );//m_item_id
		ExecuteApi("card_item_used_api");
	}
	
	//--------------------------------
	//カードアイテムストーリー再生
	//--------------------------------
	public void CardItemsStoryPlay()
	{
		// Hands the story file and the whole entry to AppData, resets a stored play status to 0,
		// then loads a scene by build index, which unloads the current scene along with this
		// popup.
		AppData.StoryFilePath = Convert.ToString( itemDetailInfo[ "story_file_name" ] );
		AppData.StoryPlayMode = Config.StoryPlayMode.CradItem;
		
		PlayerPrefs.SetInt( "dalsanix_story_play_status", 0 );
		
		// ストーリー用データ取得（パック開封で使用）
		AppData.CardItemData = itemDetailInfo;
		
		// トーク再生画面に遷移
		Application.LoadLevel( 17 );
	}
	
	//--------------------------------
	// 選択したアイテムのデータを返す
	//--------------------------------
	public IDictionary GetItemDetailInfo()
	{
		// Returns the stored dictionary itself, not a copy, so a caller's changes show up here as
		// well.
		return itemDetailInfo;
	}
	
	//--------------------------------
	// インテリアタブ選択時の挙動
	//--------------------------------
	private void OnInteriorButton()
	{
		// Tab handler: resets page and category, clears the list held by ItemDataAccess, then
		// requests the interior list; the wallpaper, character and clothes ids keep their values.
		ResetAllTabButton();
		SetActiveTabButton( interiorTabButton, interiorTabButtonBackground );
		
		searchType = 0;
		selectPage = 1;
		avatarCategoryId = 0;

		itemDataAccess.DeleteItemList();
		
		ExecuteApi("town_parts_list_api");
	}

	/// <summary>
	/// Same pattern as the interior tab, for the wallpaper list.
	/// </summary>
	private void OnWallButton()
	{
		ResetAllTabButton();
		SetActiveTabButton( wallTabButton, wallTabButtonBackground );
		
		searchType = 1;
		selectPage = 1;
		avatarCategoryId = 0;
		
		itemDataAccess.DeleteItemList();
		
		ExecuteApi("town_parts_wall_list_api");
	}
	//--------------------------------
	//アイテムボタンタブを押した時の動作
	//--------------------------------
	private void OnItemButton()
	{
		// Item tab; unlike the interior and wallpaper tabs it does not clear the list held by
		// ItemDataAccess first.
		ResetAllTabButton();
		SetActiveTabButton( itemTabButton, itemTabButtonBackground );
		
		searchType = 2;
		selectPage = 1;
		avatarCategoryId = 0;
		
		ExecuteApi("item_list_api");
	}
	//--------------------------------
	//着せ替えボタンを押した時の動作
	//--------------------------------
	private void OnHisAvatarButton()
	{
		// The character tab clears every character-related id, so the next character tap chooses
		// afresh.
		ResetAllTabButton();
		SetActiveTabButton( hisWearTabButton, hisWearTabButtonBackground );
		
		searchType = 3;
		selectPage = 1;
		avatarCategoryId = 2;
		charaId = 0;
		mCharaClothesId = 0;
		mCardItemId = 0;
		charaAvatarSnsId = null;
		
		itemDataAccess.DeleteItemList();
		
		ExecuteApi("chara_avatar_list_api");
	}
	
	//--------------------------------
	//着る服一覧表示
	//--------------------------------
	private void OnHisWearButton( GameObject touchObject ){
		
		// Receives the tapped character icon; the character is taken from it only when none is
		// chosen yet, so one set earlier through SetCharaId or a previous tap is kept.
		searchType = 4;
		selectPage = 1;
		avatarCategoryId = 2;
		
		itemDetailInfo = itemInfoData[touchObject.transform.parent.name];
		if(charaId == 0)
		{
			charaId = Convert.ToInt32( itemDetailInfo["m_chara_id"] );
			charaAvatarSnsId = (string)itemDetailInfo["chara_avatar_sns_id"];
		}

		itemDataAccess.DeleteItemList();
		
		
		ExecuteApi("chara_avatar_clothes_list_api");
	}
	
	//--------------------------------
	//カードアイテムを押した時の動作
	//--------------------------------
	private void OnCardItemButton()
	{
		// Card item tab; mCardItemId is not reset here, unlike in the popup launchers.
		ResetAllTabButton();
		
		SetActiveTabButton( cardItemTabButton, cardItemTabButtonBackground );
		
		searchType = 5;
		selectPage = 1;
		avatarCategoryId = 0;
		
		ExecuteApi("card_item_list_api");
	}
	
	//--------------------------------
	//ページャーを押したときの動作
	//--------------------------------
	 private void OnPagerButton( int page ){

		// Sends the last API again with the new page; after a sale the last API is the delete
		// call, so it is first turned back into the interior list request.
		selectPage = page;
		if("town_parts_delete_api" == callApi)
		{
			callApi = "town_parts_list_api";
		}
		ExecuteApi( callApi );
	}
	
	private void RestartApi()
	{
		
		// Rebuilds the list request for the current searchType after an action; the character list
		// (3) has no case, so callApi keeps its value and that request is sent again.
		switch( searchType )
		{
			case 0:
				callApi = "town_parts_list_api";
				break;
			case 1:
				callApi = "town_parts_wall_list_api";
				//検索時の件数の有無で取得情報を変化する為、0件時は前ページの情報を要求する
				if( selectPage > 1 )
				{
					IList wallInfoList = itemDataAccess.GetItemList();
					if( wallInfoList.Count <= 1 )
					{
						selectPage--;
					}
				}
				break;
			case 2:
				callApi = "item_list_api";
				break;
			case 4:
				callApi = "chara_avatar_clothes_list_api";
				break;
			case 5:
				callApi = "card_item_list_api";
				break;
			
			default:
				Debug.Log( "searchType Error : searchType = " + searchType );
				break;
		}
		
		ExecuteApi( callApi );
		
	}
	
	/// <summary>
	/// For each tab whose isEnabled is false, re-enables the button and its collider and appends
	/// 'G' to its background sprite name.
	/// </summary>
	private void ResetAllTabButton()
	{
		if( interiorTabButton.isEnabled == false )
		{
			interiorTabButton.isEnabled = true;
			interiorTabButton.gameObject.GetComponent<Collider>().enabled = true;
			interiorTabButtonBackground.spriteName += "G";
		}
		
		if( wallTabButton.isEnabled == false )
		{		
			wallTabButton.isEnabled = true;
			wallTabButton.gameObject.GetComponent<Collider>().enabled = true;
			wallTabButtonBackground.spriteName += "G";
		}
		
		if( itemTabButton.isEnabled == false )
		{
			itemTabButton.isEnabled = true;
			itemTabButton.gameObject.GetComponent<Collider>().enabled = true;
			itemTabButtonBackground.spriteName += "G";
		}
		
		if( hisWearTabButton.isEnabled == false )
		{
			hisWearTabButton.isEnabled = true;
			hisWearTabButton.gameObject.GetComponent<Collider>().enabled = true;
			hisWearTabButtonBackground.spriteName += "G";
		}
		
		if( cardItemTabButton.isEnabled == false )
		{
			cardItemTabButton.isEnabled = true;
			cardItemTabButton.gameObject.GetComponent<Collider>().enabled = true;
			cardItemTabButtonBackground.spriteName += "G";
		}
		
	}
	
	/// <summary>
	/// Marks a tab as current by disabling its button and collider and dropping the last character
	/// of its sprite name, so 'AbcG' becomes 'Abc'; calling it twice without ResetAllTabButton in
	/// between trims another character.
	/// </summary>
	private void SetActiveTabButton( UIButton button, UISprite sprite  )
	{
		button.enabled = false;
		button.gameObject.GetComponent<Collider>().enabled = false;
		sprite.spriteName = sprite.spriteName.Substring(0, sprite.spriteName.Length - 1 );
	}
	
	private void CreateItemPanelPopUpWindow()
	{
		// Builds the popup once: finds the grid, pager, five tabs and their background sprites by
		// child path and points each tab's message at this component; the panel starts at zero
		// scale.
		if( !itemPanel )
		{
			//vvv アイテムポケットのインスタンス vvv
			itemPanel = (GameObject)Instantiate( Resources.Load("Item/ItemPanel"), Vector3.zero, Quaternion.identity );
			itemPanel.layer = 0;
			itemPanel.transform.parent = GameObject.Find( "Anchor" ).gameObject.transform;
			itemPanel.transform.localPosition = new Vector3( 0f, 0f, -90f );
			itemPanel.transform.localScale = new Vector3( 0f, 0f, 0f );
			
			//インテリアラインナップ用オブジェクト
			itemPanelGrid = itemPanel.transform.FindChild("ItemPanelGrid").gameObject;
			itemPanelGrid.transform.localPosition = new Vector3( 0f, 25f, 0f );
			
			//ページャー
			itemPager = itemPanel.transform.FindChild("PagerPanel").transform.FindChild("ItemPager").transform.gameObject;
			
			//タブ
			GameObject interiorTabButtonObject = itemPanel.transform.FindChild("TabPanel").gameObject.transform.FindChild("InteriorTabButton").transform.gameObject;
			GameObject wallTabButtonObject = itemPanel.transform.FindChild("TabPanel").gameObject.transform.FindChild("WallTabButton").transform.gameObject;
			GameObject itemTabButtonObject = itemPanel.transform.FindChild("TabPanel").gameObject.transform.FindChild("ItemTabButton").transform.gameObject;
			GameObject hisWearTabButtonObject = itemPanel.transform.FindChild("TabPanel").gameObject.transform.FindChild("HisWearTabButton").transform.gameObject;
			GameObject cardItemTabButtonObject = itemPanel.transform.FindChild("TabPanel").gameObject.transform.FindChild("CardItemTabButton").transform.gameObject;
			
			interiorTabButtonObject.GetComponent<UIButtonMessage>().target = gameObject;
			wallTabButtonObject.GetComponent<UIButtonMessage>().target = gameObject;
			itemTabButtonObject.GetComponent<UIButtonMessage>().target = gameObject;
			hisWearTabButtonObject.GetComponent<UIButtonMessage>().target = gameObject;
			cardItemTabButtonObject.GetComponent<UIButtonMessage>().target = gameObject;
			
			interiorTabButton = ( UIButton )interiorTabButtonObject.GetComponent( "UIButton" );
			wallTabButton = ( UIButton )wallTabButtonObject.GetComponent( "UIButton" );
			itemTabButton = ( UIButton )itemTabButtonObject.GetComponent( "UIButton" );
			hisWearTabButton = ( UIButton )hisWearTabButtonObject.GetComponent( "UIButton" );
			cardItemTabButton = ( UIButton )cardItemTabButtonObject.GetComponent( "UIButton" );
			
			interiorTabButtonBackground = ( UISprite )interiorTabButtonObject.transform.FindChild("Background").gameObject.GetComponent( "UISprite" );
			wallTabButtonBackground = ( UISprite )wallTabButtonObject.transform.FindChild("Background").gameObject.GetComponent( "UISprite" );
			itemTabButtonBackground = ( UISprite )itemTabButtonObject.transform.FindChild("Background").gameObject.GetComponent( "UISprite" );
			hisWearTabButtonBackground = ( UISprite )hisWearTabButtonObject.transform.FindChild("Background").gameObject.GetComponent( "UISprite" );
			cardItemTabButtonBackground = ( UISprite )cardItemTabButtonObject.transform.FindChild("Background").gameObject.GetComponent( "UISprite" );
			
		}
		
		//-------------------------------------
		// ItemDataが存在しない場合、作成させる
		//-------------------------------------
		GameObject itemDataObject = GameObject.Find( "ItemData" );
		// Makes sure a GameObject named ItemData exists, renaming a new instance without Unity's
		// '(Clone)' suffix so GameObject.Find finds it on later calls.
		if( null == itemDataObject )
		{
			itemDataObject = (GameObject) Instantiate( Resources.Load("Item/ItemData"), Vector3.zero, Quaternion.identity );
			
			itemDataObject.name = "ItemData";
		}
	}
	
	//--------------------------------
	//アイテムを売る際の確認ウィンドウを出す
	//--------------------------------
	public void ShowSellConfirmWindow()
	{
		if( !popUpWindow )
		{
			popUpWindow = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find( "ItemPanel(Clone)" ).gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3( 0f, 0f, -100f );
			popUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
		}
		
		// A fresh sell window is built on every call and handed to the shared popup as its
		// content.
		GameObject sellWindow = (GameObject) Instantiate( Resources.Load("Item/ItemSellConfirmWindow"), Vector3.zero, Quaternion.identity );
		
		//vvv ウィンドウ外観やUIの設定 vvv
		sellWindow.name = "ItemSellConfirmWindow";
		sellWindow.transform.parent = popUpWindow.transform;
		sellWindow.transform.localPosition = new Vector3( 0f, 0f, -2f ); //アイテム群は-4
		sellWindow.transform.localScale = new Vector3( 1f, 1f, 1f );

		UILabel ItemName  = (UILabel)sellWindow.gameObject.transform.FindChild("ItemLabel").GetComponent("UILabel");
		ItemName.text = String.Format( "「{0}」", (string)itemDetailInfo["name"] );
		
		UILabel DetailInfo = (UILabel)sellWindow.gameObject.transform.FindChild("DetailLabel").GetComponent("UILabel");
		// charm is cast straight to string while sale_appli_point is converted, so charm must
		// arrive as a string.
		DetailInfo.text = String.Format("魅力:{0}\n値段:{1}ペロ", (string)itemDetailInfo["charm"], Convert.ToInt32( itemDetailInfo["sale_appli_point"] ) );
		
		UILabel ConfirmLabel = (UILabel)sellWindow.gameObject.transform.FindChild("ConfirmLabel").GetComponent("UILabel");
		ConfirmLabel.text = Convert.ToInt32( itemDetailInfo["sale_appli_point"] ) + "ペロで売りますか？";

		UIButtonMessage sellYesButton = sellWindow.gameObject.transform.FindChild("YesButton").GetComponent<UIButtonMessage>();
		sellYesButton.target = gameObject;
		// Yes goes through OnSellYes, which starts the delete request; no just closes the popup.
		sellYesButton.functionName = "OnSellYes";
		
		UIButtonMessage sellNoButton = sellWindow.gameObject.transform.FindChild("NoButton").GetComponent<UIButtonMessage>();
		sellNoButton.target = gameObject;
		sellNoButton.functionName = "OnCloseWindow";
		
	    string imgurl = (string)itemDetailInfo["image_path"];
		
	    GameObject Icon = sellWindow.gameObject.transform.FindChild("ItemImage").gameObject;
		
		Vector3 iconVecter3Position = new Vector3( Icon.transform.localPosition.x, Icon.transform.localPosition.y, Icon.transform.localPosition.z );
		Vector3 iconVecter3Scale =  Icon.transform.localScale;
		
		StartCoroutine(
		    	NGUIImageSetter.ImgSetUrl(imgurl,
		                              	Icon,
		                              	iconVecter3Position,
		                              	iconVecter3Position,
		                              	iconVecter3Scale
		    	)
		);

		//^^^ ウィンドウ外観やUIの設定 ^^^
		
		//vvv PopUpWindowDNGUIに情報を渡しつつ起動する vvv
		popUpWindow.SendMessage( "PUGameObject", sellWindow );
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage( "SetSize", "Large" );
		popUpWindow.SendMessage( "Active", true );
		//^^^ PopUpWindowDNGUIに情報を渡しつつ起動する ^^^
	}
	
	//--------------------------------
	//インテリアを売る
	//--------------------------------
	private void OnSellYes ()
	{
		// Hides the popup, starts the delete request, then closes it.
		popUpWindow.SendMessage( "Active", false );
		
		SellInterior();
		
		popUpWindow.SendMessage( "Close" );
	}
	
	public void SellInterior()
	{
		int houseItemId = 0;
		houseItemId = Convert.ToInt32( itemDetailInfo[ "m_house_item_id" ] );
		
		// Deletes the part shown in the detail panel; ExecuteApi reads its u_town_parts_id from
		// itemDetailInfo.
		ExecuteApi("town_parts_delete_api");
	}
	
	private void OnCloseWindow (){
		popUpWindow.SendMessage( "Close" );
	}
	
	private void OnCloseAvatarPutOffWindow ()
	{
		AvatarPutOffPopUpWindow.SendMessage( "Close" );
		Destroy( AvatarPutOffPopUpWindow );
		
		//やめたのでアバターが裏から見える
		if(charaDetailPanel){
			// Cancelling puts the avatar back where ChangeAnimation places it, since the
			// confirmation had moved it out of view.
			charaDetailPanel.transform.FindChild("PopUpCharaAvatar").localPosition = new Vector3(-235f,-1f,-20f);
		}
	}
	
	public int GetTownOpenCount()
	{
		return townOpenCount;
	}
	
	public void ShowThrowAwayConfirmWindow()
	{
		if( !popUpWindow )
		{
			popUpWindow =(GameObject) Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find( "ItemPanel(Clone)" ).gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3( 0f, 0f, -100f );
			popUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
		}
		
		// Clears text left on the shared popup by an earlier dialog before setting the discard
		// question.
		popUpWindow.SendMessage( "PULabelTextReset" );
		popUpWindow.SendMessage( "SetSize", "medium" );
		
		string throwWallLabel = string.Format( "「{0}」\nを捨てます。\n\nよろしいですか？", itemDetailInfo["wall_name"].ToString() );
		
		popUpWindow.SendMessage( "PULabel", throwWallLabel );
		popUpWindow.SendMessage("PUYNButton", gameObject);
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnThrowAwayButton");
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCloseWindow");
		popUpWindow.SendMessage("CloseButtonDelete");
		popUpWindow.SendMessage( "Active", true );
	}
	
	
	private void OnThrowAwayButton()
	{
		// The discard request is deferred to the popup's close callback, so ThrowAwayAPI_Start
		// runs when the popup closes rather than here.
		popUpWindow.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter( "ThrowAwayAPI_Start", gameObject );
		popUpWindow.SendMessage( "Close" );
	}
	
	private void ThrowAwayAPI_Start()
	{
		// Sets the wallpaper id sent with the discard; it stays set for later requests until a
		// launcher clears it.
		uTowmPartsWallId = Convert.ToInt32( itemDetailInfo[ "u_town_parts_wall_id" ] );
		
		ExecuteApi("town_parts_wall_discard_api");
	}
	
	private void DisplayThrowAwayResultPopUp()
	{
		// Clears the close callback so closing this result popup does not trigger another discard;
		// OK reloads the list through OnReload.
		popUpWindow.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter( String.Empty, null );
		popUpWindow.SendMessage( "PULabelTextReset" );
		popUpWindow.SendMessage( "SetSize", "small" );
		popUpWindow.SendMessage("PUOkButton", gameObject);
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnReload");

		string throwWallResultLabel = "「" + itemDetailInfo["wall_name"].ToString() + "」\nを捨てました。" ;
		popUpWindow.SendMessage("PULabel", throwWallResultLabel );
		popUpWindow.SendMessage( "Active", true );
	}

	//--------------------------------
	//脱がせる確認
	//--------------------------------
	public void ShowHisWearPutOffConfirmWindow()
	{
		//---Strart mod 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
		// アバター表示できないように移動
		if(charaDetailPanel){
			// Moves the avatar far out of view while the confirmation is open; ChangeAnimation
			// leaves it there as long as this popup exists.
			charaDetailPanel.transform.FindChild("PopUpCharaAvatar").localPosition = new Vector3(-500f,500f,0f);
		}
		// Any earlier take-off popup is destroyed and nulled, so the check below always builds a
		// new one.
		if(AvatarPutOffPopUpWindow)
		{
			Destroy( AvatarPutOffPopUpWindow );
			AvatarPutOffPopUpWindow = null;
		}
		//---End mod 2014/12/08 #586 着替え表示画面で着替えてもアバター表示が変わらない
		if( !AvatarPutOffPopUpWindow )
		{
			AvatarPutOffPopUpWindow = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity );
			AvatarPutOffPopUpWindow.layer = 0;
			AvatarPutOffPopUpWindow.transform.parent = GameObject.Find( "ItemPanel(Clone)" ).gameObject.transform;
			AvatarPutOffPopUpWindow.transform.localPosition = new Vector3( 0f, 0f, -100f );
			AvatarPutOffPopUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
		}
		//お着替え用のパネルを作成
		GameObject changePanel = (GameObject)Instantiate( Resources.Load("Item/ChangePanel"), Vector3.zero, Quaternion.identity );
		
		//アイコンをいれこみます。
		GameObject Icon = changePanel.transform.FindChild("icon").gameObject;
		StartCoroutine(
			NGUIImageSetter.ImgSetUrl( (string)itemDetailInfo["image_path"],
		                          Icon,
		                          Icon.transform.localPosition,
		                          Icon.transform.localPosition,
		                          Icon.transform.localScale
			)
		);
		//アバターの名前をセットします。
		UILabel ItemNameLabel  = (UILabel)changePanel.transform.FindChild("AvatarName").gameObject.GetComponent("UILabel");
		ItemNameLabel.text = "「" + itemDetailInfo["chara_avatar_item_name"].ToString() + "」";
		
		//ここからポップアップ表示
		AvatarPutOffPopUpWindow.SendMessage( "PULabelTextReset" );
		AvatarPutOffPopUpWindow.SendMessage( "SetSize", "medium" );
		AvatarPutOffPopUpWindow.SendMessage( "PUGameObject", changePanel );
		// Yes goes to OnPutOffButton, and no to OnCloseAvatarPutOffWindow.
		AvatarPutOffPopUpWindow.SendMessage( "PUYNButton", gameObject );
		AvatarPutOffPopUpWindow.SendMessage( "PUYesButtonMethodSetter", "OnPutOffButton" );
		AvatarPutOffPopUpWindow.SendMessage( "PUNoButtonMethodSetter", "OnCloseAvatarPutOffWindow");
		AvatarPutOffPopUpWindow.SendMessage( "CloseButtonDelete" );
		AvatarPutOffPopUpWindow.SendMessage( "Active", true );
	}
	
	private void OnPutOffButton()
	{
		// Flags the coming result as a take-off, defers the clothes-change request to the popup's
		// close callback, then closes and destroys the popup.
		putOffPopFlag = true;
		AvatarPutOffPopUpWindow.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter( "ChangeCharaAvatarClothesAPI_Start", gameObject );
		AvatarPutOffPopUpWindow.SendMessage( "Close" );
		Destroy( AvatarPutOffPopUpWindow );
	}
	
	public void ChangeCharaAvatarClothesAPI_Start()
	{
		// Sends the selected entry's m_chara_clothes_id with the change request; the result is
		// reported as a take-off only when putOffPopFlag is set, and the id stays set until
		// OnHisAvatarButton.
		mCharaClothesId = Convert.ToInt32( itemDetailInfo[ "m_chara_clothes_id" ] );
		
		ExecuteApi("chara_avatar_clothes_change_api");
	}
	
	private void DisplayAvatarChangeResultPopUp()
	{
		//全体ポップ表示1.3s
		if(!AvatarChangePopUpWindow)
		{
			instantiatePopUpWindow();
		}
	
		//---Start 2014/12/02 着せ替え一覧表示で脱がした際の(脱がしました)表示修正
		if(putOffPopFlag)
		{
			//脱がせる
			putOffPopFlag = false;
			// In both branches the list is reloaded one frame later through NonPopReload, and the
			// message names the selected clothes.
			StartCoroutine(NonPopReload ());
			AvatarChangePopUpWindow.SendMessage( "PULabelTextReset" );
			AvatarChangePopUpWindow.SendMessage( "PULabel", "[f7398e]"+itemDetailInfo["chara_avatar_item_name"].ToString() + "[5c4a54]を脱がせました。" );
		}
		else
		{
			//着せる
			CharaActionHappyFlag = true ;
			// Putting on arms the happy animation for the next character detail refresh.
			StartCoroutine(NonPopReload ());
			AvatarChangePopUpWindow.SendMessage( "PULabelTextReset" );
			AvatarChangePopUpWindow.SendMessage( "PULabel", "[f7398e]"+itemDetailInfo["chara_avatar_item_name"].ToString() + "[5c4a54]に着替えました。" );
		}
		//---End 2014/12/02 着せ替え一覧表示で脱がした際の(脱がしました)表示修正
		
		AvatarChangePopUpWindow.SendMessage( "SetSize", "XSmall" );
		// The popup closes itself after 1.3 seconds through SetDestroyPopupTime.
		AvatarChangePopUpWindow.SendMessage( "Active", true );
		
		//---Strart 2014/12/02 着せ替え一覧表示で脱がした際の(脱がしました)表示修正
		//---Strart 2014/12/03 一覧表示で着せ替え後ポップが消えなくなってしまうのを修正
		StartCoroutine(SetDestroyPopupTime(1.3f));
		//---End 2014/12/03 一覧表示で着せ替え後ポップが消えなくなってしまうのを修正
		//---End 2014/12/02 着せ替え一覧表示で脱がした際の(脱がしました)表示修正
		AvatarChangePopUpWindow.SendMessage( "SetWallActive", false );
	}
	
	private void instantiatePopUpWindow()
	{
		if( !AvatarChangePopUpWindow )
		{
			// Uses the plain NGUI popup prefab, parented to Anchor at z -400, while the other
			// dialogs sit under the item panel.
			AvatarChangePopUpWindow = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity );
			AvatarChangePopUpWindow.layer = 0;
			AvatarChangePopUpWindow.transform.parent = GameObject.Find( "Anchor" ).gameObject.transform;
			AvatarChangePopUpWindow.transform.localPosition = new Vector3( 0f, 0f, -400f );
			AvatarChangePopUpWindow.transform.localScale = new Vector3( 1f, 1f, 1f );
		}
	}
	
	//指定した時間ののち、ポップアップを閉じる
	IEnumerator SetDestroyPopupTime(float timeLeft)
	{
		// Closes, destroys and nulls the result popup, so the next change result builds a new one.
		yield return new WaitForSeconds(timeLeft);
		AvatarChangePopUpWindow.SendMessage( "Close" );
		Destroy( AvatarChangePopUpWindow );
		AvatarChangePopUpWindow = null;
	}
	
	//--------------------------
	//リロード
	//--------------------------
	private void OnReload()
	{
		StartCoroutine(Reload());
	}
	
	IEnumerator Reload()
	{
		// Closes the shared popup and any take-off popup, then reloads the current list.
		popUpWindow.SendMessage( "Close" );

		if(AvatarPutOffPopUpWindow)
		{
			Destroy( AvatarPutOffPopUpWindow );
		}
		// Waiting one frame lets the close and destroy take effect before the new request starts.
		yield return null;
		RestartApi();
	}

	//--------------------------
	//リロードしないバージョン
	//--------------------------
	IEnumerator NonPopReload()
	{
		// Same reload as Reload, without touching any popup.
		yield return null;
		RestartApi();
	}

	//--------------------------
	//みための更新
	//--------------------------
	public void ChangeCharaAvatarClothes( GameObject charaAvatar, string avatarSnsId )
	{
		// Sets the given avatar's id and restarts its image load, leaving the list and detail
		// panels as they are.
		AvatarCharaController avatarController = charaAvatar.GetComponent<AvatarCharaController>();
		avatarController.CharaSnsId = avatarSnsId;
		StartCoroutine( avatarController.ChangeAvatarImg () );//縫い目情報をセットし、キャラクターアバター表示を入れ替える
	}
	
	//--------------------------
	//キャラクターIDセッター
	//--------------------------
	public void SetCharaId( int m_chara_id )
	{
		// Presets the character, so OnHisWearButton keeps it instead of taking the tapped one and
		// DisplayDetailChara shows the avatar.
		charaId = m_chara_id;
	}
}
