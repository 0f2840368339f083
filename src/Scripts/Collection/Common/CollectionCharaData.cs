using UnityEngine;

/// <summary>
/// CollectionCharaDataクラス
/// 一覧表示のキャラごとのフォルダータブが付属するスクリプト。
/// </summary>
public class CollectionCharaData : MonoBehaviour {
	
	/// <summary>
	/// Set per folder tab in the Inspector and read back through selectCharaId when the tab's icon
	/// is touched.
	/// </summary>
	[SerializeField] int charaId;
	[SerializeField] bool commonFlg;

	/// <summary>
	/// Gets the selectCharaId
    /// チャラIDの値を返す
	/// </summary>
	public int selectCharaId{
		get { return charaId; }
	}
	/// <summary>
	/// Gets the selectCommonFlg
    /// 共通フラグを返す
	/// </summary>
	public bool selectCommonFlg{
		get { return commonFlg; }
	}

	public void Start () {
	}
}
