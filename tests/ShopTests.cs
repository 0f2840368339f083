/*
 * Tests the shop overlay and the closet end to end through a Play session. Each test loads a
 * scene, opens the shop from the menu bar, and sends messages or clicks to named objects. It then
 * checks the returned screen text, the API requests the game sent (read back through Sent) and the
 * PlayerPrefs left behind. Server replies come from the example folder, and a test can replace one
 * reply by file name with text edited from Example's output. Device state comes from a temporary
 * PlayerPrefs.json folder. Coin arithmetic starts from the example balance of 300.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shop overlay (categories, coins, avatar and interior items, special items, stories, closet slots) and the closet.</summary>
public class ShopTests
{
	/// <summary>
	/// Message that the shop tests send to the menu bar clone to open the shop; every shop test
	/// sends it after its load command.
	/// </summary>
	const string OpenShop = "send StatusBarAndMenuBar(Clone) OnShopBtn";

	/// <summary>
	/// Returns the text of a file in the example folder, found relative to this source file through
	/// CallerFilePath, so it works whatever the test's working directory is. StoryTests.Example
	/// returns only the path, so the two helpers are not interchangeable.
	/// </summary>
	static string Example(string name, [System.Runtime.CompilerServices.CallerFilePath] string here = null)
	{
		return File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "example", name));
	}

	/// <summary>PlayerPrefs that say the age was asked today (the coin shop asks it once a month).</summary>
	static string AgeAsked(int ageType)
	{
		// Each call makes a fresh temporary folder, so no two Play sessions share a device.
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		// The check time is written in the yyyy/MM/dd HH:mm:ss form with the current clock, so the
		// monthly check sees it as recent whenever the test runs. age_type becomes the
		// payment_limit_type that CoinListComesFromShopListAndABuyEndsUnpaid expects, 3 in that
		// test.
		File.WriteAllText(Path.Combine(device, "PlayerPrefs.json"), "{\"ints\":{\"age_type\":" + ageType + "},\"floats\":{},\"strings\":{\"age_check_time\":\"" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "\"}}");
		return device;
	}

	/// <summary>
	/// Opening the shop lands on the fashion category, which requests category 18 from
	/// avatar_shop_list_api. Switching to interior replaces the list with town_parts_shop_list_api
	/// items and swaps the tab sprites to their grey (G) forms.
	/// </summary>
	[Fact]
	public void ShopOpensFromTheMenuBarOnTheFashionItemsAndSwitchesCategories()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", OpenShop);
			// Single fails if the list was requested twice, so this also checks that opening the
			// shop loads it once.
			Assert.Equal("18", play.Sent("avatar_shop_list_api").Single().Form["category_id"]);
			Assert.Contains("ShopAvatarList/ShopAvatarItemList_001/ItemLabel: label \"リボンのワンピース\"", screen);
			Assert.Contains("ShopAvatarList/ShopAvatarItemList_002/ItemPrice: label \"ペロ:50\\nダイヤ:500\"", screen);
			// The trailing newline pins the exact sprite name, so the grey IconShopFashonG variant
			// would not match here.
			Assert.Contains("Anchor/ShopTop/uispriteBtnFashion: sprite IconShopFashon\n", screen);

			screen = play.Run("send ShopTop setShopTypeInterior");
			Assert.Equal("2", play.Sent("town_parts_shop_list_api").Single().Form["town_parts_category_type"]);
			Assert.Contains("Anchor/ShopTop/uispriteBtnInterior: sprite IconShopInterior\n", screen);
			Assert.Contains("Anchor/ShopTop/uispriteBtnFashion: sprite IconShopFashonG", screen);
			Assert.Contains("ShopAvatarList/ShopAvatarItemList_001/ItemLabel: label \"木のテーブル\"", screen);
			// The fashion item's label must be gone, showing that the old rows are cleared rather
			// than added to.
			Assert.DoesNotContain("リボンのワンピース", screen);

			// ストーリーから他のカテゴリへ移ると、ストーリーのボタンはまた押せる
			screen = play.Run("send ShopTop setShopTypeStory", "send ShopTop setShopTypeInterior");
			// The newline after "button" means the story button has no state after its name, which
			// is how the screen text shows it can be pressed again.
			Assert.Contains("Anchor/ShopTop/uibuttonBtnStory: button\n", screen);
		}
	}

	[Fact]
	public void AnEmptyItemListShowsTheNoItemsLabel()
	{
		// Cutting the example at the "avatar_list" key and closing the object with an empty array
		// relies on that key being last in the file; any key after it would be dropped.
		string empty = Example("avatar_shop_list_api.json");
		empty = empty.Substring(0, empty.IndexOf("\"avatar_list\"")) + "\"avatar_list\": []\n}";
		using (var play = new Play(new Dictionary<string, string> { { "avatar_shop_list_api.json", empty } }))
		{
			string screen = play.Run("load 4", OpenShop);
			// The empty list is checked on the controller's noAvatarLabel object, and no
			// ShopAvatarItemList_ rows may be drawn.
			Assert.True(GameObject.Find("ShopAvatar").GetComponent<ShopAvatarItemController>().noAvatarLabel.activeSelf);
			Assert.DoesNotContain("ShopAvatarItemList_", screen);
		}
	}

	[Fact]
	public void CoinListComesFromShopListAndABuyEndsUnpaid()
	{
		// AgeAsked(3) skips the age popup, so opening the jewel tab goes straight to
		// shop_list_api.
		using (var play = new Play(null, AgeAsked(3)))
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeJewel");
			var list = play.Sent("shop_list_api").Single();
			// payment_limit_type mirrors the stored age_type (3 here), and item_category_type 1 is
			// the jewel tab; the ticket tab sends 2.
			Assert.Equal("3", list.Form["payment_limit_type"]);
			Assert.Equal("1", list.Form["item_category_type"]);
			Assert.Contains("ShopCoinListPanel/ShopCoinListGrid/List_001/ItemLabel: label \"ダイヤ100個\"", screen);
			Assert.Contains("ShopCoinListPanel/ShopCoinListGrid/List_002/ItemPrice: label \"600円\"", screen);

			play.Run("send ShopCoinListPanel/ShopCoinListGrid/List_001 OnButton");
			// 課金プラグインは未払いで答える: 開始APIまでで、付与APIは呼ばれずダイヤも増えない
			Assert.Single(play.Sent("new_purchase_start_android_api"));
			Assert.Empty(play.Sent("new_purchase_finish_android_api"));
			// The balance stays at the example 300 because the finish API was never called.
			// IsPurchasing must also be back to false so that another buy can start.
			Assert.Equal(300, PlayerPrefs.GetInt("exchange_coin"));
			Assert.False(GameObject.Find("ShopCoin").GetComponent<ShopCoinController>().IsPurchasing);
		}
	}

	[Fact]
	public void APaidPurchaseIsSentToTheServerAndItsCoinsKept()
	{
		// The overridden finish reply reports 400 coins, which is the balance the test expects to
		// see saved afterwards.
		var replies = new Dictionary<string, string> { { "new_purchase_finish_android_api.json", "{\"result\":true,\"give_status\":1,\"exchange_coin\":400,\"charge_ticket_count\":0}" } };
		using (var play = new Play(replies, AgeAsked(3)))
		{
			// BillingAnswer is static, so it is set just for this test. The finally block puts it
			// back to null, the default unpaid answer, so later tests see no paid purchase.
			AndroidJavaObject.BillingAnswer = "{\"productId\":\"jp.example.daia100\",\"purchaseData\":\"DATA\",\"dataSignature\":\"SIG\"}";
			try
			{
				string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeJewel", "send ShopCoinListPanel/ShopCoinListGrid/List_001 OnButton");
				var finish = play.Sent("new_purchase_finish_android_api").Single();
				// The plugin's purchaseData and dataSignature must be passed unchanged as
				// purchase_data and data_signature.
				Assert.Equal("DATA", finish.Form["purchase_data"]);
				Assert.Equal("SIG", finish.Form["data_signature"]);
				Assert.Equal(400, PlayerPrefs.GetInt("exchange_coin"));
				Assert.Contains("ダイヤ100個を購入しました", screen);
			}
			finally { AndroidJavaObject.BillingAnswer = null; }
		}
	}

	[Fact]
	public void CoinShopAsksTheAgeFirstAndAYoungBuyerIsToldToAskTheirParents()
	{
		// With no device folder the age has never been asked, so the jewel tab must show the age
		// popup before any list request.
		using (var play = new Play())
		{
			play.Run("load 4", OpenShop, "send ShopTop setShopTypeJewel");
			Assert.Empty(play.Sent("shop_list_api"));
			string screen = play.Run("click Anchor/ShopCommonPopupWindow/PopUpWindowAgeChack(Clone)/ButtonAgeLow");
			// The low-age button shows the ask-your-parents caution and stores age_type 1. The
			// list is requested only after that caution's OK, with payment_limit_type 1.
			Assert.Contains("必ずお父さんやお母さんのおゆるしを\\nもらってから買ってください", screen);
			Assert.Equal(1, PlayerPrefs.GetInt("age_type"));
			play.Run("click Anchor/ShopCommonPopupWindow/PopUpWindowCautionInner(Clone)/ButtonOk");
			Assert.Equal("1", play.Sent("shop_list_api").Single().Form["payment_limit_type"]);
			// 年齢は月に一度: チケットのタブは聞き直さずに一覧へ
			play.Run("send ShopTop setShopTypeTicket");
			// Last is used because shop_list_api now has two requests; the ticket tab's request
			// must reuse age type 1 without a second popup.
			Assert.Equal("2", play.Sent("shop_list_api").Last().Form["item_category_type"]);
			Assert.Equal("1", play.Sent("shop_list_api").Last().Form["payment_limit_type"]);
		}
	}

	[Fact]
	public void AvatarItemIsBoughtWithCoinsIntoTheReceiveBox()
	{
		using (var play = new Play())
		{
			// Pressing a row opens its confirm buttons; the buy button then shows the price
			// question before anything is sent.
			play.Run("load 4", OpenShop, "send ShopAvatarList/ShopAvatarItemList_001 OnButton");
			string screen = play.Run("send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnAvatarConfirmBuy");
			Assert.Contains("ConfirmLabel: label \"100ダイヤで本当に購入しますか？\"", screen);
			// ClickCalling is given the handler name rather than an object path, and returns the
			// screen after that click.
			screen = play.ClickCalling("OnConfirmBuy");
			var buy = play.Sent("avatar_shop_api").Single();
			// Item 501 is bought with exchange_coin. The balance drops from 300 to 200, and the
			// item goes to the receive box rather than straight into the closet.
			Assert.Equal("501", buy.Form["m_self_item_id"]);
			Assert.Equal("exchange_coin", buy.Form["payment_type"]);
			Assert.Equal(200, PlayerPrefs.GetInt("exchange_coin"));
			Assert.Contains("『リボンのワンピース 』\\nが受取BOXへ入りました", screen);
		}
	}

	[Fact]
	public void TooFewCoinsOffersTheCoinShopInsteadOfBuying()
	{
		// Cutting the balance in the list reply to 50 puts it below the 100-diamond price.
		var replies = new Dictionary<string, string> { { "avatar_shop_list_api.json", Example("avatar_shop_list_api.json").Replace("\"exchange_coin\": 300", "\"exchange_coin\": 50") } };
		using (var play = new Play(replies))
		{
			play.Run("load 4", OpenShop, "send ShopAvatarList/ShopAvatarItemList_001 OnButton");
			string screen = play.Run("send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnAvatarConfirmBuy");
			// The pink not-enough-diamonds label replaces the confirm question, and Empty proves
			// avatar_shop_api was never called.
			Assert.Contains("[FF69B4]ダイヤが足りません", screen);
			Assert.DoesNotContain("本当に購入しますか", screen);
			Assert.Empty(play.Sent("avatar_shop_api"));
		}
	}

	[Fact]
	public void TryingOnShowsTheItemOnTheAvatarAndTakesItOffAgain()
	{
		using (var play = new Play())
		{
			play.Run("load 4", OpenShop, "send ShopAvatarList/ShopAvatarItemList_001 OnButton");
			// Trying on shows the item's name in the put-on window, with the take-off sprite on
			// its button.
			string screen = play.Run("send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnAvatarConfirmPuton");
			Assert.Contains("ShopAvatarPutonWindow/PutonItemLabel: label \"『リボンのワンピース』\"", screen);
			Assert.Contains("ButtonPutoff/Background: sprite BtnShopTakeoff", screen);
			screen = play.Run("send ShopAvatarPutonWindow BtnUpdateImagePutonWindow");
			// BtnUpdateImagePutonWindow toggles the button back to the take-on sprite, meaning the
			// item is off the avatar again.
			Assert.Contains("ButtonPutoff/Background: sprite BtnShopTakeon", screen);
		}
	}
	[Fact]
	public void BoughtInteriorIsCarriedToTheLivingToBePlaced()
	{
		using (var play = new Play())
		{
			// Item 002 shows a house-level lock label and item 001 has none, so only 001 can be
			// carried to the living room.
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeInterior");
			Assert.Contains("ShopAvatarList/ShopAvatarItemList_002/LimitLabel: label \"おうちLv5で\\n解放されるよ\"", screen);
			Assert.DoesNotContain("ShopAvatarItemList_001/LimitLabel", screen);
			screen = play.Run("send ShopAvatarList/ShopAvatarItemList_001 OnButton", "send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnInteriorConfirmPuton");
			// Choosing to place an interior item leaves the shop for scene 37. The chosen item (ID
			// 1101) is held by the ShopItemData object, and ShopItemSelectInterior reports that it
			// has its data.
			Assert.StartsWith("scene 37 ", screen);
			var item = GameObject.Find("ShopItemData").GetComponent<ShopItemData>().GetSelectShopItemData();
			Assert.Equal(1101, item[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID]);
			Assert.True(GameObject.Find("TownMainController").GetComponent<Town.Main.ShopItemSelectInterior>().IsDataResult);
		}
	}

	[Fact]
	public void InteriorPlacedFromTheShopIsBoughtInTheLiving()
	{
		// Dropping appli_point from 300 to 50 in the list reply makes the table's price 50 peros,
		// which shows in the confirm text below.
		var replies = new Dictionary<string, string> { { "town_parts_shop_list_api.json", Example("town_parts_shop_list_api.json").Replace("\"appli_point\": 300,", "\"appli_point\": 50,") } };
		using (var play = new Play(replies))
		{
			// Starting from scene 1 and the title's StartButton runs the full path into the living
			// room, so the placement happens where the purchase is made.
			play.Run("load 1", "send Top StartButton", OpenShop, "send ShopTop setShopTypeInterior", "send ShopAvatarList/ShopAvatarItemList_001 OnButton",
				"send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnInteriorConfirmPuton");
			Assert.Contains("50ペロで本当に購入しますか？", play.Run("click PinchPanel/InteriorArea/TownContainer/Floor/f2/Interior"));
			string screen = play.ClickCalling("OnConfirmBuy");
			var buy = play.Sent("town_parts_shop_api").Single().Form;
			Assert.Equal("1101", buy["m_house_item_id"]);
			// The floor area that was clicked (f2) is sent as the area along with house item 1101.
			Assert.Equal("f2", buy["area"]);
			Assert.Contains("『木のテーブル 』\\nを購入しました！", screen);
			Assert.Contains("StatusBar/PtLabel: label \"50\"", screen);
		}
	}

	[Fact]
	public void AFailedInteriorPurchaseSaysSoAndCanBeTriedAgain()
	{
		// The shop reply is only result false, so the purchase fails.
		var replies = new Dictionary<string, string> { { "town_parts_shop_list_api.json", Example("town_parts_shop_list_api.json").Replace("\"appli_point\": 300,", "\"appli_point\": 50,") },
			{ "town_parts_shop_api.json", "{ \"result\": false }" } };
		using (var play = new Play(replies))
		{
			play.Run("load 1", "send Top StartButton", OpenShop, "send ShopTop setShopTypeInterior", "send ShopAvatarList/ShopAvatarItemList_001 OnButton",
				"send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnInteriorConfirmPuton", "click PinchPanel/InteriorArea/TownContainer/Floor/f2/Interior");
			Assert.Contains("購入に失敗しました", play.ClickCalling("OnConfirmBuy"));
			play.Run("click PinchPanel/InteriorArea/TownContainer/Floor/f2/Interior");
			play.ClickCalling("OnConfirmBuy");
			// Two requests show that a failure does not block trying again: clicking the same area
			// and confirming sends a second purchase.
			Assert.Equal(2, play.Sent("town_parts_shop_api").Length);
		}
	}

	[Fact]
	public void InteriorWithNoFreePlaceOffersTheRoomInstead()
	{
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		// free_floor_one_area is stored as the string "0", so there is no free place and the
		// interior item cannot be carried to a room.
		File.WriteAllText(Path.Combine(device, "PlayerPrefs.json"), "{\"ints\":{},\"floats\":{},\"strings\":{\"free_floor_one_area\":\"0\"}}");
		using (var play = new Play(null, device))
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeInterior", "send ShopAvatarList/ShopAvatarItemList_001 OnButton", "send ShopAvatarList/ShopAvatarItemList_001/ShopConfirmButton BtnInteriorConfirmPuton");
			// The screen stays on scene 4 and the no-space window offers the room expansion
			// instead.
			Assert.StartsWith("scene 4 ", screen);
			Assert.NotNull(GameObject.Find("ShopCommonPopupWindow/ShopInteriorNoSpaceWindow"));
		}
	}

	[Fact]
	public void RoomIsExpandedWithCoinsAndTooFewCoinsAreRefused()
	{
		using (var play = new Play())
		{
			// One room is already extended, so the next costs 10 diamonds, as the price label
			// shows.
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeInterior", "send ShopAvatar OnExtensionButton");
			// 拡張済み1部屋: 次はダイヤ10
			Assert.Contains("ExchangeCoinInfo: label \"[5c4a54]10[5c4a54]\"", screen);
			screen = play.Run("send ShopAvatar OnDiamond");
			Assert.Contains("ダイヤでお部屋を増やしますか？", screen);
			screen = play.Run("send ShopAvatar OnExtendDiamond");
			Assert.Equal("exchange_coin", play.Sent("town_main_expansion_api").Single().Form["payment_type"]);
			Assert.Contains("お部屋が増えたよ！", screen);
			// The first session pays 10 of 300 diamonds, leaving 290. The second session overrides
			// the expansion reply with exchange_execute_status 1, which is refused and leaves the
			// balance at 300.
			Assert.Equal(290, PlayerPrefs.GetInt("exchange_coin"));
		}
		using (var play = new Play(new Dictionary<string, string> { { "town_main_expansion_api.json", "{\"result\":true,\"exchange_execute_status\":1}" } }))
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeInterior", "send ShopAvatar OnExtensionButton", "send ShopAvatar OnDiamond", "send ShopAvatar OnExtendDiamond");
			Assert.Contains("PULabel(Clone): label \"ダイヤが足りません\"", screen);
			Assert.Equal(300, PlayerPrefs.GetInt("exchange_coin"));
		}
	}
	[Fact]
	public void SpecialItemIsExchangedForCoinsIntoTheReceiveBox()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeSpecial");
			// The special tab asks for several exchange types at once, as one comma-separated
			// list.
			Assert.Equal("109,113,116,136", play.Sent("coin_exchange_item_list_api").Single().Form["exchange_type"]);
			Assert.Contains("ShopAvatarList/ShopSpecialList_001/ItemPurchaseLimit: label \"【お1人様3個まで】\"", screen);
			Assert.Contains("ShopAvatarList/ShopSpecialList_002/ItemPrice: label \"ペロ:500\"", screen);
			screen = play.Run("send ShopAvatarList/ShopSpecialList_001 OnButton", "send ShopAvatarList/ShopSpecialList_001/ShopConfirmButton BtnSetItemConfirmBuy");
			// The confirm detail shows the number owned (2) and the price in diamonds before
			// OnItemConfirmBuy sends the exchange.
			Assert.Contains("DetailLabel: label \"所持数:2\\n値段:100ダイヤ\"", screen);
			screen = play.ClickCalling("OnItemConfirmBuy");
			Assert.Equal("31", play.Sent("coin_exchange_api").Single().Form["m_coin_exchange_item_id"]);
			Assert.Contains("ShopChangeStockBoxWindow/ItemLabel: label \"「ラブパス5枚セット」\"", screen);
			// The balance is checked at 299 after the exchange, and the bought set is shown in the
			// stock-box window.
			Assert.Equal(299, PlayerPrefs.GetInt("exchange_coin"));
		}
	}

	[Fact]
	public void SpecialItemOverItsLimitIsRefused()
	{
		// exchange_execute_status 3 in the exchange reply means the per-person limit is exceeded.
		// The game shows the limit message and no stock-box window.
		string reply = Example("coin_exchange_api.json").Replace("\"exchange_execute_status\": 0", "\"exchange_execute_status\": 3");
		using (var play = new Play(new Dictionary<string, string> { { "coin_exchange_api.json", reply } }))
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeSpecial", "send ShopAvatarList/ShopSpecialList_001 OnButton",
				"send ShopAvatarList/ShopSpecialList_001/ShopConfirmButton BtnSetItemConfirmBuy");
			screen = play.ClickCalling("OnItemConfirmBuy");
			Assert.Contains("購入制限個数を超えているために、\\nアイテムをご購入いただく事ができません", screen);
			Assert.DoesNotContain("ShopChangeStockBoxWindow", screen);
		}
	}

	[Fact]
	public void ClosetIsExpandedWithCoinsAndTooFewCoinsOfferTheCoinShop()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeCloset");
			// The closet tab uses the same list API with exchange_type 3, and each row shows how
			// many outfit slots it adds and its diamond price.
			Assert.Equal("3", play.Sent("coin_exchange_item_list_api").Single().Form["exchange_type"]);
			Assert.Contains("ShopCloset/ShopClosetList/List_001/ItemLabel: label \"5 着分\"", screen);
			Assert.Contains("ShopCloset/ShopClosetList/List_002/ItemPrice: label \"ダイヤ400 個\"", screen);
			screen = play.Run("send ShopCloset/ShopClosetList/List_001 OnButton");
			Assert.Contains("クローゼットを5 拡張しますか？", screen);
			// The exchange is confirmed through OnConfirmExchange, and the success text repeats
			// the slot count.
			screen = play.ClickCalling("OnConfirmExchange");
			Assert.Equal("31", play.Sent("coin_exchange_api").Single().Form["m_coin_exchange_item_id"]);
			Assert.Contains("クローゼットを5 拡張しました", screen);

			// 400ダイヤの枠: 手持ち299では交換せず、ダイヤの購入を勧める
			screen = play.Run("send ShopCloset/ShopClosetList/List_002 OnButton");
			Assert.Contains("[FF69B4]ダイヤが足りません", screen);
			// Single shows the 400-diamond row sent no second exchange.
			Assert.Single(play.Sent("coin_exchange_api"));
		}
	}
	[Fact]
	public void StoryShopListsSeriesAndStoriesBuysOneWithCoinsAndPlaysAnOwnedOne()
	{
		using (var play = new Play())
		{
			// The story tab hides the item list and the dress buttons and shows one tile per
			// series from the list.
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeStory");
			Assert.DoesNotContain("ShopAvatarItemList_", screen);
			Assert.DoesNotContain("DressButton", screen);
			Assert.Contains("ShopStory/seriesGrid/00/labelSeriesTitle: label \"初恋シリーズ\"", screen);
			Assert.Contains("ShopStory/seriesGrid/01/labelSeriesTitle: label \"夏休みシリーズ\"", screen);
			screen = play.Run("send ShopStory/seriesGrid/00 OnTap");
			// Tapping the first series requests its stories by series ID 1. Story rows are named
			// by their shop ID, so 0011 is story 11.
			Assert.Equal("1", play.Sent("story_shop_list_api").Single().Form["m_story_shop_series_id"]);
			Assert.Contains("ShopStory/scrollList/0011/labelStoryTitle: label \"『約束の場所』\"", screen);
			// The _G background marks a story that is not bought yet; after the purchase it
			// becomes plain Bg_BuyStory, with the newline pinning the exact name.
			Assert.Contains("ShopStory/scrollList/0011/spriteBackground: sprite Bg_BuyStory_G", screen);

			screen = play.Run("send ShopStory/scrollList/0011 OnTap");
			Assert.Contains("Text: label \"[5c4a54]を　　100で本当に購入しますか？\"", screen);
			screen = play.Run("send ShopStory SendRequestBuyStory");
			Assert.Equal("11", play.Sent("story_shop_receive_api").Single().Form["m_story_shop_id"]);
			// Buying story 11 costs 100 of 300 coins, leaving 200.
			Assert.Equal(200, PlayerPrefs.GetInt("exchange_coin"));
			Assert.Contains("ShopStory/scrollList/0011/spriteBackground: sprite Bg_BuyStory\n", screen);

			// 購入済みのストーリーは再生: ストーリーファイルを取りに行く
			string list = Example("story_shop_list_api.json").Replace("\"story_file_path\": \"\"", "\"story_file_path\": \"" + play.Player.Server.BaseUrl + "story_\"");
			File.WriteAllText(Path.Combine(play.Data, "story_shop_list_api.json"), list);
			// These taps close the current view and reopen the series, so the list is fetched
			// again with the new path.
			play.Run("send ShopStory/scrollList/0011 OnTap", "send ShopStory/moveTargetObject/00 OnTap", "send ShopStory/seriesGrid/00 OnTap");
			screen = play.Run("send ShopStory/scrollList/0012 OnTap");
			Assert.Contains("再生しますか？", screen);
			play.Run("send ShopStory StoryPlay");
			Assert.Equal(Config.StoryPlayMode.ShopStory, AppData.StoryPlayMode);
			// Playing an owned story sets the shop story mode and downloads story_1001.dat from
			// the rewritten path.
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/story_1001.dat"));
		}
	}

	[Fact]
	public void StoryWithTooFewCoinsIsNotBought()
	{
		// The coin balance is taken from the avatar list reply, so setting it to 50 there leaves
		// too few coins for the 100-coin story.
		var replies = new Dictionary<string, string> { { "avatar_shop_list_api.json", Example("avatar_shop_list_api.json").Replace("\"exchange_coin\": 300", "\"exchange_coin\": 50") } };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 4", OpenShop, "send ShopTop setShopTypeStory", "send ShopStory/seriesGrid/00 OnTap", "send ShopStory/scrollList/0011 OnTap", "send ShopStory SendRequestBuyStory");
			Assert.Contains("が不足しています", screen);
			Assert.Empty(play.Sent("story_shop_receive_api"));
			Assert.Equal(50, PlayerPrefs.GetInt("exchange_coin"));
		}
	}
	/// <summary>A press and a quick release on a closet thumbnail (NGUI's OnPress), as a finger gives it.</summary>
	static string Tap(Play play, string thumbnail)
	{
		// Pressing and releasing at once, with no wait in between, counts as a tap.
		// ClosetDropsSpareItemsButNotTheOneWorn instead waits with the press held, which opens the
		// detail popup.
		GameObject.Find(thumbnail).SendMessage("OnPress", true);
		GameObject.Find(thumbnail).SendMessage("OnPress", false);
		return play.Run("show");
	}

	[Fact]
	public void ClosetListsOwnedPartsDressesTheAvatarAndSavesTheCoordinate()
	{
		using (var play = new Play())
		{
			// The menu's closet button goes to scene 14. There the count label reads 3 of 20
			// owned, and slot 7 of the avatar is wearing item 501.
			string screen = play.Run("load 4", "send Controller ClosetButton");
			Assert.StartsWith("scene 14 ", screen);
			Assert.Contains("NumberOfPossessions/Label: label \"3/20\"", screen);
			Assert.Contains("SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/2/TotalCount: label \"2\"", screen);
			AvatarController avatar = GameObject.Find("Avatar(Closet)").GetComponent<AvatarController>();
			Assert.Equal("501", avatar.IsAppliPutDictionary["7"]);

			// 同じ部位(トップス)の「チェックのシャツ」に着替える
			Tap(play, "SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/2");
			// Tapping another top replaces item 501 in the same slot 7 rather than adding to it.
			Assert.Equal("503", avatar.IsAppliPutDictionary["7"]);
			play.Run("send SelfAvatarList OnDecisionButton");
			var sent = play.Sent("avatar_closet_change_all_api").Single().Form;
			// The save sends the whole closet. The newly worn 503 is sent as 0 and the taken-off
			// 501 as 1.
			Assert.Equal("0", sent["closet[503]"]);
			Assert.Equal("1", sent["closet[501]"]);
			// 保存後はサーバーの着用中(puton_item)で着せ直す
			Assert.Equal("503", avatar.IsAppliPutDictionary["7"]);
			// update_avatar is set to 1 after the save.
			Assert.Equal(1, PlayerPrefs.GetInt("update_avatar"));
		}
	}

	[Fact]
	public void ClosetTabsShowOnlyTheirCategoryAndAnEmptyClosetShowsNone()
	{
		using (var play = new Play())
		{
			// The beauty tab gets the selected sprite (the newline pins the exact name) and shows
			// only the one beauty item, in panel 0.
			string screen = play.Run("load 14", "send SelfAvatarList SelfBeautyListButton");
			Assert.Contains("SelfCategoryButtonGrid/03_BeautyListButton/ButtonImage: sprite BtnBeautyTab\n", screen);
			Assert.Contains("SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/0/", screen);
			Assert.DoesNotContain("SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/1/", screen);
		}
		string empty = Example("avatar_closet_lists_api.json");
		// As with the item list, this cuts the example at the "closet" key and closes it with an
		// empty object. Replace then turns every "3" string token left in the reply into "0",
		// which brings the owned count to 0/20.
		empty = empty.Substring(0, empty.IndexOf("\"closet\"")) + "\"closet\": {}\n}";
		using (var play = new Play(new Dictionary<string, string> { { "avatar_closet_lists_api.json", empty.Replace("\"3\"", "\"0\"") } }))
		{
			string screen = play.Run("load 14");
			Assert.Contains("NumberOfPossessions/Label: label \"0/20\"", screen);
			Assert.DoesNotContain("SelfAvatarListBlock", screen);
		}
	}
	[Fact]
	public void ClosetDropsSpareItemsButNotTheOneWorn()
	{
		using (var play = new Play())
		{
			play.Run("load 14");
			// 長押しで詳細: 着用中(使える数0)の服は捨てられない
			GameObject.Find("SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/0").SendMessage("OnPress", true);
			play.Run("wait 1");
			Assert.False(GameObject.Find("PopUpWindowPanel(Clone)/DropButton").GetComponent<BoxCollider>().enabled);
			// The popup is destroyed directly so the next long press opens a fresh one.
			GameObject.Destroy(GameObject.Find("PopUpWindowPanel(Clone)"));

			GameObject.Find("SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/2").SendMessage("OnPress", true);
			play.Run("wait 1");
			Assert.True(GameObject.Find("PopUpWindowPanel(Clone)/DropButton").GetComponent<BoxCollider>().enabled);
			string screen = play.Run("send PopUpWindowPanel(Clone) OnDropBtn", "send PopUpWindowPanel(Clone) OnYesBtn");
			var sent = play.Sent("avatar_closet_delete_api").Single().Form;
			Assert.Equal("503", sent["item_id"]);
			Assert.Equal("9003", sent["closet_item_id"]);
			// Dropping the spare shirt sends its item ID, its closet entry ID and all 2 copies.
			// The owned count goes from 3 to 2 and panel 2 disappears.
			Assert.Equal("2", sent["delete_num"]);
			Assert.Contains("NumberOfPossessions/Label: label \"2/20\"", screen);
			Assert.DoesNotContain("Panel/2/", screen);
		}
	}
}
