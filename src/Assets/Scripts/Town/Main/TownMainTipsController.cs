/*
 * Picks one of five loading tip sprites at random and later destroys itself, unloading unused
 * assets, once CheckStart has been set true and ImagSetCount has returned to zero. Both values are
 * static, so every instance shares them, and Awake resets them. If a ShopItemData or ItemData
 * object already exists at Start, the object is destroyed at once and no tip is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Town.Main
{
	public class TownMainTipsController : MonoBehaviour {
		
		private static int CharaAvatarImagSetFinishCount = 0;
		
		public GameObject tipsObject;
		private static bool TipsDeleteFlag;
		
		void Awake() {
			TipsDeleteFlag = false;
			CharaAvatarImagSetFinishCount = 0;
		}
		public int ImagSetCount {
			get {return CharaAvatarImagSetFinishCount;}
			set {CharaAvatarImagSetFinishCount = value;}
		}
		public bool CheckStart {
			set {TipsDeleteFlag = value;}
		}
		
		// Use this for initialization
		void Start () {
			GameObject shopItemData = GameObject.Find("ShopItemData");
			GameObject itemData = GameObject.Find("ItemData");
			if(shopItemData == null && itemData == null) {
				StartCoroutine(TipsDisplay());
			} else {
				Destroy(gameObject);
				Resources.UnloadUnusedAssets();
			}
		}
		
		// Update is called once per frame
		void Update () {
			if(TipsDeleteFlag && CharaAvatarImagSetFinishCount == 0) {
				TipsDeleteFlag = false;
				Destroy(gameObject);
				Resources.UnloadUnusedAssets();
			}
		}
		private IEnumerator TipsDisplay() {
			// Random.Range with int arguments excludes the upper bound, so the index is 1 to 5.
			int tipsIndex = Random.Range(1, 6);
			UISprite sprite = tipsObject.GetComponent<UISprite>();
			sprite.spriteName = "Loading_HowtoFarm_"+tipsIndex;				
			
			yield return null;
		}
	}
}
