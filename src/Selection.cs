using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's selected units and their control group (-1 for none). Every change refreshes the
/// ability buttons and the group panel.
/// </summary>
public static class Selection
{
	static List<Unit> selected = new List<Unit>();
	static int group = -1;

	public static void Select(Unit[] units, int group)
	{
		selected = new List<Unit>(units);
		Selection.group = group;
		Changed();
	}

	/// <summary>
	/// The selected units that still exist and are not dying.
	/// </summary>
	public static Unit[] GetSelectedUnits()
	{
		List<Unit> live = new List<Unit>();
		foreach (Unit u in selected) {
			if (u != null && !u.components.Has<UnitDeath>()) {
				live.Add(u);
			}
		}
		return live.ToArray();
	}

	public static int GetSelectionAmount()
	{
		return GetSelectedUnits().Length;
	}

	public static bool HasUnit(Unit u)
	{
		return selected.Contains(u);
	}

	public static void AddUnit(Unit u)
	{
		if (!selected.Contains(u)) {
			selected.Add(u);
		}
		Changed();
	}

	public static void SwapUnit(Unit oldUnit, Unit newUnit)
	{
		int index = selected.IndexOf(oldUnit);
		if (index == -1) return;
		selected[index] = newUnit;
		Changed();
	}

	static void Changed()
	{
		AbilityManager.UpdateSelection();

		if (GroupComp.Assets == null) return;
		int colonizers = 0;
		int soldiers = 0;
		foreach (Unit u in GetSelectedUnits()) {
			if (u.type == Unit.UnitType.Colonizer) colonizers++;
			if (u.type == Unit.UnitType.Soldier) soldiers++;
		}
		GroupComp.Assets.groupHeader.text = group == -1 ? string.Empty : "Group " + group;
		GroupComp.Assets.colonizer.text = colonizers.ToString();
		GroupComp.Assets.soldier.text = soldiers.ToString();
	}
}
