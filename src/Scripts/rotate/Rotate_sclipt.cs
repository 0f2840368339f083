/*
 * Spins this object around the "Centor" point while keeping it turned toward the camera. A tap on
 * it opens a dialog that changes scene. Rotate_true starts the spin and Rotate_false stops it.
 * Update slows time near a target z after a wide first swing, then tells the camera to stop and
 * reset.
 */
using UnityEngine;


[ExecuteInEditMode]
public class Rotate_sclipt : MonoBehaviour {
	public enum Direction
	{ 
		RIGHT,
		LEFT,
		STATE
	}
	Vector3 centorPos;
	Vector3 cameraPos;
	bool rotate_flug = false;
	bool farst_rote = false;
	public float set_position_z;
	public Direction state = Direction.LEFT;
	private Vector3 axis;
	private Vector2 inputPosition;	// 入力開始位置
	private Vector2 outputPosition;	// 入力終了位置
	private bool inputflag = false;
	float flickDistance;
	bool v_win = false;

	// Use this for initialization
	void Start ()
	{
					//ストーリーモード中か確認
					if (PlayerPrefs.GetInt ("story_play_status") == 1 || PlayerPrefs.GetInt ("story_play_status") == 2) {
								//ストーリーページへ移動
								Application.LoadLevel (17);
						}

					Transform centor_point = GameObject.Find ("Centor").transform;
					Transform camera_point = GameObject.Find ("Main Camera").transform;
					centorPos = centor_point.transform.position;
					// Both positions are read only once, so later moves of the camera or centre
					// are not followed.
					cameraPos = camera_point.transform.position;
					transform.LookAt (cameraPos);
	}
	
	// Update is called once per frame
	void Update ()
	{
					//常にcameraを見るように
					transform.LookAt (cameraPos);

					if (rotate_flug == true) {
							// Spinning hides the dialog.
							v_win = false;
							switch (state) {
							case Direction.LEFT:
									axis = transform.TransformDirection (Vector3.up);
									break;
							case Direction.RIGHT:
									axis = transform.TransformDirection (Vector3.down);
									break;
							}
							// Turns at 135 degrees per second of scaled time, so the 0.4 time
							// scale set below also slows the turn.
							transform.RotateAround (centorPos, axis, 45 * Time.deltaTime * 3f);
			
							// Stop zone: with set_position_z = 5 it fires for z between -5 and
							// -4.999. It stops and resets the camera and restores normal time.
							// farst_rote keeps it from firing before the first wide swing.
							if (-set_position_z < gameObject.transform.position.z) {
									if (gameObject.transform.position.z < -set_position_z + 0.001 && farst_rote == true) {
											GameObject cameraobj = GameObject.Find ("Main Camera");
											cameraobj.SendMessage ("Rotate_Stop");
											cameraobj.SendMessage ("Chara_Pos_Reset");
											Time.timeScale = 1;
					
									}
							}
			
							// Slow zone just before that, for z between -4.999 and -4.8 in the
							// same example.
							if (-set_position_z + 0.001 < gameObject.transform.position.z) {
									if (gameObject.transform.position.z < -set_position_z + 0.2 && farst_rote == true) {
											Time.timeScale = 0.4f;
									}
							}
							//playerが一周回ったのが遠いときだけ、flugをtrue
							if (gameObject.transform.position.z > -set_position_z + 1) {
									// Set once z passes -set_position_z + 1 and cleared only by
									// Rotate_false.
									farst_rote = true;
							}
					}

	}

	private void Rotate_true (string str)
	{

				rotate_flug = true;
				// Any string other than "left" picks RIGHT.
				if (str == "left") {
						state = Direction.LEFT;
				} else {
						state = Direction.RIGHT;
				}

		
	}

	private void Rotate_false ()
	{
				rotate_flug = false;
				farst_rote = false;
	}

	void OnGUI ()
	{
		//入力受付状態
		if (v_win)
			GUI.Window (0, new Rect (100, 100, 250, 100), Window, string.Empty);
	}
	//Windows表示
	void Window (int WindowID)
	{
		//タイトル
		GUI.Label (new Rect (60, 25, 240, 30), "Story Start");
		//OKボタン
		if (GUI.Button (new Rect (30, 60, 100, 30), "OK")) {
			v_win = false;
			// OK loads scene 17, the same scene Start jumps to in story mode.
			Application.LoadLevel(17);
	
		}
		//Cancelボタン
		if (GUI.Button (new Rect (130, 60, 100, 30), "NG")) {
			v_win = false;
			Application.LoadLevel(4);
		}
	}

	

	void OnMouseDown ()
	{
		// クリックされた位置を入力開始位置とする
		this.inputPosition = Input.mousePosition;
		this.inputflag = true;
	}
	void OnMouseUp ()
	{
		// マウスのボタンが押されていたら
		if (this.inputflag) {
			this.outputPosition = Input.mousePosition;
			flickDistance = inputPosition.x - outputPosition.x;
			// A horizontal move under 30 pixels either way counts as a tap and opens the dialog.
			// Longer drags are ignored.
			if(-30 < flickDistance && flickDistance < 30){
					v_win = true;
			}
			this.inputflag = false;
		}
	}


}
