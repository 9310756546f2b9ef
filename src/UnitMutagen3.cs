/*
 * Absorbs Magnesium for a unit standing in a grid cell, and does nothing until SetGrid names that
 * cell. Each tick reads and rewrites the cell's Magnesium in the shared Theme.chempocket50 grid
 * and adds what it took to the unit's Mutagen3Inventory. It then fades the cell's Mutagen3
 * particles through SetAlpha. For colonizers and soldiers it turns the absorb particle emission on
 * while draining and off otherwise.
 */
using UnityEngine;
using UnitSampleGameScripts;

/// <summary>
/// While the unit is idle, drains Magnesium from its cell into the Mutagen3 inventory once a second.
/// </summary>
public class UnitMutagen3 : Component {

		/// <summary>
		/// Key of the cell in Theme.chempocket50; it stays null until SetGrid is called, which
		/// keeps Update idle.
		/// </summary>
		string gridID;
		const float maxTimer = 1.0f;
		float currentTimer = 0f;

		public void SetGrid(string gridID) {
				this.gridID = gridID;
		}

		void OnDestroy() {
				if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
						components.Get<Colonizer>().absorbMutation3ParticleSystem.enableEmission = false;
				}
				else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
						components.Get<Soldier>().absorbMutation3ParticleSystem.enableEmission = false;
				}
		}

		void Update() {
				if(gridID == null) {
						return;
				}
				// Any cancelable component pauses absorbing, a colonizer cloud
				// included.
				if(components.HasCancelableComponents() || components.Has<UnitDeath>() || components.Has<UnitFission>() || components.Has<UnitBirth>() || components.Has<UnitMorph>() || components.Has<UnitMorphing>()) {
						// Resetting here means a full second must pass again after the unit goes
						// idle before the next drain.
						currentTimer = 0f;

						if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
								components.Get<Colonizer>().absorbMutation3ParticleSystem.enableEmission = false;
						}
						else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
								components.Get<Soldier>().absorbMutation3ParticleSystem.enableEmission = false;
						}
						return;
				}
				currentTimer += Time.deltaTime;
				if(currentTimer >= maxTimer) {
						// The timer goes back to zero instead of dropping by maxTimer, so the part
						// of the frame past one second is lost.
						currentTimer = 0f;
						if(Theme.chempocket50.HasProperty(gridID, "Magnesium")) {
								int life = Theme.chempocket50.GetProperty(gridID, "Magnesium");
								// A Metabolism of 23 gives floor(23 / 5) = 4 a tick, and a
								// Metabolism below 5 gives 0, so nothing is drained.
								int amount = Mathf.FloorToInt(components.Get<UnitStats>().Metabolism / 5f);

								// The take is capped at what the cell holds: with 3 Magnesium left
								// and an amount of 4, it takes 3 and leaves 0.
								amount = life >= amount ? amount : life;
								
								life -= amount;

								components.Get<UnitStats>().Mutagen3Inventory += amount;

								// An empty cell loses its Magnesium property, and this component
								// removes itself.
								if(life <= 0) {
										// Returning after this removal keeps the SetProperty below
										// from writing the key back as 0.
										Theme.chempocket50.properties[gridID].Remove("Magnesium");
										components.Remove<UnitMutagen3>();
										SetAlpha(gridID, 0f);
										
										if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
												components.Get<Colonizer>().absorbMutation3ParticleSystem.enableEmission = false;
										}
										else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
												components.Get<Soldier>().absorbMutation3ParticleSystem.enableEmission = false;
										}
										return;
								}
								Theme.chempocket50.SetProperty(gridID, "Magnesium", life);
								SetAlpha(gridID, (life / 1000f));
								
								if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
										components.Get<Colonizer>().absorbMutation3ParticleSystem.enableEmission = true;
								}
								else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
										components.Get<Soldier>().absorbMutation3ParticleSystem.enableEmission = true;
								}
						}
						else if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
								// The cell has no Magnesium property, so emission goes off, but
								// the component stays and checks again each second.
								components.Get<Colonizer>().absorbMutation3ParticleSystem.enableEmission = false;
						}
						else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
								components.Get<Soldier>().absorbMutation3ParticleSystem.enableEmission = false;
						}
				}
		}

		/// <summary>
		/// Sets the fill of every Mutagen3 particle in the cell to p, with 1000 Magnesium drawn as
		/// full.
		/// </summary>
		public void SetAlpha(string gridID, float p) {
		Mutagen3Particle[] regions = Theme.chempocket50.GetCellContents<Mutagen3Particle>(gridID);
		for(int i = 0; i < regions.Length; i++) {
			regions[i].SetPercentage(p);
		}
	}
}
