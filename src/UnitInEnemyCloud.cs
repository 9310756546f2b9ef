/*
 * Marks a unit inside enemy clouds, holding each cloud once, and damages the unit roughly once per
 * second.
 */
using UnityEngine;

using System.Collections.Generic;

public class UnitInEnemyCloud : Component
{
	public float curTime;

	public List<ColonizerCloudObject> clouds = new List<ColonizerCloudObject>();

	public float maxTime = 1f;

	public void AddCloud(ColonizerCloudObject cloud)
	{
		if (!clouds.Contains(cloud)) { clouds.Add(cloud); }
	}

	public void RemoveCloud(ColonizerCloudObject cloud)
	{
		clouds.Remove(cloud);
	}

	void Update()
	{
		curTime += Time.deltaTime;
		if (curTime > maxTime)
		{
			curTime = 0;
			// Only the strongest cloud counts, so overlapping clouds don't add up.
			float maxDamage = 0f;
			for (int c = 0; c < clouds.Count; c++)
			{
				float cloudDamage = clouds[c].damage;
				if (cloudDamage > maxDamage)
				{
					maxDamage = cloudDamage;
				}
			}
			// For example, cloud damages of 0.6 and 1.2 deal 2.
			components.Get<UnitHealth>().Damage(Mathf.CeilToInt(maxDamage));
		}
	}
}
