/*
 * Walks the player through comeback bonus rewards, one item per popup. The two setters store the
 * info dictionary and the item list. GetComebackBonusPopup then fills a reused window with the
 * details text and the first remaining item, and removes that item from the list. The OK button
 * calls NextPopupDisplay by name, which either shows the next item or, once the list is empty,
 * destroys the window or hands story_file_url to the story scene. isDone reports that final step
 * to whoever polls it.
 */
using UnityEngine;
using System;  
using System.Collections;  
using System.Collections.Generic;

public class ComebackBonus : MonoBehaviour {
	const string POPUP_NGUI_PREFAB = "Prefab/PopUpWindowNGUI";
	const string COMEBACK_BONUS_INFO_PATH = "Mypage/ComebackBonusInfoPanel";
	
	// カムバックボーナス情報
	private IDictionary combackBonusInfo;
	
	//カムバックボーナスで獲得するアイテム
	private IList combackBonusItemList;
	
	private GameObject GetComebackBonusPopUp;
	
	private GameObject ComebackBonusInfoPanel;
	
	/// <summary>
	/// Becomes true only in NextPopupDisplay, once no items remain; it is read through isDone.
	/// </summary>
	private bool endFlag = false;
	
	private readonly Vector3 ItemImageScale = new Vector3( 160f, 160f, 1f ); // 画像のデフォルトサイズ
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	private void SetComebakcBonusInfo(IDictionary dic)
	{
		combackBonusInfo = dic;
	}
	
	private void SetComebakcBonusItemList(IList list)
	{
		combackBonusItemList = list;
	}
	
	private void GetComebackBonusPopup()
	{
		IDictionary comebackBonusInfo = combackBonusInfo;
		IList comebackBonusItemList = combackBonusItemList;
		
		GenerateComebackBonusPopup();
		
		//内容の設定
		UILabel bonusDetailsLabel = ComebackBonusInfoPanel.transform.Find("BonusDetails").gameObject.GetComponent<UILabel>() as UILabel;
		// Turns literal backslash-n pairs in the server text into real newlines, so A\nB written
		// with a literal backslash shows as two lines.
		bonusDetailsLabel.text = Convert.ToString(comebackBonusInfo["details"]).Replace("\\n","\n");
		
		GameObject itemImageObj = ComebackBonusInfoPanel.transform.Find("ItemImage").gameObject;
		
		UILabel itemLabel = ComebackBonusInfoPanel.transform.Find("ItemLabel").gameObject.GetComponent<UILabel>() as UILabel;
		
		if(comebackBonusItemList.Count != 0)
		{
			// This is always the head item, because each call consumes it. With two items, the
			// first popup shows item 0 and the OK press shows the former item 1. The next OK finds
			// Count 0 and finishes.
			IDictionary item = (IDictionary) comebackBonusItemList[0];
			StartCoroutine(NGUIImageSetter.ImgSetUrlTexture(Convert.ToString(item["item_image_url"]),
																itemImageObj,
																new Vector3(-160f, 20.0f, -10f),
																ItemImageScale));
			itemLabel.text = Convert.ToString(item["item_name"]);
			if(comebackBonusItemList != null)			
				comebackBonusItemList.RemoveAt(0); //先頭の要素を削除する
		} 
		
		GetComebackBonusPopUp.SendMessage("PUOkButtonMethodSetter", "NextPopupDisplay");
		
		GetComebackBonusPopUp.SendMessage("PUOkButton", this.gameObject);
		
		GetComebackBonusPopUp.SendMessage("CloseButtonDelete");
		
		GetComebackBonusPopUp.SendMessage("SetSize", "Large");
		
		GetComebackBonusPopUp.SendMessage("Active", true);
		
		GameObject BUttonObj = GetComebackBonusPopUp.transform.Find("PUOkButton").gameObject;
		BUttonObj.transform.localPosition = new Vector3(0.0f,-115.0f,-20.0f);
	}
	
	private void GenerateComebackBonusPopup()
	{
		//ポップアップウインドウを生成
        if(GetComebackBonusPopUp == null && ComebackBonusInfoPanel == null)
        {
	        GetComebackBonusPopUp = (GameObject)Instantiate(Resources.Load(POPUP_NGUI_PREFAB), Vector3.zero, Quaternion.identity);
			GetComebackBonusPopUp.layer = 0;
			GetComebackBonusPopUp.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			GetComebackBonusPopUp.transform.localPosition = new Vector3(0.0f,0.0f,-150.0f);
			GetComebackBonusPopUp.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			GetComebackBonusPopUp.name = "GetComebackBonusPopUp";
			
	        ComebackBonusInfoPanel = (GameObject)Instantiate(Resources.Load(COMEBACK_BONUS_INFO_PATH), Vector3.zero, Quaternion.identity);
			ComebackBonusInfoPanel.layer = 0;
			// Found by the name set just above, so that rename has to come first.
			ComebackBonusInfoPanel.transform.parent = GameObject.Find("GetComebackBonusPopUp").gameObject.transform;
			ComebackBonusInfoPanel.transform.localPosition = new Vector3(0.0f,0.0f,-10);
			ComebackBonusInfoPanel.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			ComebackBonusInfoPanel.name = "ComebackBonusInfoPanel";
		}
	}
	
	private void NextPopupDisplay()
	{
		IDictionary comebackBonusInfo = combackBonusInfo;
		IList comebackBonusItemList = combackBonusItemList;
		
		// An empty or missing story URL ends by closing the window. Otherwise the last OK stores
		// the URL, sets the story play mode, resets the saved play status to 0 and loads scene
		// index 17.
		if(String.IsNullOrEmpty(Convert.ToString(comebackBonusInfo["story_file_url"])))
		{
			if(comebackBonusItemList.Count == 0)
			{
				endFlag = true;
				GetComebackBonusPopUp.SendMessage("Active", false);
		        Destroy(GetComebackBonusPopUp);
			} 
			else
			{
				GetComebackBonusPopup(); // 次のポップアップ(アイテムの数)を開く
			}	
		}
		else
		{
			if(comebackBonusItemList.Count == 0)
			{
				endFlag = true;
				AppData.StoryFilePath = Convert.ToString(comebackBonusInfo["story_file_url"]);
				AppData.StoryPlayMode = Config.StoryPlayMode.ComebackBonus;
				PlayerPrefs.SetInt("dalsanix_story_play_status", 0);
	            Application.LoadLevel(17);
			} 
			else
			{
				GetComebackBonusPopup(); // 次のポップアップ(アイテムの数)を開く
			}
		}
	}
	
	public bool isDone()
	{
		return endFlag;
	}
}
