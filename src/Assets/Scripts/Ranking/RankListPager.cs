using UnityEngine;
using System.Collections;

public class RankListPager : MonoBehaviour
{
	// Unityオブジェクト名
	private const string ObjectNameRankListController = "RankListController";

	// メソッド名
	private const string FunctionNameOnPagerButton = "OnPagerButton";	

	// ページャーの要素数
	private int page = 1;

	/// <summary>
	/// クリック時イベント
	/// </summary>
	private void OnButtonPager()
	{
		RankListManager rankListManager = GameObject.Find(ObjectNameRankListController).GetComponent<RankListManager>();

		// 異なるスクリプト内の処理を呼び出す
		rankListManager.SendMessage(FunctionNameOnPagerButton, page);
	}

	/// <summary>
	/// ページ切り替え
	/// </summary>
	/// <returns>The page.</returns>
	/// <param name="pageNum">Page number.</param>
	private IEnumerator setPage(int pageNum)
	{
		page = pageNum;
		yield return null;
	}
}
