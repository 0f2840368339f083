/*
 * Exercises the menu screens, the status and menu bar, the tutorial popups and the background
 * music through a Play harness. Each test drives Play with text commands ("load N", "send Object
 * Method", "click Path", "slide Path value") and checks the screen text that Run returns, along
 * with PlayerPrefs, the static UserData flags and the recorded server requests. A test can pass a
 * dictionary that replaces server replies by file name, or reuse a device to check what survives a
 * relaunch. Static UserData flags outlive a Play, so some tests save or reset them at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu and its screens, the bars, the tutorial popups and the sound.</summary>
public class MenuTests
{
	/// <summary>
	/// Object path of the status and menu bar clone under Anchor, used as the target of "send"
	/// commands.
	/// </summary>
	const string Bar = "Anchor/StatusBarAndMenuBar(Clone)";

	/// <summary>
	/// Reads the example top_api.json from ../example, relative to this source file's folder
	/// (CallerFilePath supplies it at compile time). It cuts at the last '}' and appends the extra
	/// properties, so a top of { "a": 1 } with extra "x": true becomes { "a": 1 , "x": true }. The
	/// example must already hold at least one property, or the leading comma breaks the JSON.
	/// </summary>
	static string TopReply(string extra, [System.Runtime.CompilerServices.CallerFilePath] string here = null)
	{
		string top = System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(here), "..", "example", "top_api.json"));
		return top.Substring(0, top.LastIndexOf('}')) + ", " + extra + " }";
	}

	[Fact]
	public void MenuOpensFromTheBarAndEachScreenReturnsToIt()
	{
		using (var play = new Play())
		{
			// Static flag set before the commands run; the check below expects the collection
			// button to be drawn disabled.
			UserData.IsBtnAlbumEnable = false;
			// A result starting with "scene 26" is taken as being back on the menu; each send pair
			// that follows opens a screen and presses its back button.
			Assert.StartsWith("scene 26", play.Run("load 4", "send " + Bar + " OnMenuBtn"));
			Assert.Contains("10_CollectionButton: label \"\" sprite BtnMenuMediumG button (disabled)", play.Run("click 10_CollectionButton"));
			Assert.StartsWith("scene 26", play.Run("send OthersTop OptionButton", "send OthersOption BtnBack"));
			Assert.StartsWith("scene 26", play.Run("send OthersTop SupportButton", "send OthersSupport BtnBack"));
			Assert.StartsWith("scene 26", play.Run("send OthersTop AgreementButton", "send OthersAgreement BtnBack"));
			Assert.StartsWith("scene 30", play.Run("send OthersTop PurchaseHistoryButton"));
			Assert.StartsWith("scene 4", play.Run("send OthersPurchaseHistory BtnBack", "send OthersTop OnButtonReturn"));
		}
	}

	[Fact]
	public void OptionsKeepThePushSettingAndVolumes()
	{
		using (var play = new Play())
		{
			// The volume keys are read under these exact names, so the test seeds and checks them
			// as spelled.
			PlayerPrefs.SetFloat("bgm_bolume", 0.4f);
			PlayerPrefs.SetFloat("se_bolume", 0.8f);
			PlayerPrefs.SetInt("is_push_notification", 1);
			// With push stored as 1, the On button is the current choice and shows disabled.
			Assert.Contains("OnButton: button (disabled)", play.Run("load 27"));
			Assert.StartsWith("scene 26", play.Run("send OthersOption PushOffButton", "send OthersOption BtnBack"));
			Assert.Equal(0, PlayerPrefs.GetInt("is_push_notification"));
			Assert.Equal(0.4f, PlayerPrefs.GetFloat("bgm_bolume"));
			Assert.Equal(0.8f, PlayerPrefs.GetFloat("se_bolume"));
			// After PushOff stored 0, a reload shows the On button enabled: no "(disabled)" before
			// the newline.
			Assert.Contains("OnButton: button\n", play.Run("load 27"));
		}
	}

	static AudioSource Bgm()
	{
		return GameObject.Find("sceneBGMObject").GetComponent<SceneBGMManager>().GetSoundPlayerInstance().GetBGMPlayer().GetComponent<AudioSource>();
	}

	[Fact]
	public void OptionSlidersSetTheVolumesHeardNowAndAtTheNextLaunch()
	{
		// The device is kept so the second Play relaunches on the same device and reads the
		// volumes saved by the first.
		string device;
		using (var play = new Play())
		{
			device = play.Device;
			play.Run("load 1", "load 27", "slide BGMVolume/Slider 0.8", "slide SEVolume/Slider 0.5");
			Assert.Equal(0.8f, Bgm().volume);
			play.Run("send OthersOption BtnBack");
		}
		using (var play = new Play(device: device))
		{
			play.Run("load 1");
			Assert.Equal(0.8f, Bgm().volume);
			Assert.Equal(0.5f, PlayerPrefs.GetFloat("se_bolume"));
		}
	}

	[Fact]
	public void SupportKeepsTheInviteCodeOnlyFromASuccessfulReply()
	{
		using (var play = new Play())
		{
			play.Run("load 28");
			Assert.Equal("AB12-CD34", PlayerPrefs.GetString("invite_code_display"));
			Assert.Equal("player@example.com", GameObject.Find("OthersSupport").GetComponent<OthersSupportController>().GetMailStatus()["mail_address"]);
		}
		// The failing support reply must leave no invite code, so this relies on a fresh Play not
		// carrying the key stored above.
		using (var play = new Play(new Dictionary<string, string> { { "support_top_api.json", "{\"result\": false, \"ERROR_CODE\": 1}" } }))
		{
			play.Run("load 28");
			Assert.False(PlayerPrefs.HasKey("invite_code_display"));
		}
	}

	[Fact]
	public void PurchaseHistoryListsThePaymentsAndTheCoinStatus()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 30");
			Assert.Contains("List_000/item_name: label \"ラブダイヤ×100\"", screen);
			Assert.Contains("List_001/buy_price: label \"100円\"", screen);
			Assert.Contains("Pager/CurrentPage: label \"1/2\"", screen);
			// The count comes wrapped in NGUI colour tags: 150 in one colour, then 個 in another.
			Assert.Contains("[f7398e]150[424e4c]個", screen);
			Assert.False(GameObject.Find("NoItemMessage").GetComponent<UILabel>().enabled);
			Assert.Equal("page=0", play.Player.Server.Requests.First(r => r.Path.EndsWith("payment_history_api")).Body);
		}
		// An empty payment list draws no List_000 row and enables the no-item message instead.
		using (var play = new Play(new Dictionary<string, string> { { "payment_history_api.json", "{\"result\": true, \"page\": 0, \"page_max\": 0, \"payment_history_list\": []}" } }))
		{
			Assert.DoesNotContain("List_000", play.Run("load 30"));
			Assert.True(GameObject.Find("NoItemMessage").GetComponent<UILabel>().enabled);
		}
	}

	[Fact]
	public void PurchaseHistoryNextAsksForPageTwoAndShowsItAndPreviousOnPageOneSendsNothing()
	{
		using (var play = new Play())
		{
			// Previous on page one adds no request; only the initial page=0 fetch is recorded.
			play.Run("load 30", "click Pager/BtnPagerPre");
			Assert.Equal(new[] { "page=0" }, play.Sent("payment_history_api").Select(r => r.Body));
			// The reply file is rewritten so the next fetch reports page 2 with a different item,
			// which shows that the list is redrawn from the new reply.
			System.IO.File.WriteAllText(System.IO.Path.Combine(play.Data, "payment_history_api.json"),
				Play.Example("payment_history_api.json").Replace("\"page\": 1", "\"page\": 2").Replace("ラブダイヤ×100", "ラブダイヤ×500"));
			string screen = play.Run("click Pager/BtnPagerNext");
			// The first reply had page 1, so Next asks for page=2, and the label reads 2/2 from
			// that reply.
			Assert.Equal("page=2", play.Sent("payment_history_api").Last().Body);
			Assert.Contains("Pager/CurrentPage: label \"2/2\"", screen);
			Assert.Contains("List_000/item_name: label \"ラブダイヤ×500\"", screen);
		}
	}

	[Fact]
	public void EventSupportSwitchesTheStoryTutorial()
	{
		using (var play = new Play())
		{
			Assert.Contains("OnButton/Background: sprite BtnOptionPush\n", play.Run("load 54"));
			// Type 1 selects the On button; OnClickOffButton stores 2 and moves the highlight to
			// Off.
			Assert.Equal(1, PlayerPrefs.GetInt("dalsanix_story_tutorial_type"));
			Assert.Contains("OffButton/Background: sprite BtnOptionPush\n", play.Run("send DalsanixOthersSupport OnClickOffButton"));
			Assert.Equal(2, PlayerPrefs.GetInt("dalsanix_story_tutorial_type"));
			Assert.StartsWith("scene 52", play.Run("send DalsanixOthersSupport BtnBack"));
		}
	}

	[Fact]
	public void EventMenuLeadsToTheSupportAndBackToTheEventMyPage()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "send Top StartButton", "load 55");
			Assert.Contains("DalsanixMenu/SupportButton: button", play.Run("send Anchor/StatusBarAndMenuBar(Clone) OnDalsanixMenuBtn"));
			Assert.StartsWith("scene 54", play.Run("click DalsanixMenu/SupportButton"));
			Assert.StartsWith("scene 52", play.Run("send DalsanixOthersSupport BtnBack"));
			Assert.StartsWith("scene 44 DalsanixMypage", play.Run("click DalsanixMenu/ReturnButton"));
			// 文化祭マイページのバーから出られる
			Assert.StartsWith("scene 52", play.Run("send " + Bar + " OnDalsanixMenuBtn"));
			Assert.StartsWith("scene 33", play.Run("click DalsanixMenu/ReturnButton", "send " + Bar + " OnMapBtn"));
		}
	}

	[Fact]
	public void BarShowsThePlayersStatusAndGraysLockedButtons()
	{
		using (var play = new Play())
		{
			UserData.IsBtnMapMenuBarEnable = false;
			string screen = play.Run("load 1", "send Top StartButton");
			Assert.StartsWith("scene 4", screen);
			Assert.Contains("UserNameLabel: label \"花子\"", screen);
			Assert.Contains("StatusBar/JewelLabel: label \"300\"", screen);
			Assert.Contains("StatusBar/TicketLabel: label \"5/5\"", screen);
			Assert.Matches("MapButton/Background: sprite \\w*Gray", screen);
		}
	}

	[Fact]
	public void AlbumTutorialSendsItsStepAndEndsOnlyWhenTheServerAgrees()
	{
		// The same dictionary is reused; the second run only adds a failing tutorial update reply.
		var replies = new Dictionary<string, string> { { "top_api.json", TopReply("\"is_first_album_flag\": true") } };
		using (var play = new Play(replies))
		{
			Assert.Contains("label \"ここではあなたが恋を進めたカレとの", play.Run("load 1", "send Top StartButton", "load 6"));
			play.Run("send TutorialUtility UpdateTutorialStatus");
			// The album tutorial reports step id 14 as done.
			Assert.Equal("tutorial_status_id=14&tutorial_status=1", play.Player.Server.Requests.Last().Body);
			Assert.False(UserData.IsFirstAlbum);
		}
		replies["tutorial_status_update_api.json"] = "{\"result\": false, \"ERROR_CODE\": 1}";
		using (var play = new Play(replies))
		{
			play.Run("load 1", "send Top StartButton", "load 6", "send TutorialUtility UpdateTutorialStatus");
			// A failed update reply keeps the album tutorial flag set.
			Assert.True(UserData.IsFirstAlbum);
		}
		// Resets the static flag so later tests in the same process do not start inside the album
		// tutorial.
		UserData.IsFirstAlbum = false;
	}

	[Fact]
	public void LivingTutorialTalksThroughItsLinesThenSendsItsStepAndPaysTheBar()
	{
		const string Panel = "send Anchor/CharaConversationPanel ConversationTap";
		// Saved because this run can change the static shop flag, then restored after the Play is
		// disposed.
		bool shop = UserData.IsBtnShopInteriorEnable;
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", TopReply("\"is_first_mission_inteiror_flag\": true") } }))
		{
			Assert.Contains("LeftConversationLabel: label \"花子ちゃん、ここが小鳥邸のリビングだよ！\"", play.Run("load 1", "send Top StartButton", "load 37"));
			Assert.Contains("RightConversationLabel: label \"わぁ、ステキですね\"", play.Run(Panel));
			// Together with the tap above, these are five taps; after the last line the tutorial
			// posts step 02.
			play.Run(Panel, Panel, Panel, Panel);
			Assert.Equal("tutorial_status_id=02&tutorial_status=1", play.Player.Server.Requests.Last().Body);
			Assert.False(UserData.IsFirstMissionInterior);
			// Confirming the first-time popup updates the bar's point label to 1100.
			Assert.Contains("StatusBar/PtLabel: label \"1100\"", play.Run("send TownMainController OnOkFirstTime"));
		}
		UserData.IsBtnShopInteriorEnable = shop;
	}

	[Fact]
	public void EachScenePlaysItsBgmAtTheStoredVolume()
	{
		using (var play = new Play())
		{
			// A stored device_uid makes the launch behave as a returning player for this check.
			PlayerPrefs.SetString("device_uid", "returning player");
			PlayerPrefs.SetFloat("bgm_bolume", 0.4f);
			play.Run("load 1");
			AudioSource bgm = GameObject.Find("sceneBGMObject/BGMPlayer").GetComponent<AudioSource>();
			Assert.Equal("bgm06", bgm.clip.name);
			Assert.Equal(0.4f, bgm.volume);
			play.Run("load 27");
			Assert.Equal("bgm02", bgm.clip.name);
			// Calling the slider handler directly changes the playing volume at once.
			play.Run("send OthersOption OnSliderChangeBGM 0.25");
			Assert.Equal(0.25f, bgm.volume);
			play.Run("load 31");
			// Scene 31 is expected to stop the background music.
			Assert.False(bgm.isPlaying);
		}
	}

	[Fact]
	public void ScenesNamedAsTheBgmTablesKeysPlayItsBgm()
	{
		using (var play = new Play())
		{
			play.Run("load 1");
			AudioSource bgm = GameObject.Find("sceneBGMObject/BGMPlayer").GetComponent<AudioSource>();
			// Each pair is a scene number and the clip name expected once it loads; one BGMPlayer
			// is shared across loads.
			foreach (var scene in new[] { (37, "bgm01"), (35, "bgm01"), (56, "bgm08"), (19, "bgm01"), (44, "bgm06"), (8, "bgm06") })
			{
				play.Run("load " + scene.Item1);
				Assert.Equal(scene.Item2, bgm.clip.name);
			}
		}
	}
}
