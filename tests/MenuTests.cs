using Xunit;

// Jobs 1-4: the main menu.
public class MenuTests
{
	[Fact]
	public void StartButtonLoadsAGeneratedLevel()
	{
		var play = Play.Game();
		string screen = play.Screen();
		Assert.Contains("scene: 1 loaded", play.Out.ToString());
		Assert.Equal("20:00", play.Text("CountdownText"));
		Assert.Contains("100%", play.Text("HealthAmount"));
		Assert.Contains("100%", play.Text("PathogenAmount"));
		Assert.Equal(2, play.Objects("Unit 1").Count);
		Assert.NotEmpty(play.Objects("Unit 4"));
		Assert.DoesNotContain("exception", play.Out.ToString());
	}
}
