/// <summary>
/// キャラID（別バージョンのキャラ：このゲームのキャラIDにはいない）
/// </summary>
public enum CharaIdDef
{
	Gaiya = -1,
	Iduna = -2,
}
