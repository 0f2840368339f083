// Stand-in for NGUI (2.x): UIInput, whose text shows on the label under it, and UIPopupList.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string defaultText = "";

	string mText = "";

	/// The typed text; the input's label shows it.
	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			UILabel[] labels = GetComponentsInChildren<UILabel>(true);
			UILabel label = labels.Length > 0 ? labels[0] : GetComponent<UILabel>();
			if (label != null) label.text = mText;
		}
	}
}

public class UIPopupList : MonoBehaviour
{
	public string selection;
}
