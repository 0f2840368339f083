using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaPlayPremiumAnimationController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void getAvatarThumbnail(string thumb_url)
	{
		Debug.Log("get_avatar");
		GameObject.Find("UILWFObject").SendMessage("replace_chara_texture");
		// Started by name string, so renaming the coroutine breaks this without a compile error.
		StartCoroutine("tranceiveThumbImg", thumb_url);
	}
	
	private IEnumerator tranceiveThumbImg(string thumb_url)
	{
		Debug.Log("get_avatar");
        Debug.Log(thumb_url);
		WWW _getThumbImg = new WWW(thumb_url);
		yield return _getThumbImg;

		// The texture is read and sent only when error is null; failures just log.
		if(_getThumbImg.error == null)
		{
			Debug.Log("get_avatar");
			Texture2D AvatarThumbImg = _getThumbImg.texture;
			GameObject.Find("UILWFObject").SendMessage("replace_texture", AvatarThumbImg);
		}
		else
		{
			Debug.Log(_getThumbImg.error);
			Debug.Log("tranceiveError");
		}
	}
}
