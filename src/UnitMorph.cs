/*
 * Cross-fades a unit into a new unit of another type. MorphTo spawns the target prefab at the same
 * pose, attaches it to the original, marks both units with UnitMorphing, swaps them in the
 * selection and copies owner and inventories. Update dissolves the original out and the new unit
 * in over ten seconds. At the halfway point it moves colliders, attachment and velocity to the new
 * unit, and at the end it destroys the original.
 */
using UnityEngine;

public class UnitMorph : Component {

	private Unit clone;
	/// <summary>
	/// Stays 1 until MorphTo sets the real duration of 10 s.
	/// </summary>
	private float itsMorphingTime = 1.0f;

	private float curMorphingTime = 0.0f;

	private bool pastHalfWay = false;

	/// <summary>
	/// Callers add this component and call MorphTo straight away. Update reads clone, so MorphTo
	/// must run before the first Update.
	/// </summary>
	public void MorphTo (Unit.UnitType type) {
		this.components.Get<UnitAnimation> ().Play (AnimationType.Idle);

		GameObject prefab = AssetManifest.GetUnit (type);
		GameObject cloneObject = GameObject.Instantiate (prefab, this.transform.position, this.transform.rotation) as GameObject;
		this.clone = cloneObject.GetComponent<Unit> ();

		this.clone.GetComponent<Unit> ().components.Get<UnitAnimation> ().SetDisolve (0);

		this.clone.GetComponent<Unit> ().components.Add<UnitAttach> ();
		this.clone.GetComponent<Unit> ().components.Get<UnitAttach> ().SetHost (this.gameObject);

		// Swap Selection
		Selection.SwapUnit (this.components.Get<Unit> (), this.clone.GetComponent<Unit>());

		this.clone.GetComponent<Unit> ().DisableColliders ();

		this.clone.GetComponent<Unit> ().components.Add<UnitMorphing> ();
		this.components.Add<UnitMorphing> ();

		this.clone.components.Get<UnitOwnership>().SetOwner(this.components.Get<UnitOwnership>().owner);
		this.clone.components.Get<UnitStats>().NutrientInventory = this.components.Get<UnitStats>().NutrientInventory;
		this.clone.components.Get<UnitStats>().Mutagen1Inventory = this.components.Get<UnitStats>().Mutagen1Inventory;
		this.clone.components.Get<UnitStats>().Mutagen2Inventory = this.components.Get<UnitStats>().Mutagen2Inventory;
		this.clone.components.Get<UnitStats>().Mutagen3Inventory = this.components.Get<UnitStats>().Mutagen3Inventory;

		this.itsMorphingTime = 10.0f;

		if (this.components.Has<UnitSpearManager> ()) {
			this.components.Get<UnitSpearManager> ().DissolveAllAttachedSpears ();
		}
	}

	private void Update () {
		// Uses the time before this frame's increment and caps at 1. Example: after 5 s of 10,
		// percentMorphed is 0.5, which triggers the halfway swap.
		float percentMorphed = this.curMorphingTime / this.itsMorphingTime;

		if (percentMorphed > 1) {
			percentMorphed = 1;
		}

		this.clone.GetComponent<Unit> ().components.Get<UnitAnimation> ().SetDisolve (percentMorphed);
		this.components.Get<UnitAnimation> ().SetDisolve (1 - percentMorphed);

		// pastHalfWay makes this block run only once. Afterwards the original rides attached to
		// the new unit instead of the reverse, and the new unit takes over the original's
		// velocity.
		if (!this.pastHalfWay && percentMorphed >= 0.5f) {
			this.clone.GetComponent<Unit> ().EnabledColliders ();
			this.components.Get<Unit>().DisableColliders ();

			this.clone.components.Remove<UnitAttach> ();

			this.components.Add<UnitAttach> ();
			this.components.Get<UnitAttach> ().SetHost (this.clone.gameObject);
			this.clone.GetComponent<Unit>().components.GetRigidbody().velocity = this.components.GetRigidbody().velocity;

			this.pastHalfWay = true;
		}

		if (percentMorphed >= 1) {
			this.clone.GetComponent<Unit> ().components.Remove<UnitMorphing> ();
			this.clone.GetComponent<Unit> ().components.Get<UnitAnimation> ().Play (AnimationType.Idle);

			this.components.Remove<UnitAttach> ();

			// Destroy takes effect after the current frame's updates, so the selection swap below
			// can still read this unit's components.
			GameObject.Destroy (this.gameObject);

			// Swap Selection
			Selection.SwapUnit (this.components.Get<Unit> (), this.clone.GetComponent<Unit>());
		}

		this.curMorphingTime += Time.deltaTime;
	}
}
