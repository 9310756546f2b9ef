/*
 * Decides which units of the non-Main owners carry the UnitVisible marker, based on the sight of
 * Main's units. Each frame it reads the Visibility grids of Enemy1, Enemy2, World and Totec. For
 * each grid it checks about a tenth of the occupied cells, resuming where the previous frame
 * stopped, so cells are revisited roughly every ten frames. A unit in a checked cell gains
 * UnitVisible when a nearby Main unit can see it and loses it otherwise. IsPointVisible answers
 * the same kind of question for a single map point.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class VisibilityManager : MonoBehaviour
{
    /// <summary>
    /// Cursors into each grid's key list, kept across frames so that consecutive frames continue
    /// the sweep instead of restarting it.
    /// </summary>
    int currentIndexMain = 0;
    int currentIndexEnemy1 = 0;
    int currentIndexEnemy2 = 0;
    int currentIndexMap = 0;
    int currentIndexDeath = 0;

    private void Update()
	{
	    // Until the grids exist, nothing is checked.
	    if (UnitPosition.Grids == null) return;

	    Grid mainVisual = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility];
        Grid enemy1Visual = UnitPosition.Grids[Player.Enemy1][UnitPosition.UnitPositionGridType.Visibility];
        Grid enemy2Visual = UnitPosition.Grids[Player.Enemy2][UnitPosition.UnitPositionGridType.Visibility];
        Grid mapVisual = UnitPosition.Grids[Player.World][UnitPosition.UnitPositionGridType.Visibility];
        Grid deathVisual = UnitPosition.Grids[Player.Totec][UnitPosition.UnitPositionGridType.Visibility];

	    // The per-frame budget is ten percent of the occupied cells, rounded up: 25 cells give 3
	    // per frame and a full pass in 9 frames, 1 to 10 cells give 1, and an empty grid gives 0,
	    // so the loop does not run.
	    int range1 = Mathf.CeilToInt(enemy1Visual.cellContents.Count * 0.1f);
        int range2 = Mathf.CeilToInt(enemy2Visual.cellContents.Count * 0.1f);
        int range3 = Mathf.CeilToInt(mapVisual.cellContents.Count * 0.1f);
        int range4 = Mathf.CeilToInt(deathVisual.cellContents.Count * 0.1f);

        // Keys are copied fresh each frame, so cells that empty or fill between frames change the
        // list the cursor walks. A cursor past the end is wrapped inside the loop.
        List<string> keysz1 = enemy1Visual.cellContents.Keys.ToList();
        List<string> keysz2 = enemy2Visual.cellContents.Keys.ToList();
        List<string> keysz3 = mapVisual.cellContents.Keys.ToList();
        List<string> keysz4 = deathVisual.cellContents.Keys.ToList();

        for (int i = 0; i < range1; i++)
        {
            // Wrapping happens inside the loop, and because the budget never exceeds the key
            // count, no cell is checked twice in one frame.
            if (currentIndexEnemy1 >= keysz1.Count)
                currentIndexEnemy1 = 0;
            if (keysz1.Count == 0) break;

            // Only the Main units that GetNineGridContents returns for this cell key are tested as
            // viewers.
            Unit[] mainUnitNeighbors = mainVisual.GetNineGridContents<Unit>(keysz1[currentIndexEnemy1]);

            if (mainUnitNeighbors.Length != 0)
            {
                Unit[] currentCellUnits = enemy1Visual.GetCellContents<Unit>(keysz1[currentIndexEnemy1]);

                for (int u = 0; u < currentCellUnits.Length; u++)
                {
                    bool isVisible = false;
                    var unitToCheck = currentCellUnits[u];

                    for (int n = 0; n < mainUnitNeighbors.Length; n++)
                    {
                        var neighbor = mainUnitNeighbors[n];
                        // Viewers without UnitPosition or UnitVisibility are skipped, because Get
                        // would throw for them.
                        if (!neighbor.components.Has<UnitPosition>() || !neighbor.components.Has<UnitVisibility>())
                            continue;

                        // This is a strict test against sight radius plus the target's footprint:
                        // with radius 5 and footprint 1, a target 5.9 away is visible and one 6
                        // away is not.
                        if (neighbor.components.Get<UnitPosition>().Distance(unitToCheck) < neighbor.components.Get<UnitVisibility>().sightRadius +
                            unitToCheck.footprint)
                        {
                            isVisible = true;
                            break;
                        }
                    }

                    if (isVisible)
                    {
                        // The Has check matters because Add<T> throws when the type is already
                        // registered.
                        if (!unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Add<UnitVisible>();
                    }
                    else
                    {
                        // Likewise, Remove<T> throws for a type that is not registered.
                        if (unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Remove<UnitVisible>();
                    }
                }
            }
            else
            {
                // With no Main unit returned for the cell, every unit in it loses the marker
                // without any distance test.
                foreach (var unit in enemy1Visual.GetCellContents<Unit>(keysz1[currentIndexEnemy1]))
                {
                    if (unit.components.Has<UnitVisible>())
                        unit.components.Remove<UnitVisible>();
                }
            }

            // The cursor advances after each cell, so the next frame resumes at the following key.
            currentIndexEnemy1++;
        }

        // Same sweep for Enemy2, with its own cursor and budget.
        for (int i = 0; i < range2; i++)
        {
            if (currentIndexEnemy2 >= keysz2.Count)
                currentIndexEnemy2 = 0;
            if (keysz2.Count == 0) break;

            Unit[] mainUnitNeighbors = mainVisual.GetNineGridContents<Unit>(keysz2[currentIndexEnemy2]);

            if (mainUnitNeighbors.Length != 0)
            {
                Unit[] currentCellUnits = enemy2Visual.GetCellContents<Unit>(keysz2[currentIndexEnemy2]);

                for (int u = 0; u < currentCellUnits.Length; u++)
                {
                    bool isVisible = false;
                    var unitToCheck = currentCellUnits[u];

                    for (int n = 0; n < mainUnitNeighbors.Length; n++)
                    {
                        var neighbor = mainUnitNeighbors[n];
                        if (!neighbor.components.Has<UnitPosition>() || !neighbor.components.Has<UnitVisibility>())
                            continue;

                        if (neighbor.components.Get<UnitPosition>().Distance(unitToCheck) < neighbor.components.Get<UnitVisibility>().sightRadius +
                            unitToCheck.footprint)
                        {
                            isVisible = true;
                            break;
                        }
                    }

                    if (isVisible)
                    {
                        if (!unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Add<UnitVisible>();
                    }
                    else
                    {
                        if (unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Remove<UnitVisible>();
                    }
                }
            }
            else
            {
                foreach (var unit in enemy2Visual.GetCellContents<Unit>(keysz2[currentIndexEnemy2]))
                {
                    if (unit.components.Has<UnitVisible>())
                        unit.components.Remove<UnitVisible>();
                }
            }

            currentIndexEnemy2++;
        }

        // Same sweep for the World owner's grid.
        for (int i = 0; i < range3; i++)
        {
            if (currentIndexMap >= keysz3.Count)
                currentIndexMap = 0;
            if (keysz3.Count == 0) break;

            Unit[] mainUnitNeighbors = mainVisual.GetNineGridContents<Unit>(keysz3[currentIndexMap]);

            if (mainUnitNeighbors.Length != 0)
            {
                Unit[] currentCellUnits = mapVisual.GetCellContents<Unit>(keysz3[currentIndexMap]);

                for (int u = 0; u < currentCellUnits.Length; u++)
                {
                    bool isVisible = false;
                    var unitToCheck = currentCellUnits[u];

                    for (int n = 0; n < mainUnitNeighbors.Length; n++)
                    {
                        var neighbor = mainUnitNeighbors[n];
                        if (!neighbor.components.Has<UnitPosition>() || !neighbor.components.Has<UnitVisibility>())
                            continue;

                        if (neighbor.components.Get<UnitPosition>().Distance(unitToCheck) < neighbor.components.Get<UnitVisibility>().sightRadius +
                            unitToCheck.footprint)
                        {
                            isVisible = true;
                            break;
                        }
                    }

                    if (isVisible)
                    {
                        if (!unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Add<UnitVisible>();
                    }
                    else
                    {
                        if (unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Remove<UnitVisible>();
                    }
                }
            }
            else
            {
                foreach (var unit in mapVisual.GetCellContents<Unit>(keysz3[currentIndexMap]))
                {
                    if (unit.components.Has<UnitVisible>())
                        unit.components.Remove<UnitVisible>();
                }
            }

            currentIndexMap++;
        }

        // Same sweep for the Totec owner's grid, which is held in deathVisual.
        for (int i = 0; i < range4; i++)
        {
            if (currentIndexDeath >= keysz4.Count)
                currentIndexDeath = 0;
            if (keysz4.Count == 0) break;

            Unit[] mainUnitNeighbors = mainVisual.GetNineGridContents<Unit>(keysz4[currentIndexDeath]);

            if (mainUnitNeighbors.Length != 0)
            {
                Unit[] currentCellUnits = deathVisual.GetCellContents<Unit>(keysz4[currentIndexDeath]);

                for (int u = 0; u < currentCellUnits.Length; u++)
                {
                    bool isVisible = false;
                    var unitToCheck = currentCellUnits[u];

                    for (int n = 0; n < mainUnitNeighbors.Length; n++)
                    {
                        var neighbor = mainUnitNeighbors[n];
                        if (!neighbor.components.Has<UnitPosition>() || !neighbor.components.Has<UnitVisibility>())
                            continue;

                        if (neighbor.components.Get<UnitPosition>().Distance(unitToCheck) < neighbor.components.Get<UnitVisibility>().sightRadius +
                            unitToCheck.footprint)
                        {
                            isVisible = true;
                            break;
                        }
                    }

                    if (isVisible)
                    {
                        if (!unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Add<UnitVisible>();
                    }
                    else
                    {
                        if (unitToCheck.components.Has<UnitVisible>())
                            unitToCheck.components.Remove<UnitVisible>();
                    }
                }
            }
            else
            {
                foreach (var unit in deathVisual.GetCellContents<Unit>(keysz4[currentIndexDeath]))
                {
                    if (unit.components.Has<UnitVisible>())
                        unit.components.Remove<UnitVisible>();
                }
            }

            currentIndexDeath++;
        }
    }

	/// <summary>
	/// Checks a map point against Main's Visibility grid. It expects UnitPosition.Grids to be built
	/// and does not depend on Update having run.
	/// </summary>
	public static bool IsPointVisible(int x, int y)
    {
        // The point's cell key comes from GetGridID(x, y), and the viewers come from
        // GetNineGridContents for that key.
        Unit[] neighbors = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility]
            .GetNineGridContents<Unit>(UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility].GetGridID(x, y));

        for (int i = 0; i < neighbors.Length; i++)
        {
            if (!neighbors[i].components.Has<UnitVisibility>() || !neighbors[i].components.Has<UnitPosition>())
                continue;

            // Unlike Update, this test is inclusive and adds no footprint, so a radius of 5
            // reaches a point exactly 5 away.
            if (neighbors[i].components.Get<UnitVisibility>().sightRadius >= neighbors[i].components.Get<UnitPosition>().Distance(x, y))
                return true;
        }

        // No viewer in range, or no Main units returned for the point, means the point is not
        // visible.
        return false;
    }
}
