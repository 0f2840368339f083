/*
 * Runs the ticket refill panel. It reads the held and refillable counts from PlayerPrefs and lets
 * the player pick an amount with plus and minus buttons. On OK it shows a purchase prompt, closes,
 * flags an error or sends the amount through ChargeTicketCountDataAccess. That data access writes
 * the new counts back and calls ChargeTicketCountApiResult, which reinitialises the panel and
 * shows a status popup. The story start request ends in StoryStartApiResult, which picks the next
 * scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mypage;
using Story;

public class FillupStoryTicketController : MonoBehaviour {
	private const int MAX_CHARGE_TICKET_COUNT = 5;
	public GameObject BtnPlus;
	public GameObject BtnMinus;
	public GameObject BtnOk;
	public UILabel ChargeTicketCount;
	public GameObject ErrorInfo;
	private UIButton uiButtonBtnPlus;
	private UIButton uiButtonBtnMinus;
	/// <summary>
	/// These are static, so every instance of this controller shares the counts; initialize
	/// overwrites them each time it runs.
	/// </summary>
	private static int ticket;
	private static int charge_ticket;
	private static int currentChargeTicketCount;
	private static int ableChargeMaxCount;

	private MoveObjectHandler errorInfoMoveObjectHandler;
	private GameObject objStoryResultController = null;
	private GameObject objMypageController = null;
	/// <summary>
	/// Also static: getPopup creates the popup prefab once and later calls reuse it, while Unity's
	/// null comparison treats a destroyed popup as null so a new one is made.
	/// </summary>
	private static GameObject objPopup = null;
	private ChargeTicketCountDataAccess chargeTicketCountDataAccess;
	private StoryStartDataAccess storyStartDataAccess;
	private StoryResultPopupManager storyResultPopupManager = null;
	/// <summary>
	/// Filled from charge_ticket_status by ChargeTicketCountDataAccess before it calls
	/// ChargeTicketCountApiResult.
	/// </summary>
	private int chargeTicketStatus = 0;
	private int storyStatus = 0; // ストーリー再生ステータス
	private  int storyMissionType = 0; // ミッションタイプ
	private Transform transformFillupStoryTicket;

	/// <summary>
	/// The numbers match the charge_ticket_status values handled in displayPopup; any other value
	/// reaches no case there.
	/// </summary>
	private enum responseStatus : int{
		Success = 1,
		NoNeed = 2,
		HavingCountOver = 3,
		MaxHavingCountOver = 4,
	}	
	
	public int ChargeTicketStatus {
		set { chargeTicketStatus = value; }
	}
	
	public int StoryStatus {
		set { storyStatus = value; }
	}
	
	public int StoryMissionType {
		set { storyMissionType = value; }
	}
   
	private void Awake()
	{
		// The scene index decides which one of the two controller references is set; the other
		// stays null, and displayPopup branches on which one exists.
		switch( Application.loadedLevel){
			case 19:
				objStoryResultController = GameObject.Find("Controller").gameObject;
				break;
			case 4:
				objMypageController = GameObject.Find("Controller").gameObject;
				break;
			default:
				Debug.Log("This is not expected scene. Please add case for this scene to <FillupStoryTicketController>.");
				break;
		}
		storyResultPopupManager = GetComponent<StoryResultPopupManager>();
		transformFillupStoryTicket = transform;
		// The plus and minus buttons are looked up as children by name, replacing whatever was
		// assigned in the inspector.
		BtnMinus = transformFillupStoryTicket.FindChild("BtnMinus").gameObject;
		BtnPlus = transformFillupStoryTicket.FindChild("BtnPlus").gameObject;
		uiButtonBtnMinus = BtnMinus.GetComponent<UIButton>();
		uiButtonBtnPlus = BtnPlus.GetComponent<UIButton>();
		errorInfoMoveObjectHandler = ErrorInfo.GetComponent<MoveObjectHandler>();
		// getPopup runs here so objPopup exists before any click or API result sends messages to
		// it.
		objPopup = getPopup();
	}
		
	// Use this for initialization
	void Start () {
		initialize();
	}
    
    private void initialize()
    {
		ticket = PlayerPrefs.GetInt("ticket_count");
		charge_ticket = PlayerPrefs.GetInt("charge_ticket_count");
		
		// The buttons are disabled when there is nothing to refill from or the held count is
		// already at the maximum; OnClickBtnOk repeats these two checks.
		if( ( ticket == 0 && charge_ticket == 0) || MAX_CHARGE_TICKET_COUNT <= ticket ){
			uiButtonBtnMinus.isEnabled = false;
			uiButtonBtnPlus.isEnabled = false;
		}else{
			uiButtonBtnMinus.isEnabled = true;
			uiButtonBtnPlus.isEnabled = true;
		}
		
		// 補充可能最大枚数範囲（必ず0以上になる）
		int allChargeableCount = MAX_CHARGE_TICKET_COUNT - ticket; // ラブパス所持可能最大枚数から現在所持ラブパス枚数を引いた差（ラブパス全補充時の最大値）
		// The cap is the smaller of the free room and the refillable stock, and the shown amount
		// starts at that cap. Example: ticket 2 and charge_ticket 5 give room 3 and a cap of 3,
		// while ticket 4 and charge_ticket 0 give a cap of 0, so OK reports an error.
		ableChargeMaxCount = allChargeableCount > charge_ticket ? charge_ticket : allChargeableCount;
		currentChargeTicketCount = ableChargeMaxCount;
		SetChargeTicketcount(currentChargeTicketCount);
		Debug.Log(String.Format("ticket:{0}, charge_ticket:{1}, ableChargeMaxCount:{2}", ticket, charge_ticket ,ableChargeMaxCount));
	}
	
	private void SetChargeTicketcount(int currentChargeTicketCount)
	{  	
		ChargeTicketCount.text = String.Format("{0}", currentChargeTicketCount);
		// 文字色変更
		if(ChargeTicketCount.color.r != 0){
		    ChargeTicketCount.color = new Color(0,0,0,255);
		}
		errorInfoMoveObjectHandler.SetAlphaOff(); 	
		errorInfoMoveObjectHandler.MoveStart(); 	
	}
	
	private void OnClickBtnMinus(){
		// The amount never goes below zero; at zero the label is still redrawn, which clears an
		// error display.
		if(0 <= currentChargeTicketCount - 1){
        	currentChargeTicketCount--;
    	}
        SetChargeTicketcount(currentChargeTicketCount);
    }
    
    private void OnClickBtnPlus(){
       	// The amount never exceeds ableChargeMaxCount.
       	if(currentChargeTicketCount + 1 <= ableChargeMaxCount ){
        	currentChargeTicketCount++;
    	}
        SetChargeTicketcount(currentChargeTicketCount);
    }
    
    private void OnClickBtnOk(){ 
    	// The checks run in this order: no tickets of either kind opens the purchase prompt, a
    	// full held count closes the parent window, an out-of-range amount shows the error, and
    	// only otherwise is the request sent.
    	if(ticket == 0 && charge_ticket == 0){
    		displayBuyTicketPopup();
    	}else if(MAX_CHARGE_TICKET_COUNT <= ticket){ 
    		transform.parent.gameObject.SendMessage("Close");	
    	}else if(isError()){
    		displayErrorInfo();
    		ChargeTicketCount.color = new Color(255,0,0,255);
    	}else{
    		ExecuteChargeTicketCountApi();
    	}
    }
    
    private bool isError(){
    	// Zero is rejected as well as anything above the cap, so a cap of 0 always ends here.
    	return (currentChargeTicketCount <= 0 || ableChargeMaxCount < currentChargeTicketCount);
    }

    private void displayErrorInfo()
    {
        errorInfoMoveObjectHandler.SetAlpha(0, 1,1000, 0); 	
		errorInfoMoveObjectHandler.MoveStart(); 	
    }
    
    private void ExecuteChargeTicketCountApi()
	{
		// The data access component must sit on the same GameObject; it is pointed back at this
		// controller so its reply reaches ChargeTicketCountApiResult.
		chargeTicketCountDataAccess = gameObject.GetComponent<ChargeTicketCountDataAccess>();
        chargeTicketCountDataAccess.CallApi = "charge_ticket_count_api";
		chargeTicketCountDataAccess.FillupStoryTicketController = gameObject.GetComponent<FillupStoryTicketController>();
        
        IDictionary sendData = new Dictionary<string, object>();
        // Only the chosen amount is sent; the new counts come back in the reply.
        sendData["charge_ticket_count"] = currentChargeTicketCount ;
        chargeTicketCountDataAccess.SendData = sendData;
        chargeTicketCountDataAccess.ApiBegin(false);
	}
	
	public void ChargeTicketCountApiResult()
	{
		// initialize rereads the PlayerPrefs values ApiFinish just stored, so the cap and shown
		// amount follow the returned counts before the popup opens.
		initialize();
		displayPopup(chargeTicketStatus);
		
		// BaseWindowController is found by name and told to refresh its status.
		GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");

	}

	
    private static GameObject getPopup(){
		if( null == objPopup ){
			objPopup = (GameObject)Instantiate( Resources.Load( "Prefab/PopUpWindowDNGUI" ) );
			objPopup.layer = 0;
            objPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            objPopup.transform.localPosition = new Vector3( 0, 0, -200f );
            objPopup.transform.localScale = Vector3.one;
		}
		return objPopup;
	}
	
	private void displayBuyTicketPopup(){
		// Each popup routine closes the shared popup before reconfiguring it; here Yes calls
		// OpenShopTop and No calls OnClickClose on this GameObject.
		objPopup.SendMessage("Close");
        objPopup.SendMessage("PULabel",string.Format("{0}ラブパスが不足しています。\nショップでラブパスを購入しますか？", "[5c4a54]" ));
        objPopup.SendMessage("PUYNButton", gameObject );
        objPopup.SendMessage("PUYesButtonMethodSetter", "OpenShopTop" );
        objPopup.SendMessage("PUNoButtonMethodSetter", "OnClickClose");

        objPopup.SendMessage("SetSize", "Small" );  
        objPopup.SendMessage("Active", true );
	}
	
	private void OpenShopTop()
	{
		objPopup.SendMessage("Close");
		// The shop is opened only if the status and menu bar clone exists in the scene; otherwise
		// the popup just closes.
		if (GameObject.Find("StatusBarAndMenuBar(Clone)")) {
			GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("OnShopBtn");
		}
	}
    
    private void displayPopup(int status) 
    {	
    	Debug.Log(String.Format("status:{0}", status));
    	// b and methodName change only in the success case, so the OK-button cases use this
    	// GameObject and OnClickClose.
    	GameObject b = gameObject; // カウンターストップさせるオブジェクト
    	string methodName = "OnClickClose" ;
    	string message = null; // ポップアップに表示する文言
    	objPopup.SendMessage("Close");
        switch (status)
        {
        	case (int)responseStatus.Success:
	   			// ストーリー再生可能
        		message = String.Format( "{0}ラブパスを補充しました\nストーリーの続きを読みますか？", "[5c4a54]" );
        		// On success the story result controller is also told to switch its control button
        		// to story play, and Yes leads to gotoNextStory.
        		if( objStoryResultController ){
        			objStoryResultController.SendMessage("setControllButtonStoryPlay");
        			b = objStoryResultController;
        		}else if (objMypageController){
        			b = objMypageController;
        		}
	       		methodName = "gotoNextStory";
		    	objPopup.SendMessage("PUYesButtonMethodSetter", methodName);
        		objPopup.SendMessage("PUNoButtonMethodSetter", "OnClickClose");
	    		objPopup.SendMessage("PUYNButton", gameObject );
    			break;
    		case (int)responseStatus.NoNeed:                   
    			message = String.Format( "{0}補充する必要がありません", "[5c4a54]" );
		    	objPopup.SendMessage("PUOkButton", b);
		    	objPopup.SendMessage("PUOkButtonMethodSetter", methodName);
    			break;
    		case (int)responseStatus.MaxHavingCountOver:                  
    			// ラブパス所持数最大 これ以上の補充はできません！的なやつ
    			message = String.Format( "{0}補充後のラブパス所持数が\n所持最大数{1} " + MAX_CHARGE_TICKET_COUNT + " {2}枚を超えています", "[5c4a54]", "[ff0000]", "[5c4a54]" );
   		    	objPopup.SendMessage("PUOkButton", b);
		    	objPopup.SendMessage("PUOkButtonMethodSetter", methodName);
    			break;
    		case (int)responseStatus.HavingCountOver: // エラー処理             
    			message = String.Format( "{0}通信エラーです。再度設定をお願いします。\n", "[5c4a54]" );
    			objPopup.SendMessage("PUOkButton", b);
		    	objPopup.SendMessage("PUOkButtonMethodSetter", methodName);
    			break;
        }            
        // A status outside the four cases leaves message null, yet the popup still gets a close
        // button, label and size and is made active.
        objPopup.SendMessage("CloseButtonCreate");   
		objPopup.SendMessage("PULabel", message );
		objPopup.SendMessage("SetSize", "Small" );  
		objPopup.SendMessage("Active", true );
    }
    
    private void gotoNextStory()
    {
    	// This uses the same scene indices as Awake, so the controller reference used here is the
    	// one set there.
    	switch( Application.loadedLevel ){
			case 19:
				objStoryResultController.GetComponent<StoryResultController>().OnClickControlButton();
				break;
			case 4:
				StartCoroutine(objMypageController.GetComponent<MypageController>().StartButton());
				break;
			default:
				Debug.Log("This is not expected scene. Story can't start.");
				break;
		}
    }
    
    // ×ボタン押下で閉じる
    private void OnClickClose(){
    	// Closes both the parent window holding this panel and the shared popup.
    	transform.parent.SendMessage("Close");
		objPopup.SendMessage("Close");
    }

	/// <summary>
	/// Clears prev_scene, which StoryCharaDetailController sets before loading scene 19, then
	/// starts the story start request.
	/// </summary>
	public void OnClickControlButton()
	{		
		// 画面遷移時のストーリーフラグをリセット
		PlayerPrefs.DeleteKey("prev_scene");
				
		ExecuteStoryStartApi();
	}
	
	private void ExecuteStoryStartApi()
	{
		// Like the charge request, this needs a StoryStartDataAccess on the same GameObject,
		// pointed back at this controller.
		storyStartDataAccess = gameObject.GetComponent<StoryStartDataAccess>();
        storyStartDataAccess.CallApi = "story_start_api";
        storyStartDataAccess.FillupStoryTicketController = gameObject.GetComponent<FillupStoryTicketController>();
		storyStartDataAccess.ApiBegin(false);
	}
	
	public void StoryStartApiResult()
	{		
		// The pet registration flag overrides the story status and goes straight to scene 40.
		if( AppData.IsPetRegist ){
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel( 40 );
			return;
		}
		// storyStatus and storyMissionType hold whatever was last assigned through their setters,
		// and both are 0 by default. Mission type 0 picks scene 20 and any other value picks 21.
		// Status 1 reopens the refill popup, and unknown values show an error popup.
		switch( storyStatus ){	// ストーリーステータスによって画面遷移
			case 0: // ストーリー再生
			AppData.StoryPlayMode = Config.StoryPlayMode.Original; // 通常ストーリーに遷移する時は必ず、オリジナルストーリーモード指定に戻す
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel( 17 );
				break;
			case 2: // シーズニング
				int nSceneState = ( storyMissionType == 0 ) ? 20 : 21 ;
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(nSceneState);
				break;
			case 3: // 広告読み込み
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel( 15 );
				break;
   			case 1: // ラブパス補充
   				storyResultPopupManager.displayFillupTicketPopup();
   				break;
			default:
				storyResultPopupManager.displayErrorPopup(); // エラーポップアップ
				break;
		}
	}
}
