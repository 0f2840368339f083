/*
 * Exercises the way into the game: the opening movie, the title's file download, avatar creation
 * and pet registration. Each test drives a Play with edited replies and reads the scene number
 * from the start of the screen text ("scene N "). It also checks PlayerPrefs, the files written
 * under the Device folder and the requests the stub server recorded. Files builds a title reply
 * that lists the downloads and lowers reg_step to 3, so a tap after the download goes on to scene
 * 13. Fetched separates file downloads from API calls by their path suffix.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The way in: opening movie, asset download, avatar creation, pet registration.</summary>
public class WayInTests
{
	/// <summary>
	/// AvatarOk is a whole command, not a path, so it is passed to Run as it stands.
	/// </summary>
	const string Avatar = "Anchor/AvatarCreate", AvatarOk = "click Anchor/PopUpWindowAvatarCreate/PUOkButton";
	const string Pop = "Anchor/PopUpWindowNGUI(Clone)";

	/// <summary>The title's reply carrying the file lists (as the download asks it again) and a registration step.</summary>
	static Dictionary<string, string> Files(string downLoad, string update = "")
	{
		// Reads the example directly from the player's root, as Play.Example does.
		string json = File.ReadAllText(Path.Combine(Stubs.Player.Root, "example", "top_api.json"));
		// downLoad and update are pasted in as the contents of JSON arrays, so callers pass quoted
		// paths separated by commas; an empty update gives an empty list.
		json = json.Substring(0, json.LastIndexOf('}')) + ", \"down_load_file\": [" + downLoad + "], \"update_file\": [" + update
			+ "], \"last_update_date\": \"2026-12-01 10:00:00\" }";
		return new Dictionary<string, string> {
			{ "top_api.json", json.Replace("\"reg_step\": 6", "\"reg_step\": 3") }, { "tips.csv", "1,tip" }, { "bgm06.mp3", "ID3" } };
	}

	static IEnumerable<string> Fetched(Play play)
	{
		// Every request whose path does not end in "_api" counts as a file fetch, in the order it
		// was sent.
		return play.Player.Server.Requests.Select(r => r.Path).Where(p => !p.EndsWith("_api"));
	}

	static Stubs.GameServer.Request Sent(Play play, string api)
	{
		// Returns the latest request of that name, or null when none was sent.
		return play.Sent(api).LastOrDefault();
	}

	[Fact]
	public void FirstLaunchPlaysTheOpeningMovieAndComesBackToTheTitle()
	{
		using (var play = new Play())
		{
			Assert.StartsWith("scene 1 ", play.Run("load 1"));
			// The first launch marks the opening movie as played and leaves no next-scene key
			// behind.
			Assert.Equal(1, PlayerPrefs.GetInt("movie_loaded_opening_movie.mp4"));
			Assert.False(PlayerPrefs.HasKey("movie_play_next_scene"));
		}
	}

	[Fact]
	public void MovieSceneWithNoMovieNamedStays()
	{
		using (var play = new Play())
		{
			// Loading the movie scene directly, with no movie name stored, stays on scene 3 and
			// marks nothing as loaded.
			Assert.StartsWith("scene 3 ", play.Run("load 3"));
			Assert.False(PlayerPrefs.HasKey("movie_loaded_"));
		}
	}

	[Fact]
	public void StartDownloadsTheFilesThenATapGoesOnByRegStep()
	{
		using (var play = new Play(Files("\"data/tips.csv\", \"sound/bgm06.mp3\"")))
		{
			Assert.StartsWith("scene 2 ", play.Run("load 1", "send Top StartButton"));
			// Files under data/ land in the device root, and files under sound/ land in its Audio
			// folder.
			Assert.True(File.Exists(Path.Combine(play.Device, "tips.csv")));
			Assert.True(File.Exists(Path.Combine(play.Device, "Audio", "bgm06.mp3")));
			Assert.Equal("2026-12-01 10:00:00", PlayerPrefs.GetString("last_update_date"));
			Assert.StartsWith("scene 13 ", play.Run("send TopDownload OnClickBgTopDownload"));
		}
	}

	[Fact]
	public void DownloadSkipsFilesOnTheDeviceButFetchesUpdates()
	{
		// The device already holds both files, one in the download list and one in the update
		// list.
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		File.WriteAllText(Path.Combine(device, "tips.csv"), "old");
		Directory.CreateDirectory(Path.Combine(device, "Audio"));
		File.WriteAllText(Path.Combine(device, "Audio", "bgm06.mp3"), "old");
		using (var play = new Play(Files("\"data/tips.csv\"", "\"sound/bgm06.mp3\""), device))
		{
			play.Run("load 2");
			// Only the update is fetched, and it overwrites the old copy.
			Assert.Equal(new[] { "/sound/bgm06.mp3" }, Fetched(play));
			Assert.Equal("ID3", File.ReadAllText(Path.Combine(device, "Audio", "bgm06.mp3")));
		}
	}

	[Fact]
	public void AFileTheServerLacksShowsTheErrorAndOkRetries()
	{
		// No example reply exists for missing.csv, so its download fails.
		using (var play = new Play(Files("\"data/missing.csv\"")))
		{
			string screen = play.Run("load 2", "send TopDownload OnClickBgTopDownload");
			Assert.StartsWith("scene 2 ", screen);
			Assert.Contains("PULabel(Clone): label \"通信エラー\\n\\n電波の良い所で再度試してください\\n\"", screen);
			// 落とせなかったファイルは次の起動でまた一覧に載る
			Assert.NotEqual("2026-12-01 10:00:00", PlayerPrefs.GetString("last_update_date"));
			play.Run("click Anchor/PopUpWindowDNGUI(Clone)/PUOkButton(Clone)");
			// One failed fetch, then a second after OK.
			Assert.Equal(new[] { "/data/missing.csv", "/data/missing.csv" }, Fetched(play));
		}
	}

	[Fact]
	public void ATitleReplyWithResultFalseShowsTheErrorToRetry()
	{
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", "{ \"result\": false }" } }))
		{
			Assert.Contains("PULabel(Clone): label \"通信エラー\\n\\n電波の良い所で再度試してください\\n\"", play.Run("load 2"));
		}
	}

	[Fact]
	public void AvatarCreationSendsTheChosenLookAndGoesOn()
	{
		using (var play = new Play())
		{
			// After the first OK and a wait, the game shows the makeup guidance and stores
			// reg_step 4.
			Assert.Contains("PULabel: label \"好きなメイクを選択したら", play.Run("load 13", AvatarOk, "wait 3"));
			Assert.Equal(4, PlayerPrefs.GetInt("reg_step"));
			string screen = play.Run(AvatarOk, "send " + Avatar + " HairLong", "send " + Avatar + " EyeNice", "send " + Avatar + " OnBtnFinish", "wait 3");
			Assert.Contains("PULabel: label \"これでアバター登録は完了だよ!\"", screen);
			// HairLong and EyeNice are both sent as value 2 in the tutorial request.
			Assert.Equal("2", Sent(play, "user_avatar_tutorial_api").Form["hair"]);
			Assert.Equal("2", Sent(play, "user_avatar_tutorial_api").Form["eye"]);
			Assert.True(File.Exists(Path.Combine(play.Device, "Avatar", "self_normal.png")));
			Assert.StartsWith("scene 19 ", play.Run(AvatarOk));
		}
	}

	[Fact]
	public void AvatarCreateReplyWithResultFalseGoesNoFurther()
	{
		using (var play = new Play(new Dictionary<string, string> { { "user_avatar_create_api.json", "{ \"result\": false }" } }))
		{
			// A failed create reply keeps the scene, stores no step and sends no tutorial request.
			Assert.StartsWith("scene 13 ", play.Run("load 13", AvatarOk, "wait 3"));
			Assert.False(PlayerPrefs.HasKey("reg_step"));
			Assert.Null(Sent(play, "user_avatar_tutorial_api"));
		}
	}

	[Fact]
	public void AnAvatarImageThatFailsToDownloadStillEndsTheRegistration()
	{
		// Replacing the quoted value points the avatar image at a file that the server lacks.
		string info = Play.Example("user_avatar_info_api.json").Replace("\"1000001\"", "\"missing\"");
		using (var play = new Play(new Dictionary<string, string> { { "user_avatar_info_api.json", info } }))
		{
			play.Run("load 13", AvatarOk, "wait 3", AvatarOk, "send " + Avatar + " OnBtnFinish", "wait 3");
			Assert.StartsWith("scene 19 ", play.Run(AvatarOk));
		}
	}

	/// <summary>Pick the first dog, confirm it and type a name.</summary>
	static string Named(Play play, string name)
	{
		// Picks the first dog, confirms and fixes it, types the name into the input box and
		// presses OK; the screen after that is returned.
		return play.Run("load 40", "send " + Pop + "/PetSelectPanel(Clone)/DogList0 OnSelectPet", "click " + Pop + "/PetSelectPanel(Clone)/SelectButton",
			"click " + Pop + "/PetSelectConfirmPanel(Clone)/YesButton", "click " + Pop + "/PetSelectFixPanel(Clone)/OkButton",
			"text " + Pop + "/PetNameInputPanel(Clone)/PetNameInputBox \"" + name + "\"", "click " + Pop + "/PetNameInputPanel(Clone)/OkButton");
	}

	[Fact]
	public void PetRegistrationNamesThePickedPetAndGoesToMypage()
	{
		using (var play = new Play())
		{
			string list = play.Run("load 40");
			// The recommended and cat lists show their first pets' icons.
			Assert.Contains("PetSelectPanel(Clone)/RecommendList0/PetImage: sprite IconPetDog2", list);
			Assert.Contains("PetSelectPanel(Clone)/CatList0/PetImage: sprite IconPetCat1", list);
			Named(play, "ぽち");
			Assert.Equal("2", Sent(play, "pet_avatar_create_api").Form["pet_avatar_id"]);
			Assert.Equal("ぽち", Sent(play, "pet_avatar_create_api").Form["pet_name"]);
			Assert.Equal("ぽち", PlayerPrefs.GetString("pet_name"));
			Assert.StartsWith("scene 4 ", play.Run("click " + Pop + "/PetRegistrationFixPanel(Clone)/OkButton"));
		}
	}

	[Fact]
	public void PetNamesThatBreakTheRulesAreNotSent()
	{
		// A device folder with an NG word file is shared by every case, and each case gets a fresh
		// Play.
		string device = Directory.CreateTempSubdirectory("device-").FullName;
		Directory.CreateDirectory(Path.Combine(device, "StreamingAssets"));
		File.WriteAllText(Path.Combine(device, "StreamingAssets", "ng_word.txt"), "ばか\n");
		// Empty, seven characters, a symbol, and a name containing the NG word each bring their
		// own message.
		var cases = new Dictionary<string, string> {
			{ "", "ペット名が入力されておりません" }, { "ぽちたまくろも", "ペット名は1 - 5文字以内で入力してください" },
			{ "ぽ-ち", "ペット名に特殊な文字が含まれています" }, { "ばかいぬ", "ペット名にNGワードが含まれております" } };
		foreach (var c in cases)
			using (var play = new Play(null, device))
			{
				Assert.Contains(c.Value, Named(play, c.Key));
				Assert.Null(Sent(play, "pet_avatar_create_api"));
			}
	}
}
