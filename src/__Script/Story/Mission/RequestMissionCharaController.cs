using UnityEngine;

/// <summary>
/// お導き案内キャラ
/// </summary>
public class RequestMissionCharaController : BaseAvatarController
{
	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Awake ()
	{
		// 基底クラスの呼び出し
		base.Awake ();
	}

	private void Start ()
	{
		// 基底クラスの呼び出し
		base.Start ();
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	private void Update ()
	{
		// 基底クラスの呼び出し
		base.Update ();

	
		// This is reset after base.Update on every frame, so a true value set there never carries
		// into the next frame.
		this.moveFlag = false;
	}
}
