/*
 * Holds the data for one harvestable item: reward points, image file name and pick time in
 * seconds. TownFarmDataAccess builds these from the server list.
 */
using UnityEngine;

namespace Dalsanix.FarmMate
{
	public class FarmItem
	{
		public int ItemId { get; set; }
		public string Name { get; set; }
		public int AppliPoint { get; set; }
		public string ItemFileName { get; set; }
		public int EventPoint { get; set; }
		public float PickTime { get; set; }
		public int Odds { get; set; }
		public int RankCoin { get; set; }
		public int SpecialEventPoint { get; set; }
		
		/// <summary>
		/// Each shorter constructor forwards to the next longer one with 0 or an empty string.
		/// Odds, RankCoin and SpecialEventPoint are never set by a constructor, so they stay 0
		/// unless assigned.
		/// </summary>
		public FarmItem()
		: this(0)
		{
		}
		
		public FarmItem(int itemId)
		: this(itemId, string.Empty)
		{
		}
		
		public FarmItem(int itemId, string name)
		: this(itemId, name, 0)
		{
		}
		
		public FarmItem(int itemId, string name, int appliPoint)
		: this(itemId, name, appliPoint, string.Empty)
		{
		}
		
		public FarmItem(int itemId, string name, int appliPoint, string itemFileName)
		: this(itemId, name, appliPoint, itemFileName, 0)
		{
		}
		
		public FarmItem(int itemId, string name, int appliPoint, string itemFileName, int eventPoint)
		: this(itemId, name, appliPoint, itemFileName, eventPoint, 0f)
		{
		}
	
		public FarmItem(int itemId, string name, int appliPoint, string itemFileName, int eventPoint, float pickTime)
		{
			ItemId		= itemId;
			Name		= name;
			AppliPoint	= appliPoint;
			ItemFileName= itemFileName;
			EventPoint	= eventPoint;
			PickTime	= pickTime;
		}
	}
}
