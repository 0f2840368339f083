/*
 * Watches a deadline every frame once StartDalsanixCheck has set it. The first Update at or after
 * the end time clears the flag, so the popup is built just once. The popup's OK button loads scene
 * 4 with a fade.
 */
using System;
using UnityEngine;

/// <summary>
/// イベント(dalsanix)の終了時刻を監視し、終了したらマイページへ戻す
/// </summary>
public class DalsanixRealTimeCheckController : MonoBehaviour
{
	/// <summary>
	/// Never compared until StartDalsanixCheck sets isChecking.
	/// </summary>
	private DateTime dalsanixEndDate = new DateTime(0);
	private bool isChecking = false;
	private GameObject popUpWindow;

	/// <summary>
	/// イベント終了時刻の監視を始める
	/// </summary>
	public void StartDalsanixCheck(DateTime endDate)
	{
		dalsanixEndDate = endDate;
		isChecking = true;
	}

	private void Update()
	{
		// DateTime.Now is local time, and the comparison ignores DateTimeKind, so endDate should
		// be local too; an end time already past fires on the next frame.
		if (isChecking && dalsanixEndDate <= DateTime.Now) {
			isChecking = false;
			DisplayEndPopUp();
		}
	}

	/// <summary>
	/// イベント終了のポップアップ
	/// </summary>
	private void DisplayEndPopUp()
	{
		popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
		popUpWindow.layer = 0;
		popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		popUpWindow.transform.localPosition = new Vector3(0, 0, -330);
		popUpWindow.transform.localScale = Vector3.one;
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("CloseButtonDelete");
		popUpWindow.SendMessage("PULabel", "[5c4a54]イベント期間が終了しました。[5c4a54]");
		popUpWindow.SendMessage("PUOkButton", gameObject);
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnEndOk");
		popUpWindow.SendMessage("Active", true);
	}

	private void OnEndOk()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
	}
}
