/*
 * Refills a unit's spears after a random delay. Once UnitSpearManager reports an empty slot, a
 * timer starts; after a random 1 to 15 seconds it casts the soldier spear ability with no target,
 * picks a new delay and waits for the next empty slot.
 */
using System;
using System.Linq;
using UnityEngine;

namespace UnitSampleGameScripts
{
    public class ProximityRechargeSpears : Component
    {
        /// <summary>
        /// The largest float keeps the timer from firing before Start picks the first real delay.
        /// </summary>
        float maxTime = float.MaxValue;
        float curTime;
        bool rechargeTimerStarted;

        void Start()
        {
            maxTime = UnityEngine.Random.Range(1f, 15f);
        }

        void Update()
        {
            if (!rechargeTimerStarted && components.Get<UnitSpearManager>().HasEmptySpearSlot())
            {
                // Starting the timer returns at once, so counting begins on the next frame.
                rechargeTimerStarted = true;
                return;
            }
            else if (!rechargeTimerStarted)
            {
                return;
            }

            curTime += Time.deltaTime;
            if (curTime > maxTime)
            {
                maxTime = UnityEngine.Random.Range(1f, 15f);
                curTime = 0;
                rechargeTimerStarted = false;
                SoldierSpearAbility.Ability.Cast(components.Get<Unit>(), false, null);
                return;
            }
        }
    }
}
