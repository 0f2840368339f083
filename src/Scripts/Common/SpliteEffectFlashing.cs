/*
 * Toggles the attached UISprite between two colors while enabled: each frame, a positive
 * sin(Time.time * span) shows color and any other value shows beforeColor; disabling restores
 * beforeColor.
 */
using UnityEngine;

public class SpliteEffectFlashing : MonoBehaviour
{
	bool enable;
	UISprite sprite;
	public float span = 1f;
	public Color color = new Color(1.0f, 1.0f, 1.0f);
	public Color beforeColor = new Color(1.0f, 1.0f, 1.0f);

	void Awake()
	{
		sprite = gameObject.GetComponent<UISprite>();
	}

	void Update()
	{
		if (enable)
		{
			//スプライトに値を設定
			float val = Mathf.Sin(Time.time * span);
			if (0 < val)
			{
				sprite.color = color;
			}
			else
			{
				sprite.color = beforeColor;
			}
		}
	}

	public void SetActive(bool flag)
	{
		enable = flag;
		if (!flag)
		{
			sprite.color = beforeColor;
		}
	}
}
