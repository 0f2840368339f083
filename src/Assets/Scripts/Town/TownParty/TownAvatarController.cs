/*
 * Places the party participants in the venue's town area once two init callbacks have each set
 * their bit of isInitialize. makeTownAvatar finds the AvatarArea under TownContainer. It then adds
 * the user, the pet if there is one, each character and each mate, in that order, and gives every
 * one of them a PartyItemIcon. setAvatar puts all of them in a single row, so this order decides
 * each avatar's slot.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Town.Party
{
	/// <summary>
	/// パーティー会場のアバター表示コントローラ
	/// 会場(街)と参加者のデータが揃ったら、自分・ペット・キャラ・仲間を街に並べ、それぞれにアイテムの抽選(PartyItemIcon)を付ける
	/// </summary>
	public class TownAvatarController : MonoBehaviour
	{
		private byte isInitialize = 0;
		private TownPartyData townPartyData;
		public GameObject SelfAvatar;
		public GameObject CharaAvatar;
		public GameObject DogAvatar;
		public GameObject CatAvatar;
		public GameObject RabbitAvatar;
		private Transform avatarArea;
		// 次に並べる位置
		private int positionNo = 0;

		private readonly Vector3 displayAvatarScale = new Vector3(100.0f, 100.0f, 1.0f);

		private void Awake()
		{
			townPartyData = GameObject.Find("TownPartyData").GetComponent<TownPartyData>();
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
			// Both bits must be set; the town build and the participant data may finish in either
			// order, and whichever arrives second builds the avatars.
			if (this.isInitialize != 0x03) {
				return;
			}
			// This must be set before any setAvatar call, because every avatar is parented under
			// this Transform.
			avatarArea = GameObject.Find("TownContainer").transform.FindChild("AvatarArea");

			//自分
			AvatarSelfController selfController = setAvatar(this.SelfAvatar, "SelfAvatar", displayAvatarScale).GetComponent<AvatarSelfController>();
			selfController.UserID = townPartyData.SnsId;
			StartCoroutine(selfController.ChangeAvatarImg());
			selfController.gameObject.AddComponent<PartyItemIcon>();

			//ペット(アイテムはペットのご飯)
			if (townPartyData.PetContainerId != 0) {
				// Cat and Rabbit have their own prefabs; every other PetType uses the dog.
				GameObject petPrefab = (townPartyData.PetType == (int)TownMainConfig.PetType.Cat) ? this.CatAvatar : (townPartyData.PetType == (int)TownMainConfig.PetType.Rabbit) ? this.RabbitAvatar : this.DogAvatar;
				GameObject petObject = setAvatar(petPrefab, ((TownMainConfig.PetType)townPartyData.PetType).ToString(), Vector3.one);
				petObject.tag = "PetAvatar";
				BasePetController petController = petObject.GetComponent<BasePetController>();
				petController.PetScale = new Vector3(0.7f, 0.7f, 1.0f);
				petController.PetLevel = townPartyData.PetLevel;
				StartCoroutine(petController.SetWalkAnimation());
				petController.ChangeImg(townPartyData.PetAvatarId);
				petObject.AddComponent<PartyItemIcon>();
			}

			//キャラ
			if (townPartyData.CharaAvatarList != null) {
				foreach (stCharaAvatarList chara in townPartyData.CharaAvatarList.Values) {
					GameObject charaObject = setAvatar(this.CharaAvatar, chara.avatar_id.ToString(), displayAvatarScale);
					charaObject.tag = "CharaAvatar";
					AvatarCharaController charaController = charaObject.GetComponent<AvatarCharaController>();
					charaController.CharaId = chara.route_id;
					charaController.CharaSnsId = chara.chara_avatar_id;
					StartCoroutine(charaController.ChangeAvatarImg());
					charaObject.AddComponent<PartyItemIcon>();
				}
			}

			//仲間
			if (townPartyData.MateAvatarList != null) {
				foreach (stAvatarList mate in townPartyData.MateAvatarList.Values) {
					// Mates reuse the user's prefab and are set apart by IsMateAvatar and by their
					// avatar_id used as UserID.
					AvatarSelfController mateController = setAvatar(this.SelfAvatar, "MateAvatar", displayAvatarScale).GetComponent<AvatarSelfController>();
					mateController.UserID = mate.avatar_id.ToString();
					mateController.IsMateAvatar = true;
					StartCoroutine(mateController.ChangeAvatarImg());
					mateController.gameObject.AddComponent<PartyItemIcon>();
				}
			}
		}

		/// <summary>
		/// アバターを生成して街に並べる
		/// </summary>
		private GameObject setAvatar(GameObject prefab, string avatarName, Vector3 scale)
		{
			GameObject avatarObject = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
			avatarObject.name = avatarName;
			avatarObject.layer = 9;
			avatarObject.transform.parent = avatarArea;
			// Slots are 90 apart from x = -20: with a pet and two characters, the user sits at
			// -20, the pet at 70 and the characters at 160 and 250.
			avatarObject.transform.localPosition = new Vector3(-20f + 90f * positionNo, -160f, -40f);
			avatarObject.transform.localScale = scale;
			// The counter is incremented after placing, so the first avatar uses slot 0.
			positionNo++;
			return avatarObject;
		}
	}
}
