/*
 * Relays an NGUI button press on this object to a configurable target, passing itself along so the
 * receiver can read the attached dictionary or list.
 */
using UnityEngine;
using System.Collections;
public class GridButtonStatus : MonoBehaviour
{
	public System.Collections.IDictionary dictionary;
	public System.Collections.IList list;

	private string functionName;
	private GameObject target;

	void Awake() {
		// A press reaches ButtonAction here first, so setTarget must run before any press or only
		// a log results.
		gameObject.GetComponent<UIButtonMessage>().target = gameObject;
		gameObject.GetComponent<UIButtonMessage>().functionName = "ButtonAction";
	}

	public void setTarget(GameObject target, string functionName){
		this.target = target;
		this.functionName = functionName;
	}

	public void setIDictionary(System.Collections.IDictionary dic){
		dictionary = dic;
	}

	public void setIList(System.Collections.IList list){
		this.list = list;
	}

	private void ButtonAction(){
		if (target) {
			if( dictionary!=null || list!=null ){
				target.SendMessage(functionName, this);
			}else{
				target.SendMessage(functionName, this);
				Debug.Log("[GridButtonStatus]Nothing Data");
			}
		} else {
			Debug.Log("[GridButtonStatus]Not set target");
		}
	}
}
