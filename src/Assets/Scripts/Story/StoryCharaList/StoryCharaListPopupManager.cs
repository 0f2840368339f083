/*
 * Drives one shared popup window for the character-list screen. Awake creates the window once, and
 * each display method reconfigures it through name-based SendMessage calls, sending Close first
 * and Active last. Button targets are this object plus method-name strings, so OnClickClose,
 * OnClick_LoadMypage, RootSelectYes and RootSelectNo are reached through those names. Confirming a
 * route closes the window and hands off to the controller's ExecuteRouteSelectApi, so the
 * controller must be set beforehand.
 */
namespace Dalsanix.Story
{
	using Dalsanix.Common;
	using Common;

	public class StoryCharaListPopupManager : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// キャラ一覧画面のコントローラを格納します
		/// </summary>
		private StoryCharaListController controller;

		/// <summary>
		/// Created once in Awake and reused by every display method; it is never destroyed in this
		/// class.
		/// </summary>
		private UnityEngine.GameObject popUpWindowClone;

		private const string NAME_ANCHOR = "Anchor";

		private const string PATH_ROOT_CAUTION = "StoryCharaSelect/RootIDCautionPanel";
		private const string PATH_ACTIVE_ROOT_CAUTION = "StoryCharaSelect/RootActiveIDCautionPanel";

		private const string PATH_ROOT_BONUS = "Dalsanix/Common/DalsanixRouteBonusPanel";
		private const string PATH_ROOT_SELECT_CHECK = "Dalsanix/StoryCharaSelect/DalsanixRootSelectCheckPanel";
		private const string ObjectNameBonus			= "Bonus";
		private const string ObjectNameEndName			= "EndName";
		private const string ObjectNameItemImage		= "BonusItemImage";
		private const string ObjectNameItemName			= "BonusItemName";
		private const string ObjectNameRouteName		= "RouteName";
		private const string ObjectNameClearLabel		= "ClearLabel";

		/// <summary>
		/// コントローラを設定します
		/// </summary>
		public StoryCharaListController StoryCharaListController
		{
			set { controller = value; }
		}
		
		/// <summary>
		/// コールされると動きます
		/// </summary>
		void Awake()
		{
			// ポップアップウィンドウのプレファブを読み込む
			popUpWindowClone = UnityEngine.Object.Instantiate (
				UnityEngine.Resources.Load ("Prefab/DalsanixPopUpWindowDNGUI"), 
				UnityEngine.Vector3.zero,
				UnityEngine.Quaternion.identity) as UnityEngine.GameObject;

			popUpWindowClone.layer = (int)Define.Layer.Default;
			// GameObject.Find needs an active object named Anchor in the scene when Awake runs;
			// without one this line throws.
			popUpWindowClone.transform.parent = UnityEngine.GameObject.Find (NAME_ANCHOR).gameObject.transform;
			// Position and scale are set after reparenting because assigning transform.parent
			// keeps the world transform, which would otherwise leave arbitrary local values.
			popUpWindowClone.transform.localPosition = new UnityEngine.Vector3 (0, 0, -90);
			popUpWindowClone.transform.localScale = new UnityEngine.Vector3 (1, 1, 1);
		}

		/// <summary>
		/// キャラ一覧ページ案内ポップアップを表示します
		/// </summary>
		public void displayCharaListPopup()
		{
			popUpWindowClone.SendMessage ("Close");
			popUpWindowClone.SendMessage ("PULabel", "次はキャラ選択だよ♪\nあなたの気になる相手を選んでね！");
			// The OK button calls back on this gameObject, so the method-name string on the next
			// line must match a method on this component.
			popUpWindowClone.SendMessage ("PUOkButton", gameObject);
			popUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnClickClose");
			popUpWindowClone.SendMessage ("SetSize", "Small");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルート選択結果案内ポップアップを表示します
		/// </summary>
		public void displayRouteDecisionPopup(string charaName)
		{
			popUpWindowClone.SendMessage ("Close");
			popUpWindowClone.SendMessage ("PULabel", charaName + "を選択しました！\nさっそくマイページに行って\nカレとの恋を進めよう");
			popUpWindowClone.SendMessage ("PUOkButton", gameObject);
			popUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnClick_LoadMypage");
			// Unlike the guide popup, the close button is removed here, so the only way out is OK,
			// which leaves for My Page.
			popUpWindowClone.SendMessage ("CloseButtonDelete");
			popUpWindowClone.SendMessage ("SetSize", "Small");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルート選択案内ポップアップを表示します
		/// </summary>
		public void displayRouteResetPopup()
		{
			popUpWindowClone.SendMessage ("Close");
			// Re-creates the close button because the decision, check and bonus popups remove it
			// from the same shared window.
			popUpWindowClone.SendMessage ("CloseButtonCreate");
			// Passes a resource path string here, while the check and bonus popups pass an already
			// instantiated GameObject.
			popUpWindowClone.SendMessage ("PUGameObject", PATH_ROOT_CAUTION);
			popUpWindowClone.SendMessage ("PUYesButtonMethodSetter", "RootSelectYes");
			popUpWindowClone.SendMessage ("PUNoButtonMethodSetter", "RootSelectNo");
			popUpWindowClone.SendMessage ("PUYNButton", gameObject);
			popUpWindowClone.SendMessage ("SetSize", "Large");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルート選択中のルート選択案内ポップアップを表示します
		/// </summary>
		public void displayActiveRouteResetPopup()
		{
			popUpWindowClone.SendMessage ("Close");
			popUpWindowClone.SendMessage ("CloseButtonCreate");
			popUpWindowClone.SendMessage ("PUGameObject", PATH_ACTIVE_ROOT_CAUTION);
			popUpWindowClone.SendMessage ("PUYesButtonMethodSetter", "RootSelectYes");
			popUpWindowClone.SendMessage ("PUNoButtonMethodSetter", "RootSelectNo");
			popUpWindowClone.SendMessage ("PUYNButton", gameObject);
			popUpWindowClone.SendMessage ("SetSize", "Large");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルート選択確認ポップアップを表示します
		/// </summary>
		public void displayRouteSelectCheckPopup(string routeName, bool isClear)
		{
			popUpWindowClone.SendMessage ("Close");

			UnityEngine.GameObject prefab = UnityEngine.Object.Instantiate(
				UnityEngine.Resources.Load(PATH_ROOT_SELECT_CHECK),
				UnityEngine.Vector3.zero,
				UnityEngine.Quaternion.identity) as UnityEngine.GameObject;

			UILabel routeNameLabel = prefab.transform.FindChild(ObjectNameRouteName).gameObject.GetComponent<UILabel>();
			// NGUI color tags wrap the name. For example, routeName "A" gives
			// "[f7398e]A[424e4c]を選択します。", which shows the name in one color and the rest in
			// another.
			routeNameLabel.text = string.Format("[f7398e]{0}[424e4c]を選択します。", routeName);

			// The clear label is only switched on. When isClear is false it keeps whatever active
			// state the prefab has.
			if (isClear) {
				UnityEngine.GameObject clearLabel = prefab.transform.FindChild(ObjectNameClearLabel).gameObject;
				clearLabel.SetActive (true);
			}

			popUpWindowClone.SendMessage ("CloseButtonDelete");
			popUpWindowClone.SendMessage ("PUGameObject", prefab);
			popUpWindowClone.SendMessage ("PUYesButtonMethodSetter", "RootSelectYes");
			popUpWindowClone.SendMessage ("PUNoButtonMethodSetter", "RootSelectNo");
			popUpWindowClone.SendMessage ("PUYNButton", gameObject);
			popUpWindowClone.SendMessage ("SetSize", "Medium");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルートボーナス紹介ポップアップを表示します
		/// </summary>
		public void displayRouteBonusPopup(int routeId)
		{
			popUpWindowClone.SendMessage ("Close");

			UnityEngine.GameObject prefab = UnityEngine.Object.Instantiate(
				UnityEngine.Resources.Load(PATH_ROOT_BONUS),
				UnityEngine.Vector3.zero,
				UnityEngine.Quaternion.identity) as UnityEngine.GameObject;

			// The bonus panel starts its own request with routeId before it is handed to the
			// window.
			prefab.GetComponent<Dalsanix.Common.DalsanixRouteBonusController>().DalsanixRouteBonusApi(routeId);

			popUpWindowClone.SendMessage ("CloseButtonDelete");
			popUpWindowClone.SendMessage ("PUGameObject", prefab);
			popUpWindowClone.SendMessage ("PUOkButton", gameObject);
			popUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnClickClose");
			popUpWindowClone.SendMessage ("SetSize", "Large");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ルート開放条件ポップアップを表示します
		/// </summary>
		public void displayOpenConditionPopup(string message)
		{
			popUpWindowClone.SendMessage ("Close");
			// A leading line break pushes the message down one line.
			popUpWindowClone.SendMessage ("PULabel", "\n" + message);
			popUpWindowClone.SendMessage ("PUOkButton", gameObject);
			popUpWindowClone.SendMessage ("PUOkButtonMethodSetter", "OnClickClose");
			popUpWindowClone.SendMessage ("SetSize", "Medium");
			popUpWindowClone.SendMessage ("CloseButtonDelete");
			popUpWindowClone.SendMessage ("Active", true);
		}

		/// <summary>
		/// ポップアップを閉じます
		/// </summary>
		private void OnClickClose()
		{
			popUpWindowClone.SendMessage("Close");
		}

		/// <summary>
		/// マイページにページ遷移します
		/// </summary>
		private void OnClick_LoadMypage()
		{
			// Scene change goes through a fade, and the popup is not closed first.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Define.Scene.Mypage);
		}

		/// <summary>
		/// ルート選択を行います
		/// </summary>
		private void RootSelectYes()
		{
			popUpWindowClone.SendMessage("Close");
			// The window is closed before the controller runs the selection API, and controller
			// must be non-null at this point.
			controller.ExecuteRouteSelectApi();
		}

		/// <summary>
		/// ルート選択をキャンセルします
		/// </summary>
		private void RootSelectNo()
		{
			// Cancel only closes the window and changes no state.
			popUpWindowClone.SendMessage("Close");
		}
	}
}
