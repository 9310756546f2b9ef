/*
 * Sets the cloud cost to Metabolism/10 rounded up, with a minimum of 1; for example, Metabolism 25
 * costs 3.
 */
using UnityEngine;


public class UnitCanColonizerCloud : Component
{
	public static int lastCost;

	public int cost = int.MaxValue;

	public void Start()
	{
		cost = Mathf.CeilToInt(components.Get<UnitStats>().Metabolism / 10f);
		if (cost <= 0)
		{
			cost = 1;
		}

		lastCost = cost;
	}
}
