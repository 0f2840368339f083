/*
 * Opens a Google Play store page through Application.OpenURL when transitURL runs.
 */
using UnityEngine;

public class BtnStore : MonoBehaviour {
	
	private void transitURL(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.petroom");
	}
}
