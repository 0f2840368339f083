/*
 * Exercises the gacha scenes: the list (22), play (23), the animation reached after a play (31),
 * the result (24) and the collection sheet (32). Change edits a parsed example reply, and
 * FirstGacha reaches the first list entry inside it. The gacha chosen on the list is kept on
 * KeepDataObject, and Kept reads it back. The checks cover the play request's form fields,
 * PlayerPrefs balances, the buy button's function name and the screen text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The gacha: its top (the list and the choice kept), play, animation and result, and the collection sheet.</summary>
public class GachaTests
{
	/// <summary>
	/// These command strings are const so that the Theory attributes can take them as arguments.
	/// </summary>
	const string ChooseNormal = "send GachaInfo00 OnSelectBtn", ChoosePremium = "send GachaInfo01 OnSelectBtn";
	const string PlayIt = "send GachaPlay OnButtonPlay", Animation = "wait 2";

	/// <summary>An example reply with a change (the list's first gacha: reply["collection_gacha_list"][0]).</summary>
	static string Change(string name, Action<Dictionary<string, object>> change)
	{
		// Parses the example with MiniJSON, lets change edit the dictionary tree, and serializes
		// it back, so values set by change become ordinary JSON.
		var reply = (Dictionary<string, object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(Stubs.Player.Root, "example", name)));
		change(reply);
		return MiniJSON.Json.Serialize(reply);
	}

	static Dictionary<string, object> FirstGacha(Dictionary<string, object> list)
	{
		// Casts down the JSON tree, so an empty collection_gacha_list throws here.
		return (Dictionary<string, object>)((List<object>)list["collection_gacha_list"])[0];
	}

	static GachaKeepData Kept()
	{
		return GameObject.Find("KeepDataObject").GetComponent<GachaKeepData>();
	}

	[Fact]
	public void MypageGachaButtonListsTheGachasAndTheChosenOneIsKeptForPlay()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 4", "send Controller GachaButton");
			Assert.StartsWith("scene 22", screen);
			Assert.Contains("GachaInfo00/GachaPlayButton/Background: sprite BtnGachalistPeroPlay", screen);
			Assert.Contains("GachaInfo01/GachaPlayButton/Background: sprite BtnGachalistDaiaPlay", screen);

			screen = play.Run(ChoosePremium);
			Assert.StartsWith("scene 23", screen);
			// The premium entry keeps series id 2.
			Assert.Equal(2, Kept().GetSelectSeriesId());
			Assert.Contains("GachaPlay/LabelCost: label \"消費ラブダイヤ：50個\"", screen);
			Assert.Contains("GachaPlay/Chara/CharaComment/CharaCommentLabel: label \"ラブダイヤで回すプレミアムガチャ\"", screen);
			Assert.StartsWith("scene 22", play.Run("send GachaPlay OnButtonReturn"));
		}
	}

	[Fact]
	public void AnEmptyGachaListLeavesNothingToChoose()
	{
		// With an empty list no play buttons are drawn, so choosing the first entry leaves the
		// scene at 22.
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_list_api.json", Change("collection_gacha_list_api.json", r => r["collection_gacha_list"] = new List<object>()) } }))
		{
			string screen = play.Run("load 22", ChooseNormal);
			Assert.StartsWith("scene 22", screen);
			Assert.DoesNotContain("GachaPlayButton", screen);
		}
	}

	[Fact]
	public void PlayReachedStraightFromMypageFetchesTheListItselfAndReturnsThere()
	{
		using (var play = new Play())
		{
			// Loading scene 23 directly sends one list request of its own, and Return then goes to
			// scene 4 rather than 22.
			Assert.Contains("GachaPlay/LabelCost: label \"消費ラブダイヤ：50個\"", play.Run("load 23"));
			Assert.Single(play.Sent("collection_gacha_list_api"));
			Assert.StartsWith("scene 4", play.Run("send GachaPlay OnButtonReturn"));
		}
	}

	[Fact]
	public void PremiumPlayPaysDiamondsAnimatesAndTheResultLeadsOn()
	{
		using (var play = new Play())
		{
			Assert.StartsWith("scene 31", play.Run("load 22", ChoosePremium, PlayIt));
			var form = play.Sent("collection_gacha_play_api").Single().Form;
			// A premium play sends series_type 2, play_type exchange_coin and series_id 2.
			Assert.Equal(("2", "exchange_coin", "2"), (form["series_type"], form["play_type"], form["series_id"]));

			string screen = play.Run(Animation);
			Assert.StartsWith("scene 24", screen);
			Assert.Contains("GachaResult/Detail/ItemNameLabel: label \"「さくらのワンピース」\"", screen);
			Assert.Contains("GachaResult/Detail/PlayDiaCountLabel: label \"消費ラブダイヤ： 50 個\"", screen);
			Assert.Contains("GachaResult/Buttons/StockBoxButton/Child0: sprite BtnGachaReceive", screen);
			// The play costs 50 diamonds and leaves 250, and stock_receivable_count becomes 3.
			Assert.Equal(250, PlayerPrefs.GetInt("exchange_coin"));
			Assert.Equal(3, PlayerPrefs.GetInt("stock_receivable_count"));

			// もう一度引く: 演出なしで結果画面へ
			Assert.StartsWith("scene 24", play.Run("send GachaResult OnGachaRePlayButton"));
			// The replay sends a second play request and goes straight to the result.
			Assert.Equal(2, play.Sent("collection_gacha_play_api").Length);
			Assert.StartsWith("scene 12", play.Run("click GachaResult/Buttons/StockBoxButton"));
		}
	}

	[Fact]
	public void AFailedPlayIsSentAgainOnTheNextPress()
	{
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_play_api.json", "{ \"result\": false }" } }))
		{
			// A reply with result false leaves the play button usable: two presses make two
			// requests.
			play.Run("load 22", ChooseNormal, PlayIt, PlayIt);
			Assert.Equal(2, play.Sent("collection_gacha_play_api").Length);
		}
	}

	[Theory]
	[InlineData(1, 100, "appli_point", "OnTownFarmButton")]
	[InlineData(2, 0, "exchange_coin", "OnPurchaseButton")]
	[InlineData(3, 100, "appli_point", "OnTownFarmButton")]
	[InlineData(3, 0, "exchange_coin", "OnPurchaseButton")]
	public void TheSeriesAndItsCostChooseWhatPaysAndWhereTheBuyButtonLeads(int series, int points, string playType, string buy)
	{
		// A points value of 100 sets a point cost with no diamonds, and 0 sets a cost of 50
		// diamonds. Series 1, and series 3 with points, pay appli_point and buy through the farm.
		// Series 2, and series 3 without points, pay exchange_coin and buy through the shop.
		string list = Change("collection_gacha_list_api.json", r =>
		{
			FirstGacha(r)["series_type"] = series;
			FirstGacha(r)["use_appli_point"] = points;
			FirstGacha(r)["use_exchange_coin"] = points == 0 ? 50 : 0;
		});
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_list_api.json", list } }))
		{
			play.Run("load 22", ChooseNormal);
			Assert.Equal(buy, GameObject.Find("PurchaseButton").GetComponent<UIButtonMessage>().functionName);
			string screen = play.Run(PlayIt, Animation);
			Assert.Equal(playType, play.Sent("collection_gacha_play_api").Single().Form["play_type"]);
			Assert.Equal(series.ToString(), play.Sent("collection_gacha_play_api").Single().Form["series_type"]);
			// The buy button's function is checked again on the result, so it keeps the same
			// target there.
			Assert.Equal(buy, GameObject.Find("PurchaseButton").GetComponent<UIButtonMessage>().functionName);
			// The diamond count appears only for a diamond play outside series 1: the cases (2, 0)
			// and (3, 0) show it, while (1, 100) and (3, 100) do not.
			Assert.Equal(series != 1 && points == 0, screen.Contains("PlayDiaCountLabel"));
		}
	}

	[Fact]
	public void AFirstFreePlayShowsTheFreeButtonAndCostsNothing()
	{
		// first_free_flag swaps the play button for the free one and shows a cost of 0.
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_list_api.json", Change("collection_gacha_list_api.json", r => FirstGacha(r)["first_free_flag"] = true) } }))
		{
			string screen = play.Run("load 22", ChooseNormal);
			Assert.Contains("FreePlayButton/Background: sprite BtnPeroGachaFreePlay", screen);
			Assert.DoesNotContain("GachaButton/Background", screen);
			Assert.Contains("GachaPlay/LabelCost: label \"消費ラブダイヤ： 0 個\"", screen);
		}
	}

	[Theory]
	[InlineData(ChoosePremium, 2, "OnConfirmPayment", "Anchor/ShopTop/")]
	[InlineData(ChooseNormal, 1, "OnConfirmGreeting", "scene 35")]
	public void TooFewDiamondsOrPointsOfferTheShopOrTheFarmAndThePlayMayBeTriedAgain(string choose, int status, string yes, string next)
	{
		// Status 2 with premium goes through OnConfirmPayment to the shop. Status 1 with normal
		// goes through OnConfirmGreeting to scene 35. In both cases the screen stays at 23, and a
		// second press sends the play again.
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_play_api.json", Change("collection_gacha_play_api.json", r => r["gacha_status"] = status) } }))
		{
			Assert.StartsWith("scene 23", play.Run("load 22", choose, PlayIt, Animation));
			Assert.StartsWith("scene 23", play.Run(PlayIt));
			Assert.Equal(2, play.Sent("collection_gacha_play_api").Length);
			Assert.Contains(next, play.ClickCalling(yes));
		}
	}

	[Fact]
	public void ANewStoryDrawnPlaysAfterTheAnimation()
	{
		string reply = Change("collection_gacha_play_api.json", r =>
		{
			r["story_file_name"] = "1001";
			r["story_file_path"] = "http://127.0.0.1:8080/story_1001.dat";
		});
		// StoryPlayMode is static on AppData, so it is saved here and put back after the play.
		Config.StoryPlayMode before = AppData.StoryPlayMode;
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_play_api.json", reply } }))
		{
			// The extra wait 3 lets the drawn story load after the animation, and its file is
			// requested once by path.
			Assert.StartsWith("scene 18", play.Run("load 22", ChooseNormal, PlayIt, Animation, "wait 3"));
			Assert.Equal(Config.StoryPlayMode.Gacha, AppData.StoryPlayMode);
			Assert.Single(play.Player.Server.Requests, r => r.Path == "/story_1001.dat");
		}
		AppData.StoryPlayMode = before;
	}

	[Fact]
	public void AnAlbumItemTurnsTheStockBoxButtonIntoTheCharactersStoryAlbum()
	{
		string reply = Change("collection_gacha_play_api.json", r =>
		{
			// send_album_flag with chara_id 2 turns the stock box button into the album link,
			// which opens scene 10 on character 2.
			r["send_album_flag"] = true;
			r["chara_id"] = 2;
		});
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_play_api.json", reply } }))
		{
			string screen = play.Run("load 22", ChoosePremium, PlayIt, Animation);
			Assert.Contains("GachaResult/Buttons/StockBoxButton/Child0: sprite BtnToAlbum", screen);
			Assert.StartsWith("scene 10", play.Run("click GachaResult/Buttons/StockBoxButton"));
			Assert.Equal(2, GameObject.Find("CollectionStoryManager_Remain").GetComponent<CollectionStoryManager>().mCharaId);
		}
	}

	[Fact]
	public void TheSheetShowsTheGachasItemsByRarityOwnedOrNotAndOneItemsInfo()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 22", ChoosePremium, "send GachaPlay OnButtonCollection", "wait 2");
			Assert.StartsWith("scene 32", screen);
			var form = play.Sent("collection_gacha_sheet_api").Single().Form;
			Assert.Equal(("2", "2"), (form["series_type"], form["series_id"]));
			foreach (string item in new[] { "NormalGrid/1_0", "NormalGrid/1_1", "RarelGrid/2_0", "PremiumGrid/3_0" })
				Assert.Contains("GachaSheet/ItemList/" + item + ": sprite", screen);
			// The first normal item keeps a red value of 1, while the second is dimmed to 0.5.
			Assert.Equal(1f, GameObject.Find("GachaSheet/ItemList/NormalGrid/1_0").GetComponent<UISprite>().color.r);
			Assert.Equal(0.5f, GameObject.Find("GachaSheet/ItemList/NormalGrid/1_1").GetComponent<UISprite>().color.r);

			screen = play.Run("send GachaSheet/ItemList/NormalGrid/1_0 OnButton");
			// Opening an avatar item asks collection_avatar_info_api about m_self_item_id 101.
			Assert.Equal("101", play.Sent("collection_avatar_info_api").Single().Form["m_self_item_id"]);
			Assert.Contains("GachaAvatarInfo(Clone)/ItemNameLabel: label \"「さくらのワンピース」\"", screen);
			Assert.Contains("GachaAvatarInfo(Clone)/CharmLabel: label \"魅力:30\"", screen);
			Assert.Contains("GachaAvatarInfo(Clone)/RareLabel: label \"レア度：ノーマル\"", screen);

			Assert.StartsWith("scene 23", play.Run("send GachaSheet OnBackButton"));
		}
	}

	[Fact]
	public void ASheetStoryShowsItsOwnNameWithoutAskingAndNoCharm()
	{
		using (var play = new Play())
		{
			string screen = play.Run("load 32", "wait 2", "send GachaSheet/ItemList/PremiumGrid/3_0 OnButton");
			// A premium story on the sheet opens its info without an info request and without a
			// charm line.
			Assert.Empty(play.Sent("collection_avatar_info_api"));
			Assert.Contains("GachaAvatarInfo(Clone)/ItemNameLabel: label \"ひみつのストーリー\"", screen);
			Assert.DoesNotContain("CharmLabel", screen);
		}
	}

	[Fact]
	public void AnEmptySheetShowsNoItems()
	{
		using (var play = new Play(new Dictionary<string, string> { { "collection_gacha_sheet_api.json", Change("collection_gacha_sheet_api.json", r => r["collection_sheet_list"] = new List<object>()) } }))
		{
			string screen = play.Run("load 32", "wait 2");
			Assert.Single(play.Sent("collection_gacha_sheet_api"));
			// No Grid/ object appears at all, so every rarity grid stays empty.
			Assert.DoesNotContain("Grid/", screen);
		}
	}
}
