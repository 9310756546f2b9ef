using UnityEngine;
using UnitSampleGameScripts;

/// <summary>
/// While the unit is idle, drains Magnesium from its cell into the Mutagen3 inventory once a second.
/// </summary>
public class UnitMutagen3 : UnitAbsorb<Mutagen3Particle>
{
	protected override string Chemical { get { return "Magnesium"; } }

	protected override void AddToStore(UnitStats stats, int amount)
	{
		stats.Mutagen3Inventory += amount;
	}

	protected override ParticleSystem AbsorbParticles()
	{
		if (components.Get<Unit>().type == Unit.UnitType.Colonizer) return components.Get<Colonizer>().absorbMutation3ParticleSystem;
		if (components.Get<Unit>().type == Unit.UnitType.Soldier) return components.Get<Soldier>().absorbMutation3ParticleSystem;
		return null;
	}
}
