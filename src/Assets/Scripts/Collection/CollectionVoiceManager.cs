/*
 * Holds the selected character id and name across scene loads for the voice list, and destroys
 * itself after any load other than CollectionVoiceCharaList.
 */
using UnityEngine;
using System.Collections;
using Collection;

/**
 * 選択したキャラの情報を他クラスに参照させる為のマネージャー
 */
public class CollectionVoiceManager : MonoBehaviour
{
	/** 選択キャラクターID */
	public int mCharaId {
		get;
		set;
	}

	/** 選択キャラクタのラベル情報 */
	public string charaName {
		get;
		set;
	}

	IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);
		yield return null;
	}

	void OnLevelWasLoaded(int level)
	{
		if( Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.CollectionVoiceCharaList)){
		}
		else{
			Destroy(gameObject);
		}
	}
}
