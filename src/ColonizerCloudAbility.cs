/*
 * Drives the cloud ability button for the current selection. A unit qualifies when it has
 * UnitCanColonizerCloud, no active ColonizerCloud, and enough nutrients to pay the cost.
 * AmountCastable and CastAll also skip units on ColonizerCloudCooldown, while ClosestReady still
 * ranks those units by time left. A cast cancels the unit's cancelable work, adds a cancelable
 * ColonizerCloud and deducts the cost. It also shrinks the highlight to growSize for a tenth of a
 * second, and Update restores the highlight and enables, disables or labels the button every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class ColonizerCloudAbility : AbilityButton
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance, so other code can reach the button
	/// through this static field.
	/// </summary>
	public static AbilityButton Ability;

	/// <summary>
	/// Seconds left before the highlight returns to full size; -1 means no countdown is running.
	/// </summary>
	public float hideCursorTime = -1f;

	public override Unit ClosestReady()
	{
		var units = Selection.GetSelectedUnits();
		Unit closest = null;
		float closestDist = float.MaxValue;
		// Candidates are ranked first by cooldown time left, then by distance to the mouse. For
		// example, a ready unit 20 away beats a unit 5 away that still has 0.5 s of cooldown.
		float closestCooldown = float.MaxValue;

		for (int i = 0; i < units.Length; i++)
		{
			Unit unit = units[i];

			// Catch any disqualifications.
			if (!unit.components.Has<UnitCanColonizerCloud>()) { continue; }
			if (unit.components.Has<ColonizerCloud>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanColonizerCloud>().cost) { continue; }

			float dist;
			float currentCooldown;
			// A unit without a cooldown counts as 0 seconds, so any ready unit outranks every
			// cooling one.
			if (unit.components.Has<ColonizerCloudCooldown>()) { currentCooldown = unit.components.Get<ColonizerCloudCooldown>().timeRemaining; } else { currentCooldown = 0f; }

			if (currentCooldown < closestCooldown)
			{
				// Distance is measured on the x–z plane to the mouse's world position, and only
				// for a unit that could take the lead.
				dist = unit.components.Get<UnitPosition>().Distance(Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);
				closest = unit;
				closestDist = dist;
				closestCooldown = currentCooldown;
			}
			else if (currentCooldown == closestCooldown)
			{
				dist = unit.components.Get<UnitPosition>().Distance(Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);

				if (dist < closestDist)
				{
					closest = unit;
					closestDist = dist;
					closestCooldown = currentCooldown;
				}
			}
		}

		// Null when no selected unit passes the checks.
		return closest;
	}

	public override int AmountCastable()
	{
		int val = 0;

		foreach (var unit in Selection.GetSelectedUnits())
		{
			if (!unit.components.Has<UnitCanColonizerCloud>()) { continue; }
			if (unit.components.Has<ColonizerCloud>()) { continue; }
			if (unit.components.Has<ColonizerCloudCooldown>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanColonizerCloud>().cost) { continue; }
  
			val++;
		}

		return val;
	}

	public override void CastAll()
	{
		var units = Selection.GetSelectedUnits();
		// Records whether any unit cast, so the error sound plays only when none did.
		bool casted = false;

		for (int i = 0; i < units.Length; i++)
		{
			Unit unit = units[i];

			if (!unit.components.Has<UnitCanColonizerCloud>()) { continue; }
			if (unit.components.Has<ColonizerCloud>()) { continue; }
			if (unit.components.Has<ColonizerCloudCooldown>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanColonizerCloud>().cost) { continue; }

			casted = true;
			// Current cancelable work is cancelled first, then the cloud is added as cancelable.
			unit.components.Cancel();
			unit.components.AddCancelable<ColonizerCloud>();
			unit.components.Get<UnitStats>().NutrientInventory -= unit.components.Get<UnitCanColonizerCloud>().cost;

			// The shrink timer restarts and the confirm sound plays once for each unit that casts.
			hideCursorTime = 0.1f;
			highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
			SoundManager.PlaySound(SoundManager.Assets.AbilityConfirm);
		}

		if (casted == false)
		{
			SoundManager.PlaySound(SoundManager.Assets.Error);
		}
	}

	public override void CastClosest()
	{
		Unit closest = ClosestReady();

		if (closest == null)
		{
			SoundManager.PlaySound(SoundManager.Assets.Error);
			return;
		}

		// ClosestReady can return a unit whose cooldown is still running, so that case is refused
		// with the error sound.
		if (closest.components.Has<ColonizerCloudCooldown>()) {	SoundManager.PlaySound(SoundManager.Assets.Error); return; }
		if (closest.components.Get<UnitStats>().NutrientInventory < closest.components.Get<UnitCanColonizerCloud>().cost) {	SoundManager.PlaySound(SoundManager.Assets.Error); return; }
		
		closest.components.Cancel();
		closest.components.AddCancelable<ColonizerCloud>();
		closest.components.Get<UnitStats>().NutrientInventory -= closest.components.Get<UnitCanColonizerCloud>().cost;

		hideCursorTime = 0.1f;
		highlight.color = new Color(1f,1f,1f,0f);
		highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
		SoundManager.PlaySound(SoundManager.Assets.AbilityConfirm);
	}

	public void Awake()
	{
		Ability = this;
	}

	/// <summary>
	/// Casts for one given unit without checking the selection and without sounds. When bypassCost
	/// is true, both the nutrient check and the deduction are skipped.
	/// </summary>
	public override void Cast(Unit u, bool bypassCost = false, Unit target = null)
	{
		if (u == null) { return; }
		if (u.components.Has<ColonizerCloudCooldown>()) { return; }
		if (!bypassCost)
		{
			if (u.components.Get<UnitStats>().NutrientInventory < u.components.Get<UnitCanColonizerCloud>().cost) { return; }
		}

		u.components.Cancel();
		u.components.AddCancelable<ColonizerCloud>();
		if (!bypassCost)
		{
			u.components.Get<UnitStats>().NutrientInventory -= u.components.Get<UnitCanColonizerCloud>().cost;
		}

		hideCursorTime = 0.1f;
		highlight.color = new Color(1f,1f,1f,0f);
		highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
	}

	public void Update()
	{
		// Counts the highlight shrink down; at zero the highlight is made opaque again and reset
		// to 72 by 72.
		if (hideCursorTime != -1f)
		{
			hideCursorTime -= Time.deltaTime;
			if (hideCursorTime <= 0f)
			{
				hideCursorTime = -1f;
				highlight.color = new Color(1f,1f,1f,1f);
				highlight.rectTransform.sizeDelta = new Vector2(72f, 72f);
			}
		}

		int numCastable = AmountCastable();
		
		if (numCastable == 0)
		{
			Disable();
			amount.text = string.Empty;
			// When nothing can cast, the blackout shows the best-ranked unit's cooldown fraction.
			// It is full when no unit qualifies.
			Unit closestUnit = ClosestReady();
			if (closestUnit == null || (!closestUnit.components.Has<UnitCanColonizerCloud>()) || closestUnit.components.Has<ColonizerCloud>())
			{
				blackout.fillAmount = 1f;
			}
			else
			{
				// If that unit has no cooldown, fillAmount keeps whatever value it had before.
				if (closestUnit.components.Has<ColonizerCloudCooldown>())
				{
					blackout.fillAmount = closestUnit.components.Get<ColonizerCloudCooldown>().percentTimeRemaining;
				}
			}
		}
		else if (numCastable == 1)
		{
			// The number label appears only when two or more units can cast.
			Enable();
			amount.text = string.Empty;
		}
		else
		{
			Enable();
			amount.text = numCastable.ToString();
		}
	}
}
