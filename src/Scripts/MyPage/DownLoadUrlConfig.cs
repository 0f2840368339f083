/// <summary>
/// ダウンロードするファイルのURL（サーバから受け取ったURLの後ろに付ける）
/// </summary>
public static class DownLoadUrlConfig
{
	/// <summary>ビンゴのプロモーション画像</summary>
	public const string BingoPromotion = "bingo_promotion.png";
}
