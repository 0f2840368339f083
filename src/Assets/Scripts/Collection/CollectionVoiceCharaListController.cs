/*
 * Each character button stores a fixed id from 1 to 6. moveCollectionVoiceScene then writes that
 * id, and the name for it from CollectionConfig.charaNameList, into the persistent
 * CollectionVoiceManager and fades to scene 42. The return button goes to scene 6.
 */
using UnityEngine;
using Collection.Common;


public class CollectionVoiceCharaListController : MonoBehaviour
{
	private int m_chara_id;

	private void OnButtonReturn()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(6);
	}

	private void CharaButton1()
	{
		m_chara_id = 1;
		moveCollectionVoiceScene();
	}

	private void CharaButton2()
	{
		m_chara_id = 2;
		moveCollectionVoiceScene();
	}

	private void CharaButton3()
	{
		m_chara_id = 3;
		moveCollectionVoiceScene();
	}

	private void CharaButton4()
	{
		m_chara_id = 4;
		moveCollectionVoiceScene();
	}

    private void CharaButton5(){
		m_chara_id = 5;
		moveCollectionVoiceScene();
	}

	private void CharaButton6(){
		m_chara_id = 6;
		moveCollectionVoiceScene();
	}

	/// <summary>
	/// キャラボタンが押された時の処理
	/// </summary>
	/// <remarks>選択キャラの情報をマネージャーに渡してボイスリストへ遷移する</remarks>
	private void moveCollectionVoiceScene()
	{
		CollectionVoiceManager manager = GameObject.Find("CollectionVoiceManager").GetComponent<CollectionVoiceManager>();
		manager.mCharaId = m_chara_id;
		// The name is looked up by character id, so the list needs an entry for every id the
		// buttons use.
		manager.charaName = CollectionConfig.charaNameList[m_chara_id];
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(42);
	}
}
