using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

// What a player does with the mouse and keys on the level, shared by the control and interface tests.
static class Hand
{
	/// <summary>A double click on the start (seed 1: both colonizers at world (622, 798), in the
	/// middle of the screen): both selected.</summary>
	public static void SelectBoth(this Play play)
	{
		play.LeftClick(640, 360);
		play.LeftClick(640, 360);
	}

	/// <summary>A press and release of button b on the minimap over world point (x, z).</summary>
	public static string Minimap(this Play play, float x, float z, int b)
	{
		return play.Do(Play.Mouse(10 + x / 10, 10 + z / 10), "enter Map", "press Map " + b, "lift Map " + b, "exit Map");
	}

	/// <summary>The screen line's values of an image: x, y, width, height, fill.</summary>
	public static float[] Image(this Play play, string name)
	{
		var m = Regex.Match(play.Screen(), "^Image " + Regex.Escape(name) + " .* fill=([-\\d.]+) pos=\\(([-\\d.]+), ([-\\d.]+)\\) size=\\(([-\\d.]+), ([-\\d.]+)\\)", RegexOptions.Multiline);
		if (!m.Success) return null;
		return new[] { 2, 3, 4, 5, 1 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
	}
}

// Camera, minimap, selection, control groups, move, attack, digest.
public class ControlTests
{
	// ---- camera

	[Fact]
	public void EdgeScrollsWheelZoomsAndTheMinimapShowsTheView()
	{
		var play = Play.Game();
		Assert.Equal(new float[] { 62, -120, 18.5f, 10.4f }, play.Image("CameraIcon").Take(4));
		play.Do(Play.Mouse(1279, 360), "wait 1", Play.Mouse(640, 360), "frames 30");
		// 20 world units to the right: the units move left by 20 x 6.9 pixels.
		Assert.InRange(play.Objects("Unit 1")[0].ScreenX, 490, 510);
		play.Do("scroll 1", "frames 60");
		// Height 50 instead of 90: the same 20 units are 12.5 pixels each.
		Assert.InRange(play.Objects("Unit 1")[0].ScreenX, 370, 395);
		Assert.Equal(new float[] { 64, -120, 10.3f, 5.8f }, play.Image("CameraIcon").Take(4));
	}

	[Fact]
	public void ViewStaysInsideTheLevel()
	{
		var play = Play.Game();
		play.Do("scroll -1", "frames 60");
		play.Minimap(0, 0, 0);
		play.Do("frames 60", Play.Mouse(0, 0), "frames 2");
		Assert.Equal("x:0 y:0", play.Text("PositionLabel"));
		play.Minimap(2000, 2000, 0);
		play.Do("frames 60", Play.Mouse(1279, 719), "frames 2");
		Assert.Equal("x:1999 y:1999", play.Text("PositionLabel"));
	}

	// ---- minimap

	[Fact]
	public void MinimapDragMovesTheCameraAndRightClickSendsTheSelection()
	{
		var play = Play.Game();
		play.SelectBoth();
		play.Do(Play.Mouse(110, 110), "enter Map", "press Map", Play.Mouse(60, 160), "frames 10", "lift Map", "exit Map", "frames 30");
		var view = play.Image("CameraIcon");
		Assert.Equal((50f, -50f), (view[0], view[1]));

		// Clicks over the map are not clicks on the world: no move order, no lost selection.
		string heard = play.Minimap(700, 800, 1) + play.Do(Play.Mouse(80, 90), "enter Map", "down 0", "up 0", "down 1", "up 1", "exit Map");
		Assert.DoesNotContain("MoveConfirm", heard);
		Assert.Equal("2", play.Text("ColonizerCount"));
		play.Do("wait 5");
		Assert.All(play.Objects("Unit 1"), u => Assert.True(Math.Abs(u.X - 700) <= 5 && Math.Abs(u.Z - 800) <= 5, u.X + "," + u.Z));
	}

	// ---- selection

	static int Boxes(Play play) => Regex.Matches(play.Screen(), "^GUI Box ", RegexOptions.Multiline).Count;

	[Fact]
	public void ClickDoubleClickBoxAndEmptyGroundSelect()
	{
		var play = Play.Game();
		Assert.Contains("sound: UnitSelect", play.LeftClick(640, 360));
		Assert.Equal("1", play.Text("ColonizerCount"));
		Assert.Equal(1, Boxes(play));
		Assert.Contains("sound: PartySelect", play.LeftClick(640, 360));
		Assert.Equal("2", play.Text("ColonizerCount"));
		Assert.Equal(2, Boxes(play));
		play.LeftClick(400, 200);
		Assert.Equal("0", play.Text("ColonizerCount"));
		Assert.Equal(0, Boxes(play));

		play.Do(Play.Mouse(600, 320), "down 0", Play.Mouse(680, 400));
		Assert.Contains("GUI Area 600,400 80x-80", play.Screen());
		Assert.Contains("sound: PartySelect", play.Do("up 0"));
		Assert.Equal("2", play.Text("ColonizerCount"));
	}

	[Fact]
	public void DoubleClickNeedsTheSameUnitWithinHalfASecondAndOnScreen()
	{
		var play = Play.Game();
		play.LeftClick(640, 360);
		Thread.Sleep(600);
		Assert.Contains("sound: UnitSelect", play.LeftClick(640, 360));
		Assert.Equal("1", play.Text("ColonizerCount"));

		// Send the selected one off screen; a double click on the other leaves it out.
		play.Minimap(760, 800, 1);
		play.Do("wait 7");
		Assert.Contains("sound: PartySelect", play.LeftClick(640, 360) + play.LeftClick(640, 360));
		Assert.Equal("1", play.Text("ColonizerCount"));
	}

	// ---- control groups

	[Fact]
	public void ControlGroupsStoreRecallAndCentreOnTheirUnitsInTurn()
	{
		var play = Play.Game();
		play.LeftClick(640, 360);
		play.RightClick(848, 360);
		play.Do("wait 3", Play.Mouse(600, 300), "down 0", Play.Mouse(900, 400), "up 0");
		Assert.Contains("sound: ControlGroupSet", play.Do("hold LeftControl", "key Alpha1", "release LeftControl"));
		Assert.Equal(("Group 1", "2"), (play.Text("GroupHeader"), play.Text("ColonizerCount")));
		play.LeftClick(400, 200);
		Assert.Equal("0", play.Text("ColonizerCount"));

		// The digit recalls the group; further presses within a second (a frame apart here) centre
		// the view on one unit of the group, then the next.
		play.Minimap(1500, 1500, 0);
		Thread.Sleep(1100);
		play.Do("key Alpha1", "frames 1", "key Alpha1", "frames 30");
		Assert.Equal(("Group 1", "2"), (play.Text("GroupHeader"), play.Text("ColonizerCount")));
		var first = play.Objects("Unit 1").Single(u => u.ScreenX == 640 && u.ScreenY == 360);
		Thread.Sleep(1100);
		play.Do("key Alpha1", "frames 1", "key Alpha1", "frames 1", "key Alpha1", "frames 30");
		var second = play.Objects("Unit 1").Single(u => u.ScreenX == 640 && u.ScreenY == 360);
		Assert.NotEqual(first.X, second.X);
	}

	// ---- move

	[Fact]
	public void RightClickOnGroundMovesTheSelectionThere()
	{
		var play = Play.Game();
		play.SelectBoth();
		// Screen (900, 500) is world (659.5, 818.2).
		Assert.Contains("sound: MoveConfirm", play.RightClick(900, 500));
		var marker = play.Objects("Marker").Single(m => m.Name == "Marker");
		Assert.Equal((659f, 818f), (marker.X, marker.Z));
		play.Do("wait 3");
		var units = play.Objects("Unit 1");
		// Each goal is spread by up to the selection size (2), and a unit stops within its footprint (5).
		Assert.All(units, u => Assert.True(Math.Abs(u.X - 659.5f) <= 7 && Math.Abs(u.Z - 818.2f) <= 7, u.X + "," + u.Z));
		Assert.NotEqual((units[0].X, units[0].Z), (units[1].X, units[1].Z));
		Assert.DoesNotContain(play.Objects("Marker"), m => m.Name == "Marker");
	}

	// ---- attack

	[Fact]
	public void RightClickOnAnEnemyAttacksIt()
	{
		var play = Play.Game();
		// One colonizer walks 30 units east and is handed to the enemy; the other is selected.
		play.LeftClick(640, 360);
		play.RightClick(848, 360);
		play.Do("wait 3");
		play.Console("changeowner Enemy1");
		play.LeftClick(640, 360);
		var enemy = play.Objects("Unit 1").Single(u => u.X > 630);
		Assert.Contains("cursor: Enemy", play.Do(Play.Mouse(enemy.ScreenX, enemy.ScreenY), "frames 2"));
		Assert.Equal(("Enemy", "Enemy Unit"), (play.Text("Owner"), play.Text("BasicTitle")));
		Assert.Contains("sound: AttackConfirm", play.RightClick(enemy.ScreenX, enemy.ScreenY));
		Assert.Contains("color=RGBA(1.000, 0.000, 0.000, 0.500)", play.Screen());
		play.Do("wait 3");
		Assert.All(play.Objects("Unit 1"), u => Assert.True(Math.Abs(u.X - enemy.X) < 5 && Math.Abs(u.Z - enemy.Z) < 5, u.X + "," + u.Z));
	}

	// ---- digest

	[Fact]
	public void RightClickOnADeadUnitDigestsIt()
	{
		var play = Play.Game();
		play.LeftClick(640, 360);
		play.Console("kill");
		play.LeftClick(640, 360);
		Assert.Contains("sound: DigestionConfirm", play.RightClick(640, 360));
		play.Do("wait 5");
		Assert.Equal(2, play.Objects("Unit 1").Count);
		var protein = play.Objects("Protein(Clone)").Single();
		Assert.Equal((625f, 775f), (protein.X, protein.Z));
		play.Do("wait 10", "frames 1");
		Assert.Single(play.Objects("Unit 1"));
		Assert.Equal("Protein", play.Text("ProteinLabel"));
	}

	[Fact]
	public void ADigestingUnitGoesAfterACorpseOutOfReach()
	{
		var play = Play.Game();
		play.LeftClick(640, 360);
		play.Console("kill");
		play.LeftClick(640, 360);
		play.RightClick(640, 360);
		play.Do("wait 2");
		// The corpse drifts 62 north-east, past the reach of 30 plus both footprints.
		Unit corpse = UnitOwnership.OwnedUnits[Player.Totec].Single(), eater = UnitOwnership.OwnedUnits[Player.Main].Single();
		corpse.transform.position += new UnityEngine.Vector3(50, 0, 37);
		play.Do("wait 4");
		// It walks after it and digests again within reach, rather than eating from afar.
		Assert.True(eater.components.Get<UnitPosition>().Distance(corpse) < 30, eater.transform.position.ToString());
		Assert.True(eater.components.Has<UnitDigestion>());
	}
}
