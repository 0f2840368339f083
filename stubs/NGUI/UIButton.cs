// Stand-in for NGUI (2.x): the button components (UIButtonColor, UIButton, UIButtonMessage, UIButtonSound, UIButtonScale, UIButtonTween).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = new Color(0.5f, 0.5f, 0.5f, 1f);
	public float duration = 0.2f;
}

public class UIButton : UIButtonColor
{
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	bool mEnabled = true;
	bool mColorTaken;
	Color mColor;

	/// A disabled button takes no touches: its collider, where it has one, is switched with it.
	public bool isEnabled
	{
		get
		{
			Collider[] colliders = GetComponents<Collider>();
			return colliders.Length > 0 ? colliders[0].enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			foreach (Collider c in GetComponents<Collider>()) c.enabled = value;
			UpdateColor(value, false);
		}
	}

	/// Gives the target widget its own colour, or the disabled colour.
	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget[] widgets = (tweenTarget != null ? tweenTarget : gameObject).GetComponents<UIWidget>();
		if (widgets.Length == 0) return;
		if (!mColorTaken)
		{
			mColorTaken = true;
			mColor = widgets[0].color;
		}
		widgets[0].color = shouldBeEnabled ? mColor : disabledColor;
	}
}

/// Sends functionName to target (its own object when none) when its trigger happens, as a scene's button wiring does.
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		if (target == null) target = gameObject;
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonSound : MonoBehaviour
{
	public AudioClip audioClip;

	/// Plays the button's sound.
	public void play()
	{
		if (!enabled || audioClip == null) return;
		AudioSource source = GetComponent<AudioSource>();
		if (source == null) source = gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(audioClip);
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	/// The target's own scale, that a press scales from.
	public Vector3 mScale;

	void Start()
	{
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}
}

public class UIButtonTween : MonoBehaviour
{
}
