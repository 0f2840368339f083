using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MateTests
{
	const string Grid = "MateListPanel/MateListBase(Clone)/DraggablePanel/Grid/";
	const string PopUp = "Anchor/PopUpWindowDNGUI(Clone)/";

	static bool Sent(Play play, string api)
	{
		return play.Player.Server.Requests.Any(r => r.Path.EndsWith("/" + api));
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
			Assert.Contains("MateCountPanel/CountLabel: label \"2/30\"", screen);
			Assert.Contains("TabPanel/BadgePanel: label \"1\"", screen);
		}
	}

	[Fact]
	public void MateListPageAsksForThatPage()
	{
		using (var play = new Play())
		{
			play.Run("load 5", "send MateListController OnPagerButton 2");
			Assert.Equal("sort_type=0&search_condition_type=0&page=2", play.Player.Server.Requests.Last().Body);
		}
	}

	[Fact]
	public void MateListWithNoMatesShowsTheNoMateLabel()
	{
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
			play.Run("load 5", "send MateListController OnSearchTabButton", "send " + Grid + "Mate_00 OnDemandButton");
			string screen = play.Run("click " + PopUp + "PUYesButton");
			Assert.Equal("sns_id=1000013", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel: label \"仲間申請が完了しました\"", screen);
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
			Assert.Contains(PopUp + "PULabel: label \"" + message + "\"", screen);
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
			Assert.Equal("friend_id=12345678", play.Player.Server.Requests.Last().Body);
			Assert.Contains(PopUp + "PULabel: label \"対象のプレイヤーが見つかりませんでした\"", screen);
		}
	}

	[Theory]
	[InlineData(1, "りくさんからの\\n仲間申請を承認しました")]
	[InlineData(4, "自分の仲間人数が上限いっぱいです")]
	[InlineData(5, "相手の仲間人数が上限いっぱいです")]
	public void ApprovingARequestAnswersAsTheServerSays(int status, string message)
	{
		var replies = new Dictionary<string, string> { ["mate_request_accept_api.json"] = "{\"result\":true,\"accept_status\":" + status + ",\"mate_wait_count\":0}" };
		using (var play = new Play(replies))
		{
			play.Run("load 5", "send MateListController OnApproveRequestTabButton", "send " + Grid + "Mate_00 OnAcceptButton");
			string screen = play.Run("click " + PopUp + "PUYesButton");
			Assert.Contains(play.Player.Server.Requests, r => r.Path.EndsWith("/mate_request_accept_api") && r.Body == "update_id=601");
			Assert.Contains(PopUp + "PULabel: label \"" + message + "\"", screen);
		}
	}

	[Fact]
	public void RefusingARequestSendsTheirId()
	{
		using (var play = new Play())
		{
			play.Run("load 5", "send MateListController OnApproveRequestTabButton", "send " + Grid + "Mate_01 OnRefuseButton");
			play.Run("click " + PopUp + "PUYesButton");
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
			Assert.Equal("1000012", PlayerPrefs.GetString("town_mate_sns_id"));
			Assert.Equal(5, AppData.ReturnScene);
		}
	}
	[Fact]
	public void MatePageShowsTheMateAndOpensTheirLiving()
	{
		using (var play = new Play())
		{
			PlayerPrefs.SetString("town_mate_sns_id", "1000011");
			string screen = play.Run("load 38");
			Assert.Contains("MateNameBar(Clone)/UserNameLabel: label \"さくら さん\"", screen);
			Assert.Contains("MateNameBar(Clone)/TownLevelLabel: label \"Lv.3\"", screen);
			Assert.Contains("GreetingLabel/GreetingMessage: label \"よろしくお願いします\"", screen);
			Assert.Contains("Anchor/MateMypage/FriendLiving/Child0: sprite BtnFriendLiving", screen);
			Assert.Equal("1000011", play.Player.Server.Requests.Single(r => r.Path.EndsWith("/mate_mypage_api")).Form["mate_sns_id"]);
			Assert.StartsWith("scene 43", play.Run("send MateMypage friendLiving"));
		}
	}

	[Fact]
	public void MatePageOfAClosedLivingGraysItsDoor()
	{
		var replies = new Dictionary<string, string> { ["mate_mypage_api.json"] = "{\"result\":true,\"mate_list\":{\"message_number\":1,\"first_name\":\"さくら\",\"town_open_flag\":false}}" };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 38");
			Assert.Contains("Anchor/MateMypage/FriendLiving/Child0: sprite BtnMypageLiving_gray", screen);
			Assert.Contains("MateNameBar(Clone)/TownLevelLabel: label \"Lv.1\"", screen);
			Assert.False(GameObject.Find("Anchor/MateMypage/FriendLiving").GetComponent<BoxCollider>().enabled);
		}
	}
}
