/*
 * Swaps two interiors of the same area when this floor is clicked in Change mode. OnClick pairs
 * the floor's child "Interior" with the controller's ActionObject and records both start
 * positions. Update then slides the two past each other 0.1 units per frame until the X gap is
 * covered, and snaps them to each other's start positions. Finally ChageFinish writes the swap to
 * the controller and TownMainData and returns to Normal mode.
 */
using UnityEngine;

namespace Town.Main
{
  /// <summary>
  /// ドラッグ＆ドロップ床
  /// </summary>
	public class DragDropFloor : MonoBehaviour {
		private TownMainData townMainData;
		
		/// <summary>
		/// These are world positions captured at click time, used to snap each interior into the
		/// other's place when the slide ends.
		/// </summary>
		private Vector3 MyInitPosition = Vector3.zero;
	    private Vector3 TargetInitPosition = Vector3.zero;
	    /// <summary>
	    /// This is the clicked interior's starting local position, which both interiors receive
	    /// after the swap.
	    /// </summary>
	    private Vector3 InitPosition = Vector3.zero;
	    
		private GameObject MyInteriorObj;
		private GameObject TargetInteriorObj;
		
		/// <summary>
		/// Stays true while the slide runs. It drives Update and blocks new clicks until
		/// ChageFinish runs.
		/// </summary>
		private bool ChangeMoveStartFlag;
		/// <summary>
		/// True when the clicked interior starts left of the target, so it moves right and the
		/// target moves left.
		/// </summary>
		private bool pulsVector;
		/// <summary>
		/// Holds the remaining slide distance, which Update reduces by 0.1 each frame.
		/// </summary>
		private float PositionX;
		
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake() 
		{
			// 町ドメインのインスタンスを取得
			townMainData = new TownMainData();
		}
		
		/// <summary>
		/// Update
		/// </summary>
		private void Update()
		{
			// 入れ替えの動作
		    if(ChangeMoveStartFlag) 
			{
				ChangPositionStart();
				
				// For example, a gap of 1.0 takes about ten frames. Any overshoot is corrected by
				// the snap below.
				PositionX = PositionX - 0.1f;
				if(PositionX <= 0) 
				{
					ChangeMoveStartFlag = false;
					// The two interiors take each other's start positions exactly. ChageParentRay
					// then runs on both.
					MyInteriorObj.transform.position = TargetInitPosition;
				  	TargetInteriorObj.transform.position = MyInitPosition;
				  	MyInteriorObj.GetComponent<TownMainInterior>().ChageParentRay();
			    	TargetInteriorObj.GetComponent<TownMainInterior>().ChageParentRay();
				  	
				  	// Both interiors get the same local position, the one the clicked interior
				  	// started with.
				  	MyInteriorObj.transform.localPosition = InitPosition;
				  	TargetInteriorObj.transform.localPosition = InitPosition;
				  	ChageFinish();
				}// end PositionX　のif
			} // end ChangeMoveStartFlag　のif
		} // end Update
		
		private void OnClick() 
		{
			int myPartAreaId = 0, targetPartAreaId = 0, initPosition = 0;
		  	TownMainController TownMainController = GameObject.Find("TownMainController").GetComponent<TownMainController>();
		
		  	// Clickされる＆Touch＆モード判定
		  	if(this.enabled && TownMainController.GetUpdateMode() == TownMainConfig.UpdateMode.Change && !ChangeMoveStartFlag) 
			{
				MyInteriorObj = this.transform.FindChild("Interior").gameObject;
				TargetInteriorObj = TownMainController.ActionObject;
		
				// エリアIDをDBからとってくる(場所の入れ替えを判定されるため)
				
				myPartAreaId = townMainData.GetPartAreaId(MyInteriorObj.transform.parent);
				targetPartAreaId = townMainData.GetPartAreaId(TargetInteriorObj.transform.parent);
		
				// The swap starts only when both parents report the same area id. Otherwise the
				// click does nothing.
				if(myPartAreaId == targetPartAreaId) 
				{
		      		TargetInteriorObj.transform.parent.GetComponent<Collider>().enabled = true;
			  		initPosition = townMainData.GetPartAreaId(MyInteriorObj.transform.parent);
			
			  		MyInitPosition = MyInteriorObj.transform.position;
			  		TargetInitPosition = TargetInteriorObj.transform.position;
			  		InitPosition = MyInteriorObj.transform.localPosition;
			  
			  		// When both X values are equal, PositionX is 0 and pulsVector keeps its old
			  		// value. The first Update step then ends the slide and snaps at once.
			  		PositionX = System.Math.Abs(MyInitPosition.x - TargetInitPosition.x);
			  		if(MyInitPosition.x > TargetInitPosition.x) 
					{
			    		pulsVector = false;
			  		} else if(MyInitPosition.x < TargetInitPosition.x) {
			    		pulsVector = true;
			  		}
			
			  		ChangeMoveStartFlag = true;
			  		// Both interiors are moved 1 unit along local −Z before the slide starts.
			  		MyInteriorObj.transform.Translate(0,0,-1);
			  		TargetInteriorObj.transform.Translate(0,0,-1);		  
				}// end myPartAreaId == targetPartAreaId
		  	}
		}
		
		/// <summary>
		/// ChangPositionStart
		/// </summary>
		private void ChangPositionStart() 
		{
		    if(pulsVector) 
			{
		      	// The two move in opposite directions at the same 0.1 step, in their local space.
		      	MyInteriorObj.transform.Translate(Vector3.right * 0.1f);
		      	TargetInteriorObj.transform.Translate(Vector3.left * 0.1f);
		    } else {
		      	MyInteriorObj.transform.Translate(Vector3.left * 0.1f);
		      	TargetInteriorObj.transform.Translate(Vector3.right * 0.1f);
		    }
  		}
		
		/// <summary>
		/// ChageFinish
		/// </summary>
		private void ChageFinish() 
		{
		    TownMainController TownMainController = GameObject.Find("TownMainController").GetComponent<TownMainController>();
			
			// The target's container name (three parents up), the target's floor name and the
			// clicked interior's floor are passed to UpdateAreaInfo.
			TownMainController.UpdateAreaInfo(TargetInteriorObj.transform.parent.transform.parent.transform.parent.name,
				                                TargetInteriorObj.transform.parent.name,
				                                MyInteriorObj.transform.parent);
			
			// TownMainData records the exchange of the two floors' interior data.
			townMainData.UpdateChangeInteriorData(TargetInteriorObj.transform.parent, MyInteriorObj.transform.parent);

		    // Switching back to Normal mode ends Change mode before ChangeMode is called with the
		    // clicked interior.
		    TownMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
		    TownMainController.ChangeMode(MyInteriorObj);
		}
	} // end class
} // end namespace
