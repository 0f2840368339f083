/*
 * Runs the living scene's actions through Play and checks their effects. Each test builds a Play
 * on the example replies, sometimes with edited JSON, and loads scene 1 and then scene 37. It
 * sends messages or clicks by hierarchy path, then checks the stub server's recorded requests,
 * PlayerPrefs, the screen text and live components. OpenSofa, FullRoom, TryWall and ChangeWall
 * hold the command sequences and reply edits that several tests share. Reply edits are exact
 * substring Replace calls on example/ files, so a pattern that no longer matches leaves the reply
 * unchanged without any error.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The living's modes beside placing from stock (move, put away, sell, wallpaper) and its tutorial request.</summary>
public class TownLivingTests
{
	/// <summary>
	/// Ends in "/" so that floor names such as f1 or f3 can be appended directly to it.
	/// </summary>
	const string Floor = "PinchPanel/InteriorArea/TownContainer/Floor/";
	const string Sofa = Floor + "f1/Interior";
	const string Bar = "Anchor/StatusBarAndMenuBar(Clone)";
	const string Talk = "MissionCheckController(Clone)/AnchorParent/CharaConversationPanel";
	const string Room = "TownHisRoom/HisRoomObject";

	/// <summary>
	/// Reads the mode from the TownMainController object, which exists only once scene 37 is
	/// loaded; before that, Find yields null and the call throws.
	/// </summary>
	static Town.TownMainConfig.UpdateMode Mode()
	{
		return GameObject.Find("TownMainController").GetComponent<Town.Main.TownMainController>().GetUpdateMode();
	}

	static Town.Main.TownMainInterior[] Interiors()
	{
		// Collects the interiors under every root, so the count covers all floors, including the
		// garden.
		return Host.Roots.SelectMany(g => g.GetComponentsInChildren<Town.Main.TownMainInterior>()).ToArray();
	}

	/// <summary>The living, the sofa's popup open (its buttons send to the interior).</summary>
	static string OpenSofa(Play play)
	{
		// Scene 1 and then scene 37 opens the living; OnInterio sent to the f1 interior opens its
		// popup, and the screen after that send is returned.
		return play.Run("load 1", "load 37", "send " + Sofa + " OnInterio");
	}

	[Fact]
	public void MovingAnInteriorSendsItsNewFloorAndFreesTheOld()
	{
		using (var play = new Play())
		{
			OpenSofa(play);
			// Switches the sofa into move mode; the press, drag and collision messages below then
			// act as the player's finger.
			play.Run("send " + Sofa + " OnMoveButton");
			// ドラッグして f3 の上で離し、タップで置く(床との当たりは物理なので、テストが当たりを送る)
			GameObject sofa = GameObject.Find(Sofa);
			// Collision has no public way to set its object, so reflection fills gameObject with
			// f3 to pretend the physics contact happened.
			var hit = new Collision();
			typeof(Collision).GetProperty("gameObject").SetValue(hit, GameObject.Find(Floor + "f3"));
			sofa.SendMessage("OnPress", true);
			sofa.SendMessage("OnDrag", Vector2.zero);
			sofa.SendMessage("OnCollisionEnter", hit);
			sofa.SendMessage("OnPress", false);
			sofa.SendMessage("OnPress", true);
			sofa.SendMessage("OnPress", false);
			// Clicking the interior now on f3 confirms the move, which sends exactly one change
			// request.
			play.Run("click " + Floor + "f3/Interior");
			var sent = Assert.Single(play.Sent("town_parts_change_api"));
			Assert.Equal("101", sent.Form["town_parts_list[0][u_town_parts_id]"]);
			Assert.Equal("f3", sent.Form["town_parts_list[0][area_name]"]);
			// The floor the sofa left becomes the remembered free floor.
			Assert.Equal("f1", PlayerPrefs.GetString("free_floor_one_area"));
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, Mode());
		}
	}

	[Fact]
	public void SwappingTwoInteriorsSendsBothOnTheirNewFloors()
	{
		// 木のテーブル(ソファと同じ1マス)が f3 に、時計は小フロア s1(別のエリアなので入れ替えない)
		string top = Play.Example("town_main_top_api.json");
		// Takes the sofa's member line (the one keyed "f1"), trimmed and without its trailing
		// comma, so it can be copied as a JSON member.
		string sofa = top.Split('\n').First(l => l.Contains("\"f1\":")).Trim().TrimEnd(',');
		// The copy moves to f3 and has each of the sofa's identifying values replaced, so it is a
		// second part with its own ids and the name 木のテーブル.
		string table = sofa.Replace("\"f1\"", "\"f3\"").Replace("101", "103").Replace(": 11,", ": 13,").Replace("1001", "1003").Replace("ソファ", "木のテーブル");
		// Inserts the copy right after the sofa, which relies on the sofa's line ending with a
		// comma in the example.
		using (var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", top.Replace(sofa + ",", sofa + ",\n" + table + ",") } }))
		{
			OpenSofa(play);
			// Change mode, then a click on small floor s1, then a click on the table's floor f3;
			// only the f3 click pairs the two.
			play.Run("send " + Sofa + " OnChangeButton", "click PinchPanel/InteriorArea/TownContainer/SmallFloor/s1", "click " + Floor + "f3");
			var sent = Assert.Single(play.Sent("town_parts_change_api"));
			// The sofa (101) comes first with its new floor f3, and the table (103) second on f1.
			Assert.Equal(new[] { "101", "f3", "103", "f1" }, new[] { "[0][u_town_parts_id]", "[0][area_name]", "[1][u_town_parts_id]", "[1][area_name]" }.Select(k => sent.Form["town_parts_list" + k]));
			// The interior on f3 keeps the sofa's house item id rather than the copy's 1003, which
			// shows the objects really swapped.
			Assert.Equal(1001, GameObject.Find(Floor + "f3/Interior").GetComponent<Town.Main.DragDropInterior>().MHouseItemId);
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, Mode());
		}
	}

	/// <summary>A living whose big floors are all taken: a sofa on each of the town's 14 and the garden's 6.</summary>
	static Dictionary<string, string> FullRoom()
	{
		// Every copy comes from the sofa's line, so all 20 entries share its ids and differ only
		// in floor name.
		string top = Play.Example("town_main_top_api.json");
		string sofa = top.Split('\n').First(l => l.Contains("\"f1\":")).Trim().TrimEnd(',');
		// floors(n) joins n copies keyed f1 to fn; for example, floors(2) gives the sofa on "f1"
		// and then on "f2", separated by a comma.
		System.Func<int, string> floors = n => string.Join(",", Enumerable.Range(1, n).Select(i => sofa.Replace("\"f1\"", "\"f" + i + "\"")));
		// The sofa member is replaced by 14 copies, and the null garden status by an object
		// holding 6 copies.
		top = top.Replace(sofa + ",", floors(14) + ",").Replace("\"town_garden_status\": null", "\"town_garden_status\": {" + floors(6) + "}");
		return new Dictionary<string, string> { { "town_main_top_api.json", top } };
	}

	[Fact]
	public void AMoveInAFullRoomSaysThereIsNoSpace()
	{
		using (var play = new Play(FullRoom()))
		{
			OpenSofa(play);
			// With no free floor, the move button only shows the no-space title, and the mode
			// stays Normal.
			Assert.Contains("TitleLable: label \"[f7398e]スペースが足りないよ[f7398e]\"", play.Run("send " + Sofa + " OnMoveButton"));
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, Mode());
		}
	}

	[Fact]
	public void PuttingAnInteriorAwaySendsItToTheStorageButAFullStorageOpensTheItemBox()
	{
		using (var play = new Play())
		{
			OpenSofa(play);
			// The doubled backslash means the screen text holds a literal backslash-n, not a line
			// break.
			Assert.Contains("ソファを\\nインテリア倉庫に戻しますか？", play.Run("send " + Sofa + " OnPutButton"));
			play.ClickCalling("OnPutYes");
			var sent = Assert.Single(play.Sent("town_parts_set_api"));
			// The body is form-encoded in this exact field order, with the sofa's status id 11 and
			// put_off for removal.
			Assert.Equal("u_town_parts_status_id=11&area=f1&is_puton=put_off&area_category_type=2&town_open_number=1", sent.Body);
			// Only the other interior (the clock on s1) remains.
			Assert.Single(Interiors());
			Assert.Equal("f1", PlayerPrefs.GetString("free_floor_one_area"));
			// 掃除の通知は残った時計(s1)の次の掃除日時で登録し直す
			Assert.Equal(new System.DateTime(2099, 1, 1).Ticks.ToString(), PlayerPrefs.GetString("local_notification_cleaning_date"));
		}
		// Raising town_parts_count from 2 to 20 makes the put-away path treat the storage as full.
		string full = Play.Example("town_main_top_api.json").Replace("\"town_parts_count\": 2,", "\"town_parts_count\": 20,");
		using (var play = new Play(new Dictionary<string, string> { { "town_main_top_api.json", full } }))
		{
			OpenSofa(play);
			play.Run("send " + Sofa + " OnPutButton");
			// The put-away confirmation leads to the item box's interior detail instead of a
			// request.
			Assert.Contains("ItemNameLabel: label \"木のテーブル\"", play.ClickCalling("OnShowItemInterior"));
			Assert.Empty(play.Sent("town_parts_set_api"));
		}
	}

	[Fact]
	public void SellingAnInteriorSendsItAndShowsTheNewPoints()
	{
		using (var play = new Play())
		{
			OpenSofa(play);
			Assert.Contains("インテリアを売りますか？", play.Run("send " + Sofa + " OnSellButton"));
			string screen = play.ClickCalling("OnSellYes");
			// The sell request carries only the part id.
			Assert.Equal("u_town_parts_id=101", Assert.Single(play.Sent("town_parts_delete_api")).Body);
			// The status bar shows the points after the sale, and one interior is left.
			Assert.Contains("StatusBar/PtLabel: label \"150\"", screen);
			Assert.Single(Interiors());
		}
	}

	[Fact]
	public void PlacingAnInteriorFromTheItemBoxPutsItOnAFreeFloorAndSendsIt()
	{
		// The detail panel's first button places the selected item.
		const string Place = "click Anchor/ItemPanel(Clone)/ItemDetailPanel(Clone)/ItemButton1";
		using (var play = new Play())
		{
			// アイテムボックスの「置く」でリビングに戻り、空いている f2 に仮置き、タップで置く
			play.Run("load 1", "load 37", "send " + Bar + " OnItemBtn", Place);
			// Placing first puts the item down tentatively, so the mode is Item until the floor is
			// tapped.
			Assert.Equal(Town.TownMainConfig.UpdateMode.Item, Mode());
			play.Run("click " + Floor + "f2/Interior");
			var sent = Assert.Single(play.Sent("town_parts_set_api"));
			Assert.Equal("501", sent.Form["u_town_parts_id"]);
			Assert.Equal("f2", sent.Form["area"]);
			Assert.Equal("put_on", sent.Form["is_puton"]);
			// Once f2 is taken, f3 becomes the next free floor.
			Assert.Equal("f3", PlayerPrefs.GetString("free_floor_one_area"));
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, Mode());
		}
		// With the full room, the place button stays on the item detail, shows the no-space window
		// and leaves the mode Normal.
		using (var play = new Play(FullRoom()))
		{
			string screen = play.Run("load 1", "load 37", "send " + Bar + " OnItemBtn", Place);
			Assert.Contains("ItemPanel(Clone)/ItemDetailPanel(Clone)/ItemNameLabel: label \"『木のテーブル』\"", screen);
			Assert.NotEmpty(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Where(t => t.name == "ShopInteriorNoSpaceWindow"));
			Assert.Equal(Town.TownMainConfig.UpdateMode.Normal, Mode());
		}
	}

	[Fact]
	public void ExtendingTheRoomForDiamondsAddsARoomWithFreeFloors()
	{
		// Ends with a space so that a method name can be appended to form a send command.
		const string Extend = "send PinchPanel/InteriorArea/ExtendBtn ";
		// The extension adds an object named RoomContainer_0, so its presence shows that a room
		// was made.
		System.Func<bool> roomMade = () => Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Any(t => t.name == "RoomContainer_0");
		using (var play = new Play())
		{
			// The extend button asks first, OnDiamond shows the cost, and OnExtendDiamond
			// confirms.
			Assert.Contains("TitleLable: label \"[5c4a54]お部屋を拡張しますか？[5c4a54]\"", play.Run("load 1", "load 37", Extend + "OnExtendButton"));
			Assert.Contains("を5消費します。", play.Run(Extend + "OnDiamond"));
			string screen = play.ClickCalling("OnExtendDiamond");
			Assert.Equal("payment_type=exchange_coin", Assert.Single(play.Sent("town_main_expansion_api")).Body);
			Assert.Contains("お部屋が増えたよ！", screen);
			// The status bar's jewel count shows the reply's new balance.
			Assert.Contains("StatusBar/JewelLabel: label \"290\"", screen);
			play.ClickCalling("ExtendRoomOk");
			Assert.True(roomMade());
		}
		// The expansion reply keeps result true but carries exchange_execute_status 1, which the
		// game answers with the shortage message and no room.
		using (var play = new Play(new Dictionary<string, string> { { "town_main_expansion_api.json", "{\"result\": true, \"exchange_execute_status\": 1}" } }))
		{
			play.Run("load 1", "load 37", Extend + "OnExtendButton", Extend + "OnDiamond");
			Assert.Contains("が不足しています。", play.ClickCalling("OnExtendDiamond"));
			Assert.False(roomMade());
		}
	}

	/// <summary>The item box's wall tab, the wallpaper in that slot tried on.</summary>
	static void TryWall(Play play, int slot)
	{
		// Opens the item box and its wall tab, then the detail of the thumbnail panel named after
		// the slot (for example, slot 2 is 2_ItemThumbnailPanel).
		play.Run("send " + Bar + " OnItemBtn", "send " + Bar + " OnWallButton",
			"send " + Bar + " DisplayDetailInfo @Anchor/ItemPanel(Clone)/ItemPanelGrid/" + slot + "_ItemThumbnailPanel/ItemIconButton");
		// The detail panel's first button tries the wallpaper on.
		play.Run("click Anchor/ItemPanel(Clone)/ItemDetailPanel(Clone)/ItemButton1");
	}

	/// <summary>The item box over the living, its wall tab, the first wallpaper tried on, then the change asked for.</summary>
	static string ChangeWall(Play play)
	{
		play.Run("load 1", "load 37");
		TryWall(play, 0);
		// The execute button on the wall change panel asks for the change; the result popup's
		// screen is returned.
		return play.Run("click Anchor/WallChangePanel(Clone)/ExcuteButton");
	}

	[Fact]
	public void TryingAWallpaperTurnsTheCameraToItsWall()
	{
		using (var play = new Play())
		{
			play.Run("load 1", "load 37");
			Transform camera = GameObject.Find("ViewCamera").transform;
			// 中庭(水玉)は Garden_0、ルーム(木目)は Room_0 の位置へ
			TryWall(play, 2);
			Assert.Equal(-1800f, camera.localPosition.x);
			// Cancelling before each new try returns to the living, so every try starts from the
			// same state.
			play.Run("send TownMainController OnCancelButton");
			TryWall(play, 3);
			Assert.Equal(1708f, camera.localPosition.x);
			// カテゴリ2(コードではペット)はカメラを x 0 に戻す
			play.Run("send TownMainController OnCancelButton");
			TryWall(play, 0);
			Assert.Equal(0f, camera.localPosition.x);
			// The camera moves must not log any exception to stderr.
			Assert.DoesNotContain("Exception", play.Log.ToString());
		}
	}

	[Fact]
	public void ChangingTheWallpaperSendsItFromTheItemBox()
	{
		using (var play = new Play())
		{
			Assert.Contains("PULabel(Clone): label \"変更しました。\"", ChangeWall(play));
			// Slot 0's wallpaper is part 301 and is sent as put on in area category 2; after
			// success, the town data holds its house item id.
			Assert.Equal("area_category_type=2&town_open_number=0&is_puton=1&u_town_parts_wall_id=301", Assert.Single(play.Sent("town_parts_wall_set_api")).Body);
			Assert.Equal(2002, GameObject.Find("TownMainData").GetComponent<Town.Main.TownMainData>().TownWallMHouseItemID);
		}
		// The same reply with is_success false makes the game show the failure message.
		var refused = new Dictionary<string, string> { { "town_parts_wall_set_api.json", Play.Example("town_parts_wall_set_api.json").Replace("\"is_success\": true", "\"is_success\": false") } };
		using (var play = new Play(refused))
		{
			Assert.Contains("PULabel(Clone): label \"変更に失敗しました。\"", ChangeWall(play));
			// OK でアイテムボックスの壁紙タブに戻る
			Assert.Contains("ItemNameLabel: label \"花柄の壁紙\"", play.ClickCalling("OnCancelButton"));
		}
	}

	[Fact]
	public void TheTutorialRequestPointsAtTheDustAndCleaningItTakesTheNextStep()
	{
		// The avatar reply now carries a category 2 mission for character 2, and the mission
		// list's first entry is rekeyed to category 2 with its item count left uncleared.
		var replies = new Dictionary<string, string> {
			{ "town_main_avatar_api.json", Play.Example("town_main_avatar_api.json").Replace("\"mission_list\": null", "\"mission_list\": {\"2\": {\"mission_category_type\": 2, \"mission_chara_id\": 2}}") },
			{ "town_mission_api.json", Play.Example("town_mission_api.json")
				.Replace("\"1\": {\"m_town_mission_id\": 11, \"mission_category_type\": 1,", "\"2\": {\"m_town_mission_id\": 11, \"mission_category_type\": 2,")
				.Replace("\"own_count\": 3, \"condition_count\": 3, \"item_image\": \"\", \"m_house_item_id\": 0, \"item_count_clear_flag\": true", "\"own_count\": 0, \"condition_count\": 3, \"item_image\": \"\", \"m_house_item_id\": 0, \"item_count_clear_flag\": false") } };
		using (var play = new Play(replies))
		{
			// Tapping character 2's mission icon starts the conversation, and the first tap
			// advances it.
			play.Run("load 1", "load 37", "send PinchPanel/InteriorArea/TownContainer/AvatarArea/2/MissionStartIcon OnMissionStartIcon", "send " + Talk + " ConversationTap");
			Assert.Contains("TutorialMissionIcon: sprite IconTutoMission1", play.Run("send " + Talk + " ConversationTap"));
			Assert.Equal(1, PlayerPrefs.GetInt("is_tutorial_mission"));
			Assert.Equal(4, PlayerPrefs.GetInt("reqeust_mission_type"));
			// Single also asserts that exactly one pointing finger exists, attached to the sofa's
			// clean icon.
			Transform finger = Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Single(t => t.name == "FingerIconRight(Clone)");
			Assert.Equal(GameObject.Find(Sofa + "/CleanIcon").transform, finger.parent);
			play.Run("click " + Sofa + "/CleanIcon");
			// Cleaning the dust moves the request tutorial to its next step.
			Assert.Equal(2, PlayerPrefs.GetInt("tutorial_request_mission_step"));
		}
	}

	[Fact]
	public void TheFirstInteriorTutorialPointsBackAtTheMenuWhenThePlayerReturnsMidWay()
	{
		string top = Play.Example("top_api.json");
		// Cutting at the last brace and reattaching it adds the flag as a top-level member of the
		// title reply.
		top = top.Substring(0, top.LastIndexOf('}')) + ", \"is_first_interior_set_flag\": true }";
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", top } }))
		{
			// ストーリー後のインテリアミッション(mission_type 2)でショップの中まで進んだ(step 3)まま戻ってきた
			PlayerPrefs.SetInt("mission_type", 2);
			PlayerPrefs.SetInt("tutorial_mission_step", 3);
			play.Run("load 1", "send Top StartButton", "load 37");
			// Arriving at the living resets the step to 1, and the single finger points at the
			// menu bar button.
			Assert.Equal(1, PlayerPrefs.GetInt("tutorial_mission_step"));
			Transform finger = Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Single(t => t.name == "FingerIconRight");
			Assert.Equal("BarButton", finger.parent.name);
		}
	}

	[Fact]
	public void TheCharactersRoomExplainsItselfOnceAndSendsItsTutorialStep()
	{
		string top = Play.Example("top_api.json");
		// Same append as above, this time switching on the first-visit flag for the character's
		// room.
		top = top.Substring(0, top.LastIndexOf('}')) + ", \"is_first_chara_room_flag\": true }";
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", top } }))
		{
			play.Run("load 1", "send Top StartButton", "load 33", "send TownMap OnHisRoomSoichi");
			Assert.NotEmpty(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Where(t => t.name == "HisRoomTutorialPanel(Clone)"));
			// Closing the explanation sends tutorial status 13 as done and clears the flag in
			// UserData.
			play.ClickCalling("UpdateTutorialStatus");
			Assert.Equal("tutorial_status_id=13&tutorial_status=1", Assert.Single(play.Sent("tutorial_status_update_api")).Body);
			Assert.False(UserData.IsFirstCharaRoom);
			// UserData is reset only when a Play is created, so this second visit sees the cleared
			// flag and shows no panel.
			play.Run("load 33", "send TownMap OnHisRoomSoichi");
			Assert.Empty(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()).Where(t => t.name == "HisRoomTutorialPanel(Clone)"));
		}
	}

	[Fact]
	public void ARoomObjectShowsItsIllustrationDetailAndVoiceAndTheAvatarComesBackButOneWithNoIllustrationStays()
	{
		using (var play = new Play())
		{
			// ボイスはボイスコレクションが端末の Audio にダウンロードしたもの
			play.Run("load 1", "send Top StartButton", "load 6", "send CollectionTop VoiceCollectionButton", "send CollectionVoiceCharaList CharaButton2");
			play.Run("load 33", "send TownMap OnHisRoomSoichi");
			// Entering the room asks the server for route 2.
			Assert.Equal("route_id=2", Assert.Single(play.Sent("town_his_room_top_api")).Body);
			GameObject avatar = GameObject.Find("CharaAvatar");
			// Object 1 shows its message, its still image at a fixed position and its voice, and
			// hides the avatar until the back button.
			Assert.Contains(Room + "1/MessageLabel: label \"文化祭で弾いたギター。今でも時々弾いてるんだ。\"", play.Run("click " + Room + "1"));
			Transform still = GameObject.Find(Room + "1/StillPanel").transform;
			Assert.NotNull(still.GetComponent<UITexture>().mainTexture);
			Assert.Equal(new Vector3(150, -60, -110), still.localPosition);
			Assert.Equal("v_ks_101", GameObject.Find("SEPlayer").GetComponent<AudioSource>().clip.name);
			Assert.False(avatar.activeSelf);
			play.Run("send " + Room + "1 StillBackBtn");
			Assert.True(avatar.activeSelf);
			// イラストのない本棚はタップしても何も出さず、読み込み中のまま待ち続けない
			Assert.DoesNotContain("MessageLabel", play.Run("click " + Room + "3"));
			Assert.DoesNotContain(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()), t => t.name == "LoadingAnimation(Clone)");
			Assert.True(avatar.activeSelf);
			// 二つ目の品から戻っても落ちずにステータスバーを戻す
			play.Run("click " + Room + "2", "send " + Room + "2 StillBackBtn");
			// Backing out of the second object must not log an error that names StillBackBtn.
			Assert.DoesNotContain("StillBackBtn", play.Log.ToString());
		}
	}
}
