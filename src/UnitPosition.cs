/*
 * Keeps each unit registered in per-player spatial grids and attaches components that depend on
 * the grid cell the unit stands in. Start builds the shared grids on first use, adds the unit to
 * AllUnitPositions and runs a first UpdatePosition. UnitPositionManager then calls UpdatePosition
 * on a few units each frame. When a unit's owner has changed, it is moved into the new owner's
 * grids and its cell effects are applied. When the owner is unchanged, the unit is moved within
 * its grids, and its nutrient, mutagen, damage-region and temperature components are rebuilt only
 * when it crosses into a different cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPosition : Component
{
	public static List<UnitPosition> AllUnitPositions = new List<UnitPosition>();

	/// <summary>
	/// Keyed first by player and then by grid type, so every player has its own pair of grids and a
	/// unit appears only in the grids of the player stored in owner.
	/// </summary>
	public static Dictionary<Player, Dictionary<UnitPositionGridType, Grid>> Grids; 

	/// <summary>
	/// The player whose grids last received this unit; it is compared with UnitOwnership.owner to
	/// detect an ownership change.
	/// </summary>
	private Player owner;
	private Unit unit;

	public enum UnitPositionGridType
	{
        Visibility,
        NutrientAndTemperature
	}

	/// <summary>
	/// Builds a Visibility grid with 100 and a NutrientAndTemperature grid with 50 for each of the
	/// five players, each grid with its own GridManager sized from
	/// LevelGenerator.currentTheme.levelSize, so the theme must already be set when this runs.
	/// </summary>
	public static void Initialize ()
	{
		Grids = new Dictionary<Player, Dictionary<UnitPositionGridType, Grid>>();

		Grids.Add(Player.Main, new Dictionary<UnitPositionGridType, Grid>());
        Grids[Player.Main].Add(UnitPositionGridType.Visibility, new Grid(100, new GridManager(LevelGenerator.currentTheme.levelSize)));
        Grids[Player.Main].Add(UnitPositionGridType.NutrientAndTemperature, new Grid(50, new GridManager(LevelGenerator.currentTheme.levelSize)));

		Grids.Add(Player.Enemy1, new Dictionary<UnitPositionGridType, Grid>());
		Grids[Player.Enemy1].Add(UnitPositionGridType.Visibility, new Grid(100, new GridManager(LevelGenerator.currentTheme.levelSize)));
        Grids[Player.Enemy1].Add(UnitPositionGridType.NutrientAndTemperature, new Grid(50, new GridManager(LevelGenerator.currentTheme.levelSize)));
		
		Grids.Add(Player.Enemy2, new Dictionary<UnitPositionGridType, Grid>());
		Grids[Player.Enemy2].Add(UnitPositionGridType.Visibility, new Grid(100, new GridManager(LevelGenerator.currentTheme.levelSize)));
        Grids[Player.Enemy2].Add(UnitPositionGridType.NutrientAndTemperature, new Grid(50, new GridManager(LevelGenerator.currentTheme.levelSize)));
		
		Grids.Add(Player.World, new Dictionary<UnitPositionGridType, Grid>());
		Grids[Player.World].Add(UnitPositionGridType.Visibility, new Grid(100, new GridManager(LevelGenerator.currentTheme.levelSize)));
        Grids[Player.World].Add(UnitPositionGridType.NutrientAndTemperature, new Grid(50, new GridManager(LevelGenerator.currentTheme.levelSize)));

        Grids.Add(Player.Totec, new Dictionary<UnitPositionGridType, Grid>());
        Grids[Player.Totec].Add(UnitPositionGridType.Visibility, new Grid(100, new GridManager(LevelGenerator.currentTheme.levelSize)));
        Grids[Player.Totec].Add(UnitPositionGridType.NutrientAndTemperature, new Grid(50, new GridManager(LevelGenerator.currentTheme.levelSize)));
	}

    public static void ClearGrids()
    {
        // After this, the next UnitPosition.Start finds Grids null and calls Initialize again,
        // giving new empty grids.
        Grids = null;
    }

	public float Distance(float x, float y)
	{
		// Y here is z in level coordinate, it's ok
		Vector2 pos1 = new Vector2(x, y);
		// Height is dropped, so the result is the distance on the ground plane; for example,
		// points (0,0) and (3,4) are 5 apart.
		Vector2 pos2 = new Vector2(this.transform.position.x, this.transform.position.z);
		return Vector2.Distance (pos1, pos2);
	}

	public float Distance(Unit u)
	{
		return Distance (u.transform.position.x, u.transform.position.z);
	}

	public void UpdatePosition()
	{
		Player owner = components.Get<UnitOwnership>().owner;
		// The cast truncates toward zero, so x = 12.7 goes into the grids as 12.
		int gameObjectX = (int)unit.gameObject.transform.position.x;
		int gameObjectZ = (int)unit.gameObject.transform.position.z;

        // This branch runs when UnitOwnership reports a different player than the grids the unit
        // was last placed in.
        if (owner != this.owner) {

            // The unit is removed only if the previous player's nutrient grid holds it, and it is
            // then taken out of both of that player's grids, which assumes the two grids are
            // filled together.
            if (Grids[this.owner][UnitPositionGridType.NutrientAndTemperature].objectCell.ContainsKey(unit))
            {
                Grids[this.owner][UnitPositionGridType.NutrientAndTemperature].Remove(unit);
                Grids[this.owner][UnitPositionGridType.Visibility].Remove(unit);
            }

            Grids[owner][UnitPositionGridType.NutrientAndTemperature].Add(unit, gameObjectX, gameObjectZ);
            Grids[owner][UnitPositionGridType.Visibility].Add(unit, gameObjectX, gameObjectZ);

            this.owner = owner;

            // The cell ID of the 50 grid is the key for the chempocket50 and temperature50 lookups
            // below.
            string grid = Grids[owner][UnitPositionGridType.NutrientAndTemperature].GetGridID(gameObjectX, gameObjectZ);

            // Protein is checked before Glucose, so a cell holding both attaches only
            // UnitNutrient2. The mutagen and damage checks are independent of each other, so one
            // cell can attach several components.
            if (Theme.chempocket50.HasProperty(grid, "Protein"))
            {
                // In this branch an existing component is reused and given the new cell, and
                // components whose property the cell lacks are left in place.
                if (!components.Has<UnitNutrient2>())
                    components.Add<UnitNutrient2>();
                components.Get<UnitNutrient2>().SetGrid(grid);
            }
            else if (Theme.chempocket50.HasProperty(grid, "Glucose"))
            {
                if (!components.Has<UnitNutrient1>())
                    components.Add<UnitNutrient1>();
                components.Get<UnitNutrient1>().SetGrid(grid);
            }

            if (Theme.chempocket50.HasProperty(grid, "Sulphur"))
            {
                if (!components.Has<UnitMutagen1>())
                    components.Add<UnitMutagen1>();
                components.Get<UnitMutagen1>().SetGrid(grid);
            }
            if (Theme.chempocket50.HasProperty(grid, "Calcium"))
            {
                if (!components.Has<UnitMutagen2>())
                    components.Add<UnitMutagen2>();
                components.Get<UnitMutagen2>().SetGrid(grid);
            }
            if (Theme.chempocket50.HasProperty(grid, "Magnesium"))
            {
                if (!components.Has<UnitMutagen3>())
                    components.Add<UnitMutagen3>();
                components.Get<UnitMutagen3>().SetGrid(grid);
            }

            if (Theme.chempocket50.HasProperty(grid, "Arsenic"))
            {
                if (!components.Has<UnitDamageRegion1>())
                    components.Add<UnitDamageRegion1>();
                components.Get<UnitDamageRegion1>().SetGrid(grid);
            }
            if (Theme.chempocket50.HasProperty(grid, "Alcohol"))
            {
                if (!components.Has<UnitDamageRegion2>())
                    components.Add<UnitDamageRegion2>();
                components.Get<UnitDamageRegion2>().SetGrid(grid);
            }

            // The unit's temperature is the cell value plus the level temperature; for example, a
            // cell value of 20 with a level temperature of 45 gives 65, which UnitTemperature maps
            // to Cool.
            int temp = Theme.temperature50.GetProperty(grid, "temp");
            components.Get<UnitTemperature>().SetTemperature(temp + Theme.levelTemperature);

        } else if (Grids[owner][UnitPositionGridType.NutrientAndTemperature].Contains(unit)) {

			// The old cell ID is read before Move, because Move changes the cell that
			// GetGridID(unit) reports.
			string oldGrid = Grids[owner][UnitPositionGridType.NutrientAndTemperature].GetGridID(unit);
			string newGrid = Grids[owner][UnitPositionGridType.NutrientAndTemperature].GetGridID(gameObjectX, gameObjectZ);
			Grids[owner][UnitPositionGridType.NutrientAndTemperature].Move(unit, gameObjectX, gameObjectZ);

			// A move within the same cell only updates the grid positions; only crossing into
			// another cell changes the unit's components.
			if (oldGrid != newGrid) 
			{
				// A unit that has UnitDeath keeps its current components and temperature, even
				// after changing cells.
				if (!components.Has<UnitDeath>()) {
                    // All seven cell-effect components are removed first, so the adds below can
                    // call Add without a Has check.
                    if (components.Has<UnitNutrient1>())
                        components.Remove<UnitNutrient1>();
                    if (components.Has<UnitNutrient2>())
                        components.Remove<UnitNutrient2>();
                    if (components.Has<UnitMutagen1>())
                        components.Remove<UnitMutagen1>();
                    if (components.Has<UnitMutagen2>())
                        components.Remove<UnitMutagen2>();
                    if (components.Has<UnitMutagen3>())
                        components.Remove<UnitMutagen3>();
                    if (components.Has<UnitDamageRegion1>())
                        components.Remove<UnitDamageRegion1>();
                    if (components.Has<UnitDamageRegion2>())
                        components.Remove<UnitDamageRegion2>();

                    if (Theme.chempocket50.HasProperty(newGrid, "Protein"))
                    {
                        components.Add<UnitNutrient2>();
                        components.Get<UnitNutrient2>().SetGrid(newGrid);
                    }
                    else if (Theme.chempocket50.HasProperty(newGrid, "Glucose"))
                    {
                        components.Add<UnitNutrient1>();
                        components.Get<UnitNutrient1>().SetGrid(newGrid);
                    }

                    if (Theme.chempocket50.HasProperty(newGrid, "Sulphur"))
                    {
                        components.Add<UnitMutagen1>();
                        components.Get<UnitMutagen1>().SetGrid(newGrid);
                    }
                    if (Theme.chempocket50.HasProperty(newGrid, "Calcium"))
                    {
                        components.Add<UnitMutagen2>();
                        components.Get<UnitMutagen2>().SetGrid(newGrid);
                    }
                    if (Theme.chempocket50.HasProperty(newGrid, "Magnesium"))
                    {
                        components.Add<UnitMutagen3>();
                        components.Get<UnitMutagen3>().SetGrid(newGrid);
                    }

                    if (Theme.chempocket50.HasProperty(newGrid, "Arsenic"))
                    {
                        components.Add<UnitDamageRegion1>();
                        components.Get<UnitDamageRegion1>().SetGrid(newGrid);
                    }
                    if (Theme.chempocket50.HasProperty(newGrid, "Alcohol"))
                    {
                        components.Add<UnitDamageRegion2>();
                        components.Get<UnitDamageRegion2>().SetGrid(newGrid);
                    }
                
                    int temp = Theme.temperature50.GetProperty(newGrid, "temp");
                    components.Get<UnitTemperature>().SetTemperature(temp + Theme.levelTemperature);
				}
			}

			// The visibility grid is updated on every call that reaches this branch, whether or
			// not the cell changed.
			Grids[owner][UnitPositionGridType.Visibility].Move(unit, gameObjectX, gameObjectZ);
		}
	}

    /// <summary>
    /// Order matters: the grids must exist and unit must be cached before UpdatePosition indexes
    /// them, and UnitTemperature must be present because UpdatePosition calls SetTemperature on it.
    /// </summary>
    void Start()
    {
        if (Grids == null) {
            Initialize();
        }

        if (unit == null) {
            unit = components.Get<Unit>();
        }
        AllUnitPositions.Add(this);

        if (!components.Has<UnitTemperature>())
        {
            components.Add<UnitTemperature>();
        }

        UpdatePosition();
    }
	
    void OnDestroy()
	{
		// Removal uses the owner stored at the last placement, which matches the grids the unit
		// was actually added to.
		if (Grids[owner][UnitPositionGridType.NutrientAndTemperature].objectCell.ContainsKey(unit))
		{
			Grids[owner][UnitPositionGridType.NutrientAndTemperature].Remove(unit);
            Grids[owner][UnitPositionGridType.Visibility].Remove(unit);
		}

		AllUnitPositions.Remove(this);

		// UnitTemperature is removed together with this component, since Start adds it when it is
		// missing.
		if (components.Has<UnitTemperature>())
		{
			components.Remove<UnitTemperature>();
		}
	}
}
