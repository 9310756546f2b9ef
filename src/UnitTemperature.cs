/*
 * Stores a unit's integer temperature and maps it to at most one temperature debuff component.
 * SetTemperature classifies the value into a band and, only when the band differs from lastBuff,
 * removes the old band's component and adds the new one.
 */
using UnityEngine;

public class UnitTemperature : Component
{
	public int temp;
	public UnitBuffType lastBuff;

	public void SetTemperature(int temp)
	{
		this.temp = temp;
		UnitBuffType type = GetDebuff();
		// A repeated value in the same band changes nothing, so frequent calls from UnitPosition
		// do not churn components.
		if (lastBuff != type) {
			if (lastBuff != UnitBuffType.None) {
				RemoveDebuff(lastBuff);
			}
			if (type != UnitBuffType.None) {
				AddDebuff(type);
			}
			lastBuff = type;
		}
	}

	/// <summary>
	/// The Has guard keeps a second instance from being added. None and any other value outside the
	/// six cases do nothing.
	/// </summary>
	private void AddDebuff(UnitBuffType t)
	{
		switch (t) {
		case UnitBuffType.TemperatureBurning:
			if (!components.Has<UnitTemperatureBurning>()) {
				components.Add<UnitTemperatureBurning>();
			}
			break;
			
		case UnitBuffType.TemperatureCold:
			if (!components.Has<UnitTemperatureCold>()) {
				components.Add<UnitTemperatureCold>();
			}
			break;
			
		case UnitBuffType.TemperatureCool:
			if (!components.Has<UnitTemperatureCool>()) {
				components.Add<UnitTemperatureCool>();
			}
			break;
			
		case UnitBuffType.TemperatureFreezing:
			if (!components.Has<UnitTemperatureFreezing>()) {
				components.Add<UnitTemperatureFreezing>();
			}
			break;
			
		case UnitBuffType.TemperatureHot:
			if (!components.Has<UnitTemperatureHot>()) {
				components.Add<UnitTemperatureHot>();
			}
			break;
			
		case UnitBuffType.TemperatureWarm:
			if (!components.Has<UnitTemperatureWarm>()) {
				components.Add<UnitTemperatureWarm>();
			}
			break;
		}
	}

	/// <summary>
	/// Only the component matching the given band is removed; others that are present stay.
	/// </summary>
	private void RemoveDebuff(UnitBuffType t)
	{
		switch (t) {
		case UnitBuffType.TemperatureBurning:
			if (components.Has<UnitTemperatureBurning>()) {
				components.Remove<UnitTemperatureBurning>();
			}
			break;
			
		case UnitBuffType.TemperatureCold:
			if (components.Has<UnitTemperatureCold>()) {
				components.Remove<UnitTemperatureCold>();
			}
			break;
			
		case UnitBuffType.TemperatureCool:
			if (components.Has<UnitTemperatureCool>()) {
				components.Remove<UnitTemperatureCool>();
			}
			break;
			
		case UnitBuffType.TemperatureFreezing:
			if (components.Has<UnitTemperatureFreezing>()) {
				components.Remove<UnitTemperatureFreezing>();
			}
			break;
			
		case UnitBuffType.TemperatureHot:
			if (components.Has<UnitTemperatureHot>()) {
				components.Remove<UnitTemperatureHot>();
			}
			break;
			
		case UnitBuffType.TemperatureWarm:
			if (components.Has<UnitTemperatureWarm>()) {
				components.Remove<UnitTemperatureWarm>();
			}
			break;
		}
	}

	/// <summary>
	/// Bands: below 50 Freezing, 50 to 59 Cold, 60 to 69 Cool, exactly 70 None, 71 to 80 Warm, 81
	/// to 90 Hot, above 90 Burning. For example, 75 passes every check until temp &gt; 70 and
	/// returns Warm.
	/// </summary>
	private UnitBuffType GetDebuff()
	{
		if (temp < 50) {
			return UnitBuffType.TemperatureFreezing;
		}
		else if (temp < 60) {
			return UnitBuffType.TemperatureCold;
		}
		else if (temp < 70) {
			return UnitBuffType.TemperatureCool;
		}
		else if (temp > 90) {
			return UnitBuffType.TemperatureBurning;
		}
		else if (temp > 80) {
			return UnitBuffType.TemperatureHot;
		}
		else if (temp > 70) {
			return UnitBuffType.TemperatureWarm;
		}
		return UnitBuffType.None;
	}
}
