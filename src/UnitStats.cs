/*
 * Holds a unit's float stats, costs, resistances and inventories, with no logic of its own. Other
 * components read values from it, such as UnitTurnTowards reading Speed and Manoeuvrability and
 * UnitVisibility reading Awarness to size the unit's sight.
 */
using UnityEngine;

public class UnitStats : Component
{
	public float Health;
	public float Armour;
	public float ArmourPenetration;
	public float Potency;
	public float Metabolism;
	public float Capacity;
	public float Awarness;
	public float NutrientValue;
	public float Size;
	public float Speed;
	public float Manoeuvrability;
	public float Mass;
	public float Presence;
	public float MutationChance;
	
	public float FissionCost;
	public float Mutagen1Cost;
	public float Mutagen2Cost;
	public float Mutagen3Cost;
	public float CurrentNutrientValue;

	public float Damage1Resitance; // arsenic
	public float Damage2Resitance; // alcohol
	public float Damage3Resitance;
	public float Damage4Resitance;
	public float Damage5Resitance;
	public float Damage6Resitance;
	
	public float IdealTemperature;
	public float NutrientInventory;
	public float Mutagen1Inventory;
	public float Mutagen2Inventory;
	public float Mutagen3Inventory;
	public float Damage1Inventory;
	public float Damage2Inventory;
}
