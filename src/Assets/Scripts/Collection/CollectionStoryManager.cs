/*
 * Carries story-collection selections (album id, character, tab, start page) across scene loads.
 * Start makes the object survive loads. After each load it stays only if a story collection,
 * download or play scene was loaded, renaming itself CollectionStoryManager_Remain; after any
 * other load it destroys itself. A new instance's Awake destroys the kept one, so only the newest
 * instance remains.
 */
using UnityEngine;
using System.Collections;

public class CollectionStoryManager : MonoBehaviour
{
	public int storyAlbumId = -1;
	private int page = -1;
	public int mCharaId {
		get;
		set;
	}
	/// <summary>選択キャラクタのラベル情報</summary>
	public string charaName {
		get;
		set;
	}
	/// <summary>ストーリーコレクションでタップしてきたタブの指定切り替え</summary>
	public int startSelectTab {
		get;
		set;
	}
	/// <summary>タブ切り替えの生成経由のフラグ</summary>
	public bool tabGenerateFlg {
		get;
		set;
	}
	
	/// <summary>
	/// The page is read once: the getter returns the stored page and resets it to -1. For example,
	/// after setting 3, the first read gives 3 and the second gives -1.
	/// </summary>
	public int startPage {
		get {
			int page = this.page;
			this.page = -1;
			return page;
		}
		set {
			this.page = value;
		}
	}
	
	/// <summary>
	/// Checks for a pending page (any value of 0 or more) without consuming it, unlike startPage.
	/// </summary>
	public bool isSetStartPage {
		get {
			if (this.page >= 0) {
				return true;
			}
			return false;
		}
	}

	void Awake()
	{
		if( GameObject.Find("CollectionStoryManager_Remain") != null )
		{
			Destroy(GameObject.Find("CollectionStoryManager_Remain"));
		}
		return;
	}

	IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);
		yield return null;
	}

	void OnLevelWasLoaded(int level)
	{
		if( Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.CollectionStoryCharaList )||
		    Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.CollectionStoryList )||
		    Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.StoryDownLoad )||
		    Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.StoryPlay  )||
			Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.DalsanixStoryDownLoad )||
		    Application.loadedLevelName == System.Enum.GetName(typeof(Config.SceneList), Config.SceneList.DalsanixStoryPlay )
		  )
		{
			gameObject.name = "CollectionStoryManager_Remain";
			// The tab-generation flag is cleared on every load that keeps the manager.
			tabGenerateFlg = false;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
	}
}
