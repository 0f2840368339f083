/*
 * Holds one farm pet's values, all set by its constructor, with whether help is available worked
 * out from the remaining time.
 */
namespace Town.Farm
{
	/// <summary>
	/// 農場のペット情報(pet_list)
	/// </summary>
	public class Pet
	{
		public int Id { get; set; }
		public int Type { get; set; }
		public string Name { get; set; }
		public int Level { get; set; }
		/// <summary>
		/// 次のお手伝いまでの秒数
		/// </summary>
		public float NextHelpTime { get; set; }
		public int NextLevelUpCnt { get; set; }
		/// <summary>
		/// お手伝いで短縮する時間(秒)
		/// </summary>
		public int EffectPoint { get; set; }
		public int DropItemId { get; set; }
		public string DropItemName { get; set; }
		public int DropItemOdds { get; set; }
		/// <summary>
		/// お手伝いの間隔(秒)
		/// </summary>
		public int AssistSpan { get; set; }
		public bool isLevelUp { get; set; }
		public bool isAvailableHelp { get; set; }

		public Pet(int id, int type, string name, int level, int nextHelpTime, int nextLevelUpCnt, int effectPoint, int dropItemId, string dropItemName, int dropItemOdds, int assistSpan)
		{
			Id				= id;
			Type			= type;
			Name			= name;
			Level			= level;
			// The int argument widens to the float property, so the countdown can later hold
			// fractions of a second.
			NextHelpTime	= nextHelpTime;
			NextLevelUpCnt	= nextLevelUpCnt;
			EffectPoint		= effectPoint;
			DropItemId		= dropItemId;
			DropItemName	= dropItemName;
			DropItemOdds	= dropItemOdds;
			AssistSpan		= assistSpan;
			// Help is available once no time remains: nextHelpTime 0 or below gives true, 30 gives
			// false. The flag is set only here and is not tied to NextHelpTime afterwards.
			isAvailableHelp	= nextHelpTime <= 0;
		}
	}
}
