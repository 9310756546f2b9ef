using UnityEngine;

/// <summary>
/// While the unit is idle, drains a chemical from its cell into one of its stores once a second, as
/// UnitMutagen2 does with Calcium, and fades the cell's particles as it drains.
/// </summary>
public abstract class UnitAbsorb<TParticle> : Component where TParticle : ChemicalParticle
{
	string gridID;
	const float maxTimer = 1.0f;
	float currentTimer = 0f;

	protected abstract string Chemical { get; }

	protected abstract void AddToStore(UnitStats stats, int amount);

	/// <summary>
	/// The unit's absorb particles for this chemical; null for a unit that has none.
	/// </summary>
	protected abstract ParticleSystem AbsorbParticles();

	public void SetGrid(string gridID)
	{
		this.gridID = gridID;
	}

	void OnDestroy()
	{
		SetEmission(false);
	}

	void Update()
	{
		if (gridID == null) {
			return;
		}
		// As in UnitMutagen2, any cancelable component pauses absorbing, a colonizer cloud included.
		if (components.HasCancelableComponents() || components.Has<UnitDeath>() || components.Has<UnitFission>() || components.Has<UnitBirth>() || components.Has<UnitMorph>() || components.Has<UnitMorphing>()) {
			currentTimer = 0f;
			SetEmission(false);
			return;
		}
		currentTimer += Time.deltaTime;
		if (currentTimer < maxTimer) {
			return;
		}
		currentTimer = 0f;
		if (!Theme.chempocket50.HasProperty(gridID, Chemical)) {
			SetEmission(false);
			return;
		}
		int life = Theme.chempocket50.GetProperty(gridID, Chemical);
		int amount = Mathf.FloorToInt(components.Get<UnitStats>().Metabolism / 5f);
		amount = life >= amount ? amount : life;
		life -= amount;
		AddToStore(components.Get<UnitStats>(), amount);

		// An empty cell loses the chemical, and this component removes itself.
		if (life <= 0) {
			Theme.chempocket50.properties[gridID].Remove(Chemical);
			components.Remove(this);
			SetAlpha(0f);
			SetEmission(false);
			return;
		}
		Theme.chempocket50.SetProperty(gridID, Chemical, life);
		// 1000 of a chemical is drawn as full.
		SetAlpha(life / 1000f);
		SetEmission(true);
	}

	void SetAlpha(float p)
	{
		foreach (TParticle particle in Theme.chempocket50.GetCellContents<TParticle>(gridID)) {
			particle.SetPercentage(p);
		}
	}

	void SetEmission(bool isOn)
	{
		ParticleSystem particles = AbsorbParticles();
		if (particles != null) {
			particles.enableEmission = isOn;
		}
	}
}
