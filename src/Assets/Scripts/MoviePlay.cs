/// <summary>
/// ムービー再生システム
/// </summary>
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Reads a one-shot request from PlayerPrefs, plays a bundled or downloaded movie full screen, then
/// loads the scene index the caller stored.
/// </summary>
public class MoviePlay : MonoBehaviour
{
	// 遷移後のSCENE
	private int _NextScene;

	// ロードしたいムービー名
	private string _LoadMovieName;

	// ロードしたいムービーのURL
	private string _LoadMovieUrl;

	// ローディングバー
	private ProgressBarController _ProgressBarController;

	// エラーポップアップ
	private GameObject _ErrorPopup;

	/// <summary>
	/// Missing keys read as an empty string or 0.
	/// </summary>
	void Awake()
	{
		// ロードするムービー取得
		_LoadMovieName = PlayerPrefs.GetString("load_movie_file_name");

		// ロードしたいムービーのURL
		_LoadMovieUrl = PlayerPrefs.GetString("load_movie_file_url");

		// 再生後のSCENE取得
		_NextScene = PlayerPrefs.GetInt("movie_play_next_scene");

		// 遷移情報削除
		PlayerPrefs.DeleteKey("load_movie_file_name");
		// The keys are deleted right after reading, so a later load of this scene does not repeat
		// the same request.
		PlayerPrefs.DeleteKey("load_movie_file_url");
		PlayerPrefs.DeleteKey("movie_play_next_scene");
	}

	void Start()
	{
		// A movie name takes priority over a URL; if both are empty nothing plays and the scene
		// stays as it is.
		if(0 < _LoadMovieName.Length)
		{
			PlayMovie(string.Empty, _LoadMovieName);
		}
		else if(0 < _LoadMovieUrl.Length)
		{
			StartCoroutine(DownloadMovie(_LoadMovieUrl));
		}
	}

	// ムービーダウンロード
	private IEnumerator DownloadMovie(string url)
	{
		string persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
		// The relative URL is appended to a fixed host prefix for the download, while only its
		// file name is used for the cache path under persistentDataPath/Movie/.
		string requestUrl = string.Format("{0}{1}", "http://room.ns.img.example/", url);
		string directory = string.Format ("{0}/{1}/", persistentDataPath, "Movie");
		string name = Path.GetFileName(url);
		string filePath = directory + name;

		// 保存場所にムービーが既に保存されていたら
		if (File.Exists (filePath)) 
		{
			// ムービー再生
			PlayMovie(directory, name);
			// A cached file is played without downloading again.
			yield break;
		}

		// プログレスバー生成
		GameObject ProgressBar = Instantiate(Resources.Load("Prefab/ProgressBar"), Vector3.zero, Quaternion.identity)  as GameObject;
		ProgressBar.layer = 0;
		ProgressBar.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
		ProgressBar.transform.localPosition = new Vector3(0, 0, 0);
		ProgressBar.transform.localScale = new Vector3(1, 1, 1);
		_ProgressBarController = ProgressBar.GetComponent<ProgressBarController>();

		// ローディング生成
		GameObject LoadingAnimationGame = Instantiate(Resources.Load("Prefab/LoadingAnimation"), Vector3.zero, Quaternion.identity) as GameObject;
		LoadingAnimationGame.layer = 0;
		LoadingAnimationGame.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
		LoadingAnimationGame.transform.localPosition = new Vector3(300, -160, -280);
		LoadingAnimationGame.transform.localScale = new Vector3(1, 1, 1);

		// ダウンローダー生成
		GameObject DounloaderObject = Instantiate(Resources.Load ("Common/DataDounloader"), Vector3.zero, Quaternion.identity) as GameObject;
		DataDownloader Dounloader = DounloaderObject.GetComponent<DataDownloader>();
		Dounloader.StartDownload(directory + name, requestUrl);

		// Polls the downloader once per frame and forwards its progress to the bar.
		while(!Dounloader.isDone())
		{
			_ProgressBarController.setProgress(Dounloader.getProgress());
			yield return null;
		}

		// プログレスバー破棄
		Destroy(ProgressBar);

		// ローディング破棄
		Destroy(LoadingAnimationGame);

		// ダウンロード失敗時のエラー処理
		if(Dounloader.isError())
		{
			Debug.Log("DownloadMovie:ダウンロード失敗");
			// ダウンロード失敗
			DownloadMovieFailed();
			// On failure the popup offers a retry, and DownloadMovieRetry starts a fresh
			// coroutine.
			yield break;
		}

		// ダウンローダー破棄
		Destroy(DounloaderObject);

		// ムービー再生
		PlayMovie(directory, name);
	}

	private void DownloadMovieFailed()
	{
		// The popup is created once and reused across retries.
		if(!_ErrorPopup)
		{
			_ErrorPopup = Instantiate(Resources.Load ("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
			_ErrorPopup.layer = 0;
			_ErrorPopup.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			_ErrorPopup.transform.localPosition = new Vector3(0, 0, -300);
			_ErrorPopup.transform.localScale = new Vector3(1, 1, 1);
		}

		_ErrorPopup.SendMessage("PULabelTextReset");
		_ErrorPopup.SendMessage("PULabel", "通信エラー");
		_ErrorPopup.SendMessage("PULabel", string.Empty);
		_ErrorPopup.SendMessage("PULabel", "もう一度通信しますか？");
		// Handler method names and this GameObject are sent so the popup's Yes and No buttons can
		// call back into DownloadMovieRetry or DownloadMovieStop.
		_ErrorPopup.SendMessage("PUYesButtonMethodSetter", "DownloadMovieRetry");
		_ErrorPopup.SendMessage("PUNoButtonMethodSetter", "DownloadMovieStop");
		_ErrorPopup.SendMessage("PUYNButton", gameObject);
		_ErrorPopup.SendMessage("CloseButtonDelete");
		_ErrorPopup.SendMessage("setSizeMedium");
		_ErrorPopup.SendMessage("Active", true);
	}

	private void DownloadMovieRetry()
	{
		_ErrorPopup.SendMessage("Active", false);
		StartCoroutine(DownloadMovie(_LoadMovieUrl));
	}

	private void DownloadMovieStop()
	{
		if(!_ErrorPopup)
		{
			_ErrorPopup = Instantiate(Resources.Load ("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
			_ErrorPopup.layer = 0;
			_ErrorPopup.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			_ErrorPopup.transform.localPosition = new Vector3(0, 0, -300);
			_ErrorPopup.transform.localScale = new Vector3(1, 1, 1);
		}

		_ErrorPopup.SendMessage("Active", false);
		_ErrorPopup.SendMessage("PULabel", "タイトルページへ");
		_ErrorPopup.SendMessage("PULabel", "移動します");
		// The OK button leads to PlayMovieFailed, which loads scene index 1.
		_ErrorPopup.SendMessage("PUOkButtonMethodSetter", "PlayMovieFailed");
		_ErrorPopup.SendMessage("PUOkButton", gameObject);
		_ErrorPopup.SendMessage("CloseButtonDelete");
		_ErrorPopup.SendMessage("SetSize", "Small");
		_ErrorPopup.SendMessage("Active", true);
	}

	// ムービー再生
	private void PlayMovie(string directory, string name)
	{
		// 名前およびディレクトリが無しの場合は再生失敗
		string filePath = string.Empty;

		// ディレクトリがあれば保存場所から再生
		if(0 < directory.Length)
		{
			filePath = "file://" + directory + name;
		}
		// 名前のみの場合はResourceフォルダから再生
		else if(0 < name.Length)
		{
			filePath = name;
		}
		// 再生失敗
		else
		{
			Debug.Log("PlayMovie:引数不正");
			PlayMovieFailed();
		}

		// 初回再生であるかどうか
		FullScreenMovieControlMode mode;
		// A per-name PlayerPrefs flag marks the first play: it uses Hidden controls, and later
		// plays use CancelOnInput.
		if(PlayerPrefs.GetInt("movie_loaded_" + name) == 0)
		{
			// 初回はスキップ不可で再生
			PlayerPrefs.SetInt("movie_loaded_" + name, 1);
			mode = FullScreenMovieControlMode.Hidden;
		}
		else
		{
			// 2回目以降はタップでスキップ可能
			mode = FullScreenMovieControlMode.CancelOnInput;
		}
		Handheld.PlayFullScreenMovie(filePath, Color.black, mode, FullScreenMovieScalingMode.AspectFit);

		// 再生成功
		PlayMovieSuccess();
	}

	// 再生成功した場合の処理
	private void PlayMovieSuccess()
	{
		// Loads the scene index read in Awake, which is 0 if none was stored.
		Application.LoadLevel(_NextScene);
	}

	// 再生失敗した場合の処理
	private void PlayMovieFailed()
	{
		Application.LoadLevel(1);
	}
}
