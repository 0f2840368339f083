/*
 * Walks the album, the receive box and the item box through Play command strings. The checks are
 * on the screen text that Play.Run returns, on the bodies and forms of the recorded requests, and
 * on PlayerPrefs values. Reply copies an example reply and changes pieces of its text, so a single
 * test can make an item locked, a purchase short or a list empty. Here locates the example folder
 * for Reply, and Sent narrows the recorded requests to their bodies.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The album (illustrations, story and voice collections), the receive box and the item box.
/// </summary>
public class CollectionTests
{
	const string Bar = "Anchor/StatusBarAndMenuBar(Clone)";
	const string Items = "Anchor/ItemPanel(Clone)/";
	/// <summary>
	/// Dialog and DDialog are two different popup roots, and each test uses the one its screen
	/// opens.
	/// </summary>
	const string Dialog = "Anchor/PopUpWindowNGUI(Clone)/";
	const string DDialog = "Anchor/PopUpWindowDNGUI(Clone)/";

	/// <summary>An example/ reply with pieces of its text changed (from, to, from, to ...).</summary>
	static Dictionary<string, string> Reply(string name, params string[] changes)
	{
		// The example folder sits beside this test folder, and it is found from the source path
		// that Here returns.
		string text = File.ReadAllText(Path.Combine(Here(), "..", "example", name));
		// changes is read in pairs of from and to, so an odd count would index past the end on the
		// last pair.
		for (int i = 0; i < changes.Length; i += 2)
		{
			// Asserting that the from text exists makes a stale example fail here rather than
			// leave the reply silently unchanged. Replace then swaps every occurrence, not only
			// the first.
			Assert.Contains(changes[i], text);
			text = text.Replace(changes[i], changes[i + 1]);
		}
		return new Dictionary<string, string> { { name, text } };
	}

	/// <summary>
	/// CallerFilePath fills path with this source file's compile-time path, so the lookup does not
	/// depend on the working directory.
	/// </summary>
	static string Here([CallerFilePath] string path = null)
	{
		return Path.GetDirectoryName(path);
	}

	/// <summary>
	/// Returns only the bodies of requests to api, in the order they were sent, so they can be
	/// compared as plain strings.
	/// </summary>
	static string[] Sent(Play play, string api)
	{
		return play.Sent(api).Select(r => r.Body).ToArray();
	}

	/// <summary>
	/// Each Run loads scene 6 first, so every button starts from the album top: 7 for
	/// illustrations, 9 for stories, 41 for voices and 26 on return.
	/// </summary>
	[Fact]
	public void AlbumTopOpensEachCollectionAndGoesBackToTheMenu()
	{
		using (var play = new Play())
		{
			Assert.StartsWith("scene 7", play.Run("load 6", "send CollectionTop StillButton"));
			Assert.StartsWith("scene 9", play.Run("load 6", "send CollectionTop StoryCollectionButton"));
			Assert.StartsWith("scene 41", play.Run("load 6", "send CollectionTop VoiceCollectionButton"));
			Assert.StartsWith("scene 26", play.Run("load 6", "send CollectionTop OnButtonReturn"));
		}
	}

	[Fact]
	public void AlbumTutorialShowsOnTheFirstVisitAndSendsItsStatus()
	{
		using (var play = new Play())
		{
			// The flag is static state and is set before loading. Posting tutorial status 14
			// clears it, so a second load no longer shows the tutorial text.
			UserData.IsFirstAlbum = true;
			Assert.Contains("思い出が保存されるよ", play.Run("load 6"));
			play.Run("send TutorialUtility UpdateTutorialStatus");
			Assert.Equal(new[] { "tutorial_status_id=14&tutorial_status=1" }, Sent(play, "tutorial_status_update_api"));
			Assert.False(UserData.IsFirstAlbum);
			Assert.DoesNotContain("思い出が保存されるよ", play.Run("load 6"));
		}
	}

	[Fact]
	public void IllustrationsShowTheOwnedOnesAndOpenOne()
	{
		using (var play = new Play())
		{
			string list = play.Run("load 7", "send CollectionIllustCharaList OnButtonIcon @Chara", "wait 1");
			Assert.StartsWith("scene 8", list);
			// The illustration list numbers its pages from zero, so the first request asks for
			// page=0.
			Assert.Equal("m_chara_id=0&category_type=1&page=0", Sent(play, "illust_collection_list_api")[0]);
			Assert.Contains("addTabObj/2/Label: label \"フェス限\"", list);
			Assert.Contains("Grid/Panel00/01/Background: sprite", list);
			Assert.Contains("Grid/Panel00/02/Background: sprite", list);
			Assert.DoesNotContain("Panel01/03/Background", list);
			const string Second = "CollectionIllustList/IllustScroll/Grid/Panel00/02";
			// The click on the second item comes before the send that names it, and the detail
			// then shows that item's sprite and caption.
			play.Run("click " + Second);
			string open = play.Run("send CollectionIllustList Illust02 @" + Second);
			Assert.Contains("Anchor/02/Background: sprite", open);
			Assert.Contains("MessagePanel/Label: label \"雨の日の帰り道\"", open);
		}
	}

	[Fact]
	public void IllustrationPagerAndTabsAskForTheirPage()
	{
		using (var play = new Play())
		{
			Assert.Contains("pager/CurrentPage: label \"1/2\"", play.Run("load 7", "send CollectionIllustCharaList OnButtonIcon @Chara"));
			int before = Sent(play, "illust_collection_list_api").Length;
			// Previous on the first page sends no request, so the count stays at before.
			play.Run("click pager/BtnPagerPre");
			Assert.Equal(before, Sent(play, "illust_collection_list_api").Length);
			Assert.Contains("pager/CurrentPage: label \"2/2\"", play.Run("click pager/BtnPagerNext"));
			// setPage 3 points past the last of two pages, yet the request still goes out as
			// page=1, which is the last page when counting from zero. Switching to tab 2 then
			// starts that category at page=0. The last three bodies are therefore Next's page=1,
			// the set page's page=1, and category_type=2 with page=0.
			play.Run("send CollectionIllustListController setPage 3", "send CollectionIllustListController OnPager");
			play.Run("send CollectionIllustListController OnTabButton @CollectionIllustListController/addTabObj/2");
			string[] sent = Sent(play, "illust_collection_list_api");
			Assert.Equal("m_chara_id=0&category_type=1&page=1", sent[sent.Length - 3]);
			Assert.Equal("m_chara_id=0&category_type=1&page=1", sent[sent.Length - 2]);
			Assert.Equal("m_chara_id=0&category_type=2&page=0", sent[sent.Length - 1]);
		}
	}

	[Fact]
	public void LockedIllustrationTellsHowToGetIt()
	{
		using (var play = new Play())
		{
			play.Run("load 7", "send CollectionIllustCharaList OnButtonIcon @Chara");
			// OnNoticeMessage receives the locked frame as its argument and answers with the
			// unlock condition in the DDialog popup, not with the illustration.
			string screen = play.Run("send CollectionIllustList OnNoticeMessage @CollectionIllustList/IllustScroll/Grid/Panel01/Frame03");
			Assert.Contains(DDialog + "PULabel(Clone): label \"第3話をクリアすると手に入ります\"", screen);
		}
	}

	[Fact]
	public void StoryCollectionReplaysAStoryAndComesBack()
	{
		using (var play = new Play())
		{
			string list = play.Run("load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara");
			Assert.StartsWith("scene 10", list);
			Assert.Contains("grid/01/TitleLabel: label \"『雨の日の帰り道』\"", list);
			Assert.Contains("を再生しますか？", play.Run("click CollectionStoryList/grid/00"));
			Assert.StartsWith("scene 18", play.Run("click " + DDialog + "PUYesButton(Clone)"));
			Assert.Equal(new[] { "m_story_album_id=11" }, Sent(play, "story_collection_play_api"));
			// The story is played through its choice and confirmation. Ending a replay goes back
			// to scene 10, and no story_end_api request is recorded for it.
			play.Run("send StoryPlay OnClickClearButton", "send StoryPlay OnClickClearButton", "send StoryPlay OnClickChoice2", "send StoryPlay OnClickConfirmYES");
			Assert.StartsWith("scene 10", play.Run("send StoryPlay OnClickClearButton"));
			Assert.Empty(Sent(play, "story_end_api"));
		}
	}

	[Fact]
	public void StoryCollectionNextAsksForPageTwoAndPreviousOnPageOneSendsNothing()
	{
		using (var play = new Play())
		{
			// Previous is clicked on page one within the same run, so only the opening request is
			// recorded, with page=0; Next then asks for page=1.
			string list = play.Run("load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara", "click pager/BtnPagerPre");
			Assert.Contains("pager/CurrentPage: label \"1/2\"", list);
			Assert.Equal(new[] { "category_type=1&page=0&m_chara_id=0" }, Sent(play, "story_collection_list_api"));
			Assert.Contains("pager/CurrentPage: label \"2/2\"", play.Run("click pager/BtnPagerNext"));
			Assert.Equal("category_type=1&page=1&m_chara_id=0", Sent(play, "story_collection_list_api").Last());
		}
	}

	[Fact]
	public void LockedStoryTellsItsCondition()
	{
		using (var play = new Play())
		{
			play.Run("load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara");
			Assert.Contains("PULabel(Clone): label \"第2話をクリアすると\\n見られるよ", play.Run("click CollectionStoryList/grid/01"));
			Assert.Empty(Sent(play, "story_collection_play_api"));
		}
	}

	[Fact]
	public void PointStoryIsBoughtWithDiamonds()
	{
		using (var play = new Play())
		{
			play.Run("load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara",
				"send CollectionStoryList OnTabButton @CollectionStoryList/addTabObj/4");
			// Worked through: 300 diamonds against a price of 100 shows 200 after the purchase. A
			// second Yes completes it, and 200 is stored as exchange_coin.
			Assert.Contains("Sufficiency/AfterParam: label \"[5c4a54]200\"", play.Run("click CollectionStoryList/grid/00"));
			play.Run("click " + DDialog + "PUYesButton(Clone)");
			Assert.Contains("交換しました。\\n所持ダイヤ300→200", play.Run("click " + DDialog + "PUYesButton(Clone)"));
			Assert.Equal(new[] { "m_story_album_id=41&m_chara_id=0" }, Sent(play, "story_collection_buy_complete_api"));
			Assert.Equal(200, PlayerPrefs.GetInt("exchange_coin"));
		}
	}

	[Fact]
	public void TooFewDiamondsShowTheShortfallAndBuyNothing()
	{
		// The sale check is changed from 300 diamonds to 30. Against the price of 100 that is 70
		// short, which the Shortage label shows, and the Sufficiency part is not drawn.
		using (var play = new Play(Reply("story_collection_sale_check_api.json", "\"exchange_coin\": 300", "\"exchange_coin\": 30")))
		{
			play.Run("load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara",
				"send CollectionStoryList OnTabButton @CollectionStoryList/addTabObj/4");
			string screen = play.Run("click CollectionStoryList/grid/00");
			Assert.Contains("Shortage: label \"[f7398e]70[5c4a54]不足しています\"", screen);
			Assert.Contains("MainText: label \"[5c4a54]必要です\"", screen);
			Assert.DoesNotContain("Sufficiency/", screen);
			Assert.Empty(Sent(play, "story_collection_buy_complete_api"));
		}
	}

	[Fact]
	public void TooFewDiamondsYesOpensTheShopOnItsStories()
	{
		using (var play = new Play(Reply("story_collection_sale_check_api.json", "\"exchange_coin\": 300", "\"exchange_coin\": 30")))
		{
			// This run loads scene 1 and presses start before reaching the short-of-diamonds
			// popup. Its Yes then opens the shop's story series while the scene stays at 10.
			play.Run("load 1", "send Top StartButton", "load 6", "send CollectionTop StoryCollectionButton", "send CollectionStoryCharaList OnButtonIcon @Chara",
				"send CollectionStoryList OnTabButton @CollectionStoryList/addTabObj/4", "click CollectionStoryList/grid/00");
			string screen = play.Run("click " + DDialog + "PUYesButton(Clone)");
			Assert.Contains("Anchor/ShopTop/ShopStory/seriesGrid/00/labelSeriesTitle: label \"初恋シリーズ\"", screen);
			Assert.StartsWith("scene 10", screen);
		}
	}

	[Fact]
	public void VoicePlaysAndMarksANewOneHeard()
	{
		using (var play = new Play())
		{
			string list = play.Run("load 6", "send CollectionTop VoiceCollectionButton", "send CollectionVoiceCharaList CharaButton2");
			Assert.Equal(new[] { "m_chara_id=2" }, Sent(play, "voice_collection_list_api"));
			Assert.Contains("PageTitleLabel: label \"文太\"", list);
			Assert.Contains("List_2/TitleLabel: label \"『また明日』\"", list);
			// There are three taps, on List_0, on List_1 and on List_1 again, yet only one update
			// is sent, for album 202.
			play.Run("click Tab0/Tab0Panel/Grid(Clone)/List_0", "click Tab0/Tab0Panel/Grid(Clone)/List_1", "click Tab0/Tab0Panel/Grid(Clone)/List_1");
			Assert.Equal(new[] { "m_voice_album_id=202" }, Sent(play, "voice_collection_update_api"));
			Assert.Contains("List_0/TitleLabel: label \"『お祭り』\"", play.Run("send CollectionVoiceList OnClickTab1Button"));
		}
	}

	[Fact]
	public void LockedVoiceTellsItsConditionAndPlaysNothing()
	{
		using (var play = new Play())
		{
			play.Run("load 6", "send CollectionTop VoiceCollectionButton", "send CollectionVoiceCharaList CharaButton2");
			Assert.Contains(DDialog + "PULabel(Clone): label \"第3話をクリアすると\\n聴けるよ\"", play.Run("click Tab0/Tab0Panel/Grid(Clone)/List_2"));
			Assert.Empty(Sent(play, "voice_collection_update_api"));
		}
	}

	[Fact]
	public void ReceiveBoxListsTheDeliveredItems()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 12");
			Assert.Contains("List_000/name: label \"ペロ100枚\"", screen);
			// The get time is written as month, day, hour and minute.
			Assert.Contains("List_001/get_time: label \"獲得日時 12月2日12時30分\"", screen);
			Assert.Contains("BtnReceiveTypeAll/Background: sprite short_tab_on", screen);
			// The newline right after button confirms that the line ends there, so this is not the
			// disabled form that the empty-list case expects.
			Assert.Contains("BtnReceiveAll: button\n", screen);
			// Switching the receive type asks for page 1 again, because the receive box counts its
			// pages from one.
			play.Run("send StockBoxController setReceiveTypeAvatar");
			Assert.Equal("receive_type=avatar_item&page=1", Sent(play, "stock_list_api").Last());
		}
	}

	[Fact]
	public void ReceiveBoxExplainsItselfTheFirstTime()
	{
		string top = Play.Example("top_api.json");
		// This uses the same splice as the closet test, with the receive box's first-visit flag
		// appended.
		top = top.Substring(0, top.LastIndexOf('}')) + ", \"is_first_mission_avatar_receieve_flag\": true }";
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", top } }))
		{
			string screen = play.Run("load 1", "send Top StartButton", "load 12");
			Assert.Contains(DDialog + "PULabel(Clone): label \"プレゼントでもらったアイテムは\\n受け取りBOXに届くよ♪", screen);
			play.ClickCalling("UpdateTutorialStatus");
			Assert.Equal("tutorial_status_id=11&tutorial_status=1", Assert.Single(play.Sent("tutorial_status_update_api")).Body);
			Assert.DoesNotContain("受け取りBOXに届くよ", play.Run("load 12"));
		}
	}

	[Fact]
	public void ReceivingOneSendsItsIdAndOffersTheCloset()
	{
		// Every stock_status 0 in the example becomes 1 before the box loads.
		using (var play = new Play(Reply("stock_list_api.json", "\"stock_status\": 0", "\"stock_status\": 1")))
		{
			play.Run("load 12");
			Assert.Contains("リボンのワンピースを\\n受け取りました", play.Run("send ScrollList/Grid(Clone)/List_001 BtnReceiveStockItem"));
			// Receiving one item posts the list again, with its u_stock_id 102 and page 1.
			Assert.Equal("u_stock_id=102&page=1", Sent(play, "stock_list_api").Last());
			Assert.StartsWith("scene 14", play.Run("click " + Dialog + "PUYesButton"));
		}
	}

	[Fact]
	public void ReceivingAllSendsEveryIdAndAnItemOpensTheItemBox()
	{
		using (var play = new Play(Reply("stock_list_api.json", "\"stock_status\": 0", "\"stock_status\": 1")))
		{
			play.Run("load 12");
			Assert.Contains("2件受け取りました", play.Run("send StockBoxController BtnReceiveStockAllItem"));
			// Receive all sends both ids in one field, joined by a comma: 101,102.
			Assert.Equal("101,102", play.Sent("stock_list_api").Last().Form["u_stock_id"]);
			play.Run("click " + Dialog + "PUOkButton");
			// After OK, receiving the first item offers the belongings instead, and Yes opens the
			// item panel on that item.
			Assert.Contains("持ち物を確認しますか？", play.Run("send ScrollList/Grid(Clone)/List_000 BtnReceiveStockItem"));
			Assert.Contains(Items + "ItemDetailPanel(Clone)/ItemNameLabel: label \"『ペロ』\"", play.Run("click " + Dialog + "PUYesButton"));
		}
	}

	[Fact]
	public void ReceivedFarmPointsOfferTheEventPage()
	{
		// Three pairs of changes are made: status 0 becomes 1, type item becomes farm_point, and
		// page_max 1 gains a farm_point of 120. That 120 is the value stored in PlayerPrefs.
		using (var play = new Play(Reply("stock_list_api.json", "\"stock_status\": 0", "\"stock_status\": 1", "\"type\": \"item\"", "\"type\": \"farm_point\"", "\"page_max\": 1,", "\"page_max\": 1, \"farm_point\": 120,")))
		{
			play.Run("load 12");
			Assert.Contains("イベントマイページに行きますか？", play.Run("send ScrollList/Grid(Clone)/List_000 BtnReceiveStockItem"));
			Assert.StartsWith("scene 44", play.Run("click " + Dialog + "PUYesButton"));
			Assert.Equal(120, PlayerPrefs.GetInt("dalsanix_farm_effect_point"));
		}
	}

	[Fact]
	public void ReceiveBoxAnswersAnEmptyListALongNameAndAnExpiredItem()
	{
		// Three separate plays run here, each with one changed reply. page_max 0 disables receive
		// all. The fifteen-character name is cut to its first eleven characters plus an ellipsis.
		// stock_status 3 answers with the out-of-period message.
		using (var play = new Play(Reply("stock_list_api.json", "\"page_max\": 1", "\"page_max\": 0")))
			Assert.Contains("BtnReceiveAll: button (disabled)", play.Run("load 12"));
		using (var play = new Play(Reply("stock_list_api.json", "ペロ100枚", "とても長い名前のプレゼントです")))
			Assert.Contains("List_000/name: label \"とても長い名前のプレゼ…\"", play.Run("load 12"));
		using (var play = new Play(Reply("stock_list_api.json", "\"stock_status\": 0", "\"stock_status\": 3")))
			Assert.Contains("期間外の為、\\n受け取ることができませんでした", play.Run("load 12", "send ScrollList/Grid(Clone)/List_000 BtnReceiveStockItem"));
	}

	[Fact]
	public void ItemBoxShowsRoomItemsAndSellsOne()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 12", "send " + Bar + " OnItemBtn");
			Assert.Equal(new[] { "page=1" }, Sent(play, "town_parts_list_api"));
			Assert.Contains("1_ItemThumbnailPanel/ItemNameLabel: label \"花の鉢植え\"", screen);
			Assert.Contains("ItemDetailPanel(Clone)/ItemInfoLabel: label \"魅力：10\"", screen);
			Assert.Contains("50ペロで売りますか？", play.Run("click " + Items + "ItemDetailPanel(Clone)/ItemButton2"));
			play.Run("click " + Items + "PopUpWindowDNGUI(Clone)/ItemSellConfirmWindow/YesButton");
			// The delete carries page 1 and part id 501, and the list is then fetched again, which
			// makes two list requests.
			Assert.Equal(new[] { "page=1&u_town_parts_id=501" }, Sent(play, "town_parts_delete_api"));
			Assert.Equal(2, Sent(play, "town_parts_list_api").Length);
		}
	}

	[Fact]
	public void ItemBoxKeepsTheBelongingsOfItsKinds()
	{
		using (var play = new Play())
		{
			// OnItemButton switches to the belongings, where one example item is left out and the
			// second detail button becomes the gift button.
			string screen = play.Run("load 12", "send " + Bar + " OnItemBtn", "send " + Bar + " OnItemButton");
			Assert.Contains("0_ItemThumbnailPanel/ItemCountLabel: label \"3\"", screen);
			Assert.Contains("1_ItemThumbnailPanel/ItemNameLabel: label \"ジクー\"", screen);
			Assert.DoesNotContain("ホネホネ", screen);
			Assert.Contains("ItemButton2/Label: label \"贈る\"", screen);
		}
	}

	[Fact]
	public void CardItemIsSentAndPlaysItsStory()
	{
		using (var play = new Play())
		{
			play.Run("load 12", "send " + Bar + " OnItemBtn");
			string cards = play.Run("send " + Bar + " OnCardItemButton");
			Assert.Contains("ItemButton1/Label: label \"送信\"", cards);
			Assert.Contains("を送信しますか？", play.Run("click " + Items + "ItemDetailPanel(Clone)/ItemButton1"));
			// Sending the card item starts its story in scene 18 and posts card item id 61 with
			// page 1.
			Assert.StartsWith("scene 18", play.Run("send " + Bar + " OnThrowCardItemButton"));
			Assert.Equal(new[] { "page=1&m_card_item_id=61" }, Sent(play, "card_item_used_api"));
		}
	}

	[Fact]
	public void StorageExtensionAnswersAsTheServerSays()
	{
		using (var play = new Play())
		{
			play.Run("load 12", "send " + Bar + " OnItemBtn");
			// OnExtendButton goes to the panel with the extend button as its argument, and the
			// price it asks is one diamond.
			Assert.Contains("1ダイヤで倉庫を開放しますか？", play.Run("send Anchor/ItemPanel(Clone) OnExtendButton @" + Items + "ItemPanelGrid/4_ItemThumbnailPanel/ExtendButton"));
			Assert.Contains("倉庫を開放しました。", play.Run("click " + Items + "PopUpWindowDNGUI(Clone)/PUYesButton(Clone)"));
			// Paying the one diamond leaves 299 in exchange_coin.
			Assert.Equal(299, PlayerPrefs.GetInt("exchange_coin"));
		}
		// exchange_execute_status 1 is answered with the offer to buy in the shop. The list is not
		// fetched again, so a single list request remains.
		using (var play = new Play(Reply("coin_exchange_api.json", "\"exchange_execute_status\": 0", "\"exchange_execute_status\": 1")))
		{
			play.Run("load 12", "send " + Bar + " OnItemBtn", "send Anchor/ItemPanel(Clone) OnExtendButton @" + Items + "ItemPanelGrid/4_ItemThumbnailPanel/ExtendButton");
			Assert.Contains("ダイヤが足りません。\\nショップで買いますか？", play.Run("click " + Items + "PopUpWindowDNGUI(Clone)/PUYesButton(Clone)"));
			Assert.Single(Sent(play, "town_parts_list_api"));
		}
	}
}
