using UnityEngine;

public class FooterMenuController : MonoBehaviour {
  // Use this for initialization
  private void Start() {
  }

  // Update is called once per frame
  private void Update() {
  }

  /// <summary>
  /// Loads by build-settings index, so reordering scenes changes which scene opens.
  /// </summary>
  private void AlbumButton() {
    Application.LoadLevel(6);
  }
}
