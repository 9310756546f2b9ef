using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Absorbing, damage regions, temperature, health and death, enemy AI and fog of war played through
// the host, then the rules they rest on: temperature bands, owner lists with win and lose, and the
// theme's amounts.
public class GameRuleTests
{
	[Fact]
	public void IdleUnitsTakeGlucoseUntilTheCellRunsDry()
	{
		var play = Play.Game(1);
		Steps.Reach(play, "Glucose");
		play.Do("wait 7");
		Steps.Hover(play);
		int before = Steps.Read(play, "NutrientAmount");
		Assert.True(before > 0);
		play.Do("wait 2");
		Assert.Equal(before + 8, Steps.Read(play, "NutrientAmount"));
		Assert.Contains("Text GlucoseLabel", play.Screen());

		// Two units drain this pocket's cell: then the label goes and the stores stop growing.
		play.Do("wait 20");
		int full = Steps.Read(play, "NutrientAmount");
		Assert.DoesNotContain("Text GlucoseLabel", play.Screen());
		play.Do("wait 2");
		Assert.Equal(full, Steps.Read(play, "NutrientAmount"));
	}

	[Fact]
	public void ArsenicHurtsUnitsEverySecond()
	{
		var play = Play.Game(3);
		Steps.Reach(play, "Arsenic");
		play.Do("wait 7");
		Assert.Contains("Text ArsenicLabel", Steps.Hover(play));
		int hp = Steps.Read(play, "HPDetails");
		Assert.InRange(hp, 1, 19);
		play.Do("wait 2");
		Assert.Equal(hp - 4, Steps.Read(play, "HPDetails"));
	}

	[Fact]
	public void AHotCellGivesItsBuffAndHurtsEverySecond()
	{
		var play = Play.Game(1);
		Steps.Reach(play, "HotRegion");
		play.Do("wait 8");
		// Level 70 plus the cell's 19 is hot: 3 a second.
		Assert.Contains("Text TemperatureLabel \"89°\"", Steps.Hover(play));
		int hp = Steps.Read(play, "HPDetails");
		Assert.InRange(hp, 1, 19);
		play.Do("wait 2");
		Assert.Equal(hp - 6, Steps.Read(play, "HPDetails"));
	}

	[Fact]
	public void TheDeadBecomeCorpsesAndTheEndScreensFollowTheLastDeaths()
	{
		var play = Play.Game(1);
		// One colonizer steps aside, the other is killed where it stood.
		play.LeftClick(640, 360);
		Assert.Contains("sound: MoveConfirm", play.RightClick(700, 360));
		play.Do("wait 3");
		play.LeftClick(640, 360);
		play.Console("damage");
		play.Do("mouse 900 600", "frames 10", "mouse 640 360", "frames 2");
		Assert.Equal("Dead", play.Text("Owner"));
		Assert.Contains("cursor: Digest", play.Out.ToString());
		Assert.DoesNotContain("You lose!", play.Screen());
		Assert.Contains("100%", play.Text("HealthAmount"));

		play.Console("kill enemy");
		play.Do("frames 3");
		Assert.Equal("<color=#ff0000>0%</color>", play.Text("PathogenAmount"));
		Assert.Contains("Text WinTitle \"You win!\"", play.Screen());

		// Every blood cell dies too: the host's health falls to nothing; the win screen stays.
		play.Console("kill all");
		play.Do("frames 3");
		Assert.Equal("<color=#ff0000>0%</color>", play.Text("HealthAmount"));
		Assert.DoesNotContain("You lose!", play.Screen());
	}

	[Fact]
	public void EnemiesCastCloudsAndSoldiersChaseThenGiveUpFarAway()
	{
		var play = Play.Game(1);
		var start = play.Objects("Unit 1")[0];
		var before = play.Objects("Unit 4");
		var near = before.OrderBy(e => Steps.Distance(e, start)).First();
		Steps.SelectAll(play);
		Steps.SendTo(play, near.X + 30, near.Z + 20);
		Steps.LookAt(play, near.X + 30, near.Z + 20);
		Assert.Empty(play.Objects("ColonizerCloud"));
		play.Do("wait 12");
		Assert.NotEmpty(play.Objects("ColonizerCloud"));

		// A soldier of the group nearby has come after the units.
		var after = play.Objects("Unit 4");
		int chaser = Enumerable.Range(0, after.Count).OrderByDescending(i => Steps.Distance(before[i], after[i])).First();
		Assert.True(Steps.Distance(before[chaser], after[chaser]) > 20);

		// The units run off: it follows for a while, then stops once they are past 130.
		Steps.SendTo(play, start.X + 300, start.Z);
		play.Do("wait 20");
		var stopped = play.Objects("Unit 4")[chaser];
		Assert.True(stopped.X > after[chaser].X + 50);
		play.Do("wait 2");
		var later = play.Objects("Unit 4")[chaser];
		Assert.Equal(stopped.X, later.X);
		Assert.True(Steps.Distance(later, play.Objects("Unit 1")[0]) > 130);
		// The units it reached have left its reach, so its spears are off again.
		Assert.All(Engine.SceneObjects().Select(g => g.GetComponent<SpearTriggerParent>()).Where(t => t != null), t => Assert.False(t.hasSomeoneInTrigger));
	}

	[Fact]
	public void EnemiesShowOnlyWhileSeenAndFowSwitchesTheFog()
	{
		var play = Play.Game(1);
		Assert.Equal(0, Steps.Red(play));
		// The minimap's sight icon spans the whole circle a unit sees (200 wide: 20 px).
		Assert.Contains(play.Screen().Split('\n'), l => l.StartsWith("Image FowIcon") && l.EndsWith("size=(20.0, 20.0)"));
		var near = play.Objects("Unit 4").OrderBy(e => Steps.Distance(e, play.Objects("Unit 1")[0])).First();
		Steps.SelectAll(play);
		Steps.SendTo(play, near.X + 90, near.Z);
		Steps.LookAt(play, near.X + 90, near.Z);
		play.Do("wait 10");
		Assert.True(Steps.Red(play) >= 2);
		Steps.SendTo(play, near.X + 250, near.Z);
		play.Do("wait 10");
		Assert.Equal(0, Steps.Red(play));

		Assert.Contains(" _Amount=1.00", play.Do("objects FOW"));
		play.Console("fow");
		Assert.Contains(" _Amount=0.30", play.Do("objects FOW"));
		play.Console("fow");
		Assert.Contains(" _Amount=1.00", play.Do("objects FOW"));
	}

	// ---- rules ----

	[Fact]
	public void TemperatureBandsGiveOneBuffAndSwapItWhenTheBandChanges()
	{
		Play.Game();
		Unit unit = UnitOwnership.OwnedUnits[Player.Main][0];
		var bands = new Dictionary<int, Type> {
			{ -20, typeof(UnitTemperatureFreezing) }, { 49, typeof(UnitTemperatureFreezing) },
			{ 50, typeof(UnitTemperatureCold) }, { 59, typeof(UnitTemperatureCold) },
			{ 60, typeof(UnitTemperatureCool) }, { 69, typeof(UnitTemperatureCool) },
			{ 70, null },
			{ 71, typeof(UnitTemperatureWarm) }, { 80, typeof(UnitTemperatureWarm) },
			{ 81, typeof(UnitTemperatureHot) }, { 90, typeof(UnitTemperatureHot) },
			{ 91, typeof(UnitTemperatureBurning) }, { 150, typeof(UnitTemperatureBurning) },
			{ 55, typeof(UnitTemperatureCold) },
		};
		var all = bands.Values.Where(t => t != null).Distinct().ToList();
		foreach (var band in bands) {
			unit.components.Get<UnitTemperature>().SetTemperature(band.Key);
			unit.components.Get<UnitTemperature>().SetTemperature(band.Key);
			foreach (Type buff in all) {
				Assert.True(unit.components.Has(buff) == (buff == band.Value), band.Key + " " + buff.Name);
			}
		}
	}

	[Fact]
	public void OwnerListsHoldEachUnitUnderItsOneOwner()
	{
		var play = Play.Game();
		var lists = UnitOwnership.OwnedUnits;
		Unit mine = lists[Player.Main][0];
		mine.components.Get<UnitOwnership>().SetOwner(Player.Enemy2);
		Assert.DoesNotContain(mine, lists[Player.Main]);
		Assert.Contains(mine, lists[Player.Enemy2]);

		// A blood cell taken from the world lowers the host's count and becomes a corpse.
		Unit cell = lists[Player.World].Last();
		int cells = Theme.ThemeAssets.resourceCellAmountCurrent;
		cell.components.Get<UnitOwnership>().SetOwner(Player.Totec);
		Assert.Equal(cells - 1, Theme.ThemeAssets.resourceCellAmountCurrent);
		Assert.Contains(cell, lists[Player.Totec]);
		// It leaves the world's list and, at its next position update, the world's grids.
		Assert.DoesNotContain(cell, lists[Player.World]);
		play.Do("frames 12");
		Assert.False(UnitPosition.Grids[Player.World][UnitPosition.UnitPositionGridType.NutrientAndTemperature].Contains(cell));
		Assert.True(UnitPosition.Grids[Player.Totec][UnitPosition.UnitPositionGridType.NutrientAndTemperature].Contains(cell));
	}

	[Fact]
	public void WinComesOnlyWithTheLastEnemyDeadAndOnlyTheFirstEndScreenShows()
	{
		var play = Play.Game();
		var lists = UnitOwnership.OwnedUnits;
		Unit[] enemies = lists[Player.Enemy1].ToArray(), mine = lists[Player.Main].ToArray();
		foreach (Unit u in enemies.Skip(2)) u.components.Get<UnitOwnership>().SetOwner(Player.Totec);
		mine[0].components.Get<UnitOwnership>().SetOwner(Player.Totec);
		// The last enemies given away end nothing, nor does the last own unit turning enemy.
		enemies[0].components.Get<UnitOwnership>().SetOwner(Player.Enemy2);
		enemies[1].components.Get<UnitOwnership>().SetOwner(Player.Enemy2);
		mine[1].components.Get<UnitOwnership>().SetOwner(Player.Enemy1);
		play.Do("frames 2");
		Assert.Empty(lists[Player.Main]);
		Assert.DoesNotContain("You win!", play.Screen());
		Assert.DoesNotContain("You lose!", play.Screen());

		mine[1].components.Get<UnitOwnership>().SetOwner(Player.Totec);
		play.Do("frames 2");
		Assert.Contains("You win!", play.Screen());

		// An own unit dying last now shows no second screen.
		enemies[0].components.Get<UnitOwnership>().SetOwner(Player.Main);
		enemies[0].components.Get<UnitOwnership>().SetOwner(Player.Totec);
		play.Do("frames 2");
		Assert.Contains("You win!", play.Screen());
		Assert.DoesNotContain("You lose!", play.Screen());
	}

	[Fact]
	public void LoseComesWithTheLastOwnUnitDead()
	{
		var play = Play.Game();
		var lists = UnitOwnership.OwnedUnits;
		lists[Player.Main][0].components.Get<UnitOwnership>().SetOwner(Player.Totec);
		lists[Player.Enemy1][0].components.Get<UnitOwnership>().SetOwner(Player.Totec);
		play.Do("frames 2");
		Assert.DoesNotContain("You lose!", play.Screen());
		lists[Player.Main].Single().components.Get<UnitOwnership>().SetOwner(Player.Totec);
		play.Do("frames 2");
		Assert.Contains("You lose!", play.Screen());
		play.Console("kill enemy");
		play.Do("frames 3");
		Assert.DoesNotContain("You win!", play.Screen());
	}

	[Fact]
	public void ThemeAmountsFollowSizeResourcesAndHostility()
	{
		Play.Game();
		Theme theme = LevelGenerator.currentTheme;
		// Size, resources, hostility; side; ranges of blood cells, temperature regions, doodad
		// multiplier, predators, nutrient seeds and arsenic seeds.
		var cases = new[] {
			(MapSize.Small, MapResources.Low, MapHostility.None, 1000, new[] { 3, 9, 2, 3 }, 0.4f, 0.5f, new[] { 0, 0, 8, 10, 1, 1 }),
			(MapSize.Medium, MapResources.Medium, MapHostility.Low, 2000, new[] { 12, 29, 2, 5 }, 0.8f, 1.2f, new[] { 3, 7, 15, 24, 1, 3 }),
			(MapSize.Large, MapResources.High, MapHostility.Dangerous, 3000, new[] { 36, 62, 2, 7 }, 1.3f, 1.7f, new[] { 9, 29, 30, 44, 5, 11 }),
		};
		foreach (var (size, resources, hostility, side, amounts, low, high, spawns) in cases) {
			int cellsBefore = Steps.Count("BloodCell(Clone)");
			theme.Generate(size, resources, hostility, 0.5f);
			Assert.Equal(side, theme.levelSize);
			Assert.InRange(theme.resourceCellAmount, amounts[0], amounts[1]);
			Assert.Equal(theme.resourceCellAmount, theme.resourceCellAmountCurrent);
			Assert.Equal(theme.resourceCellAmount, Steps.Count("BloodCell(Clone)") - cellsBefore);
			Assert.InRange(theme.temperatureRegionAmount, amounts[2], amounts[3]);
			Assert.InRange(theme.doodadMultiplier, low, high);
			Assert.InRange(theme.predatorUnitSpawnAmount, spawns[0], spawns[1]);
			Assert.InRange(theme.nutrientRegionAmount, spawns[2], spawns[3]);
			Assert.InRange(theme.damage1RegionAmount, spawns[4], spawns[5]);
		}
	}

}

/// <summary>
/// What a player does to reach a place: select every own unit on screen, send them or the camera
/// there through the minimap (200 pixels at (10, 10) for the 2000-wide level), point at a unit and
/// read the panels.
/// </summary>
static class Steps
{
	public static void SelectAll(Play play)
	{
		play.Do(Play.Mouse(220, 20), "down 0", Play.Mouse(1260, 700), "up 0");
	}

	/// <summary>Sends every own unit on screen to the nearest object named so, and the camera after them.</summary>
	public static Play.Seen Reach(Play play, string filter)
	{
		SelectAll(play);
		var target = Nearest(play, filter);
		SendTo(play, target.X, target.Z);
		LookAt(play, target.X, target.Z);
		return target;
	}

	public static Play.Seen Nearest(Play play, string filter)
	{
		var unit = play.Objects("Unit 1")[0];
		return play.Objects(filter).OrderBy(o => Distance(o, unit)).First();
	}

	public static void SendTo(Play play, float x, float z)
	{
		play.Do(Play.Mouse(10 + x / 10f, 10 + z / 10f), "enter Map", "press Map 1", "lift Map 1", "exit Map");
	}

	public static void LookAt(Play play, float x, float z)
	{
		play.Do(Play.Mouse(10 + x / 10f, 10 + z / 10f), "enter Map", "press Map 0", "lift Map 0", "exit Map", "frames 30");
	}

	/// <summary>Points at the first object named so and returns the screen.</summary>
	public static string Hover(Play play, string filter = "Unit 1")
	{
		var unit = play.Objects(filter)[0];
		play.Do(Play.Mouse(unit.ScreenX, unit.ScreenY), "frames 2");
		return play.Screen();
	}

	/// <summary>The first number in a panel's text, e.g. 20 in "HP: 20 / 20".</summary>
	public static int Read(Play play, string name)
	{
		return int.Parse(Regex.Match(play.Text(name), @"-?\d+").Value);
	}

	/// <summary>Red marks on the screen: an enemy's map icon and its box.</summary>
	public static int Red(Play play)
	{
		return Regex.Matches(play.Screen(), @"color=RGBA\(1\.000, 0\.000, 0\.000,").Count;
	}

	public static int Count(string name)
	{
		return Engine.SceneObjects().Distinct().Count(g => g.name == name);
	}

	public static float Distance(Play.Seen a, Play.Seen b)
	{
		return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Z - b.Z) * (a.Z - b.Z));
	}
}

