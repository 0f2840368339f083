/*
 * Shows a paged popup of mates' assist history, five entries per page, built from a list of
 * dictionaries. DisplayMateAssistHistory stores the list, works out the page count, creates the
 * popup and its pager and close buttons once, and then builds the current page. Each rebuild
 * resets the scroll list, replaces the grid, refreshes the pager label and buttons, and creates
 * one mate row per entry in the page's slice. PagerIncrement and PagerDecrement move the shared
 * page field and rebuild. Close destroys the popup and makes isDone return true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MateAssistHistoryController : MonoBehaviour
{
	// ゲームオブジェクトパス
	const string MATE_ASSIST_HISTORY_POPUP_GAMEOBJECT_PATH = "MateAssistHistory/MateAssistHistoryPopUpWindow";
	const string MATE_LIST_GAMEOBJECT_PATH = "MateAssistHistory/mate";

	/// <summary>
	/// Used both as the grid's column count and as the page size, so one page is one grid row.
	/// </summary>
	const int MAX_PER_LINE = 5;


	GameObject MateAssistHistoryPopUp;
	GameObject MatePanel;
	IList MateHistoryList;
	GameObject gridGameobject;
	GameObject ScrollList;

	// パー関係
	GameObject PagerObj;
	GameObject PagerNextObj;
	GameObject PagerPreObj;
	UIButton PagerNextButton;
	UIButton PagerPreButton;
	/// <summary>
	/// page_max is the ceiling of the entry count over MAX_PER_LINE and stays 0 for an empty list.
	/// </summary>
	int mateAssistCount;
	int page_max;
	bool endFlag = false;

	/// <summary>
	/// Scratch reference, reused for whichever row icon is being hidden.
	/// </summary>
	GameObject InteriorIcon;

	// Mateオブジェクト
	const string MATE_ELEMENT_MATE_NAME = "name";
	const string MATE_ELEMENT_SEND_INFO = "send_info";
	const string MATE_ELEMENT_INTERIOR_NAME1 = "Interior1";
	const string MATE_ELEMENT_INTERIOR_NAME1_ICON = "Interior1_icon";
	const string MATE_ELEMENT_INTERIOR_NAME2 = "Interior2";
	const string MATE_ELEMENT_INTERIOR_NAME2_ICON = "Interior2_icon";
	const string MATE_ELEMENT_INTERIOR_NAME3 = "Interior3";
	const string MATE_ELEMENT_INTERIOR_NAME3_ICON = "Interior3_icon";
	const string MATE_ELEMENT_THUMBNAIL_ICON = "icon";
	const string MATE_ELEMENT_PET_ICON = "PetIcon";
	const string MATE_ELEMENT_BTN_PLAY = "BtnPlay";
	const string MATE_ELEMENT_ASSIST_DATE = "LastAssistDate";
	const string MATE_ELEMENT_TIME_SHORT_VALUE = "TimeShortValue";
	const string MATE_ELEMENT_EXP_VALUE = "ExpValue";
	const string MATE_ELEMENT_CLOSE_BUTTON = "CloseButton";
	
	/// <summary>
	/// One-based current page, kept across calls to DisplayMateAssistHistory.
	/// </summary>
	int page = 1;
	
	// お手伝いアイコン
	const string SHORT_TIME_ICON_NAME = "IconFriendHelpTime";
	const string CLEAN_ICON_NAME = "IconFriendHelpClean";
	
	// Use this for initialization
	void Start ()
	{
	}
	
	private void RebuildPagerInfo()
	{
		// With page_max 0 the label stays empty, and page 1 disables both buttons because 1 <= 1
		// and 1 >= 0.
		UILabel PagerLab = (UILabel)PagerObj.transform.FindChild("SelectPage").GetComponent("UILabel");
		PagerLab.text = null;
		
		if(page_max > 0)
		{
			PagerLab.text = Convert.ToString(page) + "/" + Convert.ToString(page_max);
		}		
		
		if(page <= 1)
		{
			PagerPreButton.isEnabled = false;
		}
		else
		{
			PagerPreButton.isEnabled = true;
		}

		if(page >= page_max)
		{
			PagerNextButton.isEnabled = false;
		}
		else
		{
			PagerNextButton.isEnabled = true;
		}
		
	}	
	private void RebuildGridObject()
	{
		// Unity defers Destroy to the end of the frame, so the old grid briefly exists beside the
		// new one.
		if(null != gridGameobject)
		{
			Destroy(gridGameobject);
			gridGameobject = null;
		}
		
		gridGameobject = (GameObject)Instantiate(Resources.Load("MateAssistHistory/Grid"),Vector3.zero,Quaternion.identity);
		gridGameobject.transform.parent = ScrollList.transform;
		// Sits 60 units up, with z one less than the scroll list's own local z.
		gridGameobject.transform.localPosition = new Vector3(
			0.0f,
			+60.0f,
			ScrollList.transform.localPosition.z - 1);		
		gridGameobject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);		
		gridGameobject.GetComponent<UIGrid>().maxPerLine = MAX_PER_LINE;	
	}

	private void RevuildScrollList()
	{
		// SendMessage calls setDefaultLocalPosition on the scroll list's components before the
		// grid is replaced.
		ScrollList.SendMessage("setDefaultLocalPosition");
	}	
	
	/// <summary>
	/// No bounds check here; page stays in 1..page_max as long as these run only from the pager
	/// buttons, which RebuildPagerInfo disables at each end.
	/// </summary>
	public void PagerDecrement()
	{
		page--;
		RebuildDisplayMate();
	}

	public void PagerIncrement()
	{
		page++;
		RebuildDisplayMate();
	}
	
	private void RebuildDisplayMate()
	{
		RevuildScrollList();
		RebuildGridObject();
		RebuildPagerInfo();

		int cnt = 0;
		GameObject gameobj;
		
		// Example: 12 entries on page 3 gives start 10 and end min(12, 15) = 12, so two rows.
		int loop_start = (page - 1) * MAX_PER_LINE;
		int loop_size  = page * MAX_PER_LINE;
		int mate_size = MateHistoryList.Count;
		loop_size = (mate_size < loop_size) ? mate_size : loop_size;
		
		for(int i = loop_start; i < loop_size; i++)
		{
			IDictionary mate = (IDictionary)MateHistoryList[i];
			gameobj = (GameObject)Instantiate(Resources.Load (MATE_LIST_GAMEOBJECT_PATH),Vector3.zero,Quaternion.identity);
			// cnt restarts at 0 on each rebuild, so rows are named mate_0 upward within the page.
			gameobj.name = "mate_" + Convert.ToString(cnt);
			gameobj.transform.parent = gridGameobject.transform;
			gameobj.transform.localPosition = new Vector3(
				0.0f,
				0.0f,
				gridGameobject.transform.localPosition.z - 1);		
			gameobj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

			// 名前
			UILabel mate_name = gameobj.transform.FindChild(MATE_ELEMENT_MATE_NAME).gameObject.GetComponent("UILabel") as UILabel;
			mate_name.text = (string)mate["mate_name"];
			
			// 送り物情報
			string sendInfo = null;
			
			// お手伝い日付
			UILabel LastAssist = gameobj.transform.FindChild(MATE_ELEMENT_ASSIST_DATE).gameObject.GetComponent("UILabel") as UILabel;			
			// Example: 14:30 on the 5th of March gives the label text 3月5日14:30にお手伝い. With no date
			// the label keeps its prefab text.
			if(mate["last_assist_date"] != null)
			{
				DateTime time = Convert.ToDateTime(mate["last_assist_date"]);
				string month = Convert.ToString(time.Month);
				string day = Convert.ToString(time.Day);
				string hour = Convert.ToString(time.Hour);
				string minute = Convert.ToString(time.Minute);
				sendInfo = month + "月" + day + "日" + hour + ":" + minute + "にお手伝い";
				LastAssist.text = sendInfo;
			}
			
			// インテリア 
			UILabel Interior1 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME1).gameObject.GetComponent("UILabel") as UILabel;
			UILabel Interior2 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME2).gameObject.GetComponent("UILabel") as UILabel;
			UILabel Interior3 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME3).gameObject.GetComponent("UILabel") as UILabel;
			
			Interior1.text = (string)mate["01_u_town_parts_name"];
			Interior2.text = (string)mate["02_u_town_parts_name"];
			Interior3.text = (string)mate["03_u_town_parts_name"];
			
			// 種類
			int assistType1 = Convert.ToInt32(mate["01_assist_type"]);
			int assistType2 = Convert.ToInt32(mate["02_assist_type"]);
			int assistType3 = Convert.ToInt32(mate["03_assist_type"]);
			
			// 1
			UISprite ImageType1 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME1_ICON).gameObject.GetComponent("UISprite") as UISprite;				
			// Slot 1 is never hidden: type 1 shows the clean icon and any other value, 0 included,
			// shows the short-time icon.
			ImageType1.spriteName = (assistType1 == 1) ? CLEAN_ICON_NAME : SHORT_TIME_ICON_NAME;
			
			// 2
			UISprite ImageType2 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME2_ICON).gameObject.GetComponent("UISprite") as UISprite;				
			// Slots 2 and 3 hide their icon when the type is 0, and otherwise map 1 to clean and
			// anything else to short time.
			if(assistType2 == 0)
			{
				InteriorIcon = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME2_ICON).gameObject;
				InteriorIcon.SetActive(false);	
			}
			else
			{
				ImageType2.spriteName = (assistType2 == 1) ? CLEAN_ICON_NAME : SHORT_TIME_ICON_NAME;
			}
			
			// 3
			UISprite ImageType3 = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME3_ICON).gameObject.GetComponent("UISprite") as UISprite;				
			if(assistType3 == 0)
			{
				InteriorIcon = gameobj.transform.FindChild(MATE_ELEMENT_INTERIOR_NAME3_ICON).gameObject;
				InteriorIcon.SetActive(false);	
			}
			else
			{
				ImageType3.spriteName = (assistType3 == 1) ? CLEAN_ICON_NAME : SHORT_TIME_ICON_NAME;
			}
			
			// 獲得経験値
			UILabel ExpValue = gameobj.transform.FindChild(MATE_ELEMENT_EXP_VALUE).gameObject.GetComponent("UILabel") as UILabel;				
			ExpValue.text = Convert.ToString(mate["town_score"]);
			
			// 短縮
			UILabel ShorTimeValue = gameobj.transform.FindChild(MATE_ELEMENT_TIME_SHORT_VALUE).gameObject.GetComponent("UILabel") as UILabel;				
			ShorTimeValue.text = Convert.ToString(mate["time_short_count"]);
			
			// ペットアイコン
			string pet_type  = Convert.ToString(mate["pet_type"]);
			string pet_id    = Convert.ToString(mate["avatar_pet_id"]);
			UISprite PetIcon = gameobj.transform.FindChild(MATE_ELEMENT_PET_ICON).gameObject.GetComponent("UISprite") as UISprite;
			// Example: pet type 2 and pet id 7 give sprite IconFriendPet2_7.
			PetIcon.spriteName = "IconFriendPet" + pet_type + "_" + pet_id;
 			
			// サムネイル画像
			string mate_sns_id = (string)mate["mate_sns_id"];			
			// The thumbnail URL is the mate's sns id placed between a fixed prefix and a
			// _thumb.jpg suffix.
			string thumbnail = "http://avatar-images.example/public_api/self_image/9/" + mate_sns_id + "_thumb.jpg";
		    GameObject thumbnailObject = gameobj.transform.FindChild(MATE_ELEMENT_THUMBNAIL_ICON).gameObject;
		    if(thumbnail != null)
		    {
		    	// The image loads in a coroutine run on this component, using the icon object's
		    	// current position and scale.
		    	StartCoroutine(NGUIImageSetter.ImgSetUrl(thumbnail, thumbnailObject, thumbnailObject.transform.localPosition, thumbnailObject.transform.localPosition, thumbnailObject.transform.localScale));
		    }			
	    
	    	// 遊びに行く			
			MateAssistHistoryObject ao = gameobj.transform.FindChild(MATE_ELEMENT_BTN_PLAY).GetComponent<MateAssistHistoryObject>();
			// The play button's component gets this mate's sns id for its own later use.
			ao.SetMateSnsId(mate_sns_id);
			
			cnt++;
		}
	}
	
	public void DisplayMateAssistHistory(IList mate_assist_list)
	{
		mateAssistCount = mate_assist_list.Count;
		// Example: 12 entries give (12 + 4) / 5 = 3 pages, and 10 entries give exactly 2.
		page_max = (mateAssistCount + MAX_PER_LINE - 1) / MAX_PER_LINE;
		
		MateHistoryList = mate_assist_list;
		
		// Unity's == is also true for a destroyed object, so after Close the next call builds a
		// new popup.
		if(MateAssistHistoryPopUp == null)
		{
			MateAssistHistoryPopUp = (GameObject)Instantiate(Resources.Load (MATE_ASSIST_HISTORY_POPUP_GAMEOBJECT_PATH),Vector3.zero,Quaternion.identity);
			MateAssistHistoryPopUp.layer = 0;
			// Parents the popup under the scene object named Anchor; GameObject.Find returns null
			// if none is active.
			MateAssistHistoryPopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			MateAssistHistoryPopUp.transform.localPosition = new Vector3(
				0.0f,
				0.0f,
				-150.0f); 
			MateAssistHistoryPopUp.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			MateAssistHistoryPopUp.name = "MateAssistHistoryPopUp";
			
			PagerObj = MateAssistHistoryPopUp.transform.FindChild("Pager").gameObject;
			PagerNextObj = PagerObj.transform.FindChild("BtnPagerNext").gameObject;
			PagerPreObj = PagerObj.transform.FindChild("BtnPagerPre").gameObject;
			PagerNextButton = PagerNextObj.GetComponent("UIButton") as UIButton;
			PagerPreButton = PagerPreObj.GetComponent("UIButton") as UIButton;
			// Sends the pager buttons' messages to this controller's GameObject.
			PagerNextObj.GetComponent<UIButtonMessage>().target = gameObject;
			PagerPreObj.GetComponent<UIButtonMessage>().target = gameObject;
			
			MateAssistHistoryPopUp.transform.FindChild(MATE_ELEMENT_CLOSE_BUTTON).GetComponent<UIButtonMessage>().target = gameObject;
		}

		// Also true after Close, since the scroll list was destroyed along with the popup.
		if(ScrollList == null)
		{
			ScrollList = MateAssistHistoryPopUp.transform.FindChild("ScrollList").gameObject;
		}
		
		RevuildScrollList();
		RebuildGridObject();
		RebuildPagerInfo();
		RebuildDisplayMate();
	}
	
	public void Close()
	{
		Destroy(MateAssistHistoryPopUp);
		// endFlag is never cleared, so isDone stays true even if the popup is shown again.
		endFlag = true;
	}
	
	public bool isDone()
	{
		return endFlag;
	}
}
