/*
 * Fills one story button in the story shop list from a server dictionary and routes taps to the
 * shop controller. InitializeStoryContainer must run first: it stores the data and controller,
 * splits the title into series and story labels, and picks owned or unowned styling. It then shows
 * the payment icon through SetPayTypeIcon and renames the object by a zero-padded shop id. OnTap
 * reads the stored owned flag, payment type and data to choose which controller popup to open.
 */
using System.Collections;
using UnityEngine;
using Shop.Story;

namespace Shop
{
	/// <summary>
	/// ストーリーデータを表示するクラス
	/// </summary>
	public class StoryContainer : MonoBehaviour
	{
		/// <summary>
		/// ストーリーショップコントローラー
		/// </summary>
		private ShopStoryController controller = null;
		/// <summary>
		/// シリーズの表記ラベル
		/// </summary>
		[SerializeField]
		private UILabel labelSeriesTitle = null;
		/// <summary>
		/// ストーリーの表記ラベル
		/// </summary>
		[SerializeField]
		private UILabel labelStoryTitle = null;
		/// <summary>
		/// 支払タイプ
		/// </summary>
		[SerializeField]
		private UISprite spritePayTypeIcon = null;
		
		/// <summary>
		/// 価格
		/// </summary>
		[SerializeField]
		private UILabel labelPrice = null;
		/// <summary>
		/// ボタン背景
		/// </summary>
		[SerializeField]
		private UISprite spriteBackground = null;

		/// <summary>
		/// Set from has_story_flag; when true a tap opens the play popup instead of any purchase
		/// flow.
		/// </summary>
		private bool hasStory = false;

		private int paymentType;
		
		/// <summary>
		/// ストーリーデータ
		/// </summary>
		private System.Collections.IDictionary storyData = null;
		/// <summary>
		/// ストーリーID
		/// </summary>
		private int storyShopId = -1;
		
		
		public void InitializeStoryContainer(
			System.Collections.IDictionary setData, ShopStoryController setController, string seriesTitle)
		{
			// The controller is stored before the null check, so with null data the labels keep
			// their prefab text while the controller is still set.
			controller = setController;
			if (setData == null)
			{
				return;
			}
			storyData = setData;
			
			if (!Helper.IsEmpty(storyData, "story_title"))
			{
				// Text before the first 『 is the series name and the next segment is the story
				// title, so A『B』 gives series A and story 『B』; a title without 『 splits into one
				// element.
				string[] wordSplit = System.Convert.ToString(storyData["story_title"]).Split('『');
				if (wordSplit != null && wordSplit.Length > 1)
				{	
					labelSeriesTitle.text = wordSplit[0];
					// Split drops the separator, so it is put back in front of the story title;
					// segments after a second 『 are not shown.
					System.Text.StringBuilder tempWord = new System.Text.StringBuilder('『'.ToString());
					tempWord.Append(wordSplit[1]);
					labelStoryTitle.text = tempWord.ToString();
				} 
				else if (wordSplit != null && wordSplit.Length == 1) 
				{
					labelStoryTitle.text = wordSplit[0];
					if (seriesTitle != null && !seriesTitle.Equals(string.Empty)) 
					{
						labelSeriesTitle.text = seriesTitle;
					}
					else
					{
						labelSeriesTitle.text = string.Empty;
					}
				}
				else
				{
					labelStoryTitle.text = string.Empty;
					labelSeriesTitle.text = (!string.IsNullOrEmpty(seriesTitle)) ? seriesTitle : string.Empty;
				}
			}
			else
			{
				labelStoryTitle.text = string.Empty;
				labelSeriesTitle.text = (!string.IsNullOrEmpty(seriesTitle)) ? seriesTitle : string.Empty;
			}
			
			if (!ShopStoryConfig.isEmpty(storyData, "m_story_shop_id"))
			{
				storyShopId = System.Convert.ToInt32(storyData["m_story_shop_id"]);
			}
			else
			{
				storyShopId = -1;
			}
			// Owned stories get the Bg_BuyStory background and COLOR_HAS_STORY, others the _G
			// variants; the series label changes its text color while the story label changes only
			// its effect color.
			if (!ShopStoryConfig.isEmpty(storyData, "has_story_flag") &&  System.Convert.ToBoolean(storyData["has_story_flag"])) {
				hasStory = true;
				spriteBackground.spriteName = "Bg_BuyStory";
				labelSeriesTitle.color = ShopStoryConfig.COLOR_HAS_STORY;
				labelStoryTitle.effectColor = ShopStoryConfig.COLOR_HAS_STORY;
			} else {
				hasStory = false;
				spriteBackground.spriteName = "Bg_BuyStory_G";
				labelSeriesTitle.color = ShopStoryConfig.COLOR_HAS_STORY_G;
				labelStoryTitle.effectColor = ShopStoryConfig.COLOR_HAS_STORY_G;
			}

			paymentType = System.Convert.ToInt32(storyData["pay_type"]);
			// Types 1 and 2 show the price with different icons; type 3 passes 3, which
			// SetPayTypeIcon has no case for, so icon and price are both hidden.
			if (paymentType == 1) {
				int price = ((!ShopStoryConfig.isEmpty(storyData, "price")) ? System.Convert.ToInt32(storyData["price"]) : 0);
				this.SetPayTypeIcon(paymentType, price);
			} else if (paymentType == 2) {
				int price = ((!ShopStoryConfig.isEmpty(storyData, "price")) ? System.Convert.ToInt32(storyData["price"]) : 0);
				this.SetPayTypeIcon(paymentType, price);
			} else if (paymentType == 3) {
				int price = 0;
				this.SetPayTypeIcon(paymentType, price);
			} else {
				// Other values first hide icon and price, then apply their own type: 0 shows the
				// free icon, anything else stays hidden.
				this.SetPayTypeIcon(System.Convert.ToInt32(3), 0);
				this.SetPayTypeIcon(paymentType, 0);
			}

			string zeroPlus = string.Empty;
			int storyShopdIdLength = storyShopId.ToString().Length;
			// Pads the id to four digits for the object name: 7 becomes 0007, 12345 stays 12345,
			// and the default -1 becomes 00-1.
			if (storyShopdIdLength < 4) {
				for (int i = 1; i <= (4 - storyShopdIdLength); i++) {
					zeroPlus += "0";
				}
			}
			gameObject.name = zeroPlus + storyShopId.ToString();
		}

		/// <summary>
		/// Type 0 shows the free icon with the price hidden; 1 and 2 show the price beside their
		/// own icons at the paid position; other values hide both.
		/// </summary>
		private void SetPayTypeIcon(int typeId, int price)
		{
			switch (typeId) 
			{
			case 0:
			{
				labelPrice.gameObject.SetActive(false);
				spritePayTypeIcon.gameObject.SetActive(true);
				spritePayTypeIcon.spriteName = "Btm_BuyStory_F";
				spritePayTypeIcon.transform.localPosition = Shop.Story.ShopStoryConfig.POSITION_FREE_ICON;
				break;
			}
			case 1:
			{
				labelPrice.gameObject.SetActive(true);
				spritePayTypeIcon.gameObject.SetActive(true);
				spritePayTypeIcon.spriteName = "Btm_BuyStory_D";
				spritePayTypeIcon.transform.localPosition = Shop.Story.ShopStoryConfig.POSITION_PAY_ICON;
				labelPrice.text = price.ToString();
				break;
			}
			case 2:
			{
				labelPrice.gameObject.SetActive(true);
				spritePayTypeIcon.gameObject.SetActive(true);
				spritePayTypeIcon.spriteName = "Btm_BuyStory_P";
				spritePayTypeIcon.transform.localPosition = Shop.Story.ShopStoryConfig.POSITION_PAY_ICON;
				labelPrice.text = price.ToString();
				break;
			}
			default:
			{
				labelPrice.gameObject.SetActive(false);
				spritePayTypeIcon.gameObject.SetActive(false);
				break;
			}
			}
		}

		/// <summary>
		/// OnTap event
		/// </summary>
		public void OnTap() {
			
			if (controller == null) {
				return;
			}
			
			// Owned stories open the play popup; unowned type 3 stories open the fes confirmation
			// whether or not epilogue_sell_flag is present; all others open the buy confirmation
			// with this object.
			if (hasStory) {
				controller.OpenPlayPopUp(storyData);
			} else if (!ShopStoryConfig.isEmpty(storyData, "epilogue_sell_flag") && paymentType == 3) {
				controller.FesNotClearConfirmPopUp(storyData, gameObject);
			} else if (paymentType == 3) {
				controller.FesNotClearConfirmPopUp(storyData, gameObject);
			} else {
				controller.OpenBuyConfirmPopUp(storyData, gameObject);
			}
		}

	}
}
