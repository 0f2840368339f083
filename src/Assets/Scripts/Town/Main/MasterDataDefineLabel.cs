/*
 * Maps request-mission categories onto the integer values of
 * DefinitionModel.RequestMissionCategoryType, so the two enums can be cast to each other.
 */
namespace AppConst
{
	/// <summary>
	/// マスタデータの定義
	/// </summary>
	public class MasterDataDefineLabel
	{
		/// <summary>
		/// 依頼ミッションのカテゴリ
		/// </summary>
		public enum MissionCategoryType
		{
			/// <summary>
			/// Each member copies the value of the matching member, keeping both enums numerically
			/// equal.
			/// </summary>
			NORMAL = (int)DefinitionModel.RequestMissionCategoryType.NORMAL,
			TUTORIAL = (int)DefinitionModel.RequestMissionCategoryType.TUTORIAL,
			DAILY = (int)DefinitionModel.RequestMissionCategoryType.DAILY,
			HUNT = (int)DefinitionModel.RequestMissionCategoryType.HUNT,
		}
	}
}
