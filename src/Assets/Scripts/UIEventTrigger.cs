/*
 * Forwards the pointer events NGUI sends to this UI object on to configurable targets, calling a
 * named method through SendMessage. Every event is ignored while the component is disabled.
 */
using UnityEngine;

public class UIEventTrigger : MonoBehaviour {
  public GameObject targetOnPress = null;

  public GameObject targetOnClick = null;

  public GameObject targetOnRelease = null;

  public GameObject targetOnDrag = null;

  public string functionNameOnPress = string.Empty;

  public string functionNameOnClick = string.Empty;

  public string functionNameOnRelease = string.Empty;

  public string functionNameOnDrag = string.Empty;

  // コンポーネントが付属しているUI部品のOnPress(押下処理)が押下タイミングで呼ばれます
  public void OnPress(bool isPress) {
    if (this.enabled) {
      // A press with true goes to the press target, and the matching release with false goes to
      // the release target.
      if (isPress) {
        this.Send(this.targetOnPress, this.functionNameOnPress);
      }

      if (!isPress) {
        this.Send(this.targetOnRelease, this.functionNameOnRelease);
      }
    }
  }

  // コンポーネントが付属しているUI部品のOnDrag(ドラッグ)が押下タイミングで呼ばれます
  public void OnDrag(Vector2 delta) {
    if (this.enabled) {
      this.Send(this.targetOnDrag, this.functionNameOnDrag);
    }
  }

  // コンポーネントが付属しているUI部品のOnClick(クリック)が押下タイミングで呼ばれます
  public void OnClick() {
    if (this.enabled) {
      this.Send(this.targetOnClick, this.functionNameOnClick);
    }
  }

  private void Send(GameObject target, string functionName) {
    // Nothing is sent unless a target and a non-empty method name are both set.
    if (null != target && functionName != null && !functionName.Equals(string.Empty)) {
      target.SendMessage(functionName);
    }
  }
}
