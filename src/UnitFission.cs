/*
 * Splits a unit in two over the length of an animation. Start spawns a copy of the same type in
 * front of the unit, facing the other way, attaches it to the original, plays the birth and
 * mitosis animations and halves the four inventories. Update counts up to the clip length, then
 * detaches the copy and enables its colliders. It pushes the two units apart with a random force
 * and spin, returns both to idle and adds the fission cooldown for the unit's type.
 */
using UnityEngine;

public class UnitFission : Component {

	private Unit clone;

	private float currentFissionTime = 0;
	private float maxFissionTime = -1;

	private void Start () {
		GameObject unitPrefab = AssetManifest.GetUnit (this.components.Get<Unit> ().type);
		GameObject clonePrefab = GameObject.Instantiate (unitPrefab);

		this.clone = clonePrefab.GetComponent<Unit> ();
		this.clone.DisableColliders ();
		this.clone.components.Add<UnitBirth> ();
		this.clone.components.Get<UnitOwnership>().SetOwner(this.components.Get<UnitOwnership>().owner);

		clonePrefab.transform.rotation = Quaternion.Euler (0, this.transform.eulerAngles.y - 180, 0);

		// Placed two footprints ahead along the original's forward axis and flattened to y 0. Its
		// yaw is the original's minus 180, so the copy faces back toward it.
		this.clone.transform.position = this.transform.position + this.transform.forward * this.components.Get<Unit> ().footprint * 2.0f;
		this.clone.transform.position = new Vector3 (this.clone.transform.position.x, 0, this.clone.transform.position.z);

		this.clone.components.Add<UnitAttach> ();
		this.clone.components.Get<UnitAttach> ().SetHost (this.gameObject);

		this.clone.components.Get<UnitAnimation> ().Play (AnimationType.Birth);
		this.components.Get<UnitAnimation> ().Play (AnimationType.Mitosis);

		// Each inventory becomes floor of half on both units, so an odd amount loses one: 7
		// nutrients leave 3 on each. The clone's starting amounts are overwritten.
		this.components.Get<UnitStats> ().NutrientInventory = this.clone.components.Get<UnitStats> ().NutrientInventory = Mathf.FloorToInt(this.components.Get<UnitStats> ().NutrientInventory / 2f);
		this.components.Get<UnitStats> ().Mutagen1Inventory = this.clone.components.Get<UnitStats> ().Mutagen1Inventory = Mathf.FloorToInt(this.components.Get<UnitStats> ().Mutagen1Inventory / 2f);
		this.components.Get<UnitStats>().Mutagen2Inventory = this.clone.components.Get<UnitStats> ().Mutagen2Inventory = Mathf.FloorToInt(this.components.Get<UnitStats> ().Mutagen2Inventory / 2f);
		this.components.Get<UnitStats>().Mutagen3Inventory = this.clone.components.Get<UnitStats> ().Mutagen3Inventory = Mathf.FloorToInt(this.components.Get<UnitStats> ().Mutagen3Inventory / 2f);

		// The duration is the length of the Mitosis clip in the clone's animation.
		this.maxFissionTime = this.clone.components.GetAnimation () [AnimationType.Mitosis.type].length;
	}

	private void Update () {
		// Until Start stores the clip length, the -1 sentinel keeps Update idle.
		if (this.maxFissionTime == -1) { return; }

		this.currentFissionTime += Time.deltaTime;

		if (this.currentFissionTime >= this.maxFissionTime) {
            //Select if original was selected
            if (Selection.HasUnit(this.components.Get<Unit> ()))
            {
                Selection.AddUnit(this.clone);
            }
            

			this.clone.components.Remove<UnitAttach> ();
			this.components.Remove<UnitFission> ();

			this.clone.components.Remove<UnitBirth> ();
			this.clone.EnabledColliders ();

			// Integer Random.Range excludes its upper bound: force is 2000..3999, torque
			// 2000..5999, and Range(0, 2) gives 0 or 1, so the spin flips sign half the time. The
			// units get opposite pushes but the same spin.
			int force = Random.Range (2000, 4000);

			int torque = Random.Range (2000, 6000);
			if (Random.Range (0, 2) == 1) {
				torque *= -1;
			}

			this.clone.components.GetRigidbody ().AddForce (this.transform.TransformDirection (Vector3.forward) * force);
			this.clone.components.GetRigidbody ().AddTorque (0, torque, 0);

			this.components.GetRigidbody ().AddForce (this.transform.TransformDirection (-Vector3.forward) * force);
			this.components.GetRigidbody ().AddTorque (0, torque, 0);

			this.components.Get<UnitAnimation> ().Play (AnimationType.Idle);
			this.clone.components.Get<UnitAnimation> ().Play (AnimationType.Idle);

			// Every type other than Colonizer gets the soldier cooldown.
			if (this.components.Get<Unit> ().type == Unit.UnitType.Colonizer) {
				this.components.Add<FissionColonizerCooldown> ();
			} else {
				this.components.Add<FissionSoldierCooldown> ();
			}
		}
	}
}
