/*
 * Drives the title scene through the Play harness on a second launch on the same device. It checks
 * the form that /top_api receives, the scene the start button leads to, and how fields in the
 * top_api reply pick popups or keep the start button from leaving scene 1.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;
using Xunit;

/// <summary>
/// The title (scene 1): top_api through TopDataAccess and the game's DataTranceiver, its popups, and the start button.
/// </summary>
public class TitleTests
{
	/// <summary>
	/// Rewrites one key of the example reply with a regex that takes everything after "key": up to
	/// the next comma or newline. It suits single-line scalar values and changes every occurrence.
	/// For example, TopApi("result", "false") yields "result": false, and the original comma is
	/// kept.
	/// </summary>
	static string TopApi(string key, string value)
	{
		string json = Play.Example("top_api.json");
		return System.Text.RegularExpressions.Regex.Replace(json, "\"" + key + "\": [^,\n]*", "\"" + key + "\": " + value);
	}

	/// <summary>A second launch on the same device (the first one played the opening movie).</summary>
	static Play Later(IDictionary<string, string> replies = null)
	{
		// Each call gets a fresh temporary directory. The first Play is disposed before the second
		// opens on that directory, so the returned launch starts from whatever the first left on
		// the device.
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		using (var first = new Play(device: device)) first.Run("load 1");
		return new Play(replies, device);
	}

	[Fact]
	public void LaterLaunchAsksTopApiAndStartGoesOnByRegStep()
	{
		using (var play = Later())
		{
			Assert.StartsWith("scene 1 ", play.Run("load 1"));
			GameServer.Request top = play.Player.Server.Requests.Single(r => r.Path == "/top_api");
			Assert.Equal("2", top.Form["platform_id"]);
			Assert.Equal("0", top.Form["send_vid_flag"]);
			Assert.False(string.IsNullOrEmpty(top.Form["phone_identifier_key"]));
			Assert.StartsWith("scene 4 ", play.Run("send Top StartButton"));
		}
		// The only change is reg_step set to 0, and it moves the start button's target from scene
		// 4 to scene 15.
		using (var play = Later(new Dictionary<string, string> { { "top_api.json", TopApi("reg_step", "0") } }))
		{
			Assert.StartsWith("scene 15 ", play.Run("load 1", "send Top StartButton"));
		}
	}

	[Fact]
	public void TheReplySelectsThePopups()
	{
		using (var play = Later(new Dictionary<string, string> { { "top_api.json", TopApi("is_stop_account", "true") } }))
		{
			Assert.Contains("PULabel(Clone): label \"資金決済法に基づき", play.Run("load 1"));
			// OKで端末のデータを全て消す: インテリアのフォルダも
			Directory.CreateDirectory(Path.Combine(play.Device, "Interior"));
			play.Run("click Anchor/PopUpWindowDNGUI(Clone)/PUOkButton(Clone)");
			Assert.False(Directory.Exists(Path.Combine(play.Device, "Interior")));
		}
		using (var play = Later(new Dictionary<string, string> { { "top_api.json", TopApi("is_appli_update_opt", "true") } }))
		{
			Assert.Contains("新しいバージョンがあります", play.Run("load 1"));
		}
	}

	[Fact]
	public void WithoutAGoodReplyStartGoesNowhere()
	{
		using (var play = Later(new Dictionary<string, string> { { "top_api.json", null } }))
		{
			Assert.StartsWith("scene 1 ", play.Run("load 1", "send Top StartButton"));
			Assert.Contains(play.Player.Server.Requests, r => r.Path == "/top_api");
		}
		using (var play = Later(new Dictionary<string, string> { { "top_api.json", TopApi("result", "false") } }))
		{
			Assert.StartsWith("scene 1 ", play.Run("load 1", "send Top StartButton"));
		}
	}
}
