/*
 * Tracks a fever and shows a popup at each step: announced (status 1), running (2) and finished
 * (3), after which the status drops to 0. StartFeverCheck stores the dates and at once shows the
 * popup for the given status. Update then moves 1 to 2 when the start time passes, and 2 to 3 when
 * the end time passes. One popup window is created on first use and reused.
 */
using System;
using UnityEngine;

/// <summary>
/// フィーバーの状態(fever_status 0:通常 1:報告 2:フィーバー中 3:フィーバー後)を監視し、
/// 予告・開始・終了をポップアップで知らせる
/// </summary>
public class TownFeverCheckController : MonoBehaviour
{
	/// <summary>
	/// Ticks 0 marks a date as unset; Update never leaves a status whose deciding date is still
	/// unset.
	/// </summary>
	private DateTime feverStartDate = new DateTime(0);
	private DateTime feverEndDate = new DateTime(0);
	private int feverStatus = 0;
	// 0:タウン 1:農場
	private int screenType = 0;
	// イベント農場のフィーバー効果の文言
	private string feverEffectText = string.Empty;
	private GameObject popUpWindow;

	/// <summary>
	/// フィーバーの監視を始める
	/// </summary>
	public void StartFeverCheck(DateTime startDate, DateTime endDate, int status, int screen)
	{
		feverStartDate = startDate;
		feverEndDate = endDate;
		feverStatus = status;
		screenType = screen;
		DisplayFeverPopUp();
	}

	/// <summary>
	/// イベント農場のフィーバーの監視を始める(feverType 1:加算 2:倍率)
	/// </summary>
	public void StartFeverCheckDalsanix(DateTime startDate, DateTime endDate, int status, int screen, int feverType, int value)
	{
		switch (feverType) {
		case 1:
			// Only feverType 1 and 2 add text, and any other value clears it. {0:f1} gives the int
			// value one decimal, so 2 shows as 2.0.
			feverEffectText = "\n" + string.Format("[9D6479]収穫pt[FF3966]{0}[9D6479]アップ！", value);
			break;
		case 2:
			feverEffectText = "\n" + string.Format("[9D6479]収穫pt[FF3966]{0:f1}倍[9D6479]ゲット！", value);
			break;
		default:
			feverEffectText = string.Empty;
			break;
		}
		// feverEffectText stays in place for later StartFeverCheck calls until this method sets it
		// again.
		StartFeverCheck(startDate, endDate, status, screen);
	}

	private void Update()
	{
		DateTime now = DateTime.Now;
		if (feverStatus == 1 && feverStartDate.Ticks != 0 && feverStartDate <= now) {
			feverStatus = 2;
			DisplayFeverPopUp();
		} else if (feverStatus == 2 && feverEndDate.Ticks != 0 && feverEndDate <= now) {
			feverStatus = 3;
			DisplayFeverPopUp();
		}
	}

	/// <summary>
	/// 現在のフィーバー状態をポップアップで表示する
	/// </summary>
	private void DisplayFeverPopUp()
	{
		string place = (screenType == 1) ? "農場" : "タウン";
		string message;
		switch (feverStatus) {
		case 1:
			message = string.Format("[5c4a54]{0}に{1}フィーバーが始まるよ！[5c4a54]", feverStartDate.ToString("M/d HH:mm"), place);
			break;
		case 2:
			message = string.Format("[5c4a54]{0}フィーバー中！\n{1}まで[5c4a54]", place, feverEndDate.ToString("M/d HH:mm")) + feverEffectText;
			break;
		case 3:
			message = string.Format("[5c4a54]{0}フィーバーは終了しました[5c4a54]", place);
			// Resetting to 0 stops Update from producing further popups until StartFeverCheck is
			// called again.
			feverStatus = 0;
			break;
		default:
			// Status 0, or any other value, shows nothing.
			return;
		}
		if (!popUpWindow) {
			popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, -330);
			popUpWindow.transform.localScale = Vector3.one;
		}
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("PULabel", message);
		popUpWindow.SendMessage("PUOkButton", popUpWindow);
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
		popUpWindow.SendMessage("Active", true);
	}
}
