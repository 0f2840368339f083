/*
 * If a device_uid is stored, waits half a second after wake and plays one of six voice clips,
 * picked at random, through the SoundPlayer instance as an exclusive sound effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopVoiceController : MonoBehaviour {

	void Awake () {
		if(PlayerPrefs.GetString( "device_uid" )!=string.Empty)
		StartCoroutine(PlayTopVoice());
	}

	public IEnumerator PlayTopVoice() {
		yield return new WaitForSeconds( 0.5f );
		IList<string> VoiceFileNameList = new List<string>();
		VoiceFileNameList.Add("v_ks_080.mp3");
		VoiceFileNameList.Add("v_kb_078.mp3");
		VoiceFileNameList.Add("v_kc_076.mp3");
		VoiceFileNameList.Add("v_sy_094.mp3");
		VoiceFileNameList.Add("v_ad_092.mp3");
		VoiceFileNameList.Add("v_hk_082.mp3");
		// The int Random.Range excludes its upper bound, so TargetIndex is 1 to 6, and the loop
		// compares it with a 1-based count.
		int TargetIndex = Random.Range(1,VoiceFileNameList.Count+1);
		int Index = 0;
		foreach(string VoiceFileName in VoiceFileNameList)
		{
			Index++;
			if(Index == TargetIndex)
			{
				SoundPlayer.GetInstance().Play(VoiceFileName , SoundPlayer.UseType.ExclusiveSE);
				break;
			}
		}
	}
}
