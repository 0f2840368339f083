/*
 * Keeps the description passed to SetParam and, on click, writes it into the Label under
 * MessagePanel of the scene object CollectionIllustList.
 */
using UnityEngine;

/// <summary>
/// イラスト図鑑の説明内容を表示するクラス
/// </summary>
public class CollectionIllustInfo : MonoBehaviour {
	string _label;	//説明内容

	public void SetParam(string label)
	{
		_label = label;
	}
	/// <summary>
	/// 説明内容確認ボタンタッチ
	/// </summary>
	void OnClick()
	{

		GameObject panel = GameObject.Find("CollectionIllustList");
		GameObject messageLabel = panel.transform.FindChild("MessagePanel").transform.FindChild("Label").gameObject;
		messageLabel.GetComponent<UILabel>().text = _label;



	}
}
