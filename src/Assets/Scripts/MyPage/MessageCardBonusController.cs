/*
 * Shows a queue of card bonus messages one at a time in a single popup, created from a prefab
 * under the "Anchor" object. Both coroutines take the same path. For each entry they route the
 * popup's OK and close buttons to PopUpClose on this object by SendMessage, give it a new panel,
 * fill the labels, and start the icon load. They then wait frame by frame until PopUpClose sets
 * isClose, and destroy the popup after the last entry. MessageCardBonusMypagePopup takes its list
 * as an argument and clears and sets endFlag, which isDone reports. MessageCardBonusPopup reads
 * AppData.CardBonusList and never touches endFlag. Both share the popup field and isClose, so
 * running them at the same time lets one close click release both waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Mypage
{
	/// <summary>
	/// This component's own gameObject is passed to the popup as the receiver for both buttons, so
	/// PopUpClose must stay on this class under that name.
	/// </summary>
	public class MessageCardBonusController : MonoBehaviour
	{
		#region 定数
		/// <summary>
		/// ポップアップオブジェクトパス.
		/// </summary>
		private const string PopupObjPath = "Prefab/PopUpWindowDNGUI";
		
		/// <summary>
		/// NGUIアンカー.
		/// </summary>
		private const string ObjAnchorName = "Anchor";
		
		/// <summary>
		/// カードボーナスポップアップ.
		/// </summary>
		private const string ObjCardBonusPopupName = "CardBonusPopup";
		#endregion

		#region 変数
		/// <summary>
		/// メッセージカードボーナスPUオブジェクト.
		/// </summary>
		private GameObject MessageCardBonusPopupObject;
		
		/// <summary>
		/// PU表示オブジェクト.
		/// </summary>
		private GameObject MessageCardBonusPanel;
		
		/// <summary>
		/// タイトルラベル.
		/// </summary>
		private UILabel titleLabel;
		
		/// <summary>
		/// 説明ラベル.
		/// </summary>
		private UILabel explainationLabel;
		
		/// <summary>
		/// アイコン.
		/// </summary>
		private GameObject icon;
		
		/// <summary>
		/// アイコン位置.
		/// </summary>
		private Vector3 iconPos;
		
		/// <summary>
		/// PU閉じるスイッチ.
		/// </summary>
		private bool isClose;
		
		/// <summary>
		/// 処理終了フラグ.
		/// </summary>
		private bool endFlag = true;
		#endregion
		
		/// <summary>
		/// マイページ起動時のカードボーナスメッセージ表示.
		/// </summary>
		public IEnumerator MessageCardBonusMypagePopup(IList MessageCardBonusList)
		{
			// With a null list nothing is shown and control goes straight to setting endFlag, so
			// isDone is true at once.
			if(MessageCardBonusList != null)
			{
				// After Destroy at the end of a previous run, Unity's overloaded equality makes
				// the destroyed object compare equal to null, so the next call builds a new popup.
				if(null == MessageCardBonusPopupObject)
				{
					MessageCardBonusPopupObject = Instantiate(Resources.Load(PopupObjPath), Vector3.zero, Quaternion.identity) as GameObject;
					MessageCardBonusPopupObject.layer = 0;
					// GameObject.Find returns an active object named "Anchor"; if none exists,
					// .gameObject throws and no popup is parented.
					MessageCardBonusPopupObject.transform.parent = GameObject.Find(ObjAnchorName).gameObject.transform;
					MessageCardBonusPopupObject.transform.localPosition = new Vector3(0, 0, -250);
					MessageCardBonusPopupObject.transform.localScale = new Vector3(1, 1, 1);
					MessageCardBonusPopupObject.name = ObjCardBonusPopupName; 
					MessageCardBonusPopupObject.SendMessage("SetSize", "large");
					MessageCardBonusPopupObject.SendMessage("CloseButtonCreate");
				}
				
				// endFlag stays false for the whole loop, so a caller polling isDone waits until
				// every entry has been closed.
				endFlag = false;
				
				foreach(IDictionary popUpdata in MessageCardBonusList)
				{
					// The flag is reset before the buttons are wired, so a close from the previous
					// entry cannot skip this one.
					isClose = false;
					
					// OK and close are both pointed at PopUpClose on this object, so either button
					// advances to the next entry.
					MessageCardBonusPopupObject.SendMessage("PUOkButton", MessageCardBonusPopupObject);
					MessageCardBonusPopupObject.SendMessage("PUOkButtonObjectSetter", this.gameObject);
					MessageCardBonusPopupObject.SendMessage("PUCloseButtonObjectSetter", this.gameObject);
					MessageCardBonusPopupObject.SendMessage("PUOkButtonMethodSetter", "PopUpClose");
					MessageCardBonusPopupObject.SendMessage("PUCloseButtonMethodSetter", "PopUpClose");
					
					MessageCardBonusPanel = Instantiate(Resources.Load("Mypage/MessageCardBonusPanel"), Vector3.zero, Quaternion.identity) as GameObject;
					MessageCardBonusPopupObject.SendMessage("PUGameObject", MessageCardBonusPanel);
					
					// タイトル
					titleLabel = MessageCardBonusPanel.transform.FindChild("TitleLabel").GetComponent<UILabel>();
					// Two-character "\n" sequences in the data become real line breaks, e.g.
					// "Bonus\\nUp" shows on two lines. The title comes from display_detail and the
					// explanation from display_name.
					titleLabel.text = popUpdata["display_detail"].ToString().Replace("\\n", "\n");
					
					// 説明
					explainationLabel = MessageCardBonusPanel.transform.FindChild("ExplainationLabel").GetComponent<UILabel>();
					explainationLabel.text = popUpdata["display_name"].ToString().Replace("\\n", "\n");
					
					// アイコンの設定
					icon = MessageCardBonusPanel.transform.FindChild("icon").gameObject;
					// The icon's position is taken with z reduced by one unit and passed as both
					// positions to the image loader.
					iconPos = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z-1);
					
					MessageCardBonusPopupObject.SendMessage("Active", true);
					
					// The (string) cast throws if image_file_name holds a non-string value; a null
					// value passes the cast.
					StartCoroutine(NGUIImageSetter.ImgSetUrl((string)popUpdata["image_file_name"], icon, iconPos, iconPos, icon.transform.localScale));
					// The coroutine yields one frame at a time until PopUpClose runs; if it is
					// never called, this wait never ends.
					while(!isClose)
					{
						yield return null;
					}
				}
				// An empty list still creates the popup and then destroys it straight away.
				GameObject.Destroy(MessageCardBonusPopupObject);
			}
			
			// This is reached both after the loop and when the list is null.
			endFlag = true;
		}
		
		/// <summary>
		/// マイページ処理中のカードボーナスメッセージ表示.
		/// </summary>
		public IEnumerator MessageCardBonusPopup()
		{
			// This is the same flow as MessageCardBonusMypagePopup, but endFlag is left unchanged,
			// so isDone says nothing about this coroutine.
			if(AppData.CardBonusList != null)
			{
				if(null == MessageCardBonusPopupObject)
				{
					MessageCardBonusPopupObject = Instantiate(Resources.Load(PopupObjPath), Vector3.zero, Quaternion.identity) as GameObject;
					MessageCardBonusPopupObject.layer = 0;
					MessageCardBonusPopupObject.transform.parent = GameObject.Find(ObjAnchorName).gameObject.transform;
					MessageCardBonusPopupObject.transform.localPosition = new Vector3(0, 0, -250);
					MessageCardBonusPopupObject.transform.localScale = new Vector3(1, 1, 1);
					MessageCardBonusPopupObject.name = ObjCardBonusPopupName; 
					MessageCardBonusPopupObject.SendMessage("SetSize", "large");
					MessageCardBonusPopupObject.SendMessage("CloseButtonCreate");
				}
				
				foreach(IDictionary popUpdata in AppData.CardBonusList)
				{
					isClose = false;
					
					MessageCardBonusPopupObject.SendMessage("PUOkButton", MessageCardBonusPopupObject);
					MessageCardBonusPopupObject.SendMessage("PUOkButtonObjectSetter", this.gameObject);
					MessageCardBonusPopupObject.SendMessage("PUCloseButtonObjectSetter", this.gameObject);
					MessageCardBonusPopupObject.SendMessage("PUOkButtonMethodSetter", "PopUpClose");
					MessageCardBonusPopupObject.SendMessage("PUCloseButtonMethodSetter", "PopUpClose");
					
					MessageCardBonusPanel = Instantiate(Resources.Load("Mypage/MessageCardBonusPanel"), Vector3.zero, Quaternion.identity) as GameObject;
					MessageCardBonusPopupObject.SendMessage("PUGameObject", MessageCardBonusPanel);
					
					// タイトル
					titleLabel = MessageCardBonusPanel.transform.FindChild("TitleLabel").GetComponent<UILabel>();
					titleLabel.text = popUpdata["display_detail"].ToString().Replace("\\n", "\n");
					
					// 説明
					explainationLabel = MessageCardBonusPanel.transform.FindChild("ExplainationLabel").GetComponent<UILabel>();
					explainationLabel.text = popUpdata["display_name"].ToString().Replace("\\n", "\n");
					
					// アイコンの設定
					icon = MessageCardBonusPanel.transform.FindChild("icon").gameObject;
					iconPos = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z-1);
					
					MessageCardBonusPopupObject.SendMessage("Active", true);
					
					StartCoroutine(NGUIImageSetter.ImgSetUrl((string)popUpdata["image_file_name"], icon, iconPos, iconPos, icon.transform.localScale));
					while(!isClose)
					{
						yield return null;
					}
				}
				GameObject.Destroy(MessageCardBonusPopupObject);
			}
		}
		
		/// <summary>
		/// ポップアップを閉じる.
		/// </summary>
		private void PopUpClose()
		{
			// The popup is told to close before the flag is set; the waiting loop sees the flag on
			// its next frame.
			MessageCardBonusPopupObject.SendMessage("Close");
			isClose = true;
		}
		
		/// <summary>
		/// 終了判定.
		/// </summary>
		/// <returns><c>true</c>, if done was isDoned, <c>false</c> otherwise.</returns>
		public bool isDone()
		{
			// This is true before either coroutine has run, because endFlag starts as true.
			return endFlag;
		}
	}
}
