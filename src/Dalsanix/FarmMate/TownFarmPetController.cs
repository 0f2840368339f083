/*
 * Places pet, character and self avatars in the farm town by cloning prefabs into a randomly
 * chosen area object. Each clone takes its area's layer and parent plus a fixed local offset and
 * scale. Its own controller is then told to load its image or start walking. Character and self
 * avatars are kept 1000 units up while their picture loads, and a coroutine moves them back down
 * once the loader reports it is done.
 */
using System.Collections;
using UnityEngine;

namespace Dalsanix.FarmMate {
  public class TownFarmPetController : MonoBehaviour {
    public const string TOUCH_PET_API = "town_farm_touch_pet_api";

    private bool isCountDown = false;

    public GameObject[] AvatarAreaList;

    public GameObject[] PetAreaList;

    public GameObject CharaAvatarObject;

    public GameObject SelfAvatarObject;

    public GameObject DogAvatarObject;

    public GameObject CatAvatarObject;

    public GameObject RabbitAvatarObject;

    public GameObject MenuAnchor;

    private GameObject petAvatarArea;

    private TownFarmDataAccess dataAccess;

    private TownFarmAreaController areaController;

    /// <summary>
    /// Scale for character and self avatars. Pets use 1,1,1 instead.
    /// </summary>
    private readonly Vector3 displayAvatarScale = new Vector3(100, 100, 1);

    private void Awake() {
      this.isCountDown = false;
      this.areaController = this.gameObject.GetComponent<TownFarmAreaController>();
      this.dataAccess = this.gameObject.GetComponent<TownFarmDataAccess>();
    }

    private void Update() {
    }

    public void SetPetAvatar(int petId, int petType, int petLevel) {
      GameObject clone = null;

      // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length-1. An
      // empty PetAreaList makes the indexing below throw.
      int petAreaNumber = Random.Range(0, this.PetAreaList.Length);
      // petType must be 1, 2 or 3. Any other value leaves clone null, so the next assignment
      // throws NullReferenceException.
      switch(petType) {
        case 1:
          clone = (GameObject)Instantiate(this.DogAvatarObject, Vector3.zero, Quaternion.identity);
          clone.name = "Dog";
          break;
        case 2:
          clone = (GameObject)Instantiate(this.CatAvatarObject, Vector3.zero, Quaternion.identity);
          clone.name = "Cat";
          break;
        case 3:
          clone = (GameObject)Instantiate(this.RabbitAvatarObject, Vector3.zero, Quaternion.identity);
          clone.name = "Rabbit";
          break;
      }

      // Copying the area's layer keeps the clone in the same render layer as the area it is placed
      // in.
      clone.layer = this.PetAreaList[petAreaNumber].layer;
      clone.transform.parent = this.PetAreaList[petAreaNumber].transform.transform;
      clone.transform.localPosition = new Vector3(0, -160, -20);
      clone.transform.localScale = new Vector3(1, 1, 1);
      clone.SetActive(true);
      // PetLevel is set before the walk coroutine starts, so that coroutine sees the given level
      // from its first step.
      clone.GetComponent<BasePetController>().PetLevel = petLevel;
      this.StartCoroutine(clone.GetComponent<BasePetController>().SetWalkAnimation());
      clone.GetComponent<BasePetController>().ChangeImg(petId);
    }

    public void SetCharaAvatar(int routeId, string avatarId) {
      GameObject clone = null;

      // Character and self avatars draw from the same AvatarAreaList, so both can land in one
      // area. They keep apart through different offsets: x of -200 and 150, z of -10 and -15.
      int avatarAreaNumber = Random.Range(0, this.AvatarAreaList.Length);
      clone = (GameObject)Instantiate(this.CharaAvatarObject, Vector3.zero, Quaternion.identity);

      clone.layer = this.AvatarAreaList[avatarAreaNumber].layer;
      clone.transform.parent = this.AvatarAreaList[avatarAreaNumber].transform.transform;
      clone.transform.localPosition = new Vector3(-200, 130, -10);
      clone.transform.localScale = this.displayAvatarScale;
      clone.SetActive(true);
      clone.GetComponent<AvatarCharaController>().CharaId = routeId;
      clone.GetComponent<AvatarCharaController>().CharaSnsId = avatarId;
      // Starts the image load first, so CheckCharaImage can then poll the loader's PicGetter.
      this.StartCoroutine(clone.GetComponent<AvatarCharaController>().ChangeAvatarImg());
      // 座標を画像が読み込まれるまで非表示にしておく
      this.StartCoroutine(this.CheckCharaImage(clone.GetComponent<AvatarCharaController>()));
    }

    private IEnumerator CheckCharaImage(AvatarCharaController avatarCharaController) {
      var charaPos = avatarCharaController.transform.localPosition;
      // Raises the avatar 1000 units on y to keep it out of view until its picture has loaded.
      avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);

      // WaitForSeconds(0) resumes on a later frame, so this checks roughly once per frame.
      while (avatarCharaController.PicGetter.isDone == false) {
        yield return new WaitForSeconds(0.0f);
      }

      // Reads the position again and subtracts 1000, so any move made while waiting is kept
      // instead of being replaced by the saved position.
      charaPos = avatarCharaController.transform.localPosition;
      avatarCharaController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);

      yield return null;
    }

    public void SetSelfAvatar(string userId) {
      GameObject clone = null;

      int avatarAreaNumber = Random.Range(0, this.AvatarAreaList.Length);
      clone = (GameObject)Instantiate(this.SelfAvatarObject, Vector3.zero, Quaternion.identity);

      clone.layer = this.AvatarAreaList[avatarAreaNumber].layer;
      clone.transform.parent = this.AvatarAreaList[avatarAreaNumber].transform.transform;
      clone.transform.localPosition = new Vector3(150, 130, -15);
      clone.transform.localScale = this.displayAvatarScale;
      clone.SetActive(true);
      clone.GetComponent<AvatarSelfController>().UserID = userId;
      this.StartCoroutine(clone.GetComponent<AvatarSelfController>().ChangeAvatarImg());
      // 座標を画像が読み込まれるまで非表示にしておく
      this.StartCoroutine(this.CheckSelfImage(clone.GetComponent<AvatarSelfController>()));
    }

    /// <summary>
    /// Same hide-and-restore steps as CheckCharaImage, applied to the self avatar's picture.
    /// </summary>
    private IEnumerator CheckSelfImage(AvatarSelfController avatarSelfController) {
      var charaPos = avatarSelfController.transform.localPosition;
      avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y + 1000, charaPos.z);

      while (avatarSelfController.PicGetter.isDone == false) {
        yield return new WaitForSeconds(0.0f);
      }

      charaPos = avatarSelfController.transform.localPosition;
      avatarSelfController.transform.localPosition = new Vector3(charaPos.x, charaPos.y - 1000, charaPos.z);

      yield return null;
    }
  }
}
