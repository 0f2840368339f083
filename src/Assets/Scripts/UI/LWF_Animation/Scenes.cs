/// <summary>
/// LWF演出の遷移先シーン番号（scenes.txt の番号と合わせること）と演出タイプ
/// </summary>
public enum Scenes
{
	// 演出タイプ（effect_type：FlashPlayController が LWFAnimationConfig から演出を選ぶキー）
	INTERIOR_MISSION = 1,				// インテリアミッション演出
	AVATAR_MISSION = 2,					// アバターミッション演出
	STORY_MISSION_PASSED = 3,			// ミッションクリア演出（Config.MissionEffectType.GotItemEffect）
	FES_1ST_STORY_MISSION_PASSED = 4,	// フェスのミッションクリア演出

	// シーン番号
	STORY_DIALOG = 17,					// ストーリーDL
	STORY_RESULT = 19,					// ストーリーリザルト
	STORY_MISSION_LIST = 20,			// ミッション
	GACHA_LOBBY = 24,					// ガチャ結果
	FES_1ST_STORY_UNLOCK = 46,			// イベントのルート選択（分岐リザルト）
	FES_1ST_STORY_START = 48,			// イベントストーリーDL
	FES_1ST_STORY_RESULT = 50,			// イベントストーリーリザルト
	FES_1ST_STORY_MISSION_LIST = 51,	// イベントミッション
	FES_1ST_STORY_MISSION = 53,			// イベントミッション演出
}

/// <summary>
/// ストーリー開始APIのステータス（story_status）
/// </summary>
public enum StoryAPIState
{
	FIRST_STORY = 0,		// ストーリー再生
	DONE = 1,				// ラブパス不足
	CLEAR_MISSION = 2,		// ミッション
	OPEN_NEW_RESULT = 3,	// ルート未選択
}
