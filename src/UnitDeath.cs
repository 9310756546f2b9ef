using UnityEngine;
using UnitSampleGameScripts;

/// <summary>
/// Ends a unit: its work stops, its AI goes, it plays Die and it becomes Totec's corpse. This waits for
/// Start, since kill walks the owner lists while it deals damage.
/// </summary>
public class UnitDeath : Component
{
	void Start()
	{
		components.Cancel();

		if (components.Has<ProximityCastAI>()) {
			components.Remove<ProximityCastAI>();
		}
		if (components.Has<ProximityMoveAI>()) {
			components.Remove<ProximityMoveAI>();
		}

		if (components.Has<UnitAnimation>()) {
			components.Get<UnitAnimation>().Play(AnimationType.Die);
		}

		// Handing the unit to Totec is what shows the win or lose screen and makes it digestible.
		components.Get<UnitOwnership>().SetOwner(Player.Totec);
	}
}
