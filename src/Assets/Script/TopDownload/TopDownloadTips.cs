/*
 * Returns the UIAtlas on the ObjTips entry at the given tips id.
 */
using UnityEngine;

public class TopDownloadTips:MonoBehaviour
{
	//image
	public GameObject[] ObjTips = new GameObject[7];

	public UIAtlas GetUIAtlas(int tipsNumber) {
		return ObjTips[tipsNumber].GetComponent<UIAtlas>();
	}
}
