/*
 * Treats a missing texture, or one exactly 8 by 8 pixels, as a failed image load.
 */
using UnityEngine;

/// <summary>
/// ダウンロード画像のエラーチェック
/// </summary>
public static class ImgErrorChecker
{
	/// <summary>画像として読めなかったときのテクスチャの大きさ</summary>
	private const int ErrorImgSize = 8;

	/// <summary>
	/// 画像が読み込めていなければtrue
	/// </summary>
	public static bool ErrorCheck(Texture2D texture)
	{
		return texture == null || (texture.width == ErrorImgSize && texture.height == ErrorImgSize);
	}
}
