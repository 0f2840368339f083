/*
 * Schedules or cancels local notifications through LocalNotificationPlugin, each under an id.
 * Cleaning and harvest each use one fixed id and remember their scheduled time as ticks in
 * PlayerPrefs. Their update methods only move that time later unless forced, while the SearchAll
 * methods recompute the latest time from current data, force it, or cancel when nothing is
 * pending. Every schedule passes through Notify, which cancels instead when the push setting is 0
 * or the time has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Town.Farm;
using Town.Main;

/// <summary>
/// ローカル通知（掃除・収穫・グレードアップ・ペットのお手伝い）の登録
/// 掃除と収穫は、一番遅い日時（全てが済む日時）で1件だけ通知する
/// </summary>
public static class LocalNotificationUtility
{
	// グレードアップの通知IDはu_town_parts_id、それ以外は次の固定ID
	private const int NotificationIdCleaning = -1;
	private const int NotificationIdHarvest = -2;
	private const int NotificationIdPetHelp = -3;

	private const string PrefsKeyPushNotification = "is_push_notification";
	private const string PrefsKeyCleaningDate = "local_notification_cleaning_date";
	private const string PrefsKeyHarvestDate = "local_notification_harvest_date";

	private const string MessageCleaning = "お掃除できるインテリアがあります";
	private const string MessageHarvest = "作物が収穫できるようになりました";
	private const string MessageGradeUp = "{0}のグレードアップが完了しました";
	private const string MessagePetHelp = "{0}がお手伝いしたがっています";

	/// <summary>
	/// Rooms 0 to 3 are scanned in addition to the town and garden lists.
	/// </summary>
	private const int ROOM_MAX = 4;
	/// <summary>
	/// D3 pads the numeric area key to three digits: key "7" becomes Area_007.
	/// </summary>
	private const string AreaFormat = "Area_{0:D3}";
	private const string EventAreaFormat = "EventArea_{0:D3}";

	/// <summary>
	/// 掃除の通知（forceUpdateFlagがfalseなら、登録済みより遅いときだけ更新）
	/// </summary>
	public static void UpdateLocalNotificationCleaning(DateTime nextTapDate, bool forceUpdateFlag)
	{
		UpdateLatest(NotificationIdCleaning, PrefsKeyCleaningDate, nextTapDate, forceUpdateFlag, MessageCleaning);
	}

	/// <summary>
	/// 全インテリアの次の掃除日時から掃除の通知を登録し直す（exceptFloorのインテリアは除く）
	/// </summary>
	public static void UpdateLocalNotificationCleaningSearchAll(TownMainData townMainData, Transform exceptFloor)
	{
		int exceptId = 0;
		try {
			// When the floor's data is already gone, exceptId stays 0, the same as passing no
			// floor.
			exceptId = exceptFloor != null ? townMainData.GetInteriorUTownPartsId(exceptFloor) : 0;
		} catch (KeyNotFoundException) {
			// 片付けた後のエリア（データは削除済み）
		}
		// The default DateTime stands for nothing pending; if it is still this value at the end,
		// ResetLatest cancels the notification.
		DateTime latest = new DateTime();
		List<Dictionary<int, stTownPartsList>> partsLists = new List<Dictionary<int, stTownPartsList>>();
		partsLists.Add(townMainData.GetTownPartsList());
		partsLists.Add(townMainData.GetGardenPartsList());
		for (int roomNo = 0; roomNo < ROOM_MAX; roomNo++) {
			partsLists.Add(townMainData.GetRoomPartsList(roomNo));
		}
		foreach (Dictionary<int, stTownPartsList> partsList in partsLists) {
			if (partsList == null) {
				continue;
			}
			foreach (stTownPartsList parts in partsList.Values) {
				if (parts.u_town_parts_id != exceptId && parts.next_tap_date > latest) {
					latest = parts.next_tap_date;
				}
			}
		}
		ResetLatest(NotificationIdCleaning, PrefsKeyCleaningDate, latest, MessageCleaning);
	}

	/// <summary>
	/// 収穫の通知（forceUpdateFlagがfalseなら、登録済みより遅いときだけ更新）
	/// </summary>
	public static void UpdateLocalNotificationHarvest(DateTime harvestDate, bool forceUpdateFlag)
	{
		UpdateLatest(NotificationIdHarvest, PrefsKeyHarvestDate, harvestDate, forceUpdateFlag, MessageHarvest);
	}

	/// <summary>
	/// 使用中の全区画の収穫日時から収穫の通知を登録し直す
	/// </summary>
	public static void UpdateLocalNotificationHarvestSearchAll(IDictionary<string, bool> areaActiveLists, IDictionary<string, bool> eventAreaActiveLists, Dictionary<string, GameObject> areaTables)
	{
		DateTime latest = LatestHarvestDate(areaActiveLists, AreaFormat, areaTables, new DateTime());
		latest = LatestHarvestDate(eventAreaActiveLists, EventAreaFormat, areaTables, latest);
		ResetLatest(NotificationIdHarvest, PrefsKeyHarvestDate, latest, MessageHarvest);
	}

	/// <summary>
	/// グレードアップ完了の通知（インテリアごと）
	/// </summary>
	public static void UpdateLocalNotificationGradeUp(int uTownPartsId, DateTime finishDate, string interiorName)
	{
		Notify(uTownPartsId, finishDate, string.Format(MessageGradeUp, interiorName));
	}

	/// <summary>
	/// ペットのお手伝いの通知
	/// </summary>
	public static void UpdateLocalNotificationPetHelp(DateTime helpDate, string petName)
	{
		Notify(NotificationIdPetHelp, helpDate, string.Format(MessagePetHelp, petName));
	}

	private static DateTime LatestHarvestDate(IDictionary<string, bool> activeLists, string areaFormat, Dictionary<string, GameObject> areaTables, DateTime latest)
	{
		foreach (KeyValuePair<string, bool> area in activeLists) {
			if (!area.Value) {
				continue;
			}
			// Throws KeyNotFoundException if an active area has no matching object in areaTables.
			double remainTime = areaTables[string.Format(areaFormat, Convert.ToInt32(area.Key))].GetComponent<Town.Farm.AreaManager>().GetRemainingHarvestTime();
			// Zero or negative remaining time is skipped; otherwise the time is now plus the
			// remaining seconds, so 3600 and 7200 seconds left give now plus two hours.
			if (remainTime > 0 && DateTime.Now.AddSeconds(remainTime) > latest) {
				latest = DateTime.Now.AddSeconds(remainTime);
			}
		}
		return latest;
	}

	private static void UpdateLatest(int id, string prefsKey, DateTime date, bool forceUpdateFlag, string message)
	{
		// Stored ticks are compared so an earlier time never overwrites a later one: with 5 pm
		// stored, a new 3 pm returns here and a new 6 pm replaces it.
		if (!forceUpdateFlag && PlayerPrefs.HasKey(prefsKey) && date.Ticks <= Convert.ToInt64(PlayerPrefs.GetString(prefsKey))) {
			return;
		}
		// Saved even when Notify then cancels because notifications are off or the time has
		// passed.
		PlayerPrefs.SetString(prefsKey, date.Ticks.ToString());
		Notify(id, date, message);
	}

	private static void ResetLatest(int id, string prefsKey, DateTime latest, string message)
	{
		if (latest == new DateTime()) {
			PlayerPrefs.DeleteKey(prefsKey);
			LocalNotificationPlugin.cancelLocalPush(id);
			return;
		}
		UpdateLatest(id, prefsKey, latest, true, message);
	}

	private static void Notify(int id, DateTime date, string message)
	{
		// GetInt gives 0 when the setting was never saved, so notifications stay off until it is
		// set to non-zero.
		if (PlayerPrefs.GetInt(PrefsKeyPushNotification) == 0 || date <= DateTime.Now) {
			LocalNotificationPlugin.cancelLocalPush(id);
			return;
		}
		LocalNotificationPlugin.sendLocalPush(id, date, message);
	}
}
