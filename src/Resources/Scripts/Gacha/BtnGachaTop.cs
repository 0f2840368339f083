/*
 * Fades out and loads scene index 22 when OnClicBackButton runs.
 */
using UnityEngine;

public class BtnGachaTop : MonoBehaviour {

	private void OnClicBackButton(){
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel (22);
	}

}
