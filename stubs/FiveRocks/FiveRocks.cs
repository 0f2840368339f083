// Stand-in for the 5Rocks analytics SDK (FiveRocksUnity.FiveRocks): a plain stand-in that records and sends nothing.
namespace FiveRocksUnity
{
	public static class FiveRocks
	{
		public static void SetUserId(string userId) { }

		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId) { }

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { }

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1) { }

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string value1Name, long value1, string value2Name, long value2) { }
	}
}
