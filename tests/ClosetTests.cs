/*
 * Drives the closet scene through Play's command strings and checks the requests it sends. A tap
 * on a thumbnail followed by the decision posts one change request for all slots. A press and
 * release on another thumbnail opens a popup whose drop and yes buttons post a delete. A
 * first-visit flag spliced into the top reply brings up a tutorial, whose status is posted when it
 * closes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The closet: a garment put on by a tap, one dropped from the popup that a hold opens; its first-time tutorial.</summary>
public class ClosetTests
{
	const string Thumb = "SelfAvatarList/SelfAvatarListBlock(Clone)/Panel/";
	const string Popup = "Anchor/PopUpWindowNGUI(Clone)/PopUpWindowPanel(Clone)";

	[Fact]
	public void ATapPutsAGarmentOnAndAHoldOffersToDropIt()
	{
		using (var play = new Play())
		{
			// チェックのシャツ(503)をタップで着て確定、星のヘアピン(502)は長押しの窓から捨てる
			play.Run("load 1", "load 14", "tap " + Thumb + "2", "send Avatar(Closet) DecisionParam");
			var changed = Assert.Single(play.Sent("avatar_closet_change_all_api")).Form;
			// The form holds exactly these two closet keys, in this order, so a change in how the
			// worn items are gathered shows up here.
			Assert.Equal(new[] { "closet[503]", "closet[501]" }, changed.Keys);
			// 外した基本の髪は三枚の層すべてを着け直す
			var access = Host.Roots.SelectMany(g => g.GetComponentsInChildren<AvatarClosetTopDataAccess>()).Single();
			Assert.Equal(new[] { "HairBack", "HairMiddle", "HairFront" }, access.PutonItem["3"].Keys);
			Assert.Contains(Popup + "/AvatarName", play.Run("send " + Thumb + "1 OnPress true", "send " + Thumb + "1 OnPress false"));
			play.Run("send " + Popup + " OnDropBtn", "send " + Popup + " OnYesBtn");
			Assert.Equal("item_id=502&closet_item_id=9002&delete_num=1", Assert.Single(play.Sent("avatar_closet_delete_api")).Body);
		}
	}

	[Fact]
	public void ClosetExplainsItselfTheFirstTime()
	{
		string top = Play.Example("top_api.json");
		// Cuts the example just before its last closing brace and appends the flag, so the reply
		// stays valid JSON with one extra field.
		top = top.Substring(0, top.LastIndexOf('}')) + ", \"is_first_closet_flag\": true }";
		using (var play = new Play(new Dictionary<string, string> { { "top_api.json", top } }))
		{
			play.Run("load 1", "send Top StartButton", "load 14");
			Assert.Contains(Host.Roots.SelectMany(g => g.GetComponentsInChildren<Transform>()), t => t.name == "TutorialCloset(Clone)");
			play.ClickCalling("UpdateTutorialStatus");
			Assert.Equal("tutorial_status_id=12&tutorial_status=1", Assert.Single(play.Sent("tutorial_status_update_api")).Body);
			Assert.False(UserData.IsFirstCloset);
		}
	}
}
