// Stand-in for the AdStore ad-tracking SDK (AdStorePlugin): a plain stand-in that tracks and sends nothing.
public static class AdStorePlugin
{
	public static void setConfig(string key, bool value) { }

	public static void track(string appId, string appKey, string url) { }

	public static void doEvent(string appId, string appKey, string eventKey) { }
}
