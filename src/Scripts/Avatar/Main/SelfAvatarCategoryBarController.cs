/*
 * Switches the closet's category bar between an avatar-list mode and a character-list mode.
 * CategoryChangeIcon calls ChangeCategoryBar through SendMessage when its drag ends.
 */
using UnityEngine;

public class SelfAvatarCategoryBarController : MonoBehaviour {
	
	private GameObject _objectSelfCategoryButtonGrid;		// SelfCategoryButtonGridを保持
	private GameObject _objectSelfCategoryPanel;			// SelfCatergoryPanelを保持
	private GameObject _objectSelfAvatarList;				// SelfAvatarListを保持
	private GameObject _objectForGirl;						// ForGirlを保持
	private GameObject _objectHeaderBar;					// HeaderBarを保持

	// Awake関数
	void Awake () {
		//変数の初期化
		
		//アバター一覧ボタングリッドオブジェクト
		_objectSelfCategoryButtonGrid = transform.FindChild("SelfCategoryButtonGrid").gameObject;
		
		//アバター一覧マスターオブジェクト
		_objectSelfAvatarList = GameObject.Find("SelfAvatarList");
		
		//アバター一覧一致ボタンパネルオブジェクト
		_objectSelfCategoryPanel = transform.FindChild("SelfCategoryPanel").gameObject;
		
		_objectForGirl = GameObject.Find("ForGirl");
	}
	// Start関数
	void Start () {
	}
	
	// Update関数
	void Update () {
	}
	
	
	/// <summary>
	/// カテゴリーバーの切り替え
	/// </summary>
	public void ChangeCategoryBar(bool place) {
		// false hides the category grid, the category panel and ForGirl, and asks SelfAvatarList
		// to show its character list. true shows them again and asks for the full avatar list.
		// Both method names must exist on a component of SelfAvatarList.
		if(!place) {
			//カテゴリーボタングリッドを非表示
			_objectSelfCategoryButtonGrid.SetActiveRecursively(false);
			//カテゴリーパネルを非表示
			_objectSelfCategoryPanel.SetActiveRecursively(false);
			//アバター一覧マスターのキャラ一覧を表示
			_objectSelfAvatarList.SendMessage("CharaAllListButton");
			
			_objectForGirl.SetActiveRecursively(false);
		}
		else {
			//カテゴリーボタングリッドを表示
			_objectSelfCategoryButtonGrid.SetActiveRecursively(true);
			//カテゴリーパネルを表示
			_objectSelfCategoryPanel.SetActiveRecursively(true);
			//アバター一覧マスターのアバター一覧を表示
			_objectSelfAvatarList.SendMessage("SelfAllListButton");
			
			_objectForGirl.SetActiveRecursively(true);

		}
	}
}
