/*
 * Only sets the buff type to TemperatureCool and deals no damage of its own.
 */
using UnityEngine;

public class UnitTemperatureCool : UnitBuff {

	public override void Start() {
		base.Start();
		type = UnitBuffType.TemperatureCool;
	}
}
