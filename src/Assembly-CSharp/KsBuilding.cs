namespace Town.Main
{
	/// <summary>
	/// 住人キャラクターの定義
	/// </summary>
	public class KsBuilding
	{
		/// <summary>
		/// m_chara_id
		/// </summary>
		public enum CharacterId
		{
			MITUBA = 1,
			SAKI = 2,
			KAORI = 3,
			KOTORI = 4,
			MASAMI = 5,
			HIKARI = 6
		}
	}
}
