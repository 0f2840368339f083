// Stand-in for the device's local-notification plugin (LocalNotificationPlugin): notifications are noted (Pending, and the log), never shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotificationPlugin
{
	/// <summary>The notifications set and not cancelled, by id: when and what.</summary>
	public static readonly Dictionary<int, KeyValuePair<DateTime, string>> Pending = new Dictionary<int, KeyValuePair<DateTime, string>>();

	public static void sendLocalPush(int id, DateTime date, string message)
	{
		Pending[id] = new KeyValuePair<DateTime, string>(date, message);
		Debug.Log("[LocalNotification] " + id + " at " + date.ToString("yyyy-MM-dd HH:mm:ss") + ": " + message);
	}

	public static void cancelLocalPush(int id)
	{
		if (Pending.Remove(id)) Debug.Log("[LocalNotification] " + id + " cancelled");
	}

	public static void SetLocalPushBadgeIconNonDisplay()
	{
		Debug.Log("[LocalNotification] badge cleared");
	}
}
