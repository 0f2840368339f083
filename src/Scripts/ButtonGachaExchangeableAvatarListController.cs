/*
 * Forwards a button press to a manager object. SetManagerMethod reads the target and method name
 * from the dictionary, SetAvatarData keeps the payload, and OnButton sends the payload, doing
 * nothing until a target is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ButtonGachaExchangeableAvatarListController : MonoBehaviour {
	
	private GameObject _managerObject;
	private string _sendMessageName;
	private IDictionary _param;
	
	private void Start() {
	}
	
	private void Update() {
	}
	
	public void SetManagerMethod(IDictionary dictionary) {
		_managerObject = (GameObject)dictionary["ManagerObject"];
		_sendMessageName = (string)dictionary["MethodName"];
	}
	
	public void SetAvatarData(IDictionary dictionary) {
		_param = dictionary;
	}

	public void OnButton() {
		if(null != _managerObject) {
			_managerObject.SendMessage(_sendMessageName, _param);
		}
	}
}
