/**
*	@file	UseTimeShortItemWindowController.cs
*	@brief	時短画面を表示するクラス
*/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Unity component that lets the player spend items to cut a remaining wait. SetParam starts the
/// flow, the count API response fills the labels and button states, and the add and remove buttons
/// adjust useCount. The confirmation popup then calls the shortening API, and the result goes back
/// to the caller through SendMessage.
/// </summary>
public class UseTimeShortItemWindowController : BaseDataAccess{
	
	/// <summary>
	/// TimeShortApi sends this as the item id; it is replaced by the item-list key from the count
	/// API response, so the initial value only goes out if no such key arrived.
	/// </summary>
	private int timeShortItemId = 23;
	private string CallBackFunctionName = string.Empty;
	/// <summary>
	/// Passed through unchanged as update_target_id; SetParam replaces it.
	/// </summary>
	private int updateTargetId = 1;

	private const string ApiNameTimeShortCount = "time_short_count_api";
	private const string ApiNameTimeShort = "time_short_api";
	private const string ApiRecieveDataKeyItemList = "item_list";
	private const string ApiRecieveDataKeyItemId = "m_item_id";
	private const string ApiRecieveDataKeyName = "name";
	private const string ApiRecieveDataKeyEffectPoint = "effect_point";
	private const string ApiRecieveDataKeyItemCount = "item_count";

	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	private const string ResourcesPathUseTimeShortCheckPanel = "TownAtelier/UseTimeShortCheckPanel";

	private const string	ObjectNameItemImage = "ItemImage";
	private const string	ObjectNameMessageLabel = "MessageLabel";
	private const string	ObjectNameHaveCount = "HaveCount";
	private const string	ObjectNameHaveCountLabel = "HaveCountLabel";
	private const string	ObjectNameUseCountLabel = "UseCountLabel";
	private const string	ObjectNameAddButton = "AddButton";
	private const string	ObjectNameRemoveButton = "RemoveButton";
	private const string	ObjectNameUseButton = "UseButton";
	private const string	ObjectNameUseButtonLabel = "ButtonLabel";
	private const string	ObjectNameCheckLabel = "CheckLabel";
	private const string	ObjectNameYesButton = "YesButton";
	private const string	ObjectNameNoButton = "NoButton";
	
	private const string	TextMessageLabel = "あと{0}個使用すると完成するよ！";
	private const string	TextCanUseItem = "使用する";
	private const string 	TextCanNotUseItem = "{0}を持っていません";
	private const string	TextCheckUseItem = "{0}を{1}個使用します\nよろしいですか？";

	private GameObject      itemImage;
	private UILabel messageLabel;
	private UILabel         haveCountLabel;
	private UILabel         useCountLabel;
	private GameObject addButton;
	private GameObject removeButton;
	private GameObject      useButton;
	private UILabel         useButtonLabel;
	
	// apiで受け取る値
	private IDictionary timeShortParam = null;
	/// <summary>
	/// Number of items the player has chosen to spend. The add button caps it at the smaller of
	/// completeCount and haveItemCount, the remove button keeps it at 1 or more, and it is set to 0
	/// when nothing is owned.
	/// </summary>
	private int useCount = 0;
	private int remainingTime = 0;
	private int haveItemCount = 0;
	private int effectPoint = 0;
	/// <summary>
	/// Items needed to use up the remaining time, computed from remainingTime and effectPoint in
	/// TimeShortCountApiFinish.
	/// </summary>
	private int completeCount = 0;
	/// <summary>
	/// Moment the wait ends, fixed in SetParam; OnYesButton compares it with the clock again before
	/// sending the request.
	/// </summary>
	private System.DateTime endDateTime;

	private GameObject popUpCheckWindow;
	private GameObject popUpNoUseWindow;

	private GameObject CallBack;

	private Config.TimeShortScreenType screenType;
	
	/// <summary>
	/// Holds 1 or 0, sent as farm_event_area_flag.
	/// </summary>
	private	int farmEventAreaFlag = 0;
	/// <summary>
	/// Static, so one SoundPlayer is fetched lazily and shared by every window of this type.
	/// </summary>
	private static SoundPlayer		timeShortSoundPlayer = null;

	/// <summary>
	/// Caches child objects by name. Each name must exist under this transform (HaveCountLabel
	/// under HaveCount, ButtonLabel under UseButton), or FindChild returns null and reading
	/// .gameObject throws.
	/// </summary>
	void Awake(){
		// パーツ取得
		GameObject haveCount = transform.FindChild( ObjectNameHaveCount ).gameObject;
		itemImage		= transform.FindChild( ObjectNameItemImage ).gameObject;
		messageLabel   = transform.FindChild( ObjectNameMessageLabel ).gameObject.GetComponent<UILabel>();
		haveCountLabel      = haveCount.transform.FindChild( ObjectNameHaveCountLabel ).gameObject.GetComponent<UILabel>();
		useCountLabel		= transform.FindChild( ObjectNameUseCountLabel ).gameObject.GetComponent<UILabel>();
		addButton   = transform.FindChild( ObjectNameAddButton ).gameObject;
		removeButton      = transform.FindChild( ObjectNameRemoveButton ).gameObject;
		useButton   = transform.FindChild( ObjectNameUseButton ).gameObject;
		useButtonLabel      = useButton.transform.FindChild( ObjectNameUseButtonLabel ).gameObject.GetComponent<UILabel>();
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
    /**
	*	@brief 受け取ったパラメーターをセットする
	*/
	public void SetParam(int remainingSecond, Config.TimeShortScreenType type, int targetId, bool isEventArea = false){
		// Entry point: stores the request context, then either queries the server or, when no time
		// remains, shows the no-need popup.
		remainingTime = remainingSecond;
		screenType = type;
		updateTargetId = targetId;
		// Convert.ToInt16 on a bool gives 1 for true and 0 for false.
		farmEventAreaFlag = System.Convert.ToInt16(isEventArea);
		endDateTime = System.DateTime.Now.AddSeconds( remainingTime );
		
		// True only when remainingSecond is positive; zero or negative values go straight to the
		// no-need popup with no API call.
		if( endDateTime.Ticks > System.DateTime.Now.Ticks ){
			
			TimeShortCountApi();
		
		}else{
			
			DisplayNoUseWindow();
		}
		
	}
	
	/// <summary>
	/// Receiver of the outcome: it gets a dictionary after a successful shortening, or the int 0
	/// after the no-need popup is dismissed.
	/// </summary>
	public void SetCallBack(GameObject callBack, string callBackFunctionName) {
		CallBack = callBack;
		CallBackFunctionName = callBackFunctionName;
	}
	
	// サーバーから時短回数、使用アイテムを取得する
	public void TimeShortCountApi(){
	
		// Set before ApiBegin so that the response of this request goes to
		// TimeShortCountApiFinish; TimeShortApi reassigns both fields for its own request.
		CallbackFunction = TimeShortCountApiFinish;
		CallApi = ApiNameTimeShortCount;
		ApiBegin(false);
	}
	
	// 時短する
	public void TimeShortApi(){
		
		CallbackFunction = TimeShortApiFinish;
		CallApi = ApiNameTimeShort;
		
		// Payload: screen type as int, item id, chosen count, target id and event flag.
		IDictionary sendData = new Dictionary<string, object > ();
		sendData[ "screen_type" ] = (int)screenType;
		sendData[ ApiRecieveDataKeyItemId ] = timeShortItemId;
		sendData[ "count" ] = useCount;
		sendData[ "update_target_id" ] = updateTargetId;
		sendData[ "farm_event_area_flag" ] = farmEventAreaFlag;
		
		SendData = sendData;
		ApiBegin(false);
	}
	
	/// <summary>
	/// Left empty; responses are handled by the methods assigned to CallbackFunction.
	/// </summary>
	protected override void ApiFinish( IDictionary receiveData ){}
	
	private void TimeShortCountApiFinish( IDictionary receiveData){
		if( receiveData != null ) {
			// Going through double accepts whichever numeric type the parsed response holds before
			// it is stored as an int.
			PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
			timeShortParam = receiveData;
			haveItemCount = 0;
			
			// 時短に使うアイテムの取得
			if( timeShortParam[ ApiRecieveDataKeyItemList ] != null ){
				
				IDictionary items = (IDictionary)timeShortParam[ ApiRecieveDataKeyItemList ];
				string itemName = string.Empty;
				completeCount = 0 ;
				
				 // 時短アイテムIDの取得
				foreach (object key in items.Keys)
				{
					// Loops over every key but keeps only the last, so with several entries the id
					// sent later is the last key enumerated.
					timeShortItemId = System.Convert.ToInt32(key);
				}
				
				// Same rule for values: name, effect per item and owned count all come from the
				// last entry.
				foreach( IDictionary item in items.Values ){
					itemName = (string)item[ ApiRecieveDataKeyName ];
					effectPoint = System.Convert.ToInt32( item[ ApiRecieveDataKeyEffectPoint ] );
					haveItemCount = System.Convert.ToInt32( item[ ApiRecieveDataKeyItemCount ] );
					
				}
				
				// Integer division plus one: remainingTime 250 and effectPoint 60 give 250/60 = 4,
				// plus 1 = 5 items.
				completeCount = ( remainingTime / effectPoint ) + 1;
				// メッセージ表示
				if( screenType == Config.TimeShortScreenType.TownPick ){
					// The TownPick screen uses its own wording with the same count.
					messageLabel.text = "あと" + completeCount + "個使用するとおそうじできるよ！";
				}else{
					messageLabel.text = string.Format( TextMessageLabel, completeCount );
				}
				
				// アイテムの所持数がある場合は、デフォルトを最大数に
				if( haveItemCount > 0 ){
					
					// Defaults the selection to the smaller of the needed and owned counts:
					// needing 5 and owning 3 gives 3, and owning 9 gives 5.
					GetUseMaxItem();
					
					haveCountLabel.text = haveItemCount.ToString();
					useCountLabel.text = useCount.ToString();
					useButtonLabel.text = TextCanUseItem;

					// 加減ボタン、使用ボタンを押せるようにする
					addButton.GetComponent<BoxCollider>().enabled = true;
					// Colliders are switched on and tints set back to full white so the controls
					// look and act pressable.
					addButton.GetComponentInChildren<UISprite>().color = new Color(1f,1f,1f,1f);
					removeButton.GetComponent<BoxCollider>().enabled = true;
					removeButton.GetComponentInChildren<UISprite>().color = new Color(1f,1f,1f,1f);
					useButton.GetComponent<BoxCollider>().enabled = true;
					useButton.GetComponentInChildren<UILabel>().color = new Color(1f,1f,1f,1f);
					useButton.GetComponentInChildren<UISprite>().color = new Color(1f,1f,1f,1f);

				}else{
					
					useCount = 0;
					haveCountLabel.text = "0";
					useCountLabel.text = useCount.ToString();
					// Button text becomes the not-owned message, using the item name from the
					// server.
					useButtonLabel.text = string.Format( TextCanNotUseItem, itemName );
					
					// 加減ボタン、使用ボタンを押せないようにする
					addButton.GetComponent<BoxCollider>().enabled = false;
					// Half-grey tint marks the controls as disabled; with their colliders off they
					// cannot be pressed.
					addButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
					removeButton.GetComponent<BoxCollider>().enabled = false;
					removeButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
					useButton.GetComponent<BoxCollider>().enabled = false;
					useButton.GetComponentInChildren<UILabel>().color = new Color(0.5f,0.5f,0.5f,1f);
					useButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
					
				}
			}else{
				
				// When item_list is missing, the window takes the same disabled state as owning
				// none, with a generic item name in the message.
				Debug.Log( "Exception Error" );
				useCount = 0;
				haveCountLabel.text = "0";
				useCountLabel.text = useCount.ToString();
				useButtonLabel.text = string.Format( TextCanNotUseItem, "時短アイテム" );
				
				// 加減ボタン、使用ボタンを押せないようにする
				addButton.GetComponent<BoxCollider>().enabled = false;
				addButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
				removeButton.GetComponent<BoxCollider>().enabled = false;
				removeButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
				useButton.GetComponent<BoxCollider>().enabled = false;
				useButton.GetComponentInChildren<UILabel>().color = new Color(0.5f,0.5f,0.5f,1f);
				useButton.GetComponentInChildren<UISprite>().color = new Color(0.5f,0.5f,0.5f,1f);
			}
		}
		
	}
	
	private void TimeShortApiFinish( IDictionary receiveData){
		if( receiveData != null ) {
			PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
			// Closes the confirmation popup; popUpCheckWindow is only created in OnUseButton.
			popUpCheckWindow.SendMessage("Close");
			if( CallBack != null ){
				
				// Total time gained: effectPoint 60 with useCount 3 gives 180, delivered alongside
				// the raw response.
				int addPoint = effectPoint * useCount;
				IDictionary sendData = new Dictionary<string, object>();
				sendData["receive_data"] = receiveData;
				sendData[ApiRecieveDataKeyEffectPoint] = addPoint;
				CallBack.SendMessage( CallBackFunctionName, sendData );
			}
		}
	}
	
	// アイテム画像を取得する
	private IEnumerator LoadImage(){
		string imageUrl = "http://images.example/data/self_items/" + timeShortItemId + "thumb.png";
		
		Debug.Log( imageUrl );
		WWW wwwImage = new WWW( imageUrl );  
        yield return wwwImage;

        // Position and scale are saved before ImgSet and put back after it, so the image keeps its
        // layout whatever ImgSet does to the transform.
        Vector3 beforePosition = itemImage.transform.localPosition;
		Vector3 beforeScale = itemImage.transform.localScale;
		NGUIImageSetter.ImgSet( wwwImage.texture,itemImage,1f,1f,1f );
		itemImage.transform.localPosition = beforePosition;		
		itemImage.transform.localScale = beforeScale;
	}
	
    /**
	*	@brief	使用ボタンを押した時
	*/
	public  void  OnUseButton(){
		
		// The popup shell is created once and reused; only the contents panel is instantiated on
		// each press.
		if(popUpCheckWindow == null){
			// ポップアップウィンドウの生成
			popUpCheckWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
			popUpCheckWindow.layer = 0;
			// Parented under the scene object named Anchor; GameObject.Find returns null if there
			// is none.
			popUpCheckWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpCheckWindow.transform.localPosition = new Vector3(0f,0f,-200f);
			popUpCheckWindow.transform.localScale = new Vector3(1f,1f,1f);
		}
		
		// NGUI設定
		GameObject contents = (GameObject)Instantiate(Resources.Load(ResourcesPathUseTimeShortCheckPanel),
													Vector3.zero ,
													Quaternion.identity);
		contents.layer = 0;
		contents.transform.localPosition = new Vector3(0,0,-2);
		contents.transform.localScale = new Vector3(1,1,1);
		
		// コンテンツ
		UILabel CheckLabel = contents.transform.FindChild( ObjectNameCheckLabel ).gameObject.GetComponent<UILabel>();
		// The count is formatted once at press time, so later add or remove presses do not change
		// an open dialog's text.
		CheckLabel.text = string.Format( TextCheckUseItem, "時短アイテム", useCount );
		
		GameObject YesButton = contents.transform.FindChild( ObjectNameYesButton ).gameObject;
		// UIButtonMessage sends the named message to this object, which routes Yes and No back to
		// OnYesButton and OnNoButton.
		YesButton.GetComponent<UIButtonMessage>().target = gameObject;
		YesButton.GetComponent<UIButtonMessage>().functionName = "OnYesButton";
		GameObject NoButton = contents.transform.FindChild( ObjectNameNoButton ).gameObject;
		NoButton.GetComponent<UIButtonMessage>().target = gameObject;
		NoButton.GetComponent<UIButtonMessage>().functionName = "OnNoButton";
		
		// The shell is set up entirely through SendMessage, so these method names must exist on
		// it; otherwise Unity reports a missing receiver.
		popUpCheckWindow.SendMessage("PUGameObject", contents);
		popUpCheckWindow.SendMessage("SetSize", "small");
		popUpCheckWindow.SendMessage("Active", true);
		popUpCheckWindow.SendMessage("CloseButtonDelete");
	}
	
    /**
	*	@brief	追加ボタンを押した時
	*/
    public  void    OnAddButton(){
		// Increment, then clamp: with completeCount 5 and haveItemCount 3, successive presses give
		// 1, 2, 3, 3, because the lower owned count wins.
		useCount++;
		if( useCount > completeCount ){
			useCount = completeCount;
		}
		if( useCount  > haveItemCount ){
			useCount = haveItemCount;
		}
		useCountLabel.text = useCount.ToString();
	}
	
    /**
	*	@brief	削除ボタンを押した時
	*/
    public  void    OnRemoveButton(){
		useCount--;
		// The floor is 1, so the remove button never brings the selection back to 0.
		if( useCount < 1 ){
			useCount = 1;
		}
		useCountLabel.text = useCount.ToString();
	}
	
	/**
	*	@brief	使用ウィンドウでOKを押した時
	*/
	void OnYesButton(){
		// Checks the deadline again because it may have passed while the dialog was open; if it
		// has, the dialog closes and the no-need popup appears instead of the API call.
		if (endDateTime.Ticks > System.DateTime.Now.Ticks){
			if(timeShortSoundPlayer == null) {
            	timeShortSoundPlayer = SoundPlayer.GetInstance();
        	}
			// The sound plays when the request is sent, before any response arrives.
			timeShortSoundPlayer.Play("se.u14.mp3", SoundPlayer.UseType.ExclusiveSE);
			
			TimeShortApi();
		}else{
			
			popUpCheckWindow.SendMessage("Close");
			DisplayNoUseWindow();
		}
	}
	
	/**
	*	@brief	使用ウィンドウでCancelを押した時
	*/
	void OnNoButton(){
		popUpCheckWindow.SendMessage("Close");
	}
	
	/**
	*	@brief	時短が必要ないウィンドウを表示させる
	*/
	private void DisplayNoUseWindow(){
		
		// Created once and reused, like popUpCheckWindow.
		if(popUpNoUseWindow == null){
			// ポップアップウィンドウの生成
			popUpNoUseWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
			popUpNoUseWindow.layer = 0;
			popUpNoUseWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpNoUseWindow.transform.localPosition = new Vector3(0f,0f,-200f);
			popUpNoUseWindow.transform.localScale = new Vector3(1f,1f,1f);
		}
		
		// ポップアップ処理
		popUpNoUseWindow.SendMessage( "PULabel", "時短する必要がないよ" );
		// The OK button sends OnNoUseOkButton to this object.
		popUpNoUseWindow.SendMessage( "PUOkButtonMethodSetter", "OnNoUseOkButton");
		popUpNoUseWindow.SendMessage( "PUOkButton", gameObject);
		popUpNoUseWindow.SendMessage("SetSize", "small");
		popUpNoUseWindow.SendMessage( "Active", true );
		popUpNoUseWindow.SendMessage( "CloseButtonDelete" );
			
	}
	
	// 時短が必要ないウィンドウでOKを押した時
	void OnNoUseOkButton(){
		popUpNoUseWindow.SendMessage("Close");
		if( CallBack != null ){
			// Unlike the success path, the callback gets a plain int 0 rather than a dictionary,
			// so the receiver must accept both argument types.
			int addPoint = 0;
			CallBack.SendMessage( CallBackFunctionName, addPoint );
		}
	}
	
	// 使用するアイテムを設定する
    private void GetUseMaxItem(){
		// Picks the smaller of the owned and needed counts; when they are equal, useCount takes
		// the owned count, which is the same number.
		if( haveItemCount > completeCount ){
			useCount = completeCount;
		}else{
			useCount = haveItemCount;
		}
	}
}
