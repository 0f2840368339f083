using Xunit;

/// <summary>The closet: a garment put on by a tap, one dropped from the popup that a hold opens.</summary>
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
			Assert.Equal(new[] { "closet[503]", "closet[501]" }, changed.Keys);
			Assert.Contains(Popup + "/AvatarName", play.Run("send " + Thumb + "1 OnPress true", "send " + Thumb + "1 OnPress false"));
			play.Run("send " + Popup + " OnDropBtn", "send " + Popup + " OnYesBtn");
			Assert.Equal("item_id=502&closet_item_id=9002&delete_num=1", Assert.Single(play.Sent("avatar_closet_delete_api")).Body);
		}
	}
}
