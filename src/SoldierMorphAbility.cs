/*
 * Drives a button that morphs selected units into soldiers. Each Update, AmountCastable counts the
 * eligible selected units to enable the button and show a count. When none are eligible,
 * ClosestReady picks a unit whose cooldown fills the blackout overlay. CastAll, CastClosest and
 * Cast spend Mutagen1, attach UnitMorph, call MorphTo and add SoldierMorphCooldown, then enlarge
 * the highlight until hideCursorTime runs out. A unit is eligible when it is not already a
 * soldier, has UnitCanMorphToSoldier, is not morphing and holds enough Mutagen1. The static
 * Ability field holds the instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierMorphAbility : AbilityButton {
	public static AbilityButton Ability;

	/// <summary>
	/// Seconds until the highlight goes back to 72x72; -1 means no reset is pending.
	/// </summary>
	public float hideCursorTime = -1;

	// Game Functions

	public override Unit ClosestReady () {
		// Chooses the lowest cooldown time, counting a unit with no cooldown as 0, then the
		// nearest to the mouse in XZ. For example, times 0 and 0 at distances 8 and 3 pick the
		// second unit; times 5 and 0 pick the one with 0 whatever the distance.
		Unit[] uS = Selection.GetSelectedUnits ();

		Unit retU = null;
		float minDistance = float.MaxValue;
		float minTime = float.MaxValue;

		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];

			if (cur.type == Unit.UnitType.Soldier) { continue; }

			if (!cur.components.Has<UnitCanMorphToSoldier> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToSoldier> ().Mutagen1) { continue; }

			float t;
			if (cur.components.Has<SoldierMorphCooldown> ()) {
				t = cur.components.Get<SoldierMorphCooldown> ().timeRemaining;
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
		int count = 0;
		// Counts selected units that pass the four eligibility checks; the result drives enabling
		// and the count label.
		foreach (Unit cur in Selection.GetSelectedUnits()) {
			if (cur.type == Unit.UnitType.Soldier) { continue; }

			if (!cur.components.Has<UnitCanMorphToSoldier> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToSoldier> ().Mutagen1) { continue; }

			count ++;
		}
		return count;
	}

	public override void CastAll () {
		Unit[] uS = Selection.GetSelectedUnits ();

		bool success = false;

		// Every eligible unit in the selection morphs. The error sound plays only if none did.
		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];
			if (cur == null) { continue; }

			if (cur.type == Unit.UnitType.Soldier) { continue; }

			if (!cur.components.Has<UnitCanMorphToSoldier> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToSoldier> ().Mutagen1) { continue; }

			success = true;

			cur.components.Cancel ();

			// Use Cost before the morph, since the new unit takes a copy of the stores
			cur.components.Get<UnitStats> ().Mutagen1Inventory -= cur.components.Get<UnitCanMorphToSoldier> ().Mutagen1;

			// Set Behavior Tree
			cur.components.Add<UnitMorph>();
			// MorphTo has to follow the Add at once, because UnitMorph's Update reads the clone it
			// creates.
			cur.components.Get<UnitMorph> ().MorphTo (Unit.UnitType.Soldier);
			// The cooldown goes on the original unit, which UnitMorph destroys when the morph
			// finishes.
			cur.components.Add<SoldierMorphCooldown> ();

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
		// Rechecks the picked unit and stops with the error sound at the first failed condition.
		Unit u = this.ClosestReady ();

		if (u == null) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.type == Unit.UnitType.Soldier) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (!u.components.Has<UnitCanMorphToSoldier> ()) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Has<UnitMorphing> ()) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Get<UnitStats> ().Mutagen1Inventory < u.components.Get<UnitCanMorphToSoldier> ().Mutagen1) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		u.components.Cancel ();

		// Use Cost before the morph, since the new unit takes a copy of the stores
		u.components.Get<UnitStats> ().Mutagen1Inventory -= u.components.Get<UnitCanMorphToSoldier> ().Mutagen1;

		// Set Behavior Tree
		u.components.Add<UnitMorph>();
		u.components.Get<UnitMorph> ().MorphTo (Unit.UnitType.Soldier);
		u.components.Add<SoldierMorphCooldown> ();

		// Set Hide Time
		this.hideCursorTime = 0.1f;

		// Set Size to Grow Size
		this.highlight.rectTransform.sizeDelta = new Vector2(this.growSize, this.growSize);

		// Play Ability Confirm
		SoundManager.PlaySound (SoundManager.Assets.AbilityConfirm);
	}

	public void Awake () {
		// Keeps the instance that last woke, so other code can call Cast on it.
		Ability = this;
	}

	public override void Cast(Unit u, bool bypassCost = false, Unit target = null) {
		// Checks only for a null unit, an existing SoldierMorphCooldown and, unless bypassCost is
		// true, enough Mutagen1. It plays no sound.
		if (u == null) { return; }

		if (u.components.Has<SoldierMorphCooldown>()) { return; }

		if (!bypassCost && u.components.Get<UnitStats>().Mutagen1Inventory < u.components.Get<UnitCanMorphToSoldier>().Mutagen1) { return; }

		u.components.Cancel();

		// Use Cost before the morph, since the new unit takes a copy of the stores
		if (!bypassCost) {
			u.components.Get<UnitStats>().Mutagen1Inventory -= u.components.Get<UnitCanMorphToSoldier>().Mutagen1;
		}

		// The same add-then-MorphTo order as the button paths, with the cooldown added afterwards.
		u.components.Add<UnitMorph>();
		u.components.Get<UnitMorph> ().MorphTo (Unit.UnitType.Soldier);
		u.components.Add<SoldierMorphCooldown>();

		// Set Hide Time
		this.hideCursorTime = 0.1f;

		// Set Size to Grow Size
		this.highlight.rectTransform.sizeDelta = new Vector2(this.growSize, this.growSize);
	}

	public void Update () {
		// Counts hideCursorTime down by frame time and restores the 72x72 size once it reaches
		// zero.
		if (this.hideCursorTime != -1) {
			this.hideCursorTime -= Time.deltaTime;
			if (this.hideCursorTime <= 0) {
				this.hideCursorTime = -1;

				// Set Size to Norm Size
				this.highlight.rectTransform.sizeDelta = new Vector2(72, 72);
			}
		}

		int c = this.AmountCastable ();
		// Nothing castable: the button is disabled, and the overlay shows the picked unit's
		// cooldown, or stays full when there is no candidate.
		if (c == 0) {
			this.Disable ();
			this.amount.text = string.Empty;

			Unit closest = this.ClosestReady ();
			if (closest == null) {
				this.blackout.fillAmount = 1;
				return;
			}

			// Set Fill Ammount
			if (closest.components.Has<SoldierMorphCooldown> ()) {
				this.blackout.fillAmount = closest.components.Get<SoldierMorphCooldown> ().percentTimeRemaining;
			}
		} else {
			this.Enable ();

			// One castable unit shows no number; two or more show the count.
			if (c == 1) {
				this.amount.text = string.Empty;
			} else {
				this.amount.text = c.ToString();
			}
		}
	}
}
