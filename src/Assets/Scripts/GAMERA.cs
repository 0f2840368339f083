using UnityEngine;

public class GAMERA : MonoBehaviour {
  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
    // X swings between -1 and 1, one cycle every ~628 frames, so speed follows frame rate.
    transform.position = new Vector3(Mathf.Sin(Time.frameCount * 0.01f), transform.position.y, transform.position.z);
  }
}
