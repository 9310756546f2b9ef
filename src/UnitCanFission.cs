/*
 * Holds a unit's fission nutrient cost, worked out in Start from UnitStats, and records the latest
 * cost for each type in static fields.
 */
using UnityEngine;

public class UnitCanFission : Component {
	public static int lastCostColonizer;
	public static int lastCostSoldier;

	public int cost = int.MaxValue;

	public void Start () {
		cost = Mathf.CeilToInt (this.components.Get<UnitStats> ().FissionCost);
		// Rounds up with a floor of 1: FissionCost 12.2 gives 13, and 0 gives 1. Until Start runs,
		// cost is int.MaxValue, so cost checks fail.
		if (cost <= 0) { cost = 1; }

		// Any type other than Colonizer writes lastCostSoldier.
		if (components.Get<Unit> ().type == Unit.UnitType.Colonizer) {
			lastCostColonizer = cost;
		} else {
			lastCostSoldier = cost;
		}
	}
}
