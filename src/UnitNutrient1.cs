using UnityEngine;
using UnitSampleGameScripts;

/// <summary>
/// While the unit is idle, drains Glucose from its cell into the nutrient inventory once a second.
/// </summary>
public class UnitNutrient1 : UnitAbsorb<Nutrient1Particle>
{
	protected override string Chemical { get { return "Glucose"; } }

	protected override void AddToStore(UnitStats stats, int amount)
	{
		stats.NutrientInventory += amount;
	}

	protected override ParticleSystem AbsorbParticles()
	{
		if (components.Get<Unit>().type == Unit.UnitType.Colonizer) return components.Get<Colonizer>().absorbNutrient1ParticleSystem;
		if (components.Get<Unit>().type == Unit.UnitType.Soldier) return components.Get<Soldier>().absorbNutrient1ParticleSystem;
		return null;
	}
}
