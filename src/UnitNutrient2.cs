using UnityEngine;
using UnitSampleGameScripts;

/// <summary>
/// While the unit is idle, drains Protein from its cell into the nutrient inventory once a second.
/// </summary>
public class UnitNutrient2 : UnitAbsorb<Nutrient2Particle>
{
	protected override string Chemical { get { return "Protein"; } }

	protected override void AddToStore(UnitStats stats, int amount)
	{
		stats.NutrientInventory += amount;
	}

	protected override ParticleSystem AbsorbParticles()
	{
		if (components.Get<Unit>().type == Unit.UnitType.Colonizer) return components.Get<Colonizer>().absorbNutrient2ParticleSystem;
		if (components.Get<Unit>().type == Unit.UnitType.Soldier) return components.Get<Soldier>().absorbNutrient2ParticleSystem;
		return null;
	}
}
