/*
 * Spear ability button for selected soldiers: a soldier qualifies when it has a spear manager, an
 * empty spear slot and enough nutrient and mutagen1 for one spear. Casting fills as many empty
 * slots as the soldier can afford, charging both costs per spear, then adds a SoldierSpearCooldown
 * component, which blocks further casts while present. Update recounts the castable units every
 * frame to enable the button and show the count, and ClosestReady picks the unit for CastClosest
 * and for the cooldown overlay. A cast briefly grows the highlight, and Update shrinks it back
 * once hideCursorTime runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoldierSpearAbility : AbilityButton {
  /// <summary>
  /// Set to the latest instance in Awake.
  /// </summary>
  public static AbilityButton Ability;
  
  /// <summary>
  /// Seconds left before the highlight returns to normal size; -1 means no timer is running.
  /// </summary>
  public float hideCursorTime = -1.0f;

  /// <summary>
  /// Unlike AmountCastable, a unit on cooldown is still a candidate: the lowest remaining cooldown
  /// wins (zero without a cooldown component) and distance to the mouse on the ground plane breaks
  /// ties. Example: A with 0.2s left at distance 1 and B ready at distance 10 gives B. Returns null
  /// when no selected unit qualifies.
  /// </summary>
  public override Unit ClosestReady() {
    Unit[] units = Selection.GetSelectedUnits();
    Unit closestUnit = null;
    float closestDistance = float.MaxValue;
    float recallTimeRemaining = float.MaxValue;

    for (int i = 0; i < units.Length; i++) {
      Unit unit = units[i];
      if (unit.type != Unit.UnitType.Soldier) {
        continue;
      }

      if (!unit.components.Has<UnitSpearManager>()) {
        continue;
      }

      //See if we can use the soldier
      if (!unit.components.Get<UnitSpearManager>().HasEmptySpearSlot()) {
        continue;
      }

      if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitSpearManager>().costNutrient) {
        continue;
      }

      if (unit.components.Get<UnitStats>().Mutagen1Inventory < unit.components.Get<UnitSpearManager>().costMutagen1) {
        continue;
      }
      float cooldown;
      if (unit.components.Has<SoldierSpearCooldown>()) {
        cooldown = unit.components.Get<SoldierSpearCooldown>().timeRemaining;
      } else {
        cooldown = 0.0f;
      }

      // The first qualifying unit always passes this test, since recallTimeRemaining starts at
      // float.MaxValue.
      if (cooldown < recallTimeRemaining) {
        float distance = unit.components.Get<UnitPosition>().Distance(Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);
        closestUnit = unit;
        closestDistance = distance;
        recallTimeRemaining = cooldown;
      } else if (cooldown == recallTimeRemaining) {
        float distance = unit.components.Get<UnitPosition>().Distance(Hover.WorldMousePosition.x, Hover.WorldMousePosition.z);
        if (distance >= closestDistance) {
          continue;
        }
        closestUnit = unit;
        closestDistance = distance;
        recallTimeRemaining = cooldown;
      }
    }

    return closestUnit;
  }

  /// <summary>
  /// Counts only units that could cast right now, so a soldier on cooldown is left out here
  /// although ClosestReady may still return it.
  /// </summary>
  public override int AmountCastable() {
    int count = 0;

    foreach (var unit in Selection.GetSelectedUnits()) {
      if (unit.type != Unit.UnitType.Soldier) {
        continue;
      }

      if (!unit.components.Has<UnitSpearManager>()) {
        continue;
      }
      //See if we can use the soldier
      if (!unit.components.Get<UnitSpearManager>().HasEmptySpearSlot()) {
        continue;
      }

      if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitSpearManager>().costNutrient) {
        continue;
      }

      if (unit.components.Get<UnitStats>().Mutagen1Inventory < unit.components.Get<UnitSpearManager>().costMutagen1) {
        continue;
      }

      //If its on cooldown then we cant cast it.
      if (unit.components.Has<SoldierSpearCooldown>()) {
        continue;
      }

      count++;
    }

    return count;
  }

  /// <summary>
  /// Every qualifying selected soldier casts; the confirm sound plays once per soldier that cast,
  /// and the error sound plays only when none did.
  /// </summary>
  public override void CastAll() {
    Unit[] units = Selection.GetSelectedUnits();
    bool didAnything = false;
    for (int i = 0; i < units.Length; i++) {
      Unit unit = units[i];
      if (unit.type != Unit.UnitType.Soldier) {
        continue;
      }

      if (!unit.components.Has<UnitSpearManager>()) {
        continue;
      }
      //See if we can use the soldier
      if (!unit.components.Get<UnitSpearManager>().HasEmptySpearSlot()) {
        continue;
      }

      if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitSpearManager>().costNutrient) {
        continue;
      }

      if (unit.components.Get<UnitStats>().Mutagen1Inventory < unit.components.Get<UnitSpearManager>().costMutagen1) {
        continue;
      }

      //If its on cooldown then we cant cast it.
      if (unit.components.Has<SoldierSpearCooldown>()) {
        continue;
      }
      didAnything = true;
      //Get the amount of empty spear slots
      int amount = unit.components.Get<UnitSpearManager>().AmountOfEmptySpearSlots();
      // Affordability is rechecked per spear because each one deducts both costs. Example: 3 empty
      // slots, cost 10 each, 25 nutrient and plenty of mutagen1 gives 2 spears and leaves 5
      // nutrient.
      for (int j = 0; j < amount; j++) {
        //See if we have enough resources to cast this.
        if (unit.components.Get<UnitStats>().NutrientInventory < (unit.components.Get<UnitSpearManager>().costNutrient)) {
            break;
        }
        if (unit.components.Get<UnitStats>().Mutagen1Inventory < (unit.components.Get<UnitSpearManager>().costMutagen1)) {
            break;
        }
        //Create a new spear
        unit.components.Get<UnitSpearManager>().CreateNewSpear();
        //Remove the resources
        unit.components.Get<UnitStats>().NutrientInventory -= unit.components.Get<UnitSpearManager>().costNutrient;
        unit.components.Get<UnitStats>().Mutagen1Inventory -= unit.components.Get<UnitSpearManager>().costMutagen1;
      }
    
      //Start the cooldown
      unit.components.Add<SoldierSpearCooldown>();
      // Grows the highlight; Update resets it to 72 by 72 once the 0.1 seconds run out.
      hideCursorTime = 0.1f;
      highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);
      SoundManager.PlaySound(SoundManager.Assets.AbilityConfirm);
    }
    if (!didAnything) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
    }
  }

  //Cast the ability on the closest ready unit.
  public override void CastClosest() {
    // ClosestReady may return a soldier still on cooldown, so the checks below reject it with the
    // error sound; an empty slot was already required there.
    Unit unit = ClosestReady();
    if (unit == null) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
      return;
    }

    if (unit.type != Unit.UnitType.Soldier) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
      return;
    }

    if (unit.components.Has<SoldierSpearCooldown>()) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
      return;
    }

    if (unit.components.Get<UnitStats>().NutrientInventory < unit.components.Get<UnitSpearManager>().costNutrient) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
      return;
    }

    if (unit.components.Get<UnitStats>().Mutagen1Inventory < unit.components.Get<UnitSpearManager>().costMutagen1) {
      SoundManager.PlaySound(SoundManager.Assets.Error);
      return;
    }
    
    // Same per-spear loop as CastAll, stopping as soon as either resource falls below its cost.
    int amount = unit.components.Get<UnitSpearManager>().AmountOfEmptySpearSlots();
    for (int j = 0; j < amount; j++) {
      //See if we have enough resources to cast this.
      if (unit.components.Get<UnitStats>().NutrientInventory < (unit.components.Get<UnitSpearManager>().costNutrient)) {
          break;
      }
      if (unit.components.Get<UnitStats>().Mutagen1Inventory < (unit.components.Get<UnitSpearManager>().costMutagen1)) {
          break;
      }
      //Create a new spear
      unit.components.Get<UnitSpearManager>().CreateNewSpear();
      //Remove the resources
      unit.components.Get<UnitStats>().NutrientInventory -= unit.components.Get<UnitSpearManager>().costNutrient;
      unit.components.Get<UnitStats>().Mutagen1Inventory -= unit.components.Get<UnitSpearManager>().costMutagen1;
    }
    
    //Start the cooldown
    unit.components.Add<SoldierSpearCooldown>();
    hideCursorTime = 0.1f;
    highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);

    SoundManager.PlaySound(SoundManager.Assets.AbilityConfirm);
  }

  public void Awake() {
    Ability = this;
  }

  /// <summary>
  /// Casts for one given unit without playing a sound; with bypassCost the resource checks and
  /// deductions are skipped.
  /// </summary>
  public override void Cast(Unit u, bool bypassCost=false, Unit target=null) {
    if (u == null) {
      return;
    }

    if (u.components.Has<SoldierSpearCooldown>()) {
      return;
    }

    if (!bypassCost && u.components.Get<UnitStats>().NutrientInventory < u.components.Get<UnitSpearManager>().costNutrient) {
      return;
    }

    if (!bypassCost && u.components.Get<UnitStats>().Mutagen1Inventory < u.components.Get<UnitSpearManager>().costMutagen1) {
      return;
    }
    
    // With bypassCost every empty slot gets a spear; otherwise the loop also stops at the first
    // spear the unit cannot afford.
    int amount = u.components.Get<UnitSpearManager>().AmountOfEmptySpearSlots();
    for (int j = 0; j < amount; j++) {
      //See if we have enough resources to cast this.
      if (!bypassCost && u.components.Get<UnitStats>().NutrientInventory < (u.components.Get<UnitSpearManager>().costNutrient)) {
          break;
      }
      if (!bypassCost && u.components.Get<UnitStats>().Mutagen1Inventory < (u.components.Get<UnitSpearManager>().costMutagen1)) {
          break;
      }
      //Create a new spear
      u.components.Get<UnitSpearManager>().CreateNewSpear();
      //Remove the resources
      if (!bypassCost) {
        u.components.Get<UnitStats>().NutrientInventory -= u.components.Get<UnitSpearManager>().costNutrient;
      }
      if (!bypassCost) {
        u.components.Get<UnitStats>().Mutagen1Inventory -= u.components.Get<UnitSpearManager>().costMutagen1;
      }
    }
    
    //Start the cooldown
    u.components.Add<SoldierSpearCooldown>();
    hideCursorTime = 0.1f;
    highlight.rectTransform.sizeDelta = new Vector2(growSize, growSize);

  }

  public void Update() {
    // -1 is the idle value; the exact comparison holds because the reset below assigns -1
    // directly.
    if (hideCursorTime != -1) {
      hideCursorTime -= Time.deltaTime;
      if (hideCursorTime <= 0.0f) {
        hideCursorTime = -1;
        highlight.rectTransform.sizeDelta = new Vector2(72f, 72f);
      }
    }

    //Determain the how many selected units can cast this.
    int count = AmountCastable();
    
    //When amount is 0 its black if 1 its normal
    if (count == 0) {
      // Nothing castable: the button is disabled and the blackout is either fully covered when no
      // unit qualifies at all, or shows the remaining cooldown fraction of the unit ClosestReady
      // picks.
      Disable();
      amount.text = string.Empty;

      Unit unit = ClosestReady();
      if (unit == null) {
        blackout.fillAmount = 1;
        return;
      }
      //If its on cooldown with a timer
      if (unit.components.Has<SoldierSpearCooldown>()) {
        blackout.fillAmount = unit.components.Get<SoldierSpearCooldown>().percentTimeRemaining;
      }
    } else if (count == 1){
      // A single castable unit shows no number; two or more show the count.
      Enable();
      amount.text = string.Empty;
    } else {
      Enable();
      amount.text = count.ToString();
    }
  }
}
