// Stand-in for the Adjust ad-tracking SDK (Adjust): each tracked event is noted in the log and sent nowhere.
using UnityEngine;

public static class Adjust
{
	public static void trackEvent(string eventToken)
	{
		Debug.Log("[Adjust] event " + eventToken);
	}

	public static void trackRevenue(string eventToken, double amount)
	{
		Debug.Log("[Adjust] revenue " + eventToken + " " + amount);
	}
}
