/*
 * Runs the banner carousel at the top of the information screen. InitHeader clears the old
 * banners, creates one banner and one pointer dot per entry that has an image URL, and loads the
 * images one after another. With two or more banners it starts an auto-scroll loop in which
 * MoveViewArea eases the panel to a banner and then restarts AutoScrollAtRegularTimeInterval. A
 * press stops every coroutine. A release runs SlideBanner until the drag settles, then
 * ScrollWithInViewArea snaps to the nearest banner. With no banners a new-info icon is shown
 * instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Information
{
	public class InformationHeaderController : MonoBehaviour
	{
		private InformationController controller;
		[SerializeField]
		private GameObject bannerListContainer;
		[SerializeField]
		private GameObject newInfoIconContainer;
		[SerializeField]
		private GameObject resourceBanner;	// バナープレファブ
		[SerializeField]
		private GameObject resourcePointer;	// ポインタープレファブ
		private List<Transform> bannerList;	// バナー管理用リスト
		private List<Transform> pointerList;	// ポインター管理用リスト
		[SerializeField]
		private Transform bannerListPanel;
		private UIGrid bannerGrid;
		/// <summary>
		/// True only when there are at least two banners; it enables snapping and auto-scroll.
		/// </summary>
		private bool scroll;
		/// <summary>
		/// Index of the banner currently centred, which is also the highlighted pointer.
		/// </summary>
		private int viewIndex; 

		/// <summary>
		/// Panel position from the previous frame, used to measure how fast a slide is moving.
		/// </summary>
		private Vector3 beforePanel = Vector3.zero;
		/// <summary>
		/// Lowest allowed panel x, the position at which the last banner is centred. Valid x runs
		/// from this value to 0.
		/// </summary>
		private float bannerListLength;

		private void Awake()
		{
			gameObject.name = InformationConfig.NameHeader;
		}

		/// <summary>
		/// Can be called again to rebuild the header. Controller and drag-panel wiring happen only
		/// on the first call, but banners, pointers, panel x and viewIndex are reset every time.
		/// </summary>
		public IEnumerator InitHeader(IList setBannerDataList, InformationController setController, UIDraggablePanel setDragPanel, InformationConfig.TabState setTabState)
		{
			// 初回
			if(!controller) 
			{
				controller = setController;  // コントローラ側から起動されたメッセージ
				newInfoIconContainer.GetComponentInChildren<UIDragPanelContents>().draggablePanel = setDragPanel;
				bannerListContainer.GetComponentInChildren<UIDragPanelContents>().draggablePanel = setDragPanel;
			}

			// 一時退避
			IList bannerDataList = setBannerDataList;

			// 生成先親取得
			bannerGrid = bannerListContainer.transform.FindChild(InformationConfig.NameHeaderBannerList).GetChild(0).GetComponent<UIGrid>();
			UIGrid pointerGrid = bannerListContainer.transform.FindChild(InformationConfig.NameHeaderPointerGrid).GetComponent<UIGrid>();
			// Destroy is deferred, so DeleteChildren also detaches the children to take them out
			// of the grids at once.
			DeleteChildren(bannerGrid.transform); // バナー親の要素を削除
			DeleteChildren(pointerGrid.transform); // ポインター親の要素を削除
			bannerList = new List<Transform>();  // バナーの初期化
			pointerList = new List<Transform>();  // ポインターの初期化
			bannerListPanel.localPosition = new Vector3(0f, bannerListPanel.localPosition.y, bannerListPanel.localPosition.z);
			viewIndex = 0;

			if(bannerDataList != null && bannerDataList.Count > 0 ) {
				bannerListContainer.SetActive(true);
				newInfoIconContainer.SetActive(false);

				string bannerImgURL = string.Empty;
				string setName = string.Empty;
				int count = 0;
				GameObject addBanner = null;
				GameObject bannerSprite = null;
				GameObject addPointer = null;

				// One shared dictionary tells every banner sprite to report taps to this object's
				// OnBanner.
				IDictionary setData = new Dictionary<string, object>();
				setData.Add("ManagerObject", this.gameObject);
				setData.Add("MethodName", "OnBanner");

				foreach(IDictionary bannerData in bannerDataList) {
					bannerImgURL = bannerData[InformationConfig.KeyBannerImgURL] != null ? Convert.ToString(bannerData[InformationConfig.KeyBannerImgURL]) : string.Empty;
					// Entries without an image URL are skipped, so count and the names only cover
					// banners that are actually shown.
					if(bannerImgURL.Equals(string.Empty)) {
						continue;
					}

					addBanner = GameObject.Instantiate(resourceBanner) as GameObject;
					addBanner.SetActive(true);
					addBanner.transform.parent = bannerGrid.transform;
					addBanner.transform.localPosition = Vector3.zero;

					addPointer = GameObject.Instantiate(resourcePointer) as GameObject;
					addPointer.SetActive(true);
					addPointer.transform.parent = pointerGrid.transform;
					addPointer.transform.localPosition = Vector3.zero;

					addBanner.transform.localScale = Vector3.one;
					bannerSprite = addBanner.transform.FindChild(InformationConfig.NameBannerSprite).gameObject;
					addPointer.transform.localScale = InformationConfig.defaultPointerSize;
					
					bannerSprite.SendMessage("SetManagerMethod", setData);
					bannerSprite.SendMessage("SetParam", bannerData);

					// Names are zero-padded to three digits, so name order matches index order.
					// For example, 7 becomes "007" and 42 becomes "042".
					if(count < 10) {
						setName = "00" + count.ToString();
					} else if(count < 100) {
						setName = "0" + count.ToString();
					} else {
						setName = count.ToString();
					}

					addBanner.name = setName;
					addPointer.name = setName;

					bannerList.Add(addBanner.transform);
					pointerList.Add(addPointer.transform);

					bannerGrid.repositionNow = true;
					pointerGrid.repositionNow = true;

					float betweenPointer = pointerGrid.cellWidth - InformationConfig.defaultPointerSize.x;
					// Shifts the pointer row left by about half its width so it stays centred.
					// With count 2, dot width 20 and cellWidth 30, the gap is 10, giving (40 + 10)
					// × 0.5 = 25, so x = −25.
					float pointerGridPosition = (count * InformationConfig.defaultPointerSize.x + betweenPointer * (count - 1)) * 0.5f;
					pointerGrid.transform.localPosition = new Vector3(-pointerGridPosition, pointerGrid.transform.localPosition.y, -10);

					// Images load one at a time. Each banner is fully set up before the next one
					// is created.
					yield return StartCoroutine(NGUIImageSetter.ImgSetUrl(bannerImgURL, bannerSprite, bannerSprite.transform.localPosition, bannerSprite.transform.localPosition));
					bannerGrid.repositionNow = true;

					count++;
				}

				pointerGrid.repositionNow = true;

				// ポインタ表示
				PointerUpdate(viewIndex);

				if(bannerList.Count > 1) {
					scroll = true;
				} else {
					scroll = false;
					if(bannerList.Count > 0) {
						// A single banner can't be dragged and doesn't report presses.
						bannerList[0].GetComponentInChildren<UIDragObject>().enabled = false;
						bannerList[0].GetComponentInChildren<InformationHeaderBanner>().enabled = false;
					}
				}

				// For example, 3 banners with cellWidth 400 give −800.
				bannerListLength = -bannerGrid.cellWidth * (bannerList.Count - 1);
				beforePanel = bannerListPanel.localPosition;
			} else {
				scroll = false;
				bannerListContainer.SetActive(false);
				newInfoIconContainer.SetActive(true);
			}

			if(scroll) {
				StartCoroutine("AutoScrollAtRegularTimeInterval");
			}
		}

		private void DeleteChildren(Transform parent)
		{
			if(parent.childCount <= 0) {
				return;
			}

			foreach(Transform child in parent) {
				Destroy(child.gameObject);
			}

			parent.DetachChildren();
		}

		// バナーを離した時
		public void OnReleaseBanner()
		{
			// Records the release position and watches the slide until it settles.
			beforePanel = bannerListPanel.localPosition;
			StartCoroutine("SlideBanner");
		}

		public void OnPress()
		{
			// Stops auto-scroll and any snap while the banner is held.
			StopAllCoroutines();
		}

		/// <summary>
		/// Checks once per frame. It finishes when the panel moves less than ThresholdVelocity in a
		/// frame or goes past either end, then snaps.
		/// </summary>
		private IEnumerator SlideBanner()
		{
			bool slideFinish = false;
			while(!slideFinish) {
				yield return null;
				if((bannerListPanel.localPosition - beforePanel).magnitude < InformationConfig.ThresholdVelocity
				   || (bannerListPanel.localPosition.x > 0f || bannerListPanel.localPosition.x < bannerListLength)) {
					slideFinish = true;
				} else {
					beforePanel = bannerListPanel.localPosition;
				}
			}

			ScrollWithInViewArea();
		}

		/// <summary>
		/// Chooses the banner whose centre is nearest the view centre. It ignores banners more than
		/// 1.5 cells away and stops early once one is within half a cell.
		/// </summary>
		private void ScrollWithInViewArea()
		{
			if(!scroll) { return; }

			Transform tableTransform = bannerGrid.transform;
			Transform keeper = null;
			int keeperIndex = 0;
			int i = 0;

			foreach(Transform banner in bannerList) {
				float xPos = banner.localPosition.x + bannerListPanel.localPosition.x;
				if(Mathf.Abs(xPos) > bannerGrid.cellWidth * 1.5f) {
					i += 1;
					continue;
				}

				if(!keeper) {
					keeper = banner;
					keeperIndex = i;
				} else {
					float keeperDist = keeper.localPosition.x + bannerListPanel.localPosition.x;
					if(Mathf.Abs(xPos) < Mathf.Abs(keeperDist)) {
						keeper = banner;
						keeperIndex = i;
					}
				}

				if(Mathf.Abs(xPos) < bannerGrid.cellWidth * 0.5f) {
					break;
				}
				i += 1;
			}

			// If no banner is close, an overshoot past the start picks the first banner and one
			// past the end picks the last. Otherwise the index stays 0.
			if(!keeper) {
				Debug.LogError("bannerScroll not moving ");
				if(bannerListPanel.localPosition.x > 0f) {
					keeperIndex = 0;
				} else if(bannerListPanel.localPosition.x < bannerListLength) {
					keeperIndex = bannerList.Count - 1;
				}

				Debug.Log("index = " + keeperIndex);
				keeper = bannerList[keeperIndex];
			}

			// Clears any running slide or auto-scroll so only one move runs.
			StopAllCoroutines();

			viewIndex = keeperIndex;
			StartCoroutine("MoveViewArea", new Vector3(-keeper.localPosition.x, keeper.localPosition.y, 0));
		}

		/// <summary>
		/// Each frame moves the panel a fixed fraction toward the target until within 1 unit, then
		/// sets it exactly. When scrolling is enabled it then restarts the auto-scroll timer, which
		/// keeps the carousel cycling.
		/// </summary>
		private IEnumerator MoveViewArea(Vector3 targetPosition)
		{
			PointerUpdate(viewIndex);

			bool onViewArea = false;
			while(!onViewArea) {
				yield return null;

				bannerListPanel.localPosition = new Vector3(Interpolate(bannerListPanel.localPosition.x, targetPosition.x, InformationConfig.InterpolateRate), bannerListPanel.localPosition.y, bannerListPanel.localPosition.z);
				if(Mathf.Abs(targetPosition.x - bannerListPanel.localPosition.x) < 1f) {
					onViewArea = true;
				}
			}

			bannerListPanel.localPosition = new Vector3(targetPosition.x, bannerListPanel.localPosition.y, bannerListPanel.localPosition.z);

			if(scroll) {
				StartCoroutine("AutoScrollAtRegularTimeInterval");
			}
		}

		// 線形補間
		public float Interpolate(float value, float targetValue, float rate)
		{
			// The rate is clamped to 0–1. For example, value 0, target −300 and rate 0.2 give −60.
			if(rate > 1f) {
				rate = 1f;
			} else if(rate < 0f) {
				rate = 0f;
			}

			return value * (1f - rate) + targetValue * rate;
		}

		// ポインター管理
		public void PointerUpdate(int setIndex)
		{
			// Highlights the pointer at setIndex and greys the others, assigning a sprite name
			// only when it changes. An index out of range leaves every dot grey.
			int i = 0;
			foreach(Transform pointer in pointerList) {
				UISprite pointerSprite = pointer.GetComponent<UISprite>();
				if (i == setIndex && !pointerSprite.spriteName.Equals("BannerPoint")) {
					pointerSprite.spriteName = "BannerPoint";
				} else if (i != setIndex && !pointerSprite.spriteName.Equals("BannerPointGray")) {
					pointerSprite.spriteName = "BannerPointGray";
				}
				i++;
			}
		}

		// 一段
		private IEnumerator AutoScrollAtRegularTimeInterval()
		{
			// After the interval, advances to the next banner and wraps to 0 past the last one.
			yield return new WaitForSeconds(InformationConfig.ScrollInterval);

			// ビューエリアを更新
			viewIndex++;
			if(viewIndex >= bannerList.Count || viewIndex < 0) {
				viewIndex = 0;
			}

			StopAllCoroutines();
			StartCoroutine("MoveViewArea", new Vector3(-bannerList[viewIndex].localPosition.x, bannerList[viewIndex].localPosition.y, 0));
		}

		/// <summary>
		/// Raises the banner event.
		/// </summary>
		/// <param name="currentBannerData">Current banner data.</param>
		public void OnBanner(IDictionary currentBannerData)
		{
			// A missing or empty link URL is ignored; otherwise the controller opens it in a web
			// view.
			string bannerURL = currentBannerData[InformationConfig.KeyOnBannerURL] != null ? Convert.ToString(currentBannerData[InformationConfig.KeyOnBannerURL]) : string.Empty;
			if(bannerURL.Equals(string.Empty)) {
				return;
			}

			controller.SendMessage("OpenWebView", bannerURL);
		}
	}
}
