using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/**
 * コレクションのボイスファイルをダウンロードして再生するマネージャー
 * ボイスは persistentDataPath/Audio に保存し、SoundPlayerで再生する
 */
public class VoiceAudioFileManager : MonoBehaviour
{
	private const string AUDIO_DIR = "Audio";
	private const string VOICE_URL_FORMAT = "{0}voice/{1}/{2}";

	/** ダウンロード中フラグ（ダウンロードが終わるとfalseに戻る） */
	public bool downloadingFlag;

	private SoundPlayer soundPlayer;
	private List<string> downloadedFiles = new List<string>();

	void Awake()
	{
		soundPlayer = SoundPlayer.GetInstance();
	}

	/**
	 * イラストのボイスファイル取得
	 */
	public IEnumerator GetAudioFileSet(string fileName, int mCharaId)
	{
		// Both public getters share one download path.
		return DownloadVoice(fileName, mCharaId);
	}

	/**
	 * ボイスアルバムのファイル取得
	 */
	public IEnumerator GetVoiceAlbumFile(string fileName, int mCharaId)
	{
		return DownloadVoice(fileName, mCharaId);
	}

	private IEnumerator DownloadVoice(string fileName, int mCharaId)
	{
		string savePath = GetSavePath(fileName);
		// A file already on disk is not fetched again but is still listed below.
		if (!File.Exists(savePath)) {
			// For chara 3 and "a.ogg" the address is the server URL followed by "voice/3/a.ogg".
			WWW www = new WWW(string.Format(VOICE_URL_FORMAT, ApiConfig.ServerUrl, mCharaId, fileName));
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				Directory.CreateDirectory(Path.GetDirectoryName(savePath));
				File.WriteAllBytes(savePath, www.bytes);
			} else {
				Debug.Log("[VoiceAudioFileManager] download error : " + fileName + " : " + www.error);
			}
		}
		// Only files that are on disk are listed, and each at most once, so failed downloads are
		// never loaded.
		if (File.Exists(savePath) && !downloadedFiles.Contains(fileName)) {
			downloadedFiles.Add(fileName);
		}
		// Cleared on every path (cached, saved or failed) so that pollers stop waiting.
		downloadingFlag = false;
	}

	/**
	 * ダウンロードしたボイスを読み込んで再生できるようにする
	 */
	public void StartAudioFilesLoad()
	{
		StartCoroutine(LoadAudioFiles());
	}

	private IEnumerator LoadAudioFiles()
	{
		// A snapshot is taken because the list can grow while this waits. Clips already registered
		// are skipped.
		foreach (string fileName in downloadedFiles.ToArray()) {
			if (soundPlayer.ContainsKey(fileName)) {
				continue;
			}
			WWW www = new WWW("file://" + GetSavePath(fileName));
			yield return www;
			if (string.IsNullOrEmpty(www.error)) {
				soundPlayer.AddAudioClipInfo(fileName, SoundPlayer.UseType.ExclusiveSE, www.GetAudioClip(false));
			}
		}
	}

	/**
	 * ボイスアルバムのボイス再生
	 */
	public void OnAlbumVoice(string fileName)
	{
		soundPlayer.Play(fileName, SoundPlayer.UseType.ExclusiveSE);
	}

	/**
	 * スチル表示時のボイス再生
	 */
	public void OnStillEvent(string fileName)
	{
		soundPlayer.Play(fileName, SoundPlayer.UseType.ExclusiveSE);
	}

	private string GetSavePath(string fileName)
	{
		// Example: "a.ogg" is stored as "<persistent path>/Audio/a.ogg".
		return string.Format("{0}/{1}/{2}", SwitchPersistentDataPath.GetPersistentDataPath(), AUDIO_DIR, fileName);
	}
}
