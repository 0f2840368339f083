using UnityEngine;

/// <summary>
/// 彼の部屋のコントローラー
/// </summary>
public class TownHisRoomController : MonoBehaviour
{
	private GameObject loadAnimation;

	/// <summary>
	/// イラスト読み込み中のアニメーションを表示する
	/// </summary>
	public void CreateLoadAnimation()
	{
		if (loadAnimation != null) {
			return;
		}
		loadAnimation = (GameObject)Instantiate(Resources.Load("Prefab/LoadingAnimation"), Vector3.zero, Quaternion.identity);
		loadAnimation.layer = 0;
		loadAnimation.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		loadAnimation.transform.localPosition = new Vector3(0, 0, -280);
		loadAnimation.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 読み込み中のアニメーションを消す
	/// </summary>
	public void DeleteLoadAnimation()
	{
		if (loadAnimation != null) {
			Destroy(loadAnimation);
			loadAnimation = null;
		}
	}
}
