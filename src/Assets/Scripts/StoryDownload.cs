/*
 * Downloads a story data file into persistent storage and moves to scene 18 once it is on disk.
 * Start builds the MainStory folder path. The first Update calls download, which picks a temp file
 * name from AppData.StoryPlayMode and starts a WWW request. Later Update calls poll that request,
 * drive the progress bar and write the bytes to disk. The PlayerPrefs key story_play_status is
 * shared with other scenes: 0 while downloading, 1 when ready, 4 after a storage failure. Failures
 * load scene 1.
 */
using System;
using System.IO;
using UnityEngine;
using Story;

public class StoryDownload : MonoBehaviour
{
	private string _file_path;
	private bool _is_loaded = false;
	private string errorMessage;
	private WWW _www;
	private DirectoryInfo tmpDir;
	private string _file;
	private GameObject progressBar;
	private GameObject errorPopup;
	private bool isDownloadError;

	/// <summary>
	/// Only Bar is used, both as the popup's layer and as the base of its z offset.
	/// </summary>
	private enum _bar_priority
	{
		Bar = 0,
		Base = 1,
	}

	/// <summary>
	/// Awake runs before Start and Update, so the progress bar exists by the time Update shows it;
	/// it stays hidden until then and is parented to the object named Anchor.
	/// </summary>
	private void Awake()
	{
		if (progressBar == null) {
			progressBar = (GameObject)Instantiate (Resources.Load ("Prefab/ProgressBar"), Vector3.zero, Quaternion.identity);
			progressBar.SetActive (false);
			progressBar.transform.parent = GameObject.Find ("Anchor").transform;
			progressBar.transform.localPosition = new Vector3 (0, 0, -10);
			progressBar.transform.localScale = new Vector3 (1, 1, 1);
		}
	}

	// Use this for initialization
	public void Start ()
	{
		// Status 1 or 2 means the story is already available, so scene 18 is loaded without a new
		// download.
		int statusPath = PlayerPrefs.GetInt ("story_play_status");
		if (statusPath == 1 || statusPath == 2) {
			Application.LoadLevel (18);
		}

		var persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath ();
		_file_path = string.Format ("{0}/{1}/", persistentDataPath, "MainStory");
		tmpDir = new DirectoryInfo (_file_path);
		_is_loaded = false;

	}

	// Update is called once per frame
	public void Update ()
	{
		// The flag makes download run only on the first frame.
		if (_is_loaded == false)
		{
			_is_loaded = true;
			// Set to 0 before download so the polling block below is active; download itself may
			// change it to 1 or 4 on the same frame.
			PlayerPrefs.SetInt ("story_play_status", 0);
			download ();
		}

		if (PlayerPrefs.GetInt ("story_play_status") == 0) {
			progressBar.SetActive (true);
			if (_www != null) {
				progressBar.GetComponent<ProgressBarController> ().setProgress (_www.progress);
				if (_www.isDone) {
					// A WWW error skips the write and goes to scene 1, while an IOException during
					// the write opens the storage error popup and removes any partial file.
					if (_www.error == null) {
						try {
							File.WriteAllBytes (_file, _www.bytes);
						} catch (IOException e) {
							Debug.Log ("DL_err: >>>>>>>>>>>>>>>>>>>>>" + e.Message);
							isDownloadError = true;
							if (errorPopup == null) {
								_DownloadErrorPopup ();
							}
							if (File.Exists (_file)) {
								File.Delete (_file);
								Debug.Log ("File Deleted");
							}
						}
						// isDownloadError is never reset, so after a write failure this branch
						// stays closed until the user presses OK.
						if (!isDownloadError) {
							Debug.Log ("File Download OK");
							// Scene 18 loads only after the bar's own value reaches 1; until then
							// this whole block, including the file write, runs again on later
							// frames.
							if (progressBar.GetComponent<ProgressBarController> ().getProgressBar () >= 1) {
								PlayerPrefs.SetInt ("story_play_status", 1);
								Application.LoadLevel (18);
							}
						}
					} else {
						errorMessage = _www.error;
						Debug.Log (errorMessage);
						Application.LoadLevel (1);
					}
				}
			}
		}


	}

	private void download ()
	{
		try {
			// A failure to create the folder sets status 4 and returns before any file name is
			// chosen.
			if (!tmpDir.Exists) {
				tmpDir.Create ();
			}
		} catch (Exception e) {
			Debug.Log (e.Message);
			PlayerPrefs.SetInt ("story_play_status", 4);
			Application.LoadLevel (1);
			return;
		}

		// Each play mode has its own file, so downloads for different modes use different files in
		// the same folder.
		switch (AppData.StoryPlayMode) {
			case Config.StoryPlayMode.Collection:
				_file = _file_path + "tmp_c.dat";
				break;
			case Config.StoryPlayMode.Gacha:
				_file = _file_path + "tmp_g.dat";
				break;
			case Config.StoryPlayMode.Original:
				_file = _file_path + "tmp.dat";
				break;
			case Config.StoryPlayMode.Bingo:
				_file = _file_path + "tmp_bingo.dat";
				break;
			case Config.StoryPlayMode.ShopStory:
				_file = _file_path + "tmp_shop_story.dat";
				break;
			case Config.StoryPlayMode.ComebackBonus:
				_file = _file_path + "tmp_comeback_bonus.dat";
				break;
			case Config.StoryPlayMode.Digest:
				_file = _file_path + "tmp_digest.dat";
				break;
			case Config.StoryPlayMode.Outline:
				_file = _file_path + "tmp_main_outline.dat";
				break;
			case Config.StoryPlayMode.CradItem:
				_file = _file_path + "tmp_card_item.dat";
				break;
			case Config.StoryPlayMode.WebView:
				_file = _file_path + "tmp_webview.dat";
				break;
			default:
				Debug.Log ("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
				Application.LoadLevel (1);
				return;
		}

		// A new request starts only when the file is missing; _www stays null otherwise, so Update
		// shows the bar but does not poll.
		if (!File.Exists (_file)) {
			var url = AppData.StoryFilePath;
			Debug.Log (">>>>>>>> DLFile = " + url);
			Debug.Log ("<<<<<<<< SaveFile = " + _file);

			try {
				_www = new WWW (url);
			} catch (Exception e) {
				Debug.Log ("//////////////////////" + e.Message);
				Application.LoadLevel (1);
			}


		} else {
			// For every mode except Original, an existing file is deleted and download is called
			// again, which then takes the request branch. Original reuses the file already on disk
			// and goes straight to scene 18.
			switch (AppData.StoryPlayMode) {
				case Config.StoryPlayMode.Collection:
				case Config.StoryPlayMode.Gacha:
				case Config.StoryPlayMode.Bingo:
				case Config.StoryPlayMode.ShopStory:
				case Config.StoryPlayMode.ComebackBonus:
				case Config.StoryPlayMode.Digest:
				case Config.StoryPlayMode.Outline:
				case Config.StoryPlayMode.CradItem:
				case Config.StoryPlayMode.WebView:
					try {
						File.Delete (_file);
						Debug.Log ("delete file : " + _file);
					} catch (Exception e) {
						Debug.Log (e.Message);
						Application.LoadLevel (1);
						return;
					}

					download ();
					break;
				case Config.StoryPlayMode.Original:
					PlayerPrefs.SetInt ("story_play_status", 1);
					Application.LoadLevel (18);
					break;
				default:
					Debug.Log ("err : not mode setting!! >>>>>>>>>>>>>>>>>>");
					Application.LoadLevel (1);
					return;
			}
		}
	}

	/// <summary>
	/// Creates the popup once and configures it through SendMessage; its OK button calls
	/// OnClickOkButton on this object, and the close button is removed.
	/// </summary>
	private void _DownloadErrorPopup ()
	{
		if (errorPopup == null) {
			errorPopup = (GameObject)Instantiate (Resources.Load ("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			errorPopup.layer = (int)_bar_priority.Bar;
			var anchor = GameObject.Find ("Anchor").gameObject;
			errorPopup.transform.parent = anchor.transform;
			errorPopup.transform.localPosition = new Vector3 (0, 0, (int)_bar_priority.Bar - 300);
			errorPopup.transform.localScale = Vector3.one;
		}
		errorPopup.SendMessage ("Close");
		errorPopup.SendMessage ("PULabel", "アプリ容量エラー" + "\n\n"
		                                  + "端末の容量が一杯です。不要アプリをアンインストールしてください");
		errorPopup.SendMessage ("PUOkButtonMethodSetter", "OnClickOkButton");
		errorPopup.SendMessage ("PUOkButton", this.gameObject);
		errorPopup.SendMessage ("CloseButtonDelete");
		errorPopup.SendMessage ("SetSize", "Small");
		errorPopup.SendMessage ("Active", true);		
	}

	private void OnClickOkButton ()
	{
		// Marks the story as failed and returns to scene 1.
		PlayerPrefs.SetInt ("story_play_status", 4);
		Application.LoadLevel (1);
	}
}
