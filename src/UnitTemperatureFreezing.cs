/*
 * Tags the unit as freezing and deals 5 damage each time more than one second has built up.
 */
using UnityEngine;

public class UnitTemperatureFreezing : UnitBuff {
	public float currentTime = 0f;
	public float totalTime = 1f;
	public int damage = 5;

	public override void Start() {
		base.Start();
		type = UnitBuffType.TemperatureFreezing;
	}

	void Update() {
		currentTime += Time.deltaTime;

		// The check is strict, and the timer resets to zero, dropping any leftover time.
		if(currentTime > totalTime) {
			currentTime = 0f;
			components.Get<UnitHealth>().Damage(damage);
		}
	}
}
