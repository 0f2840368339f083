using Xunit;

public class SmokeTests
{
	[Fact]
	public void TitleStarts()
	{
		using (var play = new Play())
		{
			Assert.StartsWith("scene 1", play.Run("load 1"));
		}
	}
}
