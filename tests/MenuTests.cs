/*
 * Xunit checks of the main menu, driven through Play. Each test reads the lines that host commands
 * print and the elements a screen dump shows, after starting a level, pressing quality buttons,
 * listing options or exiting.
 */
using Xunit;

// The main menu.
public class MenuTests
{
	[Fact]
	public void StartButtonLoadsAGeneratedLevel()
	{
		var play = Play.Game();
		// The load line is read from the whole output, not from the return of one Do call.
		Assert.Contains("scene: 1 loaded", play.Out.ToString());
		Assert.Equal("20:00", play.Text("CountdownText"));
		Assert.Contains("100%", play.Text("HealthAmount"));
		Assert.Contains("100%", play.Text("PathogenAmount"));
		Assert.Equal(2, play.Objects("Unit 1").Count);
		Assert.NotEmpty(play.Objects("Unit 4"));
		// Any exception text printed while starting fails the test.
		Assert.DoesNotContain("exception", play.Out.ToString());
	}

	[Fact]
	public void QualityButtonsInTheMenuAndThePauseOptions()
	{
		var play = new Play();
		// Each quality button prints the level it sets: 0, 2 and 5.
		Assert.Contains("quality: 0", play.Do("click LowQualityButton"));
		Assert.Contains("quality: 2", play.Do("click MediumQualityButton"));
		Assert.Contains("quality: 5", play.Do("click HighQualityButton"));
		play.Do("click StartButton", "frames 3", "click MenuButton", "click PauseOptionsButton");
		Assert.Contains("quality: 2", play.Do("click PauseMediumQualityButton"));
		Assert.Equal("Paused", play.Text("PauseTitle"));
	}

	[Fact]
	public void OptionsListWideModesAndMonitorsAndApplyAClick()
	{
		var play = new Play();
		play.Do("click OptionsButton");
		string screen = play.Screen();
		Assert.Contains("Text Label \"1024x768\"", screen);
		Assert.Contains("Text Label \"1920x1080\"", screen);
		// Only the listed modes appear, and 800x600 is not among them.
		Assert.DoesNotContain("800x600", screen);
		Assert.Contains("Text Label \"1\"", screen);
		Assert.Contains("resolution: 1920x1080 fullscreen=true", play.Do("click 1920x1080"));
		// The second monitor entry activates display 1.
		Assert.Contains("display: 1 activated", play.Do("click OptionsMonitorEntry(Clone) 2"));
	}

	[Fact]
	public void ExitButtonEndsTheProgram()
	{
		var play = new Play();
		Assert.Contains("quit", play.Do("click ExitButton"));
		// After the exit click the session reports itself finished.
		Assert.True(play.Session.Finished);
	}
}
