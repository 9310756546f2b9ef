/*
 * Drains "Sulphur" from the unit's grid cell into Mutagen1Inventory once per second while the unit
 * stays idle. The cell's Mutagen1Particle fades to match what is left. The colonizer or soldier
 * absorb particles show while draining. When the cell runs dry, the property and this component
 * are removed.
 */
using UnityEngine;
using UnitSampleGameScripts;

public class UnitMutagen1 : Component {

		string gridID;
		const float maxTimer = 1.0f;
		float currentTimer = 0f;

		public void SetGrid(string gridID) {
				this.gridID = gridID;
		}

		void OnDestroy() {
				// Only Colonizer and Soldier units have absorb particles, so other types are
				// skipped. Turning emission off here keeps it from outliving the component.
				if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
						components.Get<Colonizer>().absorbMutation1ParticleSystem.enableEmission = false;
				}
				else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
						components.Get<Soldier>().absorbMutation1ParticleSystem.enableEmission = false;
				}
		}

		void Update() {
				if(gridID == null) {
						return;
				}
				// && binds tighter than ||. Cancelable components pause only when no
				// ColonizerCloud is present, while death, fission, birth, morphing or movement
				// each pause on their own.
				if(components.HasCancelableComponents() && !components.Has<ColonizerCloud>() || components.Has<UnitDeath>() || components.Has<UnitFission>() || components.Has<UnitBirth>() || components.Has<UnitMorph>() || components.Has<UnitMorphing>() || components.Has<UnitMovement>()) {
						// Resetting the timer means a full uninterrupted second is needed before a
						// drain.
						currentTimer = 0f;
						
						if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
								components.Get<Colonizer>().absorbMutation1ParticleSystem.enableEmission = false;
						}
						else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
								components.Get<Soldier>().absorbMutation1ParticleSystem.enableEmission = false;
						}
						return;
				}
				currentTimer += Time.deltaTime;
				if(currentTimer >= maxTimer) {
						currentTimer = 0f;
						if(Theme.chempocket50.HasProperty(gridID, "Sulphur")) {
								int life = Theme.chempocket50.GetProperty(gridID, "Sulphur");
								// Metabolism 23 gives 4 per tick. The amount is capped at what is
								// left, so a cell holding 3 yields 3 and then empties.
								int amount = Mathf.FloorToInt(components.Get<UnitStats>().Metabolism / 5f);
		
								amount = life >= amount ? amount : life;

								life -= amount;

								components.Get<UnitStats>().Mutagen1Inventory += amount;
								
								// An empty cell loses its Sulphur entry, and the unit stops
								// absorbing.
								if(life <= 0) {
										Theme.chempocket50.properties[gridID].Remove("Sulphur");
										components.Remove<UnitMutagen1>();
										SetAlpha(gridID, 0f);
										
										if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
												components.Get<Colonizer>().absorbMutation1ParticleSystem.enableEmission = false;
										}
										else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
												components.Get<Soldier>().absorbMutation1ParticleSystem.enableEmission = false;
										}

										return;
								}
								Theme.chempocket50.SetProperty(gridID, "Sulphur", life);
								// A cell holding 400 sets the particle to 0.4.
								SetAlpha(gridID, (life / 1000f));
								
								if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
										components.Get<Colonizer>().absorbMutation1ParticleSystem.enableEmission = true;
								}
								else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
										components.Get<Soldier>().absorbMutation1ParticleSystem.enableEmission = true;
								}
						}
						else {
								// A cell without Sulphur keeps the component but hides the
								// particles.
								if(components.Get<Unit>().type == Unit.UnitType.Colonizer) {
										components.Get<Colonizer>().absorbMutation1ParticleSystem.enableEmission = false;
								}
								else if(components.Get<Unit>().type == Unit.UnitType.Soldier) {
										components.Get<Soldier>().absorbMutation1ParticleSystem.enableEmission = false;
								}

						}

				}
		}

		public void SetAlpha(string gridID, float p) {
		Mutagen1Particle[] myceliumEnergyRegions = Theme.chempocket50.GetCellContents<Mutagen1Particle>(gridID);
		for(int i = 0; i < myceliumEnergyRegions.Length; i++) {
			myceliumEnergyRegions[i].SetPercentage(p);
		}
	}
}
