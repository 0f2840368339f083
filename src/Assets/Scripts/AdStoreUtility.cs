/*
 * Wraps AdStorePlugin calls. Each method returns true when its plugin calls finish without
 * throwing; otherwise it logs the exception message and returns false. ApplicationStart and
 * CountStart first check a static AppData flag and return false once it is set, so each reports at
 * most once per process run. CountInstall and Action send their event on every call, Action using
 * the key the caller passes.
 */
using UnityEngine;

using System;

public static class AdStoreUtility {

	/// <summary>
	/// アプリケーション起動
	/// </summary>
	public static bool ApplicationStart() {

		/** リザルトメッセージ */
		bool result = false;

		// すでに起動している
		if( AppData.AdStartFlag == true ){ return false; }

		// The flag is set only after both plugin calls return, so a failed attempt leaves it false
		// and the next call tries again.
		try {
			AdStorePlugin.setConfig("all", true);

			AdStorePlugin.track("YOUR_ADSTORE_APP_ID", "YOUR_ADSTORE_APP_KEY", "http://adv.example/ggl/getCookie.php?url=nsroomgglscheme://");

			// AppData計測済み
			AppData.AdStartFlag = true;

			result = true;
		}
		catch (Exception e) {
			Debug.Log("AdStoreUtility.ApplicationStart error -> " + e.Message);
		}

		return result;
	}

	/// <summary>
	/// GoogleMarket000インストール実績
	/// </summary>
	public static bool CountInstall() {

		/** リザルトメッセージ */
		bool result = false;

		try {
			AdStorePlugin.doEvent(
				"YOUR_ADSTORE_APP_ID",
				"YOUR_ADSTORE_APP_KEY",
				"gglroomns13"
				);

			result = true;
		}
		catch (Exception e) {
			Debug.Log("AdStoreUtility.ApplicationStart error -> " + e.Message);
		}

		return result;
	}

	/// <summary>
	/// GoogleMarket010アプリケーション起動実績
	/// </summary>
	public static bool CountStart() {

		/** リザルトメッセージ */
		bool result = false;

		// すでに実績を起動している
		if( AppData.ApplicationStartFlag == true ){ return false; }

		// As in ApplicationStart, the flag is raised only after doEvent returns, so a thrown call
		// can be retried.
		try {
			AdStorePlugin.doEvent(
				"YOUR_ADSTORE_APP_ID",
				"YOUR_ADSTORE_APP_KEY",
				"gglroomns12"
				);

			// アプリケーションを起動している
			AppData.ApplicationStartFlag = true;

			result = true;
		}
		catch (Exception e) {
			Debug.Log("AdStoreUtility.ApplicationStart error -> " + e.Message);
		}

		return result;
	}

	/// <summary>
	/// GoogleMarket020アプリ内行動
	/// </summary>
	public static bool Action( string aActionKey ) {

		/** リザルトメッセージ */
		bool result = false;

		try {
			AdStorePlugin.doEvent(
				"YOUR_ADSTORE_APP_ID",
				"YOUR_ADSTORE_APP_KEY",
				aActionKey
				);

			result = true;
		}
		catch (Exception e) {
			Debug.Log("AdStoreUtility.ApplicationStart error -> " + e.Message);
		}

		return result;
	}
}
