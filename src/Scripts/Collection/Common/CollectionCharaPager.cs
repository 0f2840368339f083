/*
 * Switches between two panels with two pager buttons: Awake hides Panel2 and the left button,
 * OnPagerRight shows only Panel2 and the left button, and OnPagerLeft shows only Panel1 and the
 * right button.
 */
using UnityEngine;

/// <summary>
/// CollectionCharaPagerクラス
/// ページャーボタンが付属するスクリプト。
/// </summary>
public class CollectionCharaPager : MonoBehaviour {


	[SerializeField] GameObject pagerLeft;
	[SerializeField] GameObject pagerRight;
	[SerializeField] GameObject Panel1;
	[SerializeField] GameObject Panel2;

 
	// Use this for initialization
	void Awake () {
        //Panel2側を非表示にし
        Panel2.SetActive(false);
        //バックボタンを非表示にする
        pagerLeft.SetActive(false);


	}
	
	/// <summary>
	/// 戻るボタンの命令
	/// </summary>
	public void OnPagerLeft()
	{
        // Each handler sets all four objects, so either call leaves the screen in one of exactly
        // two states.
        Panel1.SetActive(true);
        Panel2.SetActive(false);
        pagerLeft.SetActive(false);
        pagerRight.SetActive(true);
	}

	/// <summary>
	///  ボタンの進むな命令
	/// </summary>
	public void OnPagerRight()
	{
        Panel1.SetActive(false);
        Panel2.SetActive(true);
        pagerLeft.SetActive(true);
        pagerRight.SetActive(false);
        
	}

}
