/// <summary>
/// Map sizes from Small to Huge; Small is the enum's default value.
/// </summary>
public enum MapSize
{
	Small,
	Medium,
	Large,
	Huge
}
