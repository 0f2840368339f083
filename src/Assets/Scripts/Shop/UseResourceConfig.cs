/// <summary>
/// リソースを使うシーンの設定
/// </summary>
public class UseResourceConfig
{
	/// <summary>
	/// シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum SCENE
	{
		SHOP = 37,	// ショップで選んだインテリアを置くリビング（このゲームのショップはシーンではない）
	}
}
