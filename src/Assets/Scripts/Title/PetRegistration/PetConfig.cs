/*
 * Holds the constants shared by the pet registration flow: numeric pet types, API names and
 * response keys, prefab paths, child object names, icon sprite names and sample names. The
 * controller, data access and tile classes read these instead of literals, so a renamed prefab
 * child, sprite or response key is changed here only.
 */
using UnityEngine;

namespace PetRegistration
{
	public class PetConfig{
		/// <summary>
		/// Dog starts at 1, so Cat is 2 and Rabbit is 3; these values are compared with the
		/// pet_type integer of each API list entry and with the petType passed to a tile.
		/// </summary>
		public enum EPetType{
			Dog = 1,
			Cat,
			Rabbit,
		}
		/// <summary>
		/// Assigned to the data access CallApi before a request and matched again in its ApiFinish
		/// switch to route the response.
		/// </summary>
		public const string ApiNamePetInfo						= "pet_avatar_info_api";
		public const string ApiNamePetCreate					= "pet_avatar_create_api";
		/// <summary>
		/// Keys looked up in response dictionaries; the list key yields per-pet dictionaries
		/// holding the id, type and avatar keys.
		/// </summary>
		public const string ApiRecieveDataKeyPetList			= "pet_list";
		public const string ApiRecieveDataKeyPetId				= "pet_id";
		public const string ApiRecieveDataKeyPetType			= "pet_type";
		public const string ApiRecieveDataKeyAvatarId			= "avatar_pet_id";
		public const string ApiRecieveDataKeyPetName			= "name";
		public const string ApiRecieveDataKeyCanpaignTerm		= "is_rabit_cp_term";
		public const string ApiRecieveDataKeyCampaignURL		= "rabit_cp_img_url";
		
		/// <summary>
		/// Paths passed to Resources.Load; each popup step instantiates a fresh panel from one of
		/// them.
		/// </summary>
		public const string ResourcesPathPetSelectPanel			= "TutorialGeneralPurpose/PetRegistration/PetSelectPanel";
		public const string ResourcesPathSelectPet				= "TutorialGeneralPurpose/PetRegistration/SelectPet";
		public const string ResourcesPathPetSelectConfirmPanel	= "TutorialGeneralPurpose/PetRegistration/PetSelectConfirmPanel";
		public const string ResourcesPathPetSelectFixPanel		= "TutorialGeneralPurpose/PetRegistration/PetSelectFixPanel";
		public const string ResourcesPathPetNameInputPanel		= "TutorialGeneralPurpose/PetRegistration/PetNameInputPanel";
		public const string ResourcesPathPetRegistrationFixPanel = "TutorialGeneralPurpose/PetRegistration/PetRegistrationFixPanel";
		
		/// <summary>
		/// Child names searched with FindChild under the instantiated panels and pet tiles.
		/// </summary>
		public const string ObjectNamePetSelectButton			= "SelectButton";
		public const string ObjectNamePetSelectPanel			= "PetSelectPanel";
		public const string ObjectNameSelectPetImage			= "SelectPetImage";
		public const string ObjectNameYesButton					= "YesButton";
		public const string ObjectNameNoButton					= "NoButton";
		public const string ObjectNameOkButton					= "OkButton";
		public const string ObjectNameAutoPetNameInputButton	= "AutoPetNameInputButton";
		public const string ObjectNamePetNameInputBox			= "PetNameInputBox";
		public const string ObjectNamePetNameLabel 				= "PetNameLabel";
		public const string ObjectNamePetImage					= "PetImage";
		public const string ObjectNameSelectPetFrame			= "SelectPetFrame";
		
		/// <summary>
		/// Picked per tile from pet type and avatar id in SelectPetController.
		/// </summary>
		public const string SpriteNameIconPetDog1				= "IconPetDog1";
		public const string SpriteNameIconPetDog2				= "IconPetDog2";
		public const string SpriteNameIconPetDog3				= "IconPetDog3";
		public const string SpriteNameIconPetCat1				= "IconPetCat1";
		public const string SpriteNameIconPetCat2				= "IconPetCat2";
		public const string SpriteNameIconPetCat3				= "IconPetCat3";
		public const string SpriteNameIconPetRabbit1			= "IconPetRabbit1";
		public const string SpriteNameIconPetRabbit2			= "IconPetRabbit2";
		public const string SpriteNameIconPetRabbit3			= "IconPetRabbit3";
		
		/// <summary>
		/// OnAutoPetNameInputButton picks one entry at random; each is at most three characters,
		/// within the five character name limit.
		/// </summary>
		public static readonly string[] SamplePetNameList ={
			"ぽち"
			,"たま"
			,"まろ"
			,"くろ"
			,"もも"
			,"ゆき"
			,"しろ"
			,"そら"
			,"るな"
			,"たろう"
			,"ひな"
			,"まろん"
			,"ちび"
			,"ひめ"
			,"フウ"
			,"ココ"
			,"こてつ"
			,"モカ"
			,"マル"
			,"メイ"
		};
	}

}
