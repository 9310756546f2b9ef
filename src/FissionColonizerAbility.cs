/*
 * Drives the fission button for the current selection. A unit qualifies when it is a Colonizer
 * with UnitCanFission, no active UnitFission, and enough nutrients to pay the cost. AmountCastable
 * and CastAll also skip units on FissionColonizerCooldown, while ClosestReady still ranks those
 * units by time left. A cast cancels the unit's cancelable work, adds UnitFission with plain Add
 * rather than AddCancelable, and deducts the cost. It also shrinks the highlight to growSize for a
 * tenth of a second; Update restores it and enables, disables or labels the button every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class FissionColonizerAbility : AbilityButton
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance.
	/// </summary>
	public static AbilityButton Ability;

	/// <summary>
	/// Seconds left before the highlight size is restored; -1 means idle.
	/// </summary>
	public float hideCursorTime = -1f;

	public override Unit ClosestReady()
	{
		var units = Selection.GetSelectedUnits();
		Unit closest = null;
		float closestDist = float.MaxValue;
		// Units are ranked by cooldown left, then by distance to the mouse. For example, two ready
		// units 8 and 3 away resolve to the one 3 away.
		float closestCooldown = float.MaxValue;

		for (int i = 0; i < units.Length; i++)
		{
			Unit unit = units[i];

			// Catch any disqualifications.
			if (unit.type != Unit.UnitType.Colonizer) { continue; }
			if (!unit.components.Has<UnitCanFission>()) { continue; }
			if (unit.components.Has<UnitFission>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanFission>().cost) { continue; }

			float dist;
			float currentCooldown;
			// Units without a cooldown count as 0 seconds, so they outrank every cooling unit.
			if (unit.components.Has<FissionColonizerCooldown>()) { currentCooldown = unit.components.Get<FissionColonizerCooldown>().timeRemaining; } else { currentCooldown = 0f; }

			if (currentCooldown < closestCooldown)
			{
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

		// Null when no selected unit qualifies.
		return closest;
	}

	public override int AmountCastable()
	{
		int val = 0;

		foreach (var unit in Selection.GetSelectedUnits())
		{
			if (unit.type != Unit.UnitType.Colonizer) { continue; }
			if (!unit.components.Has<UnitCanFission>()) { continue; }
			if (unit.components.Has<UnitFission>()) { continue; }
			if (unit.components.Has<FissionColonizerCooldown>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanFission>().cost) { continue; }
  
			val++;
		}

		return val;
	}

	public override void CastAll()
	{
		var units = Selection.GetSelectedUnits();
		// Records whether any unit cast; if none did, a single error sound plays.
		bool casted = false;

		for (int i = 0; i < units.Length; i++)
		{
			Unit unit = units[i];

			if (unit.type != Unit.UnitType.Colonizer) { continue; }
			if (!unit.components.Has<UnitCanFission>()) { continue; }
			if (unit.components.Has<UnitFission>()) { continue; }
			if (unit.components.Has<FissionColonizerCooldown>()) { continue; }
			if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitCanFission>().cost) { continue; }

			casted = true;
			// Cancelable work is cancelled before UnitFission is added.
			unit.components.Cancel();
			unit.components.Add<UnitFission>();
			unit.components.Get<UnitStats>().NutrientInventory -= unit.components.Get<UnitCanFission>().cost;
			// The shrink timer restarts and the confirm sound plays for each unit that casts.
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

		if (closest.type != Unit.UnitType.Colonizer) { SoundManager.PlaySound(SoundManager.Assets.Error); return; }
		// ClosestReady may pick a unit still cooling down, so that case is refused with the error
		// sound.
		if (closest.components.Has<FissionColonizerCooldown>() || closest.components.Has<UnitFission>()) { SoundManager.PlaySound(SoundManager.Assets.Error); return; }
		if (closest.components.Get<UnitStats>().NutrientInventory < closest.components.Get<UnitCanFission>().cost) { SoundManager.PlaySound(SoundManager.Assets.Error); return; }
		
		closest.components.Cancel();
		closest.components.Add<UnitFission>();
		closest.components.Get<UnitStats>().NutrientInventory -= closest.components.Get<UnitCanFission>().cost;
		hideCursorTime = 0.1f;
		highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
		SoundManager.PlaySound(SoundManager.Assets.AbilityConfirm);
	}

	public void Awake()
	{
		Ability = this;
	}

	/// <summary>
	/// Casts for one given unit without sounds. bypassCost skips both the nutrient check and the
	/// deduction.
	/// </summary>
	public override void Cast(Unit u, bool bypassCost = false, Unit target = null)
	{
		if (u == null) { return; }
		if (u.components.Has<FissionColonizerCooldown>() || u.components.Has<UnitFission>()) { return; }
		if (!bypassCost)
		{
			if (u.components.Get<UnitStats>().NutrientInventory < u.components.Get<UnitCanFission>().cost) { return; }
		}

		u.components.Cancel();
		u.components.Add<UnitFission>();
		if (!bypassCost)
		{
			u.components.Get<UnitStats>().NutrientInventory -= u.components.Get<UnitCanFission>().cost;
		}
		hideCursorTime = 0.1f;
		highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
	}

	public void Update()
	{
		// When the countdown reaches zero, only the highlight size is reset to 72 by 72.
		if (hideCursorTime != -1f)
		{
			hideCursorTime -= Time.deltaTime;
			if (hideCursorTime <= 0f)
			{
				hideCursorTime = -1f;
				highlight.rectTransform.sizeDelta = new Vector2(72f, 72f);
			}
		}

		int numCastable = AmountCastable();
		
		if (numCastable == 0)
		{
			Disable();
			amount.text = string.Empty;
			// With nothing castable, the blackout shows the best-ranked unit's cooldown fraction,
			// or is full when no unit qualifies.
			Unit closestUnit = ClosestReady();
			if (closestUnit == null)
			{
				blackout.fillAmount = 1f;
			}
			else
			{
				// If that unit has no cooldown, fillAmount keeps its previous value.
				if (closestUnit.components.Has<FissionColonizerCooldown>())
				{
					blackout.fillAmount = closestUnit.components.Get<FissionColonizerCooldown>().percentTimeRemaining;
				}
			}
		}
		else if (numCastable == 1)
		{
			// The number label appears only for two or more castable units.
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
