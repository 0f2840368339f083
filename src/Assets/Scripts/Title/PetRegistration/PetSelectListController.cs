/*
 * Fills the pet tiles of the selection panel and scrolls its draggable panel one page at a time.
 * SetParam sends the first three API entries to the recommended tiles and the rest to the dog, cat
 * or rabbit tiles by pet type, giving every tile its overall list index as list id. The left and
 * right buttons pick a target page 375 units away and Update eases the panel there through
 * BannerConvergence, moving the clip range with it. SetSelectFrame shows the frame only on tiles
 * whose list id matches the chosen one.
 */
using UnityEngine;
using System.Collections;

namespace PetRegistration
{
	public class PetSelectListController : MonoBehaviour {
	
		/// <summary>
		/// Width of one page: page n sits at x = -375 * n, so pages 0 to 3 lie at 0, -375, -750 and
		/// -1125.
		/// </summary>
		private const int GRID_WIDTH = 375;
		private const int LIST_COUNT = 4;
		
		private PetRegistrationController	petRegistrationController;
		
		private GameObject dragPanel;
	    public SelectPetController[] RecommendList;
		public SelectPetController[] DogList;
		public SelectPetController[] CatList;
		public SelectPetController[] RabbitList;
		
		/// <summary>
		/// State shared by the button handlers and Update: page index, target x, signed distance
		/// still to cover, and whether easing is running.
		/// </summary>
		private int bannerDisplayNum;
		private int bannerConvergenceX;
		private float margin;
		private bool flagBannerConvergence;
		private UIDraggablePanel _panelDraggable;
		private GameObject _grid;

		/// <summary>
		/// Awake
		/// </summary>
		private void Awake(){
			dragPanel = transform.FindChild("PetSelectPanel").gameObject;
		}
		
		/// <summary>
		/// Start
		/// </summary>
		private void Start () {
			
			_panelDraggable = dragPanel.GetComponent<UIDraggablePanel>();
			_grid = GameObject.Find("HorizontalGrid");
			
			bannerDisplayNum = 0;
			bannerConvergenceX = 0;
			margin = 0;
			flagBannerConvergence = false;
		}
		
		/// <summary>
		/// Update
		/// </summary>
		void Update () {
			if(flagBannerConvergence){
				BannerConvergence();
			}
		}
		
		/// <summary>
		/// Param設定
		/// </summary>
		/// <param name="controller">Manager</param>
		/// <param name="petList">Petリスト</param>
        public void SetParam(PetRegistrationController controller, IList petList)
        {
			petRegistrationController = controller;
			
			int petCount=0;
			int dogCount=0;
			int catCount=0;
			int rabbitCount=0;
			AotSafe.ForEach<System.Collections.IDictionary>(petList, new System.Action<System.Collections.IDictionary>((System.Collections.IDictionary  petData) =>{
				// The first three entries fill RecommendList whatever their type; petCount grows
				// for every entry, including unknown types, so list ids stay equal to the API
				// position.
				if(petCount < 3)
				{				// おすすめ
					RecommendList[petCount].SetParam(petRegistrationController, System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetId]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetType]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyAvatarId]), petCount);
				} 
				else{		// Dog,Cat,Rabbit
					// A type outside 1 to 3 matches no case and fills no tile.
					switch(System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetType])){
						case (int)PetConfig.EPetType.Dog:
							DogList[dogCount].SetParam(petRegistrationController, System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetId]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetType]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyAvatarId]), petCount);
							dogCount++;
							break;
						case (int)PetConfig.EPetType.Cat:
							CatList[catCount].SetParam(petRegistrationController, System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetId]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetType]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyAvatarId]), petCount);
							catCount++;
							break;
						case (int)PetConfig.EPetType.Rabbit:
							RabbitList[rabbitCount].SetParam(petRegistrationController, System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetId]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyPetType]), System.Convert.ToInt32(petData[PetConfig.ApiRecieveDataKeyAvatarId]), petCount);
							rabbitCount++;
							break;
					}
				}
				petCount++;
			}));
		}
		
		/// <summary>
		/// バナー横までに収束する処理
		/// </summary>
		private void BannerConvergence(){
			float panelPositionX = _panelDraggable.transform.localPosition.x;
			float panelPositionY = _panelDraggable.transform.localPosition.y;
			float panelPositionZ = _panelDraggable.transform.localPosition.z;
			// Each frame the remaining distance shrinks to 80 percent, e.g. -350 to -280, and the
			// panel is placed at target minus that distance with the clip centre shifted opposite
			// to it.
			margin *= 0.8f;
			_panelDraggable.transform.localPosition = new Vector3(bannerConvergenceX - margin,panelPositionY,panelPositionZ);
			_panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4 (-(bannerConvergenceX - margin), 0, 420, 180);
			// The test uses the position read before this frame's move; once it is within 5 units
			// the panel and clip snap exactly to the target and easing stops.
			if(bannerConvergenceX - 5 < panelPositionX && panelPositionX < bannerConvergenceX + 5){
				_panelDraggable.transform.localPosition = new Vector3(bannerConvergenceX,panelPositionY,panelPositionZ);
				_panelDraggable.GetComponent<UIPanel>().clipRange = new Vector4 (-bannerConvergenceX, 0, 420, 180);
				flagBannerConvergence = false;
			}	
		}
		
		/// <summary>
		/// 左ボタン
		/// </summary>
		private void OnLeftButton(){
			OnClickRightOrLeft(false);
		}
		
		/// <summary>
		/// 右ボタン
		/// </summary>
		private void OnRightButton(){
			OnClickRightOrLeft(true);
		}
		
		/// <summary>
		/// 右or左ボタン
		/// </summary>
		/// <param name="isRight">右:true 左:false</param>
		private void OnClickRightOrLeft(bool isRight){
			float localPositionX = _panelDraggable.transform.localPosition.x;
			
			// The current page is x divided by -375 with integer truncation, e.g. x = -400 gives
			// page 1; a negative result falls back to page 0.
			if((int)localPositionX == 0){
				bannerDisplayNum = 0;
			} else {
				bannerDisplayNum = (int)localPositionX / - GRID_WIDTH;
				if (bannerDisplayNum < 0) {
					bannerDisplayNum = 0;
				} else if (bannerDisplayNum > LIST_COUNT) {
					bannerDisplayNum = LIST_COUNT - 1;
				}
			}
			
			// Right moves one page further, up to page 3 at -1125; left moves one page back, down
			// to page 0. From x = -400, right targets -750 and left targets 0.
			if(isRight){
				// 右 現在おすすめ3or他3or他5or他5or他5を変更
				if(bannerDisplayNum < 3){
					bannerConvergenceX = - GRID_WIDTH * (bannerDisplayNum+1);
				} else {
					bannerConvergenceX = - GRID_WIDTH * 3;
				}
			} else {
				// 左
				if(bannerDisplayNum <= 0){
					bannerConvergenceX = 0;
				} else {
					bannerConvergenceX = - GRID_WIDTH * (bannerDisplayNum-1);
				}
			}
			
			// No easing starts when already on the target; otherwise margin becomes target minus
			// current, e.g. -750 - (-400) = -350, which BannerConvergence then shrinks.
			if(localPositionX != bannerConvergenceX){
				margin = bannerConvergenceX - localPositionX;
				bannerDisplayNum = bannerConvergenceX / - GRID_WIDTH;
				if(bannerDisplayNum < 0){
					bannerDisplayNum = 0;
				} else if (bannerDisplayNum > LIST_COUNT){
					bannerDisplayNum = 3;
				}
				flagBannerConvergence = true;
			}
		}
		
		/// <summary>
		/// 選択Frame表示
		/// </summary>
		/// <param name="selectListId">選択したリストのListId</param>
		public void SetSelectFrame(int selectListId){
			// Every tile has its frame set on or off, so the previous choice is cleared in the
			// same pass.
			for(int count = 0; count < RecommendList.Length;count ++){
				if(RecommendList[count].GetSelectListId() == selectListId){
					RecommendList[count].SetActiveFrame(true);
				} else {
					RecommendList[count].SetActiveFrame(false);
				}
			}
			for(int count = 0; count < DogList.Length;count ++){
				if(DogList[count].GetSelectListId() == selectListId){
					DogList[count].SetActiveFrame(true);
				} else {
					DogList[count].SetActiveFrame(false);
				}
			}
			for(int count = 0; count < CatList.Length;count ++){
				if(CatList[count].GetSelectListId() == selectListId){
					CatList[count].SetActiveFrame(true);
				} else {
					CatList[count].SetActiveFrame(false);
				}
			}
			for(int count = 0; count < RabbitList.Length;count ++){
				if(RabbitList[count].GetSelectListId() == selectListId){
					RabbitList[count].SetActiveFrame(true);
				} else {
					RabbitList[count].SetActiveFrame(false);
				}
			}
		}	
	}
}
