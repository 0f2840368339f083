/// <summary>
/// ショップを開くシーン番号（scenes.txt の番号と合わせること）
/// </summary>
public enum GameScene
{
	Town = 37,				// リビング
	/// <summary>
	/// These members all share -1, so ToString and switch cannot tell them apart.
	/// </summary>
	Move_BfHome1 = -1,		// 以下、別バージョンの画面（このゲームにシーンなし）
	Move_BFHome2 = -1,
	Move_Home_Dot = -1,
	CharameMake = -1,
	CharameMake_V2 = -1,
}
