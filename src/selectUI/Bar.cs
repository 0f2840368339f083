using UnityEngine;

public class ScrollBar : MonoBehaviour {

	private UIScrollBar scrollbar;

		// Use this for initialization
		void Start () {
		scrollbar = this.gameObject.GetComponent<UIScrollBar> ();
		}
	
		// Update is called once per frame
		void Update () {
				// At either end of the scroll, the bar size is forced back to 0.15.
				if(scrollbar.scrollValue == 0.0f || scrollbar.scrollValue == 1.0f){
						scrollbar.barSize = 0.15f;
				}
		}
}
