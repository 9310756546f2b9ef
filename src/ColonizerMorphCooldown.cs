/*
 * Colonizer morph cooldown; Awake passes 30 to SetTime, and the morph ability adds it when a morph
 * is cast.
 */
using UnityEngine;

public class ColonizerMorphCooldown : AbilityCooldown {

	public void Awake () {
		this.SetTime (30);
	}
}
