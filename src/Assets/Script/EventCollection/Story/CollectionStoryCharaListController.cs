/*
 * Handles buttons on the story character list. Return fades back to MyPage. Tapping an icon stores
 * the character ID, its name and the Story tab on the persistent CollectionStoryManager, then
 * loads the story list scene.
 */
using UnityEngine;

public class CollectionStoryCharaListController : MonoBehaviour
{
	private int		m_chara_id = default(int);

	private void OnButtonReturn()
	{
		// メインシーンに戻る
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)Config.SceneList.MyPage );
	}

	private void OnButtonIcon(GameObject touchObj)
	{
		// キャラIDを取得
		this.m_chara_id = touchObj.GetComponent<CollectionCharaData>().selectCharaId;
		this.moveCollectionStoryScene();
	}

	private void moveCollectionStoryScene()
	{
		// 次のシーンに移行する際、タブは指定タブ＆指定したキャラIDのお話一覧を開く
		CollectionStoryManager	datas = GameObject.Find("CollectionStoryManager_Remain").GetComponent<CollectionStoryManager>();
		datas.mCharaId = this.m_chara_id;
		// The character ID is used directly as the index into charaNameList.
		datas.charaName = Collection.Common.CollectionConfig.charaNameList[this.m_chara_id];
		datas.startSelectTab = (int)Config.CollectionMenuTabType.Story;
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel( (int)Config.SceneList.CollectionStoryList );
	}
}
