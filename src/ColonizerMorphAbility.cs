/*
 * Drives a button that morphs selected units into colonizers. Each Update, AmountCastable counts
 * the eligible selected units to enable the button and show a count. When none are eligible,
 * ClosestReady picks a unit whose cooldown fills the blackout overlay. CastAll and CastClosest
 * spend the unit's Mutagen1, attach UnitMorph to start the change, add a cooldown and enlarge the
 * highlight, which Update shrinks back once hideCursorTime runs out. A unit is eligible when it is
 * not already a colonizer, has UnitCanMorphToColonizer, is not morphing and holds enough Mutagen1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColonizerMorphAbility : AbilityButton {
	/// <summary>
	/// Seconds left before the highlight returns to its normal size. The value -1 means no reset is
	/// pending, and only exact -1 is ever assigned, so the inequality test in Update can rely on
	/// it.
	/// </summary>
	public float hideCursorTime = -1;

	// Game Functions

	public override Unit ClosestReady () {
		// Picks the eligible unit with the least cooldown time left, counting a unit with no
		// cooldown as 0, and breaks ties by XZ distance to the mouse. For example, A with 12 s
		// left, B ready at 8 units and C ready at 3 units gives C. Returns null when no selected
		// unit is eligible.
		Unit[] uS = Selection.GetSelectedUnits ();

		Unit retU = null;
		float minDistance = float.MaxValue;
		float minTime = float.MaxValue;

		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];

			if (cur.type == Unit.UnitType.Colonizer) { continue; }

			if (!cur.components.Has<UnitCanMorphToColonizer> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToColonizer> ().Mutagen1) { continue; }

			float t;
			if (cur.components.Has<ColonizerMorphCooldown> ()) {
				t = cur.components.Get<ColonizerMorphCooldown> ().timeRemaining;
			} else {
				t = 0.0f;
			}

			// A strictly smaller time wins whatever the distance; distance is compared only
			// between equal times.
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
		// Counts selected units that pass the four eligibility checks; Update uses the result to
		// enable the button and set its label.
		int count = 0;
		foreach (Unit cur in Selection.GetSelectedUnits()) {
			if (cur.type == Unit.UnitType.Colonizer) { continue; }

			if (!cur.components.Has<UnitCanMorphToColonizer> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToColonizer> ().Mutagen1) { continue; }

			count ++;
		}
		return count;
	}

	public override void CastAll () {
		Unit[] uS = Selection.GetSelectedUnits ();

		bool success = false;

		// Every eligible selected unit morphs. success turns true on the first one, so the error
		// sound plays only when none qualified.
		for (int u = 0; u < uS.Length; u ++) {
			Unit cur = uS [u];
			if (cur == null) { continue; }

			if (cur.type == Unit.UnitType.Colonizer) { continue; }

			if (!cur.components.Has<UnitCanMorphToColonizer> ()) { continue; }

			if (cur.components.Has<UnitMorphing> ()) { continue; }

			if (cur.components.Get<UnitStats> ().Mutagen1Inventory < cur.components.Get<UnitCanMorphToColonizer> ().Mutagen1) { continue; }

			success = true;

			cur.components.Cancel ();

			// Use Cost before the morph, since the new unit takes a copy of the stores
			cur.components.Get<UnitStats> ().Mutagen1Inventory -= cur.components.Get<UnitCanMorphToColonizer> ().Mutagen1;

			// Set Behavior Tree
			cur.components.Add<UnitMorph>();
			// MorphTo has to follow the Add at once, because UnitMorph's Update reads the clone
			// that MorphTo creates.
			cur.components.Get<UnitMorph> ().MorphTo (Unit.UnitType.Colonizer);
			// The cooldown goes on the original unit, the one UnitMorph destroys when the morph
			// completes.
			cur.components.Add<ColonizerMorphCooldown> ();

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

		// Checks the picked unit against the same conditions and plays the error sound on the
		// first one that fails.
		if (u == null) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.type == Unit.UnitType.Colonizer) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (!u.components.Has<UnitCanMorphToColonizer> ()) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Has<UnitMorphing> ()) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		if (u.components.Get<UnitStats> ().Mutagen1Inventory < u.components.Get<UnitCanMorphToColonizer> ().Mutagen1) {
			SoundManager.PlaySound (SoundManager.Assets.Error);
			return;
		}

		u.components.Cancel ();

		// Use Cost before the morph, since the new unit takes a copy of the stores
		u.components.Get<UnitStats> ().Mutagen1Inventory -= u.components.Get<UnitCanMorphToColonizer> ().Mutagen1;

		// Set Behavior Tree
		u.components.Add<UnitMorph>();
		u.components.Get<UnitMorph> ().MorphTo (Unit.UnitType.Colonizer);
		u.components.Add<ColonizerMorphCooldown> ();

		// Set Hide Time
		this.hideCursorTime = 0.1f;

		// Set Size to Grow Size
		this.highlight.rectTransform.sizeDelta = new Vector2(this.growSize, this.growSize);

		// Play Ability Confirm
		SoundManager.PlaySound (SoundManager.Assets.AbilityConfirm);
	}

	public void Update () {
		// Example: set to 0.1 at cast, after frames totalling 0.1 s it reaches 0 or below, returns
		// to -1 and the highlight goes back to 72x72.
		if (this.hideCursorTime != -1) {
			this.hideCursorTime -= Time.deltaTime;
			if (this.hideCursorTime <= 0) {
				this.hideCursorTime = -1;

				// Set Size to Norm Size
				this.highlight.rectTransform.sizeDelta = new Vector2(72, 72);
			}
		}

		int c = this.AmountCastable ();

		// With nothing castable, the button is disabled. The overlay shows the picked unit's
		// cooldown progress, or stays full at 1 when no unit qualifies.
		if (c == 0) {
			this.Disable ();
			this.amount.text = string.Empty;

			Unit closest = this.ClosestReady ();
			if (closest == null) {
				this.blackout.fillAmount = 1;
				return;
			}

			// Set Fill Ammount
			if (closest.components.Has<ColonizerMorphCooldown> ()) {
				this.blackout.fillAmount = closest.components.Get<ColonizerMorphCooldown> ().percentTimeRemaining;
			}
		} else {
			this.Enable ();

			// A single castable unit shows no number; two or more show the count.
			if (c == 1) {
				this.amount.text = string.Empty;
			} else {
				this.amount.text = c.ToString();
			}
		}
	}
}
