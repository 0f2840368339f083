/*
 * Drives a character's illustration collection screen: Awake reads the character id, name and
 * starting category from CollectionIllustManager, and Start prefixes the page title with the name
 * and makes the first request. GetAPIData_core sends the character id, category and page through a
 * DataTranceiver clone and waits for the reply. On success it builds the category tabs once and
 * highlights the current one. It then downloads voice files for owned illustrations one at a time,
 * hands the list to the illustration controller, and sets up the pager. Tab buttons and the pager
 * feed tabState and pageIndex back into that same request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionIllustListController : MonoBehaviour
{
	/// <summary>
	/// タブ
	/// </summary>
	private class Tab
	{
		public UIButtonMessage button;

		public UISprite background;

		public UILabel label;

		/// <summary>
		/// 図鑑タイプ
		///     1:通常４タブ
		///     2:フェス限１つ
		/// </summary>
		public int categorynum = (int)SelectCategoryType.DEFAULT;
	}

	/// <summary>
	/// 図鑑カテゴリタイプ
	/// </summary>
	public enum SelectCategoryType
	{
		/// <summary>
		/// 通常4タブ（コレクションタブ）
		/// </summary>
		DEFAULT = 1,
		/// <summary>
		/// フェス限1つ（フェス限タブ）
		/// </summary>
		DALSANIX = 2,

	}

	/// <summary>
	/// 非選択
	/// </summary>
	private const string SpriteNameGray = "BtnFriendBaseG";

	/// <summary>
	/// 選択中
	/// </summary>
	private const string SpriteNameActive = "BtnFriendBase";

	/// <summary>
	/// Audio file name value that makes VoiceDownload skip an entry, just like an empty or missing
	/// name.
	/// </summary>
	private const string UNKNOWN = "UNKNOWN";

	/// <summary>
	/// max_pageキー
	/// </summary>
	private const string KEY_MAX_PAGE = "max_page";

	/// <summary>
	/// タブボタンのパス
	/// </summary>
	private const string PATH_TAB_BUTTON = "CollectionStory/Button";
	
	/// <summary>
	/// Category sent as category_type. Awake sets it from manager.startSelectTab, using DEFAULT
	/// when that is zero, and OnTabButton changes it. Its string form is also the name of the tab
	/// to highlight.
	/// </summary>
	private int tabState = (int)SelectCategoryType.DEFAULT;

	/// <summary>
	/// 図鑑メインタブのID
	/// </summary>
	private const int MAIN_TAB_CATEGORY = (int)SelectCategoryType.DEFAULT;

	/// <summary>
	/// 図鑑イベントタブのID
	/// </summary>
	private const int EVENT_TAB_CATEGORY = (int)SelectCategoryType.DALSANIX;
	
	public Color OnColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	public Color OffColor = new Color(0.847f, 0.847f, 0.847f, 1.0f);

	public GameObject DataTranceiverPref;

	public string callApi = "illust_collection_list_api";

	/// <summary>
	/// Exists only while a request is pending. When it already exists, GetAPIData_core skips
	/// sending and reads the clone's received data instead.
	/// </summary>
	private GameObject DataTranceiverPrefClone;

	private bool start_tranceiving_flag;

	private bool end_tranceiving_flag;

	private GameObject voiceAudioFileManager;

	[SerializeField]
	private CollectionIllustList_IllustController listController;

	[SerializeField]
	private Pager pager;

	[SerializeField]
	private GameObject addTabObj;

	private CollectionIllustManager manager;

	private GameObject collectionIllustManager;

	/// <summary>
	/// Keyed by the category codes from the response's "tabs" dictionary; empty until SetTabs runs.
	/// </summary>
	private IDictionary<int, Tab> TabsPool;

	[SerializeField]
	private GameObject tabScrollBar;

	[SerializeField]
	private UIDraggablePanel tabDraggablePanel;

	/// <summary>
	/// Last zero-based page index; the pager is given maxPage + 1 pages.
	/// </summary>
	private int maxPage;

	/// <summary>
	/// Zero-based page sent to the server; reset to 0 on a tab change and set by setPage.
	/// </summary>
	private int pageIndex;

	private UISprite BgArrowSprite;

	private UISprite TabButtonMainSprite;

	private UILabel TabButtonMainLabel;

	private BoxCollider TabButtonMainCollider;

	private UISprite TabButtonDalsanixSprite;

	private UILabel TabButtonDalsanixLabel;

	private BoxCollider TabButtonDalsanixCollider;

	private UISprite TabButtonCardSprite;

	private UILabel TabButtonCardLabel;

	private BoxCollider TabButtonCardCollider;

	private int m_chara_id;

	private string charaName;
	
	private int selectTab;
	
	private void Awake()
	{
		collectionIllustManager = GameObject.Find("CollectionIllustManager");
		manager = collectionIllustManager.GetComponent<CollectionIllustManager>();
		voiceAudioFileManager = GameObject.Find("VoiceAudioFileManager");
		TabsPool = new Dictionary<int, Tab>();
		if (collectionIllustManager != null)
		{
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(7);
		}
		if (null == listController)
		{
			listController = GameObject.Find("CollectionIllustList").GetComponent<CollectionIllustList_IllustController>();
		}
		m_chara_id = manager.mCharaId;
		charaName = manager.charaName;
		// A startSelectTab of 0 is treated as no preference.
		tabState = (manager.startSelectTab != 0) ? manager.startSelectTab : ((int)SelectCategoryType.DEFAULT);
	}

	private IEnumerator Start()
	{
		UILabel label = GameObject.Find("PageTitleLabel").GetComponent<UILabel>();
		label.text = charaName + label.text;
		yield return StartCoroutine(GetAPIData());
	}

	/// <summary>
	/// The chosen tab is made non-clickable and drawn active, and every other tab is made clickable
	/// and drawn gray.
	/// </summary>
	private void SwitchTab(int selectTab)
	{
		foreach (KeyValuePair<int, Tab> item in TabsPool)
		{
			if (selectTab == item.Key)
			{
				UnableTabButton(item.Value.button, item.Value.background, item.Value.label);
			}
			else
			{
				EnableTabButton(item.Value.button, item.Value.background, item.Value.label);
			}
		}
	}

	/// <summary>
	/// Turning off the button, scale and sound components keeps the current tab from being tapped
	/// again and resending the same request.
	/// </summary>
	private void UnableTabButton(UIButtonMessage button, UISprite buttonBackground, UILabel buttonLabel)
	{
		button.enabled = false;
		button.GetComponent<UIButtonScale>().enabled = false;
		button.GetComponent<UIButtonSound>().enabled = false;
		buttonBackground.spriteName = SpriteNameActive;
		buttonLabel.effectColor = new Color(0.95f, 0.29f, 0.43f, 1f);
	}

	private void EnableTabButton(UIButtonMessage button, UISprite buttonBackground, UILabel buttonLabel)
	{
		button.enabled = true;
		button.GetComponent<UIButtonScale>().enabled = true;
		button.GetComponent<UIButtonSound>().enabled = true;
		buttonBackground.spriteName = SpriteNameGray;
		buttonLabel.effectColor = new Color(0.61f, 0.61f, 0.61f, 1f);
	}

	/// <summary>
	/// SetTabs names each tab object after its category key, so parsing the name gives back the
	/// TabsPool key. Returning to page 0 makes a new category start on its first page.
	/// </summary>
	public IEnumerator OnTabButton(GameObject touchObj)
	{
		Tab t = TabsPool[Convert.ToInt32(touchObj.name)];
		tabState = t.categorynum;
		pageIndex = 0;
		yield return StartCoroutine(GetAPIData());
	}

	public IEnumerator GetAPIData()
	{
		yield return StartCoroutine(GetAPIData_core());
	}

	public IEnumerator GetAPIData_core()
	{
		if (!DataTranceiverPrefClone)
		{
			DataTranceiverPrefClone = UnityEngine.Object.Instantiate(DataTranceiverPref);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			// A negative page is clamped to 0 before sending.
			if (pageIndex < 0)
			{
				pageIndex = 0;
			}
			IDictionary send_data_arr = new Dictionary<string, object>();
			send_data_arr["m_chara_id"] = m_chara_id;
			send_data_arr["category_type"] = tabState;
			send_data_arr["page"] = pageIndex;
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
			// Polls once per frame until the transceiver reports completion.
			while (!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
			{
				yield return null;
			}
		}

		IDictionary receive_data_arr = DataTranceiverPrefClone ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
		if (receive_data_arr != null)
		{
			if ((bool)receive_data_arr["result"])
			{
				// Destroying the clone on success lets the next call create and send a fresh
				// request.
				UnityEngine.Object.Destroy(DataTranceiverPrefClone);
				// The manager's flag ensures tabs are generated only once, so later page or tab
				// requests reuse TabsPool.
				if (!manager.tabGenerateFlg)
				{
					SetTabs(receive_data_arr);
					manager.tabGenerateFlg = true;
				}
				GameObject startSelectTabObj = addTabObj.transform.FindChild(Convert.ToString(tabState)).gameObject;
				KeyValuePair<int, Tab> firsttab = TabsPool.First();
				Transform buttonGrid = firsttab.Value.button.transform.parent;
				UIPanel panel = buttonGrid.parent.GetComponent<UIPanel>();
				int activeCount = 0;
				foreach (Transform child in buttonGrid)
				{
					if (child.gameObject.activeSelf)
					{
						activeCount++;
					}
				}
				// Content height is the active rows times cellHeight plus both soft-clip margins;
				// for example, 5 rows of 60 with softness 4 give 308, and against a clip height of
				// 200 the scrollable range is 108. The selected tab's offset is capped at that
				// range.
				float height = (float)activeCount * buttonGrid.GetComponent<UIGrid>().cellHeight + panel.clipSoftness.y * 2f;
				float moveArea = height - panel.clipRange.w;
				float moveLength = ScrollTab(tabState);
				if (moveArea < moveLength)
				{
					moveLength = moveArea;
				}
				SwitchTab(tabState);
				// Without an illustration list, the frame, illustration, scroll and scrollbar
				// objects are destroyed.
				if (receive_data_arr["illust_list"] != null)
				{
					IList illust_list = (IList)receive_data_arr["illust_list"];
					VoiceAudioFileManager vmanager = voiceAudioFileManager.GetComponent<VoiceAudioFileManager>();
					// Voice files are fetched before the panels are built.
					yield return StartCoroutine(VoiceDownload(illust_list, m_chara_id, vmanager));
					PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
					PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));
					yield return StartCoroutine(GameObject.Find("CollectionIllustList").GetComponent<CollectionIllustList_IllustController>().CreateIllustPanel(tabState, illust_list));
					yield return StartCoroutine(GameObject.Find("CollectionIllustList").GetComponent<CollectionIllustList_IllustController>().SetIllustList(illust_list, m_chara_id, tabState));
				}
				else
				{
					if (GameObject.Find("FramePanels") != null)
					{
						UnityEngine.Object.Destroy(GameObject.Find("FramePanels").gameObject);
					}
					if (GameObject.Find("IllustPanels") != null)
					{
						UnityEngine.Object.Destroy(GameObject.Find("IllustPanels").gameObject);
					}
					if (GameObject.Find("IllustScroll") != null)
					{
						UnityEngine.Object.Destroy(GameObject.Find("IllustScroll").gameObject);
					}
					if (GameObject.Find("ScrollBar") != null)
					{
						UnityEngine.Object.Destroy(GameObject.Find("ScrollBar").gameObject);
					}
				}

				// When max_page is absent, the previous maxPage is kept.
				if (!Helper.IsEmpty(receive_data_arr, KEY_MAX_PAGE))
				{
					maxPage = Convert.ToInt32(receive_data_arr[KEY_MAX_PAGE]);
				}
				if (maxPage < 0)
				{
					maxPage = 0;
				}
				// The pager counts from 1: maxPage 2 with pageIndex 0 shows page 1 of 3. With
				// maxPage 0, the pager is hidden.
				if (maxPage != 0)
				{
					if (!pager.gameObject.activeSelf)
					{
						pager.gameObject.SetActive(true);
					}
					pager.SendMessage("setMaxPage", maxPage + 1);
					pager.SendMessage("setCurrentPage", pageIndex + 1);
					pager.SendMessage("setPagerInfo");
				}
				else
				{
					pager.gameObject.SetActive(false);
				}
			}
			else
			{
				// On failure the clone is still destroyed, so a later call can retry.
				Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);
				UnityEngine.Object.Destroy(DataTranceiverPrefClone);
			}
			receive_data_arr = null;
		}
		yield return null;
	}
	
	/// <summary>
	/// Vertical distance from the first tab in TabsPool to the target tab, positive when the target
	/// sits lower. An unknown targetState throws KeyNotFoundException.
	/// </summary>
	private float ScrollTab(int targetState)
	{
		return TabsPool.First().Value.button.transform.localPosition.y - TabsPool[targetState].button.transform.localPosition.y;
	}
	
	/// <summary>
	/// Each key of the response's "tabs" dictionary becomes a tab button under addTabObj: named
	/// with the key, labeled with its value, and wired to send OnTabButton to this object.
	/// </summary>
	private void SetTabs(IDictionary receiveData)
	{
		IDictionary dictionary = new Dictionary<int, string>();
		dictionary = (IDictionary)receiveData["tabs"];

		foreach (object key in dictionary.Keys)
		{
			int typecode = Convert.ToInt16(key);
			GameObject tab = UnityEngine.Object.Instantiate(Resources.Load(PATH_TAB_BUTTON), Vector3.zero, Quaternion.identity) as GameObject;
			tab.transform.parent = addTabObj.transform;
			tab.transform.localScale = new Vector3(1f, 1f, 1f);
			tab.transform.localPosition = new Vector3(0f, 0f, -30f);
			tab.name = Convert.ToString(key);
			tab.GetComponent<UIButtonMessage>().target = base.gameObject;
			tab.GetComponent<UIButtonMessage>().functionName = "OnTabButton";
			Tab t = new Tab();
			t.categorynum = typecode;
			t.background = tab.transform.FindChild("Background").GetComponent<UISprite>();
			t.label = tab.transform.FindChild("Label").GetComponent<UILabel>();
			t.button = tab.GetComponent<UIButtonMessage>();
			t.label.text = Convert.ToString(dictionary[key]);
			TabsPool[typecode] = t;
		}
		// Makes the grid lay out the new buttons.
		addTabObj.GetComponent<UIGrid>().repositionNow = true;
		// With fewer than 4 tabs, the scrollbar is hidden, dragging is disabled, and the panel's
		// parent is moved down 20 units.
		if (dictionary.Count < 4)
		{
			tabScrollBar.SetActive(false);
			tabDraggablePanel.enabled = false;
			tabDraggablePanel.transform.parent.localPosition = new Vector3(tabDraggablePanel.transform.parent.localPosition.x, tabDraggablePanel.transform.parent.localPosition.y - 20f, tabDraggablePanel.transform.parent.localPosition.z);
		}
	}

	/// <summary>
	/// Downloads one voice set per owned illustration, strictly in sequence. If at least one
	/// download started, it then tells the audio manager to load the files.
	/// </summary>
	private IEnumerator VoiceDownload(IList illust_list, int mCharaId, VoiceAudioFileManager manager)
	{
		if (illust_list != null)
		{
			int count = 0;
			int listCount = illust_list.Count;
			for (int i = 0; i < listCount; i++)
			{
				IDictionary illust_info = (IDictionary)illust_list[i];
				bool isHaving = Convert.ToBoolean(illust_info["is_having"]);
				// Skips entries that are not owned or whose file name is missing, empty or the
				// UNKNOWN marker.
				if (isHaving && !Helper.IsEmpty(illust_info, "01_audio_file_name") && Convert.ToString(illust_info["01_audio_file_name"]) != UNKNOWN && !string.IsNullOrEmpty(Convert.ToString(illust_info["01_audio_file_name"])))
				{
					// The flag is set before the download coroutine starts, and the loop below
					// waits for the audio manager to clear it.
					manager.downloadingFlag = true;
					string audioFileName01 = Convert.ToString(illust_info["01_audio_file_name"]);
					this.StartCoroutine(manager.GetAudioFileSet(audioFileName01, mCharaId));
					while (manager.downloadingFlag)
					{
						yield return null;
					}
					count++;
				}
			}
			if (count > 0)
			{
				manager.StartAudioFilesLoad();
			}
		}
	}

	/// <summary>
	/// Takes a one-based page and stores it zero-based; with maxPage 2, page 3 becomes index 2,
	/// while page 4 or 0 is ignored. It only stores the index; OnPager performs the fetch.
	/// </summary>
	public void setPage(int nextPage)
	{
		nextPage--;
		if (0 > nextPage || nextPage > maxPage)
		{
			return;
		}
		pageIndex = nextPage;
	}

	public IEnumerator OnPager()
	{
		yield return StartCoroutine(GetAPIData());
	}
}
