/*
 * Drives a collection screen that lays out illustrations two per scrolling panel, fills in owned
 * ones, and enlarges a tapped illustration to full screen with optional voice playback.
 * CreateIllustPanel first builds the scroll bar, the scroll list and the numbered panels.
 * SetIllustList then activates owned slots, loads their textures, and records a condition message
 * for each unowned slot and a voice file name for each entry. Tap handlers read that shared state.
 * IllustClick toggles between an enlarge path (SetPositionAndScale) and a restore path
 * (ResetPositionAndScale). Both paths hide or show the surrounding menus through references cached
 * in Awake and Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmoothMoves;

public class CollectionIllustList_IllustController : MonoBehaviour
{
		private CollectionIllustListController collectionIllustListController;
		
		private GameObject _objectFullStillPanel;
		private GameObject _objectStillBackButton;
		private GameObject _objectMessagePanel;
		private GameObject _objectVoiceIcon;
		private GameObject _objectCategoryButtonPanel;
		private GameObject _objectPageTitlePanel;
		private GameObject _objectStatusBarAndMenuBar;
	
		/// <summary>
		/// Cached because it is deactivated while a voice plays, and GameObject.Find cannot locate
		/// inactive objects, so a fresh lookup would fail when it has to be re-enabled.
		/// </summary>
		private GameObject _cloneSceneBGMObject;
		/// <summary>
		/// Temporary parent of the enlarged illustration, so it leaves the scroll grid while full
		/// screen.
		/// </summary>
		private GameObject _anchor;
		private float _alpha;
		private float _scale;
		/// <summary>
		/// Set by CreateIllustPanel: false only for selectType 1. When true, IllustClick looks the
		/// slot up by path under IllustScroll/Grid. When false, it uses the touched object directly
		/// and parses its name.
		/// </summary>
		private bool _tabFrag;
		
		private UIPanel _messageFramePanel;
		private UILabel _messageLabel;
		private string _errorMessage;
		
		/// <summary>
		/// True means the next IllustClick enlarges. False means it restores. It flips on every
		/// call.
		/// </summary>
		private bool _scailChangeFlag = true;
		private string _path;
		private float oldPositionX;
		private float oldPositionY;
		private float oldPositionZ;
		/// <summary>
		/// Starts true on each enlarge, so the first tap on the full-still panel hides the back
		/// button and message panel. Each later tap toggles them.
		/// </summary>
		private bool fullScreenFlag;
		/// <summary>
		/// True only while the enlarged illustration has a voice. ONFullStillPanel toggles the
		/// voice icon only in that case.
		/// </summary>
		private bool ignoreVoiceIconFlag;
		
		/// <summary>
		/// Created lazily on the first condition message, then reused for every later one.
		/// </summary>
		private GameObject popUpWindow;
		/// <summary>
		/// Original parent and local position of the tapped slot. They are saved only on the
		/// enlarge path, so a later restore tap (for example from StillBackButton) returns the
		/// illustration to the right place.
		/// </summary>
		private GameObject illustParentObj;
		private Vector3 illustObjPos;
		/// <summary>
		/// Keys have the form "FrameNN" and match the frame names given in CreateIllustPanel. Only
		/// unowned entries are stored, so OnNoticeMessage finds text only for those frames.
		/// </summary>
		private IDictionary<string,string> conditionMessage;
		/// <summary>
		/// Keys are the two-digit list position ("01" for the first entry). The value "UNKNOWN"
		/// means no voice, and each voice check compares against it.
		/// </summary>
		private IDictionary<string,string> voiceFileNameArr;
		/// <summary>
		/// The illustration currently enlarged or being restored. The restore path reuses it, so it
		/// must stay set between the two IllustClick calls.
		/// </summary>
		private GameObject _objectIllust;
		/// <summary>
		/// Written by the Illust01–Illust04 handlers. On the _tabFrag false path it is overwritten
		/// with the number parsed from the slot name.
		/// </summary>
		private int _illustNum = 0;


    /**********/
    void Awake(){
		// GameObject.Find only returns active objects, so every object looked up here must be
		// active when Awake runs.
		_anchor = GameObject.Find("Anchor");
		_cloneSceneBGMObject = GameObject.Find ("sceneBGMObject");
			
		_objectFullStillPanel = (GameObject)gameObject.transform.FindChild("FullStillPanel").gameObject;
		_objectStillBackButton = (GameObject)gameObject.transform.FindChild("StillBackButton").gameObject;
		_objectMessagePanel = (GameObject)gameObject.transform.FindChild("MessagePanel").gameObject;
		_objectVoiceIcon = (GameObject)gameObject.transform.FindChild("VoiceIcon").gameObject;
		_objectPageTitlePanel = (GameObject)gameObject.transform.FindChild("PageTitlePanel").gameObject;
		// Searched scene-wide rather than among this object's children, unlike the panels above.
		_objectCategoryButtonPanel = GameObject.Find("CategoryButtonPanel").gameObject;

		//取得
		collectionIllustListController = GameObject.Find("CollectionIllustListController").GetComponent<CollectionIllustListController>();
    }

    //通信からリストを生成
	IEnumerator Start () {
		// Looked up once and cached, because SetPositionAndScale deactivates it and a later Find
		// could no longer locate it for ResetPositionAndScale.
		_objectStatusBarAndMenuBar = GameObject.Find("StatusBarAndMenuBar(Clone)");

		//API通信
		yield return StartCoroutine(collectionIllustListController.GetAPIData());

		yield return null;
    }

	/***** 一覧のパネル生成用SetIllustList *****/
	public IEnumerator SetIllustList(System.Collections.IList illust_list, int m_chara_id, int selectType)
	{
		// With a null list, both dictionaries keep whatever they held before.
		if(null != illust_list)
		{
			//条件表示用の情報
			conditionMessage = new Dictionary<string,string>();
			voiceFileNameArr = new Dictionary<string,string>();
			
			int listCount = illust_list.Count;
			// Every branch performs the same per-entry steps, so selectType does not change the
			// outcome here. The default branch differs only in computing the panel name inside the
			// owned case.
			switch(selectType)
			{
			case 1:
					for (int i = 0; i < listCount; i++) 
					{
						//取得
						IDictionary<string, object> illust_data = (IDictionary<string, object>)illust_list[i];

						bool isHaving = Convert.ToBoolean(illust_data["is_having"]);
						// category_number picks the slot: 3 becomes "03". vkey on the next line
						// comes from the list position instead: index 2 becomes "03".
						string objectIllustNumStr = string.Format("{0:D2}",Convert.ToInt32(illust_data["category_number"]));
						string vkey = string.Format("{0:D2}",i+1);
						voiceFileNameArr[vkey] = Convert.ToString(illust_data["01_audio_file_name"]);

						//------------------------
						string panelIdName = string.Format("Panel{0:D2}",i/2);
						//------------------------

						if (isHaving == true) 
						{
							// Relies on category_number matching the slot names from
							// CreateIllustPanel. Example: entry i=2 with category 3 resolves to
							// Panel01/03, the slot renamed from Illust01 of panel 1 (1*2+1).
							GameObject objectIllust = (GameObject)gameObject.transform.FindChild("IllustScroll/Grid/"+panelIdName+"/"+objectIllustNumStr).gameObject;
							objectIllust.SetActive(true);

							//情報書き換え
							string illustURL = Convert.ToString(illust_data["illust_file_name"]);
							string message = (string)Convert.ToString(illust_data["details"]);
						
							//立ち絵注記書き換え
							objectIllust.GetComponent<CollectionIllustInfo>().SetParam(message);
							
							//立ち絵ファイルを持ってくる
							GameObject objectIllustSpriteObj = (GameObject)objectIllust.transform.FindChild("Background").gameObject;
							// Passes the slot's Background child and the file name from the data
							// to the utility, which supplies the texture.
							GameObject.Find("CollectionIllustUtility").GetComponent<CollectionIllustUtility>().GetCollectionDalsanixIllustTexture(objectIllustSpriteObj,illustURL);
						} else {
							// "Frame"+number matches the frame names set in CreateIllustPanel, so
							// tapping that frame can look up its text in OnNoticeMessage.
							conditionMessage["Frame"+objectIllustNumStr] = Convert.ToString(illust_data["condition_message"]);
						}
					}
					break;

			case 2:
					// Same steps as case 1.
					for (int i = 0; i < listCount; i++) 
					{
						//取得
						IDictionary<string, object> illust_data = (IDictionary<string, object>)illust_list[i];

						bool isHaving = Convert.ToBoolean(illust_data["is_having"]);
						string objectIllustNumStr = string.Format("{0:D2}",Convert.ToInt32(illust_data["category_number"]));
						string vkey = string.Format("{0:D2}",i+1);
						voiceFileNameArr[vkey] = Convert.ToString(illust_data["01_audio_file_name"]);

						//------------------------
						string panelIdName = string.Format("Panel{0:D2}",i/2);
						//------------------------

						if (isHaving == true) 
						{
							GameObject objectIllust = (GameObject)gameObject.transform.FindChild("IllustScroll/Grid/"+panelIdName+"/"+objectIllustNumStr).gameObject;
							objectIllust.SetActive(true);

							//情報書き換え
							string illustURL = Convert.ToString(illust_data["illust_file_name"]);
							string message = (string)Convert.ToString(illust_data["details"]);
						
							//立ち絵注記書き換え
							objectIllust.GetComponent<CollectionIllustInfo>().SetParam(message);
							
							//立ち絵ファイルを持ってくる
							GameObject objectIllustSpriteObj = (GameObject)objectIllust.transform.FindChild("Background").gameObject;
							GameObject.Find("CollectionIllustUtility").GetComponent<CollectionIllustUtility>().GetCollectionDalsanixIllustTexture(objectIllustSpriteObj,illustURL);
						} else {
							conditionMessage["Frame"+objectIllustNumStr] = Convert.ToString(illust_data["condition_message"]);
						}
					}
					break;

			case 6:
					// Same steps as case 1.
					for (int i = 0; i < listCount; i++) 
					{
						//取得
						IDictionary<string, object> illust_data = (IDictionary<string, object>)illust_list[i];

						bool isHaving = Convert.ToBoolean(illust_data["is_having"]);
						string objectIllustNumStr = string.Format("{0:D2}",Convert.ToInt32(illust_data["category_number"]));
						string vkey = string.Format("{0:D2}",i+1);
						voiceFileNameArr[vkey] = Convert.ToString(illust_data["01_audio_file_name"]);

						//------------------------
						string panelIdName = string.Format("Panel{0:D2}",i/2);
						//------------------------

						if (isHaving == true) 
						{
							GameObject objectIllust = (GameObject)gameObject.transform.FindChild("IllustScroll/Grid/"+panelIdName+"/"+objectIllustNumStr).gameObject;
							objectIllust.SetActive(true);

							//情報書き換え
							string illustURL = Convert.ToString(illust_data["illust_file_name"]);
							string message = (string)Convert.ToString(illust_data["details"]);
						
							//立ち絵注記書き換え
							objectIllust.GetComponent<CollectionIllustInfo>().SetParam(message);
							
							//立ち絵ファイルを持ってくる
							GameObject objectIllustSpriteObj = (GameObject)objectIllust.transform.FindChild("Background").gameObject;
							GameObject.Find("CollectionIllustUtility").GetComponent<CollectionIllustUtility>().GetCollectionDalsanixIllustTexture(objectIllustSpriteObj,illustURL);
						} else {
							conditionMessage["Frame"+objectIllustNumStr] = Convert.ToString(illust_data["condition_message"]);
						}
					}
					break;

			default:
					for (int i = 0; i < listCount; i++) 
					{
						
						//取得
						IDictionary<string, object> illust_data = (IDictionary<string, object>)illust_list[i];

						bool isHaving = Convert.ToBoolean(illust_data["is_having"]);
						string objectIllustNumStr = string.Format("{0:D2}",Convert.ToInt32(illust_data["category_number"]));
						string vkey = string.Format("{0:D2}",i+1);
						voiceFileNameArr[vkey] = Convert.ToString(illust_data["01_audio_file_name"]);


						if (isHaving == true) 
						{
							//------------------------
							string panelIdName = string.Format("Panel{0:D2}",i/2);
							//------------------------
								
							GameObject objectIllust = (GameObject)gameObject.transform.FindChild("IllustScroll/Grid/"+panelIdName+"/"+objectIllustNumStr).gameObject;
							objectIllust.SetActive(true);

							//情報書き換え
							string illustURL = Convert.ToString(illust_data["illust_file_name"]);
							string message = (string)Convert.ToString(illust_data["details"]);
						
							//立ち絵注記書き換え
							objectIllust.GetComponent<CollectionIllustInfo>().SetParam(message);
							
							//立ち絵ファイルを持ってくる
							GameObject objectIllustSpriteObj = (GameObject)objectIllust.transform.FindChild("Background").gameObject;
							GameObject.Find("CollectionIllustUtility").GetComponent<CollectionIllustUtility>().GetCollectionDalsanixIllustTexture(objectIllustSpriteObj,illustURL);
						} else {
							conditionMessage["Frame"+objectIllustNumStr] = Convert.ToString(illust_data["condition_message"]);
						}
					}
					break;
			}
		}
		
		// All the work finishes before this first yield. A caller that yields on this coroutine
		// resumes one frame later.
		yield return null;
	}

	/***** リスト表示用のPanel生成 *****/
	public IEnumerator CreateIllustPanel(int selectType, IList illustList)
	{
		int illustCount = illustList.Count;

		// Removes the previous layout before building a new one. Unity's Destroy takes effect at
		// the end of the frame, so the old children still exist briefly beside the new ones of the
		// same name.
		if (GameObject.Find("FramePanels") != null)
			Destroy(gameObject.transform.FindChild("FramePanels").gameObject);
			
		if (GameObject.Find("IllustPanels") != null)
			Destroy(gameObject.transform.FindChild("IllustPanels").gameObject);
			
		if (GameObject.Find("IllustScroll") != null)
			Destroy(gameObject.transform.FindChild("IllustScroll").gameObject);
		
		if (GameObject.Find("ScrollBar") != null)
			Destroy(gameObject.transform.FindChild("ScrollBar").gameObject);
		
			switch(selectType)
			{
					case 1:
							// Only this category disables the path-based lookup in IllustClick.
							_tabFrag = false;

							//ScrollBar設定
							GameObject ScrollBar = (GameObject)Instantiate(Resources.Load("CollectionIllust/ScrollBar"),  Vector3.zero, Quaternion.identity);
							ScrollBar.transform.name = "ScrollBar";
							ScrollBar.transform.parent = this.transform;
							// The scroll bar is parented to this object at a fixed local offset.
							// The scroll list below is linked to it as its vertical scroll bar.
							ScrollBar.transform.localPosition = new Vector3(308, 80, -10);
							ScrollBar.transform.localScale = new Vector3(1,1,1);
							
							//Panel生成
							GameObject ScrollList = (GameObject)Instantiate(Resources.Load("CollectionIllust/IllustScroll"),  Vector3.zero, Quaternion.identity);
							ScrollList.transform.name = "IllustScroll";
							ScrollList.transform.parent = this.transform;
							ScrollList.transform.localPosition = new Vector3(0, 0, 0);
							ScrollList.transform.localScale = new Vector3(1,1,1);
							ScrollList.transform.GetComponent<UIDraggablePanel>().verticalScrollBar = ScrollBar.GetComponent<UIScrollBar>();

							//イラスト枚数からパネル枚数に変換
							int PanelCount = (illustCount/2) + (illustCount%2);

							for(int i = 0;i < PanelCount;i++) 
							{
								Debug.Log("i:"+i);
								
								GameObject Panel = (GameObject)Instantiate(Resources.Load("CollectionIllust/Panel"),  Vector3.zero, Quaternion.identity);
								
								Panel.transform.parent = ScrollList.transform.FindChild("Grid");
								Panel.transform.localScale = new Vector3(1,1,1);
								// Panels are stacked 140 units apart on y: panel 2 sits at y =
								// 280.
								Panel.transform.localPosition = new Vector3(0,i*140,-10);
								Panel.transform.name = string.Format("Panel{0:D2}",i);
								// Each child's click target is set before its rename. Renaming
								// turns the prefab's local names into global numbers, so panel 1
								// gets Frame03, Frame04, 03 and 04, which SetIllustList and
								// OnNoticeMessage later look up.
								Panel.transform.FindChild("Frame01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame01").name = string.Format("Frame{0:D2}",i*2+1);
								Panel.transform.FindChild("Frame02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame02").name = string.Format("Frame{0:D2}",i*2+2);
								Panel.transform.FindChild("Illust01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust01").name = string.Format("{0:D2}",i*2+1);
								Panel.transform.FindChild("Illust02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust02").name = string.Format("{0:D2}",i*2+2);


								//奇数枚数の場合は最後のパネルを一部非表示に	
								if(i == PanelCount-1 && illustCount%2 != 0)
								{
									Panel.transform.FindChild(string.Format("Frame{0:D2}",i*2+2)).gameObject.SetActive(false);
									Panel.transform.FindChild(string.Format("{0:D2}",i*2+1)).gameObject.SetActive(false);
								}
							}
							break;

					case 2:
							// Cases 2, 6 and default build the same layout as case 1 and differ
							// only in setting _tabFrag to true.
							_tabFrag = true;

							//ScrollBar設定
					 		GameObject ScrollBar2 = (GameObject)Instantiate(Resources.Load("CollectionIllust/ScrollBar"),  Vector3.zero, Quaternion.identity);
							ScrollBar2.transform.name = "ScrollBar";
							ScrollBar2.transform.parent = this.transform;
							ScrollBar2.transform.localPosition = new Vector3(308, 80, -10);
							ScrollBar2.transform.localScale = new Vector3(1,1,1);
							
							//Panel生成
							GameObject ScrollList2 = (GameObject)Instantiate(Resources.Load("CollectionIllust/IllustScroll"),  Vector3.zero, Quaternion.identity);
							ScrollList2.transform.name = "IllustScroll";
							ScrollList2.transform.parent = this.transform;
							ScrollList2.transform.localPosition = new Vector3(0, 0, 0);
							ScrollList2.transform.localScale = new Vector3(1,1,1);
							ScrollList2.transform.GetComponent<UIDraggablePanel>().verticalScrollBar = ScrollBar2.GetComponent<UIScrollBar>();

							//イラスト枚数からパネル枚数に変換
							int PanelCount2 = (illustCount/2) + (illustCount%2);

							for(int i=0;i<PanelCount2;i++) 
							{
								Debug.Log("i:"+i);
								
								GameObject Panel = (GameObject)Instantiate(Resources.Load("CollectionIllust/Panel"),  Vector3.zero, Quaternion.identity);

								Panel.transform.parent = ScrollList2.transform.FindChild("Grid");
								Panel.transform.localScale = new Vector3(1,1,1);
								Panel.transform.localPosition = new Vector3(0,i*140,-10);
								Panel.transform.name = string.Format("Panel{0:D2}",i);

								Panel.transform.FindChild("Frame01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame01").name = string.Format("Frame{0:D2}",i*2+1);
								Panel.transform.FindChild("Frame02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame02").name = string.Format("Frame{0:D2}",i*2+2);
								Panel.transform.FindChild("Illust01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust01").name = string.Format("{0:D2}",i*2+1);
								Panel.transform.FindChild("Illust02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust02").name = string.Format("{0:D2}",i*2+2);

								//奇数枚数の場合は最後のパネルを一部非表示に	
								if(i == PanelCount2-1 && illustCount%2 != 0)
								{
									Panel.transform.FindChild(string.Format("Frame{0:D2}",i*2+2)).gameObject.SetActive(false);
									Panel.transform.FindChild(string.Format("{0:D2}",i*2+1)).gameObject.SetActive(false);
								}
							}
							break;
							
					case 6:
							// Same as case 2.
							_tabFrag = true;

							//ScrollBar設定
					 		GameObject ScrollBar6 = (GameObject)Instantiate(Resources.Load("CollectionIllust/ScrollBar"),  Vector3.zero, Quaternion.identity);
							ScrollBar6.transform.name = "ScrollBar";
							ScrollBar6.transform.parent = this.transform;
							ScrollBar6.transform.localPosition = new Vector3(308, 80, -10);
							ScrollBar6.transform.localScale = new Vector3(1,1,1);
							
							//Panel生成
							GameObject ScrollList6 = (GameObject)Instantiate(Resources.Load("CollectionIllust/IllustScroll"),  Vector3.zero, Quaternion.identity);
							ScrollList6.transform.name = "IllustScroll";
							ScrollList6.transform.parent = this.transform;
							ScrollList6.transform.localPosition = new Vector3(0, 0, 0);
							ScrollList6.transform.localScale = new Vector3(1,1,1);
							ScrollList6.transform.GetComponent<UIDraggablePanel>().verticalScrollBar = ScrollBar6.GetComponent<UIScrollBar>();

							//イラスト枚数からパネル枚数に変換
							int PanelCount6 = (illustCount/2) + (illustCount%2);

							for(int i=0;i<PanelCount6;i++) 
							{
								Debug.Log("i:"+i);
								
								GameObject Panel = (GameObject)Instantiate(Resources.Load("CollectionIllust/Panel"),  Vector3.zero, Quaternion.identity);
								Panel.transform.parent = ScrollList6.transform.FindChild("Grid");
								Panel.transform.localScale = new Vector3(1,1,1);
								Panel.transform.localPosition = new Vector3(0,i*140,-10);
								Panel.transform.name = string.Format("Panel{0:D2}",i);

								Panel.transform.FindChild("Frame01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame01").name = string.Format("Frame{0:D2}",i*2+1);
								Panel.transform.FindChild("Frame02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame02").name = string.Format("Frame{0:D2}",i*2+2);
								Panel.transform.FindChild("Illust01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust01").name = string.Format("{0:D2}",i*2+1);
								Panel.transform.FindChild("Illust02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust02").name = string.Format("{0:D2}",i*2+2);

								//奇数枚数の場合は最後のパネルを一部非表示に	
								if(i == PanelCount6-1 && illustCount%2 != 0)
								{
									Panel.transform.FindChild(string.Format("Frame{0:D2}",i*2+2)).gameObject.SetActive(false);
									Panel.transform.FindChild(string.Format("{0:D2}",i*2+1)).gameObject.SetActive(false);
								}
							}
							break;

						default:
							// Same as case 2.
							_tabFrag = true;
							
							//ScrollBar設定
							GameObject ScrollBar3 = (GameObject)Instantiate(Resources.Load("CollectionIllust/ScrollBar"),  Vector3.zero, Quaternion.identity);
							ScrollBar3.transform.name = "ScrollBar";
							ScrollBar3.transform.parent = this.transform;
							ScrollBar3.transform.localPosition = new Vector3(308, 80, -10);
							ScrollBar3.transform.localScale = new Vector3(1,1,1);
							
							//Panel生成
							GameObject ScrollList3 = (GameObject)Instantiate(Resources.Load("CollectionIllust/IllustScroll"),  Vector3.zero, Quaternion.identity);
							ScrollList3.transform.name = "IllustScroll";
							ScrollList3.transform.parent = this.transform;
							ScrollList3.transform.localPosition = new Vector3(0, 0, 0);
							ScrollList3.transform.localScale = new Vector3(1,1,1);
							ScrollList3.transform.GetComponent<UIDraggablePanel>().verticalScrollBar = ScrollBar3.GetComponent<UIScrollBar>();
				
							//イラスト枚数からパネル枚数に変換
							int PanelCount3 = (illustCount/2) + (illustCount%2);

							for(int i=0;i<PanelCount3;i++) 
							{
								Debug.Log("i:"+i);
								
								GameObject Panel = (GameObject)Instantiate(Resources.Load("CollectionIllust/Panel"),  Vector3.zero, Quaternion.identity);
								Panel.transform.parent = ScrollList3.transform.FindChild("Grid");
								Panel.transform.localScale = new Vector3(1,1,1);
								Panel.transform.localPosition = new Vector3(0,i*140,-10);
								Panel.transform.name = string.Format("Panel{0:D2}",i);

								Panel.transform.FindChild("Frame01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame01").name = string.Format("Frame{0:D2}",i*2+1);
								Panel.transform.FindChild("Frame02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Frame02").name = string.Format("Frame{0:D2}",i*2+2);
								Panel.transform.FindChild("Illust01").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust01").name = string.Format("{0:D2}",i*2+1);
								Panel.transform.FindChild("Illust02").GetComponent<UIButtonMessage>().target = this.gameObject;
								Panel.transform.FindChild("Illust02").name = string.Format("{0:D2}",i*2+2);

								//奇数枚数の場合は最後のパネルを一部非表示に	
								if(i == PanelCount3-1 && illustCount%2 != 0)
								{
									Panel.transform.FindChild(string.Format("Frame{0:D2}",i*2+2)).gameObject.SetActive(false);
									Panel.transform.FindChild(string.Format("{0:D2}",i*2+1)).gameObject.SetActive(false);
								}
							}
							break;
			}

		yield return null;

    }

	//戻るボタン
	void BtnBack()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(7);
	}

	//条件メッセージ
	private void OnNoticeMessage(GameObject touchObject)
	{
		// Unity's overloaded bool check is also true if the window object was destroyed, so the
		// window is recreated in that case.
		if(!popUpWindow)
		{
			popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0,0,-90);
			popUpWindow.transform.localScale = new Vector3(1,1,1);
		}

		//PopUpWindowDNGUIのSendMessage
		popUpWindow.SendMessage("PULabelTextReset");
		popUpWindow.SendMessage("PULabel",conditionMessage[touchObject.name]);


		UILabel uiLabel = popUpWindow.GetComponentInChildren<UILabel>();  
		if( uiLabel ) {
			uiLabel.lineWidth = 580; //枠に収まる様に調整
		} 

		//ポップウィンドウクラスの設定
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindow");
		popUpWindow.SendMessage("PUOkButton", gameObject);
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
	}

	//ポップウィンドウを閉じる
	void ClosePopUpWindow()
	{
		// Only asks the window to close. The reference is kept and reused by the next
		// OnNoticeMessage.
		popUpWindow.SendMessage("Close");
	}

	//パネルをクリックしたときの処理
	void Illust01(GameObject touchObject)
	{
			// Illust01–Illust04 record a fixed number and share IllustClick. On the _tabFrag false
			// path that number is replaced by the one parsed from the slot name.
			_illustNum = 1;
			IllustClick(touchObject);
	}

	void Illust02(GameObject touchObject)
	{
			_illustNum = 2;
			IllustClick(touchObject);
	}

	void Illust03(GameObject touchObject)
	{
			_illustNum = 3;
			IllustClick(touchObject);
	}

	void Illust04(GameObject touchObject)
	{
			_illustNum = 4;
			IllustClick(touchObject);
	}

	//表示したいそれぞれのオブジェクトを指定して、それに合わせた表示
	void IllustClick(GameObject _objectName)
	{
			// On the path-based branch, a StillBackButton tap leaves _objectIllust as the
			// illustration already enlarged, so the restore acts on it.
			if(_tabFrag == true)
			{
					string name = _objectName.name;
					string parentName = _objectName.transform.parent.name;

					Debug.Log("IllustScroll/Grid/"+parentName+"/"+name);

					if(name != "StillBackButton")
					{
						_objectIllust = (GameObject)gameObject.transform.FindChild("IllustScroll/Grid/"+parentName+"/"+name).gameObject;
					}
			}else{
					if(_objectName.name != "StillBackButton")
					{
						// The slot name is the two-digit number set in CreateIllustPanel: "03"
						// parses to 3.
						_illustNum = int.Parse(_objectName.name);
						_objectIllust = _objectName;
					}
			}

			// The name check comes first, so the dictionary is never indexed with
			// "StillBackButton", which is not one of its keys.
			if(_objectName.name != "StillBackButton" && voiceFileNameArr[_objectName.name] != "UNKNOWN")
			{
				_objectVoiceIcon.SetActive(true);
				ignoreVoiceIconFlag = true;
			}else{
				ignoreVoiceIconFlag = false;

			}

			_objectStillBackButton.SetActive(true);
			_objectMessagePanel.SetActive(true);
			
			//サイズ変更フラグ
			if(_scailChangeFlag){
				fullScreenFlag = true;
				//元の位置と親に戻すために必要なデータを事前に入手
				illustObjPos = _objectName.transform.localPosition;
				illustParentObj = _objectName.transform.parent.gameObject;

				_objectIllust.transform.parent = _anchor.transform;
				// Deactivating and reactivating runs the components' OnDisable/OnEnable after the
				// reparent.
				_objectIllust.SetActive(false);
				_objectIllust.SetActive(true);
				
				SetPositionAndScale(_objectName);

				_scailChangeFlag = false;

				_objectIllust.GetComponent<UIButtonMessage>().enabled = false;
			}else{
				// StartCoroutine runs the coroutine up to its WaitForSeconds immediately. The move
				// is therefore set up from the position under the anchor before the reparent
				// below.
				StartCoroutine(ResetPositionAndScale(_objectName));

				_scailChangeFlag = true;

				//イラストスクロールの中のgridに戻している
				// 拡大している最中にこのボタンを押すと、移動が止まり処理されないのを防ぐ
				// ボタン押下有効・無効にすることで防ぐ

				_objectIllust.transform.parent = illustParentObj.transform;
				// Resets the scale directly after the reparent, while the scale animation set in
				// ResetPositionAndScale is already started.
				_objectIllust.transform.localScale = new Vector3(1,1,1);

				_objectIllust.GetComponent<UIButtonMessage>().enabled = true;

				_objectStillBackButton.SetActive(false);
			}
	}

	//表示位置とScaleに関する制御
	void SetPositionAndScale(GameObject touchObj = null)
	{
			MoveObjectHandler IllustMoveHandler = _objectIllust.GetComponent<MoveObjectHandler>(); 

			// Records the position under the anchor before the move starts. The restore path moves
			// back to illustObjPos instead.
			oldPositionX = _objectIllust.transform.localPosition.x;
			oldPositionY = _objectIllust.transform.localPosition.y;
			oldPositionZ = _objectIllust.transform.localPosition.z;

			// Moves from the current local position to (0, 0, -200) under the anchor. The last
			// argument is passed through unchanged.
			IllustMoveHandler.SetMovePosition(_objectIllust.transform.localPosition,new Vector3(0f,0f,-200f),300);
			// ResetPositionAndScale calls SetScale with the two pairs swapped, so these two calls
			// mirror each other.
			IllustMoveHandler.SetScale(0.213f,0.25f,1f,1f);
			IllustMoveHandler.MoveStart();

			//ボイス再生
			if(touchObj.name != "StillBackButton" && voiceFileNameArr[touchObj.name] != "UNKNOWN")
			{
				GameObject.Find("VoiceAudioFileManager").GetComponent<VoiceAudioFileManager>().OnStillEvent(voiceFileNameArr[touchObj.name]);
				
				_cloneSceneBGMObject.SetActive(false);
			}
			
			// Shows the full-still layer with its collider on, and hides the category buttons,
			// page title and status bar. ResetPositionAndScale reverses each of these steps.
			_objectFullStillPanel.SetActive(true);
			_objectFullStillPanel.GetComponent<Collider>().enabled = true;

			_objectCategoryButtonPanel.SetActive(false);
			_objectPageTitlePanel.SetActive(false);
			
			_objectStatusBarAndMenuBar.SetActive(false);

	}

	IEnumerator ResetPositionAndScale(GameObject touchObj)
	{
			MoveObjectHandler IllustMoveHandler = _objectIllust.GetComponent<MoveObjectHandler>(); 

			// Both branches perform identical steps, so the voice check does not change the move.
			if(touchObj.name != "StillBackButton" && voiceFileNameArr[touchObj.name] != "UNKNOWN")
			{
					IllustMoveHandler.SetMovePosition(_objectIllust.transform.localPosition,illustObjPos,300);
					_objectVoiceIcon.SetActive(false);
					
					_cloneSceneBGMObject.SetActive(true);
			}else{
					IllustMoveHandler.SetMovePosition(_objectIllust.transform.localPosition, illustObjPos,300);
					_objectVoiceIcon.SetActive(false);
					
					_cloneSceneBGMObject.SetActive(true);

			}
			
			IllustMoveHandler.SetScale(1f,1f,0.213f,0.25f);
			IllustMoveHandler.MoveStart();
			_objectStillBackButton.SetActive(false);
			
			_objectMessagePanel.SetActive(false);

			_objectFullStillPanel.GetComponent<Collider>().enabled = false;
			_objectFullStillPanel.SetActive(false);
			
			_objectCategoryButtonPanel.SetActive(true);
			_objectPageTitlePanel.SetActive(true);

			_objectStatusBarAndMenuBar.SetActive(true);

			// The visibility toggle and the SE player reset run 0.3 seconds after the restore
			// starts.
			yield return new WaitForSeconds(0.3f);
			
			//見た目が変わるおまじない
			_objectIllust.SetActive(false);
			_objectIllust.SetActive(true);

			//SE再生時に元に戻す処理
			if(touchObj.name != "StillBackButton" && voiceFileNameArr[touchObj.name] != "UNKNOWN")
			{
					GameObject cloneSEPlayer = GameObject.Find("SEPlayer");
					cloneSEPlayer.SetActive(false);
					cloneSEPlayer.SetActive(true);
			}

			yield return null;		//保険なので次フレームで返す
	}

	/***** Full立ち絵画面が表示されているときにタップでボタン表示の消去を行う *****/
	void ONFullStillPanel()
	{
		// Shows or hides the back button and message panel based on the flag, then flips it. After
		// an enlarge (flag true), the first tap hides them and the second shows them again.
		if(fullScreenFlag) {
			_objectStillBackButton.SetActive(false);
			_objectMessagePanel.SetActive(false);
		} else {
			_objectStillBackButton.SetActive(true);
			_objectMessagePanel.SetActive(true);
		}
		
		// The voice icon is toggled only when the enlarged illustration has a voice. Otherwise it
		// stays hidden.
		if(ignoreVoiceIconFlag) {
			if(_objectVoiceIcon.activeSelf) {
				_objectVoiceIcon.SetActive(false);
			} else {
				_objectVoiceIcon.SetActive(true);
			}
		}
		fullScreenFlag = !fullScreenFlag;
	}

}
