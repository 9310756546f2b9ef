/*
 * When a main-player unit comes near, raises the nutrient and mutagen 1 stocks to 99999 and casts
 * the colonizer cloud ability at that unit.
 */
using System.Linq;
using UnityEngine;

namespace UnitSampleGameScripts
{
    public class ProximityCastAI : ProximityAI
    {
        public override void OnEnemyUnitCloseProximity(Unit enemy)
        {
            components.Get<UnitStats>().NutrientInventory = 99999;
            components.Get<UnitStats>().Mutagen1Inventory = 99999;

            ColonizerCloudAbility.Ability.Cast(components.Get<Unit>(), true, enemy);
        }
    }
}
