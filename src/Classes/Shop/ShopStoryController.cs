/*
 * Runs the story shop tab. It fetches the series list from the server and builds one container per
 * series. When the player taps a series, that container moves to a fixed slot and the series'
 * stories are fetched into a scroll list. It also handles the play, purchase and purchase-result
 * popups for individual stories. Every request goes through ExecuteAPI, whose callback starts a
 * coroutine that builds UI or processes a purchase. One popup window is reused for every dialog,
 * and the selection fields carry the chosen series and story from the confirm popup through the
 * purchase request to its result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Shop.Story;

namespace Shop
{
	/// <summary>
	/// ストーリーショップのコントローラークラス
	/// </summary>
	public class ShopStoryController : BaseDataAccess
	{
		// ストーリー再生確認テキスト
		private const string TEXT_STOPY_PLAY = "再生しますか？";
		// ストーリー購入確認テキスト
		private const string TEXT_BUY_CONFIRM_FRONT = "を　　";
		/// <summary>
		/// Appended after the price in the purchase confirm text; TEXT_BUY_CONFIRM_FRONT is read
		/// only for its first character, in the fallback pay-type branch of OpenBuyConfirmPopUp.
		/// </summary>
		private const string TEXT_BUY_CONFIRM_BACK = "で本当に購入しますか？";
		// ストーリー再生通貨足りない確認テキスト
		private const string TEXT_ERROR_TEXT = "が不足しています";
		// その他のエラーテキスト
		private const string TEXT_ERROR_TOP = "通信エラー\nトップに戻ります";
		// 購入後ポップアップテキスト
		private const string TEXT_BUY_RESULT = "\nを購入しました!\nストーリーアルバム＞販売\nに保存されたよ♪";
		// シリーズ販売期間外
		private const string TEXT_DISPLAY_FALSE = "期間外のため表示できません";
		/// <summary>
		/// Shown only after the server rejects a purchase and the series end date has passed, while
		/// TEXT_DISPLAY_FALSE covers the same date check made before a request is sent.
		/// </summary>
		private const string TEXT_BUY_FALSE     = "販売期間外のため購入できません";

		// 真エンドクリアしていない場合
		private const string TEXT_FES_ROUTE_NOT_CLEAR = "をクリアすると購入できるようになります。";

		// お知らせ番組構成置換名
		private const string NAME_LABEL_SERIES_TITLE = "SeriesTitle";
		/// <summary>
		/// Child names looked up with FindChild inside the ShopStoryBuyConfirm prefab, which the
		/// confirm, result and not-cleared popups all instantiate.
		/// </summary>
		private const string NAME_LABEL_STORY_TITLE  = "StoryTitle";
		private const string NAME_LABEL_TEXT         = "Text";
		private const string NAME_SPRITE_ICON        = "Icon";

		// PrefsのデフォルトID
		private const int DEFAULT_ID = -1;
		// シリーズタブの最大保存数
		private const int SERIES_COUNT_MAX = 10;

		/// <summary>
		/// Created on first use by GetPopUp and then reused; each later GetPopUp call resets its
		/// label and closes it before the caller configures it again.
		/// </summary>
		private GameObject popUpWindow;            // スタンダードポップアップ

		#region Tab

		[SerializeField]
		private UISprite spriteTabBackground;      // タブ背景画像
		[SerializeField]
		private GameObject objectTab;              // タブゲームオブジェクト

		#endregion

		#region Member

		/// <summary>
		/// Keys are series IDs as strings, which BuildSeriesList turns into ints with int.Parse, so
		/// a non-numeric key would throw there.
		/// </summary>
		private IDictionary seriesList;            // シリーズリスト
		private IList       storyList;             // ストーリーリスト
		[SerializeField]
		private UIGrid      seriesGrid;            // シリーズグリッド
		[SerializeField]
		private UIGrid      storyGrid;             // ストーリーグリッド
		[SerializeField]
		private GameObject  lineObject;            // 区切り線オブジェクト
		/// <summary>
		/// Story rows are built in this list by its Initialize coroutine; SendRequestStoryList
		/// resets its local position to OffSetStoryGrid before each story request.
		/// </summary>
		[SerializeField]
		private UIScrollList scrollList;           // スクロールバー (Clipping.png に設定しているのを使う)

		/// <summary>
		/// Index into panelArray, written only by SwitchPanel.
		/// </summary>
		private State       state;
		/// <summary>
		/// Set before the story request so BuildStoryList and the popups can read series_title;
		/// cleared when the series list is reloaded.
		/// </summary>
		private IDictionary selectSeriesData;      // 選択中シリーズのデータ
		private Transform   selectSeriesObject;    // タップされた中でのシリーズオブジェクト
		/// <summary>
		/// Sent as m_story_shop_series_id with each purchase and copied into AppData before a story
		/// is played.
		/// </summary>
		private int         selectSeriesId;        // 選択中シリーズのID
		[SerializeField]
		private Transform   moveTargetObject;      // 移動先オブジェクト
		private IDictionary selectStoryData;       // 選択中ストーリーのデータ
		/// <summary>
		/// Row that opened the confirm popup; ContinuePopUp reinitialises it after a successful
		/// purchase and then clears it.
		/// </summary>
		private GameObject  currentObject;         // 購入したInstance
		/// <summary>
		/// Reset at the start of ConvertSetStoryData and set when it finishes; BuildStoryList waits
		/// on it together with isMoveDone.
		/// </summary>
		private bool        isConvertFinish = false;// ストーリーデータの変換が終わったか
		/// <summary>
		/// Taken from stock_count on a successful purchase and consumed by CloseBuyResultPopUp.
		/// </summary>
		private int         stockCount = 0;        // ボーナスアイテムの数

		#endregion

		#region Container

		#region PanelSwitch

		/// <summary>
		/// One panel per State value, indexed by casting the enum, so State.MaxState doubles as the
		/// array size.
		/// </summary>
		[SerializeField]
		private GameObject[] panelArray = new GameObject[(int)State.MaxState];

		#endregion

		#region  SeriesContainer Position OffSet

		/// <summary>
		/// Clip range and panel position that SendRequestSeriesList restores whenever the series
		/// list is shown again.
		/// </summary>
		private readonly Vector4 OffSetSeriesClipRange = new Vector4(10f,0f,660f,350f);
		private readonly Vector3 OffSetSeriesPanel     = new Vector3(-10f,0f,0f);

		#endregion

		#region  StoryContainer Position OffSet

		/// <summary>
		/// Position the story scroll list is put back to on each story request.
		/// </summary>
		private readonly Vector3 OffSetStoryGrid = new Vector3(-10f,120f,-10f);

		#endregion

		#region PopUp Position OffSet

		/// <summary>
		/// Position of the currency icon in ErrorPopUp; the two offsets below move the title labels
		/// in the result-style popups.
		/// </summary>
		private readonly Vector3 OffSetErrorIcon        = new Vector3(-110f,45f,0f);
		private readonly Vector3 OffSetBuyResultSeriesTitle = new Vector3(0f,90f,0f);
		private readonly Vector3 OffSetBuyResultStoryTitle  = new Vector3(0f,60f,0f);

		#endregion

		#endregion

		#region Move Flag

		/// <summary>
		/// Starts true so BuildStoryList never waits on a move that has not started;
		/// MoveToTargetPosition clears it and sets it again on arrival.
		/// </summary>
		private bool isMoveDone = true;            // ストーリバー移動済み
		/// <summary>
		/// ContinuePopUp clears this before showing each bonus popup and ClosePopUp sets it, which
		/// is how the bonus popups are shown one at a time.
		/// </summary>
		private bool isClose = true;               // ポップアップが閉じたフラグ

		#endregion

		#region Thread

		// ダウンロード用に使う　Download/NGUIImageSetter
		private IList downloadImageList = new List<IDictionary>();

		#endregion

		#region StateSwitch

		/// <summary>
		/// Records the new state, clears the content of the view being entered, then activates only
		/// the panel at that state's index. Entering Series destroys the series rows, the story
		/// rows and the moved series container, and hides the separator line. Entering Story clears
		/// only the series grid, because SendRequestStoryList reparents the tapped container before
		/// calling this.
		/// </summary>
		private void SwitchPanel(State setState)
		{
			state = setState;

			switch(setState)
			{
			case State.Series:
				DeleteChild(seriesGrid.transform);
				DeleteChild(scrollList.transform);
				DeleteChild(moveTargetObject);
				lineObject.SetActive(false);
				break;

			case State.Story:
				DeleteChild(seriesGrid.transform);
				break;

			default:
				break;
			}

			// Toggles only panels whose active flag differs from the wanted one, so panels already
			// in the right state are left untouched.
			for(int i = 0; i < panelArray.Length; i++)
			{
				// 現在アクティブ且つ表示ステートと異なる場合
				if( i == (int)state && !panelArray[i].activeSelf)
				{
					panelArray[i].SetActive(true);
				}
				//　ステート外ならアクティブを外す
				else if(i != (int)state && panelArray[i].activeSelf)
				{
					panelArray[i].SetActive(false);
				}
			}
		}

		#endregion

		#region Initialize List

		/// <summary>
		/// With no kept data, it loads the whole series list. With kept data for a series still on
		/// sale, it rebuilds only that series' container under moveTargetObject. It waits for that
		/// container to initialise, starts any queued image downloads, and calls OnTap on it. If
		/// the kept series has expired, it falls back to the full list and ends.
		/// </summary>
		public IEnumerator InitList(IDictionary keepData, int seriesId)
		{
			// 初期化　一旦cache状態を見ない
			if(keepData == null)
			{
				SendRequestSeriesList();
			}
			else
			{
				// CheckTerm also returns false when the end date is missing or unparseable, so
				// such kept data is treated as expired.
				if(!CheckTerm(keepData, "sale_end_date"))
				{
					SendRequestSeriesList();
					yield break;
				}

				selectSeriesData = keepData;

				GameObject  container = Instantiate(Resources.Load("Shop/StorySeriesContainer")) as GameObject;       // シリーズコンテナInstance
				
				container.transform.parent = moveTargetObject;
				container.transform.localScale = Vector3.one;
				container.transform.localPosition = Vector3.zero;
				
				StorySeriesContainer seriesContainer = container.GetComponent<StorySeriesContainer>();

				// newFlag is false because a restored series is not shown as new; yield return
				// waits until the container finishes initialising before it is tapped.
				yield return StartCoroutine(seriesContainer.InitializeSeriesContainer( this, seriesId, false, selectSeriesData, seriesGrid.transform.parent.GetComponent<UIDraggablePanel>() ) );

				// Processes images queued through AddDownloadImageList and is not awaited, so the
				// tap below happens while downloads continue.
				StartCoroutine(DownloadImage());
				
				seriesContainer.OnTap();
			}
		}
		#endregion

		#region SendRequest Function

		public void SendRequestSeriesList()
		{
			// Halts every coroutine of this component that is still building lists, moving the
			// series container or downloading images before SwitchPanel destroys the objects they
			// work on.
			StopAllCoroutines();

			SwitchPanel(State.Series);

			// シリーズのみのためストーリーの位置を戻す
			SpringPanel sp = seriesGrid.transform.parent.GetComponent<SpringPanel>();

			// A SpringPanel left from dragging would keep animating the panel's position, so it is
			// removed before the position is reset below.
			if(sp!=null)
			{
				Destroy(sp);
			}

			seriesGrid.transform.parent.localPosition = OffSetSeriesPanel;
			seriesGrid.transform.parent.GetComponent<UIPanel>().clipRange  = OffSetSeriesClipRange;

			// Clears the selection so no stale series data outlives the return to the list.
			selectSeriesData = null;

			ExecuteAPI("story_shop_series_list_api", null, CallBackSeriesList);
		}

		/// <summary>
		/// Called with a tapped series container. If that series is no longer on sale, it shows an
		/// error whose OK button reloads the series list. Otherwise it records the series ID in the
		/// cache, locks and moves the container, switches to the Story view and requests that
		/// series' stories.
		/// </summary>
		public void SendRequestStoryList(IDictionary setSeriesData, int seriesId, Transform tapObject)
		{
			// 期間外だった場合表示はされているため、内部でタイマーを動かしている訳ではない
			if(!CheckTerm(setSeriesData, "sale_end_date"))
			{
				ErrorPopUp(TEXT_DISPLAY_FALSE,ShopStoryConfig.PayType.None,gameObject,"CloseAndRequestSeriesList");
				return;
			}

			// Cacheにシリーズデータを保存する
			List<int> seriesIdArray = GetSeriesIdList();
			
			// シリーズデータが保存済みでない時、空き枠に保存する
			if(!seriesIdArray.Contains(seriesId))
			{
				// Writes the ID into the first empty (-1) slot. For example, with the cache [3, 7,
				// -1, …] and ID 9 it becomes [3, 7, 9, …]. When no slot is empty the ID is not
				// stored, though the list is still saved.
				for(int i = 0; i<seriesIdArray.Count;i++)
				{
					if(seriesIdArray[i] == -1)
					{
						seriesIdArray[i] = seriesId;
						break;
					}
				}
				
				SaveSeriesIdArray(ref seriesIdArray);
			}

			// Disables every collider in the container, inactive ones included, so it cannot be
			// tapped again while it moves; BuildStoryList turns them back on.
			BoxCollider[] colliderArray = tapObject.GetComponentsInChildren<BoxCollider>(true);
			foreach(BoxCollider collider in colliderArray)
			{
				collider.enabled = false;
			}

			selectSeriesId = seriesId;
			selectSeriesData = setSeriesData;
			tapObject.GetComponent<StorySeriesContainer>().SetState = State.Story;

			// Reparenting comes before SwitchPanel(State.Story), which destroys all children of
			// seriesGrid; a container still under the grid would be destroyed with them.
			tapObject.parent = moveTargetObject;
			// Animates the container to the origin of its new parent; BuildStoryList waits for
			// this move through isMoveDone.
			StartCoroutine(MoveToTargetPosition(tapObject,Vector3.zero));

			SwitchPanel(State.Story);

			// シリーズ表示時にスクロールバーが表示されている場合場合にずれるため元に戻す
			scrollList.transform.localPosition = OffSetStoryGrid;

			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add("m_story_shop_series_id",seriesId);
			
			ExecuteAPI("story_shop_list_api", sendData, CallBackStoryList);
		}

		/// <summary>
		/// Yes-button handler of the purchase confirm popup. It checks that a story is selected,
		/// that the series is still on sale and that the locally stored balance covers the price.
		/// It then records Dia purchases for tracking and posts story_shop_receive_api with the
		/// story and series IDs. Each failed check shows an error popup instead.
		/// </summary>
		public void SendRequestBuyStory()
		{
			string tracStoryLabel = string.Empty;
			string tracTitleLabel = string.Empty;

			// Disables the popup's active button handlers so a second tap cannot send another
			// purchase request.
			UIButtonMessage[] buttonArray = popUpWindow.GetComponentsInChildren<UIButtonMessage>(false);
			foreach( UIButtonMessage button in buttonArray )
			{
				button.enabled = false;
			}

			if(selectStoryData == null)
			{
				ErrorPopUp(TEXT_ERROR_TOP,ShopStoryConfig.PayType.None,gameObject,"MoveToTopScene");
				return;
			}
			
			if(!CheckTerm(selectSeriesData, "sale_end_date"))
			{
				ErrorPopUp(TEXT_DISPLAY_FALSE,ShopStoryConfig.PayType.None,gameObject,"CloseAndRequestSeriesList");
				return;
			}

			// A missing pay_type or price reads as 0.
			int payType = !ShopStoryConfig.isEmpty(selectStoryData, "pay_type") ?  Convert.ToInt32( selectStoryData[ "pay_type" ]) : 0;
			int payCost = !ShopStoryConfig.isEmpty(selectStoryData, "price") ? Convert.ToInt32( selectStoryData[ "price" ]) : 0;
			
			// Balances are read from PlayerPrefs. For example, a price of 300 against an
			// exchange_coin of 250 shows the shortage popup with the Dia icon and drops the
			// selection.
			if(payType == (int)ShopStoryConfig.PayType.Dia && payCost>PlayerPrefs.GetInt("exchange_coin"))
			{
				ErrorPopUp(TEXT_ERROR_TEXT,ShopStoryConfig.PayType.Dia,null,string.Empty);
				selectStoryData = null;
				return;
			}
			else if (payType == (int)ShopStoryConfig.PayType.Pero && payCost > PlayerPrefs.GetInt("appli_point"))
			{
				ErrorPopUp(TEXT_ERROR_TEXT,ShopStoryConfig.PayType.Pero,null,string.Empty);
				selectStoryData = null;
				return;
			}
			else if(payType != (int)ShopStoryConfig.PayType.Dia && payType != (int)ShopStoryConfig.PayType.Pero)
			{
				// Any pay type other than Dia or Pero cannot be bought here, so an error leads
				// back to the top scene.
				ErrorPopUp(TEXT_ERROR_TOP,ShopStoryConfig.PayType.None,gameObject,"MoveToTopScene");
				return;
			}

			// Only Dia purchases are reported to the shop tracker, labelled with the story title.
			if(payType == (int)ShopStoryConfig.PayType.Dia)
			{
				tracStoryLabel = "[タブ]:ストーリー";
				tracTitleLabel = Convert.ToString(selectStoryData["story_title"]);

				FiveRocksUtility.SetTrackShop(tracStoryLabel,tracTitleLabel);
			}

			IDictionary sendData = new Dictionary<string, object>();	
			// -1 is sent as the shop ID when the story data has no m_story_shop_id.
			int id = -1;

			if(!ShopStoryConfig.isEmpty(selectStoryData, "m_story_shop_id"))
			{
				id = Convert.ToInt32(selectStoryData["m_story_shop_id"]);
			}

			sendData.Add("m_story_shop_id", id);
			sendData.Add("m_story_shop_series_id", selectSeriesId);

			ExecuteAPI("story_shop_receive_api", sendData, CallBackReceive);
		}

		/// <summary>
		/// Stores the callback, payload and API name in the inherited fields that ApiBegin reads,
		/// then starts the request. Those fields hold only one request's settings at a time.
		/// </summary>
		private void ExecuteAPI(string api, IDictionary setSendData, CallFunction function)
		{
			if(DataTranceiverPrefClone != null)
			{
				DataTranceiverPrefClone = Resources.Load<GameObject>( "Prefab/DataTranceiver" );
			}

			CallbackFunction = function;
			SendData = setSendData;
			callApi = api;

			ApiBegin(false);
		}

		#endregion

		#region API Callback Step 1

		/// <summary>
		/// Does nothing; each request's result is handled by the callback passed to ExecuteAPI.
		/// </summary>
		protected override void ApiFinish(IDictionary receiveData)
		{
		}

		#endregion

		#region API Callback Step 2

		#region Series List

		/// <summary>
		/// Hands off to a coroutine so that building the list can yield while the container
		/// coroutines run.
		/// </summary>
		private void CallBackSeriesList(IDictionary recieveData)
		{
			StartCoroutine( BuildSeriesList(recieveData) );
		}

		/// <summary>
		/// Instantiates up to SERIES_COUNT_MAX series containers in the dictionary's key order. Any
		/// series whose ID is not in the cache is marked as new. Cached IDs the server no longer
		/// sends are then pruned, and image downloads start. The container initialisation
		/// coroutines run at the same time and are not awaited.
		/// </summary>
		private IEnumerator BuildSeriesList(IDictionary receiveData)
		{
			// Without a series_list the grid stays empty and the cached IDs are left unchanged.
			if( ShopStoryConfig.isEmpty( receiveData , "series_list" ) )
			{
				yield break;
			}

			seriesList = (IDictionary)receiveData["series_list"];
			var resource = Resources.Load( "Shop/StorySeriesContainer" );

			List<int> cacheSeriesIdList = GetSeriesIdList();
			List<int> receiveSeriesIdList = new List<int>();

			int count = 0;

			if( seriesList != null && seriesList.Count > 0 )
			{
				foreach( string key in seriesList.Keys )
				{
					GameObject container = Instantiate( resource ) as GameObject;

					container.transform.parent	= seriesGrid.transform;
					container.transform.localScale = Vector3.one;
					container.transform.localPosition = Vector3.zero;

					// id問わずリストで並べるためinstance名を変更する（並び替えで楽をするため、またデバックしやすい）
					string number = count.ToString();

					// Pads names to two digits, so count 3 becomes "03" and count 10 stays "10";
					// name order then matches arrival order.
					if( number.Length < 2 )
					{
						number = "0" + number;
					}

					container.name = number;

					bool newFlag = true;
					int seriesId = int.Parse(key);

					// A series is new when its ID is not among the cached slots that
					// SendRequestStoryList fills when a series is opened.
					if(cacheSeriesIdList.Contains(seriesId))
					{
						newFlag = false;
					}

					receiveSeriesIdList.Add(seriesId);

					StorySeriesContainer seriesContainer = container.GetComponent<StorySeriesContainer>();
					StartCoroutine(seriesContainer.InitializeSeriesContainer( this, int.Parse(key), newFlag, (IDictionary)seriesList[key], seriesGrid.transform.parent.GetComponent<UIDraggablePanel>() ) );

					count++;

					// Stops after ten containers. Later series are neither shown nor added to
					// receiveSeriesIdList, so their cached IDs are pruned below.
					if(SERIES_COUNT_MAX <= count)
					{
						break;
					}
				}
			}

			// Makes the grid lay out the new children on its next update.
			seriesGrid.repositionNow = true;

			List<int> removeIdList = new List<int>();

			// 受信したリストに含まれていないキャッシュのIDを削除対象にする
			for(int i =0;i<cacheSeriesIdList.Count;i++)
			{
				// -1は何も保存されていない
				if( cacheSeriesIdList[i] < 0)
				{
					// Stops at the first empty slot, so only the leading run of saved IDs is
					// checked; with [5, -1, 8] only 5 is examined.
					break;
				}

				if( receiveSeriesIdList == null || !receiveSeriesIdList.Contains(cacheSeriesIdList[i]))
				{
					removeIdList.Add(cacheSeriesIdList[i]);
				}
			}

			// 削除対象がある場合のみ保存する
			if( removeIdList.Count > 0)
			{
				foreach( int id in removeIdList)
				{
					// Remove shortens the list, and SaveSeriesIdArray writes DEFAULT_ID to the
					// slots past its new end, so the remaining IDs stay packed at the front. For
					// example, [4, 6, 9, -1] with 6 removed is saved as [4, 9, -1, -1].
					cacheSeriesIdList.Remove(id);
				}

				SaveSeriesIdArray( ref cacheSeriesIdList );
			}

			// Starts downloading whatever images have been queued through AddDownloadImageList so
			// far.
			StartCoroutine(DownloadImage());

			resource = null;

			// Drops the prefab reference first so that unloading can free any asset nothing else
			// still uses.
			Resources.UnloadUnusedAssets();
		}

		#region Image Download
		/// <summary>
		/// Queues one image for DownloadImage. An empty URL or null target is ignored, and the list
		/// is recreated here because DownloadImage sets it to null after each run.
		/// </summary>
		public void AddDownloadImageList(string url, GameObject target)
		{
			if( url == null || url.Equals( string.Empty ) || target == null )
			{
				return;
			}

			if( downloadImageList == null )
			{
				downloadImageList = new List<IDictionary>();
			}

			IDictionary imgData = new Dictionary< string, object >();
			imgData.Add( "image_url" , url );
			imgData.Add( "image_object" , target );
			
			downloadImageList.Add(imgData);
		}

		/// <summary>
		/// Downloads queued images one after another, waiting for each before starting the next.
		/// Entries without a URL or target are skipped. Each image keeps its target's current
		/// position, passed as both start and end, and its current scale. When all are done the
		/// queue is discarded.
		/// </summary>
		private IEnumerator DownloadImage()
		{
			if( downloadImageList == null || downloadImageList.Count == 0 )
			{
				yield break;
			}

			foreach( IDictionary imgData in downloadImageList )
			{
				string url = ( !ShopStoryConfig.isEmpty(imgData, "image_url") ) ? Convert.ToString( imgData[ "image_url" ] ) : string.Empty;
				GameObject imgObject = ( !ShopStoryConfig.isEmpty(imgData, "image_object") ) ? (GameObject)imgData[ "image_object"] : null;

				if( imgObject == null || url.Equals( string.Empty ))
				{
					continue;
				}
				// 第5引数にはScaleを指定する
				yield return StartCoroutine(NGUIImageSetter.ImgSetUrl( url, imgObject, imgObject.transform.localPosition, imgObject.transform.localPosition, imgObject.transform.localScale ));
			}

			downloadImageList = null;
		}

		#endregion

		#endregion

		#region Story List

		private void CallBackStoryList(IDictionary receiveData)
		{
			// Hands off to a coroutine so it can wait for the series move and the data conversion.
			StartCoroutine( BuildStoryList(receiveData) );
		}

		/// <summary>
		/// Stores the story list, or null when none was sent. It starts adding the controller and
		/// title to each entry, then waits until both the series container has stopped moving and
		/// that conversion has finished. After that it shows the separator, re-enables the moved
		/// container's colliders and builds the scroll list.
		/// </summary>
		private IEnumerator BuildStoryList(IDictionary receiveData)
		{
			if( !ShopStoryConfig.isEmpty( receiveData , "story_list" ) )
			{
				storyList = (IList)receiveData["story_list"];
				// The album button flag is set whenever a story list arrives, and is left as it
				// was when none does.
				UserData.IsBtnAlbumEnable = true;
			}
			else
			{
				storyList = null;
			}

			// selectSeriesData is set by SendRequestStoryList or InitList before this runs;
			// newlines are stripped so the title fits on one line.
			string seriesTitle = Convert.ToString(selectSeriesData["series_title"]);
			seriesTitle = seriesTitle.Replace("\n",string.Empty);

			StartCoroutine(ConvertSetStoryData(storyList,seriesTitle));

			while(!isMoveDone || !isConvertFinish)
			{
				yield return null;
			}

			lineObject.SetActive(true);

			// Child 0 is the container that SendRequestStoryList moved here, whose colliders were
			// disabled for the move.
			Transform seriesObject = moveTargetObject.GetChild(0);
			BoxCollider[] colliderArray = seriesObject.GetComponentsInChildren<BoxCollider>(true);
			foreach(BoxCollider collider in colliderArray)
			{
				collider.enabled = true;
			}

			yield return  StartCoroutine(scrollList.Initialize(storyList));

			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// Adds this controller and the series title to every story dictionary, overwriting earlier
		/// values, so that each row built from the data can call back into the controller. It
		/// yields after every 50 entries: 120 stories yield after entries 50 and 100, and the flag
		/// is set during the third frame. A null list finishes at once.
		/// </summary>
		private IEnumerator ConvertSetStoryData(IList dataList, string seriesTitle)
		{
			isConvertFinish = false;
			
			if(dataList == null)
			{
				isConvertFinish = true;
				yield break;
			}

			int counter = 0;

			foreach(IDictionary data in dataList)
			{
				if(!data.Contains("controller"))
				{
					data.Add("controller",this);
				}
				else
				{
					data["controller"] = this;
				}

				if(!data.Contains("series_title"))
				{
					data.Add("series_title",seriesTitle);
				}
				else
				{
					data["series_title"] = seriesTitle;
				}

				counter++;

				if( counter != 0 && counter % 50 == 0 )
				{
					yield return null;
				}
			}

			isConvertFinish = true;
		}

		#endregion

		#region Receive

		public void CallBackReceive(IDictionary receiveData)
		{
			// Hands off to a coroutine so the bonus popups can be shown in turn before the result
			// is processed.
			StartCoroutine(ContinuePopUp(receiveData));
		}

		/// <summary>
		/// Shows each bonus in turn, then handles the exchange status. On success it subtracts the
		/// price from the locally stored balance, refreshes the status bar, rebuilds the bought row
		/// and opens the result popup. Otherwise it syncs the local balances from the response and
		/// shows the matching error. Both paths finish by clearing the selection.
		/// </summary>
		private IEnumerator ContinuePopUp(IDictionary receiveData)
		{
			IList popUpList = ( !ShopStoryConfig.isEmpty( receiveData , "bonus_list" ) ) ? (IList)receiveData["bonus_list"] : null;

			if(popUpList != null)
			{
				foreach(IDictionary popUpData in popUpList)
				{
					isClose = false;
					OpenBonusPopUp(popUpData);
					
					// Waits until ClosePopUp, the OK handler of the bonus popup, sets isClose.
					while(!isClose)
					{
						yield return null;
					}
				}
			}
			else
			{
				isClose = true;
			}

			// A missing status reads as 0, which is Fail.
			int excuteStatus = ( !ShopStoryConfig.isEmpty( receiveData , "exchange_execute_status" ) ) ? Convert.ToInt32(receiveData["exchange_execute_status"]) : 0;

			if(excuteStatus == (int)ExchangeExcuteStatus.Success)
			{
				stockCount = ( !ShopStoryConfig.isEmpty( receiveData , "stock_count" ) ) ? Convert.ToInt32(receiveData["stock_count"]) : 0;

				// selectStoryData still holds the story chosen in the confirm popup, since this
				// coroutine is what clears it.
				int payType = Convert.ToInt32( selectStoryData[ "pay_type" ]);
				int payCost = Convert.ToInt32( selectStoryData[ "price" ]);

				if(payType == (int)ShopStoryConfig.PayType.Dia)
				{
					// The balance is updated locally from the price, not from the response: a
					// balance of 500 and a price of 300 store 200.
					PlayerPrefs.SetInt("exchange_coin", PlayerPrefs.GetInt("exchange_coin") - payCost);
				}
				else if (payType == (int)ShopStoryConfig.PayType.Pero)
				{
					PlayerPrefs.SetInt("appli_point", PlayerPrefs.GetInt("appli_point") - payCost);
				}
				else
				{
					ErrorPopUp(TEXT_ERROR_TOP,ShopStoryConfig.PayType.None,gameObject,"MoveToTopScene");
				}

				PlayerPrefs.Save();
				
				// The status bar is found by its clone name and asked to refresh with
				// StatusUpdate; nothing happens if it is absent.
				GameObject statusBar = GameObject.Find("StatusBarAndMenuBar(Clone)");
				
				if(statusBar != null)
				{
					statusBar.SendMessage("StatusUpdate");
				}
				
				string seriesTitle = Convert.ToString(selectSeriesData["series_title"]);
				seriesTitle = seriesTitle.Replace("\n",string.Empty);
				
				// Records ownership in the selected data before the row is rebuilt from it.
				selectStoryData["has_story_flag"] = true;
				currentObject.GetComponent<StoryContainer>().InitializeStoryContainer(selectStoryData,this,seriesTitle);

				OpenBuyResult();
			}
			else
			{
				// Outside scene index 35, balances that differ from the response overwrite the
				// local values; saving and the status bar refresh happen only when something
				// changed.
				if( Application.loadedLevel != 35 ){
					// 差異がある物がある場合 AppDataが持っているScore系のパラメータの保存
					bool statusSave = false;

					if( !ShopStoryConfig.isEmpty( receiveData , "appli_point" ) )
					{
						int point = Convert.ToInt32( receiveData[ "appli_point" ] );	

						if(point != PlayerPrefs.GetInt("appli_point"))
						{
							PlayerPrefs.SetInt("appli_point", point);
							statusSave = true;
						}
					}

					if( !ShopStoryConfig.isEmpty( receiveData , "exchange_coin" ) )
					{
						int dia = Convert.ToInt32( receiveData[ "exchange_coin" ] );	

						if(dia != PlayerPrefs.GetInt("exchange_coin"))
						{
							PlayerPrefs.SetInt("exchange_coin", dia);
							statusSave = true;
						}
					}

					if(statusSave)
					{
						// 保存に関しては明示的に行う必要がある
						PlayerPrefs.Save();
						
						GameObject statusBar = GameObject.Find("StatusBarAndMenuBar(Clone)");
						
						if(statusBar != null)
						{
							statusBar.SendMessage("StatusUpdate");
						}
					}
				}

				// サーバー上でシリーズ期間外になっていた場合
				if(!CheckTerm(selectSeriesData, "sale_end_date"))
				{
					// The sale period is checked first, so an expired series reports the period
					// error even when the status is Shortage.
					ErrorPopUp(TEXT_BUY_FALSE,ShopStoryConfig.PayType.None,gameObject,"CloseAndRequestSeriesList");
				}
				// 通貨不足
				else if(excuteStatus == (int)ExchangeExcuteStatus.Shortage)
				{
					// Picks the currency icon for the shortage message from the story's pay type.
					int payType = Convert.ToInt32( selectStoryData[ "pay_type" ]);

					switch(payType)
					{
					case (int)ShopStoryConfig.PayType.Dia:

						ErrorPopUp(TEXT_ERROR_TEXT,ShopStoryConfig.PayType.Dia,null,string.Empty);

						break;

					case (int)ShopStoryConfig.PayType.Pero:

						ErrorPopUp(TEXT_ERROR_TEXT,ShopStoryConfig.PayType.Pero,null,string.Empty);

						break;

					default:

						ErrorPopUp(TEXT_ERROR_TOP,ShopStoryConfig.PayType.None,gameObject,"MoveToTopScene");

						break;
					}

				}
				// それ以外は全てエラー
				else
				{
					// Fail and any unknown status lead back to the top scene.
					ErrorPopUp(TEXT_ERROR_TOP,ShopStoryConfig.PayType.None,gameObject,"MoveToTopScene");
				}
			}

			// Runs after every outcome, so the next purchase needs a new confirm popup to set
			// these again.
			currentObject		= null;
			selectStoryData		= null;
		}

		#endregion

		#endregion

		#region MoveFunction
		/// <summary>
		/// Moves the object 20% of the remaining distance each frame, starting on the next frame,
		/// and snaps to the target once closer than 1 unit. From 100 units away it goes 80, 64,
		/// 51.2, …, and on the 21st frame the distance is 0.92, so it snaps and sets isMoveDone.
		/// </summary>
		public IEnumerator MoveToTargetPosition(Transform moveObject, Vector3 targetPosition)
		{
			isMoveDone = false;

			while(!isMoveDone)
			{
				yield return null;

				moveObject.localPosition = InterPolate(moveObject.localPosition, targetPosition, 0.2f);

				/*
				 * 目標地点との距離が1より近くになったら0距離に設定して終了
				 */
				if((moveObject.localPosition-targetPosition).magnitude<1.0f)
				{
					moveObject.transform.localPosition = targetPosition;
					isMoveDone = true;
					yield break;
				}
			}
		}
		/// <summary>
		/// Applies the scalar interpolation to each axis separately.
		/// </summary>
		private Vector3 InterPolate(Vector3 position, Vector3 targetPosition, float rate)
		{
			return new Vector3( InterPolate( position.x, targetPosition.x, rate ), InterPolate( position.y, targetPosition.y, rate ), InterPolate( position.z, targetPosition.z, rate ) );
		}
		/// <summary>
		/// Linear blend clamped by rate: below 0 it keeps the value and above 1 it jumps to the
		/// target. For example, value 0, target 10 and rate 0.2 give 2.
		/// </summary>
		private float InterPolate(float value, float targetValue, float rate)
		{
			if( rate < 0.0f )
			{
				return value;
			}
			
			if( rate > 1.0f )
			{
				return targetValue;
			}
			
			return value * ( 1.0f - rate ) + targetValue * rate;
		}
		#endregion

		#region PopUp

		/// <summary>
		/// Creates the popup on first use under the Anchor object, or Camera if there is none,
		/// placed 250 units toward the camera with an empty label. Otherwise it resets the label
		/// and closes the existing window. Every caller passes popUpWindow, so the window closed is
		/// the one returned.
		/// </summary>
		private GameObject GetPopUp(GameObject popUp)
		{
			if(popUp==null)
			{
				popUp = Instantiate( Resources.Load( "Prefab/PopUpWindowDNGUI" ) ) as GameObject;
				var anchor = GameObject.Find("Anchor");

				if( anchor == null )
				{
					anchor = GameObject.Find("Camera");
				}

				popUp.name                = "ShopStoryPopUp";
				popUp.transform.parent    = anchor.transform;
				popUp .transform.localScale      = Vector3.one;
				popUp.transform.localPosition = new Vector3(0f,0f,-250f);

				popUp.SendMessage("PULabel", string.Empty);
			}
			else
			{
				popUp.SendMessage("PULabelTextReset");
				popUpWindow.SendMessage( "Close" );
			}

			return popUp;
		}

		/// <summary>
		/// Opens the play confirmation for a story row and stores its data for StoryPlay. The story
		/// title is split at 『: the part before it becomes the series line, and the rest, with 『
		/// added back, becomes the title. For example, "A『B』" shows "A" and "『B』". Without a 『, the
		/// series title comes from selectSeriesData and the whole story title is shown.
		/// </summary>
		public void OpenPlayPopUp(IDictionary setData)
		{
			if(setData == null)
			{
				return;
			}

			selectStoryData			= setData;
			popUpWindow				= GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage( "SetSize" , "small" );
			
			string[] storyTitle	= null;
			string seriesTitle	= null;
			string title		= string.Empty;
			
			// storyは常に設定されている
			if(!Helper.IsEmpty(setData,"story_title") && !setData["story_title"].Equals(string.Empty))
			{
				storyTitle = Convert.ToString(setData["story_title"]).Split('『');
				if(storyTitle!=null && storyTitle.Length>1)
				{
					seriesTitle = storyTitle[0];
					title		= '『'.ToString()+storyTitle[1];
				}
				else if (storyTitle!=null && storyTitle.Length == 1)
				{
					seriesTitle	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					seriesTitle = seriesTitle.Replace("\n",string.Empty);
					title = Helper.IsEmpty(setData,"story_title") ? string.Empty :Convert.ToString(setData["story_title"]);
				}
				else
				{
					seriesTitle	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					seriesTitle = seriesTitle.Replace("\n",string.Empty);
				}
			}
			else
			{
				seriesTitle	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
				seriesTitle = seriesTitle.Replace("\n",string.Empty);
			}
			
			// Wraps the series line and title in one NGUI color tag and the question in another.
			string popUpNotice = "[f7398e]" + seriesTitle + "\n" + title + "\n" + "[5c4a54]"+TEXT_STOPY_PLAY;
			
			popUpWindow.SendMessage( "PULabel", popUpNotice );
			// Yes calls StoryPlay on this object and No closes the popup itself.
			popUpWindow.SendMessage( "PUYNButton", this.gameObject );
			popUpWindow.SendMessage( "PUYesButtonMethodSetter", "StoryPlay" );
			popUpWindow.SendMessage( "PUNoButtonObjectSetter", popUpWindow );
			popUpWindow.SendMessage( "PUNoButtonMethodSetter" , "Close");
			popUpWindow.SendMessage( "CloseButtonDelete");
			popUpWindow.SendMessage( "Active", true );
		}

		/// <summary>
		/// 再生時
		/// </summary>
		public void StoryPlay()
		{
			// 不正防止
			if(ShopStoryConfig.isEmpty(selectStoryData,"story_file_path") || ShopStoryConfig.isEmpty(selectStoryData,"story_file_name"))
			{
				// Closes without playing when the story data lacks its file path or name.
				popUpWindow.SendMessage("Close");
				return;
			}

			// The file path is built as path + name + ".dat". The name must parse as an int
			// because it also becomes StoryFileID; for example, path "s/" and name "1203" give
			// "s/1203.dat" and ID 1203.
			string filaPath = Convert.ToString(selectStoryData["story_file_path"]);
			string fileName = Convert.ToString(selectStoryData["story_file_name"]);

			AppData.StoryFilePath			= filaPath + fileName + ".dat";
			AppData.StoryFileID				= int.Parse(fileName);
			AppData.StoryPlayMode			= Config.StoryPlayMode.ShopStory;
			
			popUpWindow.SendMessage("Close");
			AppData.ShopStorySeriesId		= selectSeriesId;
			AppData.ShopStorySeriesData		= selectSeriesData;

			// Stories flagged is_dalsanix reset their own play status and choice type and load
			// scene index 48; all others reset story_play_status and load scene index 17.
			if( ! ShopStoryConfig.isEmpty(selectStoryData, "is_dalsanix") && Convert.ToBoolean(selectStoryData["is_dalsanix"]))
			{
				PlayerPrefs.SetInt("dalsanix_story_play_status", 0);
				PlayerPrefs.SetInt("dalsanix_story_choice_type", (int)Config.ChoiceType.NotProgress);
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(48);
			}
			else
			{
				PlayerPrefs.SetInt("story_play_status", 0);
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(17);
			}
		}
		#endregion

		#region Buy Confirm

		/// <summary>
		/// Opens the purchase confirmation and stores the story data and row that
		/// SendRequestBuyStory and ContinuePopUp use later. Yes calls SendRequestBuyStory and No
		/// closes the popup. Titles are split at 『 in the same way as in OpenPlayPopUp.
		/// </summary>
		public void OpenBuyConfirmPopUp(IDictionary setData, GameObject setCurrentObject)
		{
			selectStoryData			= setData;
			currentObject			= setCurrentObject;
			
			popUpWindow				= GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage("SetSize" , "small" );
			
			popUpWindow.SendMessage( "PUYNButton" , gameObject);
			popUpWindow.SendMessage( "PUYesButtonMethodSetter" , "SendRequestBuyStory" );
			popUpWindow.SendMessage( "PUNoButtonObjectSetter" , popUpWindow );
			popUpWindow.SendMessage( "PUNoButtonMethodSetter" ,  "Close" );

			GameObject container = Instantiate(Resources.Load( "Shop/ShopStoryBuyConfirm" )) as GameObject;
			
			Transform seriesTitle 	= container.transform.FindChild(NAME_LABEL_SERIES_TITLE);
			Transform storyTitle	= container.transform.FindChild(NAME_LABEL_STORY_TITLE);
			Transform text			= container.transform.FindChild(NAME_LABEL_TEXT);
			Transform icon			= container.transform.FindChild(NAME_SPRITE_ICON);
			
			string[] popUpStoryTitle = null;
			
			// storyは常に設定されている
			if(!Helper.IsEmpty(setData,"story_title") && !setData["story_title"].Equals(string.Empty))
			{
				popUpStoryTitle = Convert.ToString(setData["story_title"]).Split('『');
				if(popUpStoryTitle!=null && popUpStoryTitle.Length>1)
				{
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + popUpStoryTitle[0];
					storyTitle.GetComponent<UILabel>().text = "[f7398e]" + '『'.ToString() + popUpStoryTitle[1];
				}
				else if (popUpStoryTitle!=null && popUpStoryTitle.Length == 1)
				{
					string series	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					series = series.Replace("\n",string.Empty);
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;

					string title = Helper.IsEmpty(setData,"story_title") ? string.Empty :Convert.ToString(setData["story_title"]);
					storyTitle.GetComponent<UILabel>().text = "[f7398e]" + title;
				}
				else
				{
					string series	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					series = series.Replace("\n",string.Empty);
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;
					storyTitle.GetComponent<UILabel>().text = string.Empty;
				}
			}
			else
			{
				string series	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
				series = series.Replace("\n",string.Empty);
				seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;
				storyTitle.GetComponent<UILabel>().text = string.Empty;
			}

			// Chooses the icon and text by pay type. Dia and Pero show their currency sprite sized
			// to its atlas inner rectangle. FesEpilogue with epilogue_sell_flag set shows the
			// price before the not-cleared text, keeping the prefab's sprite. Any other type hides
			// the icon.
			int payType			= !ShopStoryConfig.isEmpty(setData, "pay_type") ?  Convert.ToInt32(setData[ "pay_type" ]) : 0;
			int payCost			= !ShopStoryConfig.isEmpty(setData, "price") ? Convert.ToInt32(setData[ "price" ]) : 0;
			
			string popUpText	= string.Empty;
			UISprite sprite		= icon.GetComponent<UISprite>();
			
			if(payType==(int)ShopStoryConfig.PayType.Dia)
			{
				sprite.spriteName = "IconMypageDia";
				popUpText = "[5c4a54]を　　" + payCost.ToString() + TEXT_BUY_CONFIRM_BACK;
				
				icon.localScale = new Vector3(sprite.GetAtlasSprite().inner.width,sprite.GetAtlasSprite().inner.height,1f);
			}
			else if(payType == (int)ShopStoryConfig.PayType.Pero)
			{
				sprite.spriteName		= "IconMypagePt";
				popUpText = "[5c4a54]を　　" + payCost.ToString() + TEXT_BUY_CONFIRM_BACK;
				icon.localScale = new Vector3(sprite.GetAtlasSprite().inner.width,sprite.GetAtlasSprite().inner.height,1f);
			}
			else if(payType == (int)ShopStoryConfig.PayType.FesEpilogue && !ShopStoryConfig.isEmpty(setData,"epilogue_sell_flag"))
			{
				popUpText = "[5c4a54]" + payCost.ToString() + TEXT_FES_ROUTE_NOT_CLEAR;
				icon.localScale = new Vector3(sprite.GetAtlasSprite().inner.width,sprite.GetAtlasSprite().inner.height,1f);
			}
			else
			{
				icon.gameObject.SetActive(false);
				// Uses only the first character of TEXT_BUY_CONFIRM_FRONT, since no icon is placed
				// between it and the price.
				popUpText = "[5c4a54]"+ TEXT_BUY_CONFIRM_FRONT[0].ToString() + payCost.ToString() + TEXT_BUY_CONFIRM_BACK;
			}
			
			text.GetComponent<UILabel>().text = popUpText;
			
			// Places the icon right of the text, offset by twice the text's x scale and 5 units
			// toward the camera; a text at x 10 with scale 20 puts the icon at x 50.
			icon.localPosition = new Vector3(text.localPosition.x + text.localScale.x*2f,text.localPosition.y,text.localPosition.z-5f);
			
			popUpWindow.SendMessage("PUGameObject", container);
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("Active", true );
		}
		#endregion

		/// <summary>
		/// Tells the player the story can be bought only after clearing it, showing popup_message
		/// on the story line, or blank lines when there is none. It stores the same selection as
		/// the confirm popup. OK calls CloseBuyResultPopUp, so the scene-specific handling there
		/// also runs.
		/// </summary>
		public void FesNotClearConfirmPopUp(IDictionary setData, GameObject setCurrentObject){
			popUpWindow				= GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage("SetSize", "small");
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("PUOkButton" , gameObject);
			popUpWindow.SendMessage("PUOkButtonMethodSetter" , "CloseBuyResultPopUp");
			selectStoryData			= setData;
			currentObject			= setCurrentObject;
			
			GameObject container = Instantiate(Resources.Load( "Shop/ShopStoryBuyConfirm" )) as GameObject;
			popUpWindow.SendMessage("PUGameObject", container);

			Transform seriesTitle 	= container.transform.FindChild(NAME_LABEL_SERIES_TITLE);
			Transform storyTitle	= container.transform.FindChild(NAME_LABEL_STORY_TITLE);
			Transform text			= container.transform.FindChild(NAME_LABEL_TEXT);
			Transform icon			= container.transform.FindChild(NAME_SPRITE_ICON);

			seriesTitle.localPosition = OffSetBuyResultSeriesTitle;
			storyTitle.localPosition  = OffSetBuyResultStoryTitle; 
			
			text.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;
			
			if(!Helper.IsEmpty(selectStoryData,"popup_message") && !selectStoryData["popup_message"].Equals(string.Empty))
			{
				seriesTitle.GetComponent<UILabel>().text = string.Empty;
				string title = Convert.ToString(selectStoryData["popup_message"]);
				title = title.Replace("\n",string.Empty);

				storyTitle.GetComponent<UILabel>().text = "[f7398e]"+ title;
			}
			else
			{
				string series	= Convert.ToString(selectStoryData["popup_message"]);
				series = series.Replace("\n",string.Empty);

				seriesTitle.GetComponent<UILabel>().text = string.Empty;
				storyTitle.GetComponent<UILabel>().text = string.Empty;
			}
			
			text.GetComponent<UILabel>().text = "[5c4a54]" + TEXT_FES_ROUTE_NOT_CLEAR;
			
			icon.gameObject.SetActive(false);
			
			popUpWindow.SendMessage("Active", true );
			
		}

		#region Result Confirm
		
		/// <summary>
		/// ボーナス取得時
		/// </summary>
		private void OpenBonusPopUp(IDictionary bonusData)
		{		
			// Opens one bonus popup with item name, bonus title and optional thumbnail. Its OK
			// button calls ClosePopUp, which lets ContinuePopUp move to the next bonus.
			popUpWindow				= GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage("SetSize" , "middle" );
			popUpWindow.SendMessage("CloseButtonDelete");
			
			GameObject container = Instantiate(Resources.Load( "Dalsanix/Story/GetItemPanel" )) as GameObject;
			
			Transform itemName	= container.transform.FindChild("ItemNameLabel");
			Transform text		= container.transform.FindChild("MessageLabel");
			Transform title		= container.transform.FindChild("TitleLabel");
			Transform image		= container.transform.FindChild("ItemImage");
						
			// Missing item_name or bonus_title fields leave just the color tag, so the label shows
			// nothing.
			itemName.GetComponent<UILabel>().text = "[f7398e]" + ( !ShopStoryConfig.isEmpty( bonusData , "item_name" ) ? Convert.ToString( bonusData[ "item_name" ] ) : string.Empty );
			
			title.GetComponent<UILabel>().text = "[f7398e]" + ( !ShopStoryConfig.isEmpty( bonusData , "bonus_title" ) ? Convert.ToString( bonusData[ "bonus_title" ] ) : string.Empty );
			
			if( !ShopStoryConfig.isEmpty( bonusData , "thumbnail_url" ) )
			{
				string url = Convert.ToString( bonusData[ "thumbnail_url" ] );
				
				// The thumbnail is fetched at 150×150 without waiting, so the popup opens before
				// the image arrives.
				StartCoroutine( NGUIImageSetter.ImgSetUrl( url, image.gameObject, image.localPosition, image.localPosition,new Vector3(150f,150f,1f) ) );
			}
			
			
			popUpWindow.SendMessage("PUGameObject", container);
			popUpWindow.SendMessage("PUOkButton" , gameObject);
			popUpWindow.SendMessage("PUOkButtonMethodSetter" , "ClosePopUp");	
			
			popUpWindow.SendMessage("Active", true );
		}
		
		/// <summary>
		/// OK handler of the bonus popup; setting isClose releases the wait loop in ContinuePopUp.
		/// </summary>
		public void ClosePopUp()
		{
			popUpWindow.SendMessage("Close");
			isClose = true;
		}
		#endregion
		
		#region ResultConfirm
		
		/// <summary>
		/// Shows the purchase result. Titles are split from selectStoryData in the same way as in
		/// the confirm popup, the labels move to the result offsets, the text is centred and the
		/// icon is hidden. OK calls CloseBuyResultPopUp. It must run before ContinuePopUp clears
		/// selectStoryData, which it does because that coroutine calls it first.
		/// </summary>
		public void OpenBuyResult()
		{
			popUpWindow				= GetPopUp(popUpWindow);

			popUpWindow.SendMessage("SetSize", "middle");
			popUpWindow.SendMessage("CloseButtonDelete");
			popUpWindow.SendMessage("PUOkButton" , gameObject);
			popUpWindow.SendMessage("PUOkButtonMethodSetter" , "CloseBuyResultPopUp");

			GameObject container = Instantiate(Resources.Load( "Shop/ShopStoryBuyConfirm" )) as GameObject;
			popUpWindow.SendMessage("PUGameObject", container);

			Transform seriesTitle 	= container.transform.FindChild(NAME_LABEL_SERIES_TITLE);
			Transform storyTitle	= container.transform.FindChild(NAME_LABEL_STORY_TITLE);
			Transform text			= container.transform.FindChild(NAME_LABEL_TEXT);
			Transform icon			= container.transform.FindChild(NAME_SPRITE_ICON);

			seriesTitle.localPosition = OffSetBuyResultSeriesTitle;
			storyTitle.localPosition  = OffSetBuyResultStoryTitle; 

			text.GetComponent<UILabel>().pivot = UIWidget.Pivot.Center;

			string[] popUpStoryTitle = null;

			if(!Helper.IsEmpty(selectStoryData,"story_title") && !selectStoryData["story_title"].Equals(string.Empty))
			{
				popUpStoryTitle = Convert.ToString(selectStoryData["story_title"]).Split('『');
				if(popUpStoryTitle!=null && popUpStoryTitle.Length>1)
				{
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + popUpStoryTitle[0];
					storyTitle.GetComponent<UILabel>().text = "[f7398e]" + '『'.ToString() + popUpStoryTitle[1];
				}
				else if (popUpStoryTitle!=null && popUpStoryTitle.Length == 1)
				{
					string series	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					series = series.Replace("\n",string.Empty);
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;
					
					string title = Helper.IsEmpty(selectStoryData,"story_title") ? string.Empty :Convert.ToString(selectStoryData["story_title"]);
					storyTitle.GetComponent<UILabel>().text = "[f7398e]" + title;
				}
				else
				{
					string series	= Helper.IsEmpty(selectSeriesData,"series_title") ? string.Empty : Convert.ToString(selectSeriesData["series_title"]);
					series = series.Replace("\n",string.Empty);
					seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;
					storyTitle.GetComponent<UILabel>().text = string.Empty;
				}
			}
			else
			{
				string series	= !ShopStoryConfig.isEmpty(selectSeriesData,"series_title") ? Convert.ToString(selectSeriesData["series_title"]) : string.Empty;
				series = series.Replace("\n",string.Empty);

				seriesTitle.GetComponent<UILabel>().text = "[f7398e]" + series;
				storyTitle.GetComponent<UILabel>().text = string.Empty;
			}

			text.GetComponent<UILabel>().text = "[5c4a54]" + TEXT_BUY_RESULT;
			
			icon.gameObject.SetActive(false);
			
			popUpWindow.SendMessage("Active", true );

		}
		
		/// <summary>
		/// Closes the popup and then acts according to the loaded scene index. For 10 it asks the
		/// collection list controller to reload. For 4 it adds stockCount to the page's receivable
		/// stock count, treating negatives as 0, and resets it. For 12 it reloads that scene when
		/// stockCount is positive.
		/// </summary>
		public void CloseBuyResultPopUp()
		{
			popUpWindow.SendMessage("Close");

			if( Application.loadedLevel == 10 )
			{
				var helper = GameObject.Find( "CollectionStoryListController" );

				if( helper != null )
				{
					helper.SendMessage( "Reload" );
				}
			}
			else if( Application.loadedLevel == 4)
			{
				if(stockCount < 0)
				{
					stockCount = 0;
				}

				if(stockCount > 0)
				{
					var controller = GameObject.Find( "Controller" );
					if( controller != null )
					{
						Mypage.MypageController myPageController = controller.GetComponent<Mypage.MypageController>();
						
						int stock = myPageController.GetStockReceivableCount();
						myPageController.StockBoxCountUpdate( stock + stockCount );
						stockCount = 0;
					}
				}
			}
			else if(Application.loadedLevel == 12)
			{
				if(stockCount > 0)
				{
					NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
				}
			}
		}
		#endregion

		#region Open WebView
		/// <summary>
		/// Ignores a null or empty URL; unlike other dialogs, this one keeps a close button.
		/// </summary>
		public void OpenWebView(string url)
		{
			if(url == null || url.Equals(string.Empty))
			{
				return;
			}

			popUpWindow = GetPopUp(popUpWindow);

			popUpWindow.SendMessage( "CloseButtonCreate" );
			popUpWindow.SendMessage( "PUWebview",url );
			popUpWindow.SendMessage( "Active",true );
		}
		#endregion

		#region Tab

		/// <summary>
		/// Activating shows the coloured tab sprite and the Series panel. Deactivating greys the
		/// sprite, destroys the series and story rows, and hides every panel.
		/// </summary>
		public void SetActiveTab(bool active)
		{
			if(active)
			{
				spriteTabBackground.spriteName	= "IconShopStory";
				panelArray[(int)State.Series].SetActive(true);
			}
			else
			{
				spriteTabBackground.spriteName	= "IconShopStoryG";
				
				DeleteChild(seriesGrid.transform);
				DeleteChild(scrollList.transform);

				foreach(GameObject panel in panelArray)
				{
					panel.SetActive(false);
				}
			}
		}

		#endregion

		#region SafeDestory

		/// <summary>
		/// Destroy takes effect at the end of the frame, which is why DeleteChild can loop over the
		/// children while destroying them.
		/// </summary>
		private void SafeDestory(GameObject obj)
		{
			if(null != obj)
			{
				Destroy(obj);
				obj = null;	
			}
		}

		/// <summary>
		/// Destroys every child of the given transform; a null or childless parent does nothing.
		/// </summary>
		private void DeleteChild(Transform parent)
		{
			if(parent == null || parent.childCount <= 0)
			{
				return;
			}

			foreach(Transform child in parent)
			{
				SafeDestory(child.gameObject);
			}
		}
		#endregion

		/// <summary>
		/// Shows a small error popup. For Dia or Pero it adds the matching currency icon beside the
		/// text. When a target and method name are given, OK sends that message, as
		/// CloseAndRequestSeriesList or MoveToTopScene do; otherwise OK just closes the popup.
		/// </summary>
		private void ErrorPopUp(string text, ShopStoryConfig.PayType type, GameObject sendTarget, string functionName)
		{
			popUpWindow = GetPopUp(popUpWindow);
			
			popUpWindow.SendMessage( "SetSize" , "small" );

			if(type == ShopStoryConfig.PayType.Dia || type == ShopStoryConfig.PayType.Pero)
			{
				GameObject icon = Instantiate(Resources.Load( "TownMain/DaiamondIcon" )) as GameObject;
				UISprite sprite = icon.GetComponentInChildren<UISprite>();

				if(type == ShopStoryConfig.PayType.Dia)
				{
					sprite.spriteName = "IconMypageDia";
				}
				else if(type == ShopStoryConfig.PayType.Pero)
				{
					sprite.spriteName = "IconMypagePt";
				}

				sprite.transform.localPosition	= OffSetErrorIcon;
				sprite.transform.localScale		= new Vector3(sprite.GetAtlasSprite().inner.width,sprite.GetAtlasSprite().inner.height,1f);
				
				popUpWindow.SendMessage("PUGameObject", icon);
			}

			if(sendTarget != null && !functionName.Equals(string.Empty))
			{
				popUpWindow.SendMessage("PUOkButton", sendTarget);
				popUpWindow.SendMessage("PUOkButtonMethodSetter", functionName);
			}
			else
			{
				popUpWindow.SendMessage("PUOkButton", popUpWindow);
				popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
			}
			
			popUpWindow.SendMessage( "CloseButtonDelete");
			popUpWindow.SendMessage( "PULabel", text );
			popUpWindow.SendMessage( "Active", true );
		}

		/// <summary>
		/// OK handler for fatal errors: closes the popup and fades out to scene index 1.
		/// </summary>
		public void MoveToTopScene()
		{
			popUpWindow.SendMessage("Close");
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(1);
		}

		/// <summary>
		/// OK handler for sale-period errors: closes the popup and reloads the series list from the
		/// server.
		/// </summary>
		public void CloseAndRequestSeriesList()
		{
			popUpWindow.SendMessage("Close");
			SendRequestSeriesList();
		}

		/// <summary>
		/// Writes the list into the PlayerPrefs slots named in Config, skipping slots whose stored
		/// value already matches. Slots beyond the list's length get DEFAULT_ID. If anything
		/// throws, every existing slot is reset to DEFAULT_ID and it returns false;
		/// PlayerPrefs.Save runs only on success.
		/// </summary>
		private bool SaveSeriesIdArray(ref List<int> setSeriesIdArray)
		{
			try
			{
				for(int i=0;i<Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY.Length;i++)
				{
					if(i < setSeriesIdArray.Count)
					{
						if(setSeriesIdArray[i] != PlayerPrefs.GetInt(Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY[i]))
						{
							PlayerPrefs.SetInt(Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY[i], setSeriesIdArray[i]);
						}
					}
					else
					{
						PlayerPrefs.SetInt(Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY[i], DEFAULT_ID);
					}
				}
			}
			catch(System.Exception e)
			{
				InitializePlayerPrefsSeriesIdList();
				Debug.Log("ShopStoryController SaveSeriesIdArray : " + e.Message);
				return false;
			}

			PlayerPrefs.Save();

			return true;
		}

		/// <summary>
		/// Returns exactly one entry per configured slot, with -1 for a slot never written, so
		/// callers can rely on its length.
		/// </summary>
		private List<int> GetSeriesIdList()
		{
			List<int> seriesIdArray = new List<int>();

			foreach( string key in Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY )
			{
				// キーがチェックして取得
				if(PlayerPrefs.HasKey(key))
				{
					seriesIdArray.Add(PlayerPrefs.GetInt(key));
				}
				else
				{
					seriesIdArray.Add(-1);
				}
			}

			return seriesIdArray;
		}

		/// <summary>
		/// Resets only slots that already exist; absent keys already read as -1 in GetSeriesIdList.
		/// </summary>
		private void InitializePlayerPrefsSeriesIdList()
		{
			foreach( string key in Config.PREFSKEYS_SHOP_STORY_SERIES_ARRAY)
			{
				if(PlayerPrefs.HasKey(key))
				{
					PlayerPrefs.SetInt(key,DEFAULT_ID);
				}
			}

			PlayerPrefs.Save();
		}

		/// <summary>
		/// True only when the value parses as a date that has not yet passed, compared with the
		/// device's local time. For example, an end of 10:00 checked at 09:59:30 gives 30 seconds
		/// and returns true. A missing key or an unparseable value logs the error and returns
		/// false.
		/// </summary>
		public bool CheckTerm(IDictionary checkData, string checkKey)
		{
			bool result = false;

			if(!ShopStoryConfig.isEmpty(checkData, checkKey))
			{
				try
				{
					DateTime saleEndDate = System.Convert.ToDateTime(checkData[checkKey]);
					TimeSpan span = saleEndDate-System.DateTime.Now;

					if(span.TotalSeconds>=0)
					{
						result = true;
					}	
				}
				catch(System.Exception e)
				{
					Debug.Log("CheckTerm : " + e.Message);
				}
			}

			return result;
		}

		/// <summary>
		/// Values compared with exchange_execute_status in ContinuePopUp.
		/// </summary>
		private enum ExchangeExcuteStatus
		{
			Fail     = 0,
			Success  = 1,
			Shortage = 2,
		}

		/// <summary>
		/// Each value except MaxState indexes panelArray; MaxState is the panel count.
		/// </summary>
		public enum State
		{
			Series   = 0,
			Story    = 1,
			MaxState = 2,
		}
	}

}
