/*
 * Runs a settings screen where the player turns automatic tutorials on or off, keeping the choice
 * in PlayerPrefs under "dalsanix_story_tutorial_type" (1 on, 2 off). Awake spawns a popup under
 * "Anchor", caches the two buttons' parts and stores 1 on first run. Start then styles the buttons
 * from the stored value. Click handlers rewrite the value and restyle, and the back handlers fade
 * out to scene 52.
 */
using UnityEngine;

public class DalsanixOthersSupportController : MonoBehaviour
{
		/// <summary>
		/// Put on the selected button; the OFF name goes on the other one.
		/// </summary>
		const string BUTTON_SPRITE_NAME_ON = "BtnOptionPush";
		const string BUTTON_SPRITE_NAME_OFF = "BtnOptionPushG";

		private enum TutorialSelectFlg
		{
				On = 1,
				/// <summary>
				/// Off is implicitly 2, so the enum values match the ints stored in PlayerPrefs.
				/// </summary>
				Off,
		};

		private GameObject PopUpWindow;

		private UISprite OnButtonSprite;
		private UISprite OffButtonSprite;
		private UILabel OnButtonLabel;
		private UILabel OffButtonLabel;

		private BoxCollider OnButtonCollider;
		private BoxCollider OffButtonCollider;

		public Color OnColor = new Color (1f, 1f, 1f, 1f);
		public Color OffColor = new Color (0.847f, 0.847f, 0.847f, 1f);

		private void Awake ()
		{
			PopUpWindow = Instantiate (Resources.Load ("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
			// Needs an object named "Anchor" in the scene, or this line throws.
			PopUpWindow.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			PopUpWindow.transform.localPosition = new Vector3 (0, 0, -90);
			PopUpWindow.transform.localScale = new Vector3 (1f, 1f, 1f);
			PopUpWindow.layer = 0;

			// Button parts are cached here because Start and the click handlers use them.
			OnButtonSprite = GameObject.Find ("OnButton/Background").GetComponent<UISprite> ();
			OnButtonLabel = GameObject.Find ("OnButton/Label").GetComponent<UILabel> ();
			OnButtonCollider = GameObject.Find ("OnButton").GetComponent<BoxCollider> ();

			OffButtonSprite = GameObject.Find ("OffButton/Background").GetComponent<UISprite> ();
			OffButtonLabel = GameObject.Find ("OffButton/Label").GetComponent<UILabel> ();
			OffButtonCollider = GameObject.Find ("OffButton").GetComponent<BoxCollider> ();

			// Only on first run; Start styles the buttons again with the same value.
			if (!PlayerPrefs.HasKey ("dalsanix_story_tutorial_type")) {
					PlayerPrefs.SetInt ("dalsanix_story_tutorial_type", 1);	//初めてプレイしたときフラグを立てる
					SetTutorialButtonColor (1);		//初めてプレイしたときボタンの色を調整する
			}
				
		}

		private void Start ()
		{
				int nowSelectFlg = PlayerPrefs.GetInt ("dalsanix_story_tutorial_type");	//選択フラグ
				SetTutorialButtonColor (nowSelectFlg);		//選択状況に応じたボタンの色セット
		}

		private void BtnBack ()
		{
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (52);
		}

		private void QandAButton ()
		{
				// The URL is sent before "Active", so the popup has its page when it is shown.
				this.PopUpWindow.SendMessage ("PUWebview", "http://webview.example/webview/dalsanix_question.php");
				this.PopUpWindow.SendMessage ("Active", true);
		}

		private void HowToPlayButton ()
		{
				this.PopUpWindow.SendMessage ("PUWebview", "http://webview.example/webview/portal_dalsanix_how_to_play.php");
				this.PopUpWindow.SendMessage ("Active", true);
		}

		//あそびかた/おはなし設定のON/OFF切り替え
		private void OnClickOnButton ()
		{
				PlayerPrefs.SetInt ("dalsanix_story_tutorial_type", 1);	//自動でチュートリアルするフラグを設定する（1:する、2:しない）

				SetTutorialButtonColor (1);		//選択状況に応じたボタンの色セット
		}
		private void OnClickOffButton ()
		{
				PlayerPrefs.SetInt ("dalsanix_story_tutorial_type", 2);	//自動でチュートリアルするフラグを設定する（1:する、2:しない）

				SetTutorialButtonColor (2);		//選択状況に応じたボタンの色セット
		}

		//あそびかた/おはなし設定のボタンの色セット
		private void SetTutorialButtonColor (int TutorialFlg)
		{
				Debug.Log (TutorialFlg);
				// Values other than 1 or 2 leave both buttons unchanged.
				switch (TutorialFlg) {
				case (int)TutorialSelectFlg.On:
						OnButtonSprite.spriteName = BUTTON_SPRITE_NAME_ON;
						OnButtonLabel.color = OnColor;
						// The chosen button's collider is disabled so it cannot be clicked again,
						// leaving only the other option clickable.
						OnButtonCollider.enabled = false;

						OffButtonSprite.spriteName = BUTTON_SPRITE_NAME_OFF;
						OffButtonLabel.color = OffColor;
						OffButtonCollider.enabled = true;
						break;

				case (int)TutorialSelectFlg.Off:

						OffButtonSprite.spriteName = BUTTON_SPRITE_NAME_ON;
						OffButtonLabel.color = OnColor;
						OffButtonCollider.enabled = false;

						OnButtonSprite.spriteName = BUTTON_SPRITE_NAME_OFF;
						OnButtonLabel.color = OffColor;
						OnButtonCollider.enabled = true;
						break;
				}
		}

		//戻るボタンイベント
		private void OnButtonReturn ()
		{
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel (52);
		}
}
