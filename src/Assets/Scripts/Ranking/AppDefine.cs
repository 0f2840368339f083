/// <summary>
/// アプリ定義
/// </summary>
public class AppDefine
{
	/// <summary>
	/// ランキングからの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum APPSCENENO
	{
		STOCK_BOX = 12,		// 受取BOX
		RANKLIST = 45,		// イベントランキング
		MATE_VIEW = 55,		// イベント仲間
		TRIAL_VISIT = 57,	// 仲間の畑
	}

	/// <summary>
	/// イベント仲間を検索画面で開くか（dalsanix_event_mate_view_search_flag）
	/// </summary>
	public enum MateEventSearchState
	{
		SEARCH = 1,
	}
}
