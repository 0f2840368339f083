// Stand-in for NGUI (2.x): UITweener and the tweens the game uses (TweenPosition, TweenAlpha, TweenScale, TweenColor), run over game time.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float duration = 1f;
	public float delay;
	public OnFinished onFinished;

	float mFactor;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	/// Plays the tween towards its end (forward) or back towards its start.
	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	/// Starts the tween over: the next frames play it forward from its start.
	protected void Restart(float newDuration)
	{
		duration = newDuration;
		mFactor = 0f;
		mDirection = 1f;
		mDelayLeft = -1f;
		enabled = true;
	}

	void Update()
	{
		float delta = Time.deltaTime;
		if (mDelayLeft < 0f) mDelayLeft = delay;
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		if (mFactor > 0f && mFactor < 1f)
		{
			OnUpdate(mFactor);
			return;
		}
		mFactor = Mathf.Clamp01(mFactor);
		OnUpdate(mFactor);
		enabled = false;
		if (onFinished != null) onFinished(this);
	}

	/// Applies the value at the factor (0: from, 1: to).
	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	/// Moves the object from where it is to pos over duration seconds.
	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = go.GetComponent<TweenPosition>();
		if (comp == null) comp = go.AddComponent<TweenPosition>();
		comp.from = go.transform.localPosition;
		comp.to = pos;
		comp.Restart(duration);
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor)
	{
		float value = from * (1f - factor) + to * factor;
		UIWidget[] widgets = GetComponents<UIWidget>();
		if (widgets.Length > 0) widgets[0].alpha = value;
		else foreach (UIPanel panel in GetComponents<UIPanel>()) panel.alpha = value;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		foreach (UIWidget widget in GetComponents<UIWidget>())
			widget.color = from * (1f - factor) + to * factor;
	}
}
