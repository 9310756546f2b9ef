using System;
using System.Linq;
using Xunit;

// Level generation (DemoScenario, BloodTheme).
public class LevelTests
{
	[Fact]
	public void LevelHoldsChemicalsCellsDoodadsWallsAndBothSides()
	{
		// Seed 25: a blood cell lies within sight of the start.
		var play = Play.Game(25);
		var start = play.Objects("Unit 1");
		Assert.Equal(2, start.Count);
		Assert.Equal((start[0].X, start[0].Z), (start[1].X, start[1].Z));
		// The start's 50-unit cell and the two rings of cells around it hold no chemical.
		Func<Play.Seen, bool> away = p => Math.Max(Math.Abs(p.X - start[0].X), Math.Abs(p.Z - start[0].Z)) > 100;

		foreach (string kind in new[] { "Glucose", "Sulphur", "Calcium", "Magnesium", "Arsenic", "Alcohol", "HotRegion", "ColdRegion" }) {
			var pockets = play.Objects(kind + "(Clone)");
			Assert.NotEmpty(pockets);
			Assert.True(pockets.All(away), kind + " at the start");
		}
		foreach (string doodad in new[] { "PlateletDoodad", "BloodCellDoodad", "PlateletAO" }) {
			Assert.NotEmpty(play.Objects(doodad + "(Clone)"));
		}
		Assert.Contains(play.Objects("BloodCellDoodad(Clone)"), d => d.Y < 0);
		Assert.Contains(play.Objects("PlateletDoodad(Clone)"), d => d.Y >= 50);
		Assert.Equal((2000f, 0f, 0f, 2000f), (play.Objects("Top").Single().Z, play.Objects("Bottom").Single().Z, play.Objects("Left").Single().X, play.Objects("Right").Single().X));

		// 15 enemy groups of 1 to 6 units, soldiers among them, away from the start.
		var enemies = play.Objects("Unit 4");
		Assert.InRange(enemies.Count, 15, 90);
		Assert.NotEmpty(play.Objects("BarbReach"));
		Assert.True(enemies.All(away));

		// Blood cells belong to the world: the one in sight shows orange on the minimap.
		Assert.NotEmpty(play.Objects("BloodCell(Clone)"));
		play.Do("frames 30");
		Assert.Contains("Image UnitIcon(Clone) sprite=UnitIcon color=RGBA(1.000, 0.670, 0.150, 1.000)", play.Screen());
	}
}
