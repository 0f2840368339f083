using UnityEngine;

/**
 * UIGridの子要素が非アクティブでも内部的にサイズを取得するようにenavledを一旦falseにして内部アクティブにしてサイズを取得する対策
 */
public class UIGridEnabled : MonoBehaviour {

	public MonoBehaviour target;

	// Use this for initialization
	void Start () {
		// Throws if target is unassigned. Nothing in this class re-enables target.
		target.enabled = false;
	}
}
