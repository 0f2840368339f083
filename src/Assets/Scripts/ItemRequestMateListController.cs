/*
 * Lists the player's mates in a paged, sortable grid and lets the player pick one to receive a
 * present or an exchange request for an item. SetParam stores the item data and mode, sets the
 * labels and sort buttons, then calls MateListApi; MateListApiFinish rebuilds the grid with one
 * row per mate, and each row is handed this controller. A confirm popup from DisplayPresentPopUp
 * or DisplayExchangePopUp leads to a send or request call, and that call's handler swaps the
 * confirm popup for a result popup. The result popup's OK button fires the stored callback and
 * destroys this object. requestMateId and selectMateData must be set before the send buttons are
 * pressed, because both calls and the result texts read them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemRequestMateListController : BaseDataAccess
{
	#region variables / constants

	const string ApiNameMateList = "mate_list_api";
	const string ApiNameMateItemRequest = "mate_item_request_api";
	const string ApiNameMateItemSend = "mate_item_send_api";
	/// <summary>
	/// Keys looked up in the server's response dictionaries and in each mate entry of its list.
	/// </summary>
	const string ApiRecieveDataKeyId = "sns_id";
	const string ApiRecieveDataKeyPetType = "pet_type";
	const string ApiRecieveDataKeyRankId = "m_rank_id";
	const string ApiRecieveDataKeyLastName  = "last_name";
	const string ApiRecieveDataKeyFirstName = "first_name";
	const string ApiRecieveDataKeyLastLogin = "last_login";
	const string ApiRecieveDataKeyLastGiftSendDate  = "last_gift_send_date";
	const string ApiRecieveDataKeyEnableSendMessage  = "enable_send_message";
	const string ApiRecieveDataKeyPageMax  = "page_max";
	const string ApiRecieveDataKeyMateCount = "mate_count";
	const string ApiRecieveDataKeyMateCountMax = "mate_count_max";
	const string ApiRecieveDataKeyExchangeResult = "exchange_result";
	const string ApiRecieveDataKeyItemName = "item_name";
	
	const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	const string ResourcesPathItemRequestMateObject = "Item/ItemRequestMateObject";
	const string ResourcesPathMissionPopUpExchange = "RequestMission/RequestMissionPopUpExchangeItem";
	const string ResourcesPathItemPopUpConfirm = "Item/PopUpConfirm";
	
	/// <summary>
	/// SetSortButtonSprite gives the active sort button the first sprite and each inactive one the
	/// G sprite.
	/// </summary>
	private const string ResourceNameBtnFriend = "BtnFriendBase";
	private const string ResourceNameBtnFriendG = "BtnFriendBaseG";
	
	private const string ObjectNameMateListPanel = "MateListPanel";
	private const string ObjectNameGrid = "Grid";
	private const string ObjectNameSortLevelButton = "SortLevelButton";
	private const string ObjectNameSortPetButton = "SortPetButton";
	private const string ObjectNameSortLoginButton = "SortLoginButton";
	private const string ObjectNameYesButton = "YesButton";
	private const string ObjectNameNoButton = "NoButton";
	private const string ObjectNameListLabel1 = "ListLabel1";
	private const string ObjectNameListLabel2 = "ListLabel2";
	private const string ObjectNamePagerPanel = "PagerPanel";
	private const string ObjectNamePager = "ItemRequestMateListPager";
	
	private const string ApiRecieveDataKeyList = "list";
	
	/// <summary>
	/// SetParam picks the present pair when sendType is 1 and the exchange pair when it is 2.
	/// </summary>
	private const string TextListLabel1Prezent  = "誰";
	private const string TextListLabel2Prezent  = "にプレゼントする？";
	private const string TextListLabel1Exchange = "誰";
	private const string TextListLabel2Exchange = "にお願いする？";
	
	/// <summary>
	/// {0} receives the item name from the error response, already wrapped in colour tags.
	/// </summary>
	private const string TextItemRequestError  = "交換に必要な{0}を\n持っていないため、交換申請できませんでした。";
	
	/// <summary>
	/// The pet-specific texts show for sortType 1 to 3; the default text shows for level order (4)
	/// and login order (5).
	/// </summary>
	private const string TextSortPetButtonDefault = "ペット順";
	private const string TextSortPetButtonDog     = "ペット:イヌ順";
	private const string TextSortPetButtonCat     = "ペット:ネコ順";
	private const string TextSortPetButtonRabbit  = "ペット:ウサギ順";
	
	private GameObject grid;
	
	private UISprite sortLevelButton;
	private UISprite sortPetButton;
	private UILabel sortPetButtonLabel;
	private UISprite sortLoginButton;
	
	/// <summary>
	/// The label is scaled down to 16 while a longer pet-specific text is shown, and back to 21 for
	/// the default text.
	/// </summary>
	private Vector3 DefaultPetButtonSize = new Vector3(21,21,1);
	private Vector3 ActivePetButtonSize  = new Vector3(16,16,1);
	
	private UILabel listLabel1;
	private UILabel listLabel2;
	
	private GameObject pagerPanel;
	
	private GameObject pager;
	
	/// <summary>
	/// popUpWindow hosts both confirm popups and popUpEndWindow hosts the result popups; each is
	/// created on first use under "Anchor" and reused after that.
	/// </summary>
	private GameObject popUpWindow;
	private GameObject popUpItemPresent;
	private GameObject popUpMissionExchange;
	private GameObject popUpEndWindow;
	
	/// <summary>
	/// selectMateData is the row picked in the last Display*PopUp call; the result popups read the
	/// mate's name from it.
	/// </summary>
	private IDictionary mateParam;
	private IDictionary selectMateData;
	
	/// <summary>
	/// Sort codes sent as sort_type: 1 to 3 are the pet orders cycled by OnSortPetButton, 4 is
	/// level order and 5 is login order.
	/// </summary>
	private int sortType = 1;
	
	/// <summary>
	/// 1 means present and 2 means exchange request, as SetParam uses it; GetSendType exposes it.
	/// </summary>
	private int sendType;
	private int requestMateId;
	private int requestItemId;
	private int sendItemId;
	
	/// <summary>
	/// Number of rows currently in the grid, which is also the suffix for the next row name.
	/// </summary>
	private int mateCount;
	
	private string requestItemName = string.Empty;
	private string sendItemName = string.Empty;
	private string itemImagePath = string.Empty;
	
	/// <summary>
	/// One-based page sent with each list request; every sort change resets it to 1.
	/// </summary>
	private int selectPage = 1;
	/// <summary>
	/// OnItemSendEndOkButton messages this object with callBackFunctionName, with no argument.
	/// </summary>
	private GameObject callBackObject;
	private string callBackFunctionName = string.Empty;
	
	#endregion
	
	#region process	
	/// <summary>
	/// Every child lookup expects the named object to exist under this transform. sortType is
	/// forced to 4 here, so level order is active when SetParam first draws the buttons.
	/// </summary>
	void Awake()
	{
		GameObject mateListPanelObject = this.transform.FindChild(ObjectNameMateListPanel).gameObject;
		this.grid = mateListPanelObject.transform.FindChild(ObjectNameGrid).gameObject;
		
		sortLevelButton = this.transform.FindChild(ObjectNameSortLevelButton).
			gameObject.GetComponentInChildren<UISprite>();
		sortPetButton = this.transform.FindChild(ObjectNameSortPetButton).
			gameObject.GetComponentInChildren<UISprite>();
		sortPetButtonLabel = this.transform.FindChild(ObjectNameSortPetButton).
			gameObject.GetComponentInChildren<UILabel>();
		sortLoginButton = this.transform.FindChild(ObjectNameSortLoginButton).
			gameObject.GetComponentInChildren<UISprite>();
		
		listLabel1 = this.transform.FindChild(ObjectNameListLabel1).gameObject.GetComponent<UILabel>();
		listLabel2 = this.transform.FindChild(ObjectNameListLabel2).gameObject.GetComponent<UILabel>();
		
		pagerPanel = this.transform.FindChild(ObjectNamePagerPanel).gameObject;

		this.pager = this.pagerPanel.transform.FindChild(ObjectNamePager).gameObject;
		this.sortType = 4;
		this.requestMateId = 0;
		this.requestItemId = 0;
		this.sendItemId = 0;
	}
	
	void Start ()
	{
	}

	void Update ()
	{
	}
	
	/// <summary>
	/// Sets the inherited callback, API name and payload, then starts the request; the current sort
	/// and page decide which slice of mates comes back.
	/// </summary>
	public void MateListApi()
	{
		CallbackFunction = this.MateListApiFinish;
		CallApi = ApiNameMateList;
		this.SendData = new Dictionary<string, object>();
		this.SendData["device_id"] = PlayerPrefs.GetString("device_uid");
		this.SendData["sort_type"] = this.sortType;
		this.SendData["page"] = this.selectPage;
		this.ApiBegin(false);
	}
	
	/// <summary>
	/// mate_sns_id comes from SetRequestMateId, and it is 0 if that was never called after Awake.
	/// </summary>
	public void MateItemSendApi()
	{
		CallbackFunction = this.MateItemSendApiFinish;
		CallApi = ApiNameMateItemSend;
		this.SendData = new Dictionary<string, object>();
		this.SendData["device_id"]     = PlayerPrefs.GetString("device_uid");
		this.SendData["mate_sns_id"]   = this.requestMateId;
		this.SendData["send_item_id"]  = this.sendItemId;
		this.ApiBegin(false);
	}
	
	/// <summary>
	/// Carries the wanted item and the offered item together with the chosen mate.
	/// </summary>
	public void MateItemRequestApi()
	{
		CallbackFunction = this.MateItemRequestApiFinish;
		CallApi = ApiNameMateItemRequest;
		this.SendData = new Dictionary<string, object>();
		this.SendData["device_id"]     = PlayerPrefs.GetString("device_uid");
		this.SendData["request_sns_id"] = this.requestMateId;
		this.SendData["request_item_id"] = this.requestItemId;
		this.SendData["send_item_id"]   = this.sendItemId;
		this.ApiBegin(false);
	}

	/// <summary>
	/// Left empty because every request here names its own finish handler through CallbackFunction.
	/// </summary>
	protected override void ApiFinish (IDictionary receiveData)
	{
	}
	
	/// <summary>
	/// A null response changes nothing, so the old rows stay on screen.
	/// </summary>
	void MateListApiFinish (IDictionary receiveData)
	{
		if(receiveData != null)
		{	
			// チケット数を更新
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			
			this.mateParam = receiveData;
			
			// 一度作ったGridがあれば一旦破棄
			if(mateCount > 0)
			{
				// Removes rows by the names AddMateList gave them; with mateCount 3 that is
				// Mate_00, Mate_01 and Mate_02.
				for(int i=0;i<mateCount;i++){
					if(this.grid.transform.FindChild("Mate_" + i.ToString("D2")))
						GameObject.Destroy(	this.grid.transform.FindChild("Mate_" + i.ToString("D2"))
											.gameObject);
				}
			}
			// Resetting the count makes the new rows number from Mate_00 again.
			this.mateCount = 0;
			
			// MateListData処理
			IList mateList = (IList)this.mateParam[ApiRecieveDataKeyList];		
			AotSafe.ForEach<IDictionary> (mateList, delegate(IDictionary mateData) {
				this.AddMateList(mateData);
			});

			// The pager is only updated while its panel is active and at least one page exists.
			// The messages are sent in order: reset, maximum, current page, then refresh.
			int pageMax = Convert.ToInt16(this.mateParam[ApiRecieveDataKeyPageMax]);
			if( this.pagerPanel.active && 0 < pageMax ){
				this.pager.SendMessage("Start");
				this.pager.SendMessage("setMaxPage", pageMax );
				this.pager.SendMessage("setCurrentPage", this.selectPage );
				this.pager.SendMessage("setPagerInfo");
			}
			
			//Gridソート
			this.grid.GetComponent<UIGrid>().sorted = true;
			// With sorted on, NGUI's UIGrid orders rows by name when it repositions, so row order
			// follows the Mate_NN numbering.
			this.grid.GetComponent<UIGrid>().repositionNow = true;
		}
	}
	
	/// <summary>
	/// The present confirm popup is closed before the result popup opens in the end window.
	/// </summary>
	void MateItemSendApiFinish(IDictionary receiveData)
	{
		if(receiveData != null)
		{
			// チケット数を更新
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			
			this.popUpWindow.SendMessage("Close");
			
			this.displayItemSendEndPopUp();
		}
	}
	
	/// <summary>
	/// The mate name comes from selectMateData, which DisplayPresentPopUp set. The close button is
	/// removed, so OK, routed to OnItemSendEndOkButton, is the only way out.
	/// </summary>
	private void displayItemSendEndPopUp()
	{
		if(!this.popUpEndWindow)
		{
			//ポップアップ生成
			this.popUpEndWindow = (GameObject)GameObject.Instantiate(
								Resources.Load(ResourcesPathPopUpWindowDNGUI),
								Vector3.zero,
								Quaternion.identity);
			this.popUpEndWindow.layer = 0;
			this.popUpEndWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			this.popUpEndWindow.transform.localPosition = new Vector3(0,0,-250);
			this.popUpEndWindow.transform.localScale = new Vector3(1,1,1);
		}
		var mateSei = (string)this.selectMateData[ApiRecieveDataKeyLastName];
		var mateMei = (string)this.selectMateData[ApiRecieveDataKeyFirstName];
		var name = mateSei + " " + mateMei;
		string  PULabelText = string.Format("{0}さんに「{1}」を贈りました",
					name,this.sendItemName);
		this.popUpEndWindow.SendMessage("PULabel", PULabelText);
		this.popUpEndWindow.SendMessage("PUOkButtonMethodSetter", "OnItemSendEndOkButton");
		this.popUpEndWindow.SendMessage("PUOkButton", this.gameObject);
		this.popUpEndWindow.SendMessage("CloseButtonDelete");
		this.popUpEndWindow.SendMessage("SetSize", "Small");
		this.popUpEndWindow.SendMessage("Active", true);
	}
	
	/// <summary>
	/// Works like the present result popup but names only the mate, not the item.
	/// </summary>
	private void DisplayItemRequestEndPopUp()
	{
		if(!this.popUpEndWindow)
		{
			//ポップアップ生成
			this.popUpEndWindow = (GameObject)GameObject.Instantiate(
								Resources.Load(ResourcesPathPopUpWindowDNGUI),
								Vector3.zero,
								Quaternion.identity);
			this.popUpEndWindow.layer = 0;
			this.popUpEndWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			this.popUpEndWindow.transform.localPosition = new Vector3(0,0,-250);
			this.popUpEndWindow.transform.localScale = new Vector3(1,1,1);
		}
		var mateSei = (string)this.selectMateData[ApiRecieveDataKeyLastName];
		var mateMei = (string)this.selectMateData[ApiRecieveDataKeyFirstName];
		var name = mateSei + " " + mateMei;
		string  PULabelText = string.Format("{0}さんにお願いしました",
					name);
		this.popUpEndWindow.SendMessage("PULabel", PULabelText);
		this.popUpEndWindow.SendMessage("PUOkButtonMethodSetter", "OnItemSendEndOkButton");
		this.popUpEndWindow.SendMessage("PUOkButton", this.gameObject);
		this.popUpEndWindow.SendMessage("CloseButtonDelete");
		this.popUpEndWindow.SendMessage("SetSize", "Small");
		this.popUpEndWindow.SendMessage("Active", true);
	}
	
	/// <summary>
	/// Builds a PopUpConfirm body inside the end window, 10 units in front, and inserts the
	/// rejected item's name in one colour before the tag switches back. The body uses the medium
	/// size, and OK is again the only exit.
	/// </summary>
	private void DisplayItemRequestErrorPopUp(IDictionary receiveData)
	{
		if(!this.popUpEndWindow)
		{
			//ポップアップ生成
			this.popUpEndWindow = (GameObject)GameObject.Instantiate(
								Resources.Load(ResourcesPathPopUpWindowDNGUI),
								Vector3.zero,
								Quaternion.identity);
			this.popUpEndWindow.layer = 0;
			this.popUpEndWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			this.popUpEndWindow.transform.localPosition = new Vector3(0,0,-250);
			this.popUpEndWindow.transform.localScale = new Vector3(1,1,1);
		}
		
		// PULabelテキスト表示
		GameObject popUpConfirm = (GameObject)GameObject.Instantiate(Resources.Load(ResourcesPathItemPopUpConfirm),
												Vector3.zero,
												Quaternion.identity);
		popUpConfirm.layer = 0;
		popUpConfirm.transform.parent = this.popUpEndWindow.gameObject.transform;
		popUpConfirm.transform.localPosition = new Vector3(0,0,-10);
		popUpConfirm.transform.localScale = new Vector3(1,1,1);
		
		// 注意文言
		string resultItemName = Convert.ToString(receiveData[ApiRecieveDataKeyItemName]);
		popUpConfirm.GetComponentInChildren<UILabel>().text = string.Format(TextItemRequestError, "[f7398e]『"+resultItemName+"』[5c4a54]");
		
		this.popUpEndWindow.SendMessage("PUGameObject", popUpConfirm);
		this.popUpEndWindow.SendMessage("PUOkButtonMethodSetter", "OnItemSendEndOkButton");
		this.popUpEndWindow.SendMessage("PUOkButton", this.gameObject);
		this.popUpEndWindow.SendMessage("CloseButtonDelete");
		this.popUpEndWindow.SendMessage("SetSize", "Medium");
		this.popUpEndWindow.SendMessage("Active", true);
	}
	
	/// <summary>
	/// The end window is closed before Close destroys this object. The callback runs only if
	/// SetCallBack supplied an object.
	/// </summary>
	public void OnItemSendEndOkButton()
	{
		this.popUpEndWindow.SendMessage("Close");
		if (this.callBackObject != null)
			this.callBackObject.SendMessage( this.callBackFunctionName );
		Close();
	}
	
	/// <summary>
	/// exchange_result is read as a double and cast, so 1.0 becomes 1: 1 shows the success popup
	/// and 2 shows the error popup. Any other value closes the confirm popup, shows nothing and
	/// leaves this controller open.
	/// </summary>
	void MateItemRequestApiFinish(IDictionary receiveData)
	{
		if(receiveData != null)
		{	
			// チケット数を更新
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			
			this.popUpWindow.SendMessage("Close");
			
			int result = (int)Convert.ToDouble(receiveData[ApiRecieveDataKeyExchangeResult]);
			
			if( result == 1){
				DisplayItemRequestEndPopUp();
			}
			else if( result == 2 ){
				DisplayItemRequestErrorPopUp(receiveData);
			}
		}
	}
	
	/// <summary>
	/// Creates one row under the grid, one unit in front of it, and binds the mate entry plus this
	/// controller to it.
	/// </summary>
	void AddMateList(IDictionary mate)
	{
		//ポップアップ生成
		GameObject mateListPopUp = (GameObject)GameObject.Instantiate(
							Resources.Load(ResourcesPathItemRequestMateObject),
							Vector3.zero,
							Quaternion.identity);
		// The two-digit padding keeps name order equal to list order up to 100 rows: Mate_02 sorts
		// before Mate_10, whereas "Mate_2" would sort after "Mate_10".
		mateListPopUp.name = "Mate_" + this.mateCount.ToString("D2");
		mateListPopUp.transform.parent = grid.transform;
		mateListPopUp.transform.localPosition = new Vector3(0,0,grid.transform.localPosition.z-1);
		mateListPopUp.transform.localScale = new Vector3(1,1,1);
		
		mateListPopUp.GetComponent<ItemRequestMateObjectController>().SetParam(mate, this.GetComponent<ItemRequestMateListController>());
		
		// The count is incremented after naming, so the first row is Mate_00.
		this.mateCount++;
	}
	
	/// <summary>
	/// In each case exactly one button gets the active sprite. A sortType outside 1 to 5 leaves all
	/// three buttons unchanged.
	/// </summary>
	private void SetSortButtonSprite()
	{
		switch(this.sortType)
		{
			//イヌ有効
			case 1:
			this.sortPetButtonLabel.text = TextSortPetButtonDog;
			this.sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
			this.sortPetButton.spriteName = ResourceNameBtnFriend;
			this.sortLevelButton.spriteName = ResourceNameBtnFriendG;
			this.sortLoginButton.spriteName = ResourceNameBtnFriendG;
			break;
			
			//ネコ有効
			case 2:
			this.sortPetButtonLabel.text = TextSortPetButtonCat;
			this.sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
			this.sortPetButton.spriteName = ResourceNameBtnFriend;
			this.sortLevelButton.spriteName = ResourceNameBtnFriendG;
			this.sortLoginButton.spriteName = ResourceNameBtnFriendG;
			break;
			
			//ウサギ有効
			case 3:
			this.sortPetButtonLabel.text = TextSortPetButtonRabbit;
			this.sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
			this.sortPetButton.spriteName = ResourceNameBtnFriend;
			this.sortLevelButton.spriteName = ResourceNameBtnFriendG;
			this.sortLoginButton.spriteName = ResourceNameBtnFriendG;
			break;
			
			//レベル順有効
			case 4:
			this.sortPetButtonLabel.text = TextSortPetButtonDefault;
			this.sortPetButtonLabel.transform.localScale = DefaultPetButtonSize;
			this.sortPetButton.spriteName = ResourceNameBtnFriendG;
			this.sortLevelButton.spriteName = ResourceNameBtnFriend;
			this.sortLoginButton.spriteName = ResourceNameBtnFriendG;
			break;
			
			//ログイン順有効
			case 5:
			this.sortPetButtonLabel.text = TextSortPetButtonDefault;
			this.sortPetButtonLabel.transform.localScale = DefaultPetButtonSize;
			this.sortPetButton.spriteName = ResourceNameBtnFriendG;
			this.sortLevelButton.spriteName = ResourceNameBtnFriendG;
			this.sortLoginButton.spriteName = ResourceNameBtnFriend;
			break;
		}
	}
	
	/// <summary>
	/// Reached by SendMessage from the pager. The sort stays the same and only the page changes.
	/// </summary>
	private void OnPagerButton(int page)
	{
		this.selectPage = page;
		this.MateListApi();
	}
	
	/// <summary>
	/// Entry point that must run before the list appears. A type other than 1 or 2 leaves both
	/// labels as they were. The list then loads the current selectPage, which is 1 on a fresh
	/// object.
	/// </summary>
	public void SetParam(int sendId, string sendName, int requestId, string requestName, int type, string imagePath)
	{
		this.sendItemId = sendId;
		this.sendItemName = sendName;
		this.requestItemId = requestId;
		this.requestItemName = requestName;
		this.sendType = type;
		this.itemImagePath = imagePath;
		
		if(this.sendType == 1)
		{
			this.listLabel1.text = TextListLabel1Prezent;
			this.listLabel2.text = TextListLabel2Prezent;
		}
		else if(this.sendType == 2)
		{
			this.listLabel1.text = TextListLabel1Exchange;
			this.listLabel2.text = TextListLabel2Exchange;
		}
		
		this.SetSortButtonSprite();
		
		this.MateListApi();
	}

	/// <summary>
	/// The name is only used if callObject is not null when OK is pressed.
	/// </summary>
	public void SetCallBack( GameObject callObject, string callFunctionName )
	{
		this.callBackObject = callObject;
		this.callBackFunctionName = callFunctionName;
	}
	
	public int GetSendType()
	{
		return this.sendType;
	}
	
	/// <summary>
	/// Must be called before a send button is pressed, since both API calls read requestMateId.
	/// </summary>
	public void SetRequestMateId( int mateId )
	{
		this.requestMateId = mateId;
	}
	
	/// <summary>
	/// Each call creates a new gift window inside the shared popup and sets it as the content. The
	/// buttons are wired through UIButtonMessage by method name, so OnPresentSendButton and
	/// OnPresentCancelButton must keep those names.
	/// </summary>
	public void DisplayPresentPopUp(IDictionary mateData)
	{
		this.selectMateData = mateData;
		
		if(!this.popUpWindow)
		{
			//ポップアップ生成
			this.popUpWindow = (GameObject)GameObject.Instantiate(
								Resources.Load(ResourcesPathPopUpWindowDNGUI),
								Vector3.zero,
								Quaternion.identity);
			this.popUpWindow.layer = 0;
			this.popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			this.popUpWindow.transform.localPosition = new Vector3(0,0,-250);
			this.popUpWindow.transform.localScale = new Vector3(1,1,1);
		}
		
		//ポップアップ生成
		this.popUpItemPresent = (GameObject)GameObject.Instantiate(
							Resources.Load("Item/ItemGiftWindow"),
							Vector3.zero,
							Quaternion.identity);
		this.popUpItemPresent.layer = 0;
		this.popUpItemPresent.transform.parent = this.popUpWindow.gameObject.transform;
		this.popUpItemPresent.transform.localPosition = new Vector3(0,0,-2);
		this.popUpItemPresent.transform.localScale = new Vector3(1,1,1);
		
		var mateSei = (string)mateData[ApiRecieveDataKeyLastName];
		var mateMei = (string)mateData[ApiRecieveDataKeyFirstName];
		var name = mateSei + " " + mateMei;

		UILabel giftItemLabel = popUpItemPresent.transform.FindChild("GiftItemLabel").gameObject.GetComponent<UILabel>();
		giftItemLabel.text = string.Format("[f7398e]{0}さん[5c4a54]に[f7398e]「{1}」[5c4a54]を\n贈りますか？",
					name,this.sendItemName);
		
		GameObject giftItemImage = popUpItemPresent.transform.FindChild("GiftItemImage").gameObject;
		string path = this.itemImagePath;
		// The current position is passed as both position arguments, and the image is loaded by a
		// coroutine running on this object.
		Vector3 pos = new Vector3(giftItemImage.transform.localPosition.x,
				giftItemImage.transform.localPosition.y,
				giftItemImage.transform.localPosition.z);
		Vector3 scale = giftItemImage.transform.localScale;
		this.StartCoroutine(NGUIImageSetter.ImgSetUrl(path, 
            giftItemImage, 
            pos, pos, scale));
		
		//ボタンイベントメッセージ指定
		popUpItemPresent.transform.FindChild("GiftSendButton").GetComponent<UIButtonMessage>().target = this.gameObject;
		popUpItemPresent.transform.FindChild("GiftSendButton").GetComponent<UIButtonMessage>().functionName = "OnPresentSendButton";

		popUpItemPresent.transform.FindChild("GiftCancelButton").GetComponent<UIButtonMessage>().target = this.gameObject;
		popUpItemPresent.transform.FindChild("GiftCancelButton").GetComponent<UIButtonMessage>().functionName = "OnPresentCancelButton";
		
		this.popUpWindow.SendMessage("PUGameObject", this.popUpItemPresent);
		this.popUpWindow.SendMessage("SetSize", "Large");
		this.popUpWindow.SendMessage("Active", true);
		
	}
	
	/// <summary>
	/// RequestMissionPopUpExchangeItem receives both item sides and the mate data. Only the first
	/// UIButtonMessage found in the popup is pointed at OnExchangeSendButton.
	/// </summary>
	public void DisplayExchangePopUp(IDictionary mateData)
	{
		this.selectMateData = mateData;
		
		if(!this.popUpWindow)
		{
			//ポップアップ生成
			this.popUpWindow = (GameObject)GameObject.Instantiate(
								Resources.Load(ResourcesPathPopUpWindowDNGUI),
								Vector3.zero,
								Quaternion.identity);
			this.popUpWindow.layer = 0;
			this.popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			this.popUpWindow.transform.localPosition = new Vector3(0,0,-250);
			this.popUpWindow.transform.localScale = new Vector3(1,1,1);
		}
		
		//ポップアップ生成
		this.popUpMissionExchange = (GameObject)GameObject.Instantiate(
							Resources.Load(ResourcesPathMissionPopUpExchange),
							Vector3.zero,
							Quaternion.identity);
		this.popUpMissionExchange.layer = 0;
		this.popUpMissionExchange.transform.parent = this.popUpWindow.gameObject.transform;
		this.popUpMissionExchange.transform.localPosition = new Vector3(0,0,-2);
		this.popUpMissionExchange.transform.localScale = new Vector3(1,1,1);

		this.popUpMissionExchange.GetComponent<RequestMissionPopUpExchangeItem>().SetParam(
					mateData,
					this.sendItemId,
					this.sendItemName,
					this.requestItemId,
					this.requestItemName, 
					this.itemImagePath);

		this.popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().target = this.gameObject;
		this.popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().functionName = "OnExchangeSendButton";
		
		this.popUpWindow.SendMessage("PUGameObject", this.popUpMissionExchange);
		this.popUpWindow.SendMessage("SetSize", "Large");
		this.popUpWindow.SendMessage("Active", true);
	}
	
	/// <summary>
	/// Before this object is destroyed, the avatar popup's scale is set to 150 if an object of that
	/// name exists. The popups live under "Anchor" rather than here, so they are not destroyed with
	/// this object.
	/// </summary>
	public void Close()
	{
		if( GameObject.Find("RequestMissionPopupAvatar") )
		{
			GameObject.Find("RequestMissionPopupAvatar").transform.localScale = new Vector3(150,150,1);
		}
		
		UnityEngine.Object.Destroy( this.gameObject );
	}
	
	public void OnPresentSendButton()
	{
		this.MateItemSendApi();
	}
	
	/// <summary>
	/// Only the shared window is closed; selectMateData and requestMateId keep their values.
	/// </summary>
	public void OnPresentCancelButton()
	{
		this.popUpWindow.SendMessage("Close");
	}
	
	public void OnExchangeSendButton()
	{
		this.MateItemRequestApi();
	}
	
	/// <summary>
	/// Each sort change returns to page 1, so the new order starts from its first page.
	/// </summary>
	public void OnSortLevelButton()
	{
		this.sortType = 4;	
		this.SetSortButtonSprite();
		this.selectPage = 1;
		this.MateListApi();
	}
	
	/// <summary>
	/// Cycles 1→2→3→1; from level (4) or login (5) order it starts at 1.
	/// </summary>
	public void OnSortPetButton()
	{
		if(this.sortType == 1){
			this.sortType = 2;
		}else if(this.sortType == 2){
			this.sortType = 3;
		}else if(this.sortType == 3){
			this.sortType = 1;
		}else{
			this.sortType = 1;
		}
		this.SetSortButtonSprite();
		this.selectPage = 1;
		this.MateListApi();
	}
	
	public void OnSortLoginButton()
	{

		this.sortType = 5;
		this.SetSortButtonSprite();
		this.selectPage = 1;
		this.MateListApi();
	}

	#endregion
	
}
