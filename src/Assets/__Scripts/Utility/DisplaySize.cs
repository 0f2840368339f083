/*
 * Converts the screen's pixel size into the virtual units of an NGUI UIRoot. A lazily created
 * shared instance caches the root on first use, and each CalculateSize call refreshes width and
 * height from it.
 */
using UnityEngine;

/// <summary>
/// 現在の画面の物理サイズを取得する
/// </summary>

public class DisplaySize
{
	protected static DisplaySize _instance;
	public GameObject gameObject;
	public float width;
	public float height;
	private UIRoot mRoot =null;
	
	
	/// <summary>
	/// instanceの作成.
	/// </summary>
	public static DisplaySize instance {
		get {
			if (_instance == null) {
				_instance = new DisplaySize();
			}
			return _instance;
		}
	}
	
	
	/// <summary>
	/// Calculates Width & Height
	/// </summary>
	public void CalculateSize() {
		//Root取得.
		if(null==mRoot) {
			//ガチャ画面の場合.
			if (Application.loadedLevel==35||Application.loadedLevel==37||Application.loadedLevel==43) {
				mRoot = GameObject.Find("MenuUI").GetComponent<UIRoot>();
			}else{
				mRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
			}
		}
		// size is UI units per screen pixel. For example, activeHeight 640 on a 1280x720 screen
		// gives 0.888…, so width is Ceil(1137.7) = 1138 and height is 640.
		float size = (float)mRoot.activeHeight / Screen.height;
		width = (float)(Mathf.Ceil(Screen.width * size));
		height = (float)(Mathf.Ceil(Screen.height * size));
	}
}
