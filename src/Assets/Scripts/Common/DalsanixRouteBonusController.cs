/*
 * Shows the bonus items for a route. DalsanixRouteBonusApi sets CallApi and SendData, then calls
 * ApiBegin. ApiFinish receives the response and, for each branch entry in bonus_item_list, adds
 * one container from the RouteBonusContainer prefab under the UIGrid in the first child. It fills
 * that container's end marker, item image and colored item name, then centers the grid.
 * ResizeUISpriteList runs one frame later and sizes only the end-marker sprites that were set from
 * the atlas.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Dalsanix.Common;

namespace Dalsanix.Common
{
	public class DalsanixRouteBonusController : BaseDataAccess
	{
		const string ApiRecieveDataKeyBonusItemList = "bonus_item_list";
		const string ApiRecieveDataKeyItemPath = "item_path";
		const string ApiRecieveDataKeyItemName = "item_name";
		const string ApiRecieveDataKeyBranchImgPath = "branch_img_path";
		const string ObjectNameSweetBonus = "SweetBonus";
		const string ObjectNameHoneyBonus = "HoneyBonus";
		const string ObjectNameItemImage = "BonusItemImage";
		const string ObjectNameItemName = "BonusItemName";
		const string ObjectNameBranchEnd = "BranchEndSprite";
		const string ResourcePathRouteBonusContainer = "Dalsanix/Common/RouteBonusContainer";
		const string ColorSweet = "[f7398e]";
		const string ColorHoney = "[ff5800]";
		const string ColorHappy = "[f7398e]";

		GameObject objPopup;

		//コンストラクタ
		public DalsanixRouteBonusController()
		{
		}

		private void Awake()
		{
		}

		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		//インターフェース**************************************
		public void DalsanixRouteBonusApi(Int32 routeId)
		{
			// The request is configured through CallApi and SendData before ApiBegin. The route id
			// is sent as m_route_id.
			CallApi = "dalsanix_bonus_item_check_api";
			IDictionary sendData = new Dictionary<string,object>();
			sendData["m_route_id"] = routeId;
			SendData = sendData;
			ApiBegin();
		}
		
		//APIから返ってきたデータを元に処理を行う
		protected override void ApiFinish(IDictionary receiveData)
		{
			if (receiveData == null) {
				return;
			}

			// bonus_item_list maps branch-type keys, which are numeric strings, to per-branch
			// dictionaries. A value of another type fails this cast.
			IDictionary bonusList = (IDictionary)receiveData[ApiRecieveDataKeyBonusItemList];

			if (bonusList != null) {

				var bonusContainerPrefab = Resources.Load<GameObject>(ResourcePathRouteBonusContainer);
				var resizeSpriteList = new List<UISprite>();
				var grid = transform.GetChild(0).GetComponent<UIGrid>();

			    // These are captured by the lambda and overwritten for each branch entry. The
			    // lambda runs synchronously, so each iteration sees only its own entry.
			    GameObject bonusContainer = null;
			    IDictionary bonusData = null;
				string branchImgPath = null;

				AotSafe.ForEach(bonusList.Keys, (string branchType) => {
					//Manager
					bonusData = (IDictionary)bonusList[branchType];

					//Container
					bonusContainer = Instantiate(bonusContainerPrefab) as GameObject;
					bonusContainer.transform.parent = grid.transform;
					bonusContainer.transform.localScale = Vector3.one;
					bonusContainer.transform.localPosition = Vector3.zero;

					//ItemIcon
					UISprite[] sprites = bonusContainer.GetComponentsInChildren<UISprite> ();

					foreach (var sprite in sprites) {

						if(sprite.name.Equals(ObjectNameBranchEnd)) {
							// Types 12 through 15 take their end marker from a server image path
							// instead of an atlas sprite. Every key goes through int.Parse, so a
							// non-numeric key throws here.
							if (int.Parse (branchType) != 14
								&& int.Parse (branchType) != 12
								&& int.Parse (branchType) != 15
								&& int.Parse (branchType) != 13) {
								// 終わり表示
								sprite.spriteName = GetBranchEndSpriteName (int.Parse (branchType));
								// Only atlas-named markers are queued for resizing. Downloaded
								// images are sized by NGUIImageSetter from the given position and
								// scale.
								resizeSpriteList.Add(sprite);
							} else {
								// 終わり画像
								branchImgPath = Helper.IsEmpty (bonusData, ApiRecieveDataKeyBranchImgPath) ? null : Convert.ToString (bonusData [ApiRecieveDataKeyBranchImgPath]);
								// A missing or empty branch_img_path leaves the placeholder sprite
								// untouched.
								if (!string.IsNullOrEmpty (branchImgPath)) {
									StartCoroutine (NGUIImageSetter.ImgSetUrl ("http://room.game.example/" + branchImgPath, sprite.gameObject, sprite.transform.localPosition, sprite.transform.localPosition));
								}
							}
						}
						else if (sprite.name.Equals(ObjectNameItemImage)) {

							if (bonusData.Contains (ApiRecieveDataKeyItemPath) && bonusData [ApiRecieveDataKeyItemPath] != null) {
								var url = (string)bonusData [ApiRecieveDataKeyItemPath];
								StartCoroutine (NGUIImageSetter.ImgSetUrl (url, sprite.gameObject, sprite.transform.localPosition, sprite.transform.localPosition, sprite.transform.localScale));
							}
						}
					}
						
					// The label gets an NGUI color tag prefix chosen by branch type, then the item
					// name.
					if (bonusData.Contains (ApiRecieveDataKeyItemName) && bonusData [ApiRecieveDataKeyItemName] != null) {
						//ItemName
						UILabel itemName = bonusContainer.GetComponentInChildren<UILabel> ();
						// Only the first UILabel found in the container is written, so the
						// prefab's name label must come first in its hierarchy.
						itemName.text = GetBranchColor (int.Parse (branchType)) + (string)bonusData [ApiRecieveDataKeyItemName];
					}
				});

				//整列
				grid.transform.localPosition = new Vector3(-1 * ((bonusList.Count - 1) * grid.cellWidth / 2), 40, -10);

				StartCoroutine (ResizeUISpriteList (resizeSpriteList));

				// The prefab reference is dropped first so UnloadUnusedAssets can release it.
				// repositionNow then makes the grid lay out the new children.
				bonusContainerPrefab = null;
				Resources.UnloadUnusedAssets ();
				grid.repositionNow = true;
			}
		}

		/// <summary>
		/// Types 3/5, 4/6 and 8/9 map in pairs to the Sweet, Honey and Happy end sprites. Any other
		/// type, for example 7, yields an empty sprite name.
		/// </summary>
		private string GetBranchEndSpriteName(int branchType)
		{
			string spriteName = string.Empty;
			switch (branchType)
			{
				case 3:
				case 5:
					spriteName = "DecoEveEndSweet";
					break;
				case 4:
				case 6:
					spriteName = "DecoEveEndHoney";
					break;
				case 8:
				case 9:
					spriteName = "DecoEveEndHappy";
					break;
			}
			return spriteName;
		}

		/// <summary>
		/// This returns the color tag that ApiFinish puts before the item name. Unlisted types get
		/// an empty string, so the name is shown without a color tag.
		/// </summary>
		private string GetBranchColor(int branchType)
		{
			string spriteName = string.Empty;
			switch (branchType)
			{
				case 3:
				case 5:
					spriteName = ColorSweet;
					break;
				case 4:
				case 6:
					spriteName = ColorHoney;
					break;
				case 8:
				case 9:
					spriteName = ColorSweet;
					break;
				case 12:
				case 14:
					spriteName = ColorSweet;
					break;
				case 13:
				case 15:
					spriteName = ColorHoney;
					break;
			}
			return spriteName;
		}

		/// <summary>
		/// 指定した UISprite のリストを、現在表示している sprite のサイズにリサイズする。
		/// </summary>
		/// <param name="resizeList">Resize list.</param>
		private IEnumerator ResizeUISpriteList(List<UISprite> resizeList)
		{
			if (null == resizeList || 0 == resizeList.Count) { yield break; }

			// The size read is deferred by one frame, until after the containers were created and
			// their sprite names assigned in ApiFinish.
			yield return null;

			// 指定されたスプライトのサイズを調整する。
			foreach (var sprite in resizeList)
			{
				// The scale is set to the atlas sprite's inner width and height in pixels. For
				// example, an inner rect of 120×40 gives a scale of (120, 40, 1).
				sprite.transform.localScale = new Vector3(sprite.GetAtlasSprite().inner.width
				                                          , sprite.GetAtlasSprite().inner.height
				                                          , 1);
			}
		}
	}
}
