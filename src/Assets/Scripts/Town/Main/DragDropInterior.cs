/*
 * Lets an interior be dragged horizontally and dropped onto another floor. OnPress tracks the
 * press and drives camera following. OnDrag stores the starting container and floor on the first
 * drag event, then follows the finger's X. The collision callbacks choose the candidate floor
 * floorTrans and tint the arrow, and release calls dropInterior to re-parent or re-centre. A click
 * without a drag goes to the placement controller for the current mode, or otherwise to
 * setInterior. Area ids 2 and 4 mark two-cell interiors, which sit at local X 50 and may be
 * redirected by LeftArea and EndArea.
 */
using UnityEngine;
using System;

namespace Town.Main
{
	/// <summary>
	/// インテリアアイコン(ドラッグ＆ドロップ実装)
	/// </summary>
	public class DragDropInterior : MonoBehaviour
	{
		private bool						mIsDragging = false;	// ドラッグ＆ドロップ中かどうか
		/// <summary>
		/// Makes the origin be captured once per placement. It is cleared after a click is handled
		/// so that the next drag re-captures it.
		/// </summary>
		private bool						mIsSetInteriorInitInfo = false;
		private bool 						mIsPress = false;
		/// <summary>
		/// Holds the container and floor names from before the first drag. setInterior passes them
		/// to UpdateAreaInfo.
		/// </summary>
		private string						beforeContainer = string.Empty;
		private string						beforeFloor = string.Empty;
		private Transform 					mTrans;
		/// <summary>
		/// This is the candidate floor chosen by the collision callbacks, used on drop and in
		/// setInterior.
		/// </summary>
		private Transform 					floorTrans;
		private GameObject					arrowObj;
		
		// ドラッグ&ドロップ時に使用
		private TownMainCamera				townMainCamera;
		private TownMainController			townMainController;
		private TownComboAnimationSetter 	townComboAnimationSetter;
		/// <summary>
		/// Set in Start for area ids 2 and 4. Such interiors are centred at local X 50 and use the
		/// two-cell floor rules.
		/// </summary>
		private bool						interiorTypeDouble = false;
		/// <summary>
		/// Set by LeftArea when the collided floor is the rightmost cell pair. Only then does
		/// OnCollisionExit re-pick the floor through EndArea.
		/// </summary>
		private bool						rigthSideMoveCheckFlg;
		private string						collisionExitName = string.Empty;
		/// <summary>
		/// A value of 0 means not yet assigned, and Start then reads it from TownMainData. A value
		/// set from outside before Start is kept.
		/// </summary>
		private int							areaId = 0;
		public int							AreaId {
			get {
				return areaId;
			}
			set {
				areaId = value;
			}
		}
		private int							mHouseItemId = 0;
		public int							MHouseItemId {
			get {
				return mHouseItemId;
			}
			set {
				mHouseItemId = value;
			}
		}
		/// <summary>
		/// Records the direction of the last drag step. A step with zero delta counts as leftward.
		/// </summary>
		private bool 						rightMove = false;
		
		/// <summary>
		/// Awake
		/// </summary>
		void Awake()
		{
			mTrans = transform;
			townMainController = GameObject.Find("TownMainController").transform.GetComponent<TownMainController>();
			townComboAnimationSetter = GameObject.Find("TownMainController").transform.GetComponent<TownComboAnimationSetter>();
			townMainCamera = GameObject.Find("ViewCamera").GetComponent<TownMainCamera>();
		}
		
		/// <summary>
		/// Start
		/// </summary>
		void Start() 
		{
			// Both ids are loaded from TownMainData only when nothing has assigned areaId yet.
			if (areaId == 0) {
				TownMainData townMainData = new TownMainData();
				areaId = townMainData.GetPartAreaId(mTrans.parent);
				mHouseItemId = townMainData.GetInteriorMHouseItemId(mTrans.parent);
			}
			if ((areaId == 2) || (areaId == 4)) {
				interiorTypeDouble = true;
			}
		}
		
		/// <summary>
		/// Update
		/// </summary>
		void Update()
		{
			// While pressed, the camera receives the interior's position and drag direction every
			// frame.
			if(mIsPress){
				townMainCamera.checkCameraPosition(transform.position, rightMove);
			}
		}
		
		/// <summary>
		/// ドラッグ（指でドラッグされた距離と方向）
		/// </summary>
		private void OnDrag(Vector2 delta)
		{	
			if (enabled && UICamera.currentTouchID > -2) {
				// The first drag event only sets up state, including the origin, the camera start
				// and a combo reset. No movement is applied on that event.
				if(!mIsDragging) {
					mIsDragging = true;
					if(!mIsSetInteriorInitInfo) {
						// The container is three parents above this object and the floor is its
						// direct parent.
						beforeContainer = transform.parent.transform.parent.transform.parent.name;
						beforeFloor = transform.parent.name;
						mIsSetInteriorInitInfo = true;
						arrowObj = transform.FindChild("ArrowDown").gameObject;
					}
					
					townMainCamera.setStartPosition();
					
					townComboAnimationSetter.ResetComboAnimation(transform.parent.transform.parent.transform.parent.name, areaId, transform.parent.name);
				}else {
					delta.y = 0f;
					// Only X follows the finger, converted from screen to world through the
					// current UICamera. Y and Z stay unchanged.
					Vector2 pos = UICamera.lastTouchPosition;
					Vector2 worldPos = UICamera.currentCamera.ScreenToWorldPoint(pos);
					transform.position = new Vector3(worldPos.x, transform.position.y, transform.position.z);
					if(delta.x>0){
						rightMove = true;
					}else{
						rightMove = false;
					}
				}
			}
		}
		
		/// <summary>
		/// OnPress
		/// </summary>
		void OnPress(bool isPressed) 
		{
			if(this.enabled) {
				townMainCamera.setStartPosition();
				townMainCamera.stopCameraPosition();
				
				mIsPress = isPressed;
				townMainCamera.MoveStartFlg = isPressed;
				// A new press clears mIsDragging, so a press-and-release without drag events is
				// treated as a click.
				if(isPressed) {
					mIsDragging = false;
				} else {
					Collider collider = GetComponent<Collider>();
					if (collider != null) {
						// isPressed is false in this branch, so release re-enables the collider.
						// dropInterior then runs.
						collider.enabled = !isPressed;
					}
					if(!isPressed) {
						dropInterior();
					}
				}
			}
		}
		
		/// <summary>
		/// インテリアをタッチされたときのイベント
		/// </summary>
		private void OnClick()
		{
			// A tap counts only if no drag happened since the last press.
			if( this.enabled == true && mIsDragging == false )
			{
				GameObject townMainController = GameObject.Find("TownMainController").gameObject;
	      		if(townMainController.GetComponent<TownMainController>().GetUpdateMode() == TownMainConfig.UpdateMode.Trial)
				{
					// 体験アイテム配置
					StartCoroutine(townMainController.GetComponent<ShopInteriorBuyController>().SetPutonInterior(this.gameObject));
					// The origin flag is reset so that the next drag captures a fresh origin.
					mIsSetInteriorInitInfo = false;
	      		}
				else if (townMainController.GetComponent<TownMainController>().GetUpdateMode() == TownMainConfig.UpdateMode.Item)
				{
					// レア家具クエストアイテム配置
		      		townMainController.GetComponent<ItemSelectInterior>().SetPutonInterior(this.gameObject);
					mIsSetInteriorInitInfo = false;
				}
				else if (townMainController.GetComponent<TownMainController>().GetUpdateMode() == TownMainConfig.UpdateMode.Stock) {
					// ストックアイテム配置
					StartCoroutine(townMainController.GetComponent<StockInteriorSetController>().SetPutonInterior(this.gameObject));
					mIsSetInteriorInitInfo = false;				
				}
				else {
					// 配置場所に置く
					setInterior();
				}
			}
		}
		
		private void OnCollisionExit(Collision collision)
		{
			// This only acts after LeftArea has flagged a rightmost cell. It records the exited
			// collider's name and lets EndArea re-pick the floor.
			if (rigthSideMoveCheckFlg) {
				collisionExitName = collision.gameObject.name;
				floorTrans = EndArea(collision.transform);
			}
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			if(this.enabled && mIsDragging)
			{
				// When moving right onto a floor, a single-cell interior takes it directly. A
				// two-cell interior also takes it when the area's PlayerPrefs string is "0", and
				// otherwise LeftArea chooses the cell.
				if (rightMove == true) {
					if(collision.gameObject.name != "Interior") {
						if (interiorTypeDouble == false) {
							floorTrans = collision.transform;
						} else if ((areaId == 2) && (PlayerPrefs.GetString("free_floor_two_area") == "0")) {
							floorTrans = collision.transform;
						} else if ((areaId == 4) && (PlayerPrefs.GetString("free_sfloor_two_area") == "0")) {
							floorTrans = collision.transform;
						} else {
							floorTrans = LeftArea(collision.transform);
						}
					} else {
						floorTrans = collision.transform;
					}
				} else {
					// When moving left, the touched collider is taken as the floor and the
					// right-edge flag is cleared.
					floorTrans = collision.transform;
					if (rigthSideMoveCheckFlg == true) {
						rigthSideMoveCheckFlg = false;
					}
				}
				
				// The arrow turns to the move colour over a floor and to the no-move colour over
				// another interior.
				if(floorTrans.name != "Interior")
				{
					arrowObj.transform.GetComponent<ArrowDown>().SwitchColor(TownMainConfig.ArrowColor.IconLivingMove);
				} else {
					arrowObj.transform.GetComponent<ArrowDown>().SwitchColor(TownMainConfig.ArrowColor.IconLivingNo);
				}
			}
		}
		
		/// <summary>
		/// Maps the floor name to its enum value n and returns the parent of background n−1, if
		/// that background is not "BgLivingInteriorno". For example, a floor with enum value 3
		/// checks background index 2. Floor names must be enum member names, otherwise Enum.Parse
		/// throws.
		/// </summary>
		private Transform LeftArea(Transform floor){
			Transform floorReturn = floor;
			int floorFacilityFlg = 0;
			string ContainerName = floor.parent.transform.parent.name;
			if(ContainerName == "TownContainer"){
				if(floor.name == TownMainConfig.TownArea.f14.ToString() || floor.name == TownMainConfig.TownArea.s13.ToString()){
					rigthSideMoveCheckFlg = true;
				}else{
					rigthSideMoveCheckFlg = false;
				}
				floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floor.name);
				if(floorFacilityFlg > 0 && townMainController.townInteriorBackGround[floorFacilityFlg -1].GetComponent<UISprite>().spriteName != "BgLivingInteriorno") {
					floorReturn = townMainController.townInteriorBackGround[floorFacilityFlg -1].transform.parent;
				}
			}else if(ContainerName == "GardenContainer"){
				if(floor.name == TownMainConfig.GardenAndRoomArea.f6.ToString() || floor.name == TownMainConfig.GardenAndRoomArea.s5.ToString()){
					rigthSideMoveCheckFlg = true;
				}else{
					rigthSideMoveCheckFlg = false;
				}
				floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floor.name);
				if(floorFacilityFlg > 0 && townMainController.gardenInteriorBackGround[floorFacilityFlg -1].GetComponent<UISprite>().spriteName != "BgLivingInteriorno") {
					floorReturn = townMainController.gardenInteriorBackGround[floorFacilityFlg -1].transform.parent;
				}
			} else {
				if(floor.name == TownMainConfig.GardenAndRoomArea.f6.ToString() || floor.name == TownMainConfig.GardenAndRoomArea.s5.ToString()){
					rigthSideMoveCheckFlg = true;
				}else{
					rigthSideMoveCheckFlg = false;
				}
				// The extend button has no enum member, so it is returned unchanged. The
				// background list for a room is chosen by the number parsed from the container
				// name after its first 14 characters.
				if(floor.name != "ExtendBtn") {
					floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floor.name);
					if(floorFacilityFlg > 0 && townMainController.roomInteriorBackGround[(System.Convert.ToInt32(ContainerName.Substring(14)))][floorFacilityFlg -1].GetComponent<UISprite>().spriteName != "BgLivingInteriorno") {
						floorReturn = townMainController.roomInteriorBackGround[(System.Convert.ToInt32(ContainerName.Substring(14)))][floorFacilityFlg -1].transform.parent;
					}
				}
			}
			return floorReturn;
		}
		
		/// <summary>
		/// By default this returns the current floorTrans. When the exited collider is one of the
		/// named edge floors, it returns the parent of background n+1, where n is floorTrans's enum
		/// value.
		/// </summary>
		private Transform EndArea(Transform floor){
			Transform floorReturn = floorTrans;
			int floorFacilityFlg = 0;
			string ContainerName = floor.parent.transform.parent.name;
			if(ContainerName == "TownContainer"){
				if(collisionExitName == TownMainConfig.TownArea.f13.ToString() || collisionExitName == TownMainConfig.TownArea.s12.ToString()){
					floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.TownArea), floorTrans.name);
					floorReturn = townMainController.townInteriorBackGround[floorFacilityFlg +1].transform.parent;
				}
			}else if(ContainerName == "GardenContainer"){
				if(collisionExitName == TownMainConfig.GardenAndRoomArea.f5.ToString() || collisionExitName == TownMainConfig.GardenAndRoomArea.s4.ToString()){
					floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
					floorReturn = townMainController.gardenInteriorBackGround[floorFacilityFlg +1].transform.parent;
				}
			} else {
				if(collisionExitName == TownMainConfig.GardenAndRoomArea.f5.ToString() || collisionExitName == TownMainConfig.GardenAndRoomArea.s4.ToString()){
					floorFacilityFlg = (int)Enum.Parse(typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
					floorReturn = townMainController.roomInteriorBackGround[(System.Convert.ToInt32(ContainerName.Substring(14)))][floorFacilityFlg +1].transform.parent;
				}
			}
			return floorReturn;
		}
		
		/// <summary>
		/// ドロップ処理
		/// </summary>
		private void dropInterior()
		{
			// The drop acts only after a real drag. It re-parents when the target is a floor that
			// is neither an interior nor ExtendBtn and the arrow is not showing IconLivingNo.
			if(mIsDragging){
				if(floorTrans != null && floorTrans.name != "Interior" && floorTrans.name != "ExtendBtn" && arrowObj.transform.GetComponent<ArrowDown>().GetSpriteName() != "IconLivingNo"){
					if (interiorTypeDouble == false) {
						// 通常のインテリア配置
						gameObject.transform.parent = floorTrans;
						Vector3 localPosition = gameObject.transform.localPosition;
						// A single-cell interior is centred at local X 0 and a two-cell interior
						// at 50. Y and Z are kept.
						gameObject.transform.localPosition = new Vector3(0, localPosition.y, localPosition.z);
					} else {
						// 2マス分のインテリア配置
						gameObject.transform.parent = floorTrans;
						Vector3 localPosition = gameObject.transform.localPosition;
						gameObject.transform.localPosition = new Vector3(50, localPosition.y, localPosition.z);
					}
				}else{
					// ドロップさせたけどFloorの範囲内ではない場合は、元の場所に戻す
					if (interiorTypeDouble == false) {
					  	// 通常のインテリア配置
						Vector3 localPosition = gameObject.transform.localPosition;
						// An invalid drop keeps the current parent and only re-centres X, with the
						// same 0 or 50 rule.
						gameObject.transform.localPosition = new Vector3(0, localPosition.y, localPosition.z);
					} else {
						// 2マス分のインテリア配置
				    	Vector3 localPosition = gameObject.transform.localPosition;
				    	gameObject.transform.localPosition = new Vector3(50, localPosition.y, localPosition.z);
					}
				}
				// コンボアニメーションのチェック
				townComboAnimationSetter.ComboAnimationCheck(gameObject.transform.parent.transform.parent.transform.parent.name, areaId, mHouseItemId, gameObject.transform.parent.name);
			}
		}
		
		/// <summary>
		/// 配置場所に置く
		/// </summary>
		private void setInterior()
		{
			TownMainController TownMainController = GameObject.Find("TownMainController").GetComponent<TownMainController>();
			// The move is written to the controller only if an origin was captured and a target
			// floor was found. Mode returns to Normal in either case.
			if(beforeFloor != string.Empty && floorTrans != null){
				TownMainController.UpdateAreaInfo(beforeContainer, beforeFloor, gameObject.transform.parent);
			}
			TownMainController.SetUpdateMode(TownMainConfig.UpdateMode.Normal);
			TownMainController.ChangeMode(gameObject);
			// Clearing the flag makes the next drag record a new origin.
			mIsSetInteriorInitInfo = false;
		}	
	} // class end
} // namespace end
