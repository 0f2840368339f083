/*
 * Builds the avatars for a mate's living area: the mate, the pet, the characters and that mate's
 * own mates, spread over garden, town and extension rooms. Two private callbacks each set one bit
 * of isInitialize and call makeTownAvatar. That method acts only once both bits are set, so the
 * two data sources may finish in either order. setAvatar takes the area's container from
 * TownMainMateController and instantiates the prefab under its AvatarArea child. It then lines the
 * avatars up left to right, keeping a separate count for each area in positionCount.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Town.MateMain
{
	/// <summary>
	/// 仲間のリビングのアバター表示コントローラ
	/// 部屋とアバターのデータが揃ったら、仲間本人・ペット・キャラ・その仲間を庭・街・増築部屋に並べる
	/// </summary>
	public class TownAvatarController : MonoBehaviour
	{
		/// <summary>
		/// Bit 0 is set by finishTownMainInit and bit 1 by finishTownAvatarDataInit; 0x03 means
		/// both have arrived.
		/// </summary>
		private byte isInitialize = 0;
		private TownMainMateController TownMainMateController;
		private TownMainData TownMainData;
		public GameObject SelfAvatar;
		public GameObject CharaAvatar;
		public GameObject DogAvatar;
		public GameObject CatAvatar;
		public GameObject RabbitAvatar;
		// 場所ごとに並べた数
		private Dictionary<Transform, int> positionCount = new Dictionary<Transform, int>();

		private readonly Vector3 displayAvatarScale = new Vector3(100.0f, 100.0f, 1.0f);

		void Awake()
		{
			TownMainMateController = GameObject.Find("TownMainController").GetComponent<TownMainMateController>();
			TownMainData = GameObject.Find("TownMainData").GetComponent<TownMainData>();
		}

		private void finishTownMainInit()
		{
			this.isInitialize |= 0x01;
			this.makeTownAvatar();
		}

		private void finishTownAvatarDataInit()
		{
			this.isInitialize |= 0x01 << 1;
			this.makeTownAvatar();
		}

		private void makeTownAvatar()
		{
			if (this.isInitialize != 0x03) {
				return;
			}
			// Random.Range excludes its upper bound, so the self avatar's area is 1 to 3 with
			// extension rooms and 1 to 2 without. Its room number is 1 to extendNum; with no rooms
			// Random.Range(1, 1) returns 1, which is then never used as a room.
			int extendNum = TownMainData.GetExtendeNum();

			//本人は庭・街・ルームのどこか
			AvatarSelfController selfController = setAvatar(this.SelfAvatar, "SelfAvatar", Random.Range(1, (extendNum > 0) ? 4 : 3), Random.Range(1, extendNum + 1), displayAvatarScale).GetComponent<AvatarSelfController>();
			selfController.UserID = TownMainData.SnsId;
			StartCoroutine(selfController.ChangeAvatarImg());

			//ペット
			if (TownMainData.PetContainerId != 0) {
				// Cat and Rabbit have their own prefabs; any other PetType, including values
				// outside the enum, falls back to the dog.
				GameObject petPrefab = (TownMainData.PetType == (int)TownMainConfig.PetType.Cat) ? this.CatAvatar : (TownMainData.PetType == (int)TownMainConfig.PetType.Rabbit) ? this.RabbitAvatar : this.DogAvatar;
				// PetContainerId is passed as the area category; ToString gives the enum name, or
				// the number for an undefined value.
				BasePetController petController = setAvatar(petPrefab, ((TownMainConfig.PetType)TownMainData.PetType).ToString(), TownMainData.PetContainerId, TownMainData.PetRoomNo, Vector3.one).GetComponent<BasePetController>();
				petController.PetScale = new Vector3(0.7f, 0.7f, 1.0f);
				petController.PetLevel = TownMainData.PetLevel;
				StartCoroutine(petController.SetWalkAnimation());
				petController.ChangeImg(TownMainData.PetAvatarId);
			}

			//キャラ
			if (TownMainData.CharaAvatarList != null) {
				foreach (stCharaAvatarList chara in TownMainData.CharaAvatarList.Values) {
					GameObject charaObject = setAvatar(this.CharaAvatar, chara.avatar_id.ToString(), chara.area_category_id, chara.town_open_number, displayAvatarScale);
					charaObject.tag = "CharaAvatar";
					AvatarCharaController charaController = charaObject.GetComponent<AvatarCharaController>();
					charaController.CharaId = chara.route_id;
					charaController.CharaSnsId = chara.chara_avatar_id;
					StartCoroutine(charaController.ChangeAvatarImg());
				}
			}

			//仲間
			if (TownMainData.MateAvatarList != null) {
				foreach (stAvatarList mate in TownMainData.MateAvatarList.Values) {
					AvatarSelfController mateController = setAvatar(this.SelfAvatar, "MateAvatar", mate.area_category_id, mate.town_open_number, displayAvatarScale).GetComponent<AvatarSelfController>();
					mateController.UserID = mate.avatar_id.ToString();
					mateController.IsMateAvatar = true;
					StartCoroutine(mateController.ChangeAvatarImg());
				}
			}
		}

		/// <summary>
		/// アバターを生成して場所(1:庭 2:街 3:ルーム)のAvatarAreaに並べる
		/// </summary>
		private GameObject setAvatar(GameObject prefab, string avatarName, int areaCategoryId, int roomNo, Vector3 scale)
		{
			GameObject container;
			switch (areaCategoryId) {
			case (int)TownMainConfig.AreaType.Garden:
				container = TownMainMateController.gardenContainerObj;
				break;
			case (int)TownMainConfig.AreaType.Room:
				// roomNo is 1-based: room 1 uses roomContainerObj[0], and 0 or a number beyond the
				// array throws.
				container = TownMainMateController.roomContainerObj[roomNo - 1];
				break;
			default:
				container = TownMainMateController.townContainerObj;
				break;
			}
			Transform avatarArea = container.transform.FindChild("AvatarArea");
			int positionNo;
			// TryGetValue leaves positionNo at 0 for an area not seen before, so each area's first
			// avatar takes slot 0 and the stored count points to the next free slot.
			positionCount.TryGetValue(avatarArea, out positionNo);
			positionCount[avatarArea] = positionNo + 1;

			GameObject avatarObject = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			avatarObject.name = avatarName;
			avatarObject.layer = 9;
			avatarObject.transform.parent = avatarArea;
			// Slots are 90 apart from x = -20: slot 0 sits at -20, slot 1 at 70 and slot 2 at 160,
			// all on one row.
			avatarObject.transform.localPosition = new Vector3(-20f + 90f * positionNo, -160f, -40f);
			avatarObject.transform.localScale = scale;
			return avatarObject;
		}
	}
}
