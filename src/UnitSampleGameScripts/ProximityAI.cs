/*
 * Base component for units that react when a main-player unit comes near. Each frame, until it has
 * fired, it asks the visibility grid for the units around its cell. The first one within
 * sightRadius triggers OnEnemyUnitCloseProximity, sets following and becomes the target.
 * Subclasses override the hook; Reset clears following so the search can run again.
 */
using UnityEngine;

namespace UnitSampleGameScripts
{
    public class ProximityAI : Component
    {
        public float sightRadius = 90;
        public bool fireOnlyOnce = true;
        public bool following;
        public Unit target;

        /// <summary>
        /// Cached in Start; Update needs it for distances.
        /// </summary>
        UnitPosition unitPosition;

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, sightRadius);
        }

        public virtual void Start()
        {
            unitPosition = components.Get<UnitPosition>();
        }

        public virtual void Update()
        {
            // Stops once it has fired while fireOnlyOnce is set, or while the main player's
            // visibility grid is missing; with fireOnlyOnce false it fires again every frame while
            // a unit is in range.
            if ((fireOnlyOnce && following == true)
                || UnitPosition.Grids == null
                || UnitPosition.Grids[Player.Main] == null
                || UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility] == null
                )
            {
                return;
            }

            // Only units the grid returns around this cell are tested against sightRadius.
            string key = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility].GetGridID((int)transform.position.x, (int)transform.position.z);
            Unit[] units = UnitPosition.Grids[Player.Main][UnitPosition.UnitPositionGridType.Visibility].GetNineGridContents<Unit>(key, 1);

            if (units.Length == 0)
            {
                return;
            }

            // The first listed unit in range is chosen, not the nearest one.
            for (int i = 0; i < units.Length; ++i)
            {
                if (unitPosition.Distance(units[i]) < sightRadius)
                {
                    OnEnemyUnitCloseProximity(units[i]);
                    following = true;
                    target = units[i];
                    return;
                }
            }
        }

        public void Reset()
        {
            following = false;
        }

        public virtual void OnEnemyUnitCloseProximity(Unit enemy)
        {

        }
    }
}
