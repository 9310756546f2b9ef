/// <summary>
/// Map hostility levels from None up to Dangerous; None is the default.
/// </summary>
public enum MapHostility
{
	None,
	Low,
	Medium,
	Dangerous
}
