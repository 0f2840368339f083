namespace Town.Main
{
	/// <summary>
	/// テクスチャのグルーピング(is_texture_grouping)の定義
	/// </summary>
	public class TownGrouping
	{
		public enum RenderGroupingFlag
		{
			OFF = 0,
			ON = 1
		}
	}
}
