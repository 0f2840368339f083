// Stand-in for NGUI (2.x): UIPanel and the scrolling and dragging components (UIDraggablePanel, UIScrollBar, UISlider, ...); nothing is drawn or dragged (a slider's value is set by the player's `slide`).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }

	public Clipping clipping = Clipping.None;
	public Vector4 clipRange;
	public Vector2 clipSoftness = new Vector2(40f, 40f);

	float mAlpha = 1f;
	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;
	public bool disableDragIfFits;

	Vector3 mStartPosition;

	void Awake()
	{
		mStartPosition = transform.localPosition;
	}

	/// Scrolls the panel back to where it started, moving its clip area with it.
	public void ResetPosition()
	{
		// This restores the Awake position, whereas NGUI's ResetPosition drags the contents to
		// their top-left bounds.
		Vector3 offset = transform.localPosition - mStartPosition;
		transform.localPosition = mStartPosition;
		UIPanel[] panels = GetComponents<UIPanel>();
		if (panels.Length > 0) panels[0].clipRange = new Vector4(panels[0].clipRange.x + offset.x, panels[0].clipRange.y + offset.y, panels[0].clipRange.z, panels[0].clipRange.w);
		if (verticalScrollBar != null) verticalScrollBar.scrollValue = 0f;
	}
}

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

public class SpringPanel : MonoBehaviour
{
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;
	float mSize = 1f;

	public float scrollValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}

/// A new value (the player's or the game's) goes to eventReceiver's functionName, as NGUI's slider sends it.
public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float before = mValue;
			mValue = Mathf.Clamp01(value);
			if (mValue != before && eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIDraggableCamera : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}

public class UIDragObject : MonoBehaviour
{
}
