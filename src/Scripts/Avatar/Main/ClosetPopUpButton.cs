/*
 * Drives a popup for discarding a chosen quantity of one closet item. ChangeAvatarParam stores the
 * item and sets the starting count, and the plus and minus handlers step that count between 1 and
 * AvailableCount. OnDropBtn swaps the controls for a Yes/No confirmation. OnYesBtn sends item_id,
 * closet_item_id and delete_num through the AvatarClosetTop data accessor and then asks the parent
 * to close. Awake must find every named child and starts the popup with the confirmation controls
 * hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// NGUIを制御するクラス
/// </summary>
public class ClosetPopUpButton : MonoBehaviour {
	//==============================================================================
	// 定数(READONLY)
	//==============================================================================
	public GameObject dataTranceiverPref;	//データ送受信用のプレハブ
	
	//クローゼットAPI
	public const string SET_AVATAR_CLOSET_CHANGE_POINT_API = "avatar_closet_delete_api";
	
	
	// クローゼットパラメータ送信データ
	public enum E_IN_OUT
	{
		CLOSETITEMKEY,
		ITEMID,
		AVAILABLECOUNT,
	}
	
	
	private GameObject objectSelfAvatarList;			// アバターの参照オブジェクト

	private GameObject cloneCloseButton;			// ボタン格納変数
	private GameObject cloneGrid;				// クローゼットオブジェクト格納変数
	private GameObject objectAvatar;                // アバターオブジェクト格納変数

    private AvatarClosetTopDataAccess.Closet param;      // 送信パラメータ格納用
	
	private GameObject dataTranceiverPrefClone;	//dataTranceiverのクローン格納用
	private GameObject dropBtn;
	private GameObject yesBtn;
	private GameObject noBtn;
	private int dropNum;
	private UILabel dropCount;
	private int availableNum;
	private UILabel dropLabel;
	private int labelNum;
	private UIPopupList popupList;
	private UILabel name;
	private SelfAvatarListController listController;
	
	//==============================================================================
	// プライベート関数
	//==============================================================================
	/// <summary>
	/// Awakeメソッド
	/// </summary>
	private void Awake()
	{
		objectAvatar = GameObject.Find("Avatar(Closet)").gameObject;
		objectSelfAvatarList = GameObject.Find("SelfAvatarList").gameObject;

		listController = objectSelfAvatarList.GetComponent<SelfAvatarListController>();

		dropBtn = transform.Find("DropButton").gameObject;
		yesBtn = transform.Find("YesButton").gameObject;
		noBtn = transform.Find("NoButton").gameObject;
		dropCount = transform.Find("PopupDropPanel/DropCount").GetComponent<UILabel>();
		name = transform.Find("AvatarName").GetComponent<UILabel>();
		dropLabel = transform.Find("DropLabel").GetComponent<UILabel>();
		yesBtn.SetActive(false);
		noBtn.SetActive(false);
		dropLabel.gameObject.SetActive(false);
	}

    //==============================================================================
    // パブリック関数
    //==============================================================================

    /// <summary>
    /// 内部パラメータ送信データ取得・格納関数
    /// </summary>
    /// <param name="receiveData">受け取ったデータ格納変数</param>
    public void ChangeAvatarParam(AvatarClosetTopDataAccess.Closet receiveData)
	{
        // 受け取ったデータを送信データに格納
        param = receiveData;
		// With nothing available, the drop button stops receiving clicks and the counter is
		// hidden, and the count fields are left unchanged.
		if(param.AvailableCount == 0) {
			dropBtn.GetComponent<BoxCollider>().enabled = false;
			dropCount.transform.parent.gameObject.SetActive(false);
		}
		else {
			availableNum = labelNum = dropNum = param.AvailableCount;
			// The label's current text serves as the format template, so its placeholder is filled
			// with the available count. All three counters start at the maximum.
			dropCount.text = string.Format(dropCount.text,labelNum);
		}
	}

	void OnPlusBtn() {
		labelNum ++;

		// Clamps at availableNum: with 3 available, pressing plus at 3 keeps 3.
		if(labelNum > availableNum)
			labelNum = availableNum;

		dropNum = labelNum;
		dropCount.text = labelNum.ToString();
		
	}

	void OnMinusBtn() {
		labelNum --;

		// Clamps at 1: pressing minus at 1 keeps 1.
		if(labelNum < 1) 
			labelNum = 1;
	
		dropNum = labelNum;
		dropCount.text = labelNum.ToString();
	}

	void OnDropBtn() {
		name.text = name.text + "\n ";
		dropLabel.gameObject.SetActive(true);
		// dropLabel's current text is the template, so the chosen quantity fills its placeholder
		// in the confirmation message.
		dropLabel.text = string.Format(dropLabel.text, dropNum);
		dropBtn.SetActive(false);
		dropCount.transform.parent.gameObject.SetActive(false);
		yesBtn.SetActive(true);
		noBtn.SetActive(true);
	}

	void OnYesBtn() {

		IDictionary sendData = new Dictionary<string, object>();
		sendData["item_id"] = param.ItemKey;
		// Only the first entry of ClosetItemKey is sent, together with the quantity in delete_num.
		sendData["closet_item_id"] = param.ClosetItemKey[0];
		sendData["delete_num"] = dropNum;

		AvatarClosetTopDataAccess popupAvatarController = GameObject.Find("AvatarClosetTop").gameObject.GetComponent<AvatarClosetTopDataAccess>();

		//API方向指定
		popupAvatarController.CallApi = SET_AVATAR_CLOSET_CHANGE_POINT_API;
		
		//sendDataのセット
		popupAvatarController.SendData = sendData;
		
		popupAvatarController.PopupAvatarName = param.Name;
		
		popupAvatarController.PopupAvatarNum = dropNum;

		//セッティング終了、通信を開始
		popupAvatarController.ApiBegin(false);

		// Close is sent to the parent right after ApiBegin, without waiting for a response.
		transform.parent.SendMessage("Close", true);

	}

	void OnNoBtn() {
		// Cancel closes the popup without sending anything.
		transform.parent.SendMessage("Close", true);
	}

	/// <summary>
	/// ポップアップリストの選択変更時の処理
	/// </summary>
	void OnSelectionChange(){
		dropNum = System.Convert.ToInt32(popupList.selection);
	}

    /// <summary>
    /// 脱ぎボタン押した時の処理
    /// </summary>
    private void OnChangePointButton()
    {
        //送信データを格納
        IDictionary sendData = new Dictionary<string, object>();
		sendData["item_id"] = param.ItemKey;
		sendData["closet_item_id"] = param.ClosetItemKey[0];
		sendData["delete_num"] = dropNum;

		AvatarClosetTopDataAccess popupAvatarController = GameObject.Find("AvatarClosetController").gameObject.GetComponent<AvatarClosetTopDataAccess>();

        //API方向指定
        popupAvatarController.CallApi = SET_AVATAR_CLOSET_CHANGE_POINT_API;

        //sendDataのセット
        popupAvatarController.SendData = sendData;
    }
}
