/// <summary>
/// ランキング設定
/// </summary>
public class RankConfig : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// 表示ユーザタイプ
	/// </summary>
	public enum ETargetConditionType : int
	{
		/// <summary>
		/// These values are stored and compared as int in RankListDataAccess, so their order
		/// matters.
		/// </summary>
		Mate = 0,	// メイト
		All,		// 全世代
		Other,		// その他
	}
}
