using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component adds no behaviour.
/// </summary>
public class GUImain : MonoBehaviour {
  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
  }
}
