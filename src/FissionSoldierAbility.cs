/*
 * Drives a button that makes selected soldiers split in two. Update enables the button when
 * AmountCastable finds soldiers that have UnitCanFission, are not already splitting, have no
 * FissionSoldierCooldown and hold enough nutrients. Otherwise it fills the blackout overlay from
 * the cooldown of the unit ClosestReady picks. CastAll, CastClosest and Cast attach UnitFission
 * and deduct the nutrient cost; UnitFission adds the cooldown itself when the split ends. The
 * static Ability field holds the instance set in Awake, so other code can call Cast and optionally
 * skip the cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class FissionSoldierAbility : AbilityButton {
	/// <summary>
	/// Set in Awake to the instance that last woke, so code elsewhere can call Cast on the button.
	/// </summary>
	public static AbilityButton Ability;

	/// <summary>
	/// Seconds until the highlight resets; -1 means no reset is pending.
	/// </summary>
	public float hideCursorTime = -1;

	// Game Functions

	public override Unit ClosestReady () {
		// Unlike AmountCastable, this accepts units on cooldown. It ranks them by time left, then
		// by XZ distance to the mouse, so Update can show the progress of the soldier that will be
		// ready soonest.
		Unit[] uS = Selection.GetSelectedUnits ();

		Unit retU = null;
		float minDistance = float.MaxValue;
		float minTime = float.MaxValue;

		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];

			if (!cur.components.Has<UnitCanFission> ()) { continue; }

			if (cur.type != Unit.UnitType.Soldier) { continue; }

			if (cur.components.Has<UnitFission> ()) { continue; }

			if (cur.components.Get<UnitStats> ().NutrientInventory < cur.components.Get<UnitCanFission> ().cost) { continue; }

			float t;
			if (cur.components.Has<FissionSoldierCooldown> ()) {
				t = cur.components.Get<FissionSoldierCooldown> ().timeRemaining;
			} else {
				t = 0.0f;
			}

			if (t < minTime) {
				var d = cur.components.Get<UnitPosition> ().Distance (Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);

				retU = cur;
				minDistance = d;
				minTime = t;
			} else if (t == minTime) {
				var d = cur.components.Get<UnitPosition> ().Distance (Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);

				if (d < minDistance) {
					retU = cur;
					minDistance = d;
					minTime = t;
				}
			}
		}

		return retU;
	}

	public override int AmountCastable () {
		// Counts soldiers able to split right now; units on cooldown are excluded here.
		int count = 0;
		foreach (Unit cur in Selection.GetSelectedUnits()) {
			if (cur.type != Unit.UnitType.Soldier) { continue; }

			if (!cur.components.Has<UnitCanFission> ()) { continue; }

			if (cur.components.Has<UnitFission> ()) { continue; }

			if (cur.components.Has<FissionSoldierCooldown> ()) { continue; }

			if (cur.components.Get<UnitStats> ().NutrientInventory < cur.components.Get<UnitCanFission> ().cost) { continue; }

			count ++;
		}
		return count;
	}

	public override void CastAll () {
		Unit[] uS = Selection.GetSelectedUnits ();

		bool success = false;

		// Each passing soldier starts fission. success turns true on the first one, so the error
		// sound is kept for selections where none qualified.
		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];

			if (cur.type != Unit.UnitType.Soldier) { continue; }

			if (!cur.components.Has<UnitCanFission> ()) { continue; }

			if (cur.components.Has<UnitFission> ()) { continue; }

			if (cur.components.Has<FissionSoldierCooldown> ()) { continue; }

			if (cur.components.Get<UnitStats> ().NutrientInventory < cur.components.Get<UnitCanFission> ().cost) { continue; }

			success = true;

			cur.components.Cancel ();

			// Set Behavior Tree
			cur.components.Add<UnitFission> ();

			// Use Cost
			cur.components.Get<UnitStats> ().NutrientInventory -= cur.components.Get<UnitCanFission> ().cost;

			// Set Hide Time
			this.hideCursorTime = 0.1f;

			// Set Size to Grow Size
			highlight.rectTransform.sizeDelta = new Vector2(this.growSize, this.growSize);

			// Play Ability Confirm
			SoundManager.PlaySound (SoundManager.Assets.AbilityConfirm);
		}

		if (!success) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
		}
	}

	public override void CastClosest () {
		Unit u = this.ClosestReady ();

		if (u == null) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		// ClosestReady has already required UnitCanFission and no active UnitFission, but it can
		// return a unit on cooldown, which the cooldown check below rejects.
		if (u.type != Unit.UnitType.Soldier) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Has<FissionSoldierCooldown> ()) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Get<UnitStats> ().NutrientInventory < u.components.Get<UnitCanFission> ().cost) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		u.components.Cancel ();

		// Set Behavior Tree
		u.components.Add<UnitFission> ();

		// Use Cost
		u.components.Get<UnitStats> ().NutrientInventory -= u.components.Get<UnitCanFission> ().cost;

		// Set Hide Time
		this.hideCursorTime = 0.1f;

		// Set Size to Grow Size
		this.highlight.color = new Color (1, 1, 1, 0);
		// Together with the transparent colour set just before, the grown size lasts until Update
		// restores alpha 1 and 72x72 after hideCursorTime expires.
		this.highlight.rectTransform.sizeDelta = new Vector2 (this.growSize, this.growSize);

		// Play Ability Confirm
		SoundManager.PlaySound (SoundManager.Assets.AbilityConfirm);
	}

	public void Awake () {
		Ability = this;
	}

	public override void Cast(Unit u, bool bypassCost = false, Unit target = null) {
		// Plays no sound. It returns quietly on a null unit, an active cooldown or fission, or too
		// few nutrients. With bypassCost true, both the nutrient check and the deduction are
		// skipped.
		if (u == null) { return; }

		if (u.components.Has<FissionSoldierCooldown>() || u.components.Has<UnitFission>()) { return; }

		if (!bypassCost && u.components.Get<UnitStats>().NutrientInventory < u.components.Get<UnitCanFission>().cost) { return; }

		u.components.Cancel();

		u.components.Add<UnitFission>();

		// Use Cost
		if (!bypassCost) {
			u.components.Get<UnitStats>().NutrientInventory -= u.components.Get<UnitCanFission>().cost;
		}

		// Set Hide Time
		this.hideCursorTime = 0.1f;

		// Set Size to Grow Size
		this.highlight.rectTransform.sizeDelta = new Vector2(this.growSize, this.growSize);
	}

	public void Update () {
		if (this.hideCursorTime != -1) {
			this.hideCursorTime -= Time.deltaTime;
			if (this.hideCursorTime <= 0) {
				this.hideCursorTime = -1;

				// Set Size to Norm Size
				this.highlight.color = new Color (1, 1, 1, 1);
				this.highlight.rectTransform.sizeDelta = new Vector2(72, 72);
			}
		}

		int c = this.AmountCastable ();
		// Example: with zero castable soldiers, a unit 15 s into a 30 s cooldown sets the overlay
		// from its percentTimeRemaining; with no candidate at all the overlay stays full.
		if (c == 0) {
			this.Disable ();
			this.amount.text = string.Empty;

			Unit closestFork = this.ClosestReady ();
			if (closestFork == null || !closestFork.components.Has<UnitCanFission> ()) {
				this.blackout.fillAmount = 1;
				return;
			}

			// Set Fill Ammount
			if (closestFork.components.Has<FissionSoldierCooldown> ()) {
				this.blackout.fillAmount = closestFork.components.Get<FissionSoldierCooldown> ().percentTimeRemaining;
			}
		} else {
			this.Enable ();

			// A single castable soldier shows no number; two or more show the count.
			if (c == 1) {
				this.amount.text = string.Empty;
			} else {
				this.amount.text = c.ToString();
			}
		}
	}
}
