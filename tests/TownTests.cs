using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The town: living, map, farm.</summary>
public class TownTests
{
	static T[] All<T>()
	{
		return Host.Roots.SelectMany(g => g.GetComponentsInChildren<T>(true)).ToArray();
	}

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
			Assert.Equal("f1", dust.transform.parent.parent.name);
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
			Assert.Equal(before + 1, PlayerPrefs.GetFloat("town_score"));
			Assert.Empty(All<Town.Main.CleanIcon>());
			// 掃除は端末のDBに溜まり、画面を出る時にまとめて送られる
			Assert.DoesNotContain(Paths(play), p => p.EndsWith("/town_parts_count_up_api"));
			play.Run("load 33");
			var sent = play.Player.Server.Requests.Single(r => r.Path.EndsWith("/town_parts_count_up_api"));
			Assert.Equal("101", sent.Form["town_parts_list[0][u_town_parts_id]"]);
		}
	}

	[Fact]
	public void LivingWithAWrongDeviceClockAsksToSetTheTime()
	{
		string top = System.IO.File.ReadAllText(System.IO.Path.Combine(Stubs.Player.Root, "example", "town_main_top_api.json"));
		using (var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", top.Replace("\"time_agreement\": true", "\"time_agreement\": false") } }))
		{
			string screen = play.Run("load 1", "load 37");
			Assert.Contains("携帯電話端末の時間を日本時間に自動設定してアクセスし直してください。", screen);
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
}
