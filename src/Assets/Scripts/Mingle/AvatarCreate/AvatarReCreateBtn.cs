using UnityEngine;

public class AvatarReCreateBtn : MonoBehaviour {
	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	public void OnClickButton()
	{
		Debug.Log("btn clicked");
		// This loads the scene directly, with no fade-out.
		Application.LoadLevel((int)GameMetaManager.E_SCENE.STARTER_SELECT);
	}
}
