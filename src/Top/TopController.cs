/*
 * Runs the title screen. On first launch Awake stores default settings in PlayerPrefs and goes
 * straight to the opening movie scene. On later launches it makes sure the shared asset bundle
 * loader and town data objects exist, and Start then creates the BGM object, runs the native
 * check, links the popup manager and sends the top API request through TopDataAccess, which is
 * handed this controller. TopApiResult reads the flags assigned through the write-only properties,
 * so those must be set before it runs. Each frame Update runs an idle countdown back to the
 * opening movie, keeps the version label anchored and opens a pending ad popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Town;

namespace Top
{
	/// <summary>
	/// トップ画面データ制御
	/// </summary>
	public class TopController : MonoBehaviour
	{
		/// <summary>オープニングムービーのファイル名</summary>
		private const string OPENING_MOVIE = "opening_movie.mp4";
		/// <summary>
		/// Taken from topPopupManager.objPopup in Start; Update treats a y scale of 0 as the popup
		/// being hidden, which is one condition for the idle countdown.
		/// </summary>
		private GameObject popUpWindowClone;
		private GameObject soundPlayer;
		private GameObject deviceEventManager;
		private GameObject objAssetbundleLoader;
		/// <summary>
		/// Seconds of idle time before the opening movie is loaded, compared against ProcessedTime
		/// in Update.
		/// </summary>
		private float gotoOpeningMovieTerm = 60;
		/// <summary>
		/// Accumulates Time.deltaTime while the countdown is active and is reset to 0 whenever
		/// Update decides it is not.
		/// </summary>
		private float ProcessedTime;
		private bool _isGotoOpeningMovie = true;
		private bool isProcessingGotoOpeningMovie;
		/// <summary>
		/// Set once a scene change starts, so neither the start button nor the idle timer can start
		/// a second load.
		/// </summary>
		private bool isPushBtnStart;
		private TopDataAccess topDataAccess;
		/// <summary>
		/// Scene loaded by the start button; the ErrorScene index disables the button.
		/// </summary>
		private int nextSceneIndex;
		private int assetbundleVersion;
		private bool isAppliUpdateOpt;
		private bool isStopAccount;
		/// <summary>
		/// The idle countdown is only evaluated for values above RegistrationStep.OLD_PLAYER.
		/// </summary>
		private int regStep;
		private TopPopupManager topPopupManager;
		private bool _isAdPopUpVisible;
		public AdPopUpWindowController adPopUpWindowController;
		private TownKeepData townKeepData;
		private GameObject AnchorTopRight;
		private GameObject RootObject;
		/// <summary>
		/// Copied from UIRootScale each frame; a positive value pushes the version label down.
		/// </summary>
		private float marginSize ;
		/// <summary>
		/// Fallback local position for the version label; its y is also the base that marginSize is
		/// subtracted from.
		/// </summary>
		private Vector3 DefaultAnchorTopRight = new Vector3( -5f,-5, -10f);
		public int NextSceneIndex {
			set {
				nextSceneIndex = value;
			}
		}

		public int AssetbundleVersion {
			set {
				assetbundleVersion = value;
			}
		}

		public bool IsAppliUpdateOpt {
			set {
				isAppliUpdateOpt = value;
			}
		}

		public bool IsStopAccount {
			set {
				isStopAccount = value;
			}
		}

		public int RegStep {
			set {
				regStep = value;
			}
		}

		public bool IsAdPopUpVisible {
			set {
				_isAdPopUpVisible = value;
			}
		}

		/// <summary>
		/// スクリプト初期化
		/// </summary>
		private void Awake()
		{
			// An empty device_uid marks the first launch, so the defaults are written once. The
			// movie keys match the ones the idle path in Update writes.
			if (PlayerPrefs.GetString("device_uid") == string.Empty) {
				//初回起動
				PlayerPrefs.SetString("device_uid", SystemInfo.deviceUniqueIdentifier);
				PlayerPrefs.SetFloat("story_text_shade", 0.6f);
				PlayerPrefs.SetFloat("bgm_bolume", 0.4f);
				PlayerPrefs.SetFloat("se_bolume", 0.8f);
				PlayerPrefs.SetInt("is_push_notification", 1);
				PlayerPrefs.SetInt("story_text_speed", 100);
				PlayerPrefs.SetString("load_movie_file_name", OPENING_MOVIE);
				PlayerPrefs.SetInt("movie_play_next_scene", 1);
				// This branch skips the lookups below, so townKeepData, RootObject and
				// AnchorTopRight stay unset.
				Application.LoadLevel((int)SCENE_TYPE.OpeningMovieScene);
			} else {

				// A bundle URL that differs from the last stored one marks the bundle update as
				// incomplete.
				if (!AssetBundleLoader.GetAssetBundleUrl().Equals(PlayerPrefs.GetString("last_assetbundle_url"))) {
					PlayerPrefs.SetInt("AssetBundleUpdateCompFlag", (int)AssetBundleUpdateCompFlag.INCOMPLETE);
				}

				//_ASSETBUNDLE_LOADER
				if (!GameObject.Find("_ASSETBUNDLE_LOADER")) {
					objAssetbundleLoader = (GameObject)Instantiate(Resources.Load("AssetBundle/_ASSETBUNDLE_LOADER"), Vector3.zero, Quaternion.identity);
					objAssetbundleLoader.name = "_ASSETBUNDLE_LOADER";
				}

				if (GameObject.Find("TownKeepDataObject") == null) {
					//TownKeepDataObjectがない
					GameObject obj = (GameObject)Instantiate(Resources.Load("TownFarm/TownKeepDataObject"), Vector3.zero, Quaternion.identity);
					obj.name = "TownKeepDataObject";
				}

				// Looked up by name so that it works whether the object already existed or was
				// just created.
				townKeepData = GameObject.Find("TownKeepDataObject").GetComponent<TownKeepData>();

				// These objects are optional; a missing one leaves its field null, and Update and
				// SetAnchorTopRightPosition check for that.
				if(GameObject.Find("AdPopUpWindowController")){
					adPopUpWindowController = GameObject.Find("AdPopUpWindowController").GetComponent<AdPopUpWindowController>();
				}
				if(GameObject.Find("AnchorTopRight/AppliVersion")){
					AnchorTopRight = GameObject.Find("AnchorTopRight/AppliVersion");
				}
				if (GameObject.Find("UI Root (2D)")){
					RootObject = GameObject.Find("UI Root (2D)");
				}
			}
		}

		/// <summary>
		/// トップ画面初期化処理開始
		/// </summary>
		private void Start()
		{

			// BGM管理GameObject
			instatiateBGMManager();
			CheckFraudInfo();
			FiveRocksUtility.CreateObj();

			// Start requires TopPopupManager on the same GameObject. It gets a back reference so
			// it can call into this controller.
			topPopupManager = GetComponent<TopPopupManager>();
			topPopupManager.TopController = GetComponent<TopController>();
			popUpWindowClone = topPopupManager.objPopup;

			//get Information
			TopApiBegin();
		}

		/// <summary>
		/// Top情報取得Api開始
		/// </summary>
		private void TopApiBegin()
		{
			topDataAccess = gameObject.GetComponent<TopDataAccess>();
			topDataAccess.CallApi = "top_api";

			//send request -start-
			IDictionary param = new Dictionary<string,object>();
			// The platform is always sent as ANDROID, whatever device runs this.
			param["platform_id"] = (int)PlatformConstants.ANDROID;
			param["device_name"] = SystemInfo.deviceName;
			param["device_model"] = SystemInfo.deviceModel;
			param["operating_system"] = SystemInfo.operatingSystem;
			param["last_file_update_date"] = PlayerPrefs.GetString("last_update_date");
			param["local_data_delete_time"] = PlayerPrefs.GetString("local_data_delete_datetime");
			param["phone_identifier_key"] = NsPlugin.GetSecureUDID();
			param["idfv"] = NsPlugin.GetIdfv();
			param["adid"] = NsPlugin.GetAccd();
			param["scene_type"] = (int)AssetBundleScene.TOP;
			param["assetbundle_type"] = (int)AssetBundleListType.TOP;
			param["vlink_vid"] = VLinkPlugin.GetUniqueID();
			// Defaults to NOTSEND and becomes SEND while the stored flag is incomplete.
			// TopApiResult marks it complete, so the id is flagged on each launch until a result
			// has been handled.
			param["send_vid_flag"] = (int)IsSendVid.NOTSEND;
			if (PlayerPrefs.GetInt("vid_send_complete_flag") == (int)VidSendCompleteFlagState.INCOMPLETE) {
				param["send_vid_flag"] = (int)IsSendVid.SEND;
			}
			topDataAccess.SendData = param;
			//send request -end-
			topDataAccess.TopController = gameObject.GetComponent<TopController>();
			topDataAccess.ApiBegin(false);
		}

		/// <summary>
		/// Api結果受信
		/// </summary>
		public void TopApiResult()
		{
			// Order decides precedence. If both flags are true, only the stop popup shows and
			// isAppliUpdateOpt stays set. The bundle load starts only when neither flag is set.
			if (isStopAccount) {
				//アカウントストップ
				topPopupManager.DisplayStopAccountInfoPopup();
			}else if (isAppliUpdateOpt) {
				//新バージョンのアプリリリース
				topPopupManager.DisplayNewVersionPopup();
				// Cleared so a later result does not show the version popup again.
				isAppliUpdateOpt = false;
			} else {
				AssetBundleLoaderTopLoadStart(assetbundleVersion);
			}
			// Runs in all three branches, including account stop.
			townKeepData.TranceiveDbData();
			if (PlayerPrefs.GetInt("vid_send_complete_flag") == (int)VidSendCompleteFlagState.INCOMPLETE) {
				PlayerPrefs.SetInt("vid_send_complete_flag", (int)VidSendCompleteFlagState.COMPLETE);
			}
		}

		private void Update()
		{
			// The countdown decision only changes while the popup exists and regStep passes the
			// check; otherwise isProcessingGotoOpeningMovie keeps its last value.
			if (popUpWindowClone && regStep > (int)RegistrationStep.OLD_PLAYER) {
				if(popUpWindowClone.transform.localScale.y == 0 && AssetBundleDataManager._isAwake && _isGotoOpeningMovie){
					isProcessingGotoOpeningMovie = true;
				}
				else{
					isProcessingGotoOpeningMovie = false;
				}
				if(!isProcessingGotoOpeningMovie){
					ProcessedTime = 0;
				}
			}

			//アンカー座標の調整
			SetAnchorTopRightPosition();

			if (isProcessingGotoOpeningMovie) {
				ProcessedTime += Time.deltaTime;
				// At 60 fps each frame adds about 0.0167, so the movie loads after roughly 3600
				// idle frames. isPushBtnStart makes this fire once.
				if (ProcessedTime > gotoOpeningMovieTerm && !isPushBtnStart) {
					isProcessingGotoOpeningMovie = false;
					isPushBtnStart = true;
					PlayerPrefs.SetString("load_movie_file_name", TopController.OPENING_MOVIE);
					PlayerPrefs.SetInt("movie_play_next_scene", 1);
					NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)SCENE_TYPE.OpeningMovieScene);
				} 
			}

			// The ad popup waits until no progress bar clone exists. The flag is cleared first, so
			// it is consumed even when adPopUpWindowController is null.
			if(_isAdPopUpVisible && null == GameObject.Find("ProgressBar(Clone)")){
				_isAdPopUpVisible = false;
				if(null != adPopUpWindowController){
					adPopUpWindowController.ActiveAdPopUpWindow();
				}
			}
		}

		/// <summary>
		/// PushButtonStart
		/// </summary>
		private void StartButton()
		{
			StartCoroutine(StartButtonNextScene());
		}

		/// <summary>
		/// ユーザ情報取得失敗時
		/// </summary>
		public void DisplayFailedUserInfo()
		{
			topPopupManager.DisplayFailedGetUserInfoPopup();
		}

		/// <summary>
		/// PushButtonStart
		/// </summary>
		private IEnumerator StartButtonNextScene()
		{
			// Does nothing if the target is ErrorScene or a scene change has already started.
			// nextSceneIndex is 0 until assigned.
			if ( nextSceneIndex != (int)SCENE_TYPE.ErrorScene && !isPushBtnStart) {
				isProcessingGotoOpeningMovie = false;
				isPushBtnStart = true;
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(nextSceneIndex);
				yield return null;
			}
		}

		/// <summary>
		/// AssetBundleLoaderTopLoadStart
		/// </summary>
		/// <param name="atlasVersion">AssetBundleのVersion</param>
		private void AssetBundleLoaderTopLoadStart(int atlasVersion)
		{
			// If the loader object is absent, no bundle load is started and nothing reports it.
			if (GameObject.Find("_ASSETBUNDLE_LOADER")) {
				GameObject.Find("_ASSETBUNDLE_LOADER").SendMessage("TopLoadStart", atlasVersion);
			}
		}

		private void instatiateBGMManager()
		{
			// BGM管理GameObject
			if (!soundPlayer && !GameObject.Find("sceneBGMObject")) {
				soundPlayer = new GameObject("sceneBGMObject");
				soundPlayer.AddComponent<SceneBGMManager>();
				soundPlayer.layer = 0;
				soundPlayer.transform.localPosition = Vector3.zero;
				soundPlayer.transform.localScale = Vector3.one;
			}
		}

		public void InstatiateMemoryChecker(float ratio, int buffer, string word){
			// Only the first call's ratio, buffer and word take effect; later calls find the
			// object and return.
			if (!GameObject.Find("MemoryCheckObject"))
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("Common/MemoryCheckObject"), Vector3.zero, Quaternion.identity);
				obj.name = "MemoryCheckObject";
				MemoryChecker memoryChecker = obj.GetComponent<MemoryChecker>();
				memoryChecker.UseRatio = ratio;
				memoryChecker.BufferSize = buffer;
				memoryChecker.DisplayWord = word;
				Debug.Log("MemoryChecker : ratio="+ratio+" ,buffer="+buffer);
			}
		}

		public void OnGUI()
		{
		}

		public void IsGotoOpeningMovie(bool isGoto){
			// This only matters inside Update's popup and regStep branch, where it gates the
			// countdown.
			_isGotoOpeningMovie = isGoto;
		}

		/// <summary>
		/// AnchorTopRightの座標を調整する
		/// </summary>
		public void SetAnchorTopRightPosition(){
			// Without RootObject, marginSize keeps its last value, which is 0 at first.
			if(RootObject){
				marginSize = RootObject.gameObject.GetComponent<UIRootScale>().marginSize;
			}

			if ( null != AnchorTopRight && marginSize>0){
				// For example, a margin of 20 gives y = -5 - 20 = -25, with x and z unchanged. A
				// margin of 0 resets the label to (-5, -5, -10) in the branch below.
				AnchorTopRight.transform.localPosition = new Vector3(AnchorTopRight.transform.localPosition.x, DefaultAnchorTopRight.y-marginSize, AnchorTopRight.transform.localPosition.z);
			}
			else if ( null != AnchorTopRight){
				AnchorTopRight.transform.localPosition =new Vector3(DefaultAnchorTopRight.x, DefaultAnchorTopRight.y, DefaultAnchorTopRight.z);
				
			}
		}

		/// <summary>
		/// Creates a Java object, gets the current Unity activity and passes it with two report
		/// endpoints to the native method. The using blocks release each JNI reference.
		/// </summary>
		public static void CheckFraudInfo()
		{
			using (AndroidJavaObject ErrorReport = new AndroidJavaObject("com.voltage.vg.u.y"))
			{
				using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						ErrorReport.Call("e", currentActivity, "http://fraud.example/nt/common/", "http://fraud.example/nt/bin/errorreport.php");
					}
				}
			}
		}
	}
}
