/*
 * Fills an item card from a dictionary keyed by E_INPUT. The name is shown in 『』, the charm as a
 * number and the effect text on labels, and the image is loaded from a URL into the ItemImage
 * child. SELF and HOUSE differ only in how the effect text is handled and in the last vector
 * passed to the image loader; any other type leaves the card as it is.
 */
using UnityEngine;
using System.Collections;

public class AvatarInfo : MonoBehaviour {
	public enum E_AVATAR_TYPE
	{
		SELF = 1,
		HOUSE = 2
	}
	public enum E_INPUT
	{
		AVATAR_TYPE = 0,
		NAME,
		CHARM,
		EFFECT,
		IMAGE
	}
	// Use this for initialization
	void Start(){
	}

	public void SetParam(System.Collections.IDictionary param){
		// The stored value is unboxed as int and then converted to the enum.
		E_AVATAR_TYPE avatar_type = (E_AVATAR_TYPE)(int)param[E_INPUT.AVATAR_TYPE];
		string name = (string)param[E_INPUT.NAME];
		string imageUrl = (string)param[E_INPUT.IMAGE];
		// Convert.ToInt16 accepts numbers or numeric strings; values outside the short range
		// throw.
		int charm = System.Convert.ToInt16(param[E_INPUT.CHARM]);
		string effect = (string)param[E_INPUT.EFFECT];
		switch(avatar_type){
		case E_AVATAR_TYPE.SELF:
			gameObject.transform.FindChild("ItemName").GetComponent<UILabel>().text = 
				string.Format("『{0}』", name);
			gameObject.transform.FindChild("ItemCharm").GetComponent<UILabel>().text = 
				string.Format("魅力:{0}", charm);
			// A null or empty effect clears the label rather than showing a bare "効果:".
			if(effect != null && 0<effect.Length){
				gameObject.transform.FindChild("ItemEffect").GetComponent<UILabel>().text = 
					string.Format("効果:{0}",effect);
			}else{
				gameObject.transform.FindChild("ItemEffect").GetComponent<UILabel>().text = string.Empty;
			}
			GameObject objImage = gameObject.transform.FindChild("ItemImage").gameObject;
	        // SELF passes 160,200,1 as the last vector, while HOUSE passes 200,200,1.
	        StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, objImage, 
	                                                 new Vector3(0, 0, objImage.transform.localPosition.z - 10), 
	                                                 new Vector3(objImage.transform.localPosition.x, objImage.transform.localPosition.y, objImage.transform.localPosition.z),
	                                                 new Vector3(160f, 200f, 1f)));
			
			break;
		case E_AVATAR_TYPE.HOUSE:
			gameObject.transform.FindChild("ItemName").GetComponent<UILabel>().text = 
				string.Format("『{0}』", name);
			gameObject.transform.FindChild("ItemCharm").GetComponent<UILabel>().text = 
				string.Format("魅力:{0}", charm);
			gameObject.transform.FindChild("ItemEffect").GetComponent<UILabel>().text = 
				string.Format("", effect);
			GameObject objImageHouse = gameObject.transform.FindChild("ItemImage").gameObject;
	        StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, objImageHouse, 
	                                                 new Vector3(0, 0, objImageHouse.transform.localPosition.z - 10), 
	                                                 new Vector3(objImageHouse.transform.localPosition.x, objImageHouse.transform.localPosition.y, objImageHouse.transform.localPosition.z), 
	                                                 new Vector3(200f, 200f, 1f)));
			break;
		default:
			break;
		}
	}
}
