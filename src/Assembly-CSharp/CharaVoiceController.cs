/*
 * Plays one of five voice clips, chosen at random, for a given character id. The method is a
 * coroutine that starts playback and then yields one frame. The id is compared with
 * KsBuilding.CharacterId values. Each of the six handled ids maps to its own fixed list of five
 * file names.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Town.Main
{
	public class CharaVoiceController : MonoBehaviour {
		
		public CharaVoiceController()
		{
		}
		
		/// <summary>
		/// A static initializer, so the SoundPlayer instance is fetched once when the class is
		/// first used and shared by every instance.
		/// </summary>
		private static SoundPlayer sound = SoundPlayer.GetInstance();
		
		public IEnumerator PlayVoice(int CharaId)
		{
			// Every branch fills all five slots, so any index from the random draw below is valid.
			string[] VoiceFileName = new string[5];
			switch (CharaId) {
			case (int)KsBuilding.CharacterId.MITUBA:
				VoiceFileName[0] = "v_ks_096.mp3";
				VoiceFileName[1] = "v_ks_097.mp3";
				VoiceFileName[2] = "v_ks_098.mp3";
				VoiceFileName[3] = "v_ks_099.mp3";
				VoiceFileName[4] = "v_ks_100.mp3";
				break;
			case (int)KsBuilding.CharacterId.SAKI:
				VoiceFileName[0] = "v_kb_094.mp3";
				VoiceFileName[1] = "v_kb_095.mp3";
				VoiceFileName[2] = "v_kb_096.mp3";
				VoiceFileName[3] = "v_kb_097.mp3";
				VoiceFileName[4] = "v_kb_098.mp3";
				break;
			case (int)KsBuilding.CharacterId.KAORI:
				VoiceFileName[0] = "v_kc_092.mp3";
				VoiceFileName[1] = "v_kc_093.mp3";
				VoiceFileName[2] = "v_kc_094.mp3";
				VoiceFileName[3] = "v_kc_095.mp3";
				VoiceFileName[4] = "v_kc_096.mp3";
				break;
			case (int)KsBuilding.CharacterId.KOTORI:
				VoiceFileName[0] = "v_sy_110.mp3";
				VoiceFileName[1] = "v_sy_111.mp3";
				VoiceFileName[2] = "v_sy_112.mp3";
				VoiceFileName[3] = "v_sy_113.mp3";
				VoiceFileName[4] = "v_sy_114.mp3";
				break;
			case (int)KsBuilding.CharacterId.MASAMI:
				VoiceFileName[0] = "v_ad_108.mp3";
				VoiceFileName[1] = "v_ad_109.mp3";
				VoiceFileName[2] = "v_ad_110.mp3";
				VoiceFileName[3] = "v_ad_111.mp3";
				VoiceFileName[4] = "v_ad_112.mp3";
				break;
			case (int)KsBuilding.CharacterId.HIKARI:
				VoiceFileName[0] = "v_hk_098.mp3";
				VoiceFileName[1] = "v_hk_099.mp3";
				VoiceFileName[2] = "v_hk_100.mp3";
				VoiceFileName[3] = "v_hk_101.mp3";
				VoiceFileName[4] = "v_hk_102.mp3";
				break;
			// Ids outside the six cases fill the slots with string.Empty, which is still passed to
			// Play.
			default:
				VoiceFileName[0] = string.Empty;
				VoiceFileName[1] = string.Empty;
				VoiceFileName[2] = string.Empty;
				VoiceFileName[3] = string.Empty;
				VoiceFileName[4] = string.Empty;
				break;
			}
			
			// The int overload of Random.Range excludes the maximum, so the index is 0 to 4.
			int TargetIndex = UnityEngine.Random.Range(0, 5);
			sound.Play(VoiceFileName[TargetIndex], SoundPlayer.UseType.ExclusiveSE);
			// Play is called before the first yield, so the sound starts in the frame the
			// coroutine starts.
			yield return null;
		}
	}
}
