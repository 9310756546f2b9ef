/*
 * Damages the unit once per second while its assigned grid cell carries an "Arsenic" property.
 */
using UnityEngine;

public class UnitDamageRegion1 : Component {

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
				// The timer resets to zero and drops any leftover time. With zero resistance, a
				// tick deals 2 damage.
				if(currentTimer >= maxTimer) {
						currentTimer = 0f;
						if(Theme.chempocket50.HasProperty(gridID, "Arsenic")) {
						components.Get<UnitHealth>().Damage(Mathf.CeilToInt(2 * (1 - components.Get<UnitStats>().Damage1Resitance)));
						}
				}
		}

}
