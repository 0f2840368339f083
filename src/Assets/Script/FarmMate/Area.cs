/*
 * Holds the state of one farm plot as plain settable properties, filled through a constructor
 * whose parameters all have defaults. The remaining time is kept both as seconds and as a
 * wall-clock moment so callers can read either form, but nothing keeps the two in step once the
 * object exists.
 */
using UnityEngine;
using System;

namespace Dalsanix.FarmMate
{
	public class Area
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Area(
			int townFarmId = 0,
			int itemId = 0,
			int appliPoint = 0,
			ItemState state = ItemState.Seed,
			float remainTime = 0,
			int effectPoint = 0,
			AreaOpenState openState = AreaOpenState.Open,
			int rankPoint = 0,
			string itemFileName = ""
		)
		{
			this.TownFarmId = townFarmId;
			this.ItemId = itemId;
			this.AppliPoint = appliPoint;
			this.State = state;
			this.RemainTime = remainTime;
			// Turns the relative seconds into an absolute moment using the local clock at
			// construction. For example, remainTime 90 built at 12:00:00 gives 12:01:30. Setting
			// RemainTime later does not move this value.
			this.RemainTimeDateTime = DateTime.Now.AddSeconds(remainTime);
			this.EffectPoint = effectPoint;
			this.OpenState = openState;
			this.RankPoint = rankPoint;
			this.ItemFileName = itemFileName;
		}

		#endregion
		#region 列挙型

		//アイテムの状態
		public enum ItemState : int
		{
			Seed = 0,
			Bud = 1,
			Growth = 2,
		}

		//エリアの開放状態
		public enum AreaOpenState : int
		{
			Open = 0,
			Unopen = 1,
			EventUnopen = 2,
		}

		#endregion
		#region プロパティ

		public int TownFarmId
		{
			get;
			set;
		}

		public int ItemId
		{
			get;
			set;
		}

		public int AppliPoint
		{
			get;
			set;
		}

		public ItemState State
		{
			get;
			set;
		}

		/// <summary>
		/// Seconds left as passed in. Its wall-clock counterpart is RemainTimeDateTime, which is
		/// only derived in the constructor.
		/// </summary>
		public float RemainTime
		{
			get;
			set;
		}

		public DateTime RemainTimeDateTime
		{
			get;
			set;
		}

		public int EffectPoint
		{
			get;
			set;
		}

		public AreaOpenState OpenState
		{
			get;
			set;
		}
		
		public int RankPoint
		{
			get;
			set;
		}

		public string ItemFileName
		{
			get;
			set;
		}
		#endregion
	}
}
