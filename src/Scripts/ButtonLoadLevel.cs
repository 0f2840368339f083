/*
 * Fades out and loads the scene chosen in the inspector when pressed.
 */
using UnityEngine;

public class ButtonLoadLevel : MonoBehaviour {
	
	public Config.SceneList loadScene;

	private void Start() {
	}
	
	private void Update() {
	}

	public void OnButton() {
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)loadScene);
	}

}
