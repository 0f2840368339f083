/// <summary>
/// テクスチャのグループ（インテリアのエリア：1,2 奥 3,4 手前）
/// </summary>
public enum E_TYPE
{
	Back1 = 1,
	Back2 = 2,
	Front1 = 3,
	Front2 = 4,
}

/// <summary>
/// アトラス作成の状態
/// </summary>
public enum E_ATLASMANAGER_STAT
{
	NONE,
	ONPROGRESS,
}
