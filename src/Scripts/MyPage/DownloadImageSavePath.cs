/// <summary>
/// ダウンロードした画像の保存先（persistentDataPath以下のフォルダ名）
/// </summary>
public static class DownloadImageSavePath
{
	/// <summary>アバター画像</summary>
	public const string AvatarDirName = "Avatar";
	/// <summary>アバター画像（一時保存）</summary>
	public const string AvatarTmpDirName = "Avatar_tmp";
}
