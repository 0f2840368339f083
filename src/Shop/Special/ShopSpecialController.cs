/*
 * Runs the special-item shop tab: it builds the tab buttons and pager, requests one page of items
 * filtered by a comma-joined list of exchange types, spawns one row prefab per returned item, and
 * then drives the purchase dialogs and the exchange request. Control flows from
 * SetShopTypeSpecialDefault, which creates the buttons on first use, into one category coroutine
 * that resets page and exchangeType. From there it goes through SetShopTypeSpecial, GetAPIDataCore
 * and ShopListApiFinish to AnalyseItemList. A row click reaches SetSpecialItemBtn, which stores
 * selectedAvatar; SetBuyConfirm then picks coin, point or both, and the yes button leads to
 * ItemShopAPICore and ItemShopAPIFinish, which branches on the returned status. The buy steps
 * share selectedAvatar, paymentType and exchangeType, and popUpWindow is only looked up once a
 * list has been shown, so every dialog method depends on a list having been loaded first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Shop.Special;
using Mypage;
using Inventory;

public class ShopSpecialController : BaseDataAccess
{
	private const string AVATAR_TYPE_DRESS = "clothes";
	private const string AVATAR_TYPE_COSMETICS = "makeup";
	private const string AVATAR_TYPE_MISSION_NORMAL = "mission_normal";
	private const string AVATAR_TYPE_MISSION_SWEET = "mission_sweet";
	/// <summary>
	/// Prefab path for the web view popup that BonusConfirmWebView creates once and then reuses.
	/// </summary>
	private const string POPUPWINDOW = "Prefab/PopUpWindowNGUI";
	/// <summary>
	/// Object name that Awake looks up; OnConfirmLoadItem and OpenCardItemPopUp later search under
	/// that object for ShopTop and the status bar.
	/// </summary>
	private const string NAME_ANCHOR = "Anchor";

	private enum TownPartsCategoryType
	{
		mission = 1,
		premium,
		normal
	};

	/// <summary>
	/// API names chosen in SetShopTypeSpecialDefault; GetAPIDataCore sends the list call and
	/// ItemShopAPICore sends the exchange call.
	/// </summary>
	private string callListApi;
	private string callExchangeApi;

	/// <summary>
	/// Static, so every instance shares them; objectAvatarList is reassigned on each
	/// SetShopTypeSpecial and is the parent for the rows, the confirm wall and the grid layout.
	/// </summary>
	private static GameObject objectShopAvatar;
	private static GameObject objectItemListPanel;
	private static GameObject objectAvatarList;
	/// <summary>
	/// Found lazily by SetShopTypeSpecial; the confirm, warning and notice dialogs all send
	/// messages to it.
	/// </summary>
	private GameObject popUpWindow;
	private GameObject objectButtonList;
	private GameObject objectPagerButton;
	private GameObject objectConfirmButton;
	private GameObject objectShopWall;
	private GameObject WebViewPopUpWindowClone;
	private GameObject objAnchor;
	
	/// <summary>
	/// Both lists are replaced by every list response; haveItemList supplies the owned count shown
	/// for each row.
	/// </summary>
	private IList specialItemList;
	private IList haveItemList;
	private IList categoryList;
	private int confirmItemId;
	private string confirmText;
	private string confirmFinish;
	/// <summary>
	/// Parameters of the row last clicked, keyed by ShopSpecialConfig.EInOutAvatar.
	/// SetSpecialItemBtn sets it, and each later buy step reads price, name, image, URL and
	/// exchange id from it.
	/// </summary>
	private IDictionary selectedAvatar;
	/// <summary>
	/// Set to "exchange_coin" or "appli_point" by SetBuyConfirmCoin or SetBuyConfirmPoint.
	/// OnItemConfirmBuy reads it for tracking, and the status 1 branch reads it to pick the
	/// shortage message.
	/// </summary>
	private string paymentType;
	private string categoryImageName;
	/// <summary>
	/// First-purchase bonus list from a card item exchange; OnConfirmLoadItem or
	/// OnCloceCardItemWindow shows it once and sets it back to null.
	/// </summary>
	private IList DisplayCardItemEarlyBonusList;

	/// <summary>
	/// Tab buttons and their Background sprites stay null until the first SetShopTypeSpecialDefault
	/// call fills them.
	/// </summary>
	private UIButton uibuttonBtnSetItem;
	private UIButton uibuttonBtnFesItem;
	private UIButton uibuttonBtnFesAvatarMission;
	private UIButton uibuttonBtnFesInteriorMission;
	private UIButton uibuttonBtnCardItem;
	private UISprite uispriteBtnSetItem;
	private UISprite uispriteBtnFesItem;
	private UISprite uispriteBtnFesAvatarMission;
	private UISprite uispriteBtnFesInteriorMission;
	private UISprite uispriteBtnCardItem;

	/// <summary>
	/// Hidden by AnalyseItemList whenever the response carries an item list.
	/// </summary>
	public GameObject noAvatarLabel;

	/// <summary>
	/// Comma-joined integer exchange types sent as "exchange_type"; SetSpecialItemBtn and
	/// ItemShopAPIFinish also compare it with the card item type alone to switch to card behaviour.
	/// </summary>
	private string exchangeType = string.Empty;
	/// <summary>
	/// page is 1-based and is overwritten by the server's "page"; pageMax decides whether the pager
	/// is visible.
	/// </summary>
	private int page = 1; 
	private int pageMax = 1;

	public GameObject ObjectPagerButton { get { return objectPagerButton; } }

	/// <summary>
	/// Resources path of the sub-button prefab instantiated by SetShopTypeSpecialButton.
	/// </summary>
	private string categoryType = "Shop/ShopSpecialButton";
	private int osType = 2;

	/// <summary>
	/// Runs before any coroutine here, so the static panel references exist when the list and the
	/// confirm wall are built.
	/// </summary>
	void Awake()
	{
		objectShopAvatar = GameObject.Find("ShopAvatar");
		objectItemListPanel = GameObject.Find("ShopAvatarListPanel");
		objAnchor = GameObject.Find(NAME_ANCHOR);
	}

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
	}

	// ショップタイプスペシャル表示処理
	public IEnumerator SetShopTypeSpecialDefault( int shopType = 0 )
	{
		// Sets both API names on every call, so the tab can be re-entered after another shop type
		// has used this controller.
		categoryType = "Shop/ShopSpecialButton";
		callListApi = "coin_exchange_item_list_api";
		callExchangeApi = "coin_exchange_api";

		// Default filter, later replaced by whichever category coroutine the switch starts; if the
		// enum values were 1, 2 and 3 the string would be "1,2,3".
		exchangeType = ((int)(ITEM_EXCHANGE_TYPE.ITEM_NORMAL)+","+
					   (int)(ITEM_EXCHANGE_TYPE.ITEM_FES_1ST)+","+
					   (int)(ITEM_EXCHANGE_TYPE.FES_NORMAL_MISSION));

		// The null check on the set item button marks first-time setup, so the prefab creation and
		// the Find lookups run once per controller.
		if(null == uibuttonBtnSetItem)
		{
			// Runs before the lookups below so that the freshly instantiated sub-button prefab and
			// pager are in the scene when the tab buttons are searched for by name.
			SetShopTypeSpecialButton();
			uibuttonBtnSetItem =	GameObject.Find("SetItemButton").GetComponent<UIButton>();
			uibuttonBtnCardItem =	GameObject.Find("ShopCardItemButton").GetComponent<UIButton>();
			uibuttonBtnFesItem =	GameObject.Find("ShopFesItemButton").GetComponent<UIButton>();
			uibuttonBtnFesAvatarMission =	GameObject.Find("ShopFesAvatarMissionButton").GetComponent<UIButton>();
			uibuttonBtnFesInteriorMission =	GameObject.Find("ShopFesInteriorMissionButton").GetComponent<UIButton>();

			// Each tab shows its state by swapping the spriteName of its Background child, which
			// setOffSpecialCategoryButton and the category coroutines do.
			uispriteBtnSetItem = (UISprite)uibuttonBtnSetItem.gameObject.transform.FindChild("Background").GetComponent( "UISprite" );
			uispriteBtnCardItem = (UISprite)uibuttonBtnCardItem.gameObject.transform.FindChild("Background").GetComponent( "UISprite" );
			uispriteBtnFesItem = (UISprite)uibuttonBtnFesItem.gameObject.transform.FindChild("Background").GetComponent( "UISprite" );
			uispriteBtnFesAvatarMission = (UISprite)uibuttonBtnFesAvatarMission.gameObject.transform.FindChild("Background").GetComponent( "UISprite" );
			uispriteBtnFesInteriorMission = (UISprite)uibuttonBtnFesInteriorMission.gameObject.transform.FindChild("Background").GetComponent( "UISprite" );
			// The interior mission tab is hidden and its collider disabled on every first setup,
			// not only for the entry check below.
			uibuttonBtnFesInteriorMission.gameObject.SetActive(false);
			uibuttonBtnFesInteriorMission.GetComponent<BoxCollider>().enabled = false;

			// PlayerPrefs.GetInt returns 0 for a missing key, so the fes item and fes mission tabs
			// are hidden until that key holds a non-zero value.
			if( PlayerPrefs.GetInt( "is_dalsanix_entry" ) == 0 )
			{
				uibuttonBtnFesItem.gameObject.SetActive(false);
				uibuttonBtnFesItem.GetComponent<BoxCollider>().enabled = false;
				uibuttonBtnFesAvatarMission.gameObject.SetActive(false);
				uibuttonBtnFesAvatarMission.GetComponent<BoxCollider>().enabled = false;
				uibuttonBtnFesInteriorMission.gameObject.SetActive(false);
				uibuttonBtnFesInteriorMission.GetComponent<BoxCollider>().enabled = false;
			}
			
			// Initial card tab visibility; AnalyseItemList applies the same rule again after each
			// list response, when the server has refreshed the flag.
			if (!AppData.IsCardItemSaleTerm)
			{
				//ショップカードアイテムタブは表示しない
				uibuttonBtnCardItem.gameObject.SetActive(false);
			}
			else
			{
				//ショップカードアイテムタブ表示する
				uibuttonBtnCardItem.gameObject.SetActive(true);
			}
		}

		// Only 0, 1, 2 and 4 start a category; any other shopType leaves the list empty and sends
		// no request.
		switch( shopType )
		{
		    case 0:
						StartCoroutine(SetShopTypeSpecialSetItem());
			break;
		    case 1:
					  StartCoroutine(SetShopTypeFesItem());
			break;
			case 2:
					  StartCoroutine(SetShopTypeFesAvatarMission());
			break;
			case 4:
					  StartCoroutine(SetShopTypeCardItem());
			break;
		  }
		// The grid is re-laid out after tabs are shown or hidden so that hidden tabs leave no gap.
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
		yield return null;
	}
	
	/// <summary>
	/// Each category coroutine follows the same order: reset to page 1, set the filter, point the
	/// pager, grey all tabs, light this tab, re-lay out the tabs, then reload the list.
	/// </summary>
	public IEnumerator SetShopTypeSpecialSetItem()
	{
		page = 1;
		exchangeType = ((int)(ITEM_EXCHANGE_TYPE.ITEM_NORMAL)+","+
						   (int)(ITEM_EXCHANGE_TYPE.ITEM_FES_1ST)+","+
						   (int)(ITEM_EXCHANGE_TYPE.FES_NORMAL_MISSION)+","+
						   (int)(ITEM_EXCHANGE_TYPE.BINGO_ONLY));

		// Name of the method the pager invokes on page change; RebuildShopTypeSpecialList then
		// reloads with the chosen page and the current filter.
		objectPagerButton.GetComponent<Pager>().FunctioName = "BtnShopTypeSpecialPager";
		// Greying every tab first guarantees exactly one tab shows the active sprite afterwards.
		setOffSpecialCategoryButton();
		uispriteBtnSetItem.spriteName = "BtnShopSSetitem";
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();

		SetShopTypeSpecial();

		yield return null;
	}

	public IEnumerator SetShopTypeFesItem()
	{
		page = 1;
		exchangeType = ((int)(ITEM_EXCHANGE_TYPE.PREMIUM)).ToString()+","+((int)(ITEM_EXCHANGE_TYPE.FLOWERBED)).ToString();

		objectPagerButton.GetComponent<Pager>().FunctioName = "BtnShopTypeSpecialPager";
		setOffSpecialCategoryButton();
		uispriteBtnFesItem.spriteName = "BtnShopPlain";
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();

		SetShopTypeSpecial();
		
		yield return null;
	}

	public IEnumerator SetShopTypeCardItem()
	{
		page = 1;
		// A filter of only the card item type is what SetSpecialItemBtn and ItemShopAPIFinish test
		// for to use the card confirm prefab and the card post-purchase window.
		exchangeType = ((int)(ITEM_EXCHANGE_TYPE.CARD_ITEM)).ToString();
		
		objectPagerButton.GetComponent<Pager>().FunctioName = "BtnShopTypeSpecialPager";
		setOffSpecialCategoryButton();
		uispriteBtnCardItem.spriteName = "BtnShopCard";
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
		
		SetShopTypeSpecial();
		
		yield return null;
	}

	/// <summary>
	/// Unlike the other categories this one does not assign the pager's FunctioName, so the pager
	/// keeps whatever name was set before.
	/// </summary>
	public IEnumerator SetShopTypeFesAvatarMission()
	{
		page = 1;
		exchangeType = ((int)(ITEM_EXCHANGE_TYPE.FES_AVATAR_MISSION)).ToString();

		setOffSpecialCategoryButton();
		uispriteBtnFesAvatarMission.spriteName = "BtnShopPlain";
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
		
		SetShopTypeSpecial();

		yield return null;
	}

	/// <summary>
	/// Only changes the tab highlight; it neither reloads the list nor changes exchangeType.
	/// </summary>
	public void SetFesAvatarMissionButtonOn()
	{
		setOffSpecialCategoryButton();
		uispriteBtnFesAvatarMission.spriteName = "BtnShopPlain";
	}

	// ドレス再構築
	public IEnumerator RebuildShopTypeSpecialList( int pageNum )
	{
		// Keeps exchangeType, so paging stays within the current category.
		page = pageNum;
		SetShopTypeSpecial();
		yield return null;
	}

	private void SetShopTypeSpecialButton()
	{
		// Clears the coin grid, the closet list, the closet label and any earlier sub-button
		// before new ones are created.
		DeleteObject();

		// アバターボタン生成
		objectButtonList = GameObject.Find("ShopAvatarButtonList");
		// The prefab comes from categoryType; it is placed under ShopAvatarButtonList with unit
		// scale so that its parent's scale does not change it.
		GameObject childObject = (GameObject)Instantiate( Resources.Load( categoryType ), Vector3.zero, Quaternion.identity ); 
		childObject.name = "ShopAvatarSubButton";
		childObject.transform.parent = objectButtonList.transform;
		childObject.transform.localPosition	= new Vector3( 35f, -10f, -1f );
		childObject.transform.localScale = new Vector3(1f,1f,1f);

		// ページャー生成
		objectPagerButton = (GameObject)Instantiate( Resources.Load( "Shop/Pager" ), Vector3.zero, Quaternion.identity ); 
		// The pager is kept in objectPagerButton; the category coroutines set its callback name,
		// and RebuildPagerInfo shows it, hides it and feeds it page numbers.
		objectPagerButton.name = "Pager";
		objectPagerButton.transform.parent = objectButtonList.transform;
		objectPagerButton.transform.localPosition	= new Vector3( 65f, -260f, -1f );
		Transform nextButton = objectPagerButton.transform.Find("BtnPagerNext").transform;
		objectPagerButton.transform.localScale = new Vector3(1f,1f,1f);
	}

	// オブジェクト削除
	private void DeleteObject()
	{
		// Unity's Destroy takes effect at the end of the frame, so the destroyed objects can still
		// be found by name until then.
		GameObject objectCoinLabel = GameObject.Find("ShopCoinListGrid");
		DeleteChildAll( objectCoinLabel );
		// This is a local variable for ShopClosetList, not the static objectAvatarList field.
		GameObject objectAvatarList = GameObject.Find("ShopClosetList");
		DeleteChildAll( objectAvatarList );
		GameObject objectFasionLabel = GameObject.Find("ShopClosetLabel");
		Destroy( objectFasionLabel );
		GameObject objectButton = GameObject.Find("ShopAvatarSubButton");
		Destroy( objectButton );
	}

	// ショップカテゴリボタンを全て押せない状態にする
	private void setOffSpecialCategoryButton()
	{
		// Grey ("G" suffix) sprites for all four visible tabs; the caller then sets the active
		// sprite on one of them.
		uispriteBtnSetItem.spriteName = "BtnShopSSetitemG";
		uispriteBtnCardItem.spriteName = "BtnShopCardG";
		uispriteBtnFesItem.spriteName = "BtnShopPlainG";
		uispriteBtnFesAvatarMission.spriteName = "BtnShopPlainG";
	}

	// ショップスペシャル表示
	void SetShopTypeSpecial()
	{
		// The popup is looked up once and reused by every dialog method.
		if( null == popUpWindow )
		{
			popUpWindow = GameObject.Find( "ShopCommonPopupWindow" );
		}

		objectAvatarList = GameObject.Find("ShopAvatarList");
		// Old rows are cleared before the request, so a failed or empty response leaves an empty
		// list.
		DeleteChildAll( objectAvatarList );

		GetShopListData();

	}

	void GetShopListData()
	{
		StartCoroutine(GetAPIDataCore());
	}

	// ショップデータ取得
	IEnumerator GetAPIDataCore()
	{
		// The callback, API name and SendData are set before ApiBegin, and ShopListApiFinish is
		// registered as the callback for this call.
		CallbackFunction = ShopListApiFinish;
		CallApi = callListApi;

		// Example payload: page 2 with the fes item filter sends {"page": 2, "exchange_type":
		// "<PREMIUM>,<FLOWERBED>"}.
		IDictionary sendDataArr = new Dictionary<string, object>() {{"page", page},
																	{"exchange_type", exchangeType}};
		SendData = sendDataArr;
		
		ApiBegin( false );

		yield return null;
	}

	void ShopListApiFinish(IDictionary receiveDataArr)
	{
		// A null response changes nothing, so the list cleared by SetShopTypeSpecial stays empty.
		if( null != receiveDataArr )
		{
			// Converting through double and then casting to int accepts integral or floating
			// values and truncates any fraction, e.g. 3.0 becomes 3.
			PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveDataArr["ticket_count"]) );
			PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt32(receiveDataArr["exchange_coin"]) );
			specialItemList = (IList)receiveDataArr["item_shop_list"];
			haveItemList = (IList)receiveDataArr["item_have_list"];
			page = (int)System.Convert.ToDouble(receiveDataArr["page"]);
			// Convert.ToInt16 throws OverflowException for values above 32767.
			pageMax = System.Convert.ToInt16(receiveDataArr["page_max"]);

			//カードアイテムご購入可否判定
			AppData.IsCardItemSaleTerm = System.Convert.ToBoolean(receiveDataArr["card_item_term"]);
			
			// Started by name, so it could also be stopped by the string "AnalyseItemList".
			StartCoroutine("AnalyseItemList");
		}
	}

	IEnumerator AnalyseItemList()
	{
		// 1-based row counter captured by the lambda and formatted with "D3", so the rows are
		// named ShopSpecialList_001, ShopSpecialList_002 and so on; SetSpecialItemBtn finds the
		// clicked row through this name.
		int index = 1;
		RebuildPagerInfo();

		// One dictionary shared by every row; it names this object and SetSpecialItemBtn, whose
		// argument carries the same keys as sendButtonParam below.
		IDictionary sendManagerData = new Dictionary<string, object>() { { "ManagerObject", gameObject },
																		 { "MethodName", "SetSpecialItemBtn" } };

		if( null != specialItemList )
		{
			AotSafe.ForEach<IDictionary>(specialItemList, (IDictionary item) =>
		  	{
				GameObject _SpecialObject = null;
				_SpecialObject = (GameObject)Instantiate(Resources.Load("Shop/ShopSetItem"), Vector3.zero, Quaternion.identity);
				_SpecialObject.name	= "ShopSpecialList_" + index.ToString( "D3" );
				_SpecialObject.transform.parent	= objectAvatarList.transform;
				// Each row sits 10 units in front of the list's z; the grid Reposition at the end
				// sets its x and y.
				_SpecialObject.transform.localPosition = new Vector3(0f, 0f, objectAvatarList.transform.localPosition.z-10f);
				_SpecialObject.transform.localScale = new Vector3(1f,1f,1f);
				
				//アイテム名
				UILabel label = (UILabel)_SpecialObject.gameObject.transform.FindChild( "ItemLabel" ).GetComponent( "UILabel" );
				// For exchange type 109 a line break goes before each "×", so a name like
				// "Pack×500" shows as "Pack" over "×500".
				if(System.Convert.ToInt32( item["exchange_type"] ) == 109)
				{
						string labelName_500 = (string)item["name"];
						label.text = labelName_500.Replace("×", "\n×");
				}
				else
				{
						label.text = (string)item["name"];
				}

				//アイテム値段
				UILabel uiItemPrice = (UILabel)_SpecialObject.gameObject.transform.FindChild( "ItemPrice" ).GetComponent( "UILabel" );
				// Prices pick a layout: both point and coin above zero gives two lines; only one
				// gives a single line, e.g. appli_point 300 with exchange_coin 0 shows "ペロ:300".
				// With neither above zero the prefab's own text stays.
				if(0 < System.Convert.ToInt32(item["appli_point"]) &&
				   0 < System.Convert.ToInt32(item["exchange_coin"])){
					uiItemPrice.text = string.Format("ペロ:{0}\nダイヤ{1}", item["appli_point"],item["exchange_coin"]);
				}else if(0 < System.Convert.ToInt32(item["appli_point"])){
					uiItemPrice.text = string.Format("ペロ:{0}", item["appli_point"]);
				}else if(0 < System.Convert.ToInt32(item["exchange_coin"])){
					uiItemPrice.text = string.Format("ダイヤ:{0}", item["exchange_coin"]);
				}

				//アイテム詳細
				UILabel uiDetail = (UILabel)_SpecialObject.gameObject.transform.FindChild( "ItemDetail" ).GetComponent( "UILabel" );
				uiDetail.text = (string)item["details"];

				//アイテム購入制限
				GameObject objLimit = _SpecialObject.gameObject.transform.FindChild("ItemPurchaseLimit").gameObject;
				// A buy_limit_count of 0 hides the per-user limit label; any other value is shown
				// inside it.
				if(0 != System.Convert.ToInt16( item["buy_limit_count"] )){
					objLimit.GetComponent<UILabel>().text = string.Format("【お1人様{0}個まで】", item["buy_limit_count"]);
				}else{
					objLimit.SetActive( false );
				}

				// 画像セット
				string sImgUrl = (string)item["image"];
				UIButton button = (UIButton)_SpecialObject.gameObject.transform.FindChild( "ItemImage" ).GetComponent("UIButton");
				// The image button is disabled, so this child does not react to input.
				button.enabled = false;
				GameObject _originSmall = _SpecialObject.transform.FindChild("ItemImage").gameObject;
				Vector3 _posSmall = new Vector3(_originSmall.transform.localPosition.x,
				                                _originSmall.transform.localPosition.y,
				                                _originSmall.transform.localPosition.z);
				// The image loads in its own coroutine, so rows appear before their pictures;
				// position and scale are passed unchanged.
				StartCoroutine(NGUIImageSetter.ImgSetUrl( sImgUrl, _originSmall, _posSmall, _posSmall, _originSmall.transform.localScale ));

				// USER_COUNT starts at 0 and is overwritten below only if the item appears in
				// haveItemList.
				IDictionary sendButtonParam = new Dictionary<ShopSpecialConfig.EInOutAvatar, object>()
				{
					{ ShopSpecialConfig.EInOutAvatar.EXCHANGE_ITEM_ID, System.Convert.ToInt32(item["m_coin_exchange_item_id"]) },
					{ ShopSpecialConfig.EInOutAvatar.ITEM_ID, System.Convert.ToInt32(item["m_item_id"]) },
					{ ShopSpecialConfig.EInOutAvatar.IMAGE, sImgUrl },
					{ ShopSpecialConfig.EInOutAvatar.NAME, (string)item["name"] },
					{ ShopSpecialConfig.EInOutAvatar.POINT, System.Convert.ToInt32(item["appli_point"]) },
					{ ShopSpecialConfig.EInOutAvatar.COIN, System.Convert.ToInt32(item["exchange_coin"]) },
					{ ShopSpecialConfig.EInOutAvatar.MANAGER, gameObject },
					{ ShopSpecialConfig.EInOutAvatar.OBJECT_NAME, _SpecialObject.name },
					{ ShopSpecialConfig.EInOutAvatar.USER_COUNT, 0 },
					{ ShopSpecialConfig.EInOutAvatar.WEBVIEW_URL, System.Convert.ToString(item["url"]) }
				};
				
				//ユーザー所持数取得
				if( null != haveItemList )
				{
					// Entries in haveItemList are compared by m_item_id; if several match, the
					// last one read sets the count.
					int item_id = System.Convert.ToInt32( sendButtonParam[ ShopSpecialConfig.EInOutAvatar.ITEM_ID ] );
					AotSafe.ForEach<IDictionary>(haveItemList, (IDictionary itemCountInfo) =>
					{
						if( item_id == System.Convert.ToInt32(itemCountInfo["m_item_id"]))
						{
							sendButtonParam[ ShopSpecialConfig.EInOutAvatar.USER_COUNT ] = System.Convert.ToInt32(itemCountInfo["user_item_count"]);
						}
					});
				}

				// SetManagerMethod goes before SetParam, so the row knows where to report a click
				// before it receives its data.
				_SpecialObject.SendMessage("SetManagerMethod", sendManagerData);
				_SpecialObject.SendMessage("SetParam", sendButtonParam);

				index++;
			});
			// Hidden only when an item list came back; a null list leaves the label as it was.
			noAvatarLabel.SetActive(false);
			
			//カードアイテムご購入可否判定
			if (!AppData.IsCardItemSaleTerm)
			{
				//ショップカードアイテムタブは表示しない
				uibuttonBtnCardItem.gameObject.SetActive(false);
			}
			else
			{
				//ショップカードアイテムタブ表示する
				uibuttonBtnCardItem.gameObject.SetActive(true);
			}
		}
		
		// Waits one frame: the children destroyed by DeleteChildAll take effect at the end of the
		// frame, so the Reposition calls below lay out only the new rows.
		yield return 0;
		
		// The scroll position resets so each page starts at the top.
		objectItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
		objectAvatarList.GetComponent<UIGrid>().Reposition();
		uibuttonBtnCardItem.transform.parent.gameObject.GetComponent<UIGrid>().Reposition();
		// Frees assets no longer referenced after the old rows were destroyed.
		Resources.UnloadUnusedAssets ();
	}

	// 購入確認ボタン生成
	public void SetSpecialItemBtn(IDictionary dataArr)
	{
		// Stores the clicked row's parameters for all later buy steps; the row object is found
		// again through the OBJECT_NAME given in AnalyseItemList.
		selectedAvatar = dataArr;
		GameObject clickItemObject = GameObject.Find( (string)dataArr[ShopSpecialConfig.EInOutAvatar.OBJECT_NAME] );

		// Card items use their own confirm prefab; all other filters use the set item confirm
		// prefab.
		if(exchangeType == Convert.ToString((int)ITEM_EXCHANGE_TYPE.CARD_ITEM))
		{
			//カードアイテムパッチ
			objectConfirmButton = (GameObject)Instantiate( Resources.Load( "Shop/ShopCardItemConfirmButton" ), Vector3.zero, Quaternion.identity );
			
			// Without a web view URL the bonus button is hidden and buy and cancel are centred at
			// y 40 and y -40.
			if (string.IsNullOrEmpty(Convert.ToString(selectedAvatar[ShopSpecialConfig.EInOutAvatar.WEBVIEW_URL])))
			{
				objectConfirmButton.transform.Find("BonusConfirmButton").gameObject.SetActive(false);
				objectConfirmButton.transform.Find("AvatarBuyButton").transform.localPosition     = new Vector3(   -2.0f, 40.0f, -1.0f);
				objectConfirmButton.transform.Find("AvatarCancelButton").transform.localPosition  = new Vector3(   -2.0f,-40.0f, -1.0f);
			}
		}
		else
		{
			objectConfirmButton = (GameObject)Instantiate( Resources.Load( "Shop/ShopSetItemConfirmButton" ), Vector3.zero, Quaternion.identity );
		}

		objectConfirmButton.name = "ShopConfirmButton";
		// The confirm button is parented to the clicked row, so it sits 60 below and 40 in front
		// of that row.
		objectConfirmButton.transform.parent = clickItemObject.transform;
		objectConfirmButton.transform.localPosition = new Vector3( 0, -60, -40 );
		objectConfirmButton.transform.localScale = new Vector3(1f,1f,1f);

		UIPanel pPanel = objectItemListPanel.GetComponent<UIPanel>();
		UIPanel cPanel = objectConfirmButton.GetComponent<UIPanel>();
		// The wall goes into the list at z -20 behind the confirm button; its x is the negated
		// panel x, which cancels the panel's own offset.
		objectShopWall = (GameObject)Instantiate( Resources.Load( "Shop/ShopWall" ), Vector3.zero, Quaternion.identity );
		objectShopWall.name = "ShopWall";
		objectShopWall.transform.parent = objectAvatarList.transform;
		objectShopWall.transform.localPosition = new Vector3(-pPanel.transform.localPosition.x,0f,-20.0f);
		objectShopWall.transform.localScale = new Vector3(1f,1f,1f);


		// The confirm panel copies the list panel's clipping, with the clip centre shifted by the
		// row's x because it is now in the row's space. Example: clipRange.x 100 with the row at x
		// 250 gives -150.
		cPanel.clipping = pPanel.clipping;
		cPanel.clipRange = new Vector4( pPanel.clipRange.x - clickItemObject.transform.localPosition.x,
											  pPanel.clipRange.y,
											  pPanel.clipRange.z,
											  pPanel.clipRange.w ); 
		cPanel.clipSoftness = pPanel.clipSoftness;
	}

	// 購入確認
	public IEnumerator SetBuyConfirm()
	{
		// The confirm button and wall are removed before the dialogs open.
		StartCoroutine( DeleteConfirmBtn() );

		int useCoin		= Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.COIN ] );
		int usePoint	= Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.POINT ] );

		// Both prices above zero open the choice window. Otherwise coin and point are checked
		// separately, and if both are zero no dialog opens.
		if( 0 < useCoin && 0 < usePoint )
		{
			StartCoroutine( SetBuyConfirmBoth() );
		}
		else
		{
			if( 0 < useCoin )
			{
				StartCoroutine( SetBuyConfirmCoin() );
			}
			if( 0 < usePoint )
			{
				StartCoroutine( SetBuyConfirmPoint() );
			}
		}

		yield return null;
	}

	public IEnumerator SetBuyConfirmBoth()
	{
		int useCoin		= Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.COIN ] );
		int usePoint	= Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.POINT ] );
		
		IDictionary sendManagerDataCoin = new Dictionary<string, object>();
		IDictionary sendManagerDataPoint = new Dictionary<string, object>();

		// Choice window whose coin and point buttons report to the static objectShopAvatar, which
		// runs SetBuyConfirmSelectCoinForShopSpecial or SetBuyConfirmSelectPointForShopSpecial.
		GameObject objectBuyTypeWindow = (GameObject)Instantiate( Resources.Load( "Shop/ShopAvatarSelectBuyTypeWindow" ), Vector3.zero, Quaternion.identity );
		objectBuyTypeWindow.name = "ShopAvatarSelectBuyTypeWindow";

		UILabel uiLabelUseCoin = (UILabel)objectBuyTypeWindow.gameObject.transform.FindChild( "ButtonCoin/CoinLabel" ).GetComponent( "UILabel" );
		uiLabelUseCoin.text = string.Format( "{0}", useCoin );
		
		GameObject objectCoinButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonCoin").gameObject;
		sendManagerDataCoin[ "ManagerObject" ] = objectShopAvatar;
		sendManagerDataCoin[ "MethodName" ] = "SetBuyConfirmSelectCoinForShopSpecial";
		objectCoinButton.SendMessage("SetManagerMethod", sendManagerDataCoin );

		UILabel uiLabelUsePoint = (UILabel)objectBuyTypeWindow.gameObject.transform.FindChild( "ButtonPoint/PointLabel" ).GetComponent( "UILabel" );
		uiLabelUsePoint.text = string.Format( "{0}", usePoint );

		GameObject objectPointButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonPoint").gameObject;
		sendManagerDataPoint[ "ManagerObject" ] = objectShopAvatar;
		sendManagerDataPoint[ "MethodName" ] = "SetBuyConfirmSelectPointForShopSpecial";
		objectPointButton.SendMessage("SetManagerMethod", sendManagerDataPoint );

		UILabel uiLabelInfo = (UILabel)objectBuyTypeWindow.gameObject.transform.FindChild( "SelectInfoLabel" ).GetComponent( "UILabel" );
		uiLabelInfo.text = string.Format( "ペロ{0} かダイヤ{1} で\n購入しますか？", usePoint, useCoin );
		
		// The content is handed over first and the size set before Active shows the popup.
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage("PUGameObject", objectBuyTypeWindow);
		popUpWindow.SendMessage("SetSize", "Medium" );
		popUpWindow.SendMessage("Active", true);

		yield return null;
	}
	
	public IEnumerator SetBuyConfirmCoin()
	{
		paymentType = "exchange_coin";

		// Compares against the cached balance in PlayerPrefs, which the list and exchange
		// responses refresh. Example: 50 held against a price of 80 shows the shortage warning,
		// whose yes runs OnConfirmPayment.
		int userCoin = PlayerPrefs.GetInt("exchange_coin");
		if(userCoin >= System.Convert.ToInt32(selectedAvatar[ ShopSpecialConfig.EInOutAvatar.COIN ])){
			
			string itemCoin = string.Format( "{0}ダイヤ", selectedAvatar[ ShopSpecialConfig.EInOutAvatar.COIN ] );
			int itemUserCount = Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.USER_COUNT ] );
			ShowBuyConfirmWindow( itemCoin, itemUserCount );
		
		}else{
			string message = "[FF69B4]ダイヤが足りません\n\n"
						   + "[808080]ショップでダイヤを購入しますか？";
			ShowConfirmWindow(message, "OnConfirmPayment");
		}
		yield return null;
	}
	
	public IEnumerator SetBuyConfirmPoint()
	{
		paymentType = "appli_point";
		
		// The point balance is cached by ItemShopAPIFinish on success; if the key is missing,
		// GetInt gives 0 and any positive price shows the shortage warning.
		int userPoint = PlayerPrefs.GetInt("appli_point");
		if(userPoint >= System.Convert.ToInt32(selectedAvatar[ ShopSpecialConfig.EInOutAvatar.POINT ])){
			string itemPoint = string.Format( "{0}ペロ", selectedAvatar[ ShopSpecialConfig.EInOutAvatar.POINT ] );
			int itemUserCount = Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.USER_COUNT ] );
			ShowBuyConfirmWindow( itemPoint, itemUserCount );
			
		}else{
			string message = "[FF69B4]ペロが足りません\n\n"
						   + "[808080]畑でペロを獲得しに行きますか？";
			ShowConfirmWindow(message, "OnConfirmLoadFarm");
		}
		yield return null;
	}	

	public IEnumerator BonusConfirmWebView()
	{
		StartCoroutine( DeleteConfirmBtn() );

		// Comparing a Unity object with false is true when it is null or destroyed, so the web
		// view popup is created once and reused while it exists.
		if( false == WebViewPopUpWindowClone )
		{
			WebViewPopUpWindowClone = (GameObject)Instantiate( Resources.Load( POPUPWINDOW ), Vector3.zero, Quaternion.identity );
			WebViewPopUpWindowClone.layer = 0;
			// Placed under the anchor at z -300 so that it draws in front of the shop panels.
			WebViewPopUpWindowClone.transform.parent =  objAnchor.gameObject.transform;
			WebViewPopUpWindowClone.transform.localPosition = new Vector3( 0, 0, -300 );
			WebViewPopUpWindowClone.transform.localScale	= new Vector3(1f,1f,1f);
			WebViewPopUpWindowClone.name = "WebviewPopUpWindow";
		}
		
		// The URL stored for the clicked row is loaded, then the popup is shown.
		WebViewPopUpWindowClone.SendMessage("PUWebview", System.Convert.ToString(selectedAvatar[ ShopSpecialConfig.EInOutAvatar.WEBVIEW_URL ]));
		WebViewPopUpWindowClone.SendMessage("Active", true);
		string webviewUrl = System.Convert.ToString(selectedAvatar[ ShopSpecialConfig.EInOutAvatar.WEBVIEW_URL ]);
		yield return null;
	}

	public IEnumerator SetBuyConfirmSelectCoinForShopSpecial()
	{
		// The choice popup closes before the single-currency check reuses the same popup window.
		popUpWindow.SendMessage("Active", false);

		StartCoroutine( SetBuyConfirmCoin() );
		yield return null;
	}
	public IEnumerator SetBuyConfirmSelectPointForShopSpecial()
	{
		popUpWindow.SendMessage("Active", false);

		StartCoroutine( SetBuyConfirmPoint() );
		yield return null;
	}
	

	// 購入確認ボタン削除
	public IEnumerator DeleteConfirmBtn()
	{
		// Destroying an object that is already destroyed or null does nothing in Unity, so this
		// can run when nothing is open.
		Destroy( objectConfirmButton );
		Destroy( objectShopWall );
		yield return null;
	}

	public void OnItemConfirmBuy()
	{
		string check_type = string.Empty;
		string check_name = string.Empty;
		
		// Tracking runs only for coin payments; point payments go straight to the request.
		if(paymentType == "exchange_coin"){
			check_type = "[タブ]:スペシャル";
			check_name = Convert.ToString(selectedAvatar[ ShopSpecialConfig.EInOutAvatar.NAME ]);
			FiveRocksUtility.SetTrackShop(check_type, check_name);
		}

		popUpWindow.SendMessage("Active", false);
		PaymentItemShop();
	}

	private void PaymentItemShop()
	{
		StartCoroutine( ItemShopAPICore() );
	}

	// アバターの支払い
	IEnumerator ItemShopAPICore()
	{
		CallbackFunction = ItemShopAPIFinish;
		CallApi = callExchangeApi;

		// Only the exchange item id is sent; price and currency are not part of the request.
		IDictionary sendDataArr = new Dictionary<string, object>() {{"m_coin_exchange_item_id", 
					System.Convert.ToInt32( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.EXCHANGE_ITEM_ID ])}};
						
		SendData = sendDataArr;
		
		ApiBegin( false );
		
		yield return null;
	}

	// アバターの支払い終了
	void ItemShopAPIFinish(IDictionary receiveDataArr)
	{
		// A null response skips the status branches, but the status bar update at the end still
		// runs.
		if( null != receiveDataArr )
		{
			PlayerPrefs.SetInt( "ticket_count", System.Convert.ToInt32( receiveDataArr[ "ticket_count" ] ) );

			// Status 0 is success and 1 is not enough currency. 2, 3 and 4 show fixed notices (no
			// need to buy, over the purchase limit, sale period over). Any other value shows
			// nothing.
			switch( (int)System.Convert.ToDouble( receiveDataArr["exchange_execute_status"] ) )
			{
				case 0:
					// Both balances are cached from the response so the next coin or point check
					// uses server values.
					PlayerPrefs.SetInt("appli_point", System.Convert.ToInt32(receiveDataArr["appli_point"]));
					PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt32(receiveDataArr["exchange_coin"]));

					// ビンゴの報酬としてスペシャルアイテム（プレゼントボックス行き）を取得した場合は、在庫情報を更新する
					if (AppData.IsBingoTerm && (Application.loadedLevel == (int)LOAD_LEVEL_ID.MYPAGE) && receiveDataArr.Contains("bingo_receive_stock"))
					{
						int bingoStockCount = System.Convert.ToInt32(receiveDataArr["bingo_receive_stock"]);
						if(0 < bingoStockCount){
							GameObject bingoController = GameObject.Find("BingoController(Clone)");
							if(bingoController != (GameObject)null){
								BingoController bcSep = bingoController.GetComponent<BingoController>();
								bcSep.SetStockPrivilege(bingoStockCount);
							}
						}
					}					
					
					//カードアイテムパッチ
					if (exchangeType == Convert.ToString((int)ITEM_EXCHANGE_TYPE.CARD_ITEM))
					{
						//カードアイテム初購入ボーナス情報あり
						if (receiveDataArr["card_item_early_bonus_list"] != null)
						{
							// Kept for OnConfirmLoadItem or OnCloceCardItemWindow, which show it
							// after the purchase window is answered.
							DisplayCardItemEarlyBonusList = (IList)receiveDataArr["card_item_early_bonus_list"];
							
							if (Application.loadedLevel == (int)LOAD_LEVEL_ID.MYPAGE)
							{
								 // On the my page scene the receivable stock count is both cached
								 // and pushed to MypageController so the box badge updates at
								 // once.
								 PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveDataArr["stock_receivable_count"]));

								 MypageController mypageController = (GameObject.Find("Controller")).GetComponent<MypageController>();
								 mypageController.StockBoxCountUpdate(Convert.ToInt32( receiveDataArr["stock_receivable_count"] ));
							}
						}

						// Card items get the send-from-items window; all other exchanges get the
						// go-to-present-box window.
						ShowChangeItemWindow();
					}
					else
					{
						ShowChangeStockBoxWindow();
					}
				break;
				
				case 1:
					// The shortage message and its yes action follow the currency the user picked,
					// even though the local balance check had passed.
					if (paymentType.Equals("appli_point"))
					{
						string message1 = "[FF69B4]ペロが足りません\n\n"+
						                  "[808080]畑でペロを獲得しに行きますか？";
						ShowConfirmWindow(message1, "OnConfirmLoadFarm");
					}
					else
					{
						string message2 = "[FF69B4]ダイヤが足りません\n\n"+
						                  "[808080]ショップでダイヤを購入しますか？";
						ShowConfirmWindow(message2, "OnConfirmPayment");
					}
				break;
				
				case 2:
					OnNoticeRegist("購入する必要がありません");
				break;
				
				case 3:
					OnNoticeRegist("購入制限個数を超えているために、\nアイテムをご購入いただく事ができません");
				break;
				case 4:
					OnNoticeRegist("販売期間が終了しているため、\nアイテムをご購入いただく事ができません");
				break;
			}
			
		}
		// Runs after every response, including a null one, so the shown balances follow
		// PlayerPrefs.
		GameObject objStatus = GameObject.Find( "StatusBarAndMenuBar(Clone)" );
		objStatus.SendMessage("StatusUpdate");
	}

	// 購入確認ボタンを生成
	private void OnConfirmPayment()
	{
		// Closes the popup and moves the shop to the jewel tab through ShopManager on ShopTop.
		StartCoroutine( OnItemCloceWindow() );
		
		GameObject objectTop = GameObject.Find("ShopTop");
		StartCoroutine( objectTop.GetComponent<ShopManager>().setShopTypeJewel() );
	}
	
	public void OnConfirmLoadFarm()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)LOAD_LEVEL_ID.DECLETION );
	}

	private void ShowBuyConfirmWindow( string itemPrice, int itemUserCount )
	{
		// Purchase confirm window, parented to the popup at z -100; yes runs OnItemConfirmBuy and
		// no runs OnItemCloceWindow, both registered by name with this object as target.
		GameObject ChooseAvatar = (GameObject)Instantiate( Resources.Load( "Shop/ShopAvatarBuyConfirmWindow" ), Vector3.zero, Quaternion.identity );	
		ChooseAvatar.name = "ShopSpecialBuyConfirmWindow";
		ChooseAvatar.transform.parent = popUpWindow.transform;
		ChooseAvatar.transform.localPosition = new Vector3( 0, 0, -100 );
		ChooseAvatar.transform.localScale = new Vector3(1f,1f,1f);
		
		//アイテム名
		UILabel itemNameLabel = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "ItemLabel" ).GetComponent( "UILabel" );
		itemNameLabel.text = string.Format( "「{0}」", selectedAvatar[ ShopSpecialConfig.EInOutAvatar.NAME ] );
		
		//アイテム所持数
		UILabel uiItemCount = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "DetailLabel" ).GetComponent( "UILabel" );
		uiItemCount.text = string.Format("所持数:{0}\n値段:{1}", 0, itemPrice);
		// Shows owned count and price, e.g. "所持数:2" over "値段:80ダイヤ".
		uiItemCount.text = string.Format("所持数:{0}\n値段:{1}", itemUserCount, itemPrice);
		
		//アイテム値段
		UILabel messageLabel = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "ConfirmLabel" ).GetComponent( "UILabel" );
		messageLabel.text = itemPrice + "で本当に購入しますか？";		

		GameObject target = ChooseAvatar.gameObject.transform.FindChild("ItemImage").gameObject;
		Vector3 _pos = new Vector3(target.transform.localPosition.x,target.transform.localPosition.y,target.transform.localPosition.z);
		StartCoroutine( NGUIImageSetter.ImgSetUrl( selectedAvatar[ ShopSpecialConfig.EInOutAvatar.IMAGE ] as string, target, _pos, _pos, target.transform.localScale ));
		
		popUpWindow.SendMessage("PUGameObject", ChooseAvatar);
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnItemConfirmBuy");
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnItemCloceWindow");
		popUpWindow.SendMessage("PUYNButton", gameObject);
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage("SetSize", "Large" );
		popUpWindow.SendMessage("Active", true );
	}

	private void ShowChangeStockBoxWindow()
	{
		// Non-card success window; yes moves to the present box scene through
		// OnConfirmLoadStockBox.
		GameObject ChooseAvatar = (GameObject)Instantiate( Resources.Load( "Shop/ShopChangeStockBoxWindow" ), Vector3.zero, Quaternion.identity ); 
		ChooseAvatar.name = "ShopChangeStockBoxWindow";
		ChooseAvatar.transform.parent = popUpWindow.transform;
		ChooseAvatar.transform.localPosition = new Vector3( 0, 0, -100 );
		ChooseAvatar.transform.localScale = new Vector3(1f,1f,1f);
		
		//アイテム名
		UILabel itemNameLabel = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "ItemLabel" ).GetComponent( "UILabel" );
		itemNameLabel.text = string.Format( "「{0}」", selectedAvatar[ ShopSpecialConfig.EInOutAvatar.NAME ] );
		
		popUpWindow.SendMessage("PUGameObject", ChooseAvatar);
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnConfirmLoadStockBox");
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnItemCloceWindow");
		popUpWindow.SendMessage("PUYNButton", gameObject);
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage("SetSize", "Small" );
		popUpWindow.SendMessage("Active", true );
	}

	private void ShowChangeItemWindow()
	{
		// Reuses the stock box prefab with a different message; the close button is removed, so
		// the user must answer yes or no, and both answers handle the pending bonus list.
		GameObject ChooseAvatar = (GameObject)Instantiate( Resources.Load( "Shop/ShopChangeStockBoxWindow" ), Vector3.zero, Quaternion.identity ); 
		ChooseAvatar.name = "ShopChangeItemWindow";
		ChooseAvatar.transform.parent = popUpWindow.transform;
		ChooseAvatar.transform.localPosition = new Vector3( 0, 0, -100 );
		ChooseAvatar.transform.localScale = new Vector3(1f,1f,1f);
		
		//アイテム名
		UILabel itemNameLabel = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "ItemLabel" ).GetComponent( "UILabel" );
		itemNameLabel.text = string.Format( "「{0}」", selectedAvatar[ ShopSpecialConfig.EInOutAvatar.NAME ] );

		//メッセージ
		UILabel messageLabel = (UILabel)ChooseAvatar.gameObject.transform.FindChild( "MessageLabel" ).GetComponent( "UILabel" );
		messageLabel.text = "を購入しました！\n持ち物から送信しますか？";
		
		popUpWindow.SendMessage("PUGameObject", ChooseAvatar);
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnConfirmLoadItem");
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCloceCardItemWindow");
		popUpWindow.SendMessage("PUYNButton", gameObject);
		popUpWindow.SendMessage("CloseButtonDelete");
		popUpWindow.SendMessage("SetSize", "Small" );
		popUpWindow.SendMessage("Active", true );
	}

	private void ShowConfirmWindow(string message, string yesMethodName)
	{
		// The warning window is not parented here; it is handed to the popup through PUGameObject,
		// and no runs OnItemCloceWindow.
		GameObject ChooseAvatar = (GameObject)Instantiate( Resources.Load( "Shop/ShopWarningWindow" ), Vector3.zero, Quaternion.identity ); 
		UILabel label = ChooseAvatar.transform.FindChild("MessageLabel").gameObject.GetComponent<UILabel>();
		label.text = message;

		popUpWindow.SendMessage("PUGameObject", ChooseAvatar);
		popUpWindow.SendMessage("PUYesButtonMethodSetter", yesMethodName);
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnItemCloceWindow");
		popUpWindow.SendMessage("PUYNButton", gameObject);
		popUpWindow.SendMessage("SetSize", "Medium");
		popUpWindow.SendMessage("Active", true);
	}

	public void OnConfirmLoadStockBox()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)LOAD_LEVEL_ID.PRESENTBOX );
	}

	public void OnConfirmLoadItem()
	{
		// If a first-purchase bonus is pending, it is shown first and cleared so it appears once,
		// and OpenCardItemPopUp waits for it before opening the card item screen; otherwise the
		// shop window closes and the card item screen opens at once.
		popUpWindow.SendMessage("Active", false);
		
		// カードアイテム初購入ボーナス有無判定
		if (DisplayCardItemEarlyBonusList != null)
		{
			//先にカードアイテム初購入ボーナスを表示する
			MessageCardBonusController _messageCardBonus = base.gameObject.GetComponent<MessageCardBonusController>();
			StartCoroutine( _messageCardBonus.MessageCardBonusMypagePopup(DisplayCardItemEarlyBonusList) );
			DisplayCardItemEarlyBonusList = null;
			
			// カードアイテム初購入ボーナスが閉じてから、カードアイテムを開く
			StartCoroutine(OpenCardItemPopUp(_messageCardBonus));
		}
		else
		{
			GameObject shopTopObject =	objAnchor.transform.FindChild("ShopTop").gameObject;
			ShopManager shopManager = (ShopManager)shopTopObject.GetComponent<ShopManager>();
			shopManager.DeleteShopwindow();
	
			GameObject _header =	objAnchor.transform.FindChild("StatusBarAndMenuBar(Clone)").gameObject;
			ItemController _item = (ItemController)_header.GetComponent<ItemController>();
			_item.GetCardItemPopUp();
		}

	}

	// カードアイテム画面
	public IEnumerator OpenCardItemPopUp(MessageCardBonusController _messageCardBonus)
	{
		// Polls once per frame until the bonus popup reports done, then closes the shop window and
		// opens the card item popup.
		while (!_messageCardBonus.isDone())
		{
				yield return null;
		}

		GameObject shopTopObject =	objAnchor.transform.FindChild("ShopTop").gameObject;
		ShopManager objects = (ShopManager)shopTopObject.GetComponent<ShopManager>();
		objects.DeleteShopwindow();
		
		GameObject _header =	objAnchor.transform.FindChild("StatusBarAndMenuBar(Clone)").gameObject;
		ItemController _item = (ItemController)_header.GetComponent<ItemController>();
		_item.GetCardItemPopUp();
	}

	//カードアイテム用ポップアップを閉じる
	public IEnumerator OnCloceCardItemWindow()
	{
		// Closes the popup, shows any pending bonus once, then asks ShopSubButtonController to
		// select the card item tab again.
		popUpWindow.SendMessage("Active", false);

		if (DisplayCardItemEarlyBonusList != null)
		{
			//先にカードアイテム初購入ボーナスを表示する
			MessageCardBonusController _messageCardBonus = base.gameObject.GetComponent<MessageCardBonusController>();
			StartCoroutine( _messageCardBonus.MessageCardBonusMypagePopup(DisplayCardItemEarlyBonusList) );
			DisplayCardItemEarlyBonusList = null;
		}

		//表示してるタブのボタンを再度ONにする
		uibuttonBtnCardItem.transform.parent.GetComponent<ShopSubButtonController>().BtnShopTypeCardItem();
		yield return null;
	}

	public IEnumerator OnItemCloceWindow()
	{
		// Shared no and OK handler for every dialog; it only hides the popup.
		popUpWindow.SendMessage("Active", false);
		yield return null;
	}

	private void OnNoticeRegist( string message )
	{
		// A text-only notice with a single OK button that closes it.
		popUpWindow.SendMessage( "PULabel", message );
		popUpWindow.SendMessage( "PUOkButtonMethodSetter", "OnItemCloceWindow" );
		popUpWindow.SendMessage( "PUOkButton", gameObject );
		popUpWindow.SendMessage( "SetSize", "Small" );
		popUpWindow.SendMessage("Active", true);
	}

	private void RebuildPagerInfo()
	{
		// The pager shows only when there is more than one page; it then gets max page, current
		// page and a refresh in that order.
		if( 1 < pageMax )
		{
			objectPagerButton.SetActive(true);
			objectPagerButton.SendMessage( "setMaxPage", pageMax );
			objectPagerButton.SendMessage( "setCurrentPage", page );
			objectPagerButton.SendMessage( "setPagerInfo" );
		}
		else
		{
			objectPagerButton.SetActive(false);
		}
	}

	/////////////////////////////////////////////
	//子オブジェクトの削除
	/////////////////////////////////////////////
	private void DeleteChildAll( GameObject parentObject )
	{
		int childCount;
		Transform deleteChild;
		
		// childCount is read once; because Destroy is deferred to the end of the frame,
		// GetChild(i) still sees every original child during the loop.
		childCount	= parentObject.transform.childCount;
		for( int i = 0; i < childCount; ++i ){
			deleteChild = parentObject.transform.GetChild(i);
			Destroy( deleteChild.gameObject );
		}
	}

	/// <summary>
	/// Left empty; each request here sets CallbackFunction before ApiBegin instead.
	/// </summary>
	protected override void ApiFinish( IDictionary receiveData )
	{
	}
}
