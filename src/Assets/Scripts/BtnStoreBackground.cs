/*
 * Swaps this object's UISprite to a fixed store icon at startup.
 */
using UnityEngine;

public class BtnStoreBackground : MonoBehaviour {

	// Use this for initialization
	void Start () {
		UISprite sprite = (UISprite)this.gameObject.GetComponent("UISprite");
		sprite.spriteName = "icon_googleplay";
	}
}
