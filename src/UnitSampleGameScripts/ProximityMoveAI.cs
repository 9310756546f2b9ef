/*
 * Makes a unit chase the first main-player unit found by the base search. The hook raises its
 * stocks, cancels current orders, moves toward the enemy and adds spear recharging. While
 * following, Update drops the chase if the target is gone, dying or farther than 130. It lets
 * soldiers charge when no charge or cooldown is active and the last animation was not a left or
 * right turn. When not following, it runs the base search.
 */
using UnityEngine;

namespace UnitSampleGameScripts
{
    public class ProximityMoveAI : ProximityAI
    {
        public override void OnEnemyUnitCloseProximity(Unit enemy)
        {
            components.Get<UnitStats>().NutrientInventory = 99999;
            components.Get<UnitStats>().Mutagen1Inventory = 99999;
            // Cancel runs before movement and recharging are added, so both new components belong
            // to this chase and the next Cancel stops them.
            components.Cancel();
            components.AddCancelable<UnitMovement>();
            components.Get<UnitMovement>().MoveTo(enemy);
            components.AddCancelable<ProximityRechargeSpears>();
        }

        public override void Update()
        {
            if (following)
            {
                float distance = 0;
                if (target != null)
                {
                    distance = components.Get<UnitPosition>().Distance(target);
                }
                // A distance above 130 ends the chase; with the default sightRadius of 90, a
                // target found at 90 can get 40 farther before it is dropped. The cancel also
                // removes the cancelable spear recharger, and the unit goes back to Idle.
                if (target == null || target.components.Has<UnitDeath>() || distance > 130)
                {
                    Debug.Log("Unit Killed");
                    following = false;
                    target = null;
                    components.Cancel();
                    components.Get<UnitAnimation>().Play(AnimationType.Idle);
                }
                else if (components.Get<Unit>().type == Unit.UnitType.Soldier
                    && components.Has<ChargeCooldown>() == false
                    && components.Has<Charge>() == false
                    && components.Get<UnitAnimation>().last != AnimationType.Left
                    && components.Get<UnitAnimation>().last != AnimationType.Right)
                {
                    // Charge and ChargeCooldown are added together, so the checks above block
                    // another charge while either one is present.
                    components.Add<Charge>();
                    components.Add<ChargeCooldown>();
                }
            }
            else
            {
                base.Update();
            }
        }
    }
}
