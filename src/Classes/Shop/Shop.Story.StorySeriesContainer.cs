/*
 * Shows one series entry in the story shop and switches between list and detail use through its
 * state. InitializeSeriesContainer, a coroutine that does all its work on its first step, stores
 * the data and controller, fills the title, description, sales end date and character icons, and
 * queues the banner download with the controller. OnTap then either asks the controller for the
 * series' story list or, in Story state, for the series list again and destroys itself. OnBanner
 * and OnBonusCheck open web views.
 */
using System.Collections;
using UnityEngine;
using Shop.Story;

namespace Shop
{
	/// <summary>
	/// シリーズショップを表示するコンテナ
	/// </summary>
	public class StorySeriesContainer : MonoBehaviour
	{
		/// <summary>
		/// シリーズショップタイトルラベル
		/// </summary>
		[SerializeField]
		private UILabel labelSeriesTitle = null;
		/// <summary>
		/// バナーオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject objectBanner = null;
		/// <summary>
		/// シリーズ説明ラベル
		/// </summary>
		[SerializeField]
		private UILabel labelIntroduction = null;
		/// <summary>
		/// 販売終了日時
		/// </summary>
		[SerializeField]
		private UILabel labelSalesEnd = null;
		/// <summary>
		/// アイコン配列
		/// </summary>
		[SerializeField]
		private GameObject[] iconArray = null;
		/// <summary>
		/// キャラアイコンテーブル
		/// </summary>
		[SerializeField]
		private UITable charaTable = null;

		[SerializeField]
		private GameObject newIcon = null;
		/// <summary>
		/// コントローラー
		/// </summary>
		private ShopStoryController controller = null;

		/// <summary>
		/// シリーズ表示データ
		/// </summary>
		private System.Collections.IDictionary seriesData = null;
		/// <summary>
		/// ボーナス取得時に飛ぶWEBViewURL
		/// </summary>
		private string bunusWebURL = string.Empty;
		/// <summary>
		/// バナーURL
		/// </summary>
		private string bannerURL = string.Empty;
		/// <summary>
		/// シリーズストーリーID
		/// </summary>
		private int storySeriesId = -1;
		/// <summary>
		/// シリーズストーリー状態
		/// </summary>
		private ShopStoryController.State state = ShopStoryController.State.Series;
		/// <summary>
		/// 販売終了
		/// </summary>
		private System.DateTime salesEnd = System.DateTime.Now;

		/// <summary>
		/// ステートセッター
		/// </summary>
		public ShopStoryController.State SetState {
			// Set from outside to switch OnTap between opening this series and returning to the
			// series list.
			set {
				state = value;
			}
		}

		/// <summary>
		/// The iterator body runs only when started as a coroutine or stepped; a negative id or
		/// null data hides the object and leaves every field at its default, so taps do nothing.
		/// </summary>
		public IEnumerator InitializeSeriesContainer(
			ShopStoryController setController, int setStorySeriesId, bool newFlag, System.Collections.IDictionary setData, UIDraggablePanel draggablePanel)
		{
			
			if (setStorySeriesId < 0 || setData == null) 
			{
				gameObject.SetActive(false);
				yield break;
			}
			
			seriesData = setData;
			controller = setController;
			storySeriesId = setStorySeriesId;
			
			// Passing true includes inactive children, so drags anywhere on the entry scroll the
			// given panel.
			UIDragPanelContents[] dragPanelContentsArray = GetComponentsInChildren<UIDragPanelContents>(true);
			foreach (UIDragPanelContents dragPanelContents in dragPanelContentsArray) 
			{
				dragPanelContents.draggablePanel = draggablePanel;
			}
			
			if (!ShopStoryConfig.isEmpty(setData, "series_title"))
			{
				labelSeriesTitle.text = System.Convert.ToString(setData["series_title"]);
			}
			else
			{
				labelSeriesTitle.text = string.Empty;
			}
			if (!ShopStoryConfig.isEmpty(setData, "details"))
			{
				labelIntroduction.text = "[5c4a54]" + System.Convert.ToString(setData["details"]);
			}
			else
			{
				labelIntroduction.text = string.Empty;
			}
			if (!ShopStoryConfig.isEmpty(setData, "sale_end_date")) 
			{
				salesEnd = System.Convert.ToDateTime(setData["sale_end_date"]);
			}
			else 
			{
				// Without an end date the label shows the day before the current local time.
				System.DateTime now = System.DateTime.Now;
				now = now.AddDays(-1);
				salesEnd = now;
			}
			// No zero padding is applied: month 3 and day 5 print as 3/5.
			labelSalesEnd.text = "[5c4a54]" + string.Format("{0}/{1}/{2}まで", salesEnd.Year, salesEnd.Month, salesEnd.Day);
			
			newIcon.SetActive(newFlag);
			if (!ShopStoryConfig.isEmpty(setData, "chara_icon_list"))
			{
				System.Collections.IList charaIconList = (System.Collections.IList)setData["chara_icon_list"];
				int charaId = 0;
				// Icon slot n is shown when the list holds the string for n+1, so a list of "1"
				// and "3" shows slots 0 and 2; Contains compares with Equals, so numeric entries
				// never match.
				for (int iconNo = 0; iconNo < iconArray.Length; iconNo++)
				{
					charaId = iconNo + 1;
					if (iconArray[iconNo] == null)
					{
						continue;
					}
					if (charaIconList.Contains(charaId.ToString()))
					{
						iconArray[iconNo].SetActive(true);
					}
					else
					{
						iconArray[iconNo].SetActive(false);
					}
				}
				// Asks the table to lay out its children again after the icons were toggled.
				charaTable.repositionNow = true;
			}
			else
			{
				foreach (GameObject icon in iconArray)
				{
					icon.SetActive(false);
				}
			}
			if (!ShopStoryConfig.isEmpty(setData, "banner_url"))
			{
				bannerURL = System.Convert.ToString(setData["banner_url"]);
			}
			else
			{
				bannerURL = string.Empty;
			}
			if (!ShopStoryConfig.isEmpty(setData, "banner_file_name"))
			{
				string imageName = System.Convert.ToString(setData["banner_file_name"]);
				string url = "http://cdn.app.example/img/banner/" + imageName;
				controller.AddDownloadImageList(url, objectBanner);
			}
		}

		/// <summary>
		/// OnTap event
		/// </summary>
		public void OnTap() 
		{
			if (storySeriesId < 0) 
			{
				return;
			}
			
			// Only active drag contents are disabled, so the entry stops scrolling the panel while
			// the controller loads the stories under this transform.
			if (state == ShopStoryController.State.Series) {
				
				UIDragPanelContents[] dragPanelContentsArray = transform.GetComponentsInChildren<UIDragPanelContents>();
				foreach (UIDragPanelContents dragPanelContents in dragPanelContentsArray)
				{
					dragPanelContents.enabled = false;
				}
				
				controller.SendRequestStoryList(seriesData, storySeriesId, this.transform);
			} 
			else if (state == ShopStoryController.State.Story)
			{
				// In Story state the entry is discarded as the series list is reloaded.
				this.controller.SendRequestSeriesList();
				GameObject.Destroy(gameObject);
			}
		}
		
		/// <summary>
		/// OnBann event
		/// </summary>
		public void OnBanner() 
		{
			if (bannerURL == null || bannerURL.Equals(string.Empty)) 
			{
				return;
			}
			controller.OpenWebView(bannerURL);
		}

		/// <summary>
		/// OnBonusCheck event
		/// </summary>
		public void OnBonusCheck() {
			if (storySeriesId < 0) {
				return;
			}
			// The series id is the query value of the bonus web view.
			controller.OpenWebView("http://app.example/webview/shop_story.php?m_story_shop_series_id=" + storySeriesId.ToString());
		}

	}
}
