/*
 * Turns server responses for the closet screen into the avatar's worn-part map and a flat list of
 * owned items, then serves per-tab views of that list. ApiFinish stores the ticket count and
 * dispatches on callApi to one of three handlers, each of which starts a coroutine. Each coroutine
 * rebuilds putonItem from "puton_item", fills in base avatar parts the server did not return, and
 * pushes every layer to avatarController.SetParam. It then waits for compactClosetData to fill
 * slot 0 of convertClosetArray, a few entries per frame. GetClosetList derives tab lists from slot
 * 0 and caches them, and the isConvertFinish flags decide whether a cached list is still current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>クローゼットトップデータアクセスクラス</summary>
public class AvatarClosetTopDataAccess : BaseDataAccess
{

    /// <summary>
    /// put on item. パーツIDとアイテムが入っています。
    /// 設定されているキャラクター。
    /// </summary>
    public class PutOnItem
    {
        /// <summary>
        /// One layer of a worn part. For server items, ItemKey is the worn item id and Count is the
        /// layer's position within its part (0, 1, 2…). For base avatar layers, ItemKey comes from
        /// SelfBaseAvatar and Count is always 1.
        /// </summary>
        public PutOnItem(){}

        /// <summary>アイテムキー</summary>
        public int ItemKey { set; get; }

        /// <summary>パーツディレクトリパス</summary>
        public string PartsSaveDirPath { set; get; }

        /// <summary>レイヤー名</summary>
        public string LayerName { set; get; }

        /// <summary>パーツID</summary>
        public int PartsId { set; get; }

        /// <summary>並び順</summary>
        public int Count { set; get; }
    }

    /// <summary>クローゼット。ユーザーの持ち物データ。</summary>
    public class Closet
    {
        /// <summary>
        /// One owned item built by compactClosetData from the upper-case keys of a "closet" entry;
        /// that method never assigns Url, so it stays null.
        /// </summary>
        public Closet(){}

        /// <summary>持ち物ID。装着中等見た目が違うもの同じアバターに対し、固有に割り当てられているID</summary>
        public int ItemKey { set; get; }

        /// <summary>クローゼットID。ユーザに対して固有に割り当てられているID</summary>
        public int[] ClosetItemKey { set; get; }

        /// <summary>所有数</summary>
        public int TotalCount { set; get; }

        /// <summary>装着中フラグ 0：未装着 1：装着中</summary>
        public bool IsPutOn { set; get; }

        /// <summary>カテゴリ変更可能な数</summary>
        public int AvailableCount { set; get; }

        /// <summary>カテゴリー</summary>
        public int CategoryId { set; get; }

        /// <summary>パーツID</summary>
        public int PartsId { set; get; }

        /// <summary>名称</summary>
        public string Name { set; get; }

        /// <summary>画像のURL</summary>
        public string Url { set; get; }

        /// <summary>魅力度</summary>
        public int Charm { set; get; }
    }
    
    /// <summary>
    /// Passed as the length limit to CheckEllipsisText before the dropped item's name goes into the
    /// completion popup.
    /// </summary>
    private const int MaxCharacterNum = 16;
	/// <summary>
	/// {0} receives the shortened PopupAvatarName and {1} receives PopupAvatarNum.
	/// </summary>
	private const string TextFormatDropComplete = "{0}を{1}つ捨てました";

    // キャラクター。
    private AvatarController avatarController;

    // リストコントローラー
    private SelfAvatarListController listController;

	// 装着中の持ち物情報
    private Dictionary<string, Dictionary<string, PutOnItem>> putonItem;
    /// <summary>
    /// Keyed first by parts id string and then by layer name. Every handler replaces it with a new
    /// dictionary, so a reference taken earlier keeps the old contents.
    /// </summary>
    public Dictionary<string, Dictionary<string, PutOnItem>> PutonItem
    {
        get
        {
            return putonItem;
        }
    }

    /// <summary>
    /// Closet entries converted before compactClosetData yields a frame. With 250 entries and 100,
    /// it yields after 100 and 200 and finishes in the third frame; with 0 or less the counter
    /// never matches and it never yields.
    /// </summary>
    [SerializeField]
    private int convertDataPerFrame = 100; 

	// ポップアップで表示する捨てる持ち物の名前と数
    public string PopupAvatarName { get; set; }
    /// <summary>
    /// Set by the caller before the delete call; DisplayCompletePopup shows the popup only when the
    /// name is non-empty and this is non-zero.
    /// </summary>
    public int PopupAvatarNum { get; set; }

	// ポップアップウィンドゥのゲームオブジェクト
	private GameObject PopUpWindowClone;

    /// <summary> 持ち物数表示用ゲームオブジェクト </summary>
    private GameObject numberOfPossessions;
    /// <summary> 持ち物数 </summary>
    private string possessions;
    /// <summary> 最大持ち物数 </summary>
    private string maxPossessions;
    
    /**************************************************
     * 
     *                リストデータ一時保管
	 * 
	 **************************************************/
    private ConvertCloset[] convertClosetArray = new ConvertCloset[7];

    /// <summary>
    /// クローゼットアバターのコントローラープロパティ
    /// </summary>
    public AvatarController AvatarController
    {
        // Write-only, and it must be set before any response arrives, because every handler and
        // GetPutOnList dereference avatarController.
        set
        {
            avatarController = value;
        }
    }

    /// <summary>
    /// 自アバターリストコントローラープロパティ
    /// </summary>
    public SelfAvatarListController ListController
    {
        // An auto-property with a private getter, separate from the listController field.
        private get;
        set;
    }

    /// <summary>
    /// コンバート用変数構造体
    /// </summary>
    private class ConvertCloset
    {
        /// <summary>
        /// Slot 0 of convertClosetArray holds the full converted list, and slot (int)tab holds that
        /// tab's filtered copy. The flag means slot 0 is fully converted or, for a tab slot, that
        /// its cache was built from a complete list.
        /// </summary>
        public bool isConvertFinish;
        public List<Closet> closetList = new List<Closet>();
    }

	private static Dictionary<string, int> wa;

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
		// The handlers later write "count/max" into this object's "Label" child, so an object with
		// this name must exist in the scene. The popup is created up front.
		numberOfPossessions = GameObject.Find ("NumberOfPossessions");
		instantiatePopUpWindow ();
    }

	/// <summary>
	/// API通信終了時の処理
	/// </summary>
	/// <param name='receiveData'>通信で返ってきた値</param>
	protected override void ApiFinish(IDictionary receiveData)
	{

        // A null response is ignored completely, including the ticket count.
        if (receiveData != null )
        {
            //サーバー側で増減された所持チケット数取得(クローゼット内用)
            PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveData["ticket_count"]));
            // callApi names the call that produced this response; other names only update the
            // ticket count.
            switch (callApi)
            {
                case "avatar_closet_lists_api":
                    //通信成功時の処理
                    processClosetListsApi(receiveData);
                    break;
                case "avatar_closet_delete_api":
                    //通信成功時の処理
                    DisplayCompletePopup();
                    // The popup is shown before the list rebuild starts, so its text uses the
                    // values set before the call.
                    processDropListApi(receiveData);
                    break;
                case "avatar_closet_change_all_api":
                    // キャラ一括装着解除APIを実行した場合。
                    resetClosetList(receiveData);
                    break;
            }
        }
    }

	/// <summary>
	/// ポップアップで完了表示を出す。
	/// </summary>
	private void DisplayCompletePopup()
	{
		// SetDestroyPopupTime destroys the popup and nulls the field, so a second delete needs a
		// fresh instance.
		if(!PopUpWindowClone) instantiatePopUpWindow ();

        // The name is shortened before the emptiness check, so the check applies to the shortened
        // text.
        PopupAvatarName = CommonUtility.GetInstance().CheckEllipsisText(PopupAvatarName, MaxCharacterNum);
		if(!string.IsNullOrEmpty(PopupAvatarName) && PopupAvatarNum != 0)
		{
            PopUpWindowClone.SendMessage("PULabel", string.Format(TextFormatDropComplete, PopupAvatarName, PopupAvatarNum));
			PopUpWindowClone.SendMessage("SetSize", "XSmall");
			PopUpWindowClone.SendMessage("Active", true);
			// Closes and destroys this popup instance after two seconds.
			StartCoroutine(SetDestroyPopupTime(2.0f));
			PopUpWindowClone.SendMessage("SetWallActive", false);
		}
	}

	/// <summary>
	/// ポップアップウィンドゥのインスタンス化。
	/// </summary>
	private void instantiatePopUpWindow()
	{
		// Creates the popup only when none exists. It is placed under "Anchor" at local z −400
		// with unit scale, so an object named Anchor must exist in the scene.
		if (!PopUpWindowClone){
			PopUpWindowClone = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"),
					Vector3.zero, Quaternion.identity) as GameObject;
			PopUpWindowClone.layer = 0;
			PopUpWindowClone.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			PopUpWindowClone.transform.localPosition = new Vector3 (0, 0, -400);
			PopUpWindowClone.transform.localScale = new Vector3 (1, 1, 1);
		}
	}

    /// <summary>
    /// キャラ一括装着解除APIを実行した場合の処理。
    /// </summary>
    /// <param name="receiveData">Receive data.</param>
    private void resetClosetList(IDictionary receiveData)
    {
        StartCoroutine(SyncResetClosetList(receiveData));
    }

    private IEnumerator SyncResetClosetList(IDictionary receiveData)
    {
        // Clears all worn state first, so parts the server omits end up unworn or set to base
        // parts.
        avatarController.AllResetIsPutData ();

        //PlayerPrefesにキャラが"IsPutDictionary"内に居ない場合。
        Dictionary<string, string> putonItems = avatarController.IsAppliPutDictionary;
        // Stores each part currently in IsAppliPutDictionary in PlayerPrefs as
        // "selfAvatarPartsId_<partsId>" = item key.
        foreach (string partsId in putonItems.Keys) {
            int itemKey = System.Convert.ToInt32 (putonItems [partsId]);
            string playerPrefabKey = "selfAvatarPartsId_" + partsId;
            PlayerPrefs.SetInt (playerPrefabKey, itemKey);
        }
        // Zeroes the key of every part id from 1 to Count−1 that is absent from the dictionary.
        // With Count 8, ids 1–7 are checked; id 0 is never written.
        for (int nullPartsId = 1; nullPartsId < AvatarConfig.SelfAvatarPartsId.Count; nullPartsId++) {
            string playerPrefabPartsId = "selfAvatarPartsId_" + nullPartsId.ToString ();
            if (!putonItems.ContainsKey (nullPartsId.ToString ())) {
                PlayerPrefs.SetInt (playerPrefabPartsId, 0);
            }

        }

        //着用中キャラクターのパーツセット。
        IDictionary receiveItemData = null;
        if (receiveData ["puton_item"] != null) {
            receiveItemData = (IDictionary)receiveData ["puton_item"];

            //ゲームアバターのパラメータ取得。取得したパラメータを他シーンの引数にする為、staticなクラスに保管
            avatarController.PutonParam (receiveItemData);

            //パラメーター詰め替え
            int count = 0;
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>> ();
            AotSafe.ForEach(receiveItemData.Keys, (string partsId) => {

                Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem> ();
                string putonItemId = (string)receiveItemData [partsId];
                IList layerName = AvatarConfig.SelfAvatarPartsId [System.Convert.ToInt32 (partsId)];
                AotSafe.ForEach(layerName, (string setLayerName) => {
                    string saveDirPath = "/SelfItems/" + putonItemId + "/Parts/";
                    PutOnItem putItem = new PutOnItem ();
                    putItem.ItemKey = System.Convert.ToInt32 (putonItemId);
                    putItem.PartsSaveDirPath = saveDirPath;
                    putItem.LayerName = setLayerName;
                    putItem.PartsId = System.Convert.ToInt32 (partsId);
                    putItem.Count = count;

                    // This handler passes false as the second argument; the other two handlers
                    // pass true.
                    avatarController.SetParam (putItem, false);
                    // Add throws if a part's configured layer list names the same layer twice.
                    layerItemData.Add (setLayerName, putItem);
                    count++;
                });

                putonItem.Add (partsId, layerItemData);
                count = 0;
            
            });

        } else {
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>> ();
        }

        //基本アバターセット
        AotSafe.ForEach(AvatarConfig.SelfBaseAvatar.Keys, (string basePartsId) => {
            Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem> ();

            //装着中JSONに基本アバター装着データを生成する。
            if (!putonItem.ContainsKey (basePartsId)) {

                int _itemKey = System.Convert.ToInt32 (basePartsId);
                int _partsId = AvatarConfig.SelfBaseAvatar [basePartsId];
                string _saveDirPath = "/SelfItems/" + _partsId + "/Parts/";

                IList _layerName = AvatarConfig.SelfAvatarPartsId [_itemKey];
                for (int i = 0; i < _layerName.Count; ++i) {
                    PutOnItem putItem = new PutOnItem ();
                    putItem.ItemKey = _partsId;
                    putItem.PartsSaveDirPath = _saveDirPath;
                    putItem.LayerName = _layerName [i].ToString ();
                    putItem.PartsId = _itemKey;
                    putItem.Count = 1;

                    avatarController.SetParam (putItem, false);

                    layerItemData.Add (putItem.LayerName, putItem);
                }

                putonItem.Add (basePartsId, layerItemData);
            
            } 

        });

        // Waits until the closet list is fully converted so that ReloadDisplayList reads the
        // complete list and not a partial one.
        yield return StartCoroutine (compactClosetData ((IDictionary)receiveData ["closet"], (IDictionary)receiveItemData));

        // Requires an AvatarClosetTopController on the same GameObject.
        gameObject.GetComponent<AvatarClosetTopController> ().ReloadDisplayList ();


    }

	private void processDropListApi(IDictionary receiveData)
	{
		StartCoroutine(SyncProcessDropListApi(receiveData));
	}

	/// <summary>
	/// キャラクターデータを整形する
	/// </summary>
	/// <returns>The closet list.</returns>
	private IEnumerator SyncProcessDropListApi(IDictionary receiveData)
	{

		// 装着アイテムをいったん全て取り外す
		avatarController.AllResetIsPutData ();

        // Collects every layer that is worn after the drop; the removal pass below clears the
        // texture of every configured layer not in this list.
        List<string> putonLayerNames = new List<string> ();
		//着用中キャラクターのパーツセット。
		IDictionary receiveItemData = null;
		if( receiveData["puton_item"] != null)
		{
			receiveItemData = (IDictionary)receiveData["puton_item"];

			//ゲームアバターのパラメータ取得。取得したパラメータを他シーンの引数にする為、staticなクラスに保管
			avatarController.PutonParam(receiveItemData);

			//パラメーター詰め替え
			int count = 0;
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>>();
            AotSafe.ForEach(receiveItemData.Keys, (string partsId) =>
			{
				Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem>();
				string putonItemId = (string)receiveItemData[partsId];
				IList layerName = AvatarConfig.SelfAvatarPartsId[System.Convert.ToInt32(partsId)];
                AotSafe.ForEach(layerName, (string setLayerName) =>
				{
					string saveDirPath = "/SelfItems/" + putonItemId + "/Parts/";
					PutOnItem putItem = new PutOnItem();
					putItem.ItemKey = System.Convert.ToInt32(putonItemId);
					putItem.PartsSaveDirPath = saveDirPath;
					putItem.LayerName = setLayerName;
					putItem.PartsId = System.Convert.ToInt32(partsId);
					putItem.Count = count;

					avatarController.SetParam(putItem, true);
					layerItemData.Add(setLayerName, putItem);
					// Server layers are added only once, while base layers below are appended
					// directly; a repeated name only repeats a Contains match.
					if (!putonLayerNames.Contains (setLayerName)) {
						putonLayerNames.Add (setLayerName);
					}
					count++;
				});


				putonItem.Add(partsId, layerItemData);
				count = 0;

			});

		}else{
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>>();
		}

		//基本アバターセット
        AotSafe.ForEach(AvatarConfig.SelfBaseAvatar.Keys, (string basePartsId) => {
			Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem>();

			//装着中JSONに基本アバター装着データを生成する。
			if(!putonItem.ContainsKey(basePartsId)){

				int _itemKey = System.Convert.ToInt32(basePartsId);
				int _partsId = AvatarConfig.SelfBaseAvatar[basePartsId];
				string _saveDirPath = "/SelfItems/" + _partsId + "/Parts/";

				IList _layerName = AvatarConfig.SelfAvatarPartsId[_itemKey];
                for (int i = 0; i < _layerName.Count; ++i)
                {
                    PutOnItem putItem = new PutOnItem();
                    putItem.ItemKey = _partsId;
                    putItem.PartsSaveDirPath = _saveDirPath;
                    putItem.LayerName = _layerName[i].ToString();
                    putItem.PartsId = _itemKey;
                    putItem.Count = 1;

                    avatarController.SetParam(putItem, true);

                    layerItemData.Add(putItem.LayerName, putItem);
                    putonLayerNames.Add(putItem.LayerName);
                }
				

				putonItem.Add(basePartsId, layerItemData);
			} 

		});

        // レイヤーの削除設定
        AotSafe.ForEach(AvatarConfig.SelfAvatarPartsId.Values, (IList layerList) =>
        {
            AotSafe.ForEach(layerList, (string layerName) =>
            {
                if (!putonLayerNames.Contains(layerName))
                {
                    avatarController.RemoveTexture(layerName);
                }
            });
        });

		// Runs after the textures are removed, so the images they referenced can be freed.
		Resources.UnloadUnusedAssets ();

        //UI
        possessions = System.Convert.ToString(receiveData["avatar_item_count"]);
        // The label shows "count/max", e.g. "42/300".
        maxPossessions = System.Convert.ToString(receiveData["avatar_item_count_max"]);
        (numberOfPossessions.transform.FindChild("Label")).GetComponent<UILabel>().text = possessions + "/" + maxPossessions;

        yield return StartCoroutine(compactClosetData ((IDictionary)receiveData ["closet"], (IDictionary)receiveItemData));

        gameObject.GetComponent<AvatarClosetTopController>().ReloadDisplayList();
    }

	private void processClosetListsApi(IDictionary receiveData)
	{
		// Runs on a first load of the screen; unlike the drop handler, it removes no textures.
		StartCoroutine(SyncProcessClosetListsApi(receiveData));
	}

	private IEnumerator SyncProcessClosetListsApi(IDictionary receiveData)
	{

		//着用中キャラクターのパーツセット。
		IDictionary receiveItemData = null;
		// A missing "puton_item" leaves putonItem holding only base avatar parts.
		if( receiveData["puton_item"] != null)
		{
			receiveItemData = (IDictionary)receiveData["puton_item"];

			//ゲームアバターのパラメータ取得。取得したパラメータを他シーンの引数にする為、staticなクラスに保管
			avatarController.PutonParam(receiveItemData);

			//パラメーター詰め替え
			int count = 0;
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>>();
            AotSafe.ForEach(receiveItemData.Keys, (string partsId) =>
			{
				Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem>();
				string putonItemId = (string)receiveItemData[partsId];
				IList layerName = AvatarConfig.SelfAvatarPartsId[System.Convert.ToInt32(partsId)];
                AotSafe.ForEach(layerName, (string setLayerName) =>
				{
					string saveDirPath = "/SelfItems/" + putonItemId + "/Parts/";
					PutOnItem putItem = new PutOnItem();
					putItem.ItemKey = System.Convert.ToInt32(putonItemId);
					putItem.PartsSaveDirPath = saveDirPath;
					putItem.LayerName = setLayerName;
					putItem.PartsId = System.Convert.ToInt32(partsId);
					putItem.Count = count;

					avatarController.SetParam(putItem, true);
					layerItemData.Add(setLayerName, putItem);
					count++;
				});


				putonItem.Add(partsId, layerItemData);
				count = 0;

			});

		}else{
            putonItem = new Dictionary<string, Dictionary<string, PutOnItem>>();
		}

		//基本アバターセット
        AotSafe.ForEach(AvatarConfig.SelfBaseAvatar.Keys, (string basePartsId) => {

			Dictionary<string, PutOnItem> layerItemData = new Dictionary<string, PutOnItem>();

			//装着中JSONに基本アバター装着データを生成する。
			if(!putonItem.ContainsKey(basePartsId)){

				int _itemKey = System.Convert.ToInt32(basePartsId);
				int _partsId = AvatarConfig.SelfBaseAvatar[basePartsId];
				string _saveDirPath = "/SelfItems/" + _partsId + "/Parts/";

				IList _layerName = AvatarConfig.SelfAvatarPartsId[_itemKey];
				for (int i = 0; i < _layerName.Count; ++i)
				{
					PutOnItem putItem = new PutOnItem();
					putItem.ItemKey = _partsId;
					putItem.PartsSaveDirPath = _saveDirPath;
					putItem.LayerName = _layerName[i].ToString();
					putItem.PartsId = _itemKey;
					putItem.Count = 1;

					avatarController.SetParam(putItem, true);

					layerItemData.Add(putItem.LayerName, putItem);
				}

				putonItem.Add(basePartsId, layerItemData);
			} 

		});

        //UI
        possessions = (string)receiveData["avatar_item_count"];
        maxPossessions = (string)receiveData["avatar_item_count_max"];
        (numberOfPossessions.transform.FindChild("Label")).GetComponent<UILabel>().text = possessions + "/" + maxPossessions;

        yield return StartCoroutine(compactClosetData ((IDictionary)receiveData ["closet"], (IDictionary)receiveItemData));
     
        // Convert.ToBoolean yields false for a null value, so the button stays in its current
        // state when the key is missing.
        bool _dalsanixEntryFlg = System.Convert.ToBoolean((receiveData["dalsanix_entry"]));
        if(_dalsanixEntryFlg){
            var _anchor = GameObject.Find("Anchor").gameObject;
            (_anchor.transform.FindChild("DalsanixMypageButton")).gameObject.SetActive(true);
        }

		// After a first load the whole list is displayed, while the drop and reset handlers call
		// ReloadDisplayList.
		gameObject.GetComponent<AvatarClosetTopController>().DisplayAllList();

	}

	/// <summary>
	/// クローゼットデータをリストに変換する
	/// </summary>
	private IEnumerator compactClosetData(IDictionary setClosetData, IDictionary setPutOnData)
	{
		// Only slot 0 is allocated here; tab slots are allocated lazily in GetClosetList.
		if (convertClosetArray [0] == null) {
			convertClosetArray [0] = new ConvertCloset();
		}
		// Clears the flag on every allocated slot, so no tab cache is reused until it is rebuilt
		// from the new list.
		InitConvertClosetArray ();
		// A new list replaces the old one, so a GetClosetList call made mid-conversion sees only
		// the entries added so far and does not cache its result.
		convertClosetArray [0].closetList = new List<Closet> ();


		//クローゼットデータセット
        if ( setClosetData == null || setClosetData.Count == 0 ) {
			convertClosetArray[0].isConvertFinish = true;
            yield break;
        }

		int counter = 0;
        foreach (string key in setClosetData.Keys)
        {

			// Each value must be a dictionary; a value of any other type throws
			// InvalidCastException.
			IDictionary clsData = (IDictionary)setClosetData[key];

			Closet cls = new Closet();
			cls.ItemKey = System.Convert.ToInt32(clsData["KEY"]);

			IList closetItemKey = (IList) clsData["CLOSET_ITEM_KEY"];
			
			// The server's key list becomes an int array; an empty list gives an empty array
			// rather than null.
			if ( closetItemKey.Count > 0 ) {
				int[] closetItemKeys = new int[closetItemKey.Count];
				for ( int i=0; i<closetItemKey.Count; i++ ) {
					closetItemKeys[i] = System.Convert.ToInt32(closetItemKey[i]);
				}
				cls.ClosetItemKey = closetItemKeys;
			} else {
				cls.ClosetItemKey = new int[]{};
			}
			
			cls.TotalCount = System.Convert.ToInt32(clsData["TOTAL_COUNT"]);
			// Only a value of exactly 1 marks the item as worn; 0, 2 or null all give false.
			cls.IsPutOn = ( System.Convert.ToInt32(clsData["IS_PUTON"]) == 1 ) ? true : false;
			cls.AvailableCount = System.Convert.ToInt32(clsData["AVAILABLE_COUNT"]);
			cls.CategoryId = System.Convert.ToInt32(clsData["CATEGORY_ID"]);
            cls.PartsId = System.Convert.ToInt32(clsData["PARTS_ID"]);
			cls.Name = System.Convert.ToString(clsData["NAME"]);
			cls.Charm = System.Convert.ToInt32(clsData["CHARM"]);
			convertClosetArray[0].closetList.Add(cls);

          

            counter++;

			// The yield comes after the Add, so every entry converted before a pause is already
			// visible in the list.
			if(counter == convertDataPerFrame) {
				counter = 0;
				yield return null;
			}
		}

		// Reached only after every key has been converted; this is what allows tab lists to be
		// cached.
		convertClosetArray[0].isConvertFinish = true;
		
	}

	private void InitConvertClosetArray()
	{
		foreach (ConvertCloset closet in convertClosetArray) {
			if(closet != null) {
				closet.isConvertFinish = false;
			}
		}
	}
		
	/// <summary>捨てるボタンで破棄完了したとき。画面中心にポップアップを出して、2秒後に消す。</summary>
	IEnumerator SetDestroyPopupTime(float timeLeft)
	{
		// Closes the popup, destroys it and nulls the field, so the next DisplayCompletePopup
		// builds a new one.
		yield return new WaitForSeconds(timeLeft);
		PopUpWindowClone.SendMessage("Close");
		Destroy(PopUpWindowClone);
		PopUpWindowClone = null;
	}
		
	/// <summary>
	/// リストを見えるように加工する。
	/// </summary>
	/// <returns>The closet list.</returns>
	/// <param name="setTabState">Set tab state.</param>
	public List<Closet> GetClosetList(SelfAvatarListController.TabState setTabState)
	{
		// (int)setTabState indexes the seven-slot array, and slot 0 is reserved for the full list.
		if (convertClosetArray [(int)setTabState] == null) {
			convertClosetArray[(int)setTabState] = new ConvertCloset();
		}
		// An empty full list returns null rather than an empty list, so callers must handle null.
		if(convertClosetArray[0].closetList.Count <= 0) {
			return null;
		}
		// Reuses a cached list only when both the full list and that tab's cache are complete.
		// PutOn is always recomputed because it depends on avatarController's current worn state.
		if (setTabState != SelfAvatarListController.TabState.PutOn && convertClosetArray [0].isConvertFinish && convertClosetArray [(int)setTabState].isConvertFinish) {
			return convertClosetArray [(int)setTabState].closetList;
		}
		List<Closet> retClosetList = null;
		switch (setTabState) {
			case SelfAvatarListController.TabState.Beauty:
				retClosetList = GetBeautyTypeList ();
				break;
		case SelfAvatarListController.TabState.Clothes:
			retClosetList = GetClothesTypeList ();
			break;
		case SelfAvatarListController.TabState.Goods:
			retClosetList = GetGoodsTypeList ();
			break;
		case SelfAvatarListController.TabState.Mission:
			retClosetList = GetMissionTypeList ();
			break;
		case SelfAvatarListController.TabState.Shoes:
			retClosetList = GetShoesTypeList ();
			break;
		case SelfAvatarListController.TabState.PutOn:
			retClosetList = GetPutOnList ();
			break;
		// An unlisted tab stores and returns null.
		default:
			break;
		}
		convertClosetArray [(int)setTabState].closetList = retClosetList;
		// A result computed while conversion is still running stays unflagged, so the next call
		// rebuilds it from the longer list.
		if (convertClosetArray [0].isConvertFinish) {
			convertClosetArray [(int)setTabState].isConvertFinish = true;
		}
		return retClosetList;
	}

	/// <summary>
	/// ビューティーリストを取得する
	/// </summary>
	/// <returns>ビューティーリスト</returns>
	private List<Closet> GetBeautyTypeList ()
	{
		// Each category tab keeps a fixed set of two or three category ids, so an item whose id is
		// in no set appears only in PutOn.
		List<Closet> closetList = new List<Closet> ();
		List<Closet> targetList = convertClosetArray [0].closetList;
		foreach(var closet in targetList) {
			if(closet.CategoryId == 3 || closet.CategoryId == 8)
			{
				closetList.Add(closet);
			}
		}

		return closetList;
	}

	/// <summary>
	/// クローズリストを取得する
	/// </summary>
	/// <returns>クローズリスト</returns>
	private List<Closet> GetClothesTypeList ()
	{
		List<Closet> closetList = new List<Closet> ();
		List<Closet> targetList = convertClosetArray [0].closetList;
		foreach(var closet in targetList) {
			if(closet.CategoryId == 2 || closet.CategoryId == 7)
			{
				closetList.Add(closet);
			}
		}
		
		return closetList;
	}

	/// <summary>
	/// グッツリストを取得する
	/// </summary>
	/// <returns>グッツリスト</returns>
	private List<Closet> GetGoodsTypeList ()
	{
		List<Closet> closetList = new List<Closet> ();
		List<Closet> targetList = convertClosetArray [0].closetList;
		foreach (var closet in targetList) {
			if (closet.CategoryId == 5 || closet.CategoryId == 10) {
				closetList.Add (closet);
			}
		}
		return closetList;
	}

	/// <summary>
	/// シューズリストを取得する
	/// </summary>
	/// <returns>シューズリスト</returns>
	private List<Closet> GetShoesTypeList ()
	{
		List<Closet> closetList = new List<Closet> ();
		List<Closet> targetList = convertClosetArray [0].closetList;
		foreach(var closet in targetList) {
			if(closet.CategoryId == 4 || closet.CategoryId == 9)
			{
				closetList.Add(closet);
			}
		}
		
		return closetList;
	}

	/// <summary>
	/// その他のリストを取得する
	/// </summary>
	/// <returns>その他のリスト</returns>
	private List<Closet> GetMissionTypeList ()
	{
		List<Closet> closetList = new List<Closet> ();
		List<Closet> targetList = convertClosetArray [0].closetList;
		foreach(var closet in targetList) {
			if(closet.CategoryId == 17 || closet.CategoryId == 18 || closet.CategoryId == 20)
			{
				closetList.Add(closet);
			}
		}
		
		return closetList;

	}


	/// <summary>
	/// 装着中リストを取得する
	/// </summary>
	/// <returns>装着中リスト</returns>
	private List<Closet> GetPutOnList ()
	{
        List<Closet> closetList = new List<Closet>();
        List<Closet> targetList = convertClosetArray[0].closetList;
        foreach (var closet in targetList)
        {
			// An item counts as worn when its ItemKey, as a string, is one of the values in
			// IsAppliPutDictionary; the match is by value, not by parts id key.
			if(avatarController.IsAppliPutDictionary.ContainsValue(closet.ItemKey.ToString()))
			{
				closetList.Add(closet);
			}
		}
			
		return closetList;
	}

	/// <summary>
	/// キャラクターデータの最大ページを取得する
	/// </summary>
	/// <param name="setTabState">Set tab state.</param>
	public int GetMaxPage(SelfAvatarListController.TabState setTabState)
	{
		int nMaxPage;

		// Returns the zero-based index of the last page: count divided by the page size, minus one
		// on an exact multiple. With a page size of 10, 25 items give 2, 20 items give 1, and 0
		// items give 0. GetClosetList must have allocated the tab's slot first.
		nMaxPage = (convertClosetArray [(int)setTabState].closetList.Count / SelfAvatarListController.DISPLAY_THAMB_NUMBER);
		if (convertClosetArray [(int)setTabState].closetList.Count != 0 && convertClosetArray [(int)setTabState].closetList.Count % SelfAvatarListController.DISPLAY_THAMB_NUMBER == 0) {
			nMaxPage--;
		}
		return nMaxPage;
	}

}
