/*
 * Fills one NGUI grid with the gacha sheet items of a single rarity and shows an avatar info popup
 * when one of them is pressed. setParam filters the incoming list by rarity, spawns one item per
 * match through _AddList and keeps a running total of the grid's height for the parent layout. A
 * press reaches OnRecallButton, which either builds the popup straight from the item data or
 * queues an API request. Update then calls dataTranceive every frame until the response arrives
 * and hands it to AnalysAvatarInfoResult. send_data_arr and callApi carry the request between
 * those calls, and rare carries the grid's rarity into the popup.
 */
using UnityEngine;
using System.Collections;
public class GachaSheetItemGrid : MonoBehaviour
{
	public GameObject DataTranceiverPref;
	public string callApi;
	private GameObject DataTranceiverPrefClone;
	private bool start_tranceiving_flag=false;
	private bool end_tranceiving_flag;
	/// <summary>
	/// Parameters for the pending API call. AnalysAvatarInfoResult reads them again to pick the
	/// avatar type, so they are cleared only after that call returns.
	/// </summary>
	private System.Collections.IDictionary send_data_arr = new System.Collections.Generic.Dictionary<string, object>();

	private GameObject _popUpWindow;

	private int _childCount;
	private int _maxPerLine;
	private float _baseCellHeight;
	/// <summary>
	/// Total height of the rows filled so far. It stays 0 until the first item is added.
	/// </summary>
	private float _cellHeight;

	private UIGrid _uiGrid;

	/// <summary>
	/// Set by setParam and passed to the popup as RARE, so every item in this grid shows the grid's
	/// own rarity.
	/// </summary>
	private int rare;

	//レアリティのenum
	public enum E_RARE
	{
		NORMAL = 1,
		RARE = 2,
		PREMIUM = 3
	}

	private void Awake () {
		_uiGrid = gameObject.GetComponent<UIGrid>();
		_maxPerLine = _uiGrid.maxPerLine;
		// Scaled by the grid's y scale so that GetCellHeight reports heights in the parent's
		// units.
		_baseCellHeight = _uiGrid.cellHeight * transform.localScale.y;

		// ポップアップウインドウの読み込み
		_popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
		_popUpWindow.name = "InfoPopUp";
		_popUpWindow.layer = 0;
		// Requires a scene object named Anchor. The popup is created once per grid and reused for
		// every press.
		_popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		_popUpWindow.transform.localPosition = new Vector3(0, 0, -90);
		_popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		dataTranceive();
	}

	public void setParam(System.Collections.IDictionary param){
		System.Collections.IList list = (System.Collections.IList)param[ "list" ];

		// param must carry the item list under "list" and an E_RARE under "rare", as setItemList
		// sends.
		rare = _GetRareToInt((E_RARE)param["rare"]);

		AotSafe.ForEach(list, ( System.Collections.IDictionary item ) =>
		{
			// Going through double and then truncating lets 2, 2.0 and "2" all match rare 2.
			if (((int)System.Convert.ToDouble(item["rare"])) == rare){
				_AddList(item, rare);
			}
		});

		// Runs once after all children are added, so the grid lays them out in a single pass.
		_uiGrid.Reposition();
	}

	private int _GetRareToInt(E_RARE rare){
		int rareInt=0;

		switch (rare)
		{
			case E_RARE.NORMAL:
				rareInt = 1;
				break;
			case E_RARE.RARE:
				rareInt = 2;
				break;
			case E_RARE.PREMIUM:
				rareInt = 3;
				break;
			// Values outside the enum give 0, which matches only items whose rare is 0.
			default:
				break;
		}

		return rareInt;
	}

	private void _AddList(System.Collections.IDictionary item, int rareInt){
		// Buttonの設定
		System.Collections.IDictionary data_arr4Button = new System.Collections.Generic.Dictionary<string, object>();
		data_arr4Button[ "ManagerObject" ] = gameObject;
		data_arr4Button[ "MethodName"    ] = "OnRecallButton";

		//リストフレームの生成
		GameObject GachaSheetItem = (GameObject)Instantiate(Resources.Load("gacha/GachaSheetItem"), Vector3.zero, Quaternion.identity);
		// Names take the form "2_0", "2_1": rarity, then insertion index.
		GachaSheetItem.name = rareInt.ToString() + "_" + _childCount.ToString();
		GachaSheetItem.transform.parent = transform;
		GachaSheetItem.transform.localPosition = new Vector3(0, 0, transform.localPosition.z - 1);
		GachaSheetItem.transform.localScale = new Vector3(1f, 1f, 1f);
		// Presses on the item are routed back to OnRecallButton on this object.
		GachaSheetItem.SendMessage("SetManagerMethod", data_arr4Button);
		GachaSheetItem.SendMessage("SetParam", item);

		//行数からセルの高さを算出
		int lineCount = Mathf.FloorToInt(_childCount / _maxPerLine) + 1;
		_childCount++;
		_cellHeight = _baseCellHeight * lineCount;
	}

	/// <summary>
	/// ボタン設定
	/// </summary>
	public void OnRecallButton( System.Collections.IDictionary returnParam ){
		// m_self_item_id, m_town_parts_idが+であるアイテムのみ番号が書いてある
		int m_self_item_id = (int)System.Convert.ToDouble( returnParam[ "m_self_item_id" ] );
		int m_town_parts_id = (int)System.Convert.ToDouble( returnParam[ "m_town_parts_id" ] );

		// m_self_item_id, m_town_parts_id共に0の場合は存在しないアイテムあるいはアバター
		if (m_self_item_id == 0 && m_town_parts_id == 0) {
			System.Collections.IDictionary wk_receive_data_arr = new System.Collections.Generic.Dictionary<string, object> ();
			wk_receive_data_arr.Add( "name"       , !isEmpty( returnParam, "details" ) ? returnParam[ "details" ] : string.Empty );
			wk_receive_data_arr.Add( "thumb_image_url"        , !isEmpty( returnParam, "image_file_name" ) ? returnParam[ "image_file_name" ] : string.Empty );
			AnalysAvatarInfoResult (wk_receive_data_arr);
		} else {
			// Only queues the request; dataTranceive starts it on the next Update.
			callApi = "collection_avatar_info_api";
			send_data_arr.Clear();
			send_data_arr.Add("m_self_item_id", m_self_item_id);
			send_data_arr.Add("m_town_parts_id", m_town_parts_id);
			start_tranceiving_flag = true;
			end_tranceiving_flag=false;
		}
	}

	/// <summary>
	/// リストの高さを返す
	/// </summary>
	public float GetCellHeight(){
		return _cellHeight;
	}

	private void dataTranceive(){
		// At most one transceiver exists at a time. A request queued while one is live waits until
		// that one has been destroyed.
		if (start_tranceiving_flag == true && DataTranceiverPrefClone == null) {
			DataTranceiverPrefClone = (GameObject)Instantiate (DataTranceiverPref);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

			start_tranceiving_flag=false;
		}
		if (end_tranceiving_flag==false) {
			System.Collections.IDictionary receive_data_arr = null;
			if(DataTranceiverPrefClone!=null){
				receive_data_arr = DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
			}

			// Polling goes on every frame until a response with result true arrives. A false
			// result leaves the transceiver alive and polling continues.
			if (receive_data_arr != null && (bool)receive_data_arr ["result"]) {
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
				Destroy(DataTranceiverPrefClone);

				switch(callApi){
				case "collection_avatar_info_api":
					AnalysAvatarInfoResult(receive_data_arr);
					break;
				}
				send_data_arr.Clear();
			}
		}
	}
	/// <summary>
	/// APIでのアバターのレスポンス取得処理
	/// </summary>
	void AnalysAvatarInfoResult(System.Collections.IDictionary receive_data_arr){
		string avatarname, image, effect="";
		int charm;

		if (!isEmpty(receive_data_arr, "ticket_count")) {
			PlayerPrefs.SetInt("ticket_count", System.Convert.ToInt32(receive_data_arr["ticket_count"]));
		}

		avatarname = !isEmpty( receive_data_arr, "name" ) ? System.Convert.ToString( receive_data_arr[ "name" ] ) : string.Empty;
		image = !isEmpty( receive_data_arr, "thumb_image_url" ) ? System.Convert.ToString( receive_data_arr[ "thumb_image_url" ] ) : string.Empty;
		charm = !isEmpty( receive_data_arr, "charm" ) ? System.Convert.ToInt32( receive_data_arr[ "charm" ] ) : 0;
		if (receive_data_arr["effect"] != null) {
			effect = (string)receive_data_arr["effect"];
		}

		System.Collections.IDictionary data_arr = new System.Collections.Generic.Dictionary<GachaAvatarInfo.E_INPUT, object>();

		// When send_data_arr is empty, as after a completed request, the indexer returns null.
		// Convert then gives 0 and the type falls through to STORY.
		if (System.Convert.ToInt16(send_data_arr["m_self_item_id"]) != 0) {
			data_arr[GachaAvatarInfo.E_INPUT.AVATAR_TYPE] = GachaAvatarInfo.E_AVATAR_TYPE.SELF;
		} else {
			if(System.Convert.ToInt16(send_data_arr["m_town_parts_id"]) != 0) {
				data_arr[GachaAvatarInfo.E_INPUT.AVATAR_TYPE] = GachaAvatarInfo.E_AVATAR_TYPE.HOUSE;
			} else {
				data_arr[GachaAvatarInfo.E_INPUT.AVATAR_TYPE] = GachaAvatarInfo.E_AVATAR_TYPE.STORY;
			}
		}
		data_arr[GachaAvatarInfo.E_INPUT.NAME] = avatarname;
		data_arr[GachaAvatarInfo.E_INPUT.IMAGE] = image;
		data_arr[GachaAvatarInfo.E_INPUT.CHARM] = charm;
		data_arr[GachaAvatarInfo.E_INPUT.EFFECT] = effect;
		data_arr[GachaAvatarInfo.E_INPUT.RARE] = rare;

		GameObject avatarInfo = (GameObject)Instantiate( Resources.Load("gacha/GachaAvatarInfo"), Vector3.zero, Quaternion.identity);
		// The popup receives its content, size and visibility before the content receives its
		// data.
		_popUpWindow.SendMessage("PUGameObject", avatarInfo);
		_popUpWindow.SendMessage("SetSize", "Small");
		_popUpWindow.SendMessage("Active", true);
		avatarInfo.SendMessage("SetParam", data_arr);
	}
	public bool isEmpty( System.Collections.IDictionary checkData, string key )
	{
		// A null dictionary, a missing key or a null value all count as empty; a present empty
		// string does not.
		return ( checkData == null || !checkData.Contains( key ) || checkData[ key ] == null ) ? true : false;
	}
}
