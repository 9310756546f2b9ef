/*
 * Damages the unit once per second while its assigned grid cell carries an "Alcohol" property.
 */
using UnityEngine;

public class UnitDamageRegion2 : Component {
		
		string gridID;
		const float maxTimer = 1.0f;
		float currentTimer = 0f;
		
		public void SetGrid(string gridID) {
				this.gridID = gridID;
		}

		void Update() {
				if(gridID == null) {
						return;
				}
				currentTimer += Time.deltaTime;
				// The timer resets to zero. Resistance scales the base damage of 2, rounded up.
				if(currentTimer >= maxTimer) {
						currentTimer = 0f;
						if(Theme.chempocket50.HasProperty(gridID, "Alcohol")) {
								components.Get<UnitHealth>().Damage(Mathf.CeilToInt(2 * (1 - components.Get<UnitStats>().Damage2Resitance)));
						}
				}
		}
}
