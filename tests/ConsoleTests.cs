/*
 * Tests the debug console and a few static calls on a running game. Each test starts one through
 * Play.Game and checks the screen dump, the output log or the console's text. Submit opens the
 * console only when it is closed and leaves it open, so a test presses BackQuote itself before it
 * clicks on the world again. LevelCamera locks are static, so the camera test always clears them
 * in a finally block, because later tests would otherwise start with edge scrolling blocked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The debug console, and the calls offered to other code, made on the running game.
public class ConsoleTests
{
	// Opens the console (left open) and submits each command; returns what the output shows.
	static string Submit(Play play, params string[] commands)
	{
		// ConsoleOutput has no text while the console is closed, so BackQuote is pressed only
		// then; pressing it while the console is open would close it.
		if (play.Text("ConsoleOutput") == null) play.Do("key BackQuote");
		foreach (string command in commands) play.Do("type ConsoleInput " + command, "key Return");
		play.Do("frames 2");
		return play.Text("ConsoleOutput");
	}

	[Fact]
	public void BackQuoteOpensTheConsoleAndItsCommandsAct()
	{
		var play = Play.Game();
		Assert.Null(play.Text("ConsoleOutput"));
		string output = Submit(play, "echo Hello there", "help");
		Assert.Contains("Hello there", output);
		Assert.Contains("Commands: echo, changeowner", output);
		// cls leaves an empty string rather than null, which shows that the console is still open
		// but holds no lines.
		Assert.Equal(string.Empty, Submit(play, "cls"));
		Submit(play, "echo again", "clear");
		Assert.Equal(string.Empty, play.Text("ConsoleOutput"));
		play.Do("key BackQuote");
		Assert.Null(play.Text("ConsoleOutput"));

		// One of the two colonizers, given away and straight back, keeps its sight: both own units
		// show it on the minimap.
		play.LeftClick(640, 360);
		Submit(play, "changeowner Enemy2", "changeowner Main");
		play.Do("key BackQuote", "frames 20");
		// Each own unit that still gives sight draws one FowIcon line. Two such lines means the
		// colonizer sent away and back is counted again.
		Assert.Equal(2, play.Screen().Split('\n').Count(l => l.StartsWith("Image FowIcon")));
		Submit(play, "changeowner Enemy2");
		play.Do("key BackQuote", "frames 20");
		// Steps.Red counts red colour marks. The unit now owned by the enemy gives two of them,
		// its map icon and its box.
		Assert.Equal(2, Steps.Red(play));
		Assert.Contains("Unit is already owned by that player!", Submit(play, "changeowner Enemy2"));

		// debug names the owners and takes the units off their grid; the position updates pass them over.
		Steps.SelectAll(play);
		// The output should name the owner of the two selected units, and the fifteen frames after
		// it must log no exception.
		Assert.Contains("Main", Submit(play, "debug"));
		play.Do("frames 15");
		Assert.DoesNotContain("exception", play.Out.ToString());
	}

	[Fact]
	public void ParsingLowersTheCommandOnlyAndAnswersUnknownOnes()
	{
		var play = Play.Game();
		// The command is lowercased and the runs of spaces are collapsed, so the echo prints "one
		// Two" with the case of its words kept.
		string output = Submit(play, "   ECHO    one   Two  ");
		Assert.EndsWith(">one Two</color>", output);
		Assert.Contains("kill [all|enemy|me]", Submit(play, "help kill"));
		Assert.Contains("Help topic does not exist", Submit(play, "help nothing"));
		Assert.EndsWith("Command Not Found!</color>", Submit(play, "dance"));
		// The prefix "kil" is not matched to kill, so commands must be typed in full.
		Assert.EndsWith("Command Not Found!</color>", Submit(play, "kil"));

		// Parameters keep their case: "ALL" is not "all", so nobody dies.
		Submit(play, "kill ALL");
		play.Do("key BackQuote", "frames 3");
		// A full pathogen amount shows that no enemy was killed by "kill ALL".
		Assert.Contains("100%", play.Text("PathogenAmount"));
		Assert.DoesNotContain("You lose!", play.Screen());

		// Only letters, digits, space and . , ! ? can be typed.
		play.Do("key BackQuote", "type ConsoleInput echo a_b-c@d#e.f,g!h?i(j)", "frames 1");
		// The typed characters _ - @ # ( ) are dropped and the allowed ones stay in order.
		Assert.Contains("InputField ConsoleInput \"echo abcde.f,g!h?ij\"", play.Screen());
	}

	[Fact]
	public void GridDrawerDrawsCellsTemperatureNutrientsAndObjects()
	{
		var play = Play.Game();
		var grid = new Grid(10, new GridManager(100));
		grid.SetProperty("0,0", "temp", 50);
		grid.SetProperty("1,0", "Glucose", 2000);
		grid.Add(new object(), 25, 5);
		GridDrawer.Draw(grid);
		play.Do("frames 1");
		Assert.Contains("log: Grid Drawer Started!", play.Out.ToString());

		var boxes = play.Screen().Split('\n').Where(l => l.StartsWith("GUI Box")).ToList();
		// The asserts expect a 700-pixel square from (10,10) split into ten 70-pixel cells, which
		// gives 11 lines each way. Cell "1,0" then starts at x 80 and the object's box at x 150.
		Assert.Contains(boxes, l => l.StartsWith("GUI Box 10,10 700x700 "));
		Assert.Equal(11, boxes.Count(l => l.Contains(" 700x1 ")));
		Assert.Equal(11, boxes.Count(l => l.Contains(" 1x700 ")));
		Assert.Contains(boxes, l => l.StartsWith("GUI Box 10,10 70x70 ") && l.EndsWith("background=RGBA(1.000, 0.000, 0.000, 1.000)"));
		Assert.Contains(boxes, l => l.StartsWith("GUI Box 80,10 70x70 ") && l.EndsWith("background=RGBA(0.000, 1.000, 0.000, 1.000)"));
		Assert.Contains(boxes, l => l.StartsWith("GUI Box 150,10 70x70 "));
	}

	[Fact]
	public void CameraLocksStopEdgeScrollingUntilEveryLockIsGone()
	{
		var play = Play.Game();
		float x = play.Objects("Unit 1")[0].ScreenX;
		var a = new GameObject("LockA");
		var b = new GameObject("LockB");
		try {
			LevelCamera.Lock(a);
			LevelCamera.Lock(b);
			// With the pointer at the right edge x 1279 for a second, an unchanged ScreenX means
			// the camera did not scroll.
			play.Do("mouse 1279 360", "wait 1");
			Assert.Equal(x, play.Objects("Unit 1")[0].ScreenX);

			LevelCamera.Unlock(a);
			play.Do("wait 1");
			Assert.Equal(x, play.Objects("Unit 1")[0].ScreenX);

			LevelCamera.Lock(a);
			// UnlockForce drops every lock at once, including the one taken again just before.
			// After one second of edge scrolling the units shift left by more than 50 pixels.
			LevelCamera.UnlockForce();
			play.Do("wait 1");
			Assert.True(play.Objects("Unit 1")[0].ScreenX < x - 50);
		}
		finally {
			LevelCamera.UnlockForce();
		}
	}

	[Fact]
	public void SmallCallsAngleScaleAbilityStepAndConsoleOutput()
	{
		var play = Play.Game();
		Assert.Equal(-90f, AngleTest.AngleSigned(Vector3.right, Vector3.forward, Vector3.up), 3);
		CombatCanvas.Assets.canvas.scaleFactor = 2f;
		// A canvas scale factor of 2 turns 100 into 200.
		Assert.Equal(200f, CombatCanvas.ConvertToScreenScale(100f));

		// Both colonizers selected: build mode shows fission and morph; stepping back wraps.
		play.Do(Play.Mouse(100, 650), "down 0", Play.Mouse(1180, 100), "up 0");
		Assert.Contains("Image FissionColonizerAbilityHighlight", play.Screen());
		// Stepping back from fission lands on morph.
		AbilityManager.SelectPrevAbility();
		play.Do("frames 1");
		string screen = play.Screen();
		Assert.DoesNotContain("Image FissionColonizerAbilityHighlight", screen);
		Assert.Contains("Image SoldierMorphAbilityHighlight", screen);

		DebugConsole.Output("from a caller", DebugConsole.OutputColor.Warning);
		DebugConsole.Log("logged by a caller");
		Assert.EndsWith("log: logged by a caller\n", play.Out.ToString());
		// Submit with no commands only reads the open console. A Warning line appears there with
		// the yellow colour tag, while Log goes to the output log.
		Assert.Contains("<color=#FFEE00ff>from a caller</color>", Submit(play));
	}
}
