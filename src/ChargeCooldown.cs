/*
 * Removes itself from its unit after five seconds of frame time.
 */
using UnityEngine;

public class ChargeCooldown : Component
{
	float curTime;
	float maxTime = 5f;

	void Update()
	{
		curTime += Time.deltaTime;

		if (curTime > maxTime)
		{
			components.Remove<ChargeCooldown>();
		}
	}
}
