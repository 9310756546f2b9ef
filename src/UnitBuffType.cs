/// <summary>
/// Buff kinds: None, then six temperature levels from freezing to burning.
/// </summary>
public enum UnitBuffType
{
	None,
	TemperatureFreezing,
	TemperatureCold,
	TemperatureCool,
	TemperatureWarm,
	TemperatureHot,
	TemperatureBurning
}
