/*
 * Switches a tab button between on and off looks by changing its Background child's sprite and its
 * Label child's text colour. Awake must find both children before setOnOff runs.
 */
using UnityEngine;

public class BtnTabOnOff : MonoBehaviour {

	public string OnSprite = "short_tab_on";
	public string OffSprite = "short_tab_off";
	public Color OnColor = new Color(0.81f, 0.32f, 0.79f, 1);
	public Color OffColor = new Color(0.49f, 0.49f, 0.49f, 1);
	
	private UISprite Background;
	private UILabel Label;

	// Use this for initialization
	void Awake() {
		Background = this.transform.FindChild("Background").GetComponent<UISprite>();
		Label = this.transform.FindChild("Label").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// true applies OnSprite and OnColor, and false applies OffSprite and OffColor.
	/// </summary>
	private void setOnOff(bool flag) {
		if(flag) {
			Background.spriteName = OnSprite;
			Label.color = OnColor;
		} else {
			Background.spriteName = OffSprite;
			Label.color = OffColor;
		}
	}
}
