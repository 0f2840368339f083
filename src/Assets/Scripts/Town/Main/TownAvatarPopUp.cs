/*
 * Plays a character's voice when its town avatar is tapped, reading the character ID from the game
 * object's name.
 */
using UnityEngine;

namespace Town.Main
{
	/// <summary>
	/// タウンのキャラアバターをタップした時の反応(キャラのボイスを再生)
	/// </summary>
	public class TownAvatarPopUp : MonoBehaviour
	{
		private CharaVoiceController charaVoiceController;

		private void Awake()
		{
			// Adds a new CharaVoiceController in Awake, so each avatar gets its own.
			charaVoiceController = gameObject.AddComponent<CharaVoiceController>();
		}

		/// <summary>
		/// キャラアバターがタップされた時(アバターのオブジェクト名はm_chara_id)
		/// </summary>
		private void OnCharaAvatar()
		{
			// The object name must be numeric, or Convert.ToInt32 throws FormatException; for
			// example, an object named "12" plays character 12's voice.
			StartCoroutine(charaVoiceController.PlayVoice(System.Convert.ToInt32(gameObject.name)));
		}
	}
}
