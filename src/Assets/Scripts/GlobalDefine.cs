/// <summary>
/// 共通定義（シーン番号・レイヤー・各種フラグ値）
/// シーン番号は scenes.txt の番号と合わせること
/// </summary>
namespace GlobalDefine
{
	/// <summary>
	/// 遷移先シーン番号
	/// </summary>
	public enum LoadLevel
	{
		Gacha_CollectionSelect = 9,		// お忍び&盗み見コレクション（キャラ選択）
		CollectionStory = 10,			// ストーリー選択
		Story_Main = 17,				// ストーリーDL
		Gacha_Top = 22,					// ガチャ
		Gacha_Top_MoveCharaSelect = 23,	// ガチャ（一覧を飛ばす）
		Farm = 35,						// ファーム
		Town = 37,						// リビング
		FesSelect_Main = 48,			// イベントストーリーDL
	}

	/// <summary>
	/// 遷移先シーン番号（フェスの特別ストーリー）
	/// </summary>
	public enum Level
	{
		Top = 1,
		FirstStage = 44,				// イベントマイページ（ステージ選択）
		FirstStageSelect = 44,
		StoryScene = 48,				// イベントストーリーDL
		FirstStageCharaSelect = 61,		// 特別ストーリー キャラ選択
	}

	/// <summary>
	/// タウンのレイヤー
	/// </summary>
	public enum TownLayer
	{
		TownObject = 9,
	}

	/// <summary>
	/// チュートリアルミッション中フラグ（is_tutorial_mission）
	/// </summary>
	public enum IsTutorialMission
	{
		Title = 1,
	}

	/// <summary>
	/// ストーリー再生状態（story_play_status）
	/// </summary>
	public enum PlayStatus
	{
		COMMON = 0,		// 未ダウンロード
	}

	/// <summary>
	/// 選択肢タイプ（dalsanix_story_choice_type）
	/// </summary>
	public enum FesType
	{
		ALBUM = 1,		// 通常の選択肢（2:イベント）
	}
}
