using UnityEngine;

/// <summary>
/// A soldier's dash forward through its Rigidbody; it removes itself once the dash is over.
/// </summary>
public class Charge : Component
{
	float force = 3000f;
	float curTime;
	float maxTime = 0.5f;

	void Start()
	{
		components.GetRigidbody().AddForce(transform.forward * force);
	}

	void Update()
	{
		curTime += Time.deltaTime;
		if (curTime > maxTime) {
			components.Remove<Charge>();
		}
	}
}
