/*
 * Switches the closet category UI between two modes when the drag icon is released, based on where
 * its parent panel ended up. The choice is passed to SelfAvaterCategoryBar through SendMessage and
 * mirrored on CharaChangeIconImage.
 */
using UnityEngine;

public class CategoryChangeIcon : MonoBehaviour {
	
	
	private GameObject _objectClosetCategoryChangePanel;		// ClosetCategoryChangePanelを保持
	private GameObject _objectSelfAvaterCategoryBar;			// SelfAvaterCategoryBarを保持
	private GameObject _objectAnchor;							// Anchorを保持
	private GameObject _objectCharaChangeIconImage;				// CharaChangeIconImageを保持
	
	
	// Awake関数
	void Awake () {
		//変数の初期化
		_objectClosetCategoryChangePanel = transform.parent.gameObject;
		
		_objectAnchor = _objectClosetCategoryChangePanel.transform.parent.gameObject;
		
		_objectSelfAvaterCategoryBar = _objectAnchor.transform.FindChild("SelfAvaterCategoryBar").gameObject;
		
		_objectCharaChangeIconImage = GameObject.Find("CharaChangeIconImage").gameObject;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	/// <summary>
	/// ドラッグ中か判定
	/// </summary>
  	/// <param name="pressed">非アクティブ/アクティブ</param>
	void OnPress(bool pressed) {
		if(!pressed) {
			// If the panel's local x is right of -120 on release, the category bar and the icon
			// are shown. At -120 or further left, both switch to the character list mode.
			if(_objectClosetCategoryChangePanel.transform.localPosition.x > -120) {
				_objectSelfAvaterCategoryBar.SendMessage("ChangeCategoryBar", true);
				_objectCharaChangeIconImage.SetActiveRecursively(true);
			}
			else {
				_objectSelfAvaterCategoryBar.SendMessage("ChangeCategoryBar", false);
				_objectCharaChangeIconImage.SetActiveRecursively(false);
			}
		}
	}
}
