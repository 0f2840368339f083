/*
 * Builds the shared window chrome when the object wakes: it instantiates the status-and-menu-bar
 * prefab and the fade prefab under the scene's Anchor object and passes the Inspector visibility
 * flags to the bar's controller. Later StatusUpdate and ShowItemPopUp calls are forwarded to that
 * bar instance by SendMessage.
 */
using UnityEngine;
using DNUTF;

/// <summary>
/// ウィンドウ関係の共通処理を記述したクラス
/// </summary>
public class BaseWindowController : MonoBehaviour{

	private GameObject StatusBarAndMenuBarPref;
	private GameObject FadeInAndOutPref;
	
	//上部バー表示非表示
	public bool StatusBarOn = true;
	//左情報パネルの表示非表示処理
	public bool leftInfoPanelOn = true;
	//メニューバー表示非表示処理
	public bool MenuBarOn = true;

	public bool DalsanixStatusBarOn;
	public bool DalsanixMenuBarOn;
	
	/// <summary>
	/// Awake関数
	/// </summary>
	void Awake(){
		//レベルでチュートリアル中は表示しない
		if(PlayerPrefs.GetInt("reg_step") < 10 && Application.loadedLevel != 4){
			// With reg_step below 10 the menu bar is hidden in every level except 4, so reg_step 5
			// in level 2 hides it; a missing key reads as 0 and hides it too.
			MenuBarOn = false;
		}
        BaseWindowActiveAwake();
	}
	
	/// <summary>
	/// BaseWindowClass共通のAwake
	/// StatusBarAndMenuBarPรefab生成
	/// </summary>
	private void BaseWindowActiveAwake()
	{
		//Prefabのロード
		StatusBarAndMenuBarPref = (GameObject)Instantiate(Resources.Load("Prefab/StatusBarAndMenuBar"),Vector3.zero,Quaternion.identity);
		
		//フラグに表示、非表示を伝える
		if(!leftInfoPanelOn){
			// Flags are pushed only when false, so a true Inspector value leaves the controller's
			// own setting in place.
			StatusBarAndMenuBarPref.GetComponent<StatusBarAndMenuBarController>().leftInfoPanelOn = false;
		}
		if(!StatusBarOn){
			StatusBarAndMenuBarPref.GetComponent<StatusBarAndMenuBarController>().StatusBarOn = false;
		}
		if(!MenuBarOn){
			StatusBarAndMenuBarPref.GetComponent<StatusBarAndMenuBarController>().MenuBarOn = false;
		}
		
		// Unlike the three flags above, the Dalsanix flags are copied whether true or false.
		StatusBarAndMenuBarPref.GetComponent<StatusBarAndMenuBarController>().DalsanixStatusBarOn = DalsanixStatusBarOn;
		StatusBarAndMenuBarPref.GetComponent<StatusBarAndMenuBarController>().DalsanixMenuBarOn = DalsanixMenuBarOn;

		//Anchorに収める
		StatusBarAndMenuBarPref.transform.parent = GameObject.Find("Anchor").transform;
		// The scene must contain an object named Anchor for the parenting above; scale and
		// position are reset after reparenting.
		StatusBarAndMenuBarPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		StatusBarAndMenuBarPref.transform.localPosition = new Vector3(0.0f,0.0f,-50.0f);

		//フェードアウト表示の設置
		FadeInAndOutPref = (GameObject)Instantiate(Resources.Load("Prefab/FadeInOut"),Vector3.zero,Quaternion.identity);
		FadeInAndOutPref.transform.parent = GameObject.Find("Anchor").transform;
		FadeInAndOutPref.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		FadeInAndOutPref.transform.localPosition = new Vector3(0.0f,0.0f,-260.0f);
		// Renaming drops the (Clone) suffix Unity adds to instantiated copies, so the fade carries
		// exactly this name.
		FadeInAndOutPref.name = "FadeInOut";
	}
	
	/// <summary>
	/// Update関数
	/// </summary>
	void Update () {
		
	}
	
	/// <summary>
	/// 上部バーの表示更新
	/// </summary>
	public void StatusUpdate(){
		// Forwarding is skipped if the bar was never created or has been destroyed.
		if(StatusBarAndMenuBarPref){
			StatusBarAndMenuBarPref.SendMessage("StatusUpdate");
		}
	}
	
	/// <summary>
	/// アイテムのポップアップの表示を出す
	/// </summary>
	public void ShowItemPopUp(){
		if(StatusBarAndMenuBarPref){
			StatusBarAndMenuBarPref.SendMessage("OnItemBtn");
		}
	}
}
