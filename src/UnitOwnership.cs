/*
 * Tracks which player owns each unit in a static per-player unit list and updates the unit's
 * components when ownership changes. SetOwner strips the visibility components, removes the unit
 * from the old owner's list, and may show a win or lose screen. It then records the new owner and
 * adds the AI, visibility and color setup that the new owner needs, and finally appends the unit
 * to the new owner's list. OnDestroy removes the unit from whichever list currently holds it.
 */
using UnityEngine;
using UnitSampleGameScripts;
using System.Collections.Generic;

public class UnitOwnership : Component
{

	public Player owner;

	public static Dictionary<Player, List<Unit>> OwnedUnits;

	public void SetOwner(Player player)
	{
		// Reassigning the same owner returns before any list or component is touched, so the unit
		// is never listed twice.
		if (owner == player) return;

		// The table is created on first use with an empty list for each of the five players, so
		// later indexing by any of them finds a list.
		if (OwnedUnits == null) {
			OwnedUnits = new Dictionary<Player, List<Unit>>();
			OwnedUnits.Add(Player.Enemy1, new List<Unit>());
			OwnedUnits.Add(Player.Enemy2, new List<Unit>());
			OwnedUnits.Add(Player.Main, new List<Unit>());
			OwnedUnits.Add(Player.World, new List<Unit>());
			OwnedUnits.Add(Player.Totec, new List<Unit>());
		}

		if (components.Has<UnitVisibility>()) {
			components.Remove<UnitVisibility>();
		}
		if (components.Has<UnitVisible>()) {
			components.Remove<UnitVisible>();
		}

		OwnedUnits[owner].Remove(components.Get<Unit>());

		if (owner == Player.Enemy1 && player != Player.Enemy1) {
			components.Cancel();
		}
		// This runs after the unit has left the old owner's list, so Count is what that player
		// still holds; a zero count for Enemy1 shows a win and for Main shows a loss.
		if (player == Player.Totec && OwnedUnits[owner].Count == 0) {
			if (owner == Player.Enemy1) {
				WinLose.ShowWin();
			}
			if (owner == Player.Main) {
				WinLose.ShowLose();
			}
		}

		// A World-owned blood cell that is claimed lowers the theme's count of current resource
		// cells by one.
		if (owner == Player.World && components.Get<Unit>().type == Unit.UnitType.BloodCell) {
			Theme.ThemeAssets.resourceCellAmountCurrent--;
		}

		owner = player;

		if (owner == Player.Main) {
			if (!components.Has<UnitVisibility>()) {
				components.Add<UnitVisibility>();
			}
			// UnitVisibility is added before UnitVisible, so UnitVisible finds it when reading the
			// sight radius.
			components.Add<UnitVisible>();
			components.Get<UnitAnimation>().SetMainPlayerColor();
		}
		if (owner == Player.Enemy1) {
			if (components.Get<Unit>().type == Unit.UnitType.Colonizer) {
				components.Add<ProximityCastAI>();
				components.Get<Colonizer>().cloudParticleSystem.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.47f, 0.32f, 0.14f, 0.5f));
			}
			else {
				components.Add<ProximityMoveAI>();
			}
			components.Get<UnitAnimation>().SetEnemyPlayerColor();
		}

		OwnedUnits[player].Add(components.Get<Unit>());
	}

	public void OnDestroy()
	{
		if (components.Has<UnitVisibility>()) {
			components.Remove<UnitVisibility>();
		}
		if (components.Has<UnitVisible>()) {
			components.Remove<UnitVisible>();
		}
		OwnedUnits[owner].Remove(components.Get<Unit>());
	}
}
