/*
 * Each frame works out what lies under the mouse and stores it in static fields that GameInput and
 * others read. It projects the mouse to a world point and finds its cell in the main player's
 * NutrientAndTemperature grid. It then gathers candidate units for every player and keeps those
 * whose distance is within their footprint. The nearest allied, enemy-side, Totec and overall
 * units become AlliedHover, EnemyHover, DeadHover and ClosestHover. It also samples temperature
 * and chemicals at the point and, when the point is visible, updates the cursor and details panel.
 */
using UnityEngine;

public class Hover : MonoBehaviour {
    /// <summary>
    /// Nearest in-range unit owned by Player.Main, or null.
    /// </summary>
    public static Unit AlliedHover = null;
    /// <summary>
    /// Nearest in-range unit owned by Enemy1, Enemy2 or World, or null.
    /// </summary>
    public static Unit EnemyHover = null;
    /// <summary>
    /// Nearest in-range unit of any owner; GameInput treats null as empty ground.
    /// </summary>
    public static Unit ClosestHover = null;
    /// <summary>
    /// Nearest in-range unit owned by Player.Totec, or null.
    /// </summary>
    public static Unit DeadHover = null;
    /// <summary>
    /// Mouse position projected into the world; x and z are the ground coordinates.
    /// </summary>
    public static Vector3 WorldMousePosition;
    public static int MouseTemperature;
    public static bool hasNutrient1;
    public static bool hasNutrient2;
    public static bool hasMutagen1;
    public static bool hasMutagen2;
    public static bool hasMutagen3;
    public static bool hasDamageRegion1;
    public static bool hasDamageRegion2;
    public static int nutrient1Amount;
    public static int nutrient2Amount;
    public static int mutagen1Amount;
    public static int mutagen2Amount;
    public static int mutagen3Amount;
    public static int damage1Amount;
    public static int damage2Amount;
    /// <summary>
    /// Result of VisibilityManager for the mouse point; only refreshed while Theme.chempocket50
    /// exists.
    /// </summary>
    public static bool isHoverVisible;

    void Update () {
	    // Returns before the hover fields are cleared, so until the grids exist they keep their
	    // previous values, null at first.
	    if (UnitPosition.Grids == null || UnitPosition.Grids[Player.Main] == null || UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.NutrientAndTemperature] == null)
	    {
	        return;
	    }
        AlliedHover = null;
        EnemyHover = null;
        ClosestHover = null;
        DeadHover = null;
        float closestAllyDistance = float.MaxValue;
        float closestEnemyDistance = float.MaxValue;
        float closestHoverDistance = float.MaxValue;
        float closestDeadDistance = float.MaxValue;
        WorldMousePosition = LevelCamera.levelCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, LevelCamera.levelCamera.transform.position.y));
        // This cell ID from the main player's grid is passed to every player's grid below, so
        // those lookups match only if the grids number cells the same way.
        var gridID = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetGridID((int)WorldMousePosition.x, (int)WorldMousePosition.z);


        // GetNineGridContents supplies only the candidates; each one is then filtered by its exact
        // distance to the mouse.
        var alliedUnits = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetNineGridContents(gridID, 1);
        var enemyMilitaryUnits = UnitPosition.Grids[Player.Enemy1][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetNineGridContents(gridID, 1);
        var enemyCivilianUnits = UnitPosition.Grids[Player.Enemy2][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetNineGridContents(gridID, 1);
        var worldUnits = UnitPosition.Grids[Player.World][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetNineGridContents(gridID, 1);
        var totecUnits = UnitPosition.Grids[Player.Totec][UnitPosition.UnitPositionGridType.NutrientAndTemperature].GetNineGridContents(gridID, 1);

        foreach (var item in alliedUnits) {
            Unit unit = item as Unit;
            float distance = unit.components.Get<UnitPosition>().Distance(WorldMousePosition.x, WorldMousePosition.z);
            // A unit counts as hovered only when the mouse is within its footprint, which acts as
            // its pick radius.
            if (distance > unit.footprint)
                continue;
            if (ClosestHover == null)
                ClosestHover = unit;
            if (AlliedHover == null)
                AlliedHover = unit;
            if (distance < closestAllyDistance) {
                closestAllyDistance = distance;
                AlliedHover = unit;
            }
            // closestHoverDistance is shared by all five loops, so ClosestHover ends as the
            // nearest unit of any owner. E.g. an ally at 2 and an enemy at 1.5 give AlliedHover =
            // ally, EnemyHover = enemy and ClosestHover = enemy.
            if (distance < closestHoverDistance)
            {
                closestHoverDistance = distance;
                ClosestHover = unit;
            }
        }

        foreach (var item in enemyMilitaryUnits) {
            Unit unit = item as Unit;
            float distance = unit.components.Get<UnitPosition>().Distance(WorldMousePosition.x, WorldMousePosition.z);
            if (distance > unit.footprint)
                continue;
            if (ClosestHover == null)
                ClosestHover = unit;
            if (EnemyHover == null)
                EnemyHover = unit;
            if (distance < closestEnemyDistance)
            {
                closestEnemyDistance = distance;
                EnemyHover = unit;
            }
            if (distance < closestHoverDistance)
            {
                closestHoverDistance = distance;
                ClosestHover = unit;
            }
        }

        // Shares closestEnemyDistance with the Enemy1 loop, so EnemyHover is the nearest unit
        // across both enemy players.
        foreach (var item in enemyCivilianUnits)
        {
            Unit unit = item as Unit;
            float distance = unit.components.Get<UnitPosition>().Distance(WorldMousePosition.x, WorldMousePosition.z);
            if (distance > unit.footprint)
                continue;
            if (ClosestHover == null)
                ClosestHover = unit;
            if (EnemyHover == null)
                EnemyHover = unit;
            if (distance < closestEnemyDistance)
            {
                closestEnemyDistance = distance;
                EnemyHover = unit;
            }
            if (distance < closestHoverDistance)
            {
                closestHoverDistance = distance;
                ClosestHover = unit;
            }
        }


        // World units also land in EnemyHover, so right-clicking one in GameInput plays the attack
        // sound and flashes it.
        foreach (var item in worldUnits)
        {
            Unit unit = item as Unit;
            float distance = unit.components.Get<UnitPosition>().Distance(WorldMousePosition.x, WorldMousePosition.z);
            if (distance > unit.footprint)
                continue;
            if (ClosestHover == null)
                ClosestHover = unit;
            if (EnemyHover == null)
                EnemyHover = unit;
            if (distance < closestEnemyDistance)
            {
                closestEnemyDistance = distance;
                EnemyHover = unit;
            }
            if (distance < closestHoverDistance)
            {
                closestHoverDistance = distance;
                ClosestHover = unit;
            }
        }

        // Totec units go to DeadHover, which GameInput uses for the digestion sound.
        foreach (var item in totecUnits)
        {
            Unit unit = item as Unit;
            float distance = unit.components.Get<UnitPosition>().Distance(WorldMousePosition.x, WorldMousePosition.z);
            if (distance > unit.footprint)
                continue;
            if (ClosestHover == null)
                ClosestHover = unit;
            if (DeadHover == null)
                DeadHover = unit;
            if (distance < closestDeadDistance)
            {
                closestDeadDistance = distance;
                DeadHover = unit;
            }
            if (distance < closestHoverDistance)
            {
                closestHoverDistance = distance;
                ClosestHover = unit;
            }
        }
        // Without a temperature grid, MouseTemperature keeps whatever value it last had.
        if (Theme.temperature50 != null) {
            
            var temperatureGridID = Theme.temperature50.GetGridID((int)WorldMousePosition.x, (int)WorldMousePosition.z);
            MouseTemperature = Theme.temperature50.GetProperty(temperatureGridID, "temp");
        }

        // Everything from here to the end, including the cursor, the details panel and HoverMenu,
        // only runs while Theme.chempocket50 exists.
        if (Theme.chempocket50 != null) {

            var chempocketGridID = Theme.chempocket50.GetGridID((int)WorldMousePosition.x, (int)WorldMousePosition.z);
            hasNutrient1 = Theme.chempocket50.HasProperty(chempocketGridID, "Glucose");
            hasNutrient2 = Theme.chempocket50.HasProperty(chempocketGridID, "Protein");
            hasMutagen1 = Theme.chempocket50.HasProperty(chempocketGridID, "Sulphur");
            hasMutagen2 = Theme.chempocket50.HasProperty(chempocketGridID, "Calcium");
            hasMutagen3 = Theme.chempocket50.HasProperty(chempocketGridID, "Magnesium");
            hasDamageRegion1 = Theme.chempocket50.HasProperty(chempocketGridID, "Arsenic");
            hasDamageRegion2 = Theme.chempocket50.HasProperty(chempocketGridID, "Alcohol");



            // Each amount is reset to 0 when the chemical is absent, so a value from a previously
            // hovered cell never lingers.
            if (hasNutrient1)
            {
                nutrient1Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Glucose");
            }
            else
            {
                nutrient1Amount = 0;
            }

            if (hasNutrient2)
            {
                nutrient2Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Protein");
            }
            else
            {
                nutrient2Amount = 0;
            }

            if (hasMutagen1)
            {
                mutagen1Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Sulphur");
            }
            else
            {
                mutagen1Amount = 0;
            }

            if (hasMutagen2)
            {
                mutagen2Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Calcium");
            }
            else
            {
                mutagen2Amount = 0;
            }

            if (hasMutagen3)
            {
                mutagen3Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Magnesium");
            }
            else
            {
                mutagen3Amount = 0;
            }

            if (hasDamageRegion1)
            {
                damage1Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Arsenic");
            }
            else
            {
                damage1Amount = 0;
            }

            if (hasDamageRegion2)
            {
                damage2Amount = Theme.chempocket50.GetProperty(chempocketGridID, "Alcohol");
            }
            else
            {
                damage2Amount = 0;
            }

            isHoverVisible = VisibilityManager.IsPointVisible((int)WorldMousePosition.x, (int)WorldMousePosition.z);

            // When the point is not visible or interaction is disabled, neither branch runs and
            // the cursor and panel keep their previous state.
            if (isHoverVisible && ClosestHover != null && GameInput.userInteractionEnabled)
            {
                // The dead test comes first, so a unit with a UnitDeath component is shown as dead
                // whatever its owner.
                if (ClosestHover.components.Has<UnitDeath>() || ClosestHover.components.Get<UnitOwnership>().owner == Player.Totec)
                {
                    DetailsMenu.Show("Dead Unit", "Units can be told to digest a dead unit by selecting them and right clicking on the dead unit. It will be broken down into protein which is a form of nutrients. ");
                    CursorManager.SetCursor(CursorManager.CursorTypes.Digest);
                }
                else if (ClosestHover.components.Get<UnitOwnership>().owner == Player.Main)
                {
                    if (ClosestHover.type == Unit.UnitType.Colonizer)
                    {
                        DetailsMenu.Show("Colonizer", "Colonizers are bacteria's basic unit. They are good at spreading out your colony, and holding territory. They should be used more for defense then attack. Colonizers can survive and combat enemies with just nutrients.");
                    }
                    else
                    {
                        DetailsMenu.Show("Soldier", "The soldier is a little larger and tougher than the colonizer. They attack by producing a barb which they inject into their enemies. These units are designed to be front line fighters and engage other bacteria up close. They need lots of sulfur in order to maintain their injectisomes.");
                    }
                    CursorManager.SetCursor(CursorManager.CursorTypes.Normal);
                }
                else if (ClosestHover.components.Get<UnitOwnership>().owner == Player.Enemy1 || ClosestHover.components.Get<UnitOwnership>().owner == Player.Enemy2) {
                    CursorManager.SetCursor(CursorManager.CursorTypes.Enemy);
                    DetailsMenu.Show("Enemy Unit", "Enemy units can be deadly to your units and should be approached with caution. However you killing them will help save your environment.");
                }
                else if (ClosestHover.components.Get<UnitOwnership>().owner == Player.World)
                {
                    CursorManager.SetCursor(CursorManager.CursorTypes.World);
                    if (ClosestHover.type == Unit.UnitType.BloodCell)
                    {
                        DetailsMenu.Show("Cell", "These cells belong to the environment your bacteria are inhabiting them, they can be killed and harvested for nutrients, however this will grab the attention of the immune system very quickly, as well as bring down the hosts health.");
                    }
                    
                }
            }
            else if (ClosestHover == null && GameInput.userInteractionEnabled && isHoverVisible)
            {
                CursorManager.SetCursor(CursorManager.CursorTypes.Normal);
                // Counts how many of the seven chemicals are present, to choose between a combined
                // note and one specific entry.
                int chemicalCount = 0;
                if (hasNutrient1)
                {
                    chemicalCount++;
                }
                if (hasNutrient2)
                {
                    chemicalCount++;
                }
                if (hasMutagen1)
                {
                    chemicalCount++;
                }
                if (hasMutagen2)
                {
                    chemicalCount++;
                }
                if (hasMutagen3)
                {
                    chemicalCount++;
                }
                if (hasDamageRegion1)
                {
                    chemicalCount++;
                }
                if (hasDamageRegion2)
                {
                    chemicalCount++;
                }
                if (chemicalCount > 1)
                {
                    DetailsMenu.Show("Chemicals", "This area is inhabited by several types of chemicals. These chemicals are essential for your bacteria's survival, but be careful some are also dangerous.");
                }
                else if (chemicalCount == 1)
                {
                    // Exactly one flag is set here, so the order of these tests does not change
                    // which entry is shown.
                    if (hasNutrient1)
                    {
                        DetailsMenu.Show("Glucose", "Glucose is the most basic type of nutrients available. Units use nutrients primarily to fission and some us it for abilities.");
                    }
                    else if (hasNutrient2)
                    {
                        DetailsMenu.Show("Protein", "Protein is the nutrients gained by digesting a dead unit.");
                    }
                    else if (hasMutagen1)
                    {
                        DetailsMenu.Show("Sulfur", "Sulfur is used to morph your bacterial units into colonizers and soldier units. Soldiers also use sulfur to build their injectisomes.");
                    }
                    else if (hasMutagen3)
                    {
                        DetailsMenu.Show("Magnesium", "Magnesium currently has not function in the game, however it will eventually be used by units for abilities and morphing.");
                    }
                    else if (hasMutagen2)
                    {
                        DetailsMenu.Show("Calcium", "Calcium currently has not function in the game, however it will eventually be used by units for abilities and morphing.");
                    }
                    else if (hasDamageRegion1)
                    {
                        DetailsMenu.Show("Arsenic", "This deadly chemical will kill your units very quickly so be cautious.");
                    }
                    else if (hasDamageRegion2)
                    {
                        DetailsMenu.Show("Alcohol", "This deadly chemical will kill your units very quickly so be cautious.");
                    }
                }
                else
                {
                    // No units and no chemicals, so the panel is hidden.
                    CursorManager.SetCursor(CursorManager.CursorTypes.Normal);
                    DetailsMenu.Hide();
                }
            }
            // Called every frame in this block, including with a null ClosestHover.
            HoverMenu.ShowUnit(ClosestHover);
        }
	}
}
