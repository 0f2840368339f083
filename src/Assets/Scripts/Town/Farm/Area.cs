/*
 * Plain mutable data holder for one farm area; besides copying its arguments into settable
 * properties, the constructor turns the remaining seconds into an absolute deadline based on the
 * local clock at construction.
 */
using UnityEngine;

namespace Town.Farm
{
	public class Area
	{
		public enum ItemState
		{
			Seed,
			Bud,
			Growth,
		}

		public enum AreaOpenState
		{
			Open,
			Unopen,
			EventUnopen,
		}
		
		public Area(int townFarmId = 0, 
					int itemId = 0, 
					int appliPoint = 0, 
					ItemState state = ItemState.Seed, 
					float remainTime = 0, 
					int effectPoint = 0, 
					AreaOpenState openState = AreaOpenState.Open, 
					int rankPoint = 0, 
					string itemFileName = "", 
					int specialEffectPoint = 0)
		{
			this.TownFarmId = townFarmId;
			this.ItemId = itemId;
			this.AppliPoint = appliPoint;
			this.State = state;
			this.RemainTime = remainTime;
			// Convert.ToInt32 rounds to the nearest whole number, with halves going to the even
			// one, so 2.5 seconds becomes 2 and 3.5 becomes 4.
			this.RemainTimeDateTime = System.DateTime.Now.AddSeconds( System.Convert.ToInt32( remainTime ) );
			this.EffectPoint = effectPoint;
			this.OpenState = openState;
			this.RankPoint = rankPoint;
			this.ItemFileName = itemFileName;
			this.SpecialEffectPoint = specialEffectPoint;
		}
		
		public int TownFarmId { get; set; }
		public int ItemId { get; set; }
		public int AppliPoint { get; set; }
		public ItemState State { get; set; }
		/// <summary>
		/// Setting this later does not update RemainTimeDateTime; the two only agree as the
		/// constructor computed them.
		/// </summary>
		public float RemainTime { get; set; }
		public System.DateTime RemainTimeDateTime { get; set; }
		public int EffectPoint { get; set; }
		public AreaOpenState OpenState { get; set; }
		public int RankPoint { get; set; }
		public string ItemFileName { get; set; }
		public int SpecialEffectPoint { get; set; }
	}
}
