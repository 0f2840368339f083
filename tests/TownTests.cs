/*
 * Exercises the town scenes through the Play harness, each loaded by number after the title:
 * living 37, map 33, atelier 34, farm 35, character's room 36, mate living 43, party 56, mate farm
 * 57, event mate list 55 and stock box 12. Replies are varied by exact text replacement on the
 * example JSON files, so every search string must match those files character for character.
 * Assertions read scene objects from Host.Roots, values in PlayerPrefs, and requests recorded on
 * the stub server. Several sends are deferred until a screen is left, so tests often load another
 * scene before inspecting play.Sent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The town: living, map, farm.</summary>
public class TownTests
{
	/// <summary>
	/// Passing true to GetComponentsInChildren includes inactive objects, so the counts also cover
	/// hidden icons and characters under every root.
	/// </summary>
	static T[] All<T>()
	{
		return Host.Roots.SelectMany(g => g.GetComponentsInChildren<T>(true)).ToArray();
	}

	/// <summary>
	/// Paths are listed in the order they were requested. Callers match them with EndsWith, so any
	/// prefix before the api name is ignored.
	/// </summary>
	static string[] Paths(Play play)
	{
		return play.Player.Server.Requests.Select(r => r.Path).ToArray();
	}

	[Fact]
	public void LivingBuildsTheRoomFromTownMainTopAndShowsDustWhereTheTimerIsPast()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 37");
			Assert.Contains(Paths(play), p => p.EndsWith("/town_main_top_api"));
			Assert.Equal(2, All<Town.Main.TownMainInterior>().Length);
			// f1 の next_tap_date は過去、s1 は未来: ホコリは f1 にだけ出る
			Town.Main.CleanIcon dust = Assert.Single(All<Town.Main.CleanIcon>());
			// CleanIcon sits under f1/Interior, as the click path in the next test shows, so its
			// parent's parent is the floor area object.
			Assert.Equal("f1", dust.transform.parent.parent.name);
			// town_main_avatar_api のキャラ2人
			Assert.Equal(2, All<AvatarCharaController>().Length);
		}
	}

	[Fact]
	public void CleaningDustAddsTheInteriorLevelToTheTownScoreAndQueuesTheCountUp()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 37");
			float before = PlayerPrefs.GetFloat("town_score");
			play.Run("click PinchPanel/InteriorArea/TownContainer/Floor/f1/Interior/CleanIcon");
			// The score grows by the cleaned interior's level, so the +1 here matches the level of
			// the f1 interior in the example reply.
			Assert.Equal(before + 1, PlayerPrefs.GetFloat("town_score"));
			Assert.Empty(All<Town.Main.CleanIcon>());
			// 掃除は端末のDBに溜まり、画面を出る時にまとめて送られる
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/town_parts_count_up_api"));
			// Loading the map leaves the living scene, and that is the point where the batched
			// count-up is expected to go out, with part 101 at index 0.
			play.Run("load 33");
			var sent = play.Sent("town_parts_count_up_api").Single();
			Assert.Equal("101", sent.Form["town_parts_list[0][u_town_parts_id]"]);
		}
	}

	[Fact]
	public void LivingWithAWrongDeviceClockAsksToSetTheTime()
	{
		// Replace does nothing if the example's spacing differs, and the test would then fail on
		// the popup assertion rather than on the setup.
		string top = Example("town_main_top_api.json");
		using (var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", top.Replace("\"time_agreement\": true", "\"time_agreement\": false") } }))
		{
			string screen = play.Run("load 1", "load 37");
			Assert.Contains("携帯電話端末の時間を日本時間に自動設定してアクセスし直してください。", screen);
			// When time_agreement is false, no interiors are built, so the popup is the only thing
			// the living scene shows.
			Assert.Empty(All<Town.Main.TownMainInterior>());
		}
	}

	[Fact]
	public void MapOpensTheFarm()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 1", "load 33");
			Assert.Contains("Anchor/Map/Farm: button", screen);
			Assert.StartsWith("scene 35", play.Run("send TownMap OnFarmBtn"));
		}
	}

	[Fact]
	public void MapOpensACharactersRoomOnHisFirstRouteWhenAnotherIsChosen()
	{
		using (var play = new Play())
		{
			// top_api の m_route_id は1(光星のルートではない): 光星の1つ目のルート(2)の部屋
			play.Run("load 1", "load 33");
			Assert.StartsWith("scene 36", play.Run("send TownMap OnHisRoomSoichi"));
			// The stored route is looked up by stage 1 in Config.KsRouteIdByStageId, not taken
			// from the reply's m_route_id.
			Assert.Equal(Config.KsRouteIdByStageId[1], PlayerPrefs.GetInt("his_room_route_id"));
		}
	}

	/// <summary>
	/// CallerFilePath supplies the compile-time path of the calling source file. Two
	/// GetDirectoryName calls climb from tests/TownTests.cs to the folder above tests, and the file
	/// is read from the example folder there. For instance, /repo/tests/TownTests.cs resolves to
	/// /repo/example/name.
	/// </summary>
	static string Example(string name, [System.Runtime.CompilerServices.CallerFilePath] string here = null)
	{
		return System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(here)), "example", name));
	}

	const string Popup = "Anchor/PopUpWindowDNGUI(Clone)";

	[Fact]
	public void AtelierCompletesTheFinishedCommission()
	{
		using (var play = new Play())
		{
			// The example atelier reply has remaining_time 0, so tapping the event icon completes
			// the commission at once instead of opening the detail panel.
			play.Run("load 1", "load 34", "click TouchArea/CharaAvatar/EventIcon");
			Assert.Contains(Paths(play), p => p.EndsWith("/town_atelier_complete_api"));
			Assert.False(GameObject.Find("TouchArea/CharaAvatar/EventIcon/AppliPointGetIcon(Clone)") == null);
			// 完了の get_appli_point が獲得演出に出る
			Assert.Equal("30", GameObject.Find("TouchArea/CharaAvatar/EventIcon/AppliPointGetIcon(Clone)/GetAppliPointLabel").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void AFailedAtelierCompletionIsSentAgainOnTheNextTap()
	{
		using (var play = new Play(new Dictionary<string, string> { { "town_atelier_complete_api.json", "{ \"result\": false }" } }))
		{
			play.Run("load 1", "load 34", "click TouchArea/CharaAvatar/EventIcon", "click TouchArea/CharaAvatar/EventIcon");
			// Two requests show that a completion answered with result false is not recorded as
			// done, so the second tap tries again.
			Assert.Equal(2, Paths(play).Count(p => p.EndsWith("/town_atelier_complete_api")));
		}
	}

	[Fact]
	public void AtelierWithoutACommissionCompletesNothing()
	{
		// A null atelier_name is the case with no commission: the tap must not reach the
		// completion api.
		string top = Example("town_atelier_top_api.json").Replace("\"atelier_name\": \"花のブローチ\"", "\"atelier_name\": null");
		using (var play = new Play(new Dictionary<string, string> { { "town_atelier_top_api.json", top } }))
		{
			play.Run("load 1", "load 34", "click TouchArea/CharaAvatar/EventIcon");
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/town_atelier_complete_api"));
		}
	}

	[Fact]
	public void TimeShortItemsShortenTheAtelierTimer()
	{
		// With 600 seconds left and items worth 300 seconds each, 600 / 300 = 2 items finish it,
		// which is the count asserted in the form below.
		string top = Example("town_atelier_top_api.json").Replace("\"remaining_time\": 0", "\"remaining_time\": 600");
		using (var play = new Play(new Dictionary<string, string> { { "town_atelier_top_api.json", top } }))
		{
			string screen = play.Run("load 1", "load 34", "click TouchArea/CharaAvatar/EventIcon",
				"click " + Popup + "/AtelierDetailPanel(Clone)/TimeShortButton");
			// 600秒を300秒のアイテムで縮める: 2個で完成
			Assert.Contains("UseTimeShortItemPanel(Clone)/MessageLabel: label \"あと2個使用すると完成するよ！\"", screen);
			play.Run("send " + Popup + "/UseTimeShortItemPanel(Clone) OnUseButton", "click " + Popup + "/UseTimeShortCheckPanel(Clone)/YesButton");
			var sent = play.Sent("time_short_api").Single();
			Assert.Equal("2", sent.Form["count"]);
			Assert.Equal("41", sent.Form["m_item_id"]);
			// screen_type is sent as the integer value of the enum, so the expected text is built
			// by casting rather than hard-coded.
			Assert.Equal(((int)Config.TimeShortScreenType.TownAtelier).ToString(), sent.Form["screen_type"]);
		}
	}

	[Fact]
	public void TimeShortWithoutItemsCannotBeUsed()
	{
		string top = Example("town_atelier_top_api.json").Replace("\"remaining_time\": 0", "\"remaining_time\": 600");
		using (var play = new Play(new Dictionary<string, string> {
			{ "town_atelier_top_api.json", top },
			{ "time_short_count_api.json", Example("time_short_count_api.json").Replace("\"item_count\": 3", "\"item_count\": 0") } }))
		{
			string screen = play.Run("load 1", "load 34", "click TouchArea/CharaAvatar/EventIcon",
				"click " + Popup + "/AtelierDetailPanel(Clone)/TimeShortButton");
			Assert.Contains("UseButton/ButtonLabel: label \"時短ハサミを持っていません\"", screen);
			Assert.False(GameObject.Find(Popup + "/UseTimeShortItemPanel(Clone)/UseButton").GetComponent<BoxCollider>().enabled);
		}
	}

	const string Farm = "TownFarmController/FarmAreaParent/FarmArea_01/FarmArea/Town.Farm.TownFarmAreaController.AreaTablePref0(Clone)";

	[Fact]
	public void FarmHarvestsARipeCropAndSendsTheHarvestOnLeaving()
	{
		using (var play = new Play())
		{
			// Area_001 holds a ripe crop in the example, so one click harvests it. Points go from
			// 100 to 114 (10 for the tomato plus 4 for the rank), while the request waits until
			// the map is loaded.
			play.Run("load 1", "load 35", "click " + Farm + "/Area_001");
			// 収穫: トマトの10ペロ+ランク4
			Assert.Equal(114, PlayerPrefs.GetInt("appli_point"));
			play.Run("load 33");
			var sent = play.Sent("town_farm_touch_crop_api").Single();
			Assert.Equal("1", sent.Form["area[1][area_id]"]);
			Assert.Equal("14", sent.Form["total_appli_point"]);
		}
	}

	[Fact]
	public void FarmCropsRipenOnGameTime()
	{
		using (var play = new Play())
		{
			// Area_002 is still a sprout: the first click only shows the remaining time under ten
			// minutes and leaves the points at 100. After 600 seconds of game time the same click
			// harvests.
			string screen = play.Run("load 1", "load 35", "click " + Farm + "/Area_002");
			// 芽のうちは残り時間を出すだけ
			Assert.Contains("PopupFarmArea(Clone)/RestTime: label \"[F2618F]あと00:09:", screen);
			Assert.Equal(100, PlayerPrefs.GetInt("appli_point"));
			play.Run("wait 600", "click " + Farm + "/Area_002");
			Assert.True(PlayerPrefs.GetInt("appli_point") > 100);
		}
	}

	[Fact]
	public void FarmExpansionOpensTheNextArea()
	{
		using (var play = new Play())
		{
			// Area_003 is the expansion slot priced at 50 diamonds. After the yes button, the
			// request pays with exchange_coin and a new expansion slot appears as Area_004.
			string screen = play.Run("load 1", "load 35", "click " + Farm + "/Area_003");
			Assert.Contains("ラブダイヤ【50】", screen);
			screen = play.Run("click TownFarmController/MenuAnchor/PopUpWindowDNGUI(Clone)/PUYesButton(Clone)");
			Assert.Equal("exchange_coin", play.Sent("town_farm_expansion_api").Single().Form["payment_type"]);
			Assert.Contains("label \"畑を拡張しました！\"", screen);
			Assert.Contains(Farm + "/Area_004: sprite BtnFarmExtend", screen);
		}
	}

	[Fact]
	public void FarmExpansionWithTooFewDiamondsOffersTheShop()
	{
		// exchange_execute_status 1 is the not-enough-diamonds answer. The shop prompt appears and
		// no Area_004 is created.
		string reply = Example("town_farm_expansion_api.json").Replace("\"exchange_execute_status\": 0", "\"exchange_execute_status\": 1");
		using (var play = new Play(new Dictionary<string, string> { { "town_farm_expansion_api.json", reply } }))
		{
			string screen = play.Run("load 1", "load 35", "click " + Farm + "/Area_003", "click TownFarmController/MenuAnchor/PopUpWindowDNGUI(Clone)/PUYesButton(Clone)");
			Assert.Contains("ラブダイヤが足りません", screen);
			Assert.DoesNotContain(Farm + "/Area_004", screen);
		}
	}

	[Fact]
	public void FarmPetHelpsOnceThenRests()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 35");
			// タップの当たり判定(Raycast)の先: TownFarmController.OnTap がペットに渡すところから
			var pets = GameObject.Find("TownFarmController").GetComponent<Town.Farm.TownFarmPetController>();
			GameObject dog = GameObject.Find("TownFarmController/PetAreaList0/Dog");
			// OnTouched is called directly with the dog object, and each touch is followed by
			// Run("show") so the harness can process the frame and record any request. A second
			// touch while resting must not add another request.
			pets.OnTouched(dog);
			play.Run("show");
			Assert.Single(play.Sent("town_farm_touch_pet_api"));
			// お手伝いのあとはお休み中: 二度目は通信しない
			pets.OnTouched(dog);
			play.Run("show");
			Assert.Single(play.Sent("town_farm_touch_pet_api"));
		}
	}

	[Fact]
	public void MatesLivingShowsTheirRoomAndSendsTheHelpOnTheWayBackToTheMateList()
	{
		using (var play = new Play())
		{
			// The mate's living starts with three helps, and each cleaning lowers the count shown
			// in the label. The help is sent only after ToMateList and a three-second wait, with
			// part 101 under index 1 of town_parts_list.
			string screen = play.Run("load 1", "load 43");
			Assert.Contains(Paths(play), p => p.EndsWith("/mate_town_main_top_api"));
			Assert.Contains("Anchor/MateMainLabel/MateMainLabelName: label \"アユム\"", screen);
			Assert.Contains("Anchor/MateMainLabel/MateMainLabelCount: label \"あと3回お手伝い出来るよ。\"", screen);
			// mate_town_main_avatar_api のキャラ2人は街に
			Assert.Equal(2, All<AvatarCharaController>().Count(c => c.transform.parent.parent.name == "TownContainer"));
			screen = play.Run("click TownContainer/Floor/f1/Interior/CleanIcon");
			Assert.Contains("Anchor/MateMainLabel/MateMainLabelCount: label \"あと2回お手伝い出来るよ。\"", screen);
			// お手伝いは仲間一覧に戻った時に送られる
			Assert.StartsWith("scene 5 MateList", play.Run("send TownMainController ToMateList", "wait 3"));
			var sent = play.Sent("mate_town_parts_count_up_api").Single();
			Assert.Equal("101", sent.Form["town_parts_list[1][u_town_parts_id]"]);
		}
	}

	[Fact]
	public void MatesLivingOfANonMateOffersNoHelp()
	{
		// When mate_flag is false, the label invites the player to become mates instead of
		// offering help.
		string top = Example("mate_town_main_top_api.json").Replace("\"mate_flag\": true", "\"mate_flag\": false");
		using (var play = new Play(new Dictionary<string, string> { { "mate_town_main_top_api.json", top } }))
		{
			string screen = play.Run("load 1", "load 43");
			Assert.Contains("Anchor/MateMainLabel/MateMainLabelCount: label \"仲間になるとお手伝いができるよ。\"", screen);
		}
	}

	const string MateFarm = "TownFarmMateController/EventFarmAreaParent/EventFarmArea_01/FarmArea/Dalsanix.FarmMate.TownFarmAreaController.EventAreaTablePref0(Clone)";

	[Fact]
	public void MatesFarmTakesThreeHelpsAndSendsThem()
	{
		using (var play = new Play())
		{
			// The first two helps are kept locally. The third uses up the count and sends all
			// three at once, with the third area (id 703) at index 2, and adds 30 to the stored
			// assist points.
			play.Run("load 1", "load 57", "click " + MateFarm + "/EventArea_001/FarmPointIcon(Clone)", "click " + MateFarm + "/EventArea_002/TimeShortIcon(Clone)");
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/dalsanix_mate_town_farm_touch_crop_api"));
			string screen = play.Run("click " + MateFarm + "/EventArea_003/FarmPointIcon(Clone)");
			Assert.Contains("MateFarmLabel/MateMainLabelCount: label \"あと0回お手伝いできるよ\"", screen);
			var sent = play.Sent("dalsanix_mate_town_farm_touch_crop_api").Single();
			Assert.Equal("703", sent.Form["area_list[2][u_fes_town_farm_id]"]);
			Assert.Equal(30, PlayerPrefs.GetInt("dalsanix_mate_assist_point"));
		}
	}

	[Fact]
	public void MatesFarmOfANonMateOffersNoHelp()
	{
		string list = Example("dalsanix_mate_town_farm_list_api.json").Replace("\"mate_flag\": true", "\"mate_flag\": false");
		using (var play = new Play(new Dictionary<string, string> { { "dalsanix_mate_town_farm_list_api.json", list } }))
		{
			string screen = play.Run("load 1", "load 57");
			Assert.Contains("MateFarmLabel/MateMainLabelCount: label \"仲間になるとお手伝いができるよ。\"", screen);
			// A non-mate's farm wires no button to OnAssistIcon, so no help can be given at all.
			Assert.Empty(All<UIButtonMessage>().Where(b => b.functionName == "OnAssistIcon"));
		}
	}

	[Fact]
	public void PartySendsWhatWasCollectedWhenTimeRunsOut()
	{
		// アイコンは毎回出て、当たりはいつも経験値
		string top = Example("town_home_party_api.json").Replace("\"tap_odds_min\": 10", "\"tap_odds_min\": 100").Replace("\"tap_odds_max\": 50", "\"tap_odds_max\": 100")
			.Replace("\"town_score_odds\": 50", "\"town_score_odds\": 100").Replace("\"appli_point_odds\": 30", "\"appli_point_odds\": 0").Replace("\"exchange_coin_odds\": 20", "\"exchange_coin_odds\": 0");
		using (var play = new Play(new Dictionary<string, string> { { "town_home_party_api.json", top } }))
		{
			play.Run("load 1", "load 56");
			Assert.Contains(Paths(play), p => p.EndsWith("/town_home_party_api"));
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/town_home_party_item_receive_api"));
			// 自分・ペット・キャラ2人・仲間にアイテムのアイコン
			Assert.Equal(5, All<Town.Party.PartyItemIcon>().Length);
			Assert.Equal(5, All<Town.Party.PartyIcon>().Count(i => i.name == "PartyItemIcon"));
			// アイコンのタップ(UIButtonMessage の送り先はアバター): キャラは経験値、ペットはご飯
			play.Run("send TownContainer/AvatarArea/1 OnPartyItemIcon", "send TownContainer/AvatarArea/2 OnPartyItemIcon", "send TownContainer/AvatarArea/Doc OnPartyItemIcon");
			// party_play_limit_time 30秒
			string screen = play.Run("wait 30");
			var sent = play.Sent("town_home_party_item_receive_api").Single();
			Assert.Equal("2", sent.Form["town_score"]);
			Assert.Equal("0", sent.Form["appli_point"]);
			Assert.Equal("1", sent.Form["pet_item"]);
			Assert.Contains("TownScoreInfo: label \"[5c4a54]2 経験値[5c4a54]\"", screen);
			Assert.StartsWith("scene 37", play.Run("send TownPartyController OnOkbutton"));
		}
	}

	[Fact]
	public void PartyThatTheServerRefusesNeverStarts()
	{
		// A refused party never starts its timer, so even after 30 seconds nothing is received.
		string top = Example("town_home_party_api.json").Replace("\"result\": true", "\"result\": false");
		using (var play = new Play(new Dictionary<string, string> { { "town_home_party_api.json", top } }))
		{
			play.Run("load 1", "load 56", "wait 30");
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/town_home_party_item_receive_api"));
		}
	}

	// ストックボックスでインテリア倉庫が一杯: 受け取るかわりにリビングへ置きに行く
	static Play StockInteriorToPlace(string setReply = null)
	{
		// Sets stock_status to 5 and adds a not_receive_town_parts entry to the stock list.
		// Receiving the first item then leads back to the living scene to place interior 1005
		// instead of taking it. The optional setReply overrides the placement reply.
		string stock = Example("stock_list_api.json").Replace("\"stock_status\": 0,",
			"\"stock_status\": 5, \"not_receive_town_parts\": {\"m_house_item_id\": 1005, \"m_town_parts_id\": 55, \"type\": 1, \"category_id\": 4},");
		var replies = new Dictionary<string, string> { { "stock_list_api.json", stock } };
		if (setReply != null) replies["stock_town_parts_set_api.json"] = setReply;
		var play = new Play(replies);
		play.Run("load 1", "load 37", "load 12", "send ScrollList/Grid(Clone)/List_001 BtnReceiveStockItem", "send StockBoxController BtnToInteriaSet");
		return play;
	}

	const string FreeFloor = "PinchPanel/InteriorArea/TownContainer/Floor/f2/Interior";

	[Fact]
	public void DecorationPlacesAStockInteriorOnAFreeFloor()
	{
		using (var play = StockInteriorToPlace())
		{
			// BtnToInteriaSet returns to the living scene, and the free floor f2 shows a down
			// arrow as a drop target.
			Assert.Equal(37, Application.loadedLevel);
			Assert.False(GameObject.Find(FreeFloor + "/ArrowDown") == null);
			play.Run("click " + FreeFloor);
			var sent = play.Sent("stock_town_parts_set_api").Single();
			Assert.Equal("f2", sent.Form["area"]);
			Assert.Equal("1005", sent.Form["m_house_item_id"]);
			// Area and item come from the injected stock entry, and u_stock_id comes from the
			// example stock list. A successful set returns the controller to Normal mode.
			Assert.Equal("102", sent.Form["u_stock_id"]);
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, GameObject.Find("TownMainController").GetComponent<Town.Main.TownMainController>().GetUpdateMode());
		}
	}

	[Fact]
	public void DecorationWithTooLittleGoldKeepsTheInteriorUnplaced()
	{
		using (var play = StockInteriorToPlace(Example("stock_town_parts_set_api.json").Replace("\"exchange_execute_status\": 0", "\"exchange_execute_status\": 1")))
		{
			play.Run("click " + FreeFloor);
			// exchange_execute_status 1 makes the placement fail for lack of gold, so the
			// controller stays in Stock mode with the interior unplaced.
			Assert.Equal(Town.TownMainConfig.UpdateMode.Stock, GameObject.Find("TownMainController").GetComponent<Town.Main.TownMainController>().GetUpdateMode());
		}
	}

	const string Sofa = "PinchPanel/InteriorArea/TownContainer/Floor/f1/Interior";

	static Play SofaOneTapFromGradeUp(string pointCondition)
	{
		string top = Example("town_main_top_api.json");
		// Only the first occurrence of level_up_tap_condition 3 is changed, through IndexOf and
		// Substring. If that text is missing, IndexOf returns -1 and Substring throws. The next
		// Replace then sets the point condition on the same object, so one cleaning click
		// satisfies the tap condition.
		int at = top.IndexOf("\"level_up_tap_condition\": 3");
		top = top.Substring(0, at) + "\"level_up_tap_condition\": 1" + top.Substring(at + "\"level_up_tap_condition\": 3".Length);
		top = top.Replace("\"level_up_point_condition\": 10, \"level_up_tap_condition\": 1", "\"level_up_point_condition\": " + pointCondition + ", \"level_up_tap_condition\": 1");
		var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", top } });
		play.Run("load 1", "load 37", "click " + Sofa + "/CleanIcon");
		return play;
	}

	[Fact]
	public void GradingUpAPartStartsItsTimer()
	{
		using (var play = SofaOneTapFromGradeUp("10"))
		{
			// 最後の掃除でグレードアップできる(ペロ100 >= 10)
			string screen = play.Run("send " + Sofa + "/LivingUpIcon OnGradeUpAchieve");
			Assert.Contains("CoinInfo: label \"[5c4a54]10でグレードアップできます[5c4a54]\"", screen);
			play.Run("send " + Sofa + " OnOkGradeUp");
			Assert.Equal("101", play.Sent("town_parts_grade_up_start_api").Single().Form["u_town_parts_id"]);
			Assert.False(GameObject.Find(Sofa + "/ProgressBarIcon") == null);
			Assert.Equal(90, PlayerPrefs.GetInt("appli_point"));
		}
	}

	[Fact]
	public void GradeUpWithTooFewPointsShowsTheGrayIcon()
	{
		using (var play = SofaOneTapFromGradeUp("1000"))
		{
			// A point condition of 1000 is more than the 100 points held, so only the gray icon
			// appears.
			Assert.Single(All<Town.Main.GradeUpGrayIcon>());
			Assert.Empty(All<Town.Main.GradeUpIcon>());
		}
	}

	[Fact]
	public void TapGameButterflyComesOnItsCycleAndRaisesTheFever()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 37");
			// 蝶は端末の時計で appear_cycles(1)秒ごとに来る
			System.Threading.Thread.Sleep(1500);
			// 蝶は 40 秒（ゲーム時間）で飛び去る: コマンド一つより短いので、次の 2 フレームだけ進める
			Host.Frame();
			Host.Frame();
			Assert.NotEmpty(All<Town.Main.Butterfly>());
			play.Run("click PinchPanel/Butterfly");
			Assert.Equal("10", play.Sent("town_main_tap_butterfly_api").Single().Form["town_fever_score"]);
			Assert.Equal(15f, PlayerPrefs.GetFloat("town_fever_score"));
		}
	}

	[Fact]
	public void PartyButtonShowsOnceTheFeverIsFullAndOpensTheParty()
	{
		const string Party = "LeftInfoPanel/TownInfoBar(Clone)/PartyButton";
		using (var play = new Play())
		{
			// フィーバー 10/100: ボタンは出ず、押しても何も起きない
			Assert.DoesNotContain(Party, play.Run("load 1", "send Top StartButton", "load 37"));
			// With fever at 10 of 100, the button is absent and clicking its path leaves the
			// player in scene 37.
			Assert.StartsWith("scene 37", play.Run("click " + Party));
		}
		string top = Example("town_main_top_api.json").Replace("\"town_fever_score\": 10,", "\"town_fever_score\": 100,");
		using (var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", top } }))
		{
			Assert.Contains(Party + ": button", play.Run("load 1", "send Top StartButton", "load 37"));
			// A fever of 100 shows the button, and clicking it opens the party scene 56.
			Assert.StartsWith("scene 56 TownParty", play.Run("click " + Party));
		}
	}

	[Fact]
	public void AtelierAndCharactersRoomAreLeftByTheMenuBar()
	{
		const string Bar = "Anchor/StatusBarAndMenuBar(Clone)";
		using (var play = new Play())
		{
			Assert.Contains("MenuBar/MenuButtonPanel/MypageButton", play.Run("load 1", "send Top StartButton", "load 33", "send TownMap OnAtelierBtn"));
			// Both the atelier and the character's room carry the menu bar, and its my page button
			// leads to scene 4 from each.
			Assert.StartsWith("scene 4", play.Run("send " + Bar + " OnMypageBtn"));
			Assert.StartsWith("scene 36", play.Run("load 33", "send TownMap OnHisRoomSoichi"));
			Assert.StartsWith("scene 4", play.Run("send " + Bar + " OnMypageBtn"));
		}
	}

	[Fact]
	public void MatesFarmGoesBackToTheEventMateList()
	{
		using (var play = new Play())
		{
			Assert.StartsWith("scene 57", play.Run("load 1", "load 55", "send MateListPanel/MateListBase(Clone)/DraggablePanel/Grid/Mate_00 OnVisitButton"));
			// A farm reached from the event mate list (scene 55) returns to that list, not to the
			// regular mate list.
			Assert.StartsWith("scene 55", play.Run("send TownFarmMateController ToMateList"));
		}
	}

	[Fact]
	public void MatesLivingTakesThreeHelpsAndClearsTheRestOfTheDust()
	{
		// ほこりは f1, f2, s1, f3 の四つ、お手伝いは三回
		var top = System.Text.Json.Nodes.JsonNode.Parse(Example("mate_town_main_top_api.json"));
		var parts = top["town_parts_status"].AsObject();
		// Clones the f1 entry into f2 and f3 with part ids 120 and 130 and area ids 2 and 3.
		// Together with s1 from the example, that makes the four dusty areas.
		for (int area = 2; area <= 3; area++)
		{
			var more = parts["f1"].DeepClone();
			more["u_town_parts_id"] = 100 + area * 10;
			more["area_id"] = area;
			parts["f" + area] = more;
		}
		using (var play = new Play(new Dictionary<string, string> { { "mate_town_main_top_api.json", top.ToJsonString() } }))
		{
			play.Run("load 1", "load 43", "click TownContainer/Floor/f1/Interior/CleanIcon", "click TownContainer/Floor/f2/Interior/CleanIcon");
			string screen = play.Run("click TownContainer/SmallFloor/s1/Interior/CleanIcon");
			Assert.Contains("MateMainLabelCount: label \"あと0回お手伝い出来るよ。\"", screen);
			Assert.Empty(All<Town.MateMain.CleanIcon>());
			// After the third help, the remaining dust is removed, so a fourth click cannot push
			// the count below zero and the sent assist_cnt stays 3.
			Assert.DoesNotContain("あと-1回", play.Run("click TownContainer/SmallFloor/f3/Interior/CleanIcon"));
			play.Run("send TownMainController ToMateList", "wait 3");
			Assert.Equal("3", play.Sent("mate_town_parts_count_up_api").Single().Form["town_parts_list[assist_cnt]"]);
		}
	}
}
