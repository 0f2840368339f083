/*
 * Holds the shared asset bundle, plus a version number and a download time, and while _isAwake is
 * true raises onBundleCacheNull on the first read that finds the bundle null.
 */
using UnityEngine;

public static class DalsanixAssetBundleDataManager
{

	public delegate void BundleCacheNullHandler();
	public static event BundleCacheNullHandler onBundleCacheNull;

	public static int _triggerNull;
	public static int _statusNull;
	public static bool _isAwake;

	private static AssetBundle _assetBundle = null;

	public static AssetBundle assetBundle
	{
		get
		{
			// Example: reads returning null, null, a bundle, then null give _triggerNull 1, 2, 0,
			// 1 and fire the event on the first and fourth reads only; with no subscriber the call
			// throws and is caught.
			if(_isAwake)
			{
				//バンドルがnullか
				if(_assetBundle == null)
				{
					_triggerNull++;
				}else
				{
					_triggerNull = 0;
					_statusNull = 0;
				}
				
				//発動は一度きり
				if(_triggerNull == 1)
				{
					_statusNull++;
				}
				
				//バンドルがnullになった最初の一度だけイベントを発行
				if(_statusNull == 1 && _triggerNull == 1)
				{
					try
					{
						onBundleCacheNull();
					}
					catch(System.NullReferenceException)
					{
						//例外の場合はイベントを止める
					}
				}
				
			}
			return _assetBundle;
			
		}
		
		set
		{
			
			_assetBundle = value;
			
		}
		
	}
	/// <summary>アセットバンドル最新バージョン、確認ね</summary>
	public static int _Atlas_version;
	/// <summary>アセットバンドルリソースのダウンロード時間</summary>
	public static System.DateTime _downloadTime;

}
