/*
 * Tests the main story flow and the event story screens through Play sessions. Each test loads a
 * scene, sends messages, and checks the screen text, scene changes, request bodies and
 * PlayerPrefs. Device gives a session PlayerPrefs and, when asked, a story file already
 * downloaded. Replies are changed per test by editing the example JSON text, or by writing a file
 * into play.Data during the session. AppData fields are static, so the tests that depend on them
 * set them first, and the secret-story test clears its flag again before its asserts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The story: character list and route select, download, play, result, ticket refill and the event's story screens.
/// </summary>
public class StoryTests
{
	/// <summary>
	/// Strings body for Device giving a registered name; without one,
	/// StoryWithoutARegisteredNameStopsWithAnError shows that playback fails.
	/// </summary>
	const string Named = "\"first_name\":\"花子\",\"last_name\":\"山田\"";
	/// <summary>
	/// Object path of the normal story's ticket refill popup; the event uses its own popup path.
	/// </summary>
	const string Refill = "Anchor/PopUpWindowDNGUI(Clone)/FillupStoryTicket(Clone)";

	/// <summary>A device folder with these PlayerPrefs (JSON "ints" and "strings" bodies) and, if asked, the downloaded story.</summary>
	static string Device(string ints, string strings, bool story = false)
	{
		string dir = Directory.CreateTempSubdirectory("device-").FullName;
		// ints and strings are pasted in as JSON members, so callers pass quoted pairs without
		// braces, or an empty string.
		File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{" + strings + "}}");
		if (story)
		{
			Directory.CreateDirectory(Path.Combine(dir, "MainStory"));
			// The example story is copied under the name that NextStoryDownloadsTheFileThenPlaysIt
			// expects the download to produce.
			File.Copy(Example("story_1001.dat"), Path.Combine(dir, "MainStory", "tmp.dat"));
		}
		return dir;
	}

	/// <summary>The path of a file in example/.</summary>
	static string Example(string name, [CallerFilePath] string here = null)
	{
		return Path.Combine(Path.GetDirectoryName(here), "..", "example", name);
	}

	static string[] Sent(Play play, string api)
	{
		// Returns each request's raw Body, so tests compare whole encoded forms such as
		// "m_route_id=1&m_stage_id=1", with the order of the fields included.
		return play.Sent(api).Select(r => r.Body).ToArray();
	}

	[Fact]
	public void CharaListDetailThenRouteSelectGoesToMypage()
	{
		using (var play = new Play())
		{
			string detail = play.Run("load 15", "click StoryCharaList/CharaDetail_1(Clone)/BtnDetail");
			Assert.Contains("StoryCharaDetail_1(Clone)/WordImage: sprite DecoCharaText_1", detail);
			// Selecting a route goes to scene 4 and stores chara 1 in PlayerPrefs.
			Assert.StartsWith("scene 4", play.Run("send StoryCharaListController RootSelectButton"));
			Assert.Equal(new[] { "m_route_id=1&m_stage_id=1" }, Sent(play, "route_select_api"));
			Assert.Equal(1, PlayerPrefs.GetInt("m_chara_id"));
		}
	}

	[Fact]
	public void ChangingTheActiveRouteAsksFirst()
	{
		// The replacement includes the newline after "1,", so it matches only if the example file
		// uses \n line endings.
		string list = File.ReadAllText(Example("route_list_api.json")).Replace("\"m_route_id\": 1,\n", "\"m_route_id\": 3,\n");
		using (var play = new Play(new Dictionary<string, string> { { "route_list_api.json", list } }))
		{
			play.Run("load 15", "click StoryCharaList/CharaDetail_1(Clone)/BtnDetail", "send StoryCharaListController RootSelectButton");
			// With a different route active, RootSelectButton only asks first; the select request
			// is sent on RootSelectYes.
			Assert.Empty(Sent(play, "route_select_api"));
			play.Run("send StoryCharaListController RootSelectYes");
			Assert.Single(Sent(play, "route_select_api"));
		}
	}

	[Fact]
	public void NextStoryDownloadsTheFileThenPlaysIt()
	{
		using (var play = new Play(null, Device("\"reg_step\":10", Named)))
		{
			// The result screen's control button downloads the next story into MainStory/tmp.dat
			// and opens the play scene 18 with its first line.
			string screen = play.Run("load 19", "send Controller OnClickControlButton");
			Assert.StartsWith("scene 18", screen);
			Assert.True(File.Exists(Path.Combine(play.Device, "MainStory", "tmp.dat")));
			Assert.Contains("TextLabel: label \"明美「おはよう！」\"", screen);
		}
	}

	[Fact]
	public void MissingStoryFileGoesBackToTheTitle()
	{
		// A null reply for the story file makes the download fail. The game returns to scene 1 and
		// writes no tmp.dat.
		using (var play = new Play(new Dictionary<string, string> { { "story_1001.dat", null } }, Device("\"reg_step\":10", Named)))
		{
			Assert.StartsWith("scene 1", play.Run("load 19", "send Controller OnClickControlButton"));
			Assert.False(File.Exists(Path.Combine(play.Device, "MainStory", "tmp.dat")));
		}
	}

	[Fact]
	public void StoryPlaysItsLinesAndSendsTheChoiceAtTheEnd()
	{
		// StoryPlayMode is static, and the shop tests set it to ShopStory, so this test sets
		// Original itself.
		AppData.StoryPlayMode = Config.StoryPlayMode.Original;
		using (var play = new Play(null, Device("\"reg_step\":10,\"story_play_status\":1,\"m_story_id\":1001", Named, true)))
		{
			Assert.Contains("TextLabel: label \"明美「おはよう！」\"", play.Run("load 18"));
			// Each clear appends the next line to the text label, until the third clear shows the
			// two choices.
			Assert.Contains("TextLabel: label \"明美「おはよう！」\\n明美「今日はどこへ行く？」\"", play.Run("send StoryPlay OnClickClearButton"));
			string choice = play.Run("send StoryPlay OnClickClearButton");
			Assert.Contains("Choice1/Label: label \"公園へ行く\"", choice);
			Assert.Contains("Choice2/Label: label \"図書館へ行く\"", choice);
			play.Run("send StoryPlay OnClickChoice2");
			Assert.Contains("TextLabel: label \"明美「静かなところも好き」\"", play.Run("send StoryPlay OnClickConfirmYES"));
			// The choice is not sent on confirm. story_end_api goes out once, after the last line,
			// with the choice_id taken from the story data (1 for the second choice here), before
			// the result scene 19.
			Assert.Empty(Sent(play, "story_end_api"));
			string result = play.Run("send StoryPlay OnClickClearButton");
			Assert.Equal(new[] { "m_story_id=1001&choice_id=1" }, Sent(play, "story_end_api"));
			Assert.StartsWith("scene 19", result);
			Assert.Contains("ラブ度 3GET", result);
		}
	}

	[Fact]
	public void StoryWithoutARegisteredNameStopsWithAnError()
	{
		AppData.StoryPlayMode = Config.StoryPlayMode.Original;
		using (var play = new Play(null, Device("\"reg_step\":10,\"story_play_status\":1", "", true)))
		{
			string screen = play.Run("load 18");
			Assert.Contains("予期せぬエラーが発生しました", screen);
			// The error is recorded as the Error play status.
			Assert.Equal((int)Config.StoryPlayStatus.Error, PlayerPrefs.GetInt("story_play_status"));
		}
	}

	[Fact]
	public void ResultRegistersTheMailAddress()
	{
		using (var play = new Play(null, Device("\"reg_step\":10", Named)))
		{
			play.Run("load 19", "send Controller OnClickMailRegistApi");
			Assert.Single(Sent(play, "mail_regist_api"));
		}
	}

	/// <summary>story_start_api's reply: no story to start (too few tickets), these tickets and charge tickets.</summary>
	static string NoTickets(int tickets, int charge)
	{
		// Marks the story as not startable and sets the two ticket counts. Each Replace matches
		// the example's exact spacing, so a reformatted example would leave the reply unchanged.
		return File.ReadAllText(Example("story_start_api.json")).Replace("\"story_status\": 0", "\"story_status\": 1")
			.Replace("\"ticket_count\": 4", "\"ticket_count\": " + tickets).Replace("\"charge_ticket_count\": 0", "\"charge_ticket_count\": " + charge);
	}

	[Fact]
	public void TooFewTicketsOpenTheRefillWhichChargesTheChosenCount()
	{
		using (var play = new Play(new Dictionary<string, string> { { "story_start_api.json", NoTickets(0, 3) } }, Device("\"reg_step\":10", Named)))
		{
			// With 0 tickets and 3 charge tickets, the refill offers 3. One minus makes it 2,
			// which is the count sent, and the status bar then shows 3 of 5.
			Assert.Contains(Refill + "/ChargeTicketCount: label \"3\"", play.Run("load 19", "send Controller OnClickControlButton"));
			string screen = play.Run("send " + Refill + " OnClickBtnMinus", "send " + Refill + " OnClickBtnOk");
			Assert.Equal(new[] { "charge_ticket_count=2" }, Sent(play, "charge_ticket_count_api"));
			Assert.Equal(3, PlayerPrefs.GetInt("ticket_count"));
			Assert.Contains("StatusBar/TicketLabel: label \"3/5\"", screen);
		}
	}

	[Fact]
	public void RefillOfNoTicketsIsNotSent()
	{
		using (var play = new Play(new Dictionary<string, string> { { "story_start_api.json", NoTickets(4, 3) } }, Device("\"reg_step\":10", Named)))
		{
			// With 4 tickets, one minus brings the offered count to 0, and OK then sends no
			// request.
			string screen = play.Run("load 19", "send Controller OnClickControlButton", "send " + Refill + " OnClickBtnMinus", "send " + Refill + " OnClickBtnOk");
			Assert.Contains(Refill + "/ChargeTicketCount: label \"0\"", screen);
			Assert.Empty(Sent(play, "charge_ticket_count_api"));
		}
	}
	[Fact]
	public void EventCharaListShowsTheBonusAndSelectsTheRoute()
	{
		using (var play = new Play())
		{
			play.Run("load 46", "send StoryCharaListController OnClickCharaDitailButton");
			// The bonus button shows the event bonus, and RootSelectButton names the route before
			// RootSelectYes sends route 101 and opens scene 44.
			Assert.Contains("label \"[f7398e]浴衣アバター\"", play.Run("send StoryCharaListController OnClickCharaBonusButton"));
			Assert.Contains("RouteName: label \"[f7398e]文化祭の約束[424e4c]を選択します。\"", play.Run("send StoryCharaListController RootSelectButton"));
			Assert.StartsWith("scene 44", play.Run("send StoryCharaListController RootSelectYes"));
			Assert.Equal(new[] { "m_route_id=101" }, Sent(play, "dalsanix_route_select_api"));
		}
	}

	[Fact]
	public void AnEventWithOneRouteListsItAndSelectsIt()
	{
		// MiniJSON parses the example into dictionaries and lists, so the route list can be cut to
		// its first entry and written back as JSON.
		var list = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(File.ReadAllText(Example("dalsanix_route_list_api.json")));
		list["route_list"] = new List<object> { ((System.Collections.IList)list["route_list"])[0] };
		using (var play = new Play(new Dictionary<string, string> { { "dalsanix_route_list_api.json", MiniJSON.Json.Serialize(list) } }))
		{
			play.Run("load 46");
			// The log is checked after the load because a one-route list must not raise an
			// exception while the list screen is built.
			Assert.DoesNotContain("Exception", play.Log.ToString());
			play.Run("send StoryCharaListController OnClickCharaDitailButton", "send StoryCharaListController RootSelectButton");
			Assert.StartsWith("scene 44", play.Run("send StoryCharaListController RootSelectYes"));
			Assert.Equal(new[] { "m_route_id=101" }, Sent(play, "dalsanix_route_select_api"));
		}
	}

	[Fact]
	public void EventStoryFromTheEventMypagePlaysAndEndsOnTheResult()
	{
		using (var play = new Play(null, Device("\"reg_step\":10,\"m_dalsanix_chara_id\":1", Named)))
		{
			Assert.Contains("TextLabel: label \"明美「おはよう！」\"", play.Run("load 44", "send Controller StartButton"));
			play.Run("send StoryPlayController OnClickClearButton", "send StoryPlayController OnClickClearButton", "send StoryPlayController OnClickChoice1");
			Assert.Contains("明美「公園、いいね！」", play.Run("send StoryPlayController OnClickConfirmYES"));
			string result = play.Run("send StoryPlayController OnClickClearButton");
			// The event story ends through dalsanix_story_end_api. Choice1 is sent as choice_id 3
			// here, and the result scene 50 shows the item won.
			Assert.Equal(new[] { "m_story_id=2001&choice_id=3" }, Sent(play, "dalsanix_story_end_api"));
			Assert.StartsWith("scene 50", result);
			Assert.Contains("[f7398e]たこ焼き[424e4c]を獲得したよ", result);
			Assert.Contains("GetChoiceItem/Background: sprite BgEveStoryEndUpKs", result);
		}
	}

	[Fact]
	public void EventAlbumIsBoughtAfterTheConfirmOnlyWithEnoughDiamonds()
	{
		using (var play = new Play(null, Device("\"m_dalsanix_route_id\":101", "")))
		{
			// OnSweetEndAlbum shows the diamond cost first; OnClickBuyAlbum then sends the
			// complete request with the route from PlayerPrefs.
			Assert.Contains("ラブダイヤを30個使って", play.Run("load 44", "send Controller OnSweetEndAlbum"));
			Assert.Contains("アルバムを購入しました！", play.Run("send Controller OnClickBuyAlbum"));
			Assert.Equal(new[] { "story_branch_type=5&m_story_condition_id=11&m_route_id=101" }, Sent(play, "dalsanix_story_buy_complete_api"));
		}
		// is_clear false in the confirm reply means too few diamonds, so only the warning appears
		// and no complete request is sent.
		string few = File.ReadAllText(Example("dalsanix_story_buy_confirm_api.json")).Replace("\"is_clear\": true", "\"is_clear\": false");
		using (var play = new Play(new Dictionary<string, string> { { "dalsanix_story_buy_confirm_api.json", few } }))
		{
			Assert.Contains("ラブダイヤが足りません", play.Run("load 44", "send Controller OnSweetEndAlbum"));
			Assert.Empty(Sent(play, "dalsanix_story_buy_complete_api"));
		}
	}
	[Fact]
	public void EventSpecialStoryListSelectsARouteForTheEventMypage()
	{
		using (var play = new Play())
		{
			Assert.Contains("detailContainer/RouteSelectButton/AtlasButton: sprite BgCharaStart_1", play.Run("load 61", "send DalsanixSpecialStoryCharaList OnDetailButton"));
			Assert.Contains("label \"[f7398e]秘密の後夜祭[424e4c]を選択します。\"", play.Run("send DalsanixSpecialStoryCharaList OnRouteSelect"));
			Assert.StartsWith("scene 44", play.Run("send DalsanixSpecialStoryCharaList OnRouteSelectYesButton"));
			Assert.Equal(new[] { "m_route_id=201" }, Sent(play, "dalsanix_special_route_select_api"));
			// The selected special route is stored as m_dalsanix_route_id for the event mypage.
			Assert.Equal(201, PlayerPrefs.GetInt("m_dalsanix_route_id"));
		}
	}
	[Fact]
	public void EventResultRefillsTheTicketsInTheEventsOwnRefillThenStartsTheNextEventStory()
	{
		string start = File.ReadAllText(Example("dalsanix_story_start_api.json"));
		// This reply has no startable event story and 3 charge tickets; the unedited start reply
		// is kept to restore later.
		string none = start.Replace("\"dalsanix_story_status\": 0", "\"dalsanix_story_status\": 1").Replace("\"charge_ticket_count\": 0", "\"charge_ticket_count\": 3");
		const string EventRefill = "Anchor/DalsanixPopUpWindowDNGUI(Clone)/FillupStoryTicket(Clone)";
		using (var play = new Play(new Dictionary<string, string> { { "dalsanix_story_start_api.json", none } }, Device("\"reg_step\":10", Named)))
		{
			Assert.Contains(EventRefill + "/ChargeTicketCount: label \"1\"", play.Run("load 50", "send Controller OnClickControlButton"));
			// The event refill opens at 1, and minus then OK sends nothing. Plus then OK sends 1,
			// which shows that the 0 case is skipped, not the popup.
			play.Run("send " + EventRefill + " OnClickBtnMinus", "send " + EventRefill + " OnClickBtnOk");
			Assert.Empty(Sent(play, "charge_ticket_count_api"));
			string screen = play.Run("send " + EventRefill + " OnClickBtnPlus", "send " + EventRefill + " OnClickBtnOk");
			Assert.Equal(new[] { "charge_ticket_count=1" }, Sent(play, "charge_ticket_count_api"));
			Assert.Contains("StatusBar/TicketLabel: label \"3/5\"", screen);
			// Restoring the original start reply makes gotoNextStory find a story and move to
			// scene 49.
			File.WriteAllText(Path.Combine(play.Data, "dalsanix_story_start_api.json"), start);
			Assert.StartsWith("scene 49", play.ClickCalling("gotoNextStory"));
		}
	}

	[Fact]
	public void EventSpecialStoryListShowsTheSecondRoutesPictures()
	{
		using (var play = new Play())
		{
			// OnRight moves to the second route before its detail is opened. The loop then checks
			// that every special_story_select image requested has a file in play.Data.
			play.Run("load 1", "load 61", "send DalsanixSpecialStoryCharaList OnRight", "send DalsanixSpecialStoryCharaList OnDetailButton");
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/special_story_select/stand/stand3.png"));
			// 二つ目のルート（キャラ3、ルート202）の絵はどれも返る
			foreach (var r in play.Player.Server.Requests.Where(r => r.Path.Contains("/special_story_select/")))
				Assert.True(File.Exists(Path.Combine(play.Data, Path.GetFileName(r.Path))), r.Path);
		}
	}
	[Fact]
	public void EventResultAfterASecretEndPlaysTheSecretStory()
	{
		using (var play = new Play(null, Device("\"reg_step\":10", Named)))
		{
			// The secret flag and album ID are static. The flag is cleared right after Run, before
			// any assert can fail.
			AppData.isDalsanixSecretOpen = true;
			AppData.dalsanixSecretEndStoryAlbumId = 9;
			string screen = play.Run("load 50", "send Controller OnClickControlButton");
			AppData.isDalsanixSecretOpen = false;
			// The secret story is played through story_collection_play_api with album 9 and
			// secret_flag True, before scene 49.
			Assert.Equal(new[] { "m_story_album_id=9&secret_flag=True" }, Sent(play, "story_collection_play_api"));
			Assert.StartsWith("scene 49", screen);
		}
	}
}
