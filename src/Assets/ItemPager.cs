using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemPager : MonoBehaviour {
	/// <summary>
	/// ページ数
	/// </summary>
	private int	page = 1;


	/// <summary>
	/// ページボックスを押された時の処理
	/// </summary>
	private void OnButtonPager() {

		// The controller is looked up by object name on every press. This pager's page number is
		// then passed to it.
		ItemController ItemCtr = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController> ();
		ItemCtr.SendMessage ("OnPagerButton", this.page);
	}

	/// <summary>
	/// ページ数を変更する処理
	/// </summary>
	/// <returns>The item list.</returns>
	private IEnumerator setPage(int pageNum)
	{
		// Runs only when the iterator is stepped, for example when it is started as a coroutine.
		page = pageNum;
		yield return null;
    }
}
