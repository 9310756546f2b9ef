using UnityEngine;

/// <summary>
/// Resource unit placed by the themes; it is always owned by Player.World, which is what makes the
/// hover menu label it "Resource".
/// </summary>
public class Platelett : Unit {

	// Set up in Awake, as Colonizer and Soldier are, since BloodTheme uses components right after
	// Instantiate.
	void Awake () {
		//basic components that all units will use
		components = this.gameObject.AddComponent<ComponentManager>();
		// The component manager is created first because every later Add and Get goes through it.
		components.Add(this,typeof(Unit));
		components.Add(this);
		// Each unit type sets its own footprint here; this one uses 6.
		footprint = 6f;
		
		// withn each unit update the footprint size here.
		//------------------------------------
		//add component behaviours here
		//------------------------------------
		components.Add<UnitOwnership>();
		// Ownership must be added before SetOwner, since Get needs the component to exist.
		components.Get<UnitOwnership>().SetOwner(Player.World);
		
		components.Add<UnitPosition>();
		components.Add<UnitStats>();
		components.Add<UnitHealth>();
	}
}
