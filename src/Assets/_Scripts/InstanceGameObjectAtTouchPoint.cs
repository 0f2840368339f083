using UnityEngine;
using System.Collections;
public class InstanceGameObjectAtTouchPoint : MonoBehaviour {
 public GameObject InstanceGameObj; // Designate the prefab here in the inspector
 public Camera uiCamera;
 Vector3 screenPoint;
 Vector3 worldPoint;
 private bool instance_gameobject_flag = true;
 void FixedUpdate() { // FixedUpdate is called once per physics step
	 if (Input.touchCount > 0 && instance_gameobject_flag) {
		// Cleared before spawning so later physics steps ignore touches until WaitForTime restores
		// it, limiting spawning to one batch per 0.08 seconds.
		instance_gameobject_flag = false;
		// Each touch that began or moved spawns one instance.
		foreach (Touch touch in Input.touches) {
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
				screenPoint = touch.position;
				worldPoint = uiCamera.ScreenToWorldPoint(screenPoint);
				// Depth is always forced to -2, whatever the camera conversion returned.
				worldPoint.z = -2f;
				GameObject instanceGameObj = Instantiate(InstanceGameObj, worldPoint, InstanceGameObj.transform.rotation) as GameObject;
				instanceGameObj.transform.parent = gameObject.transform;
			}		 
		}
		StartCoroutine(WaitForTime()); // wait seconds delay before creating another
	 }
	 
	} // end FixedUpdate

    IEnumerator WaitForTime() {
       yield return new WaitForSeconds(0.08f);
       instance_gameobject_flag = true;
    }

} // end class
