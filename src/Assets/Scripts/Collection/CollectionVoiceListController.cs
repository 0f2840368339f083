/*
 * Lists one character's voice album in two tabs. Awake takes the character id and name from the
 * persistent CollectionVoiceManager. Start caches the UI objects and runs GetAPIData_core, which
 * fetches both lists, downloads every owned voice file one at a time and then opens tab 0. Each
 * tab switch rebuilds a fresh grid, and AddList fills it with one button per entry, all routed to
 * OnClickButton, which plays an owned voice or shows the unlock condition of a locked one.
 * DataTranceiverPrefClone is shared by the list request and the open-flag updates, so each one
 * waits for or clears the one before it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * ボイスコレクションリスト表示のスクリプト
 */
public class CollectionVoiceListController : MonoBehaviour
{
	/// <summary>
	/// Resource paths given to Resources.Load: the grid container, the button for owned voices, the
	/// button for voices not yet owned, and the shared popup window.
	/// </summary>
	private const string PATH_GRID= "CollectionCommon/Grid";
	private const string PATH_BUTTON = "CollectionCommon/ButtonBase";
	private const string PATH_BUTTON_OFF = "CollectionCommon/ButtonBaseOff";
	private const string PATH_POPUPWINDOW ="Prefab/PopUpWindowDNGUI";

	/// <summary>
	/// Prefab instantiated once per API request; its DataTranceiver component sends the request and
	/// holds the response.
	/// </summary>
	public GameObject DataTranceiverPref;
	/// <summary>
	/// API name for the list request in GetAPIData_core; the open-flag update uses its own fixed
	/// API name.
	/// </summary>
	public string callApi = "voice_collection_list_api";
	private GameObject DataTranceiverPrefClone;
	private bool start_tranceiving_flag;
	private bool end_tranceiving_flag;
	private VoiceAudioFileManager voiceAudioFileManager;

	/// <summary>
	/// タブの列挙
	/// </summary>
	private enum TabStatus
	{
		/// <summary>
		/// TAB0 shows voice_album_type1_list and TAB1 shows voice_album_type2_list from the list
		/// response.
		/// </summary>
		TAB0,
		TAB1
	};

	/// <summary>
	/// Album id of the last tapped button. It is read by UpdateOpenFlag and reset to 0 by
	/// VoiceCancel.
	/// </summary>
	private int m_voice_album_id;
	/// <summary>
	/// Ids for which an open-flag update has been started on this screen; the key check lets each
	/// id send at most one update.
	/// </summary>
	private IDictionary<int,string> mVoiceAlbumIdList;	//タップしたボイスアルバムID

	/** タブ機能の為の変数 */
	private GameObject tab0;
	private GameObject tab1;
	private GameObject tabDragPanel0;
	private GameObject tabDragPanel1;

	//各オブジェクトの変数
	private GameObject collectionVoiceListPanel;
	private GameObject background;
	private GameObject gridGameobject;
	private UIButton button1;
	private UIButton button2;
	private UILabel	button1Label;
	private UILabel button2Label;
	private UISprite button1Background;
	private UISprite button2Background;
	private UISprite collectionArrow;

	//APIの返り値を格納する変数
	private IList tab0List;
	/// <summary>
	/// Both lists stay null until a successful list response carries the matching key.
	/// </summary>
	private IList tab1List;
	private int m_chara_id;
	private string charaName;
	/// <summary>
	/// Scene BGM object; it is deactivated while a voice plays and reactivated by
	/// OnVoicePlayingPanel.
	/// </summary>
	private GameObject cloneSceneBGMObject;
	private GameObject voicePlayingPanel;
	/// <summary>
	/// Popup created on the first tap on a voice not owned and reused for later taps.
	/// </summary>
	private GameObject PopUpMessageClone;
	/// <summary>
	/// Set by VoiceDownload when it fetched at least one file; GetAPIData_core then asks the audio
	/// manager to load the files.
	/// </summary>
	private bool downloadFlag;
	//タブ管理の変数
	private TabStatus tabStatus;

	private void Awake()
	{
		GameObject collectionVoiceManager = GameObject.Find("CollectionVoiceManager");
		// Without the manager there is no character to show, so the screen fades to scene 41 (the
		// scene the collection top's voice button loads) and skips reading the id and name.
		if(null == collectionVoiceManager){
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(41);
			return;
		}

		CollectionVoiceManager collectionVoiceManagerController = collectionVoiceManager.GetComponent<CollectionVoiceManager>();

		m_chara_id = collectionVoiceManagerController.mCharaId;
		charaName = collectionVoiceManagerController.charaName;

		// Voice playback and file downloads both go through this scene object.
		voiceAudioFileManager = GameObject.Find("VoiceAudioFileManager").GetComponent<VoiceAudioFileManager>();
	}

	// Use this for initialization
	void Start()
	{
		// These lookups expect the tab, button, arrow and list objects under the listed names;
		// GameObject.Find returns null for inactive objects, so they must be active when Start
		// runs.
		tab0 = GameObject.Find("Tab0");
		tab1 = GameObject.Find("Tab1");
		tabDragPanel0 = tab0.transform.FindChild("Tab0Panel").gameObject;
		tabDragPanel1 = tab1.transform.FindChild("Tab1Panel").gameObject;

		collectionVoiceListPanel = GameObject.Find ("CollectionVoiceList");

		//キャラ名をタイトルの頭に付ける
		UILabel titleLabel =  GameObject.Find("PageTitleLabel").GetComponent<UILabel>();
		// The label's authored text is kept as a suffix after the character name; Start runs once,
		// so the name is prefixed only once.
		titleLabel.text = charaName + titleLabel.text;

		//カテゴリボタンの各変数を代入
		GameObject buttonPanel = GameObject.Find("CategoryButtonPanel");
		GameObject button1Obj = buttonPanel.transform.FindChild("Button1").gameObject;
		GameObject button2Obj = buttonPanel.transform.FindChild("Button2").gameObject;
		button1 = button1Obj.GetComponent<UIButton>();
		button2 = button2Obj.GetComponent<UIButton>();

		//画像の差し替え用
		button1Background = button1Obj.transform.FindChild("Background").GetComponent<UISprite>();
		button2Background = button2Obj.transform.FindChild("Background").GetComponent<UISprite>();
		button1Label = button1Obj.transform.FindChild("Label").GetComponent<UILabel>();
		button2Label = button2Obj.transform.FindChild("Label").GetComponent<UILabel>();

		//矢印画像の変数
		collectionArrow = GameObject.Find("CollectionArrow").GetComponent<UISprite>();

		//BGMオブジェクトと再生中パネルの取得
		cloneSceneBGMObject = GameObject.Find("sceneBGMObject");
		voicePlayingPanel = collectionVoiceListPanel.transform.FindChild("VoicePlayingPanel").gameObject;

		// Created before the request starts, since AddList and OnClickButton look ids up in it.
		mVoiceAlbumIdList = new Dictionary<int, string>();

		//通信処理呼び出し
		GetAPIData();
	}

	/// <summary>
	/// Selects tab 0: it moves the tab to the front, rebuilds the grid under its panel and fills
	/// it, then locks its category button and restyles both buttons. GetAPIData_core also calls
	/// this once a response arrives, to show the default tab.
	/// </summary>
	private void OnClickTab0Button()
	{
		tabStatus = TabStatus.TAB0;
		// The selected tab gets z -3 and the other gets -1, which layers the selected tab over the
		// other.
		tab1.transform.localPosition = new Vector3(tab1.transform.localPosition.x,
		                                           tab1.transform.localPosition.y,
		                                           -1);
		tab0.transform.localPosition = new Vector3(tab0.transform.localPosition.x,
		                                          tab0.transform.localPosition.y,
		                                          -3);

		RebuildGridObject(tabDragPanel0);
		AddList();

		//ボタンのクリックを許可しない
		button1.enabled = false;
		// The selected button's component and collider are disabled so it cannot be tapped again
		// and rebuild the same list; the other button is re-enabled.
		button1.GetComponent<Collider>().enabled = false;

		//ボタンの切り替え
		button1Background.spriteName = "BtnFriendBase";
		// The selected button gets the pink label effect and sprite BtnFriendBase; the other gets
		// grey and BtnFriendBaseG.
		button1Label.effectColor = new Color(0.95f, 0.29f, 0.43f ,1.0f) ;
		button2.isEnabled = true;
		button2.GetComponent<Collider>().enabled = true;
		button2Background.spriteName = "BtnFriendBaseG";
		button2Label.effectColor = new Color(0.61f, 0.61f, 0.61f ,1.0f) ;

		collectionArrow.spriteName = "BgAlbum1" ;
	}

	/// <summary>
	/// Mirror of OnClickTab0Button for tab 1, showing BgAlbum2 on the arrow.
	/// </summary>
	private void OnClickTab1Button()
	{
		tabStatus = TabStatus.TAB1;
		tab1.transform.localPosition = new Vector3(tab1.transform.localPosition.x,
		                                           tab1.transform.localPosition.y,
		                                          -3);
		tab0.transform.localPosition = new Vector3(tab0.transform.localPosition.x,
		                                           tab0.transform.localPosition.y,
		                                           -1);

		RebuildGridObject(tabDragPanel1);
		AddList();

		button2.enabled = false;
		button2.GetComponent<Collider>().enabled = false;

		//ボタンの切り替え
		button2Background.spriteName = "BtnFriendBase";
		button2Label.effectColor = new Color(0.95f, 0.29f, 0.43f ,1.0f) ;
		button1.isEnabled = true;
		button1.GetComponent<Collider>().enabled = true;
		button1Background.spriteName = "BtnFriendBaseG";
		button1Label.effectColor = new Color(0.61f, 0.61f, 0.61f ,1.0f) ;

		collectionArrow.spriteName = "BgAlbum2" ;
	}

	/// <summary>
	/// GridObjectを再作成する.
	/// </summary>
	/// <param name="listPanelGameObject">List panel game object.</param>
	private void RebuildGridObject(GameObject listPanelGameObject)
	{
		//既に存在しているGridオブジェクトがある場合削除
		if (null != gridGameobject) {
			// Destroying the previous grid also removes all its buttons. The field is cleared at
			// once because Destroy only takes effect at the end of the frame.
			Destroy(gridGameobject);
			gridGameobject = null;
		}
		gridGameobject = (GameObject)Instantiate(Resources.Load(PATH_GRID), Vector3.zero, Quaternion.identity);
		//Gridオブジェクトの設定
		gridGameobject.transform.parent = listPanelGameObject.transform;
		// Local offset is (80, -30), and z is the panel's local z minus 1: a panel at z 0 gives a
		// grid at z -1. AddList then puts each button at the grid's z minus 1.
		gridGameobject.transform.localPosition = new Vector3(80, -30, listPanelGameObject.transform.localPosition.z - 1);
		// Setting transform.parent keeps the world transform, so the local scale is reset to 1 to
		// drop the parent's scale.
		gridGameobject.transform.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// ボイスリストを出力する
	/// </summary>
	private void AddList()
	{
		IList list;

		switch (tabStatus) {
		case TabStatus.TAB0:
			list = tab0List;
			break;
		case TabStatus.TAB1:
			list = tab1List;
			break;
		default:
			list =  null;
			Debug.Log("[CollectionVoiceListController] LoadList is Null...");
			return;
		}

		//行の数
		int row_count = 0;

		//リスト表示情報の入った辞書を元に、ボイス一覧ボタンを表示する
		AotSafe.ForEach<IDictionary>(list, (IDictionary elem) => {
			GameObject gridChildObject = null;
			//行を作って配置
			bool trueFalse = true;

			// is_having must be a boxed bool here because of the direct cast; later reads of the
			// same field use Convert.ToBoolean.
			bool t = (bool)elem["is_having"];

			// Owned voices get the ButtonBase prefab and others get ButtonBaseOff; OnClickButton
			// handles the two kinds differently.
			if(!t){
				gridChildObject = (GameObject)Instantiate(Resources.Load(PATH_BUTTON_OFF), Vector3.zero, Quaternion.identity);
			}
			else if(t == trueFalse){
				gridChildObject = (GameObject)Instantiate(Resources.Load(PATH_BUTTON), Vector3.zero, Quaternion.identity);
			}
			else {
				gridChildObject = null;
				Debug.Log("[CollectionVoiceListController] EnableFlag is Null...");
				return;
			}

			// Buttons are named List_0, List_1 and so on, in list order.
			gridChildObject.name = string.Format("List_{0}", row_count);
			row_count++;

			gridChildObject.transform.parent = gridGameobject.transform;
			gridChildObject.transform.localPosition = new Vector3(0,0, gridGameobject.transform.localPosition.z - 1);
			gridChildObject.transform.localScale = new Vector3(1, 1, 1);

			// The title is split at 『. Text before the first 『 goes to NumberLabel, and text up to
			// any second 『 goes to TitleLabel with 『 put back. For example, "No.3『Hello』" gives
			// "No.3" and "『Hello』". Each title needs at least one 『, since title[1] is read.
			string[] title = elem["title"].ToString().Split(new string[]{"『"},System.StringSplitOptions.None);

			gridChildObject.transform.FindChild("NumberLabel").GetComponent<UILabel>().text = title[0];
			gridChildObject.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = "『" + title[1];

			//オブジェクトのスケールが18を超過していたらスケールを18に固定する
			if (gridChildObject.transform.FindChild("TitleLabel").transform.localScale.x > 18)
			{
				gridChildObject.transform.FindChild("TitleLabel").transform.localScale = new Vector3(18, 18, 1);
			}
			//開放済みボイスの場合は、NEWマークは非表示
			if(Convert.ToBoolean(elem["is_having"]) && Convert.ToBoolean(elem["open_flag"]))
			{
				// The NEW mark is hidden only for an owned, opened voice whose id is not in
				// mVoiceAlbumIdList; every other entry keeps it.
				if(!mVoiceAlbumIdList.ContainsKey(Convert.ToInt32(elem["m_voice_album_id"])))
				{
					gridChildObject.transform.FindChild("NewImage").gameObject.SetActive(false);
				}
			}

			/** ボタンが押された時の処理 */
			gridChildObject.GetComponent<GridButtonStatus>().setTarget(this.gameObject, "OnClickButton");

			/** API等取得データをセットする. */
			gridChildObject.GetComponent<GridButtonStatus>().setIDictionary(elem);
		});
	}

	/** 共通クリック呼び出し処理 */
	void OnClickButton(GridButtonStatus elem) {
		/** クリック時の処理の為、GridButtonStatus から GameObjectもらって反応する */
		m_voice_album_id = Convert.ToInt32(elem.dictionary["m_voice_album_id"]);

		// An owned voice is played and the BGM is swapped for the playing panel; for a voice not
		// owned, its condition_message is shown in the popup.
		if(Convert.ToBoolean(elem.dictionary["is_having"]))
		{
			voiceAudioFileManager.OnAlbumVoice(elem.dictionary["voice_file_name"].ToString());
			voicePlayingPanel.SetActive(true);
			// The BGM object stays off during playback; OnVoicePlayingPanel turns it back on.
			cloneSceneBGMObject.SetActive(false);

			// 未開放
			if( ! Convert.ToBoolean(elem.dictionary["open_flag"]) )
			{
				//未開放ボイスのアルバムID格納
				if(!mVoiceAlbumIdList.ContainsKey(m_voice_album_id))
				{
					Debug.Log("mVoiceAlbumIdList add !!");
					// The id is stored before the update starts, so a second tap on the same
					// unopened voice plays it without sending another update.
					mVoiceAlbumIdList[m_voice_album_id] = m_voice_album_id.ToString();

					// The update runs as its own coroutine, so playback does not wait for it; the
					// NEW mark on this button is hidden at once, not after the response.
					base.StartCoroutine(UpdateOpenFlag());
					elem.gameObject.transform.FindChild("NewImage").gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// Unity's bool check on objects also treats a destroyed popup as missing, so a new one
			// is built in that case.
			if(!PopUpMessageClone){
				PopUpMessageClone = (GameObject)Instantiate(Resources.Load(PATH_POPUPWINDOW), Vector3.zero, Quaternion.identity);
				PopUpMessageClone.layer = 0;
				PopUpMessageClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
				PopUpMessageClone.transform.localPosition = new Vector3(0, 0, -90);
				PopUpMessageClone.transform.localScale = new Vector3(1,1,1);
			}

			// The popup is reused, so its earlier label text is cleared before the new message is
			// set.
			PopUpMessageClone.SendMessage ("PULabelTextReset");
			// [BR] markers become line breaks; for example, "Clear A[BR]first" shows as two lines.
			string PopUpMessage = elem.dictionary["condition_message"].ToString().Replace("[BR]", "\n");
			PopUpMessageClone.SendMessage("PULabel",PopUpMessage);

			UILabel PULabel = PopUpMessageClone.GetComponentInChildren<UILabel>();
			if(PULabel)
			{
				// The message wraps at a line width of 580, and only the first UILabel among the
				// popup's children is changed.
				PULabel.lineWidth = 580;
			}

			// The popup's OK button is wired to call VoiceCancel on this object.
			PopUpMessageClone.SendMessage("PUOkButtonMethodSetter","VoiceCancel");
			PopUpMessageClone.SendMessage("PUOkButton", this.gameObject);
			PopUpMessageClone.SendMessage("SetSize", "Small");
			PopUpMessageClone.SendMessage("Active",true);
	    }
     }

	void VoiceCancel(){
		// Clears the tapped id; the popup object is kept for reuse.
		m_voice_album_id = 0;
		PopUpMessageClone.SendMessage("Close");
	}

	void OnVoicePlayingPanel(){

		//BGMの再開
		GameObject seManager = GameObject.Find ("SEPlayer");
		// Turning SEPlayer off and on again runs its OnDisable and OnEnable handlers once more.
		seManager.SetActive(false);
		seManager.SetActive(true);

		voicePlayingPanel.SetActive(false);
		cloneSceneBGMObject.SetActive(true);
	}

	private void GetAPIData()
	{

		// Starts the request coroutine; Start calls this once.
		base.StartCoroutine(GetAPIData_core());
	}

	/// <summary>
	/// 通信処理
	/// </summary>
	private IEnumerator GetAPIData_core()
	{
		// A clone left from an earlier request is reused and only its response is read. Otherwise
		// a new request is sent with m_chara_id and polled once per frame until it is done.
		if(!DataTranceiverPrefClone) {
			DataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
			DataTranceiver dataTranceiver = DataTranceiverPrefClone.GetComponent<DataTranceiver>();

			dataTranceiver.setApi(callApi);

			IDictionary send_data_arr = new Dictionary<string, object>();
			send_data_arr["m_chara_id"] = m_chara_id;
			dataTranceiver.setSendData(send_data_arr);
			dataTranceiver.startTranceive(false);

			while(!dataTranceiver.isDone()) {
				yield return null;
			}
		}
		if(DataTranceiverPrefClone)
		{

			IDictionary receive_data_arr = DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
			if(receive_data_arr != null) {
				if((bool)receive_data_arr["result"])
				{
					// On success the request object is destroyed and the field cleared, so
					// UpdateOpenFlag later starts with an empty slot. On failure the object is
					// kept and only ERROR_CODE is logged.
					Destroy(DataTranceiverPrefClone);
					DataTranceiverPrefClone = null;

					downloadFlag = false;

					if(receive_data_arr["voice_album_type1_list"] != null)
					{
						tab0List = (IList)receive_data_arr["voice_album_type1_list"];
						// Each list is downloaded to completion before the next begins, type1
						// before type2.
						yield return StartCoroutine(VoiceDownload(tab0List));
					}
					if(receive_data_arr["voice_album_type2_list"] != null)
					{
						tab1List = (IList)receive_data_arr["voice_album_type2_list"];
						yield return StartCoroutine(VoiceDownload(tab1List));
					}

					// StartAudioFilesLoad runs once, and only when at least one file was fetched
					// from either list; with no owned voices it is skipped.
					if(downloadFlag)
					{
						voiceAudioFileManager.StartAudioFilesLoad();
					}
				} else {
					Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);
				}
				//デフォルトをタブ０へ設定する
				OnClickTab0Button();

				receive_data_arr = null;
			}
		}

		yield return null;
	}

	/// <summary>
	/// Voiceリストのダウンロード処理を行います.
	/// </summary>
	/// <returns>The download.</returns>
	/// <param name="list">List.</param>
	private IEnumerator VoiceDownload(IList list)
	{

		// Walks the list in order and fetches each owned file one at a time. downloadingFlag is
		// raised before each GetVoiceAlbumFile, and the loop then waits a frame at a time until
		// the flag is false again.
		int count = 0;
		int listCount = list.Count;
		for (int i = 0; i < listCount; i++) 
		{
			// Entries are cast to the generic IDictionary<string, object> here, while AddList
			// reads the same entries through the non-generic IDictionary.
			IDictionary<string, object> data = (IDictionary<string, object>)list[i];
			
			bool isHaving = Convert.ToBoolean(data["is_having"]);

			if(isHaving)
			{
				voiceAudioFileManager.downloadingFlag = true;
				string voiceFileName = Convert.ToString(data["voice_file_name"]);
				StartCoroutine(voiceAudioFileManager.GetVoiceAlbumFile(voiceFileName, m_chara_id));
				while(voiceAudioFileManager.downloadingFlag)
				{
					yield return null;
				}
				count += 1;
			}
		}
		
		// For example, 5 entries with 2 owned give 2 downloads, a count of 2 and downloadFlag
		// true; a count of 0 leaves the flag unchanged.
		if(count > 0)
		{
			downloadFlag = true;
		}
	}

	/// <summary>
	/// オープンフラグの更新通信
	/// </summary>
	private IEnumerator UpdateOpenFlag()
	{
		// Copied before the first yield, which runs synchronously inside StartCoroutine, so later
		// taps do not change the id sent.
		int voice_album_id = m_voice_album_id;
		// Waits for any request still in flight, such as the list request or an earlier update,
		// then destroys it whatever its result.
		while(DataTranceiverPrefClone && !DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()) {
			yield return null;
		}
		if(DataTranceiverPrefClone) {
			Destroy(DataTranceiverPrefClone);
			DataTranceiverPrefClone = null;
		}
		DataTranceiver dataTranceiver = null;
		if(!DataTranceiverPrefClone) {
			// The new request sends only m_voice_album_id to voice_collection_update_api and is
			// polled once per frame.
			DataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
			dataTranceiver = DataTranceiverPrefClone.GetComponent<DataTranceiver>();

			dataTranceiver.setApi("voice_collection_update_api");

			IDictionary send_data_arr = new Dictionary<string, object>();
			send_data_arr["m_voice_album_id"] = voice_album_id;

			dataTranceiver.setSendData(send_data_arr);
			dataTranceiver.startTranceive(false);

			while(!dataTranceiver.isDone()) {
				yield return null;
			}
		}
		if(dataTranceiver != null)
		{
			IDictionary receive_data_arr = dataTranceiver.getReceiveData();
			if(receive_data_arr != null) {
				if((bool)receive_data_arr["result"])
				{
					Destroy(dataTranceiver.gameObject);
					// Another update may have replaced the shared field while this one waited, so
					// the field is cleared only if it still points to this request's object.
					if(DataTranceiverPrefClone == dataTranceiver.gameObject) {
						DataTranceiverPrefClone = null;
					}
				}
				else
				{
					// A failed update keeps its object; the next UpdateOpenFlag waits for it and
					// then destroys it.
					Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);
				}

				receive_data_arr = null;
			}
		}

		yield return null;
	}


}
