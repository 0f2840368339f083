using UnityEngine;

public class ProgressBarStatusController : MonoBehaviour {

	private UISprite uiSpriteBar;

	// Use this for initialization
	void Awake () {
		uiSpriteBar = transform.FindChild("Bar").gameObject.GetComponent<UISprite>();
		uiSpriteBar.fillAmount = 0f;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void setProgress(float progress)
	{
		// Values above 1 are ignored, so the bar keeps its previous fill.
		if(progress <= 1)
		{
			uiSpriteBar.fillAmount = progress;
		}
	}
}
