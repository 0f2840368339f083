/*
 * Opens and closes a popup panel with a height-scale and alpha animation. Active(true) creates a
 * wall object next to the panel and restarts both values from 0. Active(false) sets the close
 * flag, destroys the wall and destroys the ItemData object, which Awake had found or created.
 * While active is true, Update steps scale and alpha and writes them to the transform and the
 * panel each frame.
 */
using UnityEngine;

public class ItemPopUpWindowController : MonoBehaviour {
	
	public bool 	default_on;
	
	public bool 	scale_on = true;
	public bool 	alpha_on = true;

	private Vector3 WindowScale;
	private UIPanel PopUpWindowPanel;
	
	private float scale;
	private float alpha;

	private bool close;
	private bool active;
	private GameObject DontTotchWallClone;
	private GameObject itemData;
	
	
	void Awake () {
		alpha = 0;
		scale = 0;
		
		close = false;
		active = false;
		PopUpWindowPanel = (UIPanel)GetComponent("UIPanel");
		WindowScale = transform.localScale;
		itemData = GameObject.Find("ItemData");

		if (null == itemData) {
			itemData = (GameObject)Instantiate(Resources.Load("Item/ItemData"), Vector3.zero, Quaternion.identity);		
			itemData.name = "ItemData";
		}
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(active == true){
			ScaleChange();
			AlphaChange();
			
			Move();
		}
	}
	
	private void Move() {
		// Only the y axis animates. x keeps the value from Awake and z is forced to 1.
		transform.localScale = new Vector3(WindowScale.x, WindowScale.y * scale, 1);
					
		PopUpWindowPanel.alpha = alpha;
	}

	private void Close(){
		close  = true;
		active = true;
		if (DontTotchWallClone) {
			Destroy(DontTotchWallClone);
			DontTotchWallClone = null;
		}

		GameObject targetObj = GameObject.Find("ItemData");
		Destroy(targetObj);
	}

	private void Active(bool act){
		active = act;
		if(act == true){
			WallInstatiate();
			
			alpha = 0;
			scale = 0;
			
			close = false;
		}
		else{
			Close();
		}
	}
	
	private void WallInstatiate() {
		if (!DontTotchWallClone) {
			DontTotchWallClone = (GameObject)Instantiate(Resources.Load("Item/ItemPanelWall"), Vector3.zero, Quaternion.identity);
			DontTotchWallClone.layer = 0;
			DontTotchWallClone.transform.parent = transform.parent;
			// The wall shares the popup's parent and sits 2 units further along local z.
			DontTotchWallClone.transform.localPosition = new Vector3(0.0f, 0.0f, transform.localPosition.z + 2);
			DontTotchWallClone.transform.localScale = new Vector3(1, 1, 1);
			DontTotchWallClone.name = name + "_Wall";
		}
	}
	
	private void ScaleChange() {
		if(scale_on == true){
			if (scale < 1 && close == false) {
				// The rate is 5 per second. At 60 fps each frame adds about 0.083, so the window
				// reaches full size in about 12 frames (0.2 s).
				scale += Time.deltaTime * 50.0f * 0.1f;
			} else if (close == true) {
				if(scale > 0) {
					scale -= Time.deltaTime * 50.0f * 0.1f;
				} else {
					active = false;
				}
			} else {
				// When the opening finishes, active is cleared and Update stops animating. Move
				// still runs once more in that frame.
				active = false;
			}
		} else {
			scale = 1;
		}					

		if(scale >= 1){
			scale = 1;
		}
		else if(scale <= 0){
			scale = 0;
		}
	}
	
	private void AlphaChange() {
		if(alpha_on == true){
			if (alpha < 1 && close == false) {
				alpha += Time.deltaTime * 50.0f * 0.1f;
			} else if (close == true) {
				if(alpha > 0) {
					alpha -= Time.deltaTime * 50.0f * 0.1f;
				} else {
					active = false;
				}
			}
		} else {
			alpha = 1;
		}
	}
}
