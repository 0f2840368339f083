/*
 * Loads one audio file from the Audio folder under the persistent data path, using a throwaway
 * GameObject. It hands the clip to the requesting SoundPlayer, then destroys itself. The caller's
 * load flag for the type is cleared on every outcome.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
public class SoundPlayerResourceReader : MonoBehaviour
{
	private bool UsedFlag;
	private SoundPlayer CallbackSoundPlayer;
	public void ReadStart(string FileName, SoundPlayer.UseType UseType, SoundPlayer CallbackInstance)
	{
		// Each reader serves one request, so a second call only clears the caller's flag.
		if (this.UsedFlag)
		{
			CallbackInstance.SetLoadFlag(false, UseType);
			return;
		}
		this.UsedFlag = true;
		this.CallbackSoundPlayer = CallbackInstance;
		base.StartCoroutine(this.ReadFile(FileName, UseType));
	}
	private IEnumerator ReadFile(string FileName, SoundPlayer.UseType UseType)
	{
		string FilePath = string.Format("{0}/{1}/{2}", SwitchPersistentDataPath.GetPersistentDataPath(), "Audio", FileName);
		if (!File.Exists(FilePath))
		{
			this.CallbackSoundPlayer.SetLoadFlag(false, UseType);
			this.ReadFinish();
			yield break;
		}
		WWW Request = new WWW(string.Format("file:///{0}", FilePath));
		yield return Request;
		// After the request yields, up to about 10 more seconds of frames are waited. A request
		// still unfinished after that is dropped without playing.
		float Waited = 0f;
		while (!Request.isDone && Waited < 10f)
		{
			yield return null;
			Waited += Time.deltaTime;
		}
		this.CallbackSoundPlayer.SetLoadFlag(false, UseType);
		if (Request.isDone && string.IsNullOrEmpty(Request.error))
		{
			this.CallbackSoundPlayer.AddAudioClipInfo(FileName, UseType, Request.GetAudioClip(true));
			// The name is registered by now, so this Play reaches playback instead of spawning
			// another reader.
			this.CallbackSoundPlayer.Play(FileName, SoundPlayer.UseType.ExclusiveSE);
		}
		this.ReadFinish();
	}
	private void ReadFinish()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
