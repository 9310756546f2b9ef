/*
 * Tags the unit as burning and deals 5 damage each time more than one second has built up.
 */
using UnityEngine;

public class UnitTemperatureBurning : UnitBuff {

	public float currentTime = 0f;
	public float totalTime = 1f;
	public int damage = 5;

	public override void Start() {
		base.Start();
		type = UnitBuffType.TemperatureBurning;
	}

	void Update() {
		currentTime += Time.deltaTime;

		// The comparison is strict, so a tick needs more than totalTime to pass, and the timer
		// then restarts from zero.
		if(currentTime > totalTime) {
			currentTime = 0f;
			components.Get<UnitHealth>().Damage(damage);
		}
	}
}
