/*
 * Drives the information popup: it builds the popup and tab panel, then requests a page of entries
 * through InformationDataAccess. When the response arrives, it fills the scroll list with a
 * header, one row per entry and a pager footer, then updates the tab badges. Paging takes two
 * steps: setPage records the wanted page and ChangePage requests it, while pageIndex only catches
 * up once a response is shown. Tapping an entry calls SendRequestInformationDetail, which keeps
 * the tapped data in viewDetailData until CallBackInformationDetail uses it to fill a separate
 * popup.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Information {
	public class InformationController : MonoBehaviour {

		[SerializeField]
		private InformationDataAccess	dataAccess;

		private GameObject				informationPopUp;
		private Transform				informationPanel;
		private Transform				informationList;

		private readonly string NameTabList		= "TabList";
		private readonly string NameNoticeTab	= "NoticeTab";
		private readonly string NameUpdateTab	= "UpdateTab";
		private readonly string NameBugTab		= "BugTab";
		private readonly string NameTabBackground = "TabBackground";
		private Transform		tabList;
		private GameObject		anchor;

		private Transform		noticeTab;
		private Transform		noticeTabBackground;
		private ExclamationMark	noticeTabBatch;
		private Transform		updateTab;
		private Transform		updateTabBackground;
		private ExclamationMark	updateTabBatch;
		private Transform		bugTab;
		private Transform		bugTabBackground;
		private ExclamationMark	bugTabBatch;
		private InformationConfig.TabState tabState;

		private GameObject		webViewPopUp;
		private UIDraggablePanel draggablePanel;
		private GameObject		detailPopUp;

		/// <summary>
		/// pageIndex is the zero-based page on screen and nextPageIndex is the one asked for. They
		/// differ from a setPage call until a list response copies nextPageIndex into pageIndex.
		/// </summary>
		private int				pageIndex;
		private int				nextPageIndex;
		private int				maxPage;
		/// <summary>
		/// Data of the last tapped entry, kept for CallBackInformationDetail. It must be a
		/// Dictionary&lt;string, object&gt;, because that method copies it with a cast.
		/// </summary>
		private IDictionary		viewDetailData;

		private GameObject		headerObject;
		private GameObject		footerObject;

		/// <summary>
		/// Prefabs are loaded once and cached. resourceDetail is loaded only when a list with
		/// entries arrives, and the detail popup reuses it.
		/// </summary>
		private UnityEngine.Object resourceHeader;
		private UnityEngine.Object resourceDetail;
		private UnityEngine.Object resourceFooter;

		private void Awake(){
			anchor = GameObject.Find("Anchor");
			if(dataAccess == null){
				dataAccess = gameObject.GetComponent<InformationDataAccess>();
			}
		}

		/// <summary>
		/// The popup shell is created once and reused, but a fresh panel is instantiated on every
		/// call and handed to the popup. Tab buttons are wired by method name, and then the notice
		/// tab is requested.
		/// </summary>
		public void OnNews(){
			if(informationPopUp == null){
				informationPopUp = Instantiate(Resources.Load(InformationConfig.ResourcePortalPopUp)) as GameObject;
				Transform popUpTransform = informationPopUp.transform;
				popUpTransform.parent = anchor.transform;
				popUpTransform.localScale = Vector3.one;
				// Placed at z -100; the web view and detail popups use -150 and -200.
				popUpTransform.localPosition = new Vector3(0, 0, -100);
			}
			informationPopUp.SendMessage("CloseButtonCreate");

			Transform informationCloseButton = informationPopUp.transform.FindChild("CloseButton");
			informationCloseButton.GetComponent<UIButtonMessage>().target = gameObject;
			informationCloseButton.GetComponent<UIButtonMessage>().functionName = "CloseInformation";
			GameObject instance = Instantiate(Resources.Load(InformationConfig.ResourceInformationPanel)) as GameObject;
			informationPanel = instance.transform;
			informationPopUp.SendMessage("PUGameObject", informationPanel.gameObject);
			informationPopUp.SendMessage("Active", true);

			tabList = informationPanel.FindChild(NameTabList);
			noticeTab = tabList.FindChild(NameNoticeTab);
			UIButtonMessage message = noticeTab.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnNoticeTab";
			updateTab = tabList.FindChild(NameUpdateTab);
			message = updateTab.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnUpdateTab";
			bugTab = tabList.FindChild(NameBugTab);
			message = bugTab.GetComponent<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "OnBugTab";

			// Expects the entry list under the panel's first child.
			informationList = informationPanel.GetChild(0).FindChild(InformationConfig.NameInfoList);

			OnNoticeTab();
		}

		/// <summary>
		/// Each tab handler sets both page indexes to 0 and requests page 0 of its tab. The tab
		/// highlight changes only when the response arrives.
		/// </summary>
		public void OnNoticeTab(){
			tabState = InformationConfig.TabState.Notice;
			pageIndex = 0;
			nextPageIndex = 0;
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add(InformationConfig.KeyTabType, (int)tabState);
			sendData.Add(InformationConfig.KeyPage, pageIndex);
			SendRquestInformationList(sendData);
		}
		
		public void OnUpdateTab(){
			tabState = InformationConfig.TabState.Update;
			pageIndex = 0;
			nextPageIndex = 0;
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add(InformationConfig.KeyTabType, (int)tabState);
			sendData.Add(InformationConfig.KeyPage, pageIndex);
			SendRquestInformationList(sendData);
		}

		public void OnBugTab(){
			tabState = InformationConfig.TabState.Bug;
			pageIndex = 0;
			nextPageIndex = 0;
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add(InformationConfig.KeyTabType, (int)tabState);
			sendData.Add(InformationConfig.KeyPage, pageIndex);
			SendRquestInformationList(sendData);
		}

		/// <summary>
		/// Does nothing unless setPage has picked a page different from the one shown.
		/// </summary>
		public void ChangePage(){
			if(pageIndex == nextPageIndex){
				return;
			}
			IDictionary sendData = new Dictionary<string, object>();
			sendData.Add(InformationConfig.KeyTabType, (int)tabState);
			sendData.Add(InformationConfig.KeyPage, nextPageIndex);
			SendRquestInformationList(sendData);
		}

		/// <summary>
		/// Takes a one-based page number. With maxPage 2 (three pages), 3 becomes index 2, while 0
		/// or 4 are ignored.
		/// </summary>
		public void setPage(int nextIndex){
			if(nextIndex <= 0 || maxPage < (nextIndex - 1)){
				return;
			}
			nextPageIndex = nextIndex -1;
		}

		/// <summary>
		/// Shared by every list request. It clears old rows, puts the scroll view back at its start
		/// and turns off any running spring, so the spring cannot pull the panel away from that
		/// position.
		/// </summary>
		private void SendRquestInformationList(IDictionary sendData){
			// Stops coroutines this component started, such as the header's InitHeader. The list
			// callback runs on dataAccess and is not stopped here.
			StopAllCoroutines();
			DeleteList(informationList);
			if(draggablePanel == null){
				draggablePanel = informationPanel.GetComponentInChildren<UIDraggablePanel>();
			}
			draggablePanel.transform.GetComponent<UIPanel>().clipRange = InformationConfig.OffsetScrollView;
			draggablePanel.transform.localPosition = InformationConfig.OffsetScrollPanelPosition;
			SpringPanel draggablePanelSpring = draggablePanel.GetComponent<SpringPanel>();
			if(draggablePanelSpring	!= null){
				draggablePanelSpring.enabled = false;
			}
			dataAccess.ApiStart(InformationConfig.ApiGetInformation, sendData, this);
		}
		/// <summary>
		/// The selected tab shows its background and has its collider disabled, so it cannot be
		/// tapped again; the other tabs are set back. Tab and background transforms are looked up
		/// on first use.
		/// </summary>
		private void SwitchingTab(InformationConfig.TabState onTab){
			if(tabList == null){
				tabList = informationPanel.FindChild(NameTabList);
			}
			if(noticeTabBackground == null){
				noticeTab = tabList.FindChild(NameNoticeTab);
				noticeTabBackground = noticeTab.FindChild(NameTabBackground);
			}
			if(updateTabBackground == null){
				updateTab = tabList.FindChild(NameUpdateTab);
				updateTabBackground = updateTab.FindChild(NameTabBackground);
			}
			if(bugTabBackground == null){
				bugTab = tabList.FindChild(NameBugTab);
				bugTabBackground = bugTab.FindChild(NameTabBackground);
			}
			if(onTab == InformationConfig.TabState.Notice && noticeTab != null){
				noticeTab.GetComponent<BoxCollider>().enabled = false;
				noticeTabBackground.gameObject.SetActive(true);
			}else if(noticeTab != null){
				noticeTab.GetComponent<BoxCollider>().enabled = true;
				noticeTabBackground.gameObject.SetActive(false);
			}
			if(onTab == InformationConfig.TabState.Update && updateTab != null){
				updateTab.GetComponent<BoxCollider>().enabled = false;
				updateTabBackground.gameObject.SetActive(true);
			}else if(updateTab != null){
				updateTab.GetComponent<BoxCollider>().enabled = true;
				updateTabBackground.gameObject.SetActive(false);
			}
			if(onTab == InformationConfig.TabState.Bug && bugTab != null){
				bugTab.GetComponent<BoxCollider>().enabled = false;
				bugTabBackground.gameObject.SetActive(true);
			}else if(bugTab != null){
				bugTab.GetComponent<BoxCollider>().enabled = true;
				bugTabBackground.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Destroy takes effect after the frame, so walking the children while destroying them is
		/// not disturbed. Children named exactly like the header or footer are kept.
		/// </summary>
		private void DeleteList(Transform list){
			if(list == null || list.childCount <= 0){
				return;
			}
			foreach(Transform child in list){
				if(!InformationConfig.NameHeader.Equals(child.name) 
				   && !InformationConfig.NameFooter.Equals(child.name)){
					Destroy(child.gameObject);
				}
			}
		}

		/// <summary>
		/// True when the key is missing or maps to null.
		/// </summary>
		private bool IsEmpty(IDictionary data, string key){
			if(data.Contains(key) && data[key] != null){
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs as a coroutine on dataAccess. The header and footer are created once and reused,
		/// while the rows are rebuilt from each response.
		/// </summary>
		public IEnumerator CallBackInformationList(IDictionary receiveData){
			SwitchingTab(tabState);
			if(informationList == null){
				informationList = draggablePanel.transform.GetChild(0);
			}

			if(resourceHeader == null){
				resourceHeader = Resources.Load(InformationConfig.ResourceInformationHeader);
			}
			if(headerObject == null){
				headerObject = Instantiate(resourceHeader) as GameObject;
				headerObject.transform.parent = informationList;
				headerObject.transform.localPosition = Vector3.zero;
				headerObject.transform.localScale = Vector3.one;
			}
			IList headerBannerList = IsEmpty(receiveData, InformationConfig.KeyHeaderBannerList)
				? null : (IList)receiveData[InformationConfig.KeyHeaderBannerList];
			// Stops the header's earlier coroutines before starting InitHeader with the new
			// banners, which may be null.
			headerObject.GetComponent<InformationHeaderController>().StopAllCoroutines();
			StartCoroutine(headerObject
			               .GetComponent<InformationHeaderController>().InitHeader(
				headerBannerList, this, draggablePanel, tabState)
			);
			if(!IsEmpty(receiveData, InformationConfig.KeyInformationList)
			    && receiveData[InformationConfig.KeyInformationList] is IList){
				IList informationDataList = (IList)receiveData[InformationConfig.KeyInformationList];
				if(informationDataList != null && informationDataList.Count > 0){
					if(resourceDetail == null){
						resourceDetail = Resources.Load(InformationConfig.ResourceInfomationDetail);
					}
					string sortNumber = string.Empty;
					int countUp = 1;
					foreach(IDictionary infoData in informationDataList){
						// Pauses one frame before the tenth row only, so rows from the tenth
						// onward are created a frame later.
						if(countUp == 10){
							yield return null;
						}
						GameObject detailInstance = Instantiate(resourceDetail) as GameObject;
						detailInstance.transform.parent = informationList;
						detailInstance.transform.localScale = Vector3.one;
						// Placed far off until the table repositions it.
						detailInstance.transform.localPosition = new Vector3(0, 1000, 0);
						// Two-digit prefix: entry 1 becomes 01_Information and entry 12 becomes
						// 12_Information.
						if(countUp < 10){
							sortNumber = "0" + countUp.ToString();
						}else{
							sortNumber = countUp.ToString();
						}
						sortNumber += "_";
						detailInstance.name = sortNumber + InformationConfig.NameInformation;
						InformationDetail infoDetail = detailInstance.GetComponent<InformationDetail>();
						infoDetail.InitInformation(
							infoData, draggablePanel, this, InformationConfig.DetailType.LIST);
						countUp++;
					}
				}
			}

			if(resourceFooter == null){
				resourceFooter = Resources.Load(InformationConfig.ResourceInformationFooter);
			}
			if(footerObject == null){
				footerObject = Instantiate(resourceFooter) as GameObject;
				footerObject.transform.parent = informationList;
				footerObject.transform.localPosition = Vector3.zero;
				footerObject.transform.localScale = Vector3.one;
			}
			InformationFooter infoFooter = footerObject.GetComponent<InformationFooter>();
			
			infoFooter.InitFooter(this,	"ChangePage");
			// A missing, null or negative max_page gives a single page.
			if(!IsEmpty(receiveData, InformationConfig.KeyMaxPage)){
				maxPage = Convert.ToInt32(receiveData[InformationConfig.KeyMaxPage]);
				if(maxPage < 0){
					maxPage = 0;
				}
			}else{
				maxPage = 0;
			}
			// The requested page becomes the shown page only here, after the response arrives. The
			// footer receives one-based numbers.
			pageIndex = nextPageIndex;
			infoFooter.SetPage(pageIndex + 1, maxPage + 1);

			informationList.GetComponent<InformationTable>().repositionNow = true;
			if(headerBannerList != null && headerBannerList.Count > 0){
				informationList.localPosition = new Vector3(
					informationList.localPosition.x,
					InformationConfig.isHeaderBannerGridPositionY,
					informationList.localPosition.z);
			}else{
				informationList.localPosition = new Vector3(
					informationList.localPosition.x,
					InformationConfig.noneHeaderBannerGridPositionY,
					informationList.localPosition.z);
			}

			// Update Batch
			// Notice New Batch
			if(noticeTabBatch == null){
				// Each badge is found under its tab on first use. A true flag starts its
				// animation; a missing or false flag stops it.
				noticeTabBatch = noticeTab.FindChild(InformationConfig.NameBatch).GetComponent<ExclamationMark>();
			}
			if(!IsEmpty(receiveData, InformationConfig.KeyNewNoticeFlag)
			   && Convert.ToBoolean(receiveData[InformationConfig.KeyNewNoticeFlag])){
				noticeTabBatch.AnimationStart();
			}else{
				noticeTabBatch.AnimationStop();
			}

			// Bug New Batch
			if(bugTabBatch == null){
				bugTabBatch = bugTab.FindChild(InformationConfig.NameBatch).GetComponent<ExclamationMark>();
			}
			if(!IsEmpty(receiveData, InformationConfig.KeyNewTroubleFlag)
			   && Convert.ToBoolean(receiveData[InformationConfig.KeyNewTroubleFlag])){
				bugTabBatch.AnimationStart();
			}else{
				bugTabBatch.AnimationStop();
			}

			// Update New Batch
			if(updateTabBatch == null){
				updateTabBatch = updateTab.FindChild(InformationConfig.NameBatch).GetComponent<ExclamationMark>();
			}
			if(!IsEmpty(receiveData, InformationConfig.KeyNewUpdateFlag)
			   && Convert.ToBoolean(receiveData[InformationConfig.KeyNewUpdateFlag])){
				updateTabBatch.AnimationStart();
			}else{
				updateTabBatch.AnimationStop();
			}
		}

		/// <summary>
		/// Reuses one web view popup, created on first use.
		/// </summary>
		public void OpenWebView(string url){
			if(webViewPopUp == null){
				webViewPopUp = Instantiate(Resources.Load("Prefab/PopUpWindowNGUI")) as GameObject;
				webViewPopUp.transform.parent = anchor.transform;
				webViewPopUp.transform.localPosition = new Vector3(0, 0, -150);
				webViewPopUp.transform.localScale = Vector3.one;
				webViewPopUp.SendMessage("SetSize", "xlarge");
			}
			webViewPopUp.SendMessage("PUWebview", url);
			webViewPopUp.SendMessage("Active", true);
		}

		/// <summary>
		/// Keeps the tapped data for the response handler. A null entry or a missing or negative id
		/// sends no request.
		/// </summary>
		public void SendRequestInformationDetail(IDictionary tapInfo){
			if(tapInfo == null){
				return;
			}

			viewDetailData = tapInfo;
			int infomationId = -1;
			if(viewDetailData != null && !IsEmpty(viewDetailData, InformationConfig.KeyInformationId)){
				infomationId = Convert.ToInt32(viewDetailData[InformationConfig.KeyInformationId]);
			}

			if(infomationId < 0){
				return;
			}
			IDictionary reqData = new Dictionary<string, object>();
			reqData.Add(InformationConfig.KeyInformationId, infomationId);
			dataAccess.ApiStart(InformationConfig.ApiInformationDetail, reqData, this);
		}

		/// <summary>
		/// Shows nothing if the detail text is missing or empty.
		/// </summary>
		public IEnumerator CallBackInformationDetail(IDictionary receiveData){
			string detailText = string.Empty;
			if(!IsEmpty(receiveData, InformationConfig.KeyDetailText)){
				detailText = Convert.ToString(receiveData[InformationConfig.KeyDetailText]);
				if(detailText.Equals(string.Empty)){
					yield break;
				}
			}else{
				yield break;
			}

			if(detailPopUp == null){
				detailPopUp = Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI")) as GameObject;
				detailPopUp.transform.parent = anchor.transform;
				detailPopUp.transform.localScale = Vector3.one;
				detailPopUp.transform.localPosition = new Vector3(0, 0, -200);
			}
			detailPopUp.SendMessage("CloseButtonCreate");
			detailPopUp.SendMessage("SetSize", "xlarge");
			
			// Information Detail Panel 初期化
			GameObject detailPanel = Instantiate(Resources.Load(InformationConfig.ResourceDetailPopUp)) as GameObject;
			detailPopUp.SendMessage("PUGameObject", detailPanel);
			UIDraggablePanel detailDraggablePanel = detailPanel.transform.GetChild(0).GetComponent<UIDraggablePanel>();
			// Copies the tapped entry so the overrides below do not alter the list row's data.
			// Link type 0 is NO_LINK, so the popup entry has no link.
			IDictionary detailData = new Dictionary<string, object>((Dictionary<string, object>)viewDetailData);

			detailData[InformationConfig.KeyDetailText] = "[5c4a54]" + detailText;
			detailData[InformationConfig.KeyBannerLinkType] = 0;

			Transform table = detailDraggablePanel.transform.GetChild(0);
			// Uses the row prefab cached by the list callback.
			GameObject detail = Instantiate(resourceDetail) as GameObject;
			detail.transform.parent = table;
			detail.transform.localScale = Vector3.one;
			detail.transform.localPosition = Vector3.zero;
			InformationDetail infoDetail = detail.GetComponent<InformationDetail>();
			infoDetail.InitInformation(
				detailData, detailDraggablePanel, this, InformationConfig.DetailType.INDIVIDUAL);
			detailPopUp.SendMessage("Active", true);

			// Waits one frame so the new row is set up before the table repositions.
			yield return null;
			table.GetComponent<InformationTable>().repositionNow = true;
		}

		/// <summary>
		/// On the landing scene, also sends DisplayPortalDone to this object's components.
		/// </summary>
		public void CloseInformation(){
			StopAllCoroutines();
			informationPopUp.SendMessage("Close");
			if(Application.loadedLevel == (int)NS_SCENE.LANDING){
				SendMessage("DisplayPortalDone", gameObject);
			}
		}
	}
}
