/// <summary>
/// ゲーム全体の定義
/// </summary>
public class GameMetaManager
{
	/// <summary>
	/// アバター作成からの遷移先シーン番号（scenes.txt の番号と合わせること）
	/// </summary>
	public enum E_SCENE
	{
		STARTER_SELECT = 13,	// アバター作成
		AVATAR_SHOP = 19,		// 登録チュートリアルの次（TopDownload の reg_step 4 と同じ：ストーリーリザルト）
	}
}
