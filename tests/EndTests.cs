/*
 * Plays a game to its ends and checks three things: the countdown running down to the lose screen,
 * the win screen sending an email to a local promotion server, and the pause menu with its
 * sub-panels. The email test starts that server and points WWW_PROXY at it, so the WWW stub sends
 * its GET through it. The test restores the variable and stops the server in a finally block,
 * whatever the asserts do.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// The countdown, the win screen's email form and the pause menu.
public class EndTests
{
	[Fact]
	public void CountdownRunsFromTwentyMinutesToTheLoseScreen()
	{
		var play = Play.Game();
		Assert.Equal("20:00", play.Text("CountdownText"));
		play.Do("wait 75");
		Assert.Equal("18:45", play.Text("CountdownText"));
		play.Do("wait 1120");
		// 75 + 1120 = 1195 seconds leaves about five of the twenty minutes. The pattern allows one
		// second either way for frame timing.
		Assert.Matches("^00:0[4-6]$", play.Text("CountdownText"));
		Assert.DoesNotContain("You lose!", play.Screen());
		play.Do("wait 10");
		Assert.Equal("00:00", play.Text("CountdownText"));
		Assert.Contains("Text LoseTitle \"You lose!\"", play.Screen());
	}

	[Fact]
	public void WinScreenSendsTheEmailToThePromotionServer()
	{
		string file = Path.GetTempFileName();
		var log = new StringWriter();
		// TextWriter.Synchronized guards the log, because the server writes to it from its own
		// threads while the test reads it.
		var server = new PromoServer.Server(0, file, TextWriter.Synchronized(log));
		server.Start();
		string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
		// WWW reads this variable each time a request is built, so it must be set before the game
		// submits the form.
		Environment.SetEnvironmentVariable("WWW_PROXY", "http://127.0.0.1:" + server.Port);
		try {
			var play = Play.Game();
			play.Console("kill enemy");
			play.Do("frames 3");
			string screen = play.Screen();
			Assert.Contains("Text WinTitle \"You win!\"", screen);
			Assert.Contains("InputField EmailField \"\"", screen);
			Assert.DoesNotContain("ConfirmationText", screen);

			play.Do("type EmailField player+1@example.com", "click SubmitButton");
			var clock = Stopwatch.StartNew();
			// The loop runs frames for up to ten seconds of real time, because ReportFinished
			// writes "www: done" only during the frame loop once the background request has
			// finished.
			while (!play.Out.ToString().Contains("www: done") && clock.Elapsed.TotalSeconds < 10) {
				play.Do("frames 1");
				Thread.Sleep(20);
			}
			Assert.Contains("www: done 200", play.Out.ToString());
			Assert.Contains("promo: received player+1@example.com", log.ToString());
			screen = play.Screen();
			Assert.Contains("Text ConfirmationText \"Thank you! Your address has been sent.\"", screen);
			Assert.DoesNotContain("EmailField", screen);
			Assert.DoesNotContain("Button SubmitButton", screen);

			Assert.Contains("scene: 0 loaded", play.Do("click WinBackButton", "frames 2"));
			Assert.Contains("Button StartButton", play.Screen());
		}
		finally {
			Environment.SetEnvironmentVariable("WWW_PROXY", proxy);
			server.Stop();
			File.Delete(file);
		}
	}

	[Fact]
	public void EscapeOpensThePauseMenuWithItsOptionsBindingsReturnAndSurrender()
	{
		var play = Play.Game();
		play.Do("key Escape");
		string screen = play.Screen();
		Assert.Contains("Text PauseTitle \"Paused\"", screen);
		Assert.Contains("Image PauseBlackout", screen);
		// The world below takes no clicks while the menu is open.
		Assert.DoesNotContain("sound: UnitSelect", play.LeftClick(640, 360));
		Assert.Equal("0", play.Text("ColonizerCount"));
		play.Do("key Escape");
		Assert.DoesNotContain("PauseTitle", play.Screen());
		Assert.Contains("sound: UnitSelect", play.LeftClick(640, 360));

		play.Do("click MenuButton", "click PauseOptionsButton");
		screen = play.Screen();
		Assert.Contains("Button PauseLowQualityButton", screen);
		Assert.DoesNotContain("PauseTitle", screen);
		play.Do("click PauseOptionsBackButton", "click PauseKeybindingsButton");
		screen = play.Screen();
		Assert.Contains("Space: cast on the closest unit", screen);
		Assert.DoesNotContain("PauseTitle", screen);
		play.Do("click PauseKeybindingsBackButton");
		screen = play.Screen();
		Assert.Contains("PauseTitle", screen);
		Assert.DoesNotContain("Space: cast on the closest unit", screen);
		play.Do("click PauseReturnButton");
		Assert.DoesNotContain("PauseBlackout", play.Screen());
		// Escape from the key bindings closes them rather than opening the menu on top.
		play.Do("click MenuButton", "click PauseKeybindingsButton", "key Escape");
		Assert.DoesNotContain("PauseBlackout", play.Screen());

		play.Do("key Escape");
		// Surrender loads scene 0, the start menu.
		Assert.Contains("scene: 0 loaded", play.Do("click PauseSurrenderButton", "frames 2"));
		Assert.Contains("Button StartButton", play.Screen());
	}
}
