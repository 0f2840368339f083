/*
 * Plays a four-frame flash on the child sprite named "Light" each time BatchController is called.
 * Start caches the sprite, and the coroutine then swaps the sprite name and scale every 0.08
 * seconds before shrinking the scale to zero.
 */
using UnityEngine;
using System.Collections;

public class SelectorBatch : MonoBehaviour {
    private UISprite lightSprite;
    private bool effectFlag = true;
	// Use this for initialization
	void Start () {
	    lightSprite = gameObject.transform.FindChild("Light").gameObject.GetComponent<UISprite>();
	}
	
    public void BatchController() {
        StartCoroutine(LightEffect());
    }

    /// <summary>
    /// スクロールで集中線を流す処理
    /// </summary>
    IEnumerator LightEffect() {
        // effectFlag is false while a run is playing, so a call made during a run ends at once and
        // is dropped, not queued. A whole run lasts about 0.32 seconds, four waits of 0.08.
        if (effectFlag) {
            effectFlag = false;
            lightSprite.spriteName = "IconEveStoryChoicesKira_1";
            lightSprite.gameObject.transform.localScale = new Vector3(42f, 66f, 0f);
            yield return new WaitForSeconds(0.08f);
            lightSprite.spriteName = "IconEveStoryChoicesKira_2";
            lightSprite.gameObject.transform.localScale = new Vector3(61f, 86f, 0f);
            yield return new WaitForSeconds(0.08f);
            lightSprite.spriteName = "IconEveStoryChoicesKira_3";
            lightSprite.gameObject.transform.localScale = new Vector3(69f, 103f, 0f);
            yield return new WaitForSeconds(0.08f);
            lightSprite.spriteName = "IconEveStoryChoicesKira_4";
            lightSprite.gameObject.transform.localScale = new Vector3(55f, 94f, 0f);
            yield return new WaitForSeconds(0.08f);
            lightSprite.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            effectFlag = true;
        }
    }
}
