/*
 * Stores the panel's local position and clip range in Awake, so setDefaultLocalPosition can
 * restore both and undo scrolling. It needs a UIPanel on the same object.
 */
using UnityEngine;

public class ScrollList : MonoBehaviour {
	private Vector3 defaultLocalPosition;
	private Vector4 defaultScrollListUIPanelclipRange;
	private UIPanel UIPanelScrollList;
	
	void Awake() {
		defaultLocalPosition = this.gameObject.transform.localPosition;
		UIPanelScrollList = this.gameObject.GetComponent("UIPanel") as UIPanel;
		defaultScrollListUIPanelclipRange = UIPanelScrollList.clipRange;
	}

		private void setDefaultLocalPosition () {
				UIPanelScrollList.clipRange = defaultScrollListUIPanelclipRange;
				this.gameObject.transform.localPosition = defaultLocalPosition;
		}
}
