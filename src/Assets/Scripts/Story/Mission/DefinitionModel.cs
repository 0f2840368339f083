/// <summary>
/// ミッション・依頼ミッションで使う定義値（サーバーとPlayerPrefsの値）
/// </summary>
public static class DefinitionModel
{
	/// <summary>
	/// キャラID（m_chara_id）
	/// </summary>
	public enum AvatarCharaId
	{
		KOHTA = 1,
		KOTONE = 2,
		KUMAKICHI = 3,
		RITSU = 4,
		SHINTA = 5,
		WAKANA = 6,
		SUMIRETAN = 11,
		KOMUGI = 14,
	}

	/// <summary>
	/// ルートID（m_route_id）　PMはルート決定前の共通ルート
	/// </summary>
	public enum AvatarCharaRouteId
	{
		PM = 1,
	}

	/// <summary>
	/// ストーリーミッションの分岐タイプ（story_branch_type）
	/// </summary>
	public enum MissionBranchType
	{
		FIRST = 8,	// 最初のアバターミッション
		THIRD = 10,	// ノーマル
		SECOND = 11,	// スウィート
	}

	/// <summary>
	/// ストーリーミッションの種類（mission_type）
	/// </summary>
	public enum MissionType
	{
		ITEM = 1,	// アバター
		FARM = 2,	// タウンパーツ
	}

	/// <summary>
	/// PlayerPrefsのフラグ値
	/// </summary>
	public enum PlayerPrefs_Value
	{
		ACTIVE = 1,
	}

	/// <summary>
	/// 依頼ミッションのカテゴリー　1:通常 2:チュートリアル 3:毎日 4:ハント
	/// </summary>
	public enum RequestMissionCategoryType
	{
		NORMAL = 1,
		TUTORIAL = 2,
		DAILY = 3,
		HUNT = 4,
	}

	/// <summary>
	/// 依頼ミッションのキャラID（mission_chara_id）
	/// </summary>
	public enum RequestMissionCharaIdType
	{
		KS = 1,
		KB = 2,
		KT = 3,
		SY = 4,
		AD = 5,
		HK = 6,
		ST = 11,
		KM = 14,
	}

	/// <summary>
	/// 依頼ミッションのタイプ（mission_type_id）
	/// </summary>
	public enum RequestMissionType
	{
		FURNITURE = 1,	// ランクアップ（お引越し）
		BACKYARD = 2,	// 農場
		PARTICLE = 3,	// ペット
		INTERIOR = 4,	// おかたづけ
		AVATAR = 5,	// キャラと交流
		PUZZLE = 6,	// ミニゲーム
		BACKGROUND = 7,	// パーティー
		GACHA = 8,	// アトリエ
	}
}
