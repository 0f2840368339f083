/*
 * Each test drives the game by running commands (load, click, send, text, wait) on a Play session,
 * then checks the returned screen text, the requests recorded by play.Sent and the PlayerPrefs
 * left behind. Server replies are a dictionary keyed by reply file name, usually built by
 * string-replacing fields in an example reply. Device seeds a device's PlayerPrefs before the
 * session starts. Built hooks Host.BuildScene so a test can check which scenes are built after a
 * given point, and in what order. The constant paths are prefixes of the screen lines the
 * assertions match.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Story missions (scenes 20, 51), their animations (scenes 21, 53) and the town's request missions.</summary>
public class MissionTests
{
	/// <summary>
	/// Screen lines read as path + ": label" + quoted text, so these grid prefixes plus a child
	/// path must match exactly; renaming a grid item or child breaks every assertion that uses it.
	/// </summary>
	const string Avatar = "HorizontalGrid/MissionItem04_Normal/";
	const string Interior = "HorizontalGrid/MissionItem01_Sweet/";
	const string Routes = "HorizontalGrid/MissionRouteBranchItem(Clone)/";

	/// <summary>The scenes built from now on, in order.</summary>
	static List<int> Built()
	{
		var built = new List<int>();
		System.Action<int> build = Host.BuildScene;
		// Each call wraps whatever delegate Host.BuildScene holds now, records the index and then
		// calls the previous delegate, so scenes are still built and wrappers from earlier calls
		// keep recording. Call it after the loads you want left out: the fes farm test calls it
		// after load 51, so the first index it records is the animation scene 53.
		Host.BuildScene = index => { built.Add(index); build(index); };
		return built;
	}

	/// <summary>A device whose PlayerPrefs hold these ints.</summary>
	static string Device(string ints)
	{
		// Every call makes a fresh temp directory, so tests don't share preferences. The ints
		// argument is pasted raw between braces, so it must be comma-separated JSON members such
		// as "\"is_mission\": 1"; an empty string gives an empty ints object, and floats and
		// strings always start empty.
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		File.WriteAllText(Path.Combine(device, "PlayerPrefs.json"), "{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{}}");
		return device;
	}

	/// <summary>
	/// Story 1004 is not cleared (user 40 against condition 100) and story 1005 is cleared (40
	/// against 30); score item 7 costs 30, so buying it from 100 coins leaves 70 and raises the
	/// love score from 40 to 100.
	/// </summary>
	const string ScoreMissions = "{\"result\": true, \"m_chara_id\": 1, \"is_first_avatar_tutorial\": false,"
		+ " \"score_up_item_data\": {\"item_id\": 7, \"price\": 30, \"item_name\": \"ラブレター\", \"branch_name\": \"Sweet\", \"thumbnail_url\": \"\"},"
		+ " \"mission_list\": [{\"m_story_condition_id\": 13, \"m_story_id\": 1004, \"next_story_name\": \"秘密の手紙\", \"story_branch_type\": 2,"
		+ " \"story_game_score\": {\"is_clear\": false, \"condition\": 100, \"user\": 40, \"condition_lv\": 1, \"user_lv\": 2, \"is_end_clear\": false}},"
		+ " {\"m_story_condition_id\": 14, \"m_story_id\": 1005, \"next_story_name\": \"いつもの帰り道\", \"story_branch_type\": 1,"
		+ " \"story_game_score\": {\"is_clear\": true, \"condition\": 30, \"user\": 40, \"condition_lv\": 1, \"user_lv\": 2, \"is_end_clear\": false}}]}";

	[Fact]
	public void StoryMissionsOpenFromMyPageAndTheWornAvatarClearsThroughTheClearAnimationToTheResult()
	{
		using (var play = new Play(device: Device("\"is_mission\": 1")))
		{
			// With is_mission on the device, my page's start button opens the mission list scene
			// 20 instead of a story; the avatar item offers a challenge and the interior item
			// offers purchase with 50 diamonds or with pero.
			string screen = play.Run("load 4", "send Controller StartButton");
			Assert.StartsWith("scene 20", screen);
			Assert.Contains(Avatar + "AvatarMission/LabelAvatarName: label \"『ふわふわワンピース』\"", screen);
			Assert.Contains(Avatar + "NextActionButton/Label: label \"挑戦する\"", screen);
			Assert.Contains(Interior + "AvatarMission/LabelExchangeValue: label \"50ダイヤ\"", screen);
			Assert.Contains(Interior + "NextActionButton/Label: label \"ダイヤで購入\"", screen);
			Assert.Contains(Interior + "NextActionButton2/Label: label \"ペロで購入\"", screen);

			screen = play.Run("click " + Avatar + "NextActionButton", "wait 2");
			// Clearing the worn-avatar mission sends its condition id 11, ends in scene 19 with
			// effect_type 3 saved, and deletes is_mission.
			Assert.Equal("11", play.Sent("story_mission_clear_api").Single().Form["m_story_condition_id"]);
			Assert.StartsWith("scene 19", screen);
			Assert.Equal(3, PlayerPrefs.GetInt("effect_type"));
			Assert.False(PlayerPrefs.HasKey("is_mission"));
		}
	}

	/// <summary>The example's missions as interior (town parts) missions.</summary>
	static Dictionary<string, string> InteriorMissions(string shop)
	{
		// Renames every m_self_item_id in the example story reply to m_town_parts_id, which turns
		// its item missions into interior (town parts) missions, and pairs that with the given
		// shop reply so each case changes only the purchase outcome.
		return new Dictionary<string, string> {
			{ "story_mission_api.json", Play.Example("story_mission_api.json").Replace("m_self_item_id", "m_town_parts_id") },
			{ "story_mission_town_parts_shop_api.json", shop } };
	}

	[Fact]
	public void AMissingInteriorIsBoughtFromItsMissionOrTheShopIsOfferedForTooFewDiamonds()
	{
		// With the example shop reply, paying sends part 502 with payment_type exchange_coin, the
		// button changes to the receive-box link, and the screen shows the purchase message naming
		// the dress.
		using (var play = new Play(InteriorMissions(Play.Example("story_mission_town_parts_shop_api.json"))))
		{
			play.Run("load 20", "click " + Interior + "NextActionButton");
			string screen = play.ClickCalling("paymentThisAvatar");
			var form = play.Sent("story_mission_town_parts_shop_api").Single().Form;
			Assert.Equal("502", form["m_town_parts_id"]);
			Assert.Equal("exchange_coin", form["payment_type"]);
			Assert.Contains(Interior + "NextActionButton/Label: label \"受取BOXへ\"", screen);
			Assert.Contains("『リボンのドレス』\\nを購入しました！", screen);
		}
		// The shop answers with exchange_execute_status 1 and only 10 exchange_coin, which is
		// below the 50 diamonds shown on the item, so nothing is bought.
		using (var play = new Play(InteriorMissions("{\"result\": true, \"exchange_execute_status\": 1, \"exchange_coin\": 10}")))
		{
			play.Run("load 20", "click " + Interior + "NextActionButton");
			string screen = play.ClickCalling("paymentThisAvatar");
			Assert.Contains(Interior + "NextActionButton/Label: label \"ダイヤで購入\"", screen);
			Assert.DoesNotContain("を購入しました", screen);
			// The search covers every root, inactive children included, so activeInHierarchy
			// decides whether the OnConfirmPayment button is really on screen.
			Assert.Contains(Host.Roots.SelectMany(g => g.GetComponentsInChildren<UIButtonMessage>(true)), b => b.functionName == "OnConfirmPayment" && b.gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void AScoreItemRaisesTheLoveScoreUntilTheEndCanBeChosenAndIsRefusedWithTooFewDiamonds()
	{
		var replies = new Dictionary<string, string> { { "story_mission_api.json", ScoreMissions } };
		// 100 coins against a price of 30; after buying, 100 − 30 = 70 must remain in
		// exchange_coin.
		using (var play = new Play(replies, Device("\"exchange_coin\": 100")))
		{
			string screen = play.Run("load 20");
			// Before the item is used, the Sweet mission's button shows the love-saving sprite
			// because its user score 40 is below condition 100.
			Assert.Contains("HorizontalGrid/MissionItem02_Sweet/NextActionButton/Frontground: sprite Btn_SaveLove", screen);
			Assert.Contains("HorizontalGrid/MissionItem04_Normal/LabelUser: label \"40\"", screen);
			screen = play.Run("click HorizontalGrid/MissionItem02_Sweet/NextActionButton");
			// The bracketed hex codes are label colour tags; the price 30 comes from
			// score_up_item_data.
			Assert.Contains("GetItemPanel(Clone)/ItemNameLabel: label \"[5c4a54]を　[f7398e]30[5c4a54]で購入しますか？\"", screen);
			screen = play.Run("send Controller YesButtonScoreUpItemPopUp");
			var form = play.Sent("game_score_item_receive_api").Single().Form;
			Assert.Equal("7", form["item_id"]);
			// 1004 is the uncleared mission whose button was clicked, not the cleared 1005.
			Assert.Equal("1004", form["m_story_id"]);
			Assert.Contains("ラブ度40　⇒　[f7398e]100", screen);
			screen = play.Run("send Controller ScoreUpResultOKButton");
			// Once the user score reaches the condition (100 of 100), the same button switches to
			// the end-select sprite and the label shows 100.
			Assert.Contains("HorizontalGrid/MissionItem02_Sweet/NextActionButton/Frontground: sprite BtnEndselect00", screen);
			Assert.Contains("HorizontalGrid/MissionItem02_Sweet/LabelUser: label \"100\"", screen);
			Assert.Equal(70, PlayerPrefs.GetInt("exchange_coin"));
		}
		// Same replies but only 10 coins, below the price of 30: no receive request is sent and a
		// shortage message is shown.
		using (var play = new Play(replies, Device("\"exchange_coin\": 10")))
		{
			play.Run("load 20", "click HorizontalGrid/MissionItem02_Sweet/NextActionButton");
			string screen = play.Run("send Controller YesButtonScoreUpItemPopUp");
			Assert.Empty(play.Sent("game_score_item_receive_api"));
			Assert.Contains("が不足しています", screen);
		}
	}

	[Fact]
	public void AnEmptyMissionListEndsTheMissionAndSendsThePlayerToTheTitle()
	{
		// An empty mission_list is handled as an error rather than an empty screen: the error
		// dialog opens, is_mission is deleted, and its button loads scene 1.
		var replies = new Dictionary<string, string> { { "story_mission_api.json", "{\"result\": true, \"mission_list\": []}" } };
		using (var play = new Play(replies, Device("\"is_mission\": 1")))
		{
			string screen = play.Run("load 20");
			Assert.Contains("予期せぬエラーが発生しました\\nタイトルページへ移動します", screen);
			Assert.False(PlayerPrefs.HasKey("is_mission"));
			Assert.StartsWith("scene 1", play.Run("send Controller OnClickGoToTopScene"));
		}
	}

	[Fact]
	public void FesRouteMissionsShowBothRoutesAndTheWornOneIsChosen()
	{
		// With default replies, scene 51 shows one route-branch item holding both the Sweet and
		// Honey routes. The challenge button asks to confirm the Sweet route, and confirming sends
		// the fes clear with condition 21 and then the fes story start.
		using (var play = new Play())
		{
			string screen = play.Run("load 51");
			Assert.Contains(Routes + "SweetRoute/LabelAvatarName: label \"『星のドレス』\"", screen);
			Assert.Contains(Routes + "HoneyRoute/LabelCharmPoint: label \"45\"", screen);
			Assert.Contains(Routes + "NextActionButton/Label: label \"挑戦する\"", screen);
			Assert.Contains(Routes + "NextActionButton2/Label: label \"ダイヤで購入\"", screen);
			Assert.Contains("Sweetルート[424e4c]に進みます", play.Run("click " + Routes + "NextActionButton"));
			play.ClickCalling("OnMissionClear");
			Assert.Equal("21", play.Sent("dalsanix_story_mission_clear_api").Single().Form["m_story_condition_id"]);
			Assert.NotEmpty(play.Sent("dalsanix_story_start_api"));
		}
	}

	[Fact]
	public void AFesFarmMissionSendsThePlayerToTheFarmUntilItsPointsAreReachedThenClearsThroughTheAnimation()
	{
		// CLEAR and USER are placeholders replaced in each case; the condition stays 100, so the
		// remaining points shown are 100 − USER.
		const string farm = "{\"result\": true, \"total_farm_point\": 60, \"mission_list\": [{\"m_fes_story_condition_id\": 23, \"m_fes_story_id\": 3004,"
			+ " \"next_story_name\": \"収穫祭\", \"story_branch_type\": 7, \"story_mission_type\": 2, \"farm_point\": {\"is_clear\": CLEAR, \"condition\": 100, \"user\": USER}}]}";
		// Not cleared at 60 of 100: the item shows 40 points remaining and a button to the event
		// farm, and loading the list must send no clear.
		var replies = new Dictionary<string, string> { { "dalsanix_story_mission_api.json", farm.Replace("CLEAR", "false").Replace("USER", "60") } };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 51");
			Assert.Contains("MissionTownFarmNormalItem(Clone)/RemainingPoint/PointLabel: label \"40\"", screen);
			Assert.Contains("MissionTownFarmNormalItem(Clone)/NextActionButton/Label: label \"イベント畑へ\"", screen);
			Assert.Empty(play.Sent("dalsanix_story_mission_clear_api"));
		}
		// Cleared at 120 of 100: the same button now clears the mission instead of leading to the
		// farm.
		replies["dalsanix_story_mission_api.json"] = farm.Replace("CLEAR", "true").Replace("USER", "120");
		using (var play = new Play(replies))
		{
			play.Run("load 51");
			// Recording starts after the list is loaded, so the first scene recorded is the fes
			// animation 53, entered with dalsanix_effect_type 3.
			List<int> built = Built();
			play.Run("click HorizontalGrid/MissionTownFarmNormalItem(Clone)/NextActionButton", "wait 2");
			Assert.Equal("23", play.Sent("dalsanix_story_mission_clear_api").Single().Form["m_story_condition_id"]);
			Assert.Equal(3, PlayerPrefs.GetInt("dalsanix_effect_type"));
			Assert.Equal(53, built.First());
			Assert.NotEmpty(play.Sent("dalsanix_story_start_api"));
		}
	}

	[Fact]
	public void TheMissionAnimationPlaysFromMyPageThenOpensTheMissionList()
	{
		// With both flags set, the start button builds the mission animation scene 21 first and
		// then the list scene 20, and the must-play flag goes back to 0.
		using (var play = new Play(device: Device("\"is_mission\": 1, \"is_must_play_story_mission_animation\": 1, \"effect_type\": 2")))
		{
			play.Run("load 4");
			List<int> built = Built();
			Assert.StartsWith("scene 20", play.Run("send Controller StartButton"));
			Assert.Equal(new[] { 21, 20 }, built);
			Assert.Equal(0, PlayerPrefs.GetInt("is_must_play_story_mission_animation"));
		}
	}

	[Fact]
	public void TheFesAnimationSceneTakesTheFesEffectAndReturnsToTheFesMissions()
	{
		using (var play = new Play(device: Device("\"dalsanix_effect_type\": 1, \"is_must_play_dalsanix_story_mission_animation\": 1")))
		{
			// Loading the fes animation scene directly with fes effect 1 ends in the fes list
			// scene 51 and resets its must-play flag to 0.
			Assert.StartsWith("scene 51", play.Run("load 53"));
			Assert.Equal(0, PlayerPrefs.GetInt("is_must_play_dalsanix_story_mission_animation"));
		}
	}

	[Fact]
	public void WithoutAnEffectTypeNoAnimationPlaysAndTheSceneStays()
	{
		using (var play = new Play())
		{
			// With no effect type saved, scene 21 is still the current scene after the wait, so it
			// does not move on to the list.
			Assert.StartsWith("scene 21", play.Run("load 21", "wait 3"));
		}
	}

	/// <summary>
	/// Paths into the town's mission-check controller. Request is the base popup that holds each
	/// request's variant (Other, Pet). Talk is the guide's conversation panel, which
	/// ConversationTap advances.
	/// </summary>
	const string Check = "MissionCheckController(Clone)";
	const string Request = Check + "/AnchorParent/RequestMissionPopUpBase(Clone)/";
	const string Talk = Check + "/AnchorParent/CharaConversationPanel";

	[Fact]
	public void ARequestMissionInTheLivingStartsWithTheGuidesTalkAndIsClearedWhenItsCountIsReached()
	{
		using (var play = new Play())
		{
			// Opening a request asks town_mission_api once and starts with the guide's first line;
			// two taps get past the talk to the request popup.
			string screen = play.Run("load 37", "send " + Check + " NormalRequestMissionPopUp");
			Assert.Single(play.Sent("town_mission_api"));
			Assert.Contains("LeftConversationLabel: label \"ちゃん、部屋のほこりを3つ片付けてくれる？\"", screen);
			play.Run("send " + Talk + " ConversationTap");
			screen = play.Run("send " + Talk + " ConversationTap");
			Assert.Contains(Request + "RequestMissionPopUpOther(Clone)/TitleLabel: label \"お部屋のおそうじ\"", screen);
			Assert.Contains(Request + "RequestMissionPopUpOther(Clone)/MessageLabel: label \"[5c4a54]おそうじを[f7398e]3回[5c4a54]しよう！\"", screen);
			// The popup stores is_request_mission 1 and main type 4 under the key
			// reqeust_mission_type_main, spelled as the code reads it.
			Assert.Equal(1, PlayerPrefs.GetInt("is_request_mission"));
			Assert.Equal(4, PlayerPrefs.GetInt("reqeust_mission_type_main"));

			// The example's count is already reached, so LeftButton clears: mission 11 is sent,
			// the flag returns to 0, and appli_point becomes 150.
			play.Run("click " + Request + "LeftButton");
			Assert.Equal("11", play.Sent("town_mission_clear_api").Single().Form["m_town_mission_id"]);
			Assert.Equal(0, PlayerPrefs.GetInt("is_request_mission"));
			Assert.Equal(150, PlayerPrefs.GetInt("appli_point"));
			// Closing the clear popup rebuilds only scene 37, the living itself.
			List<int> built = Built();
			play.Run("click " + Check + "/AnchorParent/RequestMissionPopUpClear(Clone)/MissionCloseButton");
			Assert.Equal(new[] { 37 }, built);
		}
	}

	const string Cleared = Check + "/AnchorParent/RequestMissionPopUpClear(Clone)/";

	[Fact]
	public void AClearedRequestShowsItsRewardsAndAfterTheTutorialsLastTalkShowsThemAgainUntitled()
	{
		// Adds tutorial_finish_flag 1 and an active_mission_list with one comment to the example
		// clear reply. The rewards are shown first, EndButton plays that comment, and its tap
		// opens the clear popup again.
		string clear = Play.Example("town_mission_clear_api.json").Replace("\"tutorial_finish_flag\": 0", "\"tutorial_finish_flag\": 1, \"sns_id\": \"1000001\", "
			+ "\"active_mission_list\": {\"1\": {\"comment_list\": {\"1\": {\"chara_id\": 1, \"chara_position\": 2, \"chara_animation\": 1, \"body\": \"ありがとう！\", \"m_route_id\": 1, \"chara_avatar_id\": \"1\"}}}}");
		using (var play = new Play(new Dictionary<string, string> { { "town_mission_clear_api.json", clear } }))
		{
			play.Run("load 37", "send " + Check + " NormalRequestMissionPopUp", "send " + Talk + " ConversationTap", "send " + Talk + " ConversationTap");
			Assert.Contains(Cleared + "GetItemLabel: label \"[5c4a54]ペロ[f7398e]×50\\n[5c4a54]ダイヤ[f7398e]×5\"", play.Run("click " + Request + "LeftButton"));
			Assert.Contains("LeftConversationLabel: label \"ありがとう！\"", play.Run("click " + Cleared + "EndButton"));
			play.Run("send " + Talk + " ConversationTap");
			// The last RequestMissionPopUpClear found is the reopened one, and its reward title
			// must be hidden on this second showing.
			Transform again = Host.Roots.SelectMany(g => g.GetComponentsInChildren<Story.Mission.RequestMissionPopUpClear>()).Last().transform;
			Assert.False(again.Find("GetItemTitleLabel").gameObject.activeSelf);
			List<int> built = Built();
			play.Run("click " + Cleared + "MissionCloseButton");
			Assert.Equal(new[] { 37 }, built);
		}
	}

	[Fact]
	public void ARequestMissionPutsItsIconOverItsCharasAvatarWhichOpensTheRequest()
	{
		// Gives chara 2 a request mission; the icon must be a child of the transform named "2",
		// that chara's avatar.
		string avatars = Play.Example("town_main_avatar_api.json").Replace("\"mission_list\": null", "\"mission_list\": {\"1\": {\"mission_category_type\": 1, \"mission_chara_id\": 2}}");
		using (var play = new Play(new Dictionary<string, string> { { "town_main_avatar_api.json", avatars } }))
		{
			play.Run("load 37");
			MissionStartIconController icon = Host.Roots.SelectMany(g => g.GetComponentsInChildren<MissionStartIconController>()).Single();
			Assert.Equal("2", icon.transform.parent.name);
			string path = icon.name;
			// Builds the icon's full hierarchy path, root first and joined with "/", so a send
			// command can address it like the fixed paths.
			for (Transform t = icon.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			Assert.EndsWith("/MissionStartIcon", path);
			// Tapping the icon opens the same request as the popup message does and removes every
			// icon.
			string screen = play.Run("send " + path + " OnMissionStartIcon");
			Assert.Single(play.Sent("town_mission_api"));
			Assert.Contains("LeftConversationLabel: label \"ちゃん、部屋のほこりを3つ片付けてくれる？\"", screen);
			Assert.Empty(Host.Roots.SelectMany(g => g.GetComponentsInChildren<MissionStartIconController>()));
		}
	}

	[Fact]
	public void ARequestNotYetReachedCannotBeCleared()
	{
		using (var play = new Play())
		{
			// A daily pet request with one food at 2/2 and another at 0/1 is not complete, so
			// LeftButton sends no clear and is_request_mission_daily stays 1.
			string screen = play.Run("load 37", "send " + Check + " DailyRequestMissionPopUp");
			Assert.Contains(Request + "RequestMissionPopUpPet(Clone)/TitleLabel: label \"ペットのごはん\"", screen);
			Assert.Contains(Request + "RequestMissionPopUpPet(Clone)/PetItemGrid/PetItem_0/RequestCountLabel: label \"2/2\"", screen);
			Assert.Contains(Request + "RequestMissionPopUpPet(Clone)/PetItemGrid/PetItem_1/RequestCountLabel: label \"0/1\"", screen);
			play.Run("click " + Request + "LeftButton");
			Assert.Empty(play.Sent("town_mission_clear_api"));
			Assert.Equal(1, PlayerPrefs.GetInt("is_request_mission_daily"));
		}
	}

	[Fact]
	public void ARequestPastItsTimeLimitIsNotShown()
	{
		// A clear_limit_date already past hides the request: no popup is built and the daily flag
		// stays 0.
		var replies = new Dictionary<string, string> { { "town_mission_api.json", Play.Example("town_mission_api.json").Replace("\"clear_limit_date\": null", "\"clear_limit_date\": \"2000-01-01 00:00:00\"") } };
		using (var play = new Play(replies))
		{
			string screen = play.Run("load 37", "send " + Check + " DailyRequestMissionPopUp");
			Assert.DoesNotContain("RequestMissionPopUpBase", screen);
			Assert.Equal(0, PlayerPrefs.GetInt("is_request_mission_daily"));
		}
	}

	/// <summary>
	/// Path prefix into the dalsanix mission-check panel shown in the farm scene.
	/// </summary>
	const string FesCheck = "DalsanixMissionCheckController/AnchorParent/";

	/// <summary>The event farm (the farm's reply says the event is on) with a fes farm-point mission of 100 and these farm points.</summary>
	static Dictionary<string, string> EventFarm(int points)
	{
		// Turns on dalsanix_farm_flag in the farm list and builds the event farm and fes mission
		// replies from the same points, so both screens agree. With condition 100, 60 points
		// leaves 40 to go and 120 is already past it.
		return new Dictionary<string, string> {
			{ "town_farm_list_api.json", Play.Example("town_farm_list_api.json").Replace("\"dalsanix_farm_flag\": false", "\"dalsanix_farm_flag\": true") },
			{ "dalsanix_town_farm_list_api.json", "{\"result\": true, \"dalsanix_end_date\": \"2099-01-01 00:00:00\", \"comment_flag\": false, \"fever_status\": 0, \"is_fever_check\": false, \"total_farm_point\": " + points
				+ ", \"background_image1\": \"fes_image.png\", \"background_image2\": \"fes_image.png\", \"background_image1_a\": \"fes_image.png\", \"background_image2_a\": \"fes_image.png\"}" },
			{ "dalsanix_story_mission_api.json", "{\"result\": true, \"total_farm_point\": " + points + ", \"mission_list\": [{\"m_fes_story_condition_id\": 23, \"m_fes_story_id\": 3004, \"story_branch_type\": 7, \"story_mission_type\": 2, \"farm_point\": {\"is_clear\": false, \"condition\": 100, \"user\": " + points + "}}]}" } };
	}

	[Fact]
	public void TheEventFarmShowsTheFesMissionAndOpensItsListOnceThePointsAreReached()
	{
		// At 60 points the list button shows the farm-mission icon, the popup says 60 points with
		// 40 to go, and LeftButton keeps the player in farm scene 35.
		using (var play = new Play(EventFarm(60), Device("\"is_dalsanix_mission\": 1, \"dalsanix_mission_type\": 2")))
		{
			Assert.Contains(FesCheck + "MissionListPanel/Grid/01_MissionListButton/Background: sprite IconEveMissionFarm", play.Run("load 35"));
			string screen = play.Run("click " + FesCheck + "MissionListPanel/Grid/01_MissionListButton");
			Assert.Contains("現在の収穫pt:[f7398e]60\\n[424e4c]あと[f7398e]40pt[424e4c]でミッションクリア！", screen);
			Assert.StartsWith("scene 35", play.Run("click " + FesCheck + "MissionPopUpBase(Clone)/LeftButton"));
		}
		using (var play = new Play(EventFarm(120), Device("\"is_dalsanix_mission\": 1, \"dalsanix_mission_type\": 2")))
		{
			// At 120 points the popup says the mission can be cleared now, and LeftButton opens
			// the fes mission list scene 51.
			string screen = play.Run("load 35", "click " + FesCheck + "MissionListPanel/Grid/01_MissionListButton");
			Assert.Contains("いますぐミッションクリアできるよ♪", screen);
			Assert.StartsWith("scene 51", play.Run("click " + FesCheck + "MissionPopUpBase(Clone)/LeftButton"));
		}
	}

	[Fact]
	public void TheEventFarmsAvatarMissionPopupShowsTheDressAndTheCharacter()
	{
		// example/ のアバターミッション（一つ目だけ）: 画面のキャラは chara_avatar_id の絵
		var replies = EventFarm(60);
		string mission = Play.Example("dalsanix_story_mission_api.json");
		// Cuts the example reply just before the second mission (condition 22) and closes the
		// array, leaving only the first, an avatar mission; the cut depends on the exact ",\n  {"
		// layout of that file.
		replies["dalsanix_story_mission_api.json"] = mission.Substring(0, mission.IndexOf(",\n  {\"m_fes_story_condition_id\": 22")) + "\n ]}";
		using (var play = new Play(replies, Device("\"is_dalsanix_mission\": 1, \"dalsanix_mission_type\": 1")))
		{
			Assert.Contains(FesCheck + "MissionListPanel/Grid/01_MissionListButton/Background: sprite IconEveMissionAvatar", play.Run("load 1", "load 35"));
			string screen = play.Run("click " + FesCheck + "MissionListPanel/Grid/01_MissionListButton");
			Assert.Contains("MissionPopUpAvatar(Clone)/MissionLabel: label \"[424e4c]「星のドレス」\"", screen);
			Transform chara = Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Single(t => t.name == "RequestMissionPopupAvatar");
			// The popup's character must be the one with SNS id "2", placed at local y −30.
			Assert.Equal("2", chara.GetComponent<AvatarCharaController>().CharaSnsId);
			Assert.Equal(-30f, chara.localPosition.y);
		}
	}

	[Fact]
	public void TheLivingsMissionIconShowsTheStoryMissionsAndOpensTheirListButNotForAnUnknownMissionType()
	{
		// mission_type 1 selects the avatar icon. In its popup the nine-character Normal dress
		// name is cut to its first seven characters plus "…", while the seven-character Sweet name
		// is shown whole.
		using (var play = new Play(device: Device("\"is_mission\": 1, \"mission_type\": 1")))
		{
			Assert.Contains(Check + "/AnchorParent/MissionListPanel/Grid/MissionListButton/Background: sprite IconMissionAvatar", play.Run("load 37"));
			string screen = play.Run("click " + Check + "/AnchorParent/MissionListPanel/Grid/MissionListButton");
			Assert.Contains("MissionPopUpAvatar(Clone)/NormalMissionLabel: label \"\\n「ふわふわワンピ…」\"", screen);
			Assert.Contains("MissionPopUpAvatar(Clone)/SweetMissionLabel: label \"\\n「リボンのドレス」\"", screen);
			Assert.StartsWith("scene 20", play.Run("click " + Check + "/AnchorParent/MissionPopUpBase(Clone)/LeftButton"));
		}
		using (var play = new Play(device: Device("\"is_mission\": 1")))
		{
			// Without mission_type no list button is built, and the story mission list is
			// requested instead.
			Assert.DoesNotContain("MissionListButton", play.Run("load 37"));
			Assert.NotEmpty(play.Sent("story_mission_api"));
		}
	}
}
