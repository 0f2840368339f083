using Shop.Common;

/// <summary>
/// ショップの商品一覧
/// </summary>
public class ShopScrollController {

	/// <summary>
	/// 商品の種類 (購入完了の通知で ShopCoinController から渡される番号)
	/// </summary>
	public enum ItemCategory {
		/// <summary>
		/// Mirrors ShopConfig.ESelectCategory.STORY, matching ShopMenuController.Category.STORY's
		/// number.
		/// </summary>
		STORY = (int)ShopConfig.ESelectCategory.STORY,	//!< ストーリー
	}
}
