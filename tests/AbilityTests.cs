using System.Linq;
using Xunit;

// The colonizer cloud, soldier spears, fission and morph, cast from the ability bar.
public class AbilityTests
{
	const string Clear = "color=RGBA(0.000, 0.000, 0.000, 0.000)";

	// The two colonizers, selected in build mode, go to the nearest pocket of the chemical and feed.
	static Play Feed(int seed, string chemical, float seconds, Play play = null)
	{
		if (play == null) play = Play.Game(seed);
		Steps.Reach(play, chemical);
		play.Do("wait " + seconds);
		return play;
	}

	// One of the two colonizers standing together is handed to a neutral enemy; the other is selected.
	static void OneTurnsEnemy(Play play)
	{
		var unit = play.Objects("Unit 1")[0];
		play.LeftClick(unit.ScreenX, unit.ScreenY);
		play.Console("changeowner Enemy2");
		Steps.SelectAll(play);
		Assert.Equal("1", play.Text("ColonizerCount"));
	}

	[Fact]
	public void CloudHurtsEnemiesInsideThenShrinksAndGoesAfterTheCast()
	{
		var play = Feed(1, "Glucose", 8);
		OneTurnsEnemy(play);
		play.Do("frames 20");
		Assert.Equal(2, Steps.Red(play));
		play.Do("click AbilityToggle");
		Steps.Hover(play);
		int nutrients = Steps.Read(play, "NutrientAmount");
		Assert.Contains("sound: AbilityConfirm", play.Do("key Space", "frames 1"));
		Assert.Single(play.Objects("ColonizerCloud"));
		// The cast costs 2; the panel may still lag one feed (4) behind the store.
		Assert.Contains(Steps.Read(play, "NutrientAmount") - nutrients, new[] { -2, 2 });

		// 2 damage a second kills the 20 HP colonizer inside; its box turns into a corpse's.
		play.Do("wait 8");
		Assert.Equal(2, Steps.Red(play));
		play.Do("wait 4");
		Assert.Equal(0, Steps.Red(play));
		Assert.Contains(Clear, play.Screen());

		// A move ends the cast: the unfed cloud shrinks, then goes.
		var unit = play.Objects("Unit 1")[0];
		Steps.SendTo(play, unit.X + 60, unit.Z);
		play.Do("wait 8");
		Assert.Single(play.Objects("ColonizerCloud"));
		play.Do("wait 15");
		Assert.Empty(play.Objects("ColonizerCloud"));
	}

	[Fact]
	public void SpearsGrowArmNearAnEnemyStrikeAndDissolve()
	{
		var play = Feed(4, "Sulphur", 22, Feed(4, "Glucose", 7));
		OneTurnsEnemy(play);
		play.Do("click SoldierMorphAbility", "wait 11");
		Assert.Equal("1", play.Text("SoldierCount"));

		Assert.Contains("sound: AbilityConfirm", play.Do("click AbilityToggle", "key Space"));
		int spears = play.Objects("SoldierSpear").Count;
		Assert.InRange(spears, 2, 9);
		play.Do("wait 7");

		// Off and back onto the enemy: the armed spears strike and push it.
		var enemy = play.Objects("Unit 1").Single();
		Steps.SendTo(play, enemy.X + 60, enemy.Z);
		play.Do("wait 8");
		Steps.SendTo(play, enemy.X, enemy.Z);
		play.Do("wait 6");
		var pushed = play.Objects("Unit 1")[0];
		Assert.True(Steps.Distance(enemy, pushed) > 5);
		Assert.Equal(spears, play.Objects("SoldierSpear").Count);
		play.Do("wait 8");
		Assert.True(play.Objects("SoldierSpear").Count < spears);
	}

	[Fact]
	public void FissionSplitsTheStoresAndTheTwinJoinsTheSelection()
	{
		var play = Feed(3, "Glucose", 25);
		Steps.Hover(play);
		int stores = Steps.Read(play, "NutrientAmount");
		Assert.True(stores >= 80);
		Assert.Contains("sound: AbilityConfirm", play.Do("key Space"));
		Assert.Empty(play.Objects("Colonizer(Clone)"));
		play.Do("frames 3");
		Assert.Single(play.Objects("Colonizer(Clone)"));
		Assert.Equal("2", play.Text("ColonizerCount"));

		// After the mitosis clip: three colonizers selected, the twins pushed apart.
		play.Do("wait 2");
		Assert.Equal("3", play.Text("ColonizerCount"));
		play.Do("wait 1");
		var twin = play.Objects("Colonizer(Clone)")[0];
		Assert.True(play.Objects("Unit 1").Min(u => Steps.Distance(u, twin)) > 10);
		play.Do(Play.Mouse(twin.ScreenX, twin.ScreenY), "frames 2");
		Assert.InRange(Steps.Read(play, "NutrientAmount"), (stores - 80) / 2, (stores - 80) / 2 + 16);
	}

	[Fact]
	public void MorphFadesColonizersIntoSoldiersForSulphurAndTheSelectionFollows()
	{
		var play = Feed(4, "Sulphur", 22);
		Steps.Hover(play);
		int sulphur = Steps.Read(play, "Mutagen1Amount");
		Assert.True(sulphur >= 50);
		Assert.Contains("sound: AbilityConfirm", play.Do("click SoldierMorphAbility"));
		Assert.Equal("1", play.Text("ColonizerCount"));
		Assert.Equal("1", play.Text("SoldierCount"));
		Assert.Contains("sound: AbilityConfirm", play.Do("click SoldierMorphAbility"));
		Assert.Equal("2", play.Text("SoldierCount"));
		Assert.Equal(2, play.Objects("Soldier(Clone)").Count);

		// Ten seconds later the colonizers are gone; each soldier has paid 50 sulphur.
		play.Do("wait 9");
		Assert.Equal(2, play.Objects("Unit 1").Count);
		play.Do("wait 1.5");
		Assert.Empty(play.Objects("Unit 1"));
		Steps.Hover(play, "Soldier(Clone)");
		Assert.Equal("Soldier", play.Text("UnitName"));
		Assert.InRange(Steps.Read(play, "Mutagen1Amount"), sulphur - 50, sulphur - 50 + 8);
	}
}
