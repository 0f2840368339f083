/*
 * Loads the room screen for the route id saved in PlayerPrefs and fills each child room object
 * from the server reply. Start finds the avatar object and calls the room API through the base
 * class. ApiFinish then gives every TownHisRoomObjectContent child its parameters and an
 * avatar-toggle callback. It also starts the illustration-loading coroutine for each child that
 * has an illustration. SetParam receives this controller, whose CreateLoadAnimation and
 * DeleteLoadAnimation keep at most one loading animation alive at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 彼の部屋のコントローラー
/// </summary>
public class TownHisRoomController : BaseDataAccess
{
	private const string ApiNameTownHisRoomTop = "town_his_room_top_api";		//彼の部屋画面情報API.
	private const string ApiSendDataKeyRouteId = "route_id";					//ルートID送信データキー.
	private const string ApiRecieveDataKeyObjectList = "his_room_object_list";	//部屋オブジェクト(オブジェクト名ごと)受信データキー.
	private const string ObjectNameCharaAvatar = "CharaAvatar";					//キャラアバターオブジェクト名.

	private GameObject loadAnimation;
	private GameObject charaAvatar;

	/// <summary>
	/// 選んだルートの部屋の情報を取得する
	/// </summary>
	private void Start()
	{
		// Found once here and used by DisplayAvatar, so an object named CharaAvatar must exist
		// when Start runs or later toggling throws.
		charaAvatar = GameObject.Find(ObjectNameCharaAvatar);

		CallApi = ApiNameTownHisRoomTop;
		IDictionary sendData = new Dictionary<string, object>();
		// GetInt returns 0 when the key was never saved, so route id 0 is sent in that case.
		sendData[ApiSendDataKeyRouteId] = PlayerPrefs.GetInt("his_room_route_id");
		SendData = sendData;
		ApiBegin(false);
	}

	/// <summary>
	/// 部屋の各オブジェクトに、タイトル・詳細・イラスト・ボイス・拡大時の中心を渡し、イラストを読み込む
	/// </summary>
	protected override void ApiFinish(IDictionary receiveData)
	{
		IDictionary objectList = (IDictionary)receiveData[ApiRecieveDataKeyObjectList];
		foreach (TownHisRoomObjectContent roomObject in GetComponentsInChildren<TownHisRoomObjectContent>()) {
			//受信データにないオブジェクトは、中身のないオブジェクトとして扱う
			IDictionary data = (objectList[roomObject.name] as IDictionary) ?? new Hashtable();

			//受信データのキーは E_INPUT の名前の小文字(title, detail, illust, voice, center_x, center_y)
			IDictionary param = new Dictionary<TownHisRoomObjectContent.E_INPUT, object>();
			// Every E_INPUT member gets an entry, so a key missing from the reply comes through as
			// null rather than being left out.
			foreach (TownHisRoomObjectContent.E_INPUT input in Enum.GetValues(typeof(TownHisRoomObjectContent.E_INPUT))) {
				param[input] = data[input.ToString().ToLowerInvariant()];
			}
			roomObject.SetParam(param, this);
			roomObject.AvatarEvent = DisplayAvatar;

			// Convert.ToString(null) gives an empty string, so a missing illust key and an empty
			// one both take this branch.
			if (string.IsNullOrEmpty(Convert.ToString(data["illust"]))) {
				//イラストのないオブジェクトはタップしても読み込みを待ち続けるので、タップさせない
				roomObject.GetComponent<Collider>().enabled = false;
			} else {
				StartCoroutine(roomObject.SetIllustList());
			}
		}
	}

	/// <summary>
	/// キャラアバターの表示非表示(イラストの拡大中は隠す)
	/// </summary>
	private void DisplayAvatar(bool isDisplay)
	{
		charaAvatar.SetActive(isDisplay);
	}

	/// <summary>
	/// イラスト読み込み中のアニメーションを表示する
	/// </summary>
	public void CreateLoadAnimation()
	{
		// Guard stops repeated calls from stacking several animations.
		if (loadAnimation != null) {
			return;
		}
		loadAnimation = (GameObject)Instantiate(Resources.Load("Prefab/LoadingAnimation"), Vector3.zero, Quaternion.identity);
		loadAnimation.layer = 0;
		// Parented before position and scale are set, so both are relative to the object named
		// Anchor, which must exist.
		loadAnimation.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		loadAnimation.transform.localPosition = new Vector3(0, 0, -280);
		loadAnimation.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// 読み込み中のアニメーションを消す
	/// </summary>
	public void DeleteLoadAnimation()
	{
		if (loadAnimation != null) {
			Destroy(loadAnimation);
			// Cleared so the next CreateLoadAnimation builds a new animation instead of returning
			// early.
			loadAnimation = null;
		}
	}
}
