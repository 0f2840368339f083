/*
 * Shows a single loading animation under the Anchor object and measures how long a wait has
 * lasted. Callers poll is_Timeout and remove the animation with EndLoadAnimation.
 */
using UnityEngine;

/// <summary>
/// 通信待ちのローディングアニメーション（タイムアウト付き）
/// </summary>
public class WaitLoading
{
	private const string LoadingAnimationPath = "Prefab/LoadingAnimation";
	private const string AnchorName = "Anchor";
	/// <summary>タイムアウトまでの秒数（setTimeoutTimeで変えないとき）</summary>
	private const int DefaultTimeoutTime = 30;

	private GameObject loadAnimation;
	private float startTime;
	private int timeoutTime = DefaultTimeoutTime;

	/// <summary>
	/// タイムアウトする秒数の設定
	/// </summary>
	public void setTimeoutTime(int time)
	{
		timeoutTime = time;
	}

	/// <summary>
	/// ローディングアニメーションを表示して、タイムアウトの計測を始める
	/// </summary>
	public void StartLoadAnimation(Vector3 position)
	{
		// The timer restarts even when the animation already exists, so each call gives the wait a
		// fresh timeout while keeping one animation.
		startTime = Time.time;
		if (loadAnimation != null) {
			return;
		}
		loadAnimation = (GameObject)Object.Instantiate(Resources.Load(LoadingAnimationPath), Vector3.zero, Quaternion.identity);
		loadAnimation.layer = 0;
		loadAnimation.transform.parent = GameObject.Find(AnchorName).transform;
		loadAnimation.transform.localPosition = position;
		loadAnimation.transform.localScale = Vector3.one;
	}

	public bool is_Timeout()
	{
		// Game time since the last StartLoadAnimation; with the default of 30, this becomes true
		// once more than 30 seconds have passed.
		return Time.time - startTime > timeoutTime;
	}

	/// <summary>
	/// アニメーションの画像だけを隠す
	/// </summary>
	public void RemoveAnimaitonImg()
	{
		if (loadAnimation != null) {
			// Hidden, not destroyed: loadAnimation stays set, so a later StartLoadAnimation
			// neither creates nor shows it again.
			loadAnimation.SetActive(false);
		}
	}

	/// <summary>
	/// ローディングアニメーションを撤去する
	/// </summary>
	public void EndLoadAnimation()
	{
		if (loadAnimation != null) {
			Object.Destroy(loadAnimation);
			loadAnimation = null;
		}
	}
}
