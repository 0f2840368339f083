/*
 * Sends Adjust events only while AdjustUseFlag is true: one at start-up, one revenue event per
 * purchase, and one tutorial-end event. The tutorial-end event is skipped once the PlayerPrefs
 * flag is set.
 */
using UnityEngine;
using System;

/// <summary>
/// Adjust（広告効果計測）の計測イベント送信
/// </summary>
public static class AdjustUtility
{
	/// <summary>trueで計測有効（top_apiのadjust_use_flag）</summary>
	public static bool AdjustUseFlag = false;

	private const string EventTokenStartUp = "YOUR_ADJUST_STARTUP_TOKEN";
	private const string EventTokenPurchase = "YOUR_ADJUST_PURCHASE_TOKEN";
	private const string EventTokenTutorialEnd = "YOUR_ADJUST_TUTORIAL_END_TOKEN";
	/// <summary>チュートリアル終了を送信済みか</summary>
	private const string PrefsKeyTutorialEnd = "adjust_tutorial_end";

	/// <summary>
	/// 起動
	/// </summary>
	public static void SetTrackEventStartUp()
	{
		if (!AdjustUseFlag) {
			return;
		}
		Adjust.trackEvent(EventTokenStartUp);
	}

	/// <summary>
	/// 課金（価格）
	/// </summary>
	public static void SetTrackEventPurchase(string price)
	{
		if (!AdjustUseFlag) {
			return;
		}
		// A non-numeric price throws FormatException here; a null price converts to 0.
		Adjust.trackRevenue(EventTokenPurchase, Convert.ToDouble(price));
	}

	/// <summary>
	/// チュートリアル終了（最初のストーリー終了時、一度だけ）
	/// </summary>
	public static void SetTrackEventTutorialEnd(int storyStatus)
	{
		if (!AdjustUseFlag || PlayerPrefs.GetInt(PrefsKeyTutorialEnd) == 1) {
			return;
		}
		Debug.Log("[Adjust] tutorial end : story_status " + storyStatus);
		Adjust.trackEvent(EventTokenTutorialEnd);
		// Set only after the event is sent, so the early return above skips every later call.
		PlayerPrefs.SetInt(PrefsKeyTutorialEnd, 1);
	}
}
