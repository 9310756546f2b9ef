/*
 * Tags the unit as cold and deals 1 damage each time more than one second has built up.
 */
using UnityEngine;

public class UnitTemperatureCold : UnitBuff {

	public float currentTime = 0f;
	public float totalTime = 1f;
	public int damage = 1;
	
	public override void Start() {
		base.Start();
		type = UnitBuffType.TemperatureCold;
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
