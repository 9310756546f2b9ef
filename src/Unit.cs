using UnityEngine;

/// <summary>
/// A unit's identity; type and footprint are set on the prefab.
/// </summary>
public class Unit : Component
{
	public enum UnitType
	{
		Colonizer,
		Soldier,
		BloodCell
	}

	public UnitType type;
	public float footprint;

	/// <summary>
	/// The right-click order; a unit that takes no orders, such as a blood cell, keeps this empty one.
	/// </summary>
	public virtual void IssuedDefaultCommand()
	{
	}

	public void DisableColliders()
	{
		SetColliders(false);
	}

	public void EnabledColliders()
	{
		SetColliders(true);
	}

	// Only the colliders on the unit's own GameObject; child triggers such as the spear trigger stay.
	void SetColliders(bool isEnabled)
	{
		foreach (Collider c in GetComponents<Collider>()) {
			c.enabled = isEnabled;
		}
	}
}
