/*
 * Runs the download screen: it asks the server which asset files changed, saves them under the
 * persistent data path, and shows tappable tips in the meantime. Awake picks the tips set, a
 * tutorial set when reg_step is 5, and Start sets the paths, shows the first tip and runs
 * StartDownload. StartDownload splits the pending list in half: a coroutine fetches the first half
 * file by file, and a chain of WebClient async downloads fetches the second, both raising
 * downloaded_file_count. loadLevel leaves only when that count equals the total and at least one
 * tap has happened; failures end in an error popup whose button reloads this scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System;
using System.Net;
using System.Text.RegularExpressions;
using CommonDefine;
using static Config;
public class TopDownload : MonoBehaviour
{
		public GameObject DataTranceiverPref;
		public string callApi = "top_api";
	private const int AKIOS_TIPS_IMG_MAX	= 2;
	private const int TIPS_IMG_MAX	= 6;
	private const int TUTORIAL_TIPS_IMG_MAX	= 2;
	/// <summary>
	/// Awake draws a random tips id from 1 to TIPS_PATTERN inclusive, because the int Random.Range
	/// excludes its upper bound.
	/// </summary>
	private const int TIPS_PATTERN	= 6;
	/// <summary>
	/// Tips ids, also used as indexes into TopDownloadTips.ObjTips; ids 0 to 2 share one layout and
	/// background, 3 uses the profile position, and 4 to 6 fall to the default branches in
	/// SetStartTipsSprite.
	/// </summary>
	private const int TUTORIAL_TIPS	= 0;
	private const int STORY_TIPS	= 1;
	private const int GAME_TIPS		= 2;
	private const int PROFILE_TIPS	= 3;
	/// <summary>
	/// Sprite names are built by appending a number, e.g. TopDownloadTips_3 and BgChara_3 when
	/// click_count is 3.
	/// </summary>
	private const string TIPS_SPRITE_NAME_PREFIX = "TopDownloadTips_";
	private const string NOWLOADING_M_CHARA_ID = "nowloading_m_chara_id_";
	private const string BG_CHARA_PREFIX = "BgChara_";
	/// <summary>
	/// Reply from the DataTranceiver call; StartDownload reads it and loadLevel clears it when
	/// leaving.
	/// </summary>
	private IDictionary receive_data_arr = null;
	public enum FILE_TYPE{
		NORMAL = 0,
		AUDIO  = 1,
		ZIP    = 2,
	};
	/// <summary>
	/// Set only when every counted file has arrived; OnClickBgTopDownload uses it to leave on the
	/// next tap and to stop reshowing the loading animation.
	/// </summary>
	private bool finishDownloadFlag = false;
	/// <summary>
	/// Random 1 to 6, or TUTORIAL_TIPS (0) when reg_step is 5.
	/// </summary>
	private int tips_sprite_prefix_id;
	private UISprite BgTopDownloadBackground;
	private UISprite uispriteTips;
	private UISprite uispriteBgTopDownloadBackground;
	private UIAtlas uiatlasTips;
	private GameObject objTips;
	private Vector3 _vector3ProfileTips = new Vector3(0, 230, -30);
	private Vector3 _vector3TutorialTips = new Vector3(0, 240, -30);
	private readonly Vector3 PercentLabelPos = new Vector3(0, 1.5f, -60);
	private readonly Vector3 PercentLabelScale = new Vector3(20, 20, 1);
	// paths
	private string normal_file_path;
	private string audio_file_path;
	// REG EXP
	private static string CONST_BGM_REGEX = "bgm.*";
	private static string CONST_SE_REGEX = "se.*";
	private static string CONST_VOICE_REGEX = "v_*";
	private static string CONST_META_REGEX = ".*[.]meta";
	/// <summary>
	/// The patterns are unanchored, so any name containing .mp3 or .wav goes to the Audio folder,
	/// not just names ending in it.
	/// </summary>
	private static Regex mp3_reg = new Regex("\\.mp3");
	private static Regex wav_reg = new Regex("\\.wav");
	// show now_loading image
	private GameObject objNowLoadingAnimation;
	private GameObject objNowLoadingCharaImg;
	/// <summary>
	/// Names still to fetch, kept free of duplicates; after the split it holds only the first half.
	/// </summary>
	private IList<string> _DownloadFileList = new List<string>();
	/// <summary>
	/// Second half, consumed from its head by the WebClient chain.
	/// </summary>
	private List<string> _DownloadFileList_sub;
	WWW _www;
	void Awake()
	{
		objAnchor = GameObject.Find("Anchor");
		objNowLoadingAnimation 	= objAnchor.transform.FindChild ("TopDownloadLoadingAnimation").gameObject;
		objNowLoadingCharaImg 	= objNowLoadingAnimation.transform.FindChild ("NowLoadingCharaImg").gameObject;
		tips_sprite_prefix_id = UnityEngine.Random.Range (1, TIPS_PATTERN + 1);
		tipsImgMax = TIPS_IMG_MAX;
		// reg_step 5 switches to the tutorial tips: is_readed_tutorial_tips_flag is cleared so the
		// scene cannot leave until the tips have been paged through, and only in this case is a
		// progress bar created; otherwise progressBar stays null and every progress update is
		// skipped.
		if( PlayerPrefs.GetInt ("reg_step") == 5 )
		{
			tips_sprite_prefix_id = TUTORIAL_TIPS;
			click_count = 1;
			is_readed_tutorial_tips_flag = false;
			tipsImgMax = AKIOS_TIPS_IMG_MAX;
			if( ! progressBar )
			{	
				progressBar = (GameObject)Instantiate( Resources.Load("Prefab/ProgressBar"),Vector3.zero,Quaternion.identity);
				progressBar.transform.parent		= GameObject.Find("Anchor").transform;
				progressBar.transform.localPosition	= new Vector3(0,-168,-50);
				progressBar.transform.localScale	= new Vector3(1.0f , 1.0f, 1.0f );
			}
			progressBarController = progressBar.GetComponent<ProgressBarController>();
			progressBarController.SetActivePercentLabel();
			GameObject obj = progressBarController.PercentLabelObj;
			obj.transform.localPosition = PercentLabelPos;
			obj.transform.localScale = PercentLabelScale;
		}
		dl_file_status="Awake";
	}
	private GameObject DataTranceiverPrefClone;
	IList _itemCheckList;
	// Use this for initialization
	IEnumerator Start ()
	{
		string temp_normal = SwitchPersistentDataPath.GetPersistentDataPath();
		normal_file_path = temp_normal + "";
		audio_file_path  = temp_normal + "/Audio";
		SetStartTipsSprite( tips_sprite_prefix_id );
		// Returning StartDownload's enumerator lets Unity run it as the body of this Start
		// coroutine.
		return StartDownload();
	}
	public IEnumerator StartDownload(){
		scene_status="DownloadStart!!!";
		downloaded_file_count 	= 0;
		total_dl_file_count		= 0;
		instantiatePopUpWindow();
		DirectoryInfo dir_normal = new DirectoryInfo(normal_file_path);
		if( !dir_normal.Exists ) {
			dir_normal.Create();
		}
		DirectoryInfo dir_audio = new DirectoryInfo(audio_file_path);
		if( !dir_audio.Exists ) {
			dir_audio.Create();
		}
		// The transceiver is created only if none exists; a successful reply destroys it, so a
		// later run asks the server again.
		if( !DataTranceiverPrefClone ) {
			scene_status="Data Tranceiving...";
			DataTranceiverPrefClone = (GameObject)Instantiate(DataTranceiverPref);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi( callApi );
			IDictionary send_data_arr = new Dictionary<string, System.Object>();
			// Sends the stored last_update_date; a new one is saved at the end only when every
			// file has arrived, so a partial run sends the old stamp again.
			send_data_arr.Add("last_file_update_date",PlayerPrefs.GetString("last_update_date"));
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData( send_data_arr );
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setIsDisplayLoadingAnimation(false);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
			// Polls once per frame until the transceiver reports done.
			while(!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()) {
				yield return null;
			}
		}
		// DataTranceive! response GetAppInfo
		receive_data_arr = (DataTranceiverPrefClone) ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
		if( receive_data_arr != null ) {
			// The reply must hold a bool under result; the cast throws for any other type.
			bool result = (bool)receive_data_arr["result"];
			if( result == true ) {
				scene_status="Tranceive Success!";
				DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
				Destroy(DataTranceiverPrefClone);

				//new User data and reg_step set.
				PlayerPrefs.SetInt( "reg_step" , System.Convert.ToInt32(receive_data_arr["reg_step"]) );

				// localのlast_update_dateを取得
				string last_update_internal = PlayerPrefs.GetString("last_update_date");
				if( last_update_internal == null) {
					last_update_internal = "0000-00-00 00:00:00";
				}

				scene_status="Check update_file!";
				// update_file
				if(receive_data_arr["update_file"] != null) {
					// update_file names are queued even when the file already exists, so the local
					// copy is overwritten; names already queued are skipped.
					_itemCheckList = (IList)receive_data_arr["update_file"];
					foreach( string filename in _itemCheckList ) {
						if( !_DownloadFileList.Contains(filename) ) {
							_DownloadFileList.Add(filename);
						}
					}
				}
				scene_status="Checking update_file Finished! Check down_load_file!";
				// down_load_file
				if(receive_data_arr["down_load_file"] != null) {
					// down_load_file names are queued only when no file of that name is saved yet.
					_itemCheckList = (IList)receive_data_arr["down_load_file"];
					foreach( string filename in _itemCheckList ) {
						if( !(isFileExist(filename)) && !_DownloadFileList.Contains(filename) ) {
							_DownloadFileList.Add(filename);
						}
					}
				}
				scene_status="Checking down_load_file Finished!";
				if( _DownloadFileList.Count > 0 ) {
					scene_status="Download & Upload Start.";
					total_dl_file_count = _DownloadFileList.Count;
					// total_dl_file_count was taken before the split, so it covers both halves;
					// the first goes to the coroutine loop below, the second to the WebClient
					// chain.
					List<string>[] divide_list = Partition<string>( _DownloadFileList, 2);
					_DownloadFileList = divide_list [0];
					_DownloadFileList_sub = divide_list [1];
					if( _DownloadFileList_sub.Count > 0 ) {
						// Starts the background chain first, so both halves download at the same
						// time.
						DownLoadexcecute_sub();
					}
					foreach( string filename in  _DownloadFileList ) {
						// Stops starting new files after a failure in either half.
						if( isDownloadError == true || isRequestTimeOut == true ) {
							break;
						}
						// Each file's request and read loop run synchronously inside one coroutine
						// step, so the frame waits for that file; the yield only spaces files one
						// frame apart.
						yield return StartCoroutine(DownLoadexcecute( filename ));
					}
					// Waits for the WebClient half, whose completions arrive outside this
					// coroutine, or for a failure flag.
					while(downloaded_file_count < total_dl_file_count) {
						if( (isDownloadError == true || isRequestTimeOut == true ) ) {
							break;
						}
						yield return null;
					}
				}
				else
				if( progressBar != null )
					progressBarController.setProgress( 1 );
				scene_status="Download & Upload Finished.";
				// Success means the count equals the total; when nothing was queued, both are 0.
				if( total_dl_file_count == downloaded_file_count ) {
					scene_status="All Download Finished!! Goto NextScene(^o^)";
					Debug.Log("scene_status="+scene_status);
					objNowLoadingAnimation.SetActive(false);
					finishDownloadFlag = true;

				}else{
					// isDownloadError selects the storage-full message; any other shortfall,
					// including a WebException, gets the connection message.
					instantiateErrorPopup();

					if( isDownloadError == true ) {
						DownloadErrorPopup();
					}else {
						ConnectionErrorPopup();
					}
				}
				if( total_dl_file_count == downloaded_file_count ) {
					// Because the new stamp is saved only here, the files of a failed run are
					// offered again next time.
					PlayerPrefs.SetString("last_update_date",System.Convert.ToString(receive_data_arr["last_update_date"]));
				}
				Debug.Log("(string)System.Convert.ToString( receive_data_arr[Config.PREFSKEYS_LAST_FILE_UPDATE_DATE] )="+System.Convert.ToString( receive_data_arr["last_update_date"] ));
			}else{
				// A reply whose result is false also gets the connection error.
				instantiateErrorPopup();
				ConnectionErrorPopup();
			}
			// Leaves here only if the tips need no reading; otherwise a later tap calls loadLevel,
			// and loadLevel still needs at least one tap.
			if( result == true && is_readed_tutorial_tips_flag == true ) {
				loadLevel();
			}
		}
	}
		/// <summary>
		/// Downloads the head of _DownloadFileList_sub asynchronously; the completion handler
		/// removes that head and calls this again, so the second half is fetched one file at a
		/// time, in order.
		/// </summary>
		private void DownLoadexcecute_sub(){
		string filename = _DownloadFileList_sub[0];
		string URL = ApiConfig.ServerUrl + filename;
		string temp_save_path = GetSavePath( filename );
		
		using (WebClient client = new WebClient ()) {
			try {
				client.DownloadFileCompleted += new AsyncCompletedEventHandler (HandleWebClientDownloadFileCompleted);
				client.DownloadFileAsync(new Uri(URL), temp_save_path);
			} catch (Exception ex) {
				// A failure while starting the download sets the same flags as the coroutine path.
				if ( typeof(WebException) == ex.GetType()) {
					isRequestTimeOut = true;
				} else {
					isDownloadError = true;
				}
				client.CancelAsync ();
			}
		}
}
	/// <summary>
	/// Completion of one WebClient download. On error it sets a flag and returns, which ends the
	/// chain with the failed file still at the head; on success it counts the file, which
	/// StartDownload's wait loop sees, and starts the next. The progress bar is not updated here.
	/// </summary>
	private void HandleWebClientDownloadFileCompleted (object sender, AsyncCompletedEventArgs e)
	{
		if (e.Error != null) {
			if (typeof (WebException) == e.Error.GetType ()) {
				isRequestTimeOut = true;
			}		
			else {
				isDownloadError = true;
			}		
			return;
		}
		downloaded_file_count++;
		if( _DownloadFileList_sub.Count > 0) {
			_DownloadFileList_sub.RemoveAt(0);
		}
		if( _DownloadFileList_sub.Count != 0) {
			DownLoadexcecute_sub();
		}
	}
	/// <summary>
	/// Splits list into totalPartitions consecutive chunks of ceil(Count / totalPartitions) items.
	/// Example: 7 items into 2 gives sizes 4 and 3, and 1 item gives 1 and 0, hence the Count check
	/// on the second half.
	/// </summary>
	private List<T>[] Partition<T>(IList<T> list, int totalPartitions) {
		if (list == null)
			throw new ArgumentNullException ("list");
		if (totalPartitions < 1)
			throw new ArgumentOutOfRangeException ("totalPartitions");		
		List<T>[] partitions = new List<T>[totalPartitions];		
		int maxSize = (int)Math.Ceiling (list.Count / (double)totalPartitions);
		int k = 0;
		for (int i = 0; i < partitions.Length; i++) {
			partitions[i] = new List<T>();
			for( int j = k; j < k + maxSize; j++ ) {
				// Stops at the end of the list, which leaves the last chunks short or empty.
				if( j >= list.Count ) {
					break;
				}
				partitions[i].Add(list[j]);
			}
			k += maxSize;
		}
		return partitions;
	}		
	/// <summary>
	/// click_count is the 1-based number of the tip shown; total_click_count starts at 1 and gains
	/// one per tap, so it exceeds 1 once any tap has happened.
	/// </summary>
	int click_count = 1;
	int total_click_count = 1;
	/// <summary>
	/// Keeps only the file name and drops any folder part of the server path, e.g. images/a.png is
	/// saved as normal_file_path/a.png.
	/// </summary>
	private string GetSavePath( string filename ) {
		string temp_save_path = normal_file_path + "/" + Path.GetFileName(filename);
		if(mp3_reg.IsMatch(filename) || wav_reg.IsMatch(filename)) {
			temp_save_path = audio_file_path + "/" + Path.GetFileName(filename);
		}
		return temp_save_path;
	}
	private IEnumerator DownLoadexcecute(string URL, string save_path){
		HttpWebRequest request = null;

		try {
			request = (HttpWebRequest)WebRequest.Create(URL);
			                
			request.Timeout = 1000 * 5;

			System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
			Stream strm = response.GetResponseStream();
			strm.ReadTimeout = 1000*10;
			FileStream fs = new FileStream(save_path,FileMode.Create,FileAccess.Write);

			byte[] readData = new byte[1024];
			int readSize = 0;
			do {
				readSize = strm.Read(readData, 0, readData.Length);
				fs.Write(readData, 0, readSize);
			}while(readSize > 0);
		downloaded_file_count++;
		if( progressBar != null )
			progressBarController.setProgress( (float)downloaded_file_count / (float)total_dl_file_count );
			
			request.Abort();
			strm.Dispose();
			fs.Dispose();
		}catch(Exception e){
			
			if( typeof(WebException) == e.GetType() ) {
				isRequestTimeOut = true;
			}else {
				isDownloadError = true;
			}

			if( request != null ) {
				request.Abort();
			}

			yield break;
		}
		yield return null;
	}

/// <summary>
/// Fetches ApiConfig.ServerUrl plus the name and writes it to GetSavePath's path, overwriting any
/// file already there.
/// </summary>
private IEnumerator DownLoadexcecute(string filename ){
	dl_file = filename;
		string URL = ApiConfig.ServerUrl + filename;
		string save_path = GetSavePath( filename );
		HttpWebRequest request = null;

		try {
			request = (HttpWebRequest)WebRequest.Create(URL);

			// Allows 5 seconds for a response; each read may then wait up to 10 seconds where the
			// stream supports timeouts.
			request.Timeout = 1000 * 5;

			System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
			Stream strm = response.GetResponseStream();
			if( strm.CanTimeout ) strm.ReadTimeout = 1000*10;
			FileStream fs = new FileStream(save_path,FileMode.Create,FileAccess.Write);

			byte[] readData = new byte[1024];
			int readSize = 0;
			// Copies 1 KB at a time until Read returns 0; the final Write of 0 bytes writes
			// nothing.
			do {
				readSize = strm.Read(readData, 0, readData.Length);
				fs.Write(readData, 0, readSize);
			}while(readSize > 0);
		// Progress is the share of all files counted so far, WebClient completions included, e.g.
		// 3 of 8 gives 0.375.
		downloaded_file_count++;
			if( progressBar != null )
				progressBarController.setProgress( (float)downloaded_file_count / (float)total_dl_file_count );

			request.Abort();
			strm.Dispose();
			fs.Dispose();
		}catch(Exception e){
			// The test is an exact type match. GetResponse throws WebException for timeouts and
			// HTTP error statuses, so those set isRequestTimeOut, while failures writing the file
			// set isDownloadError.
			if( typeof(WebException) == e.GetType() ) {
				isRequestTimeOut = true;
			} else {
				isDownloadError = true;
			}

			if( request != null ) {
				request.Abort();
			}
			// Ends the coroutine without counting the file; StartDownload then stops starting new
			// files.
			yield break;
		}

		yield return null;
	}

		/// <summary>
		/// Failure flags shared by both halves; nothing here clears them, and a retry goes through
		/// DownloadRetry, which reloads the scene.
		/// </summary>
		private bool isDownloadError = false;
		private bool isRequestTimeOut = false;
		//Scene状態のデータ用
		string scene_status;
		//DLファイル用
		string dl_file;
		string dl_file_status;

#region Private method
	/// <summary>
	/// Checks for a saved file of the same name; the greedy pattern strips everything up to the
	/// last slash, e.g. voice/v_a.mp3 becomes v_a.mp3, and the folder is chosen as in GetSavePath.
	/// </summary>
	private bool isFileExist(string filename){
		string file_name = System.Text.RegularExpressions.Regex.Replace(filename, ".+\\/", string.Empty);
		string temp_save_path;
		if(mp3_reg.IsMatch(filename) || wav_reg.IsMatch(filename)) {
			temp_save_path = audio_file_path + "/" + file_name;
		} else {
			temp_save_path = normal_file_path + "/" + file_name;
		}
		return File.Exists(temp_save_path) ? true : false;
	}
	/// <summary>
	/// Set as the OK action of both error popups; it closes the popup and fades into the current
	/// scene again, so the whole download restarts with a fresh component.
	/// </summary>
	private void DownloadRetry() {
		ErrorPopup.SendMessage("Close", false );
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( Application.loadedLevel );
	}

	private IEnumerator YesButton() {
		PopUpWindowClone.SendMessage("Close", false );
		return StartDownload();
	}

	#endregion

	private GameObject objAnchor;
	private int tipsImgMax;
	
	/// <summary>
	/// Sets up the first tip for the given tips id: the background sprite, the tips position, the
	/// atlas taken from TopDownloadTips at that id, and the tip sprite scaled to its size.
	/// </summary>
	private void SetStartTipsSprite( int tips_sprite_prefix_id ) {
		uispriteBgTopDownloadBackground = objAnchor.transform.FindChild( "TopDownload/BgTopDownload/BgTopDownloadBackground" ).GetComponent<UISprite>();
		int set_image_id = 0;
		// Ids 0 to 2 always use BgChara_0; the others use BgChara_ plus click_count, which is 1 at
		// this point.
		switch(tips_sprite_prefix_id) {
		case TUTORIAL_TIPS:
		case STORY_TIPS:
		case GAME_TIPS:
			set_image_id = 0;
			tipsImgMax = TUTORIAL_TIPS_IMG_MAX;
			break;
		default:
			set_image_id = click_count;
			break;
		}
		uispriteBgTopDownloadBackground.spriteName = BG_CHARA_PREFIX + set_image_id;
		
		objTips = objAnchor.transform.FindChild ("TopDownload/BgTopDownload/Tips").gameObject;	
		// Ids 4 and above match no case and keep the Tips object's position from the scene.
		switch(tips_sprite_prefix_id) {
		case TUTORIAL_TIPS:
		case STORY_TIPS:
		case GAME_TIPS:
			objTips.transform.localPosition = _vector3TutorialTips;
			break;
		case PROFILE_TIPS:
			objTips.transform.localPosition = _vector3ProfileTips;
			break;
		}
		uispriteTips = objTips.GetComponent<UISprite>();
		uiatlasTips = objTips.GetComponent<TopDownloadTips>().GetUIAtlas(tips_sprite_prefix_id);
		uispriteTips.atlas = uiatlasTips;
		
		// The scale is set to the sprite's inner width and height, so the tip is drawn at the size
		// it has in the atlas.
		float sprite_height = uiatlasTips.GetSprite(TIPS_SPRITE_NAME_PREFIX + click_count).inner.height;
		float sprite_width = uiatlasTips.GetSprite(TIPS_SPRITE_NAME_PREFIX + click_count).inner.width;
		objTips.transform.localScale = new Vector3(sprite_width,sprite_height,1);
		uispriteTips.spriteName = TIPS_SPRITE_NAME_PREFIX + click_count;
		Debug.Log("  width=" + sprite_width + ":height=" + sprite_height);
		// The loading character image is told by SendMessage which tip number is showing.
		objNowLoadingCharaImg.SendMessage( "setMCharaId", click_count );
	}
	
	/// <summary>
	/// False only in the tutorial case; while it is false, neither StartDownload nor the first
	/// branch of OnClickBgTopDownload will leave the scene.
	/// </summary>
	bool is_readed_tutorial_tips_flag = true;
	/// <summary>
	/// Handles a tap on the download background: it advances the tip, and it leaves once the files
	/// are done and the tips have been read.
	/// </summary>
	private void OnClickBgTopDownload() {
		int tips_count = uispriteTips.atlas.spriteList.Count;
		// Wraps to 1 after the last sprite in the atlas; with 4 sprites the sequence is 1, 2, 3,
		// 4, 1.
		click_count = (click_count >= tips_count) ? 1 : click_count + 1;
		Debug.Log ( "click_count:" + click_count );
		total_click_count += 1;
		if( is_readed_tutorial_tips_flag == true && finishDownloadFlag == true ) {
			loadLevel();
		}else {
			// Ids 3 and above change the background with each tip, while ids 0 to 2 keep
			// BgChara_0.
			if( tips_sprite_prefix_id >= PROFILE_TIPS 
				&& tips_sprite_prefix_id != TUTORIAL_TIPS ) {
				uispriteBgTopDownloadBackground.spriteName = BG_CHARA_PREFIX + click_count;
			}
			// Once the taps have passed every tip while files are still arriving, the loading
			// animation is shown.
			if( finishDownloadFlag != true && objNowLoadingAnimation.activeSelf != true && total_click_count > tips_count ) {
				objNowLoadingAnimation.SetActive(true);
			}
			// With a 2-sprite atlas, 2 taps make total_click_count 3, which exceeds 2 and marks
			// the tips read; loadLevel then leaves only if every file has arrived, and otherwise
			// StartDownload calls it when it finishes.
			if( is_readed_tutorial_tips_flag == false && total_click_count > tips_count ) {
				is_readed_tutorial_tips_flag = true;
				loadLevel ();
			}
			Debug.Log ( "TIPS_SPRITE_NAME_PREFIX + click_count:" + TIPS_SPRITE_NAME_PREFIX+click_count );
			float sprite_height = uiatlasTips.GetSprite (TIPS_SPRITE_NAME_PREFIX + click_count).inner.height;
			float sprite_width = uiatlasTips.GetSprite (TIPS_SPRITE_NAME_PREFIX + click_count).inner.width;
			uispriteTips.spriteName = TIPS_SPRITE_NAME_PREFIX + click_count;
			objTips.transform.localScale = new Vector3 (sprite_width, sprite_height, 1);
			// The character image follows the tip only while the loading animation is visible.
			if( finishDownloadFlag != true && objNowLoadingAnimation.activeSelf == true ) {
				objNowLoadingCharaImg.SendMessage( "setMCharaId", click_count );
			}
		}
	}
	
	/// <summary>
	/// Leaves only after at least one tap and only when every counted file has arrived; otherwise
	/// it returns, and StartDownload or a later tap calls it again.
	/// </summary>
	private void loadLevel() {
		if( 1 >= total_click_count ) {
			return;
		}
		if( total_dl_file_count == downloaded_file_count ) {
			scene_status="Goto NextScene(^o^)";

			int reg_step = PlayerPrefs.GetInt("reg_step");
			// Picks the next scene's build index from the reg_step the server sent; 5 and any
			// value outside 0 to 4 go to index 4.
			switch(reg_step){
			
			case 0:
				next_scene_index = 3;
				break;
			case 1:
				next_scene_index = 19;
				break;
			case 2:
				next_scene_index = 25;
				break;
			case 3:
				next_scene_index = 13;
				break;
			case 4:
				next_scene_index = 19;
				break;
			default  :
				next_scene_index = 4;
				break;
			}


			NGUIFadeInAndOut.FadeOutApplicationLoadLevel( next_scene_index );

			// Clears the stored reply and asks Unity to unload assets that nothing references.
			receive_data_arr = null;
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// Creates the popup window once under Anchor; later runs of StartDownload reuse the same
	/// object.
	/// </summary>
	private void instantiatePopUpWindow()
	{
		if( !PopUpWindowClone ) 
		{
			PopUpWindowClone = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowNGUI"),Vector3.zero,Quaternion.identity);
			PopUpWindowClone.layer = 0;
			PopUpWindowClone.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			PopUpWindowClone.transform.localPosition	= new Vector3 (0, 0, -90);
			PopUpWindowClone.transform.localScale		= new Vector3 (1, 1, 1);
		}
	}

	/// <summary>
	/// Created once in the same way as the popup window, but at z -300.
	/// </summary>
	private void instantiateErrorPopup()
	{
		if(!ErrorPopup){
			ErrorPopup = (GameObject)Instantiate( Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity);
			ErrorPopup.layer = 0;
			ErrorPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			ErrorPopup.transform.localPosition		= new Vector3 (0, 0, -300);
			ErrorPopup.transform.localScale			= new Vector3 (1, 1, 1);
		}
	}

	private GameObject PopUpWindowClone;
	private GameObject ErrorPopup;

	int total_dl_file_count = 0;
	int downloaded_file_count = 0;

	private UILabel DLCountProgressLabel;
	private GameObject progressBar;
	private ProgressBarController progressBarController;
	private	int next_scene_index;

	/// <summary>
	/// Rebuilds the popup through messages sent in order: hide it, add three label lines (a storage
	/// error title, a blank line, and a body saying the device is full and unneeded apps should be
	/// uninstalled), make OK call DownloadRetry on this object, remove the close button, set a
	/// small size, then show it. RequireReceiver logs an error for any message the popup does not
	/// handle.
	/// </summary>
	private void DownloadErrorPopup()
	{
		ErrorPopup.SendMessage("Active",false,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel","アプリ容量エラー",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel",string.Empty,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel","端末の容量が一杯です。不要アプリをアンインストールしてください",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PUOkButtonMethodSetter","DownloadRetry",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PUOkButton",gameObject,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("CloseButtonDelete",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("SetSize","Small",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("Active",true,SendMessageOptions.RequireReceiver);

	}

	/// <summary>
	/// Same sequence, with a communication error title and a body asking to try again where the
	/// signal is good.
	/// </summary>
	private void ConnectionErrorPopup()
	{
		ErrorPopup.SendMessage("Active",false,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel","通信エラー",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel",string.Empty,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PULabel","電波の良い所で再度試してください",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PUOkButtonMethodSetter","DownloadRetry",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("PUOkButton",gameObject,SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("CloseButtonDelete",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("SetSize","Small",SendMessageOptions.RequireReceiver);
		ErrorPopup.SendMessage("Active",true,SendMessageOptions.RequireReceiver);
	}

	public	void OnGUI()
	{
	}



}
