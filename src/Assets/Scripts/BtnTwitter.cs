/*
 * Builds a tweet link that carries the player's saved invite code and a store page link, then
 * opens it in the browser.
 */
using UnityEngine;

public class BtnTwitter : MonoBehaviour {

	private const string twitter_url = "https://twitter.com/intent/tweet?&text={0}";
	private const string invite_message_format = "ルームシェア★素顔のカレを一緒に楽しもう！ゲーム開始するときに招待コードを入力すると特典が受け取れるよ！\n招待コード：{0}\n{1}";

	private void transitURL() {
		string share_url = "https://play.google.com/store/apps/details?id=com.example.app";
		
		string invite_code = PlayerPrefs.GetString("invite_code");
		// Commas are removed from the saved code before it goes into the message.
		invite_code = invite_code.Replace(",", string.Empty);

		Debug.Log("invite_code=" + invite_code);
		string format_text = string.Format(invite_message_format, invite_code, share_url);
		// The whole message is URL-escaped so that its newline and Japanese text survive as the
		// text query value.
		string url = string.Format(twitter_url, WWW.EscapeURL(format_text));
		Debug.Log("url=" + url);
		Application.OpenURL(url);
	}
}
