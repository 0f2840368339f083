/*
 * Detects horizontal mouse flicks and sends a rotate direction to four character objects, moving
 * Target to x = -3 or x = 3. A press stores the start position and a release measures the
 * horizontal distance against a 30-pixel threshold. Chara_Pos_Reset snaps each character onto one
 * of four positions derived from set_positions_z.
 */
using UnityEngine;

public class flick_test : MonoBehaviour {
	Vector2 inputPosition, outputPosition;
	float flickDistance;
	public GameObject Target;
	public GameObject Chara1;
	public GameObject Chara2;
	public GameObject Chara3;
	public GameObject Chara4;
	Vector3 pos;
	/// <summary>
	/// Only slots 1 to 4 are filled, so slot 0 stays empty and the loops start from index 1.
	/// </summary>
	public GameObject []	charas = new GameObject[5];
	bool inputflag =false;
	public GameObject rotate_sclipt;
	public float set_positions_z;
	// Use this for initialization
	void Start () {
		charas [1] = Chara1;
		charas [2] = Chara2;
		charas [3] = Chara3;
		charas [4] = Chara4;
	}
	
	// Update is called once per frame
	void Update () {
		//マウスを押したら現在のマウス位置を取得
		if (Input.GetMouseButtonDown (0)) {
			print ("true");
			inputPosition = Input.mousePosition;
			inputflag = true;
		}

		//マウスを離したら現在のマウス位置を取得
		if (Input.GetMouseButtonUp (0) && inputflag) {
			outputPosition = Input.mousePosition;

			//左右フリックの距離
			flickDistance = inputPosition.x - outputPosition.x;

			//一定距離以上だったら
			if (flickDistance > 30 ) {
				// The flag is cleared only when the threshold is passed, so after a short drag it
				// stays set.
				inputflag =false;

				print ("left");
				// Only x is assigned, so pos keeps its earlier y and z, which are zero by default.
				pos.x = -3;
				Target.transform.position = pos;
				Chara1.SendMessage ("Rotate_true","left");
				Chara2.SendMessage ("Rotate_true","left");
				Chara3.SendMessage ("Rotate_true","left");
				Chara4.SendMessage ("Rotate_true","left");
			} else if(flickDistance < -30){
				inputflag =false;

				print ("Right");
				pos.x = 3;
				Target.transform.position = pos;
				Chara1.SendMessage ("Rotate_true","right");
				Chara2.SendMessage ("Rotate_true","right");
				Chara3.SendMessage ("Rotate_true","right");
				Chara4.SendMessage ("Rotate_true","right");
			}
		}
	}

	void Rotate_Stop(){
		Chara1.SendMessage ("Rotate_false");
		Chara2.SendMessage ("Rotate_false");
		Chara3.SendMessage ("Rotate_false");
		Chara4.SendMessage ("Rotate_false");
	}

	void Chara_Pos_Reset () {

		for (int i = 1; i < 5; i++) {

			// With set_positions_z = 10, a z below -6.5 snaps to (0,0,-10) and a z above 6.5 snaps
			// to (0,0,10). A z within ±0.3 snaps to (±10,0,0) by the sign of x. Objects with x
			// exactly 0, or with z in between these bands, are not moved.
			if(charas[i].transform.position.z < -set_positions_z * 0.65){
				charas[i].transform.position =  new Vector3(0,0,-set_positions_z);
			} else if(charas[i].transform.position.z > set_positions_z * 0.65){
				charas[i].transform.position =  new Vector3(0,0,set_positions_z);
			}else if((-0.30) < charas[i].transform.position.z) {
					if (charas[i].transform.position.z < 0.3) {
						if (charas[i].transform.position.x > 0) {
							charas[i].transform.position =  new Vector3(set_positions_z,0,0);
						}
						if (charas[i].transform.position.x < 0) {
							charas[i].transform.position =  new Vector3(-set_positions_z,0,0);
						}
					}
			}
		}
	}
}
