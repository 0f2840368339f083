/*
 * Shows the pet, visiting character and player avatars on the farm, and handles touches on the
 * pet. SetPetAvatar, SetCharaAvatar and SetSelfAvatar each clone a prefab into a random area,
 * drawn from the event area lists instead in half of the cases while the event flag is 1. A touch
 * either starts a touch-pet API request with a random item-drop roll, or opens an info popup with
 * a live countdown. setPetInfo then stores the new pet data, restarts the countdown and shows
 * level-up and item-drop popups. All popups reuse one lazily created window, plus a small window
 * that closes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Town.Farm
{
	public class TownFarmPetController : MonoBehaviour
	{
		/// <summary>
		/// Assigned to dataAccess.CallApi just before each touch request is started.
		/// </summary>
		public const string TOUCH_PET_API = "town_farm_touch_pet_api";
		private const string getPetItemIcon = "TownFarm/GetPetItemIcon";
		/// <summary>
		/// Shared by the countdown in Update, the popups and the drop roll; Update reads it only
		/// after setPetInfo has set it and isCountDown together.
		/// </summary>
		private Pet petInfo;
		private bool isCountDown;
		/// <summary>
		/// Set only by OnTouched, so setPetInfo's level-up path and DisplayGetPetItemIcon need a
		/// touch to have happened first.
		/// </summary>
		private GameObject petObject;  // ペット本体ゲームオブジェクト
		
		/// <summary>
		/// Candidate parents for character avatars; one is picked with Random.Range, so the array
		/// must not be empty.
		/// </summary>
		public GameObject[] AvatarAreaList;  // 圖片位置
		public GameObject[] PetAreaList;
		/// <summary>
		/// Used instead of the normal lists in half of the placements while the PlayerPrefs event
		/// flag equals 1.
		/// </summary>
		public GameObject[] EventAvatarAreaList;  // イベント時圖片位置
		public GameObject[] EventPetAreaList;
		public GameObject CharaAvatarObject;  // 圖片オブジェクト
		public GameObject SelfAvatarObject;
		public GameObject DogAvatarObject;  // ペットアイコンオブジェクト
		public GameObject CatAvatarObject;
		public GameObject RabbitAvatarObject;
		public GameObject MenuAnchor;
		
		private GameObject petAvatarArea;
		/// <summary>
		/// Created once by instantiatePopUpWindow and reused as the host window for both the pet
		/// info and level-up content.
		/// </summary>
		private GameObject clonePopUp; //PopUpWindowの格納用
		private GameObject clonePetPopUp; //InfoPopUpの格納用
		/// <summary>
		/// Destroyed and set back to null two seconds after each drop message, so the next message
		/// builds a fresh window.
		/// </summary>
		private GameObject clonePopUpXSmall; //XSmallPopUp
		private GameObject clonePetLevelUpPopUp; //LevelPopUp
		private TownFarmDataAccess dataAccess;  // DataAccessコンポーネント
		private TownFarmAreaController areaController;  // AreaControllerコンポーネント
		
		// ペットアイテムを獲得したかの判定用
		private bool isGetPetItem;
		
		// ダイアログのパス
		private readonly string petInfoPopup = "TownFarm/PetInfoPanel";
		private readonly string petLevelUpPopup = "TownFarm/PetLevelUpPanel";
		
		// 圖片サイズ
		private readonly Vector3 displayAvatarScale = new Vector3(100f, 100f, 1f);
		
		// Use this for initialization
		void Awake ()
		{
			// Both components are looked up on this same GameObject; later methods use them
			// without null checks.
			isCountDown = false;
			areaController = gameObject.GetComponent<TownFarmAreaController>();
			dataAccess = gameObject.GetComponent<TownFarmDataAccess>();
			clonePetPopUp = null;
			clonePetLevelUpPopUp = null;
			isGetPetItem = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
			// 次のお手伝い時間まで時間を減らしていく
			if (isCountDown == true) {
				// Counts down in real seconds per frame; the value keeps its place in petInfo, so
				// the info popup and progress bar read the same number.
				petInfo.NextHelpTime -= Time.deltaTime;
				
				// 時間が0になったらお手伝い可能にする
				if (petInfo.NextHelpTime <= 0) {
					// Re-enables help once the time reaches zero and stops counting, so the next
					// touch sends a request instead of showing the popup.
					petInfo.isAvailableHelp = true;
					isCountDown = false;
				}
			}
			
			// ペット詳細内のラベル更新処理
			if (clonePetPopUp != null) {
				// Rebuilt every frame while the info popup reference is set, so the label follows
				// the countdown.
				UILabel nextHelpLabel = clonePetPopUp.transform.FindChild("HelpInfo").transform.FindChild("HelpLabel").GetComponent<UILabel>();
				string nextHelpTime = calcTime(petInfo.NextHelpTime);
				
				// calcTime returns an empty string for anything under one second, including zero
				// and negative times.
				if (string.IsNullOrEmpty(nextHelpTime)) {
					nextHelpTime = "0秒";
				}
				
				nextHelpLabel.text = string.Format("[F2618F]あと{0}[5c4a54]で\n次のお手伝い", nextHelpTime);
			}
		}
		
		/// <summary>
		/// ペットの情報を受け取る.
		/// </summary>
		/// <param name="info">Pet情報.</param>
		public void setPetInfo(Pet info)
		{
			// Replaces the pet data and always restarts the countdown from the new NextHelpTime.
			petInfo = info;
			isCountDown = true;
			
			// レベルアップ
			if (petInfo.isLevelUp == true) {
				// The level-up path uses petObject, which is set by OnTouched.
				BasePetController petController = petObject.GetComponent<BasePetController>();
				petController.PetLevel = petInfo.Level;
				petController.MoveFlag = true;
				StartCoroutine(petController.SetWalkAnimation());
				
				// The shared window must exist before displayPetLevelUp sends content to it.
				instantiatePopUpWindow();
				displayPetLevelUp(petObject);
			}
			
			// ペットアイテムを獲得していたら
			if (isGetPetItem == true) {
				// The flag is set by updatePetInfo when the drop roll succeeds, and is cleared
				// here so each drop is shown once.
				isGetPetItem = false;
				DisplayGetPetItemIcon();
				
				// レベルアップと重なると、ポップアップが重なってしまうので、レベルアップが起こっていないなら、ポップアップを表示.
				if (petInfo.isLevelUp == false) {
					displayPetDropItem();
				}
			}
		}
		
		/// <summary>
		/// ペット情報からペット圖片を置き換え、動的に圖片Objectをペットにアタッチしてセットする.
		/// </summary>
		public void SetPetAvatar()
		{
			// ペット圖片をアイコンで差し替え.
			GameObject petAvatar = null;
			// The integer overload of Random.Range excludes its upper bound, so an array of 4
			// gives indexes 0 to 3.
			int petAvatarAreaNoCount = Random.Range(0, PetAreaList.Length);
			// Types 1, 2 and 3 pick the dog, cat and rabbit prefabs; the instance is renamed so
			// its clones keep a plain name.
			switch (petInfo.Type) {
				case 1:
					petAvatar = Instantiate(DogAvatarObject, Vector3.zero, Quaternion.identity) as GameObject;
					petAvatar.name = "Dog";
					break;
					
				case 2:
					petAvatar = Instantiate(CatAvatarObject, Vector3.zero, Quaternion.identity) as GameObject;
					petAvatar.name = "Cat";
					break;
					
				case 3:
					petAvatar = Instantiate(RabbitAvatarObject, Vector3.zero, Quaternion.identity) as GameObject;
					petAvatar.name = "Rabbit";
					break;
				default:
					break;
			}
			
			GameObject[] petAreaList = PetAreaList;
			// イベント中、場所をランダムでイベント時圖片位置に表示させる
			if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1) {
				// Returns 0 or 1, so the event areas are chosen half of the time; the index is
				// then redrawn for the event list's length.
				int eventRandomNumber = Random.Range(0, 2);
				if (eventRandomNumber >= 1) {
					petAreaList = EventPetAreaList;
					petAvatarAreaNoCount = Random.Range(0, EventPetAreaList.Length);
				}
			}
			
			// Taking the area's layer lets the avatar render with the area's camera.
			petAvatar.layer = petAreaList[petAvatarAreaNoCount].layer;
			petAvatar.transform.parent = petAreaList[petAvatarAreaNoCount].transform.transform;
			petAvatar.transform.localPosition = new Vector3(0, -160, -20);
			petAvatar.transform.localScale = new Vector3(1, 1, 1);
			petAvatar.SetActive(true);
			
			// ペットのレベルを設定.
			petAvatar.GetComponent<BasePetController>().PetLevel = petInfo.Level;
			StartCoroutine(petAvatar.GetComponent<BasePetController>().SetWalkAnimation());
			
			// ペットの装備アイテムを設定.
			petAvatar.GetComponent<BasePetController>().ChangeImg(petInfo.Id);
		}
		
		/// <summary>
		/// API通信後に割り振られたキャラ情報から、キャラ圖片を表示させる.
		/// </summary>
		/// <param name="routeId">振り分けID.</param>
		/// <param name="avatarId">アバターID</param>
		public void SetCharaAvatar(int routeId, string avatarId)
		{
			GameObject charaAvatar = null;
			// Same placement scheme as SetPetAvatar, with its own random draws for index and event
			// choice.
			int avatarAreaNoCount = Random.Range(0, AvatarAreaList.Length);
			// ホールのキャラ配置場所決め.
			GameObject[] avatarAreaList = AvatarAreaList;
			// イベント中、場所をランダムでイベント時圖片位置に表示させる
			if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1) {
				int eventRandomNumber = Random.Range(0, 2);
				if (eventRandomNumber >= 1) {
					avatarAreaList = EventAvatarAreaList;
					avatarAreaNoCount = Random.Range(0, EventAvatarAreaList.Length);
				}
			}
			// Offset to the left of the area and scaled by displayAvatarScale; SetSelfAvatar uses
			// the right side at x 150.
			charaAvatar = Instantiate(CharaAvatarObject, Vector3.zero, Quaternion.identity) as GameObject;
			charaAvatar.layer = avatarAreaList[avatarAreaNoCount].layer;
			charaAvatar.transform.parent = avatarAreaList[avatarAreaNoCount].transform.transform;
			charaAvatar.transform.localPosition = new Vector3(-200, 130, -10);
			charaAvatar.transform.localScale = displayAvatarScale;
			charaAvatar.SetActive(true);
			
			// routeIdをコンポーネントに渡して、振り分けIDに対応したキャラアバターを読み込ませる.
			charaAvatar.GetComponent<AvatarCharaController>().CharaId = routeId;
			// avatarIdをコンポーネントに渡して、キャラ顔圖片アバターを読み込ませる.
			charaAvatar.GetComponent<AvatarCharaController>().CharaSnsId = avatarId;
			StartCoroutine(charaAvatar.GetComponent<AvatarCharaController>().ChangeAvatarImg());
			
			// Runs alongside the image load to keep the avatar out of view until the picture is
			// ready.
			StartCoroutine(CheckCharaImage(charaAvatar.GetComponent<AvatarCharaController>()));
		}
		
		private IEnumerator CheckCharaImage(AvatarCharaController avatarCharaController)
		{
			// 圖片チラつき防止対応
			// 處理中は表示されないポジションに置いておく
			Vector3 charaPos = avatarCharaController.transform.localPosition;
			// Lifts the avatar 1000 units up so it is out of view while its image loads.
			avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);
			// Polls once per frame until PicGetter reports done.
			while (!avatarCharaController.PicGetter.isDone) {
				yield return new WaitForSeconds(0);
			}
			// Reads the position again and subtracts 1000, so any move made during loading is
			// kept.
			charaPos = avatarCharaController.transform.localPosition;
			avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);
			
			yield return null;
		}
		
		/// <summary>
		/// 自キャラ圖片を表示させる.
		/// </summary>
		/// <param name="userId">自分のユーザーID.</param>
		public void SetSelfAvatar(string userId)
		{
			GameObject charaAvatar = null;
			int charaAvatarAreaNoCount = Random.Range(0, AvatarAreaList.Length);
			// ホールのキャラ配置場所決め.
			GameObject[] avatarAreaList = AvatarAreaList;
			// イベント中、場所をランダムでイベント時圖片位置に表示させる
			if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1) {
				int eventRandomNumber = Random.Range(0, 2);
				if (eventRandomNumber >= 1) {
					avatarAreaList = EventAvatarAreaList;
					charaAvatarAreaNoCount = Random.Range(0, EventAvatarAreaList.Length);
				}
			}
			charaAvatar = Instantiate(SelfAvatarObject, Vector3.zero, Quaternion.identity) as GameObject;
			charaAvatar.layer = avatarAreaList[charaAvatarAreaNoCount].layer;
			charaAvatar.transform.parent = avatarAreaList[charaAvatarAreaNoCount].transform.transform;
			charaAvatar.transform.localPosition = new Vector3(150, 130, -15);
			charaAvatar.transform.localScale = displayAvatarScale;
			charaAvatar.SetActive(true);
			
			// ユーザーIDを渡して、自キャラを取得する.
			charaAvatar.GetComponent<AvatarSelfController>().UserID = userId;
			// The self avatar is loaded by user ID and then hidden until ready by CheckSelfImage,
			// in the same way as the character avatar.
			StartCoroutine(charaAvatar.GetComponent<AvatarSelfController>().ChangeAvatarImg());
			
			StartCoroutine(CheckSelfImage(charaAvatar.GetComponent<AvatarSelfController>()));
		}
		
		private IEnumerator CheckSelfImage(AvatarSelfController avatarSelfController)
		{
			// 圖片チラつき防止対応
			// 處理中は表示されないポジションに置いておく
			Vector3 charaPos = avatarSelfController.transform.localPosition;
			avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);
			while (!avatarSelfController.PicGetter.isDone) {
				yield return new WaitForSeconds(0);
			}
			charaPos = avatarSelfController.transform.localPosition;
			avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);
			
			yield return null;
		}
		
		/// <summary>
		/// 指定のペットをタッチした時.
		/// Pet自身が呼んでくれる。
		/// </summary>
		/// <param name="pet">Pet.</param>
		public void OnTouched(GameObject pet)
		{
			// Touches are ignored until setPetInfo has supplied data.
			if (petInfo != null) {
				petObject = pet;
				
				// お手伝い中ならお手伝い中ポップアップ、
				// お手伝い中じゃなかったら通信する
				if (petInfo.isAvailableHelp) {
					// Stores the effect time in the area first, then sends the request; while help
					// is unavailable only the info popup opens.
					areaTimeSaving();
					updatePetInfo();
				} else {
					instantiatePopUpWindow();
					displayPopUp(petObject);
				}
			}
		}
		
		/// <summary>
		/// Prefエリアに時間を格納させる
		/// </summary>
		private void areaTimeSaving()
		{
			Debug.Log("Area TimSaving");
			areaController.TimeSaving(petInfo.EffectPoint, 0, false);
		}
		
		/// <summary>
		/// ペットの情報を更新
		/// </summary>
		private void updatePetInfo()
		{
			// SendData is set only when the drop roll succeeds.
			dataAccess.CallApi = TOUCH_PET_API;
			
			// アイテムドロップ抽選.
			if (lotDropItem()) {
				Dictionary<string, object> sendData = new Dictionary<string, object>();
				// The request carries the drop item ID only when the roll succeeds.
				sendData.Add("drop_item_id", petInfo.DropItemId);
				dataAccess.SendData = sendData;
				isGetPetItem = true;
			}
			
			// ネットワークマネージャを使用する
			dataAccess.ApiBegin(false);
		}
		
		/// <summary>
		/// ペットアイテムを落としたかを抽選する. 
		/// </summary>
		/// <returns></returns>
		private bool lotDropItem()
		{
			// Rolls 0 to 99; with DropItemOdds 10 the rolls 0 through 10 pass, eleven of the
			// hundred.
			int randomNumber = Random.Range(0, 100);
			if (randomNumber <= petInfo.DropItemOdds) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// ポップアップをInstantiateで生成する。
		/// ・いつやっても再利用できるよキャンバスの生成は一回だけ。
		/// なので原則生成は一回しか呼んでないけど、警告防止的な.
		/// </summary>
		private void instantiatePopUpWindow()
		{
			// Unity's bool check is also false for a destroyed object, so a destroyed window is
			// created again.
			if (!clonePopUp) {
				clonePopUp = Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
				clonePopUp.layer = 0;
				clonePopUp.transform.parent = MenuAnchor.transform;
				clonePopUp.transform.localPosition = new Vector3(0, 0, -90);
				clonePopUp.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
				// Size and close button are set through SendMessage on the window's own scripts.
				clonePopUp.SendMessage("SetSize", "Small");
				clonePopUp.SendMessage("CloseButtonCreate");
			}
		}
		
		/// <summary>
		/// ポップアップXSmallをInstantiateで生成する。
		/// ・いつやっても再利用できるよキャンバスの生成は一回だけ。
		/// なので原則生成は一回しか呼んでないけど、警告防止的な.
		/// </summary>
		private void instantiateXSmallPopUpWindow()
		{
			if (!clonePopUpXSmall) {
				// The same lazy creation as the main window, but from a different prefab and
				// placed 5 units lower.
				clonePopUpXSmall = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity) as GameObject;
				clonePopUpXSmall.layer = 0;
				clonePopUpXSmall.transform.parent = MenuAnchor.transform;
				clonePopUpXSmall.transform.localPosition = new Vector3(0, -5, -90);
				clonePopUpXSmall.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				
				clonePopUpXSmall.SendMessage("SetSize", "XSmall");
				clonePopUpXSmall.SendMessage("CloseButtonCreate");
				
				// ポップアップサイズ調整
				Transform area = clonePopUpXSmall.transform.FindChild("Pop_Background_xsmall");
				// Shrinks the background height to 70 after the XSmall size is applied.
				area.localScale = new Vector3(area.localScale.x, 70.0f, area.localScale.z);
			}
		}
		
		/// <summary>
		/// お手伝い中ペットのタッチ時にポップアップを表示させる.
		/// </summary>
		/// <param name="pet">クリックしたペットのゲームオブジェクト.</param>
		private void displayPopUp(GameObject pet)
		{
			// ペット詳細を表示.
			clonePetPopUp = Instantiate(Resources.Load(petInfoPopup), Vector3.zero, Quaternion.identity) as GameObject;
			
			// クリックして表示しないといけないので、新しくペットを作る.
			GameObject clonePet = Instantiate(pet, Vector3.zero, Quaternion.identity) as GameObject;
			// The clone keeps the touched pet's name instead of the "(Clone)" suffix.
			clonePet.name = pet.name;
			
			// レベルをコピー
			BasePetController petController = pet.GetComponent<BasePetController>();
			BasePetController clonePetController = clonePet.GetComponent<BasePetController>();
			clonePetController.PetLevel = petController.PetLevel;
			StartCoroutine(clonePetController.SetWalkAnimation());
			
			// ペットを表示させて大きい位置に調整
			clonePetController.MoveFlag = false;
			// The clone is for display only; its collider is turned off and MoveFlag is false, so
			// it cannot be touched or walk.
			clonePet.GetComponent<BoxCollider>().enabled = false;
			clonePet.transform.parent = clonePetPopUp.transform;
			clonePet.layer = 0;
			clonePet.transform.localPosition = new Vector3(-150, 20, -5);
			
			//インスタンス化したウィンドウ・メッセージを親子付けして表示
			//clonePopUp: 作ったウィンドウ
			clonePopUp.SendMessage("PUGameObject", clonePetPopUp); //INFOをポップアップの子オブジェクトに
			
			// Children are found by name in the info panel prefab, so renaming them there breaks
			// these lookups.
			UILabel clonePetName = clonePetPopUp.transform.FindChild("PetName").GetComponent<UILabel>();
			UILabel clonePetLebel = clonePetPopUp.transform.FindChild("PetLevel").GetComponent<UILabel>();
			UILabel clonePetHelpLabel = clonePetPopUp.transform.FindChild("HelpInfo").transform.FindChild("HelpLabel").GetComponent<UILabel>();
			GameObject clonePetLevelUpLabelObj = clonePetPopUp.transform.FindChild("LevelUpInfo").gameObject;
			UILabel clonePetLevelUpLabel = clonePetLevelUpLabelObj.transform.FindChild("LevelUpLabel").GetComponent<UILabel>();
			
			// The prefab label text holds the {0} placeholder that the name and level fill.
			clonePetName.text = string.Format(clonePetName.text, petInfo.Name);
			clonePetLebel.text = string.Format(clonePetLebel.text, petInfo.Level.ToString());
			clonePetHelpLabel.text = string.Format("[F2618F]あと{0}[5c4a54]で\n次のお手伝い", calcTime(petInfo.NextHelpTime));
			
			// The level-up row is shown only when a positive count remains.
			if (petInfo.NextLevelUpCnt > 0) {
				clonePetLevelUpLabelObj.SetActive(true);
				clonePetLevelUpLabel.text = string.Format(clonePetLevelUpLabel.text, petInfo.NextLevelUpCnt.ToString());
			} else {
				clonePetLevelUpLabelObj.SetActive(false);
			}
			
			// 残り時間をprogressbarに表示させる
			// 終了時間
			float remainSecond = petInfo.NextHelpTime;
			// The end is now plus the remaining seconds, and the start is that end minus
			// AssistSpan. Example: with AssistSpan 3600 and 900 seconds left, the span started
			// 2700 seconds ago.
			System.DateTime endTime = System.DateTime.Now.AddSeconds(remainSecond);  // ペットから受け取った秒から動的終了時間取得
			// 開始時間
			int timerSecond = petInfo.AssistSpan;
			System.DateTime startTime = endTime.AddSeconds(-timerSecond);
			ProgressBarTimerController progressBarTimerController = clonePetPopUp.transform.FindChild("ProgressBar").GetComponent<ProgressBarTimerController>();
			progressBarTimerController.setProgress(startTime, endTime, null);
			
			// ウィンドウサイズ・Active
			clonePopUp.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter(string.Empty, null);
			// Clearing the close callback means closing the info popup triggers nothing more.
			clonePopUp.SendMessage("SetSize", "Small");
			clonePopUp.SendMessage("Active", true);
		}
		
		/// <summary>
		/// レベルアップ詳細を表示させる.
		/// </summary>
		/// <param name="pet">タッチしたペットのゲームオブジェクト.</param>
		private void displayPetLevelUp(GameObject pet)
		{
			// レベルアップ内容を表示させる.
			clonePetLevelUpPopUp = Instantiate(Resources.Load(petLevelUpPopup), Vector3.zero, Quaternion.identity) as GameObject;
			
			// クリックして表示しないといけないので、新しくペットを作る.
			GameObject clonePet = Instantiate(pet, Vector3.zero, Quaternion.identity) as GameObject;
			
			// レベルをコピー
			BasePetController petController = pet.GetComponent<BasePetController>();
			BasePetController clonePetController = clonePet.GetComponent<BasePetController>();
			clonePetController.PetLevel = petController.PetLevel;
			StartCoroutine(clonePetController.SetWalkAnimation());
			
			// ペットを表示させて大きい位置に調整
			clonePetController.MoveFlag = false;
			clonePet.GetComponent<BoxCollider>().enabled = false;
			clonePet.transform.parent = clonePetLevelUpPopUp.transform;
			clonePet.layer = 0;
			clonePet.transform.localPosition = new Vector3(-170, -10, -5);
			
			//インスタンス化したウィンドウ・メッセージを親子付けして表示
			//clonePopUp: 作ったウィンドウ
			clonePopUp.SendMessage("PUGameObject", clonePetLevelUpPopUp); //INFOをポップアップの子オブジェクトに
			
			UILabel clonePetName = clonePetLevelUpPopUp.transform.FindChild("TitleLabel").GetComponent<UILabel>();
			UILabel clonePetLebelUpLabel = clonePetLevelUpPopUp.transform.FindChild("PetLevelUpLabel").GetComponent<UILabel>();
			UILabel clonePetEffectPointLabel = clonePetLevelUpPopUp.transform.FindChild("PetEffectPointLabel").GetComponent<UILabel>();
			
			clonePetName.text = string.Format(clonePetName.text, petInfo.Name);
			// Shows the old and new level by assuming a level-up raises the level by exactly one;
			// from level 5 the label gets 4 and 5.
			clonePetLebelUpLabel.text = string.Format(clonePetLebelUpLabel.text, (petInfo.Level - 1).ToString(), petInfo.Level.ToString());
			// EffectPoint is shown as a time through calcTime, so it is read as seconds.
			clonePetEffectPointLabel.text = string.Format(clonePetEffectPointLabel.text, calcTime(petInfo.EffectPoint));
			
			// ペットのレベルアップボタンのメソッドを変更
			UIButtonMessage button = clonePetLevelUpPopUp.transform.FindChild("PetLevelUpOkButton").GetComponent<UIButtonMessage>();
			// Points the OK button at the shared window's Close.
			button.target = clonePopUp;
			button.functionName = "Close";
			
			// ウィンドウサイズ・Active
			if (isGetPetItem == true) {
				// ポップアップが重ならないよう、閉じた後にペットアイテム獲得ポップアップを表示する
				clonePopUp.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter("displayPetDropItem", this.gameObject);
			} else {
				// isGetPetItem is still true here when an item dropped, because setPetInfo clears
				// it only after this method returns; that case chains displayPetDropItem to the
				// close button so the two popups never overlap.
				clonePopUp.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter(string.Empty, null);
			}
			clonePopUp.SendMessage("SetSize", "Medium");
			clonePopUp.SendMessage("Active", true);
		}
		
		/// <summary>
		/// ペットアイテムを拾ってきた時のポップアップを表示
		/// </summary>
		private void displayPetDropItem()
		{
			// ポップアップXSMALLインスタンス化
			instantiateXSmallPopUpWindow();
			
			// ポップアップ文章を置き換え
			clonePopUpXSmall.SendMessage("PULabel", string.Format("{0}が{1}を拾ってきたよ。受け取りBOXから受け取ってね", petInfo.Name, petInfo.DropItemName));
			
			//ウィンドウサイズ・Active
			clonePopUpXSmall.SendMessage("SetSize", "XSmall");
			// The drop message appears in the small window without a blocking wall.
			clonePopUpXSmall.SendMessage("Active", true);
			
			// Closes itself after two seconds; there is no close step by the player.
			StartCoroutine(SetDestroyPopupTime(2.0f));
			clonePopUpXSmall.SendMessage("SetWallActive", false);
		}
		
		private IEnumerator SetDestroyPopupTime(float timeLeft)
		{
			// If a second drop message starts within the two seconds, both coroutines touch the
			// same field.
			yield return new WaitForSeconds(timeLeft);
			clonePopUpXSmall.SendMessage("Close");
			// Destroys the window and clears the field so the next call creates a new one.
			Destroy(clonePopUpXSmall);
			clonePopUpXSmall = null;
		}
		
		/// <summary>
		/// 秒数を「時間・分・秒」の文字列に変換する.
		/// </summary>
		/// <returns>The time.</returns>
		/// <param name="time">秒数</param>
		private string calcTime(float time)
		{
			// Splits whole seconds into hours, minutes and seconds and leaves out zero parts.
			// Example: 3725 gives 5 seconds, 62 minutes, so 2 minutes and 1 hour, which is
			// "1時間2分5秒"; 120 gives "2分".
			int second = 0;
			int minute = 0;
			int hour = 0;
			
			// 60で割った余りが「秒」
			second = (int)time % 60;
			// 秒が分になるので60で割る
			int timeToMin = (int)time / 60;
			// For a negative time the integer division gives a value that is not positive, so no
			// minutes or hours are added.
			if (timeToMin > 0) {
				// 60で割った余りが「分」
				minute = timeToMin % 60;
				// 60で割ると「時間」
				timeToMin = timeToMin / 60;
				if (timeToMin > 0) {
					hour = timeToMin;
				}
			}
			
			string retTime = string.Empty;
			if (hour > 0) {
				retTime += string.Format("{0}時間", hour);
			}
			if (minute > 0) {
				retTime += string.Format("{0}分", minute);
			}
			if (second > 0) {
				retTime += string.Format("{0}秒", second);
			}
			
			return retTime;
		}
		
		// Icon圖片の表示
		public void DisplayGetPetItemIcon()
		{
			// アイコンのインスタンス化
			GameObject getPetItemIconObj = Instantiate(Resources.Load(getPetItemIcon), Vector3.zero, Quaternion.identity) as GameObject;
			// The icon is attached to the touched pet on its layer, in front of it at z -100, and
			// its image is picked by pet type.
			getPetItemIconObj.layer = petObject.layer;
			getPetItemIconObj.transform.parent = petObject.transform;
			getPetItemIconObj.transform.localPosition = new Vector3(0, 0, -100);
			getPetItemIconObj.transform.localScale = new Vector3(1, 1, 1);
			getPetItemIconObj.GetComponent<GetPetItemIconController>().SetPetItemIcon(petInfo.Type);
			
			// SE再生
			TownFarmController townFarmController = new TownFarmController();
			// Plays the pickup sound effect as an exclusive SE.
			townFarmController.SoundPlayer.Play("se.u09.mp3", SoundPlayer.UseType.ExclusiveSE);
		}
	}
}
