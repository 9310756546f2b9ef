/// <summary>
/// Totec, the owner of the dead, comes first: it is the default that UnitOwnership and UnitPosition
/// read as "no owner yet", and no unit starts with it.
/// </summary>
public enum Player
{
	Totec,
	Main,
	Enemy1,
	Enemy2,
	World
}
