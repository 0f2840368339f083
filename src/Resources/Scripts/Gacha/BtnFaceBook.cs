/*
 * Opens a fixed Facebook page through Application.OpenURL when transitURL runs.
 */
using UnityEngine;

public class BtnFaceBook : MonoBehaviour {

	private void transitURL(){
		Application.OpenURL("http://www.facebook.com/nekonattoroom");
	}
}
