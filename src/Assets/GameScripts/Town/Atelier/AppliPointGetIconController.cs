/*
 * Shows the animated points-earned icon: SetAppliPoint writes the number into its child label, and
 * the object destroys itself once both the icon-move and label-move callbacks have fired, in
 * either order.
 */
using UnityEngine;

public class AppliPointGetIconController : MonoBehaviour
{
		
		bool iconEnd;
		bool labelEnd;

		// Use this for initialization
		void Start ()
		{
				iconEnd = false;
				labelEnd = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void SetAppliPoint(int appliPoint){
				UILabel appliPointLabel = transform.FindChild("GetAppliPointLabel").gameObject.GetComponent<UILabel>();
				appliPointLabel.text = appliPoint.ToString();

		}

		public void CoinIconMoveFinish(){
				iconEnd = true;
				if(iconEnd && labelEnd){
						Destroy(gameObject);
				}
		}

		public void PointLabelMoveFinish(){
				labelEnd = true;
				if(iconEnd && labelEnd){
						Destroy(gameObject);
				}
		}

}
