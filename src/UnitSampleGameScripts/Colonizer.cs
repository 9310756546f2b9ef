/*
 * Defines the colonizer unit. At Awake it builds its behaviour from components on a
 * ComponentManager: stats, a colonizer animation registered as the generic UnitAnimation,
 * ownership, health, buffs, position and its three abilities. Awake also sets fixed starting stats
 * and scales the footprint by size. IssuedDefaultCommand turns the default command into movement,
 * choosing the goal from what the cursor is over.
 */
using UnityEngine;
using System;

namespace UnitSampleGameScripts
{
    public class Colonizer : Unit
    {
        [HideInInspector]
        public UnitStats stats;

        public GameObject tail;
        public GameObject body;

        public ParticleSystem digestionParticleSystem;

        public ParticleSystem cloudParticleSystem;

        public ParticleSystem absorbNutrient1ParticleSystem;
        public ParticleSystem absorbNutrient2ParticleSystem;
        public ParticleSystem absorbMutation1ParticleSystem;
        public ParticleSystem absorbMutation2ParticleSystem;
        public ParticleSystem absorbMutation3ParticleSystem;

        void Awake()
        {
            // Registered explicitly as Unit, so lookups by the base type find this colonizer.
            components = gameObject.AddComponent<ComponentManager>();
            components.Add(this, typeof(Unit));
            components.Add(this);

            components.Add<UnitStats>();
            // The animation is added as a Unity component, then registered under UnitAnimation, so
            // code asking for the generic animation gets the colonizer one; Idle starts playing
            // right away.
            ColonizerAnimation unitAnimation = gameObject.AddComponent<ColonizerAnimation>();
            components.Add(unitAnimation, typeof(UnitAnimation));

            components.Get<UnitAnimation>().Play(AnimationType.Idle);

            stats = components.Get<UnitStats>();

            stats.Health = 20;
            stats.Armour = 20;
            stats.ArmourPenetration = 20;
            stats.Potency = 40;
			stats.Metabolism = 20;
			stats.Capacity = 20;
			stats.Awarness = 50;
			stats.NutrientValue = 60;

            stats.Speed = 25;
            stats.Manoeuvrability = 40;
			stats.Mass = 5;
	        // Size is derived from Mass (5 / 5 = 1 here), and the footprint below is multiplied by
	        // it, so changing Mass also changes the footprint.
	        stats.Size = stats.Mass/5;

			stats.Presence = 20;
			stats.MutationChance = 20;
            stats.FissionCost = 80;
            stats.Mutagen1Cost = 20;
            stats.Mutagen2Cost = 20;
            stats.Mutagen3Cost = 20;

            // unit type immunities
			stats.Damage1Resitance = 0;
            stats.Damage2Resitance = 0;
            stats.Damage3Resitance = 0;
            stats.Damage4Resitance = 0;
            stats.Damage5Resitance = 0;
            stats.Damage6Resitance = 0;

			stats.IdealTemperature = 70;

            // The unit starts holding its full nutrient value.
            stats.CurrentNutrientValue = stats.NutrientValue;

            footprint *= stats.Size;

            // components
            components.Add<UnitOwnership>();
            components.Add<UnitHealth>();
            components.Add<UnitBuffManager>();
			components.Add<UnitPosition>();

            components.Add<UnitCanColonizerCloud>();
            components.Add<UnitCanFission>();
            components.Add<UnitCanMorphToSoldier>();
        }

        /// <summary>
        /// Cancels the running cancelable components, then picks one order from the hover state,
        /// checked in this order. With nothing hovered, the unit moves to the cursor with random
        /// scatter; a dead unit is approached and digested; an allied or enemy unit only gets a
        /// move to the cursor point. If something is hovered but none of these three is set, the
        /// unit just stops.
        /// </summary>
        public override void IssuedDefaultCommand()
        {
            components.Cancel();
            if (Hover.ClosestHover == null)
            {
                components.AddCancelable<UnitMovement>();
				// Scatter grows with the selection: with 8 units selected, each one aims at a
				// random point up to 8 world units off the cursor on x and z.
				float displacement = Selection.GetSelectionAmount() * 1f;
				components.Get<UnitMovement>().MoveTo(Hover.WorldMousePosition + new Vector3(UnityEngine.Random.Range(-displacement, displacement), 0, UnityEngine.Random.Range(-displacement, displacement)));
            }
            else if (Hover.DeadHover != null)
            {
                components.AddCancelable<UnitMovement>();
                components.Get<UnitMovement>().MoveTo(Hover.DeadHover);
                // Movement and digestion are both cancelable, so the next order's Cancel stops
                // them together.
                components.AddCancelable<UnitDigestionMovement>();
                components.Get<UnitDigestionMovement>().SetTarget(Hover.DeadHover);
            }
            else if (Hover.AlliedHover != null)
            {
                components.AddCancelable<UnitMovement>();
                components.Get<UnitMovement>().MoveTo(Hover.WorldMousePosition);
            }
            else if (Hover.EnemyHover != null)
            {
                components.AddCancelable<UnitMovement>();
                components.Get<UnitMovement>().MoveTo(Hover.WorldMousePosition);
            }
        }
    }
}
