/*
 * Drives one expandable entry in the information list: a title row that, when tapped, shows or
 * hides a detail panel below it. InitInformation fills the title and date from the entry's
 * dictionary, sizes the title background and wires the tap to OnTap. The first time the entry
 * opens, TransformState runs InitInformationDetail, which builds the body text, picks a layout
 * (banner above or below the text, a button, or plain text) and sizes and places the panel. Every
 * change in size or visibility ends by repositioning the parent InformationTable so the entries
 * below move. Banner and button taps are forwarded to the InformationController by SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Information
{
	public class InformationDetail : MonoBehaviour
	{
		/// <summary>
		/// Tracks whether the entry counts as open, separately from whether the panel object is
		/// active.
		/// </summary>
		private enum State
		{
			OPEN,
			CLOSE,
		}

		private State state = State.CLOSE;

		private IDictionary infoData;
		/// <summary>
		/// Becomes true once the detail panel has been laid out, so later opens skip the layout.
		/// InitInformation resets it to false.
		/// </summary>
		private bool initializeDetailFlag = false;

		private UIDraggablePanel draggablePanel;

		[SerializeField]private AudioClip openSound;
		[SerializeField]private AudioClip closeSound;
		private UIButtonSound		buttonSound;

		[SerializeField]private Transform		detailPanel;
		[SerializeField]private Transform		detailBackground;
		[SerializeField]private UILabel			detailLabel;
		[SerializeField]private InformationTable	detailContents;

		[SerializeField]private Transform		detailBannerParent;
		[SerializeField]private Transform		detailButton;

		[SerializeField]private UILabel			titleLabel;
		[SerializeField]private UILabel			titleDateLabel;
		[SerializeField]private Transform		titleBackground;

		private InformationController controller;

		/// <summary>
		/// Fills in any references left unassigned in the inspector by looking up children by name.
		/// The button sound is always taken from the title background.
		/// </summary>
		private void Awake()
		{
			if(detailPanel == null) { detailPanel = transform.FindChild(InformationConfig.NameDetailInfo); }
			if(titleLabel == null) {
				Transform colider = transform.FindChild(InformationConfig.NameTitleLabel);
				titleLabel = colider.GetComponent<UILabel>();
			}
			if(titleDateLabel == null) {
				Transform colider = transform.FindChild(InformationConfig.NameTitleDateLabel);
				titleDateLabel = colider.GetComponent<UILabel>(); 
			}
			if(titleBackground == null) { titleBackground = transform.FindChild(InformationConfig.NameTitleBackground); }
			buttonSound = titleBackground.GetComponent<UIButtonSound>();
		}

		/// <summary>
		/// Returns true when the key is missing or its value is null. An empty string does not
		/// count as empty here, so callers test for it separately.
		/// </summary>
		private bool IsEmpty(IDictionary checkData, string key)
		{
			if(checkData.Contains(key) && checkData[key] != null) { return false; }
			return true;
		}

		/// <summary>
		/// Formats with "ddd" under the ja-JP culture, which gives that culture's abbreviated
		/// weekday name. Changing the calendar does not change the weekday.
		/// </summary>
		private string GetDayPfWeek(DateTime date)
		{
			CultureInfo ci = new CultureInfo("ja-JP", false);
			ci.DateTimeFormat.Calendar = new JapaneseCalendar();
			return date.ToString("ddd", ci);
		}

		public void InitInformation(IDictionary setData, UIDraggablePanel setDraggablePanel, InformationController setController, InformationConfig.DetailType detailType)
		{
			if(setData != null) {
				infoData = setData;
				controller = setController;
				draggablePanel = setDraggablePanel;

				// Data may hold a literal backslash followed by n. This is turned into a real line
				// break before the text is shown.
				if(!IsEmpty(infoData, InformationConfig.KeyTitleText) && !infoData[InformationConfig.KeyTitleText].Equals(string.Empty)) {
					string labelText = infoData[InformationConfig.KeyTitleText].ToString();
					labelText = labelText.Replace("\\n", "\n");
					titleLabel.text = labelText;
				}

				if(!IsEmpty(infoData, InformationConfig.KeyTitleDate) && !infoData[InformationConfig.KeyTitleDate].Equals(string.Empty)) {
					try {
						// If the date can't be parsed, the message is logged and the date label is
						// cleared. Otherwise the label shows month/day(weekday) with no zero
						// padding.
						DateTime titleDate = Convert.ToDateTime(infoData[InformationConfig.KeyTitleDate]);
						string day = GetDayPfWeek(titleDate);
						titleDateLabel.text = string.Format("{0}/{1}({2})", titleDate.Month, titleDate.Day, day);
					} catch(System.Exception e) {
						Debug.Log(e.Message);
						titleDateLabel.text = string.Empty;
					}
				}

				// The title background is as tall as the wrapped lines times the label's y-scale,
				// plus a margin above and below. For example, 2 lines at scale 24 give 48 + 2 ×
				// DetailMargin. When setData is null the height is left as it was.
				int titleLineCount = CountTextLine(titleLabel.text, titleLabel.font, titleLabel.lineWidth, (int)titleLabel.transform.localScale.x);
				float titleDetailHeight = titleLineCount * titleLabel.transform.localScale.y + InformationConfig.DetailMargin * 2;
				titleBackground.localScale = new Vector3(titleBackground.localScale.x, titleDetailHeight, titleBackground.localScale.z);
			}

			// The drag and tap wiring is done even when setData is null, so the row still scrolls
			// with the list and responds to taps.
			titleBackground.GetComponent<UIDragPanelContents>().draggablePanel = draggablePanel;
			UIButtonMessage message = titleBackground.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
			message.functionName = "OnTap";

			// Starts collapsed and forces the detail to be laid out again on the next open, since
			// the data may have changed.
			initializeDetailFlag = false;
			detailPanel.gameObject.SetActive(false);

			// 個別ダイアログで表示されているなら以下の処理
			if(detailType == InformationConfig.DetailType.INDIVIDUAL) {
				// In an individual dialog the row can't be tapped, scaled or sounded. It opens
				// straight away through OnTap.
				titleBackground.GetComponent<UIButtonMessage>().enabled = false;

				titleBackground.GetComponent<UIButtonScale>().enabled = false;
				buttonSound.enabled = false;
				OnTap();
			}
		}

		/// <summary>
		/// Coroutine that builds the detail panel. The text, its line count and the chosen mode
		/// decide the contents height. The background is then scaled to fit, and the panel is
		/// placed directly under the title background.
		/// </summary>
		IEnumerator InitInformationDetail()
		{
			if(infoData != null && !IsEmpty(infoData, InformationConfig.KeyDetailText) && !infoData[InformationConfig.KeyDetailText].Equals(string.Empty)) {
				if(detailContents == null) { detailContents = detailPanel.FindChild(InformationConfig.NameDetailContents).GetComponent<InformationTable>(); }
				if(detailLabel == null) { detailLabel = detailContents.transform.FindChild("Text").GetChild(0).GetComponent<UILabel>(); }
				if(detailBackground == null) { detailBackground = detailPanel.FindChild(InformationConfig.NameDetailBackground); }
				if(detailButton == null) { detailButton = detailContents.transform.FindChild(InformationConfig.NameDetailButton); }

				// The body text gets the same colour tag prefix that the footer's page label uses.
				string mainText = "[5c4a54]" + (string)infoData[InformationConfig.KeyDetailText];
				mainText = mainText.Replace("\\n", "\n");

				float fontScale = detailLabel.transform.localScale.y;
				int lineCount = CountTextLine(mainText, detailLabel.font, detailLabel.lineWidth, (int)fontScale);

				if(detailBannerParent == null) { detailBannerParent = detailContents.transform.FindChild(InformationConfig.NameBanner); }
				float detailContentsHeight = 0;
				float spriteHeight = 0;
				float padding = 0;
				float imgHeight = 0;

				// 表示モード決定
				if(!IsEmpty(infoData, InformationConfig.KeyBannerLinkType)) {
					int LinkType = Convert.ToInt32(infoData[InformationConfig.KeyBannerLinkType]);
					detailBannerParent.gameObject.SetActive(true);
					detailButton.gameObject.SetActive(false);
					
					if(LinkType == (int)InformationConfig.DetailLinkMode.TOP_LINK || LinkType == (int)InformationConfig.DetailLinkMode.LAST_LINK) {
						// A banner mode with no image URL falls back to NO_LINK, so neither a
						// banner nor a button is shown.
						if(IsEmpty(infoData, InformationConfig.KeyBannerImgURL)) { LinkType = (int)InformationConfig.DetailLinkMode.NO_LINK; }
					}

					if(LinkType == (int)InformationConfig.DetailLinkMode.TOP_LINK || LinkType == (int)InformationConfig.DetailLinkMode.LAST_LINK) {
						if(LinkType == (int)InformationConfig.DetailLinkMode.TOP_LINK) {
							// The names "1" and "2" mark which child comes first. TOP_LINK puts
							// the banner before the text, and LAST_LINK puts it after.
							detailBannerParent.name = "1";
							detailLabel.transform.parent.name = "2";
						} else if(LinkType == (int)InformationConfig.DetailLinkMode.LAST_LINK) {
							detailBannerParent.name = "2";
							detailLabel.transform.parent.name = "1";
						}

						padding = detailContents.padding.y * 2;
						// This first layout runs while imgHeight is still 0, so the text is placed
						// before the banner image loads. Once the image arrives, imgHeight takes
						// the banner's y-scale and the shared layout below runs again with it.
						detailContentsHeight = lineCount * fontScale + imgHeight;
						detailContents.transform.localPosition = new Vector3(detailContents.transform.localPosition.x, detailContentsHeight * 0.5f + padding, detailContents.transform.localPosition.z);

						spriteHeight = InformationConfig.DetailMargin * 2 + detailContentsHeight + padding;
						detailBackground.localScale = new Vector3(detailBackground.localScale.x, spriteHeight, 1);
						// The panel centre sits half of (detail height + title height) below the
						// entry origin. For example, 200 and 60 give −130.
						detailPanel.localPosition = new Vector3(detailPanel.localPosition.x, -(spriteHeight + titleBackground.localScale.y) * 0.5f, detailPanel.localPosition.z);

						detailContents.Reposition();
						transform.parent.GetComponent<InformationTable>().Reposition ();

						Transform banner = detailBannerParent.GetChild(0);
						// Waits until the banner image has loaded so its final scale can be read.
						yield return StartCoroutine(NGUIImageSetter.ImgSetUrl(Convert.ToString(infoData[InformationConfig.KeyBannerImgURL]), banner.gameObject, banner.localPosition, banner.localPosition));
						imgHeight = banner.localScale.y;
					} else if(LinkType == (int)InformationConfig.DetailLinkMode.BUTTON) {
						detailBannerParent.gameObject.SetActive(false);
						detailButton.gameObject.SetActive(true);

						Transform background = detailButton.GetChild(0);
						UIButtonMessage uibutton = background.GetComponent<UIButtonMessage>();
						uibutton.target = this.gameObject;
						uibutton.functionName = "OnDetailButton";

						detailLabel.transform.parent.name = "1";
						detailButton.name = "2";
						
						padding = detailContents.padding.y * 2;
						imgHeight = background.localScale.y;
					} else {
						detailButton.gameObject.SetActive(false);
						padding = detailContents.padding.y;
						detailBannerParent.gameObject.SetActive(false);
					}
				} else {
					detailButton.gameObject.SetActive(false);
					padding = detailContents.padding.y;
					detailBannerParent.gameObject.SetActive(false);
				}

				// Final layout. Contents height = lines × font scale + image or button height, and
				// contents are raised by half of that plus padding. For example, 5 lines × 20 +
				// 100 = 200, and the background becomes 2 × DetailMargin + 200 + padding.
				detailContentsHeight = lineCount * fontScale + imgHeight;
				detailContents.transform.localPosition = new Vector3(detailContents.transform.localPosition.x, detailContentsHeight * 0.5f + padding, detailContents.transform.localPosition.z);

				spriteHeight = InformationConfig.DetailMargin * 2 + detailContentsHeight + padding;
				detailBackground.localScale = new Vector3(detailBackground.localScale.x, spriteHeight, 1);
				detailPanel.localPosition = new Vector3(detailPanel.localPosition.x, -(spriteHeight + titleBackground.localScale.y) * 0.5f, detailPanel.localPosition.z);

				initializeDetailFlag = true;
				detailLabel.text = mainText;

				detailContents.Reposition();
				gameObject.transform.parent.GetComponent<InformationTable>().Reposition ();
			} else {
				// With no detail text the panel is hidden again. The flag stays false, so each
				// later open runs this check again.
				detailPanel.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Counts the lines the font's wrapping produces. lineWidth is divided by the label scale
		/// to get the width in font units. Null text or font gives 0. For example, wrapped
		/// "a\nb\nc" has 2 breaks, so it counts as 3 lines.
		/// </summary>
		private int CountTextLine(string text, UIFont font, int lineWidth, int fontScale)
		{
			if(text == null || font == null) {
				return 0;
			}
			string wrapText = font.WrapText(text, lineWidth / fontScale, 0);
			return GetLineCount(wrapText, "\n") + 1;
		}

		public int GetLineCount(string text, string targetChara)
		{
			// Counts occurrences by the length lost when removing them. "a\nb\nc" is 5 long and 3
			// without breaks, giving 2. For a longer target the result is the number of characters
			// removed.
			return text.Length - text.Replace(targetChara, string.Empty).Length;
		}

		private void OnTap()
		{
			StartCoroutine(TransformState());
		}

		/// <summary>
		/// Toggles the entry. Opening activates the panel and builds it on first use; closing hides
		/// it. The sound clip is set to the matching open or close clip, or cleared when none is
		/// assigned. The parent table is repositioned only if visibility actually changed.
		/// </summary>
		IEnumerator TransformState()
		{
			bool isTransform = false;
			if(state == State.CLOSE) {
				if(!detailPanel.gameObject.activeSelf) {
					detailPanel.gameObject.SetActive(true);

					if(buttonSound.enabled && openSound) {
						buttonSound.audioClip = openSound;
					} else if(buttonSound.enabled) {
						buttonSound.audioClip = null;
					}

					isTransform = true;
				}

				if(!initializeDetailFlag) { yield return StartCoroutine(InitInformationDetail()); }

				state = State.OPEN;
			} else if(state == State.OPEN) {
				if(detailPanel.gameObject.activeSelf) {
					detailPanel.gameObject.SetActive(false);

					if(buttonSound.enabled && closeSound) {
						buttonSound.audioClip = closeSound;
					} else if(buttonSound.enabled) {
						buttonSound.audioClip = null;
					}

					isTransform = true;
				}

				state = State.CLOSE;
			}

			if(isTransform) {
				transform.parent.GetComponent<InformationTable>().Reposition ();
			}
		}

		private void OnBanner()
		{
			// Does nothing when the link URL is missing or empty; otherwise the controller opens
			// it in a web view.
			if(IsEmpty(infoData, InformationConfig.KeyOnBannerURL) || infoData[InformationConfig.KeyOnBannerURL].ToString().Equals(string.Empty)) {
				return;
			}

			controller.SendMessage("OpenWebView", infoData[InformationConfig.KeyOnBannerURL].ToString());
		}

		private void OnDetailButton()
		{
			// Hands the whole entry dictionary to the controller.
			if(controller != null) { controller.SendMessage ("SendRequestInformationDetail", infoData); }
		}
	}
}
