/*
 * Sets up a soldier unit and turns a default command into movement, digestion or a charge. Awake
 * builds the unit from components: it registers itself and its animation, fills in fixed base
 * stats, then adds the incidental components. It also hands the spear locations, trigger parent
 * and template to the spear manager. IssuedDefaultCommand cancels cancelable components and then
 * picks an action from what the cursor hovers.
 */
using UnityEngine;
using UnityEngine.UI;

public class Soldier : Unit{
	// STATS
	[HideInInspector]
	public UnitStats stats;
	// EFFECTS
	[Header("Mesh")]
	public GameObject tail1;
	public GameObject tail2;
	public GameObject tail3;
	public GameObject body;
	public GameObject dna;
	[Header("Spear")]
	public GameObject[] spearLocations;
	public SpearTriggerParent spearParent;
	public Spear spearTemplate;
	[Header("Particles")]
	public ParticleSystem digestionParticleSystem;
	public ParticleSystem absorbNutrient1ParticleSystem;
	public ParticleSystem absorbNutrient2ParticleSystem;
	public ParticleSystem absorbMutation1ParticleSystem;
	public ParticleSystem absorbMutation2ParticleSystem;
	public ParticleSystem absorbMutation3ParticleSystem;
	// additional explicit definition of the monobehaviour's awake
	void Awake(){
		// create this unit's ComponentManager
		components = gameObject.AddComponent<ComponentManager>();
		// Registering under Unit and under its own type lets lookups by either type find this
		// object.
		components.Add(this, typeof(Unit));
		components.Add(this);
		// Add basic components
		components.Add<UnitStats>();
		SoldierAnimation soldierAnimation = gameObject.AddComponent<SoldierAnimation>();
		components.Add(soldierAnimation, typeof(UnitAnimation));
		// Playing idle only works because the animation was just registered under UnitAnimation.
		components.Get<UnitAnimation>().Play(AnimationType.Idle);
		// Get and set any pre-required references
		stats = components.Get<UnitStats>();
		stats.Health=50;
		stats.Armour=20;
		stats.ArmourPenetration=20;
		stats.Potency=80;
		stats.Metabolism=20;
		stats.Capacity=20;
		stats.Awarness=70;
		stats.NutrientValue=80;
		stats.Speed=10;
		stats.Manoeuvrability=25;
		stats.Mass=20;
		// With Mass 20 this gives Size 1, so the footprint scaling at the end leaves footprint
		// unchanged.
		stats.Size=stats.Mass/20;
		stats.Presence=20;
		stats.MutationChance=20;
		stats.FissionCost=120;
		stats.Mutagen1Cost=60;
		stats.Mutagen2Cost=0;
		stats.Mutagen3Cost=0;
		stats.Damage1Resitance=0;
		stats.Damage2Resitance=0;
		stats.Damage3Resitance=0;
		stats.Damage4Resitance=0;
		stats.Damage5Resitance=0;
		stats.Damage6Resitance=0;
		stats.IdealTemperature=70;
		// The unit starts holding its full nutrient value.
		stats.CurrentNutrientValue=stats.NutrientValue;
		footprint*=stats.Size;
		// Add incidental components
		components.Add<UnitOwnership>();
		components.Add<UnitHealth>();
		components.Add<UnitBuffManager>();
		components.Add<UnitPosition>();
		components.Add<UnitCanFission>();
		components.Add<UnitCanMorphToColonizer>();
		components.Add<UnitSpearManager>();
		// The manager must be added before it can be fetched and given spear locations, the parent
		// trigger and the template.
		UnitSpearManager spearManager = components.Get<UnitSpearManager>();
		for(int i=0; i<spearLocations.Length; i++){
			spearManager.RegisterSpearLocation(spearLocations[i]);
		}
		spearManager.RegisterParentTrigger(spearParent);
		spearManager.RegisterTemplateSpear(spearTemplate);

		components.Add<SoldierGrowSpearAbility>();
	}
	
	public override void IssuedDefaultCommand(){	
		// Cancelling first stops the previous order before the new one is added.
		components.Cancel();
		if(Hover.ClosestHover==null){
			components.AddCancelable<UnitMovement>();
			// A selection amount of 5 scatters the target by up to 5 on x and z, so grouped units
			// spread out.
			float selectionAmount = Selection.GetSelectionAmount()*1f;
			components.Get<UnitMovement>().MoveTo(
				Hover.WorldMousePosition + new Vector3(
					Random.Range(-selectionAmount, selectionAmount),
					0,
					Random.Range(-selectionAmount, selectionAmount)
				)
			);
		}
		else if(Hover.DeadHover!=null){
			//move and get some dark humour served
			components.AddCancelable<UnitMovement>();
			components.Get<UnitMovement>().MoveTo(Hover.DeadHover);

			components.AddCancelable<UnitDigestionMovement>();
			components.Get<UnitDigestionMovement>().SetTarget(Hover.DeadHover);
		}
		else if(Hover.AlliedHover!=null){
			//gO WITH tHe flow
			components.AddCancelable<UnitMovement>();
			components.Get<UnitMovement>().MoveTo(Hover.WorldMousePosition);
		}
		else if(Hover.EnemyHover!=null){
			//Fight foo
			components.AddCancelable<UnitMovement>();
			components.Get<UnitMovement>().MoveTo(Hover.WorldMousePosition);
			// A charge starts only when neither Charge nor ChargeCooldown is present and the hover
			// is visible; both are then added together.
			if(!components.Has<ChargeCooldown>()&&!components.Has<Charge>()&&Hover.isHoverVisible){
				components.Add<Charge>();
				components.Add<ChargeCooldown>();
			}
		}
	}
}
