/**
 * アバター表示コントローラ
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;
using Town.Main;
using AppConst;
using Message;
using Mst;

namespace Town.Main
{
		/// <summary>
		/// Spawns the avatars shown in the town scene once two setup signals have both arrived: the
		/// player's own avatar, an optional pet, the characters in TownMainData.CharaAvatarList and
		/// the mates in MateAvatarList. Each avatar is built from a prefab, parented under the
		/// "AvatarArea" child of a garden, town or room container, and placed on one of the fixed
		/// AvatarPosition slots. Per-area lists record the slot indices already taken, so later
		/// avatars draw random slots until they find a free one. Character avatars are kept by key
		/// so that mission-request icons read from PlayerPrefs can be attached to them, and pending
		/// image loads are counted on a TownMainTipsController.
		/// </summary>
		public class TownAvatarController : MonoBehaviour
		{
				/// <summary>
				/// Bit flags for the two setup signals: bit 0 is set by finishTownMainInit and bit
				/// 1 by finishTownAvatarDataInit. Avatars are only built once the value is 0x03.
				/// </summary>
				private byte isInitialize = 0;
				private TownMainController TownMainController;
				private TownMainData TownMainData;
				public GameObject SelfAvatar;
				public GameObject CharaAvatar;
				public GameObject DogAvatar;
				public GameObject CatAvatar;
				public GameObject RabbitAvatar;
				/// <summary>
				/// Slot indices into AvatarPosition already used in the town area. Each avatar adds
				/// its index here so later avatars in the same area pick another one.
				/// </summary>
				private List<int> TownPositionList;
				/// <summary>
				/// Slot indices already used in the garden area. Only indices 0 to 8 are drawn for
				/// the garden.
				/// </summary>
				private List<int> GardenPositionList;
				/// <summary>
				/// One list of used slot indices per room, indexed by room number minus one. init
				/// sizes it from TownMainData.GetExtendeNum().
				/// </summary>
				private List<int>[] RoomPositionList;
				/// <summary>
				/// Local positions inside an AvatarArea, 90 units apart on x starting at -20. The
				/// town draws from all 18 slots (indices 0 to 17), while the garden and the rooms
				/// only use the first 9 (x from -20 to 700).
				/// </summary>
				private Vector3[] AvatarPosition = new Vector3[] {
						new Vector3 (-20f, -160f, -40f),
						new Vector3 (70f, -160f, -40f),
						new Vector3 (160f, -160f, -40f),
						new Vector3 (250f, -160f, -40f),
						new Vector3 (340f, -160f, -40f),
						new Vector3 (430f, -160f, -40f),
						new Vector3 (520f, -160f, -40f),
						new Vector3 (610f, -160f, -40f),
						new Vector3 (700f, -160f, -40f),
						new Vector3 (790f, -160f, -40f),
						new Vector3 (880f, -160f, -40f),
						new Vector3 (970f, -160f, -40f),
						new Vector3 (1060f, -160f, -40f),
						new Vector3 (1150f, -160f, -40f),
						new Vector3 (1240f, -160f, -40f),
						new Vector3 (1330f, -160f, -40f),
						new Vector3 (1420f, -160f, -40f),
						new Vector3 (1510f, -160f, -40f)
				};

				//ラグ調査用
				private Dictionary<string, GameObject> charaAvatarObjectList;
				/// <summary>
				/// Receives the count of avatar images still loading. The count goes up when
				/// avatars are queued and down as each CheckSelfImag or CheckCharaImag coroutine
				/// sees its avatar finish.
				/// </summary>
				private TownMainTipsController townMainTipsController;

				/// <summary>
				/// Scale given to self, character and mate avatars. MakeMissionStartIcon scales its
				/// icon by 0.01 to offset this factor of 100.
				/// </summary>
				private readonly Vector3 displayAvatarScale = new Vector3 (100.0f, 100.0f, 1.0f);

				void Awake ()
				{
						// Requires scene objects named "TownMainController" and "TownMainData" to
						// exist and be active when this component wakes. Otherwise GameObject.Find
						// returns null and the GetComponent call throws.
						TownMainController = GameObject.Find ("TownMainController").GetComponent<TownMainController> ();
						TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();	
						//ラグ調査用
						this.townMainTipsController = new TownMainTipsController();
				}
				
				void Start ()
				{
				}

				/// <summary>
				/// Clears all slot bookkeeping before a build. It must run before any set*Avatar
				/// method, because they all add to these lists.
				/// </summary>
				private void init ()
				{
						TownPositionList = new List<int> ();
						GardenPositionList = new List<int> ();

						// Gives one list per extended room. A room number stored in the data is
						// 1-based, so room n uses RoomPositionList[n - 1].
						RoomPositionList = new List<int>[TownMainData.GetExtendeNum ()];

						for (int i = 0; i < TownMainData.GetExtendeNum (); ++i) {	
								RoomPositionList [i] = new List<int> ();
						}
				}

				/// <summary>
				/// Signals that the town containers are ready. Whichever of the two finish methods
				/// runs second triggers the actual build, so their order does not matter.
				/// </summary>
				private void finishTownMainInit ()
				{
						this.isInitialize |= 0x01;
						this.makeTownAvatar ();
				}

				private void finishTownAvatarDataInit ()
				{
						this.isInitialize |= 0x01 << 1;
						this.makeTownAvatar ();
				}

				private void makeTownAvatar ()
				{
						// Both flags set: build in a fixed order. The self avatar goes first
						// because it is placed without a collision check, so the lists must still
						// be empty. Pets, characters and mates then avoid the slots already taken.
						if (this.isInitialize == 0x03) {
								this.init ();
								setSelfAvatar ();
								//空室に表示：ペット アバター ルームNo.
								setPetAvatar ();
								setCharaAvatar ();
								setMateAvatar();
						}
				}


				/// <summary>
				/// Places the player's own avatar in a random area and a random slot, then starts
				/// loading its image. It also adds one to the pending image count, which
				/// CheckSelfImag takes off again.
				/// </summary>
				private void setSelfAvatar ()
				{
						int charaSetContainerId = 0;
						int roomNo = 0;
						int listNum = 0;
						GameObject setAvatarContainer = null;
						GameObject setSelfAvatarObject = null;
						AvatarSelfController setSelfAvatarController = null;
			
						townMainTipsController.ImagSetCount++;
						// Random.Range with int arguments excludes its upper bound. So (1, 4)
						// picks garden, town or room (1 to 3), and (1, 3) picks only garden or
						// town when there are no extended rooms.
						if (TownMainData.GetExtendeNum () > 0) {
								//自分なら余剰部分にも表示する
								charaSetContainerId = UnityEngine.Random.Range (1, 4);
						} else {
								charaSetContainerId = UnityEngine.Random.Range (1, 3);
						}
			
						switch (charaSetContainerId) {
						case 1://庭
								setAvatarContainer = TownMainController.gardenContainerObj.transform.FindChild ("AvatarArea").gameObject;
								//表示位置の決定
								listNum = UnityEngine.Random.Range (0, 9);
								GardenPositionList.Add (listNum);
								break;
						case 2://街
								setAvatarContainer = TownMainController.townContainerObj.transform.FindChild ("AvatarArea").gameObject;
								//表示位置の決定
								listNum = UnityEngine.Random.Range (0, 18);
								TownPositionList.Add (listNum);
								break;
						case 3://ルーム
								// Picks a 0-based room index directly, unlike the pet, character
								// and mate data, which store 1-based room numbers.
								roomNo = UnityEngine.Random.Range (0, TownMainData.GetExtendeNum ());
								setAvatarContainer = TownMainController.roomContainerObj [roomNo].transform.FindChild ("AvatarArea").gameObject;
								//表示位置の決定
								listNum = UnityEngine.Random.Range (0, 9);
								RoomPositionList [roomNo].Add (listNum);
								break;
						default:
								break;
						}
			
						//生成位置は、どこでもいいから0で
						setSelfAvatarObject = (GameObject)Instantiate (this.SelfAvatar, Vector3.zero, Quaternion.identity);
						setSelfAvatarController = setSelfAvatarObject.GetComponent<AvatarSelfController> ();
						//このフラグTrueに動くから、設定が完了するまではFalse
						setSelfAvatarController.MoveFlag = false;
						setSelfAvatarObject.name = "SelfAvatar";
						setSelfAvatarObject.tag = "SelfAvatar";
						// Layer 9 is set on every avatar, pet and icon built in this class.
						setSelfAvatarObject.layer = 9;
						setSelfAvatarObject.transform.parent = setAvatarContainer.transform;
						// listNum keeps the slot chosen by the switch above, so position 0 would
						// be used only if that slot was actually drawn.
						setSelfAvatarObject.transform.localPosition = AvatarPosition [listNum];
						setSelfAvatarObject.transform.localScale = displayAvatarScale;
						setSelfAvatarController.UserID = TownMainData.SnsId;
						// Image loading runs as a coroutine. The tracking coroutine started next
						// polls until the controller reports IsInitialize.
						StartCoroutine (setSelfAvatarController.ChangeAvatarImg ());
						StartCoroutine (this.CheckSelfImag (setSelfAvatarController));
						//初期設定完了なので、ここから動くようにする
						setSelfAvatarController.MoveFlag = true;
				}

				/// <summary>
				/// Places the pet only when TownMainData.PetContainerId is non-zero. Zero means no
				/// pet is shown, and nothing is instantiated or recorded.
				/// </summary>
				private void setPetAvatar ()
				{
						int listNum = 0;
						GameObject setAvatarContainer = null;
						GameObject petObject = null;

						if (TownMainData.PetContainerId != 0) {
								switch (this.TownMainData.PetContainerId) {
								case 1://庭
										setAvatarContainer = TownMainController.gardenContainerObj.transform.FindChild ("AvatarArea").gameObject;
										//表示位置の決定
										listNum = UnityEngine.Random.Range (0, 9);
										// Redraws until an unused garden slot comes up. The loop
										// needs at least one of the 9 garden slots to be free,
										// since it has no other exit.
										while (GardenPositionList.Contains (listNum)) {
												listNum = UnityEngine.Random.Range (0, 9);
										}
										GardenPositionList.Add (listNum);
										break;
								case 2://街
										setAvatarContainer = TownMainController.townContainerObj.transform.FindChild ("AvatarArea").gameObject;
										//表示位置の決定
										listNum = UnityEngine.Random.Range (0, 18);
										while (TownPositionList.Contains (listNum)) {
												listNum = UnityEngine.Random.Range (0, 18);
										}
										TownPositionList.Add (listNum);
										break;
								case 3://ルーム
										// PetRoomNo is 1-based, so pet room 1 maps to
										// roomContainerObj[0] and RoomPositionList[0].
										setAvatarContainer = TownMainController.roomContainerObj [TownMainData.PetRoomNo - 1].transform.FindChild ("AvatarArea").gameObject;
										//表示位置の決定
										listNum = UnityEngine.Random.Range (0, 9);
										while (RoomPositionList [TownMainData.PetRoomNo - 1].Contains (listNum)) {
												listNum = UnityEngine.Random.Range (0, 9);
										}
										RoomPositionList [TownMainData.PetRoomNo - 1].Add (listNum);
										break;
								default:
										Debug.Log ("[setPetAvatar]exception error area_category_id= " + TownMainData.PetContainerId);
										break;
								}

								// PetType 1, 2 and 3 select the dog, cat and rabbit prefabs. The
								// object name comes from the matching TownMainConfig.PetType
								// value.
								switch (TownMainData.PetType) {
										//ペットの生成
								case 2://CAT
										petObject = (GameObject)Instantiate (this.CatAvatar, new Vector3 (0.0f, 0.0f, -10.0f), Quaternion.identity);
										petObject.name = TownMainConfig.PetType.Cat.ToString ();
										break;
								case 1://DOG
										petObject = (GameObject)Instantiate (this.DogAvatar, new Vector3 (0.0f, 0.0f, -10.0f), Quaternion.identity);
										petObject.name = TownMainConfig.PetType.Doc.ToString ();
										break;
								case 3://RABBIT
										petObject = (GameObject)Instantiate (this.RabbitAvatar, new Vector3 (0.0f, 0.0f, -10.0f), Quaternion.identity);
										petObject.name = TownMainConfig.PetType.Rabbit.ToString ();
										break;
								default:break;
								}
				
								//ペットの設定
								petObject.GetComponent<BasePetController> ().MoveFlag = false;
								petObject.layer = 9;
								//表示先の設定
								petObject.transform.parent = setAvatarContainer.transform;
								petObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
								//ペットのサイズ関係でY位置調整
								petObject.transform.localPosition = new Vector3 (AvatarPosition [listNum].x, AvatarPosition [listNum].y - 20.0f, AvatarPosition [listNum].z);	

								// The pet keeps a local scale of 1 and instead receives a PetScale
								// of 0.7 through its controller.
								petObject.GetComponent<BasePetController> ().PetScale = new Vector3 (0.7f, 0.7f, 1.0f);

								petObject.GetComponent<BasePetController> ().PetLevel = TownMainData.PetLevel;

								StartCoroutine (petObject.GetComponent<BasePetController> ().SetWalkAnimation ());
								// The walk animation coroutine is started before the image is
								// changed and movement is enabled. All three happen in the same
								// frame.
								petObject.GetComponent<BasePetController> ().ChangeImg (TownMainData.PetAvatarId);
								//動きスタート
								petObject.GetComponent<BasePetController> ().MoveFlag = true;	
						}
				}
		
				/// <summary>
				/// Builds one avatar per entry in CharaAvatarList. Each one is placed like the pet,
				/// made tappable and given its own sorting layer, and is then stored in
				/// charaAvatarObjectList under the same key. That dictionary is recreated on every
				/// call, so it only holds the avatars from the latest build.
				/// </summary>
				private void setCharaAvatar ()
				{
						int positionNo = 0;
						GameObject setAvatarContainer = null;
						GameObject charaAvatarObject = null;
						charaAvatarObjectList = new Dictionary<string, GameObject> ();						

						Dictionary<string, stCharaAvatarList> charaAvatarList = TownMainData.CharaAvatarList;
						AvatarCharaController avatarCharaController = null;

						// Lets the tips controller start watching ImagSetCount. The count here
						// grows by the number of characters, one per avatar, and each avatar's
						// CheckCharaImag coroutine takes one off again.
						townMainTipsController.CheckStart = true;

						if (charaAvatarList != null) {
								townMainTipsController.ImagSetCount += charaAvatarList.Count;

								// Character sorting layers are numbered from 1 in dictionary
								// enumeration order. The first character uses "CharaAvatar1", the
								// second "CharaAvatar2", and so on, so those layer names must
								// exist for as many characters as are shown.
								int sortingLayerNum = 1;
								//表示位置の設定
								foreach (string Key in charaAvatarList.Keys) {
										switch (charaAvatarList [Key].area_category_id) {
										case 1://庭
												setAvatarContainer = TownMainController.gardenContainerObj.transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 9);
												while (GardenPositionList.Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 9);
												}
												GardenPositionList.Add (positionNo);
												break;
										case 2://街
												setAvatarContainer = TownMainController.townContainerObj.transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 18);
												while (TownPositionList.Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 18);
												}
												TownPositionList.Add (positionNo);
												break;
										case 3://ルーム
												// town_open_number is 1-based, like PetRoomNo, so it
												// is shifted by one for both the container and the
												// slot list.
												setAvatarContainer = TownMainController.roomContainerObj [charaAvatarList [Key].town_open_number - 1].transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 9);
												while (RoomPositionList [charaAvatarList [Key].town_open_number - 1].Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 9);
												}
												RoomPositionList [charaAvatarList [Key].town_open_number - 1].Add (positionNo);
												break;
										default:
												Debug.Log ("[setCharaAvatar]exception error area_category_id= " + charaAvatarList [Key].area_category_id);
												break;
										}

										//InstantiateはPrefabを実体化して、プレハブのコピーを作り出す
										charaAvatarObject = (GameObject)Instantiate (this.CharaAvatar, Vector3.zero, Quaternion.identity);
										charaAvatarObject.name = charaAvatarList [Key].avatar_id.ToString ();
										avatarCharaController = charaAvatarObject.transform.GetComponent<AvatarCharaController> ();
										avatarCharaController.MoveFlag = false;
										charaAvatarObject.tag = "CharaAvatar";
										charaAvatarObject.layer = 9;
										//表示先の格納場所
										charaAvatarObject.transform.parent = setAvatarContainer.transform;
										charaAvatarObject.transform.localPosition = AvatarPosition [positionNo];
										charaAvatarObject.transform.localScale = displayAvatarScale;
										//タップイベントを発生させるため
										charaAvatarObject.AddComponent<UIButtonMessage> ();
										charaAvatarObject.GetComponent<UIButtonMessage> ().target = charaAvatarObject;
										charaAvatarObject.GetComponent<UIButtonMessage> ().functionName = "OnCharaAvatar";
										charaAvatarObject.AddComponent<TownAvatarPopUp> ();

										// Sets the sorting layer on the SpriteRenderers of the
										// direct children of "_All" and of their children. Sprites
										// nested deeper than that keep their existing layer.
										foreach (Transform child in charaAvatarObject.transform.FindChild("_All")) {

												if (child.gameObject.GetComponent<SpriteRenderer> () != null)
												{
														child.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("CharaAvatar{0}", sortingLayerNum);
												}

												if (0 < charaAvatarObject.transform.childCount) {
														foreach (Transform grandChild in child) {
																if (grandChild.gameObject.GetComponent<SpriteRenderer> () != null) {
																		grandChild.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("CharaAvatar{0}", sortingLayerNum);
																}
														}
												}
										}

										sortingLayerNum++;


										// route_id is passed in as CharaId and chara_avatar_id as
										// CharaSnsId. The object name is set from avatar_id
										// instead, and CheckRequestMissionStartIcon also matches
										// on avatar_id.
										avatarCharaController.CharaId = charaAvatarList [Key].route_id;
										avatarCharaController.CharaSnsId = charaAvatarList [Key].chara_avatar_id;
										StartCoroutine (avatarCharaController.ChangeAvatarImg ());
										// Dictionary.Add is safe here because the keys come from
										// another dictionary, which cannot hold duplicates.
										charaAvatarObjectList.Add (Key, charaAvatarObject);
										//初期処理完了だから、動き始める
										avatarCharaController.MoveFlag = true;
										StartCoroutine (this.CheckCharaImag (avatarCharaController));
								}

								// Mission-request icons are only attached when the controller is
								// in Normal or Wall update mode. In any other mode the characters
								// are shown without them.
								if ((TownMainController.GetUpdateMode () == TownMainConfig.UpdateMode.Normal) || TownMainController.GetUpdateMode () == TownMainConfig.UpdateMode.Wall) {
										CheckRequestMissionStartIcon ();
								}
						}

				}

				//ラグ調査用
				private IEnumerator CheckSelfImag (AvatarSelfController avatarSelfController)
				{
						// WaitForSeconds(0) still suspends the coroutine until a later frame, so
						// this loop checks the flag about once per frame until the avatar's image
						// setup reports done.
						while (!avatarSelfController.IsInitialize) {
								yield return new WaitForSeconds (0);
								continue;
						}
						// Takes back the one added in setSelfAvatar. When every self and character
						// avatar has finished, the count is back to the value it had before the
						// build.
						townMainTipsController.ImagSetCount = townMainTipsController.ImagSetCount - 1;
						yield return null;
				}

				//ラグ調査用
				private IEnumerator CheckCharaImag (AvatarCharaController avatarCharaController)
				{
						// Same polling as CheckSelfImag, but for one character avatar. It matches
						// the per-character increment made in setCharaAvatar.
						while (!avatarCharaController.IsInitialize) {
								yield return new WaitForSeconds (0);
								continue;
						}
						townMainTipsController.ImagSetCount = townMainTipsController.ImagSetCount - 1;
						yield return null;
				}

				//キャラクターアイコンにミッション依頼中アイコンを付加
				public void CheckRequestMissionStartIcon ()
				{
						Dictionary<string, stCharaAvatarList> charaAvatarList = TownMainData.CharaAvatarList;

						if (charaAvatarList != null) {
								bool isMissionStart = false;
								bool isTutorialMissionStart = false;
								bool isDailyMissionStart = false;
								bool isHuntMissionStart = false;

								// A category counts as active when its stored character id is
								// non-zero and its "is_request" flag is not 1. PlayerPrefs.GetInt
								// returns 0 for missing keys, so a category that was never saved
								// stays inactive.
								if (PlayerPrefs.GetInt ("reqeust_mission_chara_id") != 0 && PlayerPrefs.GetInt ("is_request_mission") != 1) {
										isMissionStart = true;
								}
								if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_tutorial") != 0 && PlayerPrefs.GetInt ("is_request_mission_tutorial") != 1) {
										isTutorialMissionStart = true;
								}
								if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_daily") != 0 && PlayerPrefs.GetInt ("is_request_mission_daily") != 1) {
										isDailyMissionStart = true;
								}
								if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_hunt") != 0 && PlayerPrefs.GetInt ("is_request_mission_hunt") != 1) {
										isHuntMissionStart = true;
								}

								// Categories are tested in a fixed order: normal, then tutorial,
								// daily and hunt, and the first match wins. For example, if
								// reqeust_mission_chara_id is 105 with is_request_mission at 0,
								// the avatar whose avatar_id is 105 gets a NORMAL icon even if it
								// also matches another category.
								foreach (string Key in charaAvatarObjectList.Keys) {
										if (PlayerPrefs.GetInt ("reqeust_mission_chara_id") == charaAvatarList [Key].avatar_id && isMissionStart) {
												// GetComponentInChildren also searches the object
												// itself. Since the AvatarCharaController sits on
												// the avatar's root, the icon is parented to that
												// root.
												this.MakeMissionStartIcon (charaAvatarObjectList [Key].transform.GetComponentInChildren<AvatarCharaController> ().gameObject, (int)MasterDataDefineLabel.MissionCategoryType.NORMAL);
										} else if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_tutorial") == charaAvatarList [Key].avatar_id && isTutorialMissionStart) {
												this.MakeMissionStartIcon (charaAvatarObjectList [Key].transform.GetComponentInChildren<AvatarCharaController> ().gameObject, (int)MasterDataDefineLabel.MissionCategoryType.TUTORIAL);
										} else if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_daily") == charaAvatarList [Key].avatar_id && isDailyMissionStart) {
												this.MakeMissionStartIcon (charaAvatarObjectList [Key].transform.GetComponentInChildren<AvatarCharaController> ().gameObject, (int)MasterDataDefineLabel.MissionCategoryType.DAILY);
										} else if (PlayerPrefs.GetInt ("reqeust_mission_chara_id_hunt") == charaAvatarList [Key].avatar_id && isHuntMissionStart) {
												this.MakeMissionStartIcon (charaAvatarObjectList [Key].transform.GetComponentInChildren<AvatarCharaController> ().gameObject, (int)MasterDataDefineLabel.MissionCategoryType.HUNT);
										}
								}
						}
				}

				/// <summary>
				/// Builds the mate avatars from the SelfAvatar prefab, using the same slot rules as
				/// the characters. Mates get no tag, no tap handler and no pending image count.
				/// </summary>
				private void setMateAvatar ()
				{
						int positionNo = 0;
						GameObject mateAvatarObject = null;
						GameObject setAvatarContainer = null;
						Dictionary<string, stAvatarList> mateAvatarList = TownMainData.MateAvatarList;
						AvatarSelfController avatarSelfController = null;

						if (mateAvatarList != null) {
								// Mate sorting layers start at 0. The first mate uses the plain
								// "MateAvatar" layer, then "MateAvatar1", "MateAvatar2" and so on.
								int sortingLayerNum = 0;
								foreach (string Index in mateAvatarList.Keys) {
										switch (mateAvatarList [Index].area_category_id) {
												//場所・位置の決定　キャラクターと共通内容
										case (int)TownMainConfig.AreaType.Garden://庭
												setAvatarContainer = TownMainController.gardenContainerObj.transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 9);
												while (GardenPositionList.Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 9);
												}
												GardenPositionList.Add (positionNo);
												break;
										case (int)TownMainConfig.AreaType.Town://街
												setAvatarContainer = TownMainController.townContainerObj.transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 18);
												while (TownPositionList.Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 18);
												}
												TownPositionList.Add (positionNo);
												break;
										case (int)TownMainConfig.AreaType.Room://ルーム
												setAvatarContainer = TownMainController.roomContainerObj [mateAvatarList [Index].town_open_number - 1].transform.FindChild ("AvatarArea").gameObject;
												positionNo = UnityEngine.Random.Range (0, 9);
												while (RoomPositionList [mateAvatarList [Index].town_open_number - 1].Contains (positionNo)) {
														positionNo = UnityEngine.Random.Range (0, 9);
												}
												RoomPositionList [mateAvatarList [Index].town_open_number - 1].Add (positionNo);
												break;
										default:
												Debug.Log ("[setMateAvatar]exception error area_category_id= " + mateAvatarList [Index].area_category_id);
												break;
										}
										//Instantiate　もとのものとは独立して全く別のもの生成する
										mateAvatarObject = (GameObject)Instantiate (this.SelfAvatar, Vector3.zero, Quaternion.identity);
										avatarSelfController = mateAvatarObject.GetComponent<AvatarSelfController> ();
										//動けないように
										avatarSelfController.MoveFlag = false;

										mateAvatarObject.name = "MateAvatar";
										mateAvatarObject.layer = 9;

										//表示先
										mateAvatarObject.transform.parent = setAvatarContainer.transform;
										mateAvatarObject.transform.localPosition = AvatarPosition [positionNo];
										mateAvatarObject.transform.localScale = displayAvatarScale;

										foreach (Transform child in mateAvatarObject.transform.FindChild("_All")) {
												if (child.gameObject.GetComponent<SpriteRenderer> () != null) {
														if (sortingLayerNum == 0) {

																child.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("MateAvatar");

														} else {
																child.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("MateAvatar{0}", sortingLayerNum);
														}
												}

												if (0 < mateAvatarObject.transform.childCount) {
														foreach (Transform grandChild in child) {
																if (grandChild.gameObject.GetComponent<SpriteRenderer> () != null) {
																		if (sortingLayerNum == 0) {

																				grandChild.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("MateAvatar");

																		} else {
																				grandChild.GetComponent<SpriteRenderer> ().sortingLayerName = string.Format ("MateAvatar{0}", sortingLayerNum);
																		}
																}
														}
												}
										}

										sortingLayerNum++;

										// The mate's avatar_id is used as its UserID, converted to
										// a string because the self controller takes a string id.
										avatarSelfController.UserID = mateAvatarList [Index].avatar_id.ToString ();
										// IsMateAvatar is set only after ChangeAvatarImg has been
										// started. Whatever that coroutine does before its first
										// yield therefore runs while the flag is still false.
										StartCoroutine (avatarSelfController.ChangeAvatarImg ());
										//配偶者用フラグを動かす
										avatarSelfController.IsMateAvatar = true;
										//初期処理完了だから、動き始める
										avatarSelfController.MoveFlag = true;
								}
						}
				}

				//ミッション依頼開始中アイコンを表示
				//categoryTypeはミッションのcategoryType 1:通常依頼 2:チュートリアルミッション 3:毎日ミッション 4:ハントイベントミッション
				private void MakeMissionStartIcon (GameObject parentObject, int categoryType)
				{
						//2回目以降のタップ対応でアイコンを複数回生成しないようにる
						if (parentObject.transform.FindChild ("MissionStartIcon") == null) {
								GameObject icon = (GameObject)Instantiate (Resources.Load ("RequestMission/MissionStartIcon"), Vector3.zero, Quaternion.identity);
								icon.name = "MissionStartIcon";
								icon.layer = 9;
								icon.transform.parent = parentObject.transform;
								// The parent avatar is scaled by 100, so a 0.01 local scale gives
								// an icon of roughly unit size in container space. In the same
								// way, a local y of 1.2 places it about 120 units above the
								// avatar's origin.
								icon.transform.localScale = new Vector3 (0.01f, 0.01f, 1.0f);
								icon.transform.localPosition = new Vector3 (0.0f, 1.2f, 0.0f);
								// Hands this controller and the category to the icon's own
								// controller. The categories are 1 normal, 2 tutorial, 3 daily and
								// 4 hunt.
								icon.GetComponent<MissionStartIconController> ().townAvatarController = this;
								icon.GetComponent<MissionStartIconController> ().missionCategoryType = categoryType;

								// Marks the character as having a mission only when the parent
								// carries an AvatarCharaController, which is the case for objects
								// coming from CheckRequestMissionStartIcon.
								if (parentObject.GetComponent<AvatarCharaController> ()) {
										AvatarCharaController avatarCharaController = parentObject.GetComponent<AvatarCharaController> ();
										avatarCharaController.IsMission = true;
								}

								//達成短縮ミッションの場合は指差しアニメーションを挿入する
								if (categoryType == (int)MasterDataDefineLabel.MissionCategoryType.TUTORIAL) {
										//指アイコンを生成
										GameObject fingerIcon = (GameObject)Instantiate (Resources.Load ("Prefab/FingerIconRight"), Vector3.zero, Quaternion.identity);
										// The finger is parented to the icon rather than the
										// avatar. Its 0.01 scale and local offset are therefore
										// applied on top of the icon's own 0.01 scale.
										fingerIcon.layer = 9;
										fingerIcon.transform.parent = icon.transform;
										fingerIcon.transform.localPosition = new Vector3 (0.3f, -0.3f, -50.0f);
										fingerIcon.transform.localScale = new Vector3 (0.01f, 0.01f, 1.0f);
								}
						}
				}
		}
}
