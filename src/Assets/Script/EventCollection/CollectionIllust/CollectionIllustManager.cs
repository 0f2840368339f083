/*
 * Holds the selected character ID, name, tab and a one-shot start page so they outlive a scene
 * change. The object persists across loads only while the loaded scene is the illustration
 * character list or the Dalsanix mypage; on any other scene it destroys itself.
 */
using System.Collections;
using System;
using UnityEngine;

public class CollectionIllustManager : MonoBehaviour {

	public  int						mCharaId{ get; set; }
	public  string					charaName{ get; set; }
	public  int						startSelectTab{ get; set; }
	public  bool					tabGenerateFlg{ get; set; }
	private int						page = -1;
	
	#region CollectionIllustManagerから呼び出して下さい

	/// <summary>
	/// Reading returns the stored page and resets it to -1, so a set page is used once. Check
	/// isSetStartPage before reading, because the read itself clears the value.
	/// </summary>
	public int startPage
	{
		get
		{
			var p = this.page;
			this.page = -1;
			return p;
		}
		set{ this.page = value; }
	}

	public bool isSetStartPage
	{
		get
		{
			if(0 <= this.page){
				return true;
			}
			return false;
		}
	}
	#endregion CollectionIllustManagerから呼び出して下さい

	private IEnumerator Start () {
		DontDestroyOnLoad(this.gameObject);
		yield return null;
	}

	private void OnLevelWasLoaded( int level )
	{
		if(Application.loadedLevelName == Enum.GetName( typeof( Config.SceneList ), Config.SceneList.CollectionIllustCharaList ) ||
			Application.loadedLevelName == Enum.GetName( typeof( Config.SceneList ), Config.SceneList.DalsanixMypage ) ) {
			//一覧画面にロードしたときだけTabの状態をリセットする
			this.tabGenerateFlg = false;
		}else{
			Destroy(this.gameObject);
		}
	}
	
	private void OnDestroy() {
	}
}
