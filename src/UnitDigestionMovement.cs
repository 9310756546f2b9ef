/*
 * Follows a digestion target and hands over to UnitDigestion and UnitTurnTowards once within 20
 * plus both footprints.
 */
using UnityEngine;

public class UnitDigestionMovement : Component {

		public Unit target;
		UnitPosition pos;

		int closeDistance = 20;

		public void SetTarget(Unit target) {
				this.target = target;
		}

		void Start() {
				pos = components.Get<UnitPosition>();
		}

		void LateUpdate () {
				if(target == null) return;
				// All cancelable components are cancelled before the digestion components are
				// added, which also ends this component's own movement.
				if(pos.Distance(target) < closeDistance + target.footprint + components.Get<Unit>().footprint) {
						components.Cancel();
						components.AddCancelable<UnitDigestion>();
						components.Get<UnitDigestion>().SetTarget(target);
						components.AddCancelable<UnitTurnTowards>();
						components.Get<UnitTurnTowards>().SetTarget(target);
				}
		}
}
