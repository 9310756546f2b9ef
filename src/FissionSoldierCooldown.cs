/*
 * Soldier fission cooldown; Awake passes 30 to SetTime, and UnitFission adds it when a split
 * finishes.
 */
using UnityEngine;

public class FissionSoldierCooldown : AbilityCooldown {
	public void Awake () {
		this.SetTime (30);
	}
}
