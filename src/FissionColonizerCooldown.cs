/*
 * Cooldown for the fission ability, set to thirty seconds on waking.
 */
using UnityEngine;


public class FissionColonizerCooldown : AbilityCooldown
{
	public void Awake()
	{
		SetTime(30f);
	}
}
