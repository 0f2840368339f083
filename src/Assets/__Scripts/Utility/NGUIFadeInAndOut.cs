/*
 * Fades an NGUI panel in when a scene starts and out before a scene change. State is kept in
 * static fields, so any code can start a fade through the static methods. The component on the
 * panel then moves alpha by 0.1 each frame in Update, and isDone reports when the current fade has
 * finished.
 */
using UnityEngine;

public class NGUIFadeInAndOut : MonoBehaviour {
	private static bool open = true;
	private static int action = -1;
	
	private UIPanel panel;
	private static string action_str=null;
	private static bool loadNow = false;
	private static bool isDoneFlag = false;
	
	// Use this for initialization
	void Start () {
		// The static fields outlive scene loads, so each new scene resets them here and begins by
		// fading in.
		action = -1;
		action_str = null;
		open = true;
		
		panel = GetComponent("UIPanel")as UIPanel;
	}
	
	// Update is called once per frame
	void Update () {
		if (open) {
			if (panel.alpha >0.0f) {
				panel.alpha -= 0.1f;
			}else{
				isDoneFlag = true;
			}
			
		}else{
			panel.alpha +=0.1f;
			
			// This branch runs once alpha reaches exactly 1.0.
			if (panel.alpha ==1.0f) {
				if (loadNow==false) {
					PlayerPrefs.SetInt("prev_loaded_scene", Application.loadedLevel);			//フェードアウトさせる前の画面．(ガチャ回転画面から破棄されて残ったオブジェクトを、もとの画面に戻ってから削除するため)
					// A string request sets action_str, and that takes priority over action. Start
					// clears it again.
					if (action_str==null) {
						if (GameObject.Find("InstanceGameObjectAtTouchPoint")) {
							Destroy(GameObject.Find("InstanceGameObjectAtTouchPoint").gameObject);
						}
						Application.LoadLevel(action);
					}else{
						if (GameObject.Find("InstanceGameObjectAtTouchPoint")) {
							Destroy(GameObject.Find("InstanceGameObjectAtTouchPoint").gameObject);
						}
						Application.LoadLevel(action_str);
					}
					// loadNow makes sure the load runs only once while alpha stays at 1. FadeOut
					// sets it up front, so the screen only darkens.
					loadNow=true;
				}
				isDoneFlag = true;
			}
		}
	}
	
	/// <summary>
	/// Does the ApplicationLoadLevel with a fadeout effect
	/// </summary>
	///  <param name="act">Act id.</param>
	public static void FadeOutApplicationLoadLevel(int act){
		action = act;
		loadNow=false;
		open = false;
		isDoneFlag=false;
	}
	
	public static void FadeOutApplicationLoadLevel(string act){
		action_str=act;
		loadNow=false;
		open = false;
		isDoneFlag=false;
	}
	
	//暗くするだけ(画面遷移しない)
	public static void FadeOut(){
		loadNow=true;
		open = false;
		isDoneFlag=false;
	}
	
	//フェードアウトが終了しているか?
	public static bool isDone(){
		return isDoneFlag;
	}
}
