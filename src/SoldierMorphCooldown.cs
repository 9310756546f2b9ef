/*
 * Soldier morph cooldown; Awake passes 30 to SetTime, and the morph ability adds it on every cast.
 */
using UnityEngine;

public class SoldierMorphCooldown : AbilityCooldown {

	public void Awake () {
		this.SetTime (30);
	}
}
