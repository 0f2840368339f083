/*
 * Adapts the scroll list's Initialize call to StoryContainer by pulling the controller and series
 * title out of the row dictionary and passing them on with it.
 */
using UnityEngine;
using System.Collections;
using Shop.Story;

namespace Shop
{
	/// <summary>
	/// ストーリーショップスクロールオブジェクト基底
	/// </summary>
	public class UIScrollObject : UIScrollObjectBase
	{
		/// <summary>
		/// OffScene処理
		/// </summary>
		/// <returns></returns>
		/// <param name='setData'>
		/// Set data.
		/// </param>
		public override void Initialize(System.Collections.IDictionary setData)
		{
			ShopStoryController controller = null;
			if (!ShopStoryConfig.isEmpty(setData, "controller"))
			{
				controller = (ShopStoryController)setData["controller"];
			}
			
			string seriesTitle = string.Empty;
			if (!ShopStoryConfig.isEmpty(setData, "series_title"))
			{
				seriesTitle = System.Convert.ToString(setData["series_title"]);
			}

			// Requires a StoryContainer on the same object; missing keys reach it as a null
			// controller and an empty title.
			this.GetComponent<StoryContainer>().InitializeStoryContainer(setData, controller, seriesTitle);
		}
	}
}
