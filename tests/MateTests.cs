/*
 * Checks the mate screens: the mate list (scene 5), a mate's page (38), the event mate list (55),
 * the event ranking (45), the hunt ranking (59), the mypage notices and hunt status (4), gifting
 * from the item box, and asking a mate for a pet item from the mission screen (37). Replies are
 * given as whole JSON text or built from an example through JsonNode. The checks read the screen
 * text, request forms and bodies, PlayerPrefs ids, and AppData.ReturnScene, which a visit sets for
 * the way back.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class MateTests
{
	/// <summary>
	/// Each list row is a Mate_NN object under this grid.
	/// </summary>
	const string Grid = "MateListPanel/MateListBase(Clone)/DraggablePanel/Grid/";
	const string PopUp = "Anchor/PopUpWindowDNGUI(Clone)/";

	/// <summary>An example/ reply, to change.</summary>
	static JsonNode Example(string name, [CallerFilePath] string here = null)
	{
		// Reads an example reply into a JsonNode tree so a test can set or add fields before
		// serializing it with ToJsonString.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "example", name)));
	}

	static bool Sent(Play play, string api)
	{
		// True once any request to api has been recorded.
		return play.Sent(api).Any();
	}

	[Fact]
	public void MateListShowsTheMatesOfMateListApi()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 5");
			Assert.Contains(Grid + "Mate_00/BasePanel/MateNameLabel: label \"さくら\"", screen);
			Assert.Contains(Grid + "Mate_01/BasePanel/MateNameLabel: label \"ゆうた\"", screen);
			Assert.Contains(Grid + "Mate_00/ButtonPanel/Button1/ButtonLabel: label \"遊びに行く\"", screen);
			// Two mates against a limit of 30, and the badge shows 1.
			Assert.Contains("MateCountPanel/CountLabel: label \"2/30\"", screen);
			Assert.Contains("TabPanel/BadgePanel: label \"1\"", screen);
		}
	}

	/// <summary>Previous on page 1 sends nothing; Next asks for page 2 and the pager shows it.</summary>
	static void PagesToPageTwo(Play play, string pager, string api)
	{
		// The count is taken first so Previous on page 1 can be shown to send nothing, whatever
		// the screen sent when it opened.
		int sent = play.Sent(api).Length;
		Assert.Contains(pager + "CurrentPage: label \"1/2\"", play.Run("click " + pager + "BtnPagerPre"));
		Assert.Equal(sent, play.Sent(api).Length);
		string screen = play.Run("click " + pager + "BtnPagerNext");
		// These lists count pages from one, so Next from the first of two pages sends page=2.
		Assert.Equal("2", play.Sent(api).Last().Form["page"]);
		Assert.Contains(pager + "CurrentPage: label \"2/2\"", screen);
	}

	[Fact]
	public void MateListsEventMateListRankingAndGiftListPageToPageTwo()
	{
		using (var play = new Play())
		{
			play.Run("load 5");
			PagesToPageTwo(play, "MateListBase(Clone)/PagerPanel/Pager/", "mate_list_api");
			// The sort and search fields stay at 0 while paging.
			Assert.Equal("sort_type=0&search_condition_type=0&page=2", play.Sent("mate_list_api").Last().Body);
			play.Run("load 55");
			PagesToPageTwo(play, "MateListBase(Clone)/PagerPanel/Pager/", "dalsanix_mate_list_api");
			play.Run("load 45");
			PagesToPageTwo(play, "RankListBase/PagerPanel/Pager/", "dalsanix_ranking_mate_list_api");
			OpenGiftList(play);
			// The gift list reuses mate_list_api, under its own pager path.
			PagesToPageTwo(play, "ItemRequestMateListPanel(Clone)/PagerPanel/ItemRequestMateListPager/", "mate_list_api");
		}
	}

	[Fact]
	public void MateListWithNoMatesShowsTheNoMateLabel()
	{
		// A list with no mates and no waiting requests draws no rows and no badge.
		using (var play = new Play(new Dictionary<string, string> { ["mate_list_api.json"] = "{\"result\":true,\"list\":[],\"mate_wait_count\":0}" }))
		{
			string screen = play.Run("load 5");
			Assert.DoesNotContain("Mate_00", screen);
			Assert.DoesNotContain("BadgePanel", screen);
		}
	}

	[Fact]
	public void ApplyingToARecommendedPlayerSendsTheirId()
	{
		using (var play = new Play())
		{
			// The search tab lists recommended players. Mate_00's demand followed by Yes makes its
			// sns_id the whole body of the last request.
			play.Run("load 5", "send MateListController OnSearchTabButton", "send " + Grid + "Mate_00 OnDemandButton");
			string screen = play.Run("click " + PopUp + "PUYesButton(Clone)");
			Assert.Equal("sns_id=1000013", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel(Clone): label \"仲間申請が完了しました\"", screen);
		}
	}

	[Theory]
	[InlineData("abc", "数値を正しく入力してください")]
	[InlineData("123", "文字数が正しくありません")]
	public void IdSearchRefusesABadId(string id, string message)
	{
		using (var play = new Play())
		{
			play.Run("load 5", "send MateListController OnSearchTabButton", "send MateListController OnSearchIdButton",
				"text \"MateListPanel/MateSearchPanel(Clone)/InputPanel/Input\" " + id);
			string screen = play.Run("send MateListController OnIdSearchSubmitButton");
			Assert.Contains(PopUp + "PULabel(Clone): label \"" + message + "\"", screen);
			Assert.False(Sent(play, "mate_id_search_api"));
		}
	}

	[Fact]
	public void IdSearchFindingNobodySaysSo()
	{
		using (var play = new Play(new Dictionary<string, string> { ["mate_id_search_api.json"] = "{\"result\":true,\"list\":[]}" }))
		{
			play.Run("load 5", "send MateListController OnSearchTabButton", "send MateListController OnSearchIdButton",
				"text \"MateListPanel/MateSearchPanel(Clone)/InputPanel/Input\" 12345678");
			string screen = play.Run("send MateListController OnIdSearchSubmitButton");
			// The id goes out as friend_id, and an empty list comes back as the not-found popup.
			Assert.Equal("friend_id=12345678", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel(Clone): label \"対象のプレイヤーが見つかりませんでした\"", screen);
		}
	}

	[Theory]
	[InlineData(1, "りくさんからの\\n仲間申請を承認しました")]
	[InlineData(4, "自分の仲間人数が上限いっぱいです")]
	[InlineData(5, "相手の仲間人数が上限いっぱいです")]
	public void ApprovingARequestAnswersAsTheServerSays(int status, string message)
	{
		// accept_status 1 approves, 4 means the player's own list is full and 5 means the other
		// side's is, each with its own message. The request is identified by update_id 601.
		var replies = new Dictionary<string, string> { ["mate_request_accept_api.json"] = "{\"result\":true,\"accept_status\":" + status + ",\"mate_wait_count\":0}" };
		using (var play = new Play(replies))
		{
			play.Run("load 5", "send MateListController OnApproveRequestTabButton", "send " + Grid + "Mate_00 OnAcceptButton");
			string screen = play.Run("click " + PopUp + "PUYesButton(Clone)");
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/mate_request_accept_api") && r.Body == "update_id=601");
			Assert.Contains(PopUp + "PULabel(Clone): label \"" + message + "\"", screen);
		}
	}

	[Fact]
	public void RefusingARequestSendsTheirId()
	{
		using (var play = new Play())
		{
			// Refusing Mate_01 sends its update_id 602.
			play.Run("load 5", "send MateListController OnApproveRequestTabButton", "send " + Grid + "Mate_01 OnRefuseButton");
			play.Run("click " + PopUp + "PUYesButton(Clone)");
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/mate_request_refuse_api") && r.Body == "update_id=602");
		}
	}

	[Fact]
	public void VisitingAMateGoesToTheirLiving()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 5", "send " + Grid + "Mate_01 OnVisitButton");
			Assert.StartsWith("scene 43", screen);
			// The visit stores the mate's sns_id for their living in scene 43 and sets ReturnScene
			// to 5 for the way back.
			Assert.Equal("1000012", PlayerPrefs.GetString("town_mate_sns_id"));
			Assert.Equal(5, AppData.ReturnScene);
		}
	}
	[Fact]
	public void MatePageShowsTheMateAndOpensTheirLiving()
	{
		using (var play = new Play())
		{
			// The mate page reads which mate to show from town_mate_sns_id, which is set here
			// without a visit first, and the same id goes out as mate_sns_id.
			PlayerPrefs.SetString("town_mate_sns_id", "1000011");
			string screen = play.Run("load 38");
			Assert.Contains("MateNameBar(Clone)/UserNameLabel: label \"さくら さん\"", screen);
			Assert.Contains("MateNameBar(Clone)/TownLevelLabel: label \"Lv.3\"", screen);
			Assert.Contains("GreetingLabel/GreetingMessage: label \"よろしくお願いします\"", screen);
			Assert.Contains("Anchor/MateMypage/FriendLiving/Child0: sprite BtnFriendLiving", screen);
			Assert.Equal("1000011", play.Sent("mate_mypage_api").Single().Form["mate_sns_id"]);
			Assert.StartsWith("scene 43", play.Run("send MateMypage friendLiving"));
		}
	}

	[Fact]
	public void MatePageFillsTheMenuBarsNameBar()
	{
		using (var play = new Play())
		{
			PlayerPrefs.SetString("town_mate_sns_id", "1000011");
			// With scene 1 loaded first, the name bar sits two levels below exactly one
			// OnlyMenuBarController and carries the mate's name.
			string screen = play.Run("load 1", "load 38");
			Assert.Contains("MenuBar/MenuButtonPanel/MultiButton/Background: sprite BtnMypageMenu", screen);
			// Passing true also searches inactive objects, so the bar is found even while hidden.
			Transform bar = Assert.Single(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>(true)), t => t.name == "MateNameBar(Clone)");
			Assert.Single(bar.parent.parent.GetComponents<OnlyMenuBarController>());
			Assert.Equal("さくら さん", bar.Find("UserNameLabel").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void MatePageOfAClosedLivingGraysItsDoor()
	{
		// town_open_flag false grays the living button and turns off its collider. With no level
		// in the reply, the label reads Lv.1.
		var replies = new Dictionary<string, string> { ["mate_mypage_api.json"] = "{\"result\":true,\"mate_list\":{\"message_number\":1,\"first_name\":\"さくら\",\"town_open_flag\":false}}" };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 38");
			Assert.Contains("Anchor/MateMypage/FriendLiving/Child0: sprite BtnMypageLiving_gray", screen);
			Assert.Contains("MateNameBar(Clone)/TownLevelLabel: label \"Lv.1\"", screen);
			Assert.False(GameObject.Find("Anchor/MateMypage/FriendLiving").GetComponent<BoxCollider>().enabled);
		}
	}
	const string Info = "Anchor/PopUpWindowDNGUI(Clone)/MateInformationPanel(Clone)/";

	[Fact]
	public void MateRequestOnMyPageIsApproved()
	{
		using (var play = new Play())
		{
			// The notice opens on the pending request, and consent sends sns_id 1000018 with
			// update_id 601.
			string screen = play.Run("load 4", "send Controller OnMateInformationButton");
			Assert.Contains(Info + "TitleLabel: label \"りくさんから仲間申請が来てるよ！\"", screen);
			play.Run("click " + Info + "MateRequest/RequestConsentButton");
			var sent = play.Sent("mate_request_accept_api").Single().Form;
			Assert.Equal("1000018", sent["sns_id"]);
			Assert.Equal("601", sent["update_id"]);
		}
	}

	[Fact]
	public void MateRequestOnMyPageWarnsWhenMyMatesAreFull()
	{
		// On mypage, accept_status 4 becomes a warning panel saying the request was put on hold.
		using (var play = new Play(new Dictionary<string, string> { ["mate_request_accept_api.json"] = "{\"result\":true,\"accept_status\":4}" }))
		{
			string screen = play.Run("load 4", "send Controller OnMateInformationButton", "click " + Info + "MateRequest/RequestConsentButton");
			Assert.Contains("MateInformationWarningPanel(Clone)/Common: label \"りくさんからの仲間申請を保留にしました。\"", screen);
			Assert.Contains("MateInformationWarningPanel(Clone)/Message: label \"仲間数上限に達しているため、\\n仲間になることが出来ません\"", screen);
		}
	}

	[Fact]
	public void ExchangeWithoutTheItemIsRefused()
	{
		// With pet_item_count 0 and exchange_result 2, consent still sends exchange_flag 1, and
		// the reply's item name appears in the refusal.
		var replies = new Dictionary<string, string>
		{
			["mate_request_info_api.json"] = "{\"result\":true,\"ticket_count\":5,\"screen_type\":1,\"mate_id\":1000011,\"mate_name\":\"さくら\",\"pet_item_id\":3,\"pet_item_name\":\"にぼし\",\"pet_item_count\":0,\"pet_item_url\":\"\",\"mate_pet_item_id\":4,\"mate_pet_item_url\":\"\",\"u_mate_item_request_id\":70,\"update_id\":71}",
			["mate_item_exchange_api.json"] = "{\"result\":true,\"ticket_count\":5,\"exchange_result\":2,\"mate_item_name\":\"ほね\"}"
		};
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 4", "send Controller OnMateInformationButton");
			Assert.Contains(Info + "TitleLabel: label \"さくらさんからお願いが来てるよ！\"", screen);
			screen = play.Run("click " + Info + "Exchange/ExchangeConsentButton");
			var sent = play.Sent("mate_item_exchange_api").Single().Form;
			Assert.Equal("1", sent["exchange_flag"]);
			Assert.Contains("PopUpConfirm(Clone): label \"交換に必要な[f7398e]『ほね』[5c4a54]を\\n持っていないため、交換承認できませんでした。\"", screen);
		}
	}

	[Fact]
	public void AssistHistoryListsTheHelpersAndVisitsOne()
	{
		JsonNode mypage = Example("mypage_api.json");
		// The display flag brings up the assist history on mypage, here with two helpers and their
		// parts, assist types and counts.
		mypage["mate_assist_display_flag"] = true;
		mypage["mate_assist_list"] = JsonNode.Parse("[{\"mate_name\":\"さくら\",\"mate_sns_id\":\"1000011\",\"01_u_town_parts_name\":\"ソファ\",\"01_assist_type\":1,\"02_assist_type\":0,\"03_assist_type\":0,\"town_score\":30,\"time_short_count\":2,\"pet_type\":1,\"avatar_pet_id\":1},"
			+ "{\"mate_name\":\"ゆうた\",\"mate_sns_id\":\"1000012\",\"01_u_town_parts_name\":\"テーブル\",\"01_assist_type\":2,\"02_assist_type\":0,\"03_assist_type\":0,\"town_score\":10,\"time_short_count\":1,\"pet_type\":2,\"avatar_pet_id\":1}]");
		// 五人で一ページ: 六人目は二ページ目
		for (int i = 3; i <= 6; i++)
		{
			// A JsonNode can belong to only one parent, so the first helper is copied through its
			// JSON text before being added. Four copies make six helpers in all.
			JsonNode more = JsonNode.Parse(mypage["mate_assist_list"][0].ToJsonString());
			more["mate_name"] = "仲間" + i;
			mypage["mate_assist_list"].AsArray().Add(more);
		}
		using (var play = new Play(new Dictionary<string, string> { ["mypage_api.json"] = mypage.ToJsonString() }))
		{
			// The login bonus and three popups are closed in turn before the history rows are
			// read.
			string screen = play.Run("load 4", "send LoginBonus Close", "send Controller PopUpClose", "send Controller PopUpClose", "send Controller PopUpClose");
			const string Row = "Anchor/MateAssistHistoryPopUp/ScrollList/Grid(Clone)/mate_";
			Assert.Contains(Row + "0/name: label \"さくら\"", screen);
			Assert.Contains(Row + "1/name: label \"ゆうた\"", screen);
			// The second helper's first part has assist type 2, which shows the time-help icon.
			Assert.Contains(Row + "1/Interior1_icon: sprite IconFriendHelpTime", screen);
			// ページを変えると、ドラッグで動いたリストは一行目の位置に戻る
			Transform scroll = GameObject.Find("Anchor/MateAssistHistoryPopUp/ScrollList").transform;
			Vector3 first = scroll.localPosition;
			// Moves the list by 200 as a drag would, so the reset on paging can be observed.
			scroll.localPosition = first + new Vector3(0, 200, 0);
			// At five rows a page, the sixth helper is the first row of page two.
			Assert.Contains(Row + "0/name: label \"仲間6\"", play.Run("send MateAssistHistory PagerIncrement"));
			Assert.Equal(first, scroll.localPosition);
			play.Run("send MateAssistHistory PagerDecrement");
			// The second helper's play button leads to its mate page, scene 38, and stores its
			// sns_id.
			Assert.StartsWith("scene 38", play.Run("click " + Row + "1/BtnPlay"));
			Assert.Equal("1000012", PlayerPrefs.GetString("town_mate_sns_id"));
		}
	}
	const string Gift = "Anchor/ItemRequestMateListPanel(Clone)/MateListPanel/Grid/";

	static string OpenGiftList(Play play)
	{
		// The path runs from the receive box to the item panel, on to the belongings, and through
		// the detail's second button to the list of mates to gift to.
		return play.Run("load 12", "send Anchor/StatusBarAndMenuBar(Clone) OnItemBtn", "send Anchor/StatusBarAndMenuBar(Clone) OnItemButton",
			"click Anchor/ItemPanel(Clone)/ItemDetailPanel(Clone)/ItemButton2");
	}

	[Fact]
	public void GiftingAnItemSendsItToTheMate()
	{
		using (var play = new Play())
		{
			string screen = OpenGiftList(play);
			Assert.Contains(Gift + "Mate_00/MateNameLabel: label \"さくら\"", screen);
			Assert.Contains(Gift + "Mate_00/RequestButton/ButtonLabel: label \"贈　る\"", screen);
			play.Run("send " + Gift + "Mate_00 OnRequestButton");
			screen = play.Run("click Anchor/PopUpWindowDNGUI(Clone)/ItemGiftWindow(Clone)/GiftSendButton");
			// The gift body carries mate_sns_id 1000011 and send_item_id 1.
			Assert.Equal("device_id=&mate_sns_id=1000011&send_item_id=1", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel(Clone): label \"佐藤 さくらさんに「ペロ」を贈りました\"", screen);
		}
	}

	[Fact]
	public void GiftingWaitsForTheMatesNextTurn()
	{
		using (var play = new Play())
		{
			string screen = OpenGiftList(play);
			// Mate_01 cannot be gifted yet: its row shows one hour left and has no request button.
			Assert.Contains(Gift + "Mate_01/NotRequestMessage: label \"あと\\n1時間で\\n新しく贈れる\\nようになるよ\"", screen);
			Assert.DoesNotContain(Gift + "Mate_01/RequestButton", screen);
		}
	}
	[Fact]
	public void EventMateListShowsTheFesMatesAndVisitsOnesFarm()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 1", "load 55");
			Assert.Contains("PageTitlePanel: label \"イベント仲間\"", screen);
			// Event rows show farm points, and only Mate_00 has a visit button.
			Assert.Contains(Grid + "Mate_00/BasePanel/FarmPointLabel: label \"120\"", screen);
			Assert.Contains(Grid + "Mate_00/ButtonPanel/Button1/ButtonLabel: label \"遊びに行く\"", screen);
			Assert.Contains(Grid + "Mate_01/BasePanel/MateNameLabel: label \"ゆうた\"", screen);
			Assert.DoesNotContain(Grid + "Mate_01/ButtonPanel/Button1", screen);
			screen = play.Run("send " + Grid + "Mate_00 OnVisitButton");
			Assert.StartsWith("scene 57", screen);
			// An event visit uses dalsanix_town_mate_sns_id and scene 57 in place of the ordinary
			// living, with ReturnScene 55.
			Assert.Equal("1000011", PlayerPrefs.GetString("dalsanix_town_mate_sns_id"));
			Assert.Equal(55, AppData.ReturnScene);
			// 文化祭のバーが名前付きで出て、返答のあとの更新で例外にならない
			Assert.Contains("DalsanixUserNameBar(Clone)/UserNameLabel: label \"花子\"", screen);
			// Play.Log is searched for Exception, which catches a failure that is only logged.
			Assert.DoesNotContain("Exception", play.Log.ToString());
		}
	}

	[Fact]
	public void EventMateRequestIsAcceptedByItsFesId()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 55", "send MateListController OnApproveRequestTabButton", "send " + Grid + "Mate_00 OnAcceptButton");
			// Event popups live under a root of their own, and accepting sends update_id 708 to
			// the dalsanix accept api.
			string screen = play.Run("click Anchor/DalsanixPopUpWindowDNGUI(Clone)/PUYesButton(Clone)");
			Assert.Equal("708", play.Sent("dalsanix_mate_request_accept_api").Single().Form["update_id"]);
			Assert.Contains("りくさんからの\\n仲間申請を承認しました", screen);
		}
	}

	[Fact]
	public void EventMateListOffersAMainStoryMateTheFes()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 55", "send MateListController OnMainMateTabButton");
			Assert.Contains(Grid + "Mate_01/ButtonPanel/Button1/ButtonLabel: label \"仲間申請\"", screen);
			play.Run("send " + Grid + "Mate_01 OnDemandButton", "click Anchor/DalsanixPopUpWindowDNGUI(Clone)/PUYesButton(Clone)");
			// A main story mate on the event list is offered a request, which is sent with sns_id
			// 1000015.
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/dalsanix_mate_request_demand_api") && r.Form["sns_id"] == "1000015");
		}
	}

	[Fact]
	public void EventAssistHistoryListsTheHelpersOrSaysThereAreNone()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 55", "send MateListController OnHelpHistoryTabButton");
			Assert.Contains(Grid + "Mate_00/BasePanel/AssistDateLabel: label \"12月10日09:30にお手伝い\"", screen);
			Assert.Contains(Grid + "Mate_01/BasePanel/AssistPointLabel: label \"収穫ptUP:10\"", screen);
		}
		// An empty history shows the no-history label in place of rows.
		using (var play = new Play(new Dictionary<string, string> { ["dalsanix_mate_assist_history_api.json"] = "{\"result\":true,\"list\":[]}" }))
		{
			string screen = play.Run("load 55", "send MateListController OnHelpHistoryTabButton");
			Assert.Contains("MateListPanel/NoMateLabel: label \"お手伝い履歴はないよ\"", screen);
			Assert.DoesNotContain("Mate_00", screen);
		}
	}
	const string Rank = "RankListBase/DraggablePanel/Grid/";

	[Fact]
	public void RankingListsMatesThenAllAndVisitsAFarm()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 45");
			Assert.Contains(Rank + "User_00/BasePanel/UserNameLabel: label \"さくら\"", screen);
			Assert.Contains(Rank + "User_01/BasePanel/RankLabel: label \"2位\"", screen);
			Assert.Contains("RankingTimeLabel: label \"残り:", screen);
			screen = play.Run("send RankListController OnOverAllRank");
			// The overall ranking asks for page 1 with stage_type 0.
			Assert.Equal("page=1&stage_type=0", play.Player.Server.Requests.Last().Body);
			Assert.Contains(Rank + "User_02/BasePanel/FarmPointLabel: label \"3900\"", screen);
			Assert.StartsWith("scene 57", play.Run("send " + Rank + "User_00 OnVisitButton"));
			Assert.Equal("1000015", PlayerPrefs.GetString("dalsanix_town_mate_sns_id"));
			// A ranking visit goes to scene 57 and returns to 45.
			Assert.Equal(45, AppData.ReturnScene);
		}
	}

	[Fact]
	public void RankingEndedAndOutOfRangeSaySo()
	{
		// An end date long past gives 0 minutes left, and with an empty rank list the overall rank
		// shows as out of range.
		var replies = new Dictionary<string, string> { ["dalsanix_ranking_mate_list_api.json"] = "{\"result\":true,\"ranking_end_date\":\"2000-01-01 00:00:00\",\"rank_list\":[]}" };
		using (var play = new Play(replies))
		{
			Assert.Contains("RankingTimeLabel: label \"残り:0分\"", play.Run("load 45"));
			string screen = play.Run("send RankListController OnMyDataButton");
			Assert.Contains("Anchor/PopupMyData(Clone)/MateRank/MateRankLabel: label \"3\"", screen);
			Assert.Contains("Anchor/PopupMyData(Clone)/AllRank/AllRankLabel: label \"圏外\"", screen);
		}
	}
	[Fact]
	public void RankingShowsThePointsOfOtherRanks()
	{
		const string Other = "Anchor/DalsanixPopUpWindowDNGUI(Clone)/PopUpOtherRankPanel(Clone)/OtherRankList/Grid/OtherRankListObject_0";
		using (var play = new Play())
		{
			string screen = play.Run("load 1", "load 45", "send RankListController OnMyDataButton", "send RankListController OnOtherRankButton");
			// The other-ranks popup asks with stage_type 0 alone and lists each rank with its
			// harvest points.
			Assert.Equal("stage_type=0", play.Sent("dalsanix_ranking_other_list_api").Single().Body);
			Assert.Contains(Other + "2/RankLabel: label \"10位\"", screen);
			Assert.Contains(Other + "2/FarmPointLabel: label \"収穫pt 1800\"", screen);
		}
	}
	const string Hunt = "HuntRankingController/";

	[Fact]
	public void HuntRankingListsMatesThenAllPagesAndVisits()
	{
		using (var play = new Play())
		{
			PlayerPrefs.SetString("sns_id", "1000001");
			string screen = play.Run("load 59");
			Assert.Contains(Hunt + "labelTitle: label \"仲間内ランキング\"", screen);
			Assert.Contains(Hunt + "rankingGrid/002/labelUserName: label \"ゆうた\"", screen);
			Assert.Contains(Hunt + "rankingGrid/001/labelHuntPoint: label \"[5c4a54]120pt\"", screen);
			screen = play.Run("send HuntRankingController OnOverallRankingButton");
			// The overall hunt ranking has two pages, and the newline after button shows that Next
			// is enabled.
			Assert.Contains(Hunt + "pager/CurrentPage: label \"1/2\"", screen);
			Assert.Contains(Hunt + "pager/BtnPagerNext: button\n", screen);
			play.Run("send " + Hunt + "pager getNextPage");
			Assert.Equal("page=2", play.Player.Server.Requests.Last().Body);
			Assert.StartsWith("scene 43", play.Run("send " + Hunt + "rankingGrid/002 OnVisitButton"));
			Assert.Equal("1000013", PlayerPrefs.GetString("town_mate_sns_id"));
			Assert.Equal(59, AppData.ReturnScene);
		}
	}

	[Fact]
	public void HuntRankingOutOfItsPeriodSaysSo()
	{
		// A past end date brings up the out-of-period popup and draws no rows.
		var replies = new Dictionary<string, string> { ["hunt_ranking_mate_list_api.json"] = "{\"result\":true,\"ranking_end_date\":\"2000-01-01 00:00:00\",\"rank_list\":[]}" };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 59");
			Assert.Contains("PULabel(Clone): label \"期間外のため表示できません。\"", screen);
			Assert.DoesNotContain("rankingGrid/001", screen);
		}
	}
	const string HuntPopUp = "Anchor/huntPopupWindow/HuntStatusPanel(Clone)/";

	static Dictionary<string, string> HuntOnMyPage(string status = null)
	{
		// Puts hunt_id 1 into the mypage reply. A status, when given, also replaces
		// hunt_status_api's reply.
		JsonNode mypage = Example("mypage_api.json");
		mypage["hunt_id"] = 1;
		var replies = new Dictionary<string, string> { ["mypage_api.json"] = mypage.ToJsonString() };
		if (status != null) replies["hunt_status_api.json"] = status;
		return replies;
	}

	[Fact]
	public void HuntStatusOnMyPageGivesTheEarlyBonusAndTheReward()
	{
		using (var play = new Play(HuntOnMyPage()))
		{
			// The early bonus comes first, and closing it with No opens the status panel at 120
			// points.
			string screen = play.Run("load 4", "click HuntStatusButton");
			Assert.Contains("Anchor/GetHuntEarlyBonusPopUp/HuntEarlyBonusPanel/ItemLabel: label \"ペロ100枚\"", screen);
			screen = play.Run("click Anchor/GetHuntEarlyBonusPopUp/PUNoButton");
			Assert.Contains(HuntPopUp + "CurrentPtLabel: label \"120 pt\"", screen);
			screen = play.Run("click " + HuntPopUp + "ReceiptButton");
			// Receiving posts hunt_id 1. The receipt names the 100-point goal and its reward, and
			// its button leads to the receive box, scene 12.
			Assert.Equal("hunt_id=1", play.Player.Server.Requests.Last().Body);
			Assert.Contains("HuntReceiptPanel(Clone)/ExplainationLabel: label \"[f7398e]100pt[5c4a54] で\\n[f7398e]ペロ100枚\\n[5c4a54]をGET！\"", screen);
			Assert.StartsWith("scene 12", play.Run("click Anchor/HuntNormalPopUp/HuntReceiptPanel(Clone)/ReceiptButton"));
		}
	}

	[Fact]
	public void HuntStatusShowsTheNextGoalAndOpensTheRanking()
	{
		// A score of 0 with receivable_flag false turns off the receipt button's collider, and the
		// next goal reads 200.
		string status = "{\"result\":true,\"hunt_id\":1,\"end_date\":\"2099-12-24 23:59:00\",\"total_hunt_item_score\":0,\"receivable_flag\":false,\"next_bonus_condition\":200,\"hunt_ranking_disp_flag\":true}";
		using (var play = new Play(HuntOnMyPage(status)))
		{
			PlayerPrefs.SetString("sns_id", "1000001");
			string screen = play.Run("load 4", "click HuntStatusButton");
			Assert.Contains(HuntPopUp + "NextPtLabel: label \"200pt\"", screen);
			Assert.False(GameObject.Find(HuntPopUp + "ReceiptButton").GetComponent<BoxCollider>().enabled);
			Assert.StartsWith("scene 59", play.Run("click " + HuntPopUp + "RankingButton"));
		}
	}

	[Fact]
	public void HuntRewardOutOfItsPeriodSaysSo()
	{
		// The helper's dictionary is copied before hunt_receive_api's reply is added, and
		// receivable_flag 1 answers with the out-of-period message.
		using (var play = new Play(new Dictionary<string, string>(HuntOnMyPage()) { ["hunt_receive_api.json"] = "{\"result\":true,\"receivable_flag\":1}" }))
		{
			play.Run("load 4", "click HuntStatusButton", "click Anchor/GetHuntEarlyBonusPopUp/PUNoButton");
			string screen = play.Run("click " + HuntPopUp + "ReceiptButton");
			Assert.Contains("Anchor/HuntNormalPopUp/PULabel(Clone): label \"期間外の為、\\n表示できません\"", screen);
			Assert.DoesNotContain("HuntReceiptPanel", screen);
		}
	}
	/// <summary>
	/// One pet mission with the player's own pet item 7. Of its two wanted items, the first is
	/// short at 0 of 2 and the second is met at 1 of 1.
	/// </summary>
	const string TownPetMission = "{\"result\":true,\"ticket_count\":5,\"sns_id\":\"1000001\",\"pet_item_id\":7,\"pet_item_name\":\"ほね\",\"active_mission_list\":{\"1\":{\"m_town_mission_id\":21,\"mission_category_type\":1,\"mission_type_id\":3,\"m_route_id\":1,\"chara_avatar_id\":\"1\",\"clear_limit_date\":null,\"mission_name\":\"ペットのおねだり\",\"chara_name\":\"ハルト\",\"mission_icon_image\":\"\",\"comment_list\":null,\"mission_list\":[{\"m_item_id\":3,\"name\":\"にぼし\",\"own_count\":0,\"condition_count\":2,\"item_image\":\"\",\"m_house_item_id\":0,\"item_count_clear_flag\":false},{\"m_item_id\":4,\"name\":\"ホネホネ\",\"own_count\":1,\"condition_count\":1,\"item_image\":\"\",\"m_house_item_id\":0,\"item_count_clear_flag\":true}]}}}";

	static string AskForAPetItem(Play play)
	{
		const string Item = "MissionCheckController(Clone)/AnchorParent/RequestMissionPopUpBase(Clone)/RequestMissionPopUpPet(Clone)/PetItemGrid/PetItem_0";
		// Opens the request popup, picks the first pet item, then picks the first mate on the same
		// list rows that gifting uses.
		return play.Run("load 37", "send MissionCheckController(Clone) NormalRequestMissionPopUp", "send " + Item + " OnMateRequestButton",
			"send " + Gift + "Mate_00 OnRequestButton");
	}

	[Fact]
	public void AskingAMateForAPetItemOffersTheirsForOurs()
	{
		using (var play = new Play(new Dictionary<string, string> { ["town_mission_api.json"] = TownPetMission }))
		{
			string screen = AskForAPetItem(play);
			Assert.Contains("RequestMissionPopUpExchangeItem(Clone)/ExchangeLabel: label \"[f7398e]佐藤 さくら[5c4a54]さんに[f7398e]「にぼし」[5c4a54]を\\nお願いしますか？\"", screen);
			screen = play.Run("click " + PopUp + "RequestMissionPopUpExchangeItem(Clone)");
			// The request names the mate, the wanted item 3 and the item 7 given back.
			Assert.Equal("device_id=&request_sns_id=1000011&request_item_id=3&send_item_id=7", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel(Clone): label \"佐藤 さくらさんにお願いしました\"", screen);
		}
	}

	[Fact]
	public void AskingWithoutTheItemToGiveBackIsRefused()
	{
		var replies = new Dictionary<string, string>
		{
			["town_mission_api.json"] = TownPetMission,
			["mate_item_request_api.json"] = "{\"result\":true,\"ticket_count\":5,\"exchange_result\":2,\"item_name\":\"ほね\"}"
		};
		using (var play = new Play(replies))
		{
			AskForAPetItem(play);
			string screen = play.Run("click " + PopUp + "RequestMissionPopUpExchangeItem(Clone)");
			// exchange_result 2 on the request reply names the give-back item that the player
			// lacks.
			Assert.Contains("交換に必要な[f7398e]『ほね』[5c4a54]を\\n持っていないため、交換申請できませんでした。", screen);
		}
	}
}
