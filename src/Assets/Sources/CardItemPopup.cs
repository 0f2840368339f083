/*
 * Shows a yes/no confirmation popup after a message card item was sent, when AppData.CardItemData
 * holds that item. Start builds the window under the Anchor found in Awake, composes the label,
 * and wires the popup's yes button to OnItemButton and its no button to OnCloseWindow by name.
 * Both paths go through OnCloseWindow, which starts the bonus popup coroutine, closes the window
 * and clears CardItemData. The yes path then opens the item popup from the status bar's
 * ItemController.
 */
using UnityEngine;

namespace Mypage
{
public class CardItemPopup : MonoBehaviour 
{
	private const string NAME_ANCHOR = "Anchor";
	private const string POPUPWINDOW = "Prefab/PopUpWindowNGUI";
	private const string STATUS_BAR = "StatusBarAndMenuBar(Clone)";
	
	GameObject cardSendConfirmWindow;
	GameObject objAnchor;
	MessageCardBonusController messageCardBonus;
	
	void Awake()
	{
		// Looked up in Awake so that Start, OnItemButton and the window parenting can all use it.
		objAnchor = GameObject.Find(NAME_ANCHOR);
	}
	
	void Start()
	{
		if (AppData.CardItemData != null)
		{
			// Pop-upインスタンス作成
			if (!cardSendConfirmWindow)
			{
				cardSendConfirmWindow = (GameObject)Instantiate(Resources.Load(POPUPWINDOW), Vector3.zero, Quaternion.identity);
				cardSendConfirmWindow.name = "CardSendConfirmWindow";
				cardSendConfirmWindow.layer = 0;
				cardSendConfirmWindow.transform.parent = objAnchor.transform;
				cardSendConfirmWindow.transform.localPosition = new Vector3(0, 0, -210f);
				cardSendConfirmWindow.transform.localScale = new Vector3(1, 1, 1);
			}
			
			// ラベル
			string addMessage;
			
			// The reply date line is added only when receive_start_date exists, is non-null and
			// parses; otherwise the same text without it is used. The bracketed hex tags are NGUI
			// colour codes for the item name and for the rest of the text.
			if ((AppData.CardItemData.Contains("receive_start_date")) && (AppData.CardItemData["receive_start_date"] != null))
			{
				System.DateTime rcvDateTime; 
				if (System.DateTime.TryParse((string)AppData.CardItemData["receive_start_date"], out rcvDateTime))
				{
					addMessage = string.Format("[f7398e]{0}\n\n[5c4a54]を送信しました！\n返信は【{1}】だよ\n持ち物を確認しますか？",
									AppData.CardItemData["item_name"],
									rcvDateTime.ToString("yyyy/MM/dd")
									);
				}
				else
				{
					addMessage = string.Format("[f7398e]{0}\n\n[5c4a54]を送信しました！\n持ち物を確認しますか？",
								AppData.CardItemData["item_name"]
								);
				}
			}
			else
			{
				addMessage = string.Format("[f7398e]{0}\n\n[5c4a54]を送信しました！\n持ち物を確認しますか？",
								AppData.CardItemData["item_name"]
								);
			}
			cardSendConfirmWindow.SendMessage("PULabel", addMessage);
			
			// はいボタンを「OnItemButton」に設定
			cardSendConfirmWindow.SendMessage("PUYesButtonMethodSetter", "OnItemButton");
			
			// いいえボタンを「OnCloseWindow」に設定
			cardSendConfirmWindow.SendMessage("PUNoButtonMethodSetter", "OnCloseWindow");
			
			// YesNOボタンを登録
			cardSendConfirmWindow.SendMessage("PUYNButton", this.gameObject);
			
			// 閉じるボタンの削除
			cardSendConfirmWindow.SendMessage("CloseButtonDelete");
			
			// 大きさ設定
			cardSendConfirmWindow.SendMessage("SetSize", "small");
			
			// アクティブ設定
			cardSendConfirmWindow.SendMessage("Active", true);
			
			// ポップアップウインドウ設定
			cardSendConfirmWindow.transform.FindChild("PULabel").transform.localPosition = new Vector3(0, 35f, -20f);
		}
	}
	
	public void OnCloseWindow()
	{
		// メッセージカードボーナスのポップアップを表示
		messageCardBonus = this.GetComponent<MessageCardBonusController>();	
		StartCoroutine(messageCardBonus.MessageCardBonusPopup());
		
		// ウィンドウを閉じる
		cardSendConfirmWindow.SendMessage("Close");
		// Cleared so that a later Start on this object finds no pending item and shows nothing.
		AppData.CardItemData = null;
	}
	
	public void OnItemButton()
	{
		OnCloseWindow();		
		ItemController itemData = objAnchor.transform.FindChild(STATUS_BAR).gameObject.GetComponent<ItemController>();
		itemData.GetCardItemPopUp();
	}
}
}
