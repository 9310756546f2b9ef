/*
 * Accumulates frame time toward a duration given to SetTime and publishes the seconds and fraction
 * left each frame. It removes itself from its unit once that time passes, and does nothing until
 * SetTime is called.
 */
using UnityEngine;

public class AbilityCooldown : Component
{
	float curTime;
	float maxTime = -1f;
	public float timeRemaining;

	public float percentTimeRemaining = 1f;

	public void SetTime(float waitTime)
	{
		maxTime = waitTime;
	}

	void Update()
	{
		if (maxTime == -1f)
		{
			return;
		}

		curTime += Time.deltaTime;

		if (curTime > maxTime)
		{
			percentTimeRemaining = 0f;
			timeRemaining = 0f;
			components.Remove(this);
		}
		else
		{
			percentTimeRemaining = 1f - (curTime / maxTime);
			timeRemaining = maxTime - curTime;
		}
	}
}
