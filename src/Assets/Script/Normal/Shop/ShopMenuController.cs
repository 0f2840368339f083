using Shop.Common;

/// <summary>
/// ショップ上部メニュー
/// </summary>
public class ShopMenuController {

	/// <summary>
	/// メニューのカテゴリ (ShopCategoryData で渡し、ShopManager.ShopOpen で開く番号)
	/// </summary>
	public enum Category {
		/// <summary>
		/// Tied to ShopConfig.ESelectCategory.STORY so both numberings stay equal.
		/// </summary>
		STORY = (int)ShopConfig.ESelectCategory.STORY,	//!< ストーリー
	}
}
