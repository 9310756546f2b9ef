using System;
using System.Linq;
using Xunit;

// Hover, the ability bar, the FPS display and the leftover test script.
public class InterfaceTests
{
	// ---- hover

	[Fact]
	public void HoverShowsOwnWorldAndDeadUnitsWithTheirCursor()
	{
		// Seed 25: a blood cell lies within sight of the start.
		var play = Play.Game(25);
		play.Do(Play.Mouse(640, 360), "frames 2");
		Assert.Equal(("Colonizer", "HP: 20 / 20", "0 Nutrients"), (play.Text("UnitName"), play.Text("HPDetails"), play.Text("NutrientAmount")));
		Assert.Equal("Colonizer", play.Text("BasicTitle"));
		Assert.Null(play.Text("Owner"));

		var cell = play.Objects("BloodCell(Clone)").Single(c => c.ScreenX > 0 && c.ScreenX < 1280 && c.ScreenY > 0 && c.ScreenY < 720);
		Assert.Contains("cursor: World", play.Do(Play.Mouse(cell.ScreenX, cell.ScreenY), "frames 2"));
		Assert.Equal(("BloodCell", "Resource", "Cell"), (play.Text("UnitName"), play.Text("Owner"), play.Text("BasicTitle")));
		Assert.Null(play.Text("HPDetails"));

		// One colonizer dies; the other walks off its corpse.
		play.LeftClick(640, 360);
		play.Console("kill");
		play.LeftClick(640, 360);
		play.RightClick(848, 360);
		play.Do("wait 3");
		Assert.Contains("cursor: Digest", play.Do(Play.Mouse(640, 360), "frames 2"));
		Assert.Equal(("Colonizer", "Dead", "Dead Unit"), (play.Text("UnitName"), play.Text("Owner"), play.Text("BasicTitle")));

		// Zoomed out, the pointer goes into the fog and comes back: the panel shows the unit again.
		play.Do("scroll -5", "frames 5", "scroll -5", "frames 5", Play.Mouse(20, 700), "frames 2");
		Assert.Null(play.Text("UnitName"));
		Assert.Null(play.Text("TemperatureLabel"));
		play.Do(Play.Mouse(640, 360), "frames 2");
		Assert.Equal(("Colonizer", "Dead"), (play.Text("UnitName"), play.Text("Owner")));
	}

	[Fact]
	public void HoverShowsChemicalsTemperatureAndPosition()
	{
		var play = Play.Game();
		play.SelectBoth();
		// Both walk towards world (500, 650) and the camera goes there; a glucose cell is at
		// (475, 675) and a hot cell at (475, 625), both within the units' sight after 7 seconds.
		play.Minimap(500, 650, 1);
		play.Minimap(500, 650, 0);
		play.Do("wait 7", Play.Mouse(467, 533), "frames 2");
		Assert.Equal(("Glucose", "Glucose", "70°"), (play.Text("GlucoseLabel"), play.Text("BasicTitle"), play.Text("TemperatureLabel")));
		Assert.Null(play.Text("ArsenicLabel"));
		Assert.Equal("x:475 y:674", play.Text("PositionLabel"));
		play.Do(Play.Mouse(467, 187), "frames 2");
		Assert.Null(play.Text("GlucoseLabel"));
		Assert.Null(play.Text("BasicTitle"));
		Assert.Equal("74°", play.Text("TemperatureLabel"));
		Assert.Equal("x:475 y:625", play.Text("PositionLabel"));
	}

	// ---- ability bar

	/// <summary>Both colonizers selected in ability mode take glucose for about three seconds, then
	/// walk back into the chemical-free start area so that their stores stay put; the mouse is left
	/// on them.</summary>
	static void Feed(Play play)
	{
		play.SelectBoth();
		play.Do("click AbilityToggle");
		play.Minimap(475, 775, 1);
		play.Do("wait 10");
		play.Minimap(600, 775, 1);
		play.Do("wait 5");
		var unit = play.Objects("Unit 1")[0];
		play.Do(Play.Mouse(unit.ScreenX, unit.ScreenY), "frames 2");
	}

	static bool Shown(Play play, string name) => play.Image(name) != null;

	static string ShiftKey(Play play, string key) => play.Do("hold LeftShift", "key " + key, "release LeftShift");

	[Fact]
	public void AbilityBarFollowsSelectionAndModeAndCasts()
	{
		var play = Play.Game();
		play.SelectBoth();
		// Build mode: fission and morph, neither affordable; the first is picked.
		Assert.True(Shown(play, "FissionColonizerAbilityHighlight"));
		Assert.Equal(1f, play.Image("SoldierMorphAbilityBlackout")[4]);
		Assert.False(Shown(play, "ColonizerCloudAbility"));
		Assert.Contains("sound: Error", play.Do("key Space"));
		play.Do("key Tab");
		Assert.True(Shown(play, "SoldierMorphAbilityHighlight"));
		Assert.False(Shown(play, "FissionColonizerAbilityHighlight"));
		// The next Tab passes the hidden buttons after it and wraps round to the first shown.
		play.Do("key Tab");
		Assert.True(Shown(play, "FissionColonizerAbilityHighlight"));

		ShiftKey(play, "Tab");
		Assert.Contains("Toggle AbilityToggle on", play.Screen());
		Assert.True(Shown(play, "ColonizerCloudAbilityHighlight"));
		Assert.False(Shown(play, "FissionColonizerAbility"));
		play.Do("enter ColonizerCloudAbility");
		Assert.Equal("2", play.Text("ColonizingEnzymeAmount"));
		play.Do("exit ColonizerCloudAbility", "click BuildToggle");
		Assert.True(Shown(play, "FissionColonizerAbility"));

		Feed(play);
		Func<float> stores = () => UnitOwnership.OwnedUnits[Player.Main].Sum(u => u.components.Get<UnitStats>().NutrientInventory);
		float before = stores();
		Assert.Equal("2", play.Text("ColonizerCloudAbilityAmount"));
		Assert.Equal(0f, play.Image("ColonizerCloudAbilityBlackout")[4]);
		Assert.Contains("sound: AbilityConfirm", play.Do("key Space"));
		Assert.Equal("", play.Text("ColonizerCloudAbilityAmount"));
		Assert.Contains("sound: AbilityConfirm", ShiftKey(play, "Space"));
		Assert.Equal(1f, play.Image("ColonizerCloudAbilityBlackout")[4]);
		// Each cloud is paid for, the one cast on all too.
		Assert.Equal(before - 4, stores());
		Assert.Contains("sound: Error", play.Do("click ColonizerCloudAbility"));
		// The highlight's flash after a cast ends with the highlight shown again.
		play.Do("frames 5");
		Assert.Contains("Image ColonizerCloudAbilityHighlight sprite=AbilityHighlight color=RGBA(1.000, 1.000, 1.000, 1.000)", play.Screen());
	}

	[Fact]
	public void ANewGameStartsInBuildMode()
	{
		var play = Play.Game();
		ShiftKey(play, "Tab");
		play.Do("click MenuButton", "click PauseSurrenderButton", "frames 2", "click StartButton", "frames 3");
		play.SelectBoth();
		string screen = play.Screen();
		Assert.Contains("Toggle BuildToggle on", screen);
		Assert.Contains("Image FissionColonizerAbility ", screen);
		Assert.DoesNotContain("Image ColonizerCloudAbility ", screen);
	}

	[Fact]
	public void CloudButtonShowsItsCooldownAfterTheCast()
	{
		var play = Play.Game();
		Feed(play);
		ShiftKey(play, "Space");
		// A move order ends both casts; for three seconds neither may cast again.
		play.RightClick(900, 600);
		play.Do("frames 15");
		Assert.Equal("", play.Text("ColonizerCloudAbilityAmount"));
		Assert.InRange(play.Image("ColonizerCloudAbilityBlackout")[4], 0.1f, 0.95f);
		Assert.Contains("sound: Error", play.Do("key Space"));
	}

	// ---- FPS display and the leftover test script

	[Fact]
	public void FpsShowsAndALeftClickLogsTheCanvasScale()
	{
		var play = Play.Game();
		play.Do("frames 30");
		Assert.Matches(@"^FPS: (29|30) \(33\.3ms\)$", play.Text("FpsDisplay"));
		Assert.Contains("log: 1", play.LeftClick(400, 200));
	}
}
