/*
 * Shows or hides the list by moving it to x 0 or x 9999 while keeping it active, and stores a
 * manager object and method name taken from a dictionary.
 */
using UnityEngine;
using System.Collections;

public class AvatarList : MonoBehaviour {
	const int INVISIBLE_POSISION_X = 9999;
	private GameObject _managerObject;
	private string _sentMessageName;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {	
	}

	public void Visible(){
		transform.localPosition = new Vector3(0, 0, -10);
	}

	public void InVisible(){
		transform.localPosition = new Vector3(INVISIBLE_POSISION_X, 0, -10);
	}

	public void SetManagerMethod(System.Collections.IDictionary dictionary) {		
		_managerObject = (GameObject)dictionary["ManagerObject"];
		_sentMessageName = (string)dictionary["MethodName"];
	}
}
