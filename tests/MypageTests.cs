/*
 * Each test drives my page (scene 4) and its panels by running commands on a Play session, then
 * checks the returned screen text, PlayerPrefs and the requests recorded for each API. A test
 * overrides replies by file name: Reply reads an example reply from the folder beside tests and
 * appends extra members to it, and Sent returns the latest request for an API, or null if none was
 * sent. Several tests follow popups in the order the page opens them, so each assertion comes
 * right after the OK press or message that leads to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>My page and its panels: status, login and card bonuses, information, beginner bingo, web view.</summary>
public class MypageTests
{
	/// <summary>
	/// The name-change popup; text commands fill its two input boxes before the OK message is sent.
	/// </summary>
	const string NamePopUp = "Anchor/NameChangePopUpWindow(Clone)";

	static string Reply(string name, string extra, [System.Runtime.CompilerServices.CallerFilePath] string here = null)
	{
		// CallerFilePath is this source file's own path, so two GetDirectoryName steps climb from
		// the file to the folder above tests, where example/ holds the reply files.
		string json = System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(here)), "example", name));
		// Cuts at the last '}' and appends ", extra }", so extra must be JSON members and the
		// example must be an object with at least one member; for instance "\"collection_count\":
		// 1" becomes its final member.
		return json.Substring(0, json.LastIndexOf('}')) + ", " + extra + " }";
	}

	static Stubs.GameServer.Request Sent(Play play, string api)
	{
		// LastOrDefault gives the newest request, or null when the API was never called, which is
		// what the not-sent tests assert.
		return play.Sent(api).LastOrDefault();
	}

	[Fact]
	public void MypageShowsTheReplyAndItsButtonsLeadOn()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 1", "send Top StartButton");
			Assert.StartsWith("scene 4", screen);
			// Entered from the title: the receive box shows badge 2, which the bingo test later
			// sees rise to 3.
			Assert.Contains("RecieveBoxButton/BadgeLabel: label \"2\"", screen);
			Assert.DoesNotContain("GachaButton/Background: sprite BackgroundGray", screen);
			Assert.Contains("MateInformationButton/Background: sprite BtnMypageNewinfo", screen);
			Assert.Contains("Mypage/MyAvatar: sprite atlas_sprite", screen);
			Assert.Equal(1, PlayerPrefs.GetInt("bingo_id"));
			// バナー一覧の画像ごとにバナー
			Assert.Equal(new[] { "Banner0", "Banner1" }, GameObject.Find("BannerBase").GetComponentsInChildren<Mypage.MypageBANNER>().Select(b => b.name));
			// The stand image is fetched as a request of its own.
			Assert.NotNull(Sent(play, "stand1.png"));
			// With the example's collection count the gacha button opens scene 22; one collection
			// skips straight to 23, and none grays the button.
			Assert.StartsWith("scene 22", play.Run("send Controller GachaButton"));
		}
	}

	/// <summary>As in Unity, a reply is in only in a frame after its request's (handled inside the command that sent it, my page's came before its bar's Start).</summary>
	[Fact]
	public void AReplyIsInOnlyAFrameAfterItsRequest()
	{
		using (var play = new Play())
		{
			// The request goes out on construction, but half a second of real waiting does not
			// complete it; only Host.Frame does, so replies arrive on frame steps, not with
			// wall-clock time.
			var www = new WWW(ApiConfig.ServerUrl + "mypage_api");
			System.Threading.Thread.Sleep(500);
			Assert.False(www.isDone);
			Host.Frame();
			Assert.True(www.isDone);
			Assert.Single(play.Sent("mypage_api"));
		}
	}

	[Fact]
	public void OneCollectionOpensTheGachaDirectly()
	{
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", "\"collection_count\": 1") } }))
		{
			Assert.StartsWith("scene 23", play.Run("load 4", "send Controller GachaButton"));
		}
	}

	[Fact]
	public void NoCollectionGraysTheGachaButton()
	{
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", "\"collection_count\": 0") } }))
		{
			Assert.Contains("GachaButton/Background: sprite BackgroundGray", play.Run("load 1", "send Top StartButton"));
		}
	}

	[Fact]
	public void MypageReplyWithResultFalseShowsNoBadges()
	{
		// A reply with result false puts up no badges and stores no stock_receivable_count.
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", "{ \"result\": false, \"ERROR_CODE\": 1 }" } }))
		{
			string screen = play.Run("load 4");
			Assert.DoesNotContain("BadgeLabel", screen);
			Assert.False(PlayerPrefs.HasKey("stock_receivable_count"));
		}
	}

	[Fact]
	public void ReplyClearsTheKeysItListsAndTheDateIsSentNextTime()
	{
		string extra = "\"prefs_key_clear_list\": [ \"old_key\" ], \"prefs_clear_date\": \"2026-12-01\"";
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", extra) } }))
		{
			// Set before the load so the reply's clear list has a key to delete; the second load
			// must send the date from the first reply as last_prefs_clear_date.
			PlayerPrefs.SetInt("old_key", 1);
			play.Run("load 4");
			Assert.False(PlayerPrefs.HasKey("old_key"));
			play.Run("load 4");
			Assert.Equal("2026-12-01", Sent(play, "mypage_api").Form["last_prefs_clear_date"]);
		}
	}

	[Fact]
	public void StoryStartGoesWhereTheReplySays()
	{
		using (var play = new Play())
		{
			// The example story start reply moves away from my page and stores story 1001.
			Assert.DoesNotContain("scene 4", play.Run("load 4", "send Controller StartButton"));
			Assert.NotNull(Sent(play, "story_start_api"));
			Assert.Equal(1001, PlayerPrefs.GetInt("m_story_id"));
		}
	}

	[Fact]
	public void StoryStartWithoutLovePassStaysAndOffersTheShop()
	{
		// With no tickets of either kind, the page stays on scene 4 and shows the love-pass
		// shortage message.
		var replies = new Dictionary<string, string> { { "story_start_api.json", "{ \"result\": true, \"ticket_count\": 0, \"charge_ticket_count\": 0, \"is_pet_regist\": false, \"story_status\": 1 }" } };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 4", "send Controller StartButton");
			Assert.StartsWith("scene 4", screen);
			Assert.Contains("ラブパスが不足しています", screen);
		}
	}

	[Fact]
	public void MyStatusShowsTheDetailAndSendsANewName()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", "send Controller OnMyAvatar");
			Assert.Contains("Pet/PetAvatar: sprite IconStatusPet1_2", screen);
			Assert.Contains("CharaAvatar: sprite IconStatusChara2", screen);
			screen = play.Run("send Controller OnMyNameChangeButton", "text " + NamePopUp + "/LastNameInputBox 佐藤",
				"text " + NamePopUp + "/FirstNameInputBox 愛", "send Controller OnNameChangeOKButton");
			// The request carries last_name, the label joins last and first name with a space, and
			// first_name is saved.
			Assert.Equal("佐藤", Sent(play, "user_name_update_api").Form["last_name"]);
			Assert.Contains("MyNameLabel: label \"佐藤 愛\"", screen);
			Assert.Equal("愛", PlayerPrefs.GetString("first_name"));
		}
	}

	[Fact]
	public void MyStatusOpenedAgainAfterARouteIsChosenShowsTheRouteAndItsCharacter()
	{
		string detail = Play.Example("mypage_detail_status_api.json");
		// The first status reply has an empty route_name, so no chara avatar appears. Rewriting
		// the data file with the full detail and reopening the panel then shows the chara, which
		// the test relies on.
		using (var play = new Play(new Dictionary<string, string> { { "mypage_detail_status_api.json", detail.Replace("\"route_name\": \"はじまりの朝\"", "\"route_name\": \"\"") } }))
		{
			Assert.DoesNotContain("CharaAvatar", play.Run("load 4", "send Controller OnMyAvatar"));
			System.IO.File.WriteAllText(System.IO.Path.Combine(play.Data, "mypage_detail_status_api.json"), detail);
			string screen = play.Run("send Anchor/MyStatusPanel(Clone) Close", "send Controller OnMyAvatar");
			Assert.Contains("MyStatusPanel(Clone)/StoryGameScoreLabel", screen);
			Assert.Contains("CharaAvatar: sprite IconStatusChara2", screen);
		}
	}

	[Fact]
	public void AnOverLongOrNgWordNameIsNotSent()
	{
		// A separate device whose StreamingAssets holds a one-word NG list.
		string device = System.IO.Directory.CreateTempSubdirectory("device-").FullName;
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(device, "StreamingAssets"));
		System.IO.File.WriteAllText(System.IO.Path.Combine(device, "StreamingAssets", "ng_word.txt"), "ばか\n");
		using (var play = new Play(null, device))
		{
			// A six-character last name breaks the 1–5 limit and the first name contains the NG
			// word; both errors appear together and nothing is sent.
			string screen = play.Run("load 4", "send Controller OnMyAvatar", "send Controller OnMyNameChangeButton",
				"text " + NamePopUp + "/LastNameInputBox 長谷川長谷川", "text " + NamePopUp + "/FirstNameInputBox ばかだ", "send Controller OnNameChangeOKButton");
			Assert.Null(Sent(play, "user_name_update_api"));
			Assert.Contains("苗字は1 - 5文字以内で入力してください", screen);
			Assert.Contains("名前にNGワードが含まれております", screen);
			// The quoted empty argument empties the last name, so the "not entered" message shows
			// instead of the length one, and still nothing is sent.
			screen = play.Run("text " + NamePopUp + "/LastNameInputBox \"\"", "text " + NamePopUp + "/FirstNameInputBox 愛", "send Controller OnNameChangeOKButton");
			Assert.Null(Sent(play, "user_name_update_api"));
			Assert.Contains("苗字が入力されておりません", screen);
		}
	}

	[Fact]
	public void PetNameAndCommentChangesAreSent()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", "send Controller OnMyAvatar", "send Controller OnPetNameChangeButton",
				"text Anchor/PetNameChangePopUpWindow(Clone)/PetNameInputBox タマ", "send Controller OnPetNameChangeOKButton");
			// The pet name is sent and shown. The comment chosen by its label is sent as
			// message_number 3.
			Assert.Equal("タマ", Sent(play, "pet_name_update_api").Form["pet_name"]);
			Assert.Contains("Pet/PetNameLabel: label \"タマ\"", screen);
			screen = play.Run("send Controller OnCommentChangeButton", "send Controller ChangeSelectedLabel いらっしゃい", "send Controller OnCommentChangeOKButton");
			Assert.Equal("3", Sent(play, "user_message_update_api").Form["message_number"]);
			Assert.Contains("CommentLabel: label \"いらっしゃい\"", screen);
		}
	}

	[Fact]
	public void AFailedCommentChangeSaysNoCompletionAndIsSentAgain()
	{
		using (var play = new Play(new Dictionary<string, string> { { "user_message_update_api.json", "{ \"result\": false }" } }))
		{
			string screen = play.Run("load 4", "send Controller OnMyAvatar");
			// Both attempts get a reply of result false: no completion message appears, yet each
			// attempt is still sent, two requests in all.
			for (int n = 0; n < 2; n++)
				screen = play.Run("send Controller OnCommentChangeButton", "send Controller ChangeSelectedLabel いらっしゃい", "send Controller OnCommentChangeOKButton");
			Assert.DoesNotContain("コメント変更が完了しました", screen);
			Assert.Equal(2, play.Sent("user_message_update_api").Length);
		}
	}

	[Fact]
	public void LoginStampThenEachCardBonus()
	{
		using (var play = new Play())
		{
			// Order on load: first the login item popup, and after its OK the beginner stamp with
			// no card bonus yet. Closing the stamp shows the first card bonus (a love pass), its
			// OK the second (100 coins), and the next OK leaves none.
			Assert.Contains("Anchor/ItemGetPopUp/GetItemPanel(Clone)/ItemImage: sprite atlas_sprite", play.Run("load 4"));
			string screen = play.Run("click Anchor/ItemGetPopUp/PUOkButton");
			Assert.Contains("BeginnerStampWindow(Clone)/item1: sprite atlas_sprite", screen);
			Assert.DoesNotContain("CardBonusPopup", screen);
			Assert.Contains("ラブパスが1枚もらえます", play.Run("send LoginBonus Close"));
			Assert.Contains("コインが100枚もらえます", play.Run("click Anchor/CardBonusPopup/PUOkButton(Clone)"));
			Assert.DoesNotContain("CardBonusPopup", play.Run("click Anchor/CardBonusPopup/PUOkButton(Clone)"));
		}
	}

	[Fact]
	public void ComebackBonusComesBeforeTheLoginStamp()
	{
		// Two comeback items: the comeback popup comes first and holds back the item-get popup
		// until both items have been acknowledged, one per OK.
		string extra = "\"comeback_bonus_info\": { \"details\": \"おかえりなさい\", \"story_file_url\": \"\" }, "
			+ "\"comeback_bonus_item_list\": [ { \"item_name\": \"ラブパス\", \"item_image_url\": \"\" }, { \"item_name\": \"コイン\", \"item_image_url\": \"\" } ]";
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", extra) } }))
		{
			string screen = play.Run("load 4");
			Assert.Contains("ComebackBonusInfoPanel/ItemLabel: label \"ラブパス\"", screen);
			Assert.DoesNotContain("ItemGetPopUp", screen);
			Assert.Contains("ItemLabel: label \"コイン\"", play.Run("click Anchor/GetComebackBonusPopUp/PUOkButton"));
			Assert.Contains("Anchor/ItemGetPopUp", play.Run("click Anchor/GetComebackBonusPopUp/PUOkButton"));
		}
	}

	[Fact]
	public void InformationListsNoticesPagesAndOpensADetail()
	{
		const string List = "Anchor/PortalPopUp(Clone)/InformationPanel(Clone)/TabList/InfoList";
		using (var play = new Play())
		{
			// Page 1 of 2 with two notices. getNextPage shows 2/2, the detail button sends notice
			// 11 and shows its body, and closing the portal popup removes the panel.
			string screen = play.Run("load 4", "send Controller OnNews");
			Assert.Contains(List + "/01_Information/titleLabel: label \"メンテナンスのお知らせ\"", screen);
			Assert.Contains(List + "/02_Information/titleLabel: label \"新しいお話が追加されました\"", screen);
			Assert.Contains(List + "/99_Footer/pager/CurrentPage: label \"1/2\"", screen);
			Assert.Contains("CurrentPage: label \"2/2\"", play.Run("send " + List + "/99_Footer/pager getNextPage"));
			Assert.Equal("1", Sent(play, "information_list_api").Form["page"]);
			screen = play.Run("send " + List + "/01_Information OnDetailButton");
			Assert.Equal("11", Sent(play, "information_details_api").Form["m_information_id"]);
			Assert.Contains("12月10日 4:00～6:00にメンテナンスを行います。", screen);
			Assert.DoesNotContain("InformationPanel", play.Run("click Anchor/PortalPopUp(Clone)/CloseButton"));
		}
	}

	[Fact]
	public void InformationBannerTapOpensItsPageAndOneWithoutAPageOpensNothing()
	{
		const string Banners = "Anchor/PortalPopUp(Clone)/InformationPanel(Clone)/TabList/InfoList/00_Header/bannerListContainer/BannerList/Child0/";
		using (var play = new Play())
		{
			// Banner 001 has no page, so tapping it creates no web view; banner 000 opens its page
			// URL.
			string screen = play.Run("load 4", "send Controller OnNews", "click " + Banners + "001/BannerSprite");
			Assert.Contains(Banners + "000/BannerSprite: sprite", screen);
			Assert.True(GameObject.Find("PUWebview") == null);
			play.Run("click " + Banners + "000/BannerSprite");
			Assert.Equal("http://portal.example/webview/event_info.php", GameObject.Find("PUWebview").GetComponent<UniWebView>().url);
		}
	}

	[Fact]
	public void AnEmptyInformationListShowsNoNoticeAndNoPager()
	{
		// max_page 0 with an empty list: neither notice rows nor the pager are built.
		using (var play = new Play(new Dictionary<string, string> { { "information_list_api.json", "{ \"result\": true, \"max_page\": 0, \"information_list\": [] }" } }))
		{
			string screen = play.Run("load 4", "send Controller OnNews");
			Assert.DoesNotContain("_Information/", screen);
			Assert.DoesNotContain("CurrentPage", screen);
		}
	}

	[Fact]
	public void BingoShowsItsLinesAndSendsTheReward()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", "click Anchor/BingoButton(Clone)");
			Assert.Equal("1", Sent(play, "beginner_bingo_api").Form["bingo_id"]);
			Assert.Contains("BingoScore/Score: label \"[f7398e]1\"", screen);
			// クリア3マス、フリーマスは数えない
			Assert.Contains("MissionScore/Score: label \"[f7398e]3\"", screen);
			Assert.Contains("MissionScore/Denominator: label \"[a9774e]/8\"", screen);
			Assert.Contains("PanelList/5/BingoPanel: sprite Base_Bingo02", screen);
			Assert.Contains("ReceiveButton/Background: sprite Btn_Bingbonus_receive", screen);
			// Receiving sends bingo_receive_stock 1, shows the reward title, and raises the
			// receive-box badge from the example's 2 to 3.
			screen = play.Run("click Anchor/BingoPopUpPanel(Clone)/ReceiveButton");
			Assert.Equal("1", Sent(play, "beginner_bingo_receive_api").Form["bingo_receive_stock"]);
			Assert.Contains("Title: label \"[f7398e]ビンゴ達成報酬\"", screen);
			Assert.Contains("RecieveBoxButton/BadgeLabel: label \"3\"", screen);
		}
	}

	[Fact]
	public void FirstBingoPlaysItsStoryInstead()
	{
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", "\"is_first_bingo\": true") } }))
		{
			// Copies the story data to the file name the first-bingo story is requested under, so
			// the page moves to story scene 18 without asking beginner_bingo_api.
			System.IO.File.Copy(System.IO.Path.Combine(play.Data, "story_1001.dat"), System.IO.Path.Combine(play.Data, "1001.dat"));
			Assert.StartsWith("scene 18", play.Run("load 4", "click Anchor/BingoButton(Clone)"));
			Assert.NotNull(Sent(play, "1001.dat"));
			Assert.Null(Sent(play, "beginner_bingo_api"));
		}
	}

	[Fact]
	public void AnEndedBingoIsNotAskedFor()
	{
		// With a bingo end date already past, the panel is not requested and the out-of-period
		// message shows instead.
		using (var play = new Play(new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", "\"bingo_end_date\": \"2000-01-01 00:00:00\"") } }))
		{
			string screen = play.Run("load 4", "click Anchor/BingoButton(Clone)");
			Assert.Null(Sent(play, "beginner_bingo_api"));
			Assert.Contains("期間外の為", screen);
		}
	}

	[Fact]
	public void HuntButtonImageComesThroughTheWebBaseAndAMissingOneWarns()
	{
		// hunt_id 1 puts an image on the hunt button; the popup background's reply is null, so
		// that fetch fails and the communication-error text appears.
		var replies = new Dictionary<string, string> { { "mypage_api.json", Reply("mypage_api.json", "\"hunt_id\": 1") }, { "PopUpBackGround.png", null } };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 4");
			Assert.Contains("HuntStatusButton/Background: sprite atlas_sprite", screen);
			Assert.Contains("※通信エラー※", screen);
		}
	}

	[Fact]
	public void WebViewOpensThePortalAndMovesToTheSceneItNames()
	{
		const string View = "Anchor/PopUpWindowNGUI(Clone)/PUWebview";
		using (var play = new Play())
		{
			play.Run("load 4", "send Controller PortalButton");
			UniWebView view = GameObject.Find(View).GetComponent<UniWebView>();
			Assert.Equal("http://portal.example/webview/portal_top.php", view.url);
			// The close message rebuilds scene 4 and destroys the web view, which Unity's
			// overloaded == then reports as null; a SceneLoad message with scene=12 loads scene
			// 12.
			Assert.StartsWith("scene 4", play.Run("send " + View + " ReceivedMessage uniwebview://close"));
			Assert.True(view == null);
			play.Run("send Controller PortalButton");
			Assert.StartsWith("scene 12", play.Run("send " + View + " ReceivedMessage uniwebview://SceneLoad?scene=12"));
		}
	}
}
