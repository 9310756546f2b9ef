/// <summary>
/// Map resource levels from Low to High; Low is the default value.
/// </summary>
public enum MapResources
{
	Low,
	Medium,
	High
}
