/*
 * Fills an avatar item info pop-up from a parameter dictionary. SetParam writes the name, charm,
 * type and effect into named child labels, then starts a coroutine that downloads the thumbnail
 * and passes it to NGUIImageSetter on the "ItemImage" child. The Unity event methods are empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpWindowAvatarItemInfo : MonoBehaviour
{
    #region unity event
    void Awake()
    {
        
    }
    void Start()
    {
    }
    void Update()
    {
    }
    #endregion

    #region public function
	/// <summary>
	/// ウィンドウ生成時の初期化
    /// 主にウィンドウ生成時にユーザー固有の情報を設定する用途に使用
	/// </summary>
	/// <param name="param">Parameter.</param>
    public void SetParam(IDictionary param)
    {
		string itemName = (string)param["name"];
        string thumbImageUrl = (string)param["thumb_image_url"];
        int charmBonus = (int)System.Convert.ToDouble(param["charm"]);
        
        string type = string.Empty;
		string effect = string.Empty;
        
        // Type and effect are optional. When they are missing they stay empty, and their labels
        // are cleared rather than showing a bare prefix.
        if (param["type"] != null)
        {
			type = (string)param["type"];
		}

        if (param["effect"] != null)
        {
			effect = (string)param["effect"];
		}
        
		gameObject.transform.FindChild("ItemName").GetComponent<UILabel>().text = string.Format("{0}", itemName);
        gameObject.transform.FindChild("ItemCharm").GetComponent<UILabel>().text = string.Format("魅力:{0}", charmBonus);

        if (0 < type.Length)
        {
            gameObject.transform.FindChild("ItemType").GetComponent<UILabel>().text = string.Format("属性:{0}", type);
        }
        else
        {
            gameObject.transform.FindChild("ItemType").GetComponent<UILabel>().text = string.Empty;
        }
        
		if (effect != null && 0 < effect.Length) {
            gameObject.transform.FindChild("ItemEffect").GetComponent<UILabel>().text = string.Format("効果:{0}", effect);
		}else{
            gameObject.transform.FindChild("ItemEffect").GetComponent<UILabel>().text = string.Empty;
		}

        // The labels are set before the download starts, so the text appears before the picture.
        StartCoroutine(_LoadImage(thumbImageUrl));
    }
    #endregion
    #region local function
	/// <summary>
	/// Loading image.
	/// </summary>
	/// <returns>The image.</returns>
	/// <param name="imageUrl">Image URL.</param>
	private IEnumerator _LoadImage(string imageUrl)
	{
		// Yielding the WWW object suspends the coroutine until the request finishes; the image
		// child is looked up only after that.
		WWW wwwImage = new WWW(imageUrl);
		// 画像のダウンロードが完了するまで待機
		yield return wwwImage;

        GameObject targetObject = gameObject.transform.FindChild("ItemImage").gameObject;

        NGUIImageSetter.ImgSet(wwwImage.texture, targetObject, 1f, -150f, 2f);
	}
    #endregion
}
