/*
 * Builds and runs a popup that lists the owned clothing and furniture items the player can trade
 * in to play the gacha, then asks for confirmation and forwards the chosen item to the parent
 * object. RebuildItemList sets up the nested popup, list and grid objects, and then fills the grid
 * with one row per item from the closet data. Each row's exchange button is given this object and
 * the method name OnAvatarListBtn, which opens a yes/no popup. A yes answer sends the exchange
 * request upward through OnExchangeAvatarPlay. If there are no items to show, a separate popup
 * replaces the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GachaPlayAvatarListController : MonoBehaviour {

	/// <summary>
	/// The list object is parented under _popupObj and holds _gridObj. Each rebuild step destroys
	/// the old instance before it creates a new one.
	/// </summary>
	GameObject _avatarListObj;
	GameObject _gridObj;
	GameObject _popupObj;
	GameObject _confirmPopUpObj;
	GameObject _noExchangePopupObj;
	string _popupMessageStr = "【交換可能アバター 一覧】\n\nアバターと交換で\nガチャを回せるよ♪\n\n[fa1464]※注意※\n交換したアバター({0}着)は\n消えてしまいます!!";
	string _smallPopupWindowSpriteName = "BgPopUpWindowSmall";

	/// <summary>
	/// Both fields are filled from the caller's closet data in displayExchangeableAvatar. Each is
	/// expected to hold an "ITEMS" and a "CLOSETS" dictionary keyed by item id.
	/// </summary>
	IDictionary _selfClosetList;
	IDictionary _houseClosetList;

	/// <summary>
	/// Passed to every exchange button, so a press can call OnAvatarListBtn on this GameObject.
	/// </summary>
	IDictionary send_data_arr;
	/// <summary>
	/// Holds the row most recently chosen, with the keys item_id, type and name. OnConfirmPositive
	/// reads it, so OnAvatarListBtn must run first.
	/// </summary>
	IDictionary exchange_avatar_data;

	string _exchangeCntStr;

	/// <summary>
	/// Stays 0, and _exchangeCntStr stays null, unless Start sees level 23.
	/// </summary>
	int series_type;


	// Use this for initialization
	void Start () {
		send_data_arr = new Dictionary<string, object>();
		send_data_arr["ManagerObject"] = gameObject;
		send_data_arr["MethodName"]    = "OnAvatarListBtn";

		// Only scene index 23 is handled. For any other scene, the request and the popup texts use
		// the default values.
		switch(Application.loadedLevel) {
			case 23:	// 課金ガチャ（アバター）
				series_type     = 1;
				_exchangeCntStr = "10";
				break;
			}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Entry point: builds a new popup, list and grid (each replacing the previous one), then fills
	/// the grid. The grid must exist before displayExchangeableAvatar runs, because that method
	/// reads _gridObj right away.
	/// </summary>
	public void RebuildItemList( IDictionary user_closet_data ) {
		_CreatePopupObject();

		displayExchangeableAvatar(user_closet_data);
	}

	/// <summary>
	/// Called back through send_data_arr when a row's exchange button is pressed. A new
	/// confirmation popup is created on each call and parented to this object, not to the list
	/// popup.
	/// </summary>
	public void OnAvatarListBtn( IDictionary dictionary ) {

		exchange_avatar_data = dictionary;

		//PopupSystem
		_confirmPopUpObj = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity );
		_confirmPopUpObj.name               = "PopUpWindowConfirm";								//NAMEダウン
		_confirmPopUpObj.layer              = 0;												//LAYERダウン
		_confirmPopUpObj.transform.parent   = gameObject.transform;								//親要素格納
		_confirmPopUpObj.transform.localPosition = new Vector3( 0, 0, -90 );    				//親要素ローカル配置
		
		//閉じるボタン
		var closebuttonobj = _confirmPopUpObj.transform.FindChild("CloseButton").gameObject;	//インスタンス化したオブジェクトを変数へ格納
		closebuttonobj.transform.localPosition = new Vector3( 180, 170, -2 );					//配置
		
		//バックグラウンド
		var bgobj = _confirmPopUpObj.transform.FindChild("Pop_Background").gameObject;		//インスタンス化したオブジェクトを変数へ格納
		//接頭語PubUpWindowで作成したスプライトの名前は最初から「Bg」で始まる
		UISprite bgski            = bgobj.GetComponent<UISprite>();
		bgski.spriteName          = _smallPopupWindowSpriteName;
		bgobj.transform.localScale = new Vector3(480, 400, 1);
		
		//テキストボックス
		var innerobj = _confirmPopUpObj.transform.FindChild("Inner").gameObject;				//インスタンス化したオブジェクトを変数へ格納
		innerobj.transform.localPosition = new Vector3(0, 30, -1);								//向きちょっと調整
		innerobj.transform.localScale    = new Vector3(385, 225, 1);							//インスタンス化したオブジェクトサイズ調整
		
		// Wires the popup's Yes and No buttons to OnConfirmPositive and OnConfirmNegative on the
		// object passed in the third message.
		_confirmPopUpObj.SendMessage("PUYesButtonMethodSetter", "OnConfirmPositive");			//【Yes】の場合の遷移先			
		_confirmPopUpObj.SendMessage("PUNoButtonMethodSetter",  "OnConfirmNegative");			//【No】の場合の遷移先
		_confirmPopUpObj.SendMessage("PUYNButton",  gameObject);								//がじぇぴの子要素へSendMessage
		
		//見た目も合わせて右の方に寄りすぎてる雰囲気を左へ
		var yesbuttonobj = _confirmPopUpObj.transform.FindChild("PUYesButton").gameObject;		//Yesボタン
		var nobuttonobj  = _confirmPopUpObj.transform.FindChild("PUNoButton").gameObject;		//Noボタン
		yesbuttonobj.transform.localPosition = new Vector3( 100, -120, -5 );					//ボタンの向き
		nobuttonobj.transform.localPosition  = new Vector3( -100, -120, -5 );					//ボタンの向き
		
		//子要素側、メッセージのアレンジを
		var destinationstr   = exchange_avatar_data["name"] + " " + _exchangeCntStr + "個で\nガチャを回しますか？";
		_confirmPopUpObj.SendMessage("PULabel", destinationstr);								//文言入れる
		var confirmLabelobj = _confirmPopUpObj.transform.FindChild("PULabel").gameObject;		//作成したラベル
		confirmLabelobj.transform.localPosition  = new Vector3( 0, 20, -90 );					//並行調整
		
		_confirmPopUpObj.SendMessage("Active", true);											//表示ONへ
	}

	/// <summary>
	/// Removes the list popup, then asks the parent to play. The request carries series_type, the
	/// fixed play_type "ex_avatar", and the chosen item's id and its "self" or "house" source.
	/// Throws if transform.parent is null.
	/// </summary>
	public void OnConfirmPositive() {

		if ( null != _popupObj ) {
			Destroy( _popupObj );
			_popupObj = null;
		}	

		IDictionary dictionary = new Dictionary<string, object>();
		dictionary.Add( "series_type", series_type );
		dictionary.Add( "play_type", "ex_avatar" );
		dictionary.Add( "ex_item_id", exchange_avatar_data["item_id"] );
		dictionary.Add( "ex_item_type", exchange_avatar_data["type"] );

		transform.parent.SendMessage( "OnExchangeAvatarPlay", dictionary );
	}

	/// <summary>
	/// Only hides the confirmation popup. The list stays open, so another row can be chosen.
	/// </summary>
	public void OnConfirmNegative() {
		_confirmPopUpObj.SendMessage("Active",     false);
	}

	/// <summary>
	/// Places the grid one unit in front of the list on z. With the list at z -1, the grid lands at
	/// -2.
	/// </summary>
	void _RebuildGridObject() {

		if ( null != _gridObj ) {
			Destroy( _gridObj );
			_gridObj   = null;
		}

		_gridObj = (GameObject)Instantiate( Resources.Load("Gacha/GachaGridAvatarItemList"), Vector3.zero, Quaternion.identity );
		_gridObj.transform.parent        = _avatarListObj.transform;
		_gridObj.transform.localPosition = new Vector3( 0, 0, _avatarListObj.transform.localPosition.z-1 );
		_gridObj.transform.localScale    = new Vector3( 1, 1, 1 );
	}


	/// <summary>
	/// The list sits 100 units below the popup's centre and 1 unit in front of it. It needs
	/// _popupObj to exist already, which _CreatePopupObject ensures by calling this last.
	/// </summary>
	void _RebuildAvatarListObject() {
		if ( null != _avatarListObj ) {
			Destroy( _avatarListObj );
			_avatarListObj = null;
		}

		_avatarListObj = (GameObject)Instantiate( Resources.Load("Gacha/GachaAvatarList"), Vector3.zero, Quaternion.identity );
		_avatarListObj.transform.parent        = _popupObj.transform;
		_avatarListObj.transform.localPosition = new Vector3( 0, -100, -1 );
		_avatarListObj.transform.localScale    = new Vector3( 1, 1, 1 );

		_RebuildGridObject();
	}


	/// <summary>
	/// Fills the {0} in _popupMessageStr with _exchangeCntStr, switches the window to the "Large"
	/// size and shows it. It then builds the list and grid inside it.
	/// </summary>
	void _CreatePopupObject() {
		if ( null != _popupObj ) {
			Destroy( _popupObj );
			_popupObj = null;
		}

		_popupObj = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity );
		_popupObj.name = "PopupWindowBase";
		_popupObj.transform.parent = transform;
		//変更仕様
		_popupObj.transform.localPosition = new Vector3( 0, 0, -60 );
		_popupObj.transform.localScale = new Vector3( 1, 1, 1 );

		_popupObj.SendMessage( "PULabel", string.Format(_popupMessageStr, _exchangeCntStr) );
		//変更仕様
		var confirmLabelobj = _popupObj.transform.FindChild("PULabel").gameObject;				//作成したラベル
		confirmLabelobj.transform.localPosition  = new Vector3( 0, 175, -1 );					//並行調整
		_popupObj.SendMessage("SetSize", "Large");												//ポップアップの大きさが「Standard」から「Large」へ
		_popupObj.SendMessage( "Active", true );

		_RebuildAvatarListObject();
	}

	/// <summary>
	/// Self-closet rows are added before house-closet rows. Each section is skipped unless its
	/// "ITEMS" value is exactly a Dictionary&lt;string, object&gt;. A skipped section adds no rows
	/// and leaves its count at 0.
	/// </summary>
	void displayExchangeableAvatar( IDictionary user_closet_data ) {
		//家具クローゼットもこのシーンの処理が終わるまで倉庫テーブルと同じインスタンスを参照につきデータは書き換わらない
		_houseClosetList = (IDictionary)user_closet_data["house_closet"];
		_selfClosetList  = (IDictionary)user_closet_data["self_closet"];

		int selfCount  = 0;
		int houseCount = 0;

		Debug.Log(_selfClosetList["ITEMS"].GetType());

		UIGrid grid = _gridObj.GetComponent<UIGrid>();

		//自分の服アイテムの表示
		if ( _selfClosetList["ITEMS"].GetType() == typeof( Dictionary<string, object> ) ) {
			var self_items   = (IDictionary)_selfClosetList["ITEMS"];
			var self_closets = (IDictionary)_selfClosetList["CLOSETS"];

			foreach ( string item_id in self_items.Keys ) {
				var exchange_list_obj = (GameObject)Instantiate( Resources.Load("Gacha/GachaExchangeableAvatarList"), Vector3.zero, Quaternion.identity );

				exchange_list_obj.transform.parent        = _gridObj.transform;
				exchange_list_obj.transform.localPosition = new Vector3( 0, 0, _gridObj.transform.localPosition.z-3 );

				// The thumbnail address is a fixed base path, then the self-item folder, then the
				// item id followed by "_thumb.png".
				var fileUrl = string.Concat( new object[] { "http://avatar-images.example/public_api/", "self_item_image/", item_id, "_", "thumb", ".png" } );
				var backgroundObj    = exchange_list_obj.transform.FindChild("Background").gameObject;
				Vector3 imgVector3 = new Vector3( backgroundObj.transform.localPosition.x, backgroundObj.transform.localPosition.y, backgroundObj.transform.localPosition.z - 1 );
				// Loads the thumbnail as a coroutine on this component, so the image shows up
				// after the row is built. It is placed one unit in front of the row background at
				// 60×60.
				StartCoroutine(NGUIImageSetter.ImgSetUrl( fileUrl, backgroundObj, imgVector3, imgVector3, new Vector3(60,60,-1) ));

				//アバター名
				var label1_obj			= exchange_list_obj.transform.FindChild("AvatarNameLabel").gameObject;
				UILabel avatar_name     =  label1_obj.GetComponent("UILabel") as UILabel;
				var closetchunk			= (IDictionary)self_items[item_id];
				var avatar_name_str     = (string)closetchunk["NAME"];
				avatar_name.text        = avatar_name_str;

				//魅力値
				var label2_obj			= exchange_list_obj.transform.FindChild("CharmLabel").gameObject;
				UILabel avatar_charm    =  label2_obj.GetComponent("UILabel") as UILabel;
				var avatar_charm_str    = (string)closetchunk["CHARM"];
				// The label's prefab text acts as the format template and must contain {0}. Each
				// row is a new instance, so the template is still intact when it is formatted.
				avatar_charm.text       = string.Format( avatar_charm.text, avatar_charm_str );


				//所持数
				var label3_obj			= exchange_list_obj.transform.FindChild("HavingCntLabel").gameObject;
				UILabel avatar_havecnt  = label3_obj.GetComponent("UILabel") as UILabel;
				var avatar_havecnt_ary  = (IDictionary)self_closets[item_id];
				var avatar_havecnt_list = (IList)avatar_havecnt_ary["CLOSETS_ID"];
				// The count shown is the number of entries in this item's CLOSETS_ID list. For
				// example, three ids show 3. This throws if the item id is missing from CLOSETS.
				var avatar_havecnt_i    = avatar_havecnt_list.Count;
				avatar_havecnt.text     = string.Format( avatar_havecnt.text, avatar_havecnt_i );

				
				exchange_list_obj.transform.localScale = new Vector3( 2, 2, 1 );

				// These keys are what OnAvatarListBtn and OnConfirmPositive read back later.
				// "type" tells the server which closet the item comes from.
				var data = new Dictionary<string, object>();
				data.Add( "item_id", item_id );
				data.Add( "type", "self" );
				data.Add( "name", avatar_name_str );

				var exchangeBtn = exchange_list_obj.transform.FindChild("ExchangeButton").gameObject;
				exchangeBtn.SendMessage( "SetManagerMethod", send_data_arr );
				exchangeBtn.SendMessage( "SetAvatarData", data );

				// Re-laid out after every row, and once more after both loops.
				grid.Reposition();
			}

			selfCount = self_items.Count;
		}
		Debug.Log(_selfClosetList.Count);

		Debug.Log(_houseClosetList["ITEMS"].GetType());
		//家具アイテムの表示
		if ( _houseClosetList["ITEMS"].GetType() == typeof( Dictionary<string, object> ) ) {
			var house_items   = (IDictionary)_houseClosetList["ITEMS"];
			var house_closets = (IDictionary)_houseClosetList["CLOSETS"];

			foreach ( string item_id in house_items.Keys ) {
				var exchange_list_obj = (GameObject)Instantiate( Resources.Load("Gacha/GachaExchangeableAvatarList"), Vector3.zero, Quaternion.identity );

				exchange_list_obj.transform.parent        = _gridObj.transform;
				exchange_list_obj.transform.localPosition = new Vector3( 0, 0, _gridObj.transform.localPosition.z-3 );

				var fileUrl = string.Concat( new object[] { "http://avatar-images.example/public_api/", "house_item_image/", item_id, "_", "thumb", ".png" } );
				var backgroundObj    = exchange_list_obj.transform.FindChild("Background").gameObject;
				// House thumbnails use a fixed y of 15 and a 40×40 size, instead of the
				// background's y and 60×60. Apart from this, the folder name and the "house" type
				// tag, the loop matches the self-closet loop.
				Vector3 imgVector3   = new Vector3(backgroundObj.transform.localPosition.x, 15, backgroundObj.transform.localPosition.z - 1 );
				StartCoroutine( NGUIImageSetter.ImgSetUrl( fileUrl, backgroundObj, imgVector3, imgVector3, new Vector3(40,40,-1) ) );

				//家具名
				var label1_obj			= exchange_list_obj.transform.FindChild("AvatarNameLabel").gameObject;
				UILabel avatar_name     =  label1_obj.GetComponent("UILabel") as UILabel;
				var closetchunk			= (IDictionary)house_items[item_id];
				var avatar_name_str     = (string)closetchunk["NAME"];
				avatar_name.text        = avatar_name_str;

				//魅力値
				var label2_obj			= exchange_list_obj.transform.FindChild("CharmLabel").gameObject;
				UILabel avatar_charm    =  label2_obj.GetComponent("UILabel") as UILabel;
				var avatar_charm_str    = (string)closetchunk["CHARM"];
				avatar_charm.text       = string.Format( avatar_charm.text, avatar_charm_str );

				//所持数
				var label3_obj			= exchange_list_obj.transform.FindChild("HavingCntLabel").gameObject;
				UILabel avatar_havecnt  = label3_obj.GetComponent("UILabel") as UILabel;
				var avatar_havecnt_ary  = (IDictionary)house_closets[item_id];
				var avatar_havecnt_list = (IList)avatar_havecnt_ary["CLOSETS_ID"];
				var avatar_havecnt_i    = avatar_havecnt_list.Count;
				avatar_havecnt.text     = string.Format( avatar_havecnt.text, avatar_havecnt_i );

				exchange_list_obj.transform.localScale = new Vector3( 2, 2, 1 );

				var data = new Dictionary<string, object>();
				data.Add( "item_id", item_id );
				data.Add( "type", "house" );
				data.Add( "name", avatar_name_str );

				var exchangeBtn = exchange_list_obj.transform.FindChild("ExchangeButton").gameObject;
				exchangeBtn.SendMessage( "SetManagerMethod", send_data_arr );
				exchangeBtn.SendMessage( "SetAvatarData", data );
				
				grid.Reposition();
			}

			houseCount = house_items.Count;
		}

		// The counts come from the dictionary sizes, so a section holding an empty dictionary also
		// counts as 0.
		if ( 0 != selfCount || 0 != houseCount) {
			grid.Reposition();

		} else {

			//表示できるデータがない場合の処理
            if (_noExchangePopupObj == null) {
                // The no-items popup is created once and then reused. Only scene 23 has a prefab
                // for it, so in any other scene the block below is skipped and the empty list
                // stays on screen.
                switch (Application.loadedLevel) {
                    case 23:   
						_noExchangePopupObj = (GameObject)Instantiate(Resources.Load("Gacha/GachaNoExChangeableAvatarPopup"), Vector3.zero, Quaternion.identity);
                        break;
                }
            }

			if ( _noExchangePopupObj != null ) { 
				_noExchangePopupObj.transform.parent        = gameObject.transform;
				_noExchangePopupObj.transform.localPosition = new Vector3( 0, 0, transform.localPosition.z - 1 );
				_noExchangePopupObj.transform.localScale    = new Vector3( 1, 1, 1 );
				
				// Closes the empty list popup before showing the no-items notice. The OK button is
				// wired to OnNoExchangeBtnOk on this object.
				_popupObj.SendMessage("Close");
				_noExchangePopupObj.SendMessage("PUOkButtonMethodSetter", "OnNoExchangeBtnOk");
				_noExchangePopupObj.SendMessage("PUOkButton", gameObject);
				var okbuttonobj = _noExchangePopupObj.transform.FindChild("PUOkButton").gameObject;
				okbuttonobj.transform.localPosition  = new Vector3( 0, -150, -5 );
				_noExchangePopupObj.SendMessage("Active",  true);
			}
		}
	}

	/// <summary>
	/// Closes the notice but keeps the reference, so a later empty rebuild reuses the same object.
	/// </summary>
	void OnNoExchangeBtnOk() {
		_noExchangePopupObj.SendMessage("Close");
	}
}
