/*
 * Represents one pet tile in the selection list: SetParam stores the pet id and list position and
 * picks the icon sprite from pet type and avatar id, OnSelectPet reports the choice to the
 * controller, and the list controller reads the list id and toggles the selection frame.
 */
using UnityEngine;

namespace PetRegistration
{
	public class SelectPetController : MonoBehaviour {
	
		private PetRegistrationController petRegistrationController;
		
		private UISprite petImage;
		private GameObject selectFrame;
		
		private int selectPetId = 1;
		private int selectListId = 1;
		
		/// <summary>
		/// Awake
		/// </summary>
		private void Awake(){
			// Children named PetImage and SelectPetFrame must exist under the tile; they are
			// looked up once here, so SetParam and SetActiveFrame depend on Awake having run.
			petImage = transform.FindChild(PetConfig.ObjectNamePetImage).GetComponent<UISprite>();
			selectFrame  = transform.FindChild(PetConfig.ObjectNameSelectPetFrame).gameObject;
		}
		
		/// <summary>
		/// Start
		/// </summary>
		private void Start () {
	
		}
		
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		private void Update () {
	
		}
		
		/// <summary>
		/// Param設定
		/// </summary>
		/// <param name="controller">Manager</param>
		/// <param name="petId">ペットID</param>
		/// <param name="petType">ペットタイプ</param>
		/// <param name="avatarId">ペットアバターID</param>
		public void SetParam(PetRegistrationController controller, int petId, int petType, int avatarId, int listId){
			petRegistrationController = controller;
			selectPetId = petId;
			selectListId = listId;

			// ペット画像
			switch(petType)
			{
				case (int)PetConfig.EPetType.Dog:
					if(avatarId == 1)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetDog2;
					}
					else if(avatarId == 2)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetDog3;
					}
					else if(avatarId == 3)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetDog1;
					}
					break;
				case (int)PetConfig.EPetType.Cat:
					if(avatarId == 1)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetCat2;
					}
					else if(avatarId == 2)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetCat1;
					}
					else if(avatarId == 3)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetCat3;
					}
					break;
				case (int)PetConfig.EPetType.Rabbit:
					if(avatarId == 1)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetRabbit3;
					}
					else if(avatarId == 2)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetRabbit2;
					}
					else if(avatarId == 3)
					{
						petImage.spriteName = PetConfig.SpriteNameIconPetRabbit1;
					}
					break;
				default:
					break;
			}
			
		}
		
		/// <summary>
		/// Select Pet
		/// </summary>
		private void OnSelectPet(){
			// The current sprite name is passed as the icon, so the confirmation popup shows the
			// same image as this tile.
			petRegistrationController.ChangeSelectPet(selectPetId, selectListId, petImage.spriteName);
		}
		
		/// <summary>
		/// Get SelectListId
		/// </summary>
		/// <returns>選択している List番号</returns>
		public int GetSelectListId(){
			return selectListId;
		}
		
		/// <summary>
		/// アクティブフレーム表示
		/// </summary>
		/// <param name="isActive">アクティブ表示:true 非アクティブ表示: false</param>
		public void SetActiveFrame(bool isActive){
			selectFrame.SetActive(isActive);
		}
	}
}
