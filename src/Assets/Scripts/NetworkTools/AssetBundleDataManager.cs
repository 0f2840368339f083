using UnityEngine;

/// <summary>
/// 読み込んだアセットバンドルの情報（AssetBundleLoaderが更新する）
/// </summary>
public static class AssetBundleDataManager
{
	/// <summary>読み込んだアセットバンドル</summary>
	public static AssetBundle assetBundle;
	/// <summary>読み込み済みのアセットバンドルのバージョン</summary>
	public static int _Atlas_version;
	/// <summary>アセットバンドルの読み込みが済んでいるか</summary>
	public static bool _isAwake;
}
