/*
 * Cooldown for the cloud ability, set to three seconds on waking.
 */
using UnityEngine;


public class ColonizerCloudCooldown : AbilityCooldown
{
	public void Awake()
	{
		SetTime(3f);
	}
}
