/*
 * Handles the album's character picker: a tapped icon's CollectionCharaData gives the character
 * number, which is written with its name from CollectionConfig.charaNameList into the
 * CollectionIllustManager scene object before fading to level 8. The return button fades to level
 * 6.
 */
using UnityEngine;
using Collection.Common;

/// <summary>
/// CollectionIllustCharaListControllerクラス
/// イラスト図鑑のキャラごとのスクリプト。
/// </summary>
public class CollectionIllustCharaListController : MonoBehaviour {

	int m_chara_id;  // イラスト図鑑でみるキャラクターの番号

	/// <summary>
	/// 「戻る」ボタン
	/// </summary>
	void OnButtonReturn()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel (6);

	}

	/// <summary>
	/// キャラクターアイコンがタッチした場合、コレクションのシーンへ誘導する
	/// </summary>
	/// <param name="touchObj">タッチするオブジェクト</param>
	void OnButtonIcon(GameObject touchObj)
	{
		m_chara_id = touchObj.GetComponent<CollectionCharaData> ().selectCharaId;

		moveCollectionIllustScene ();
	}

	/// <summary>
    /// コレクションのシーンへ誘導する
	/// </summary>
	void moveCollectionIllustScene ()
	{
		CollectionIllustManager CollectionIllustManager 
			= GameObject.Find ("CollectionIllustManager").GetComponent<CollectionIllustManager>();

		CollectionIllustManager.mCharaId = m_chara_id;	
		// A number missing from charaNameList throws here, after mCharaId is already set and
		// before any load.
		CollectionIllustManager.charaName = CollectionConfig.charaNameList[m_chara_id];
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel (8);

	}
}
