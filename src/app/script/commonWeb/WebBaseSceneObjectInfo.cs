using UnityEngine;

/// <summary>
/// WebBaseSceneCreaterがダウンロードして貼り付ける画像1枚の情報
/// </summary>
public class WebBaseSceneObjectInfo
{
	/// <summary>画像のパス</summary>
	public string img;
	/// <summary>貼り付け先</summary>
	public GameObject spriteObject;
	/// <summary>ボタンのコライダーを画像の大きさにする</summary>
	public bool btnProperty;
	/// <summary>画像の大きさに合わせる</summary>
	public bool machScale;
}
