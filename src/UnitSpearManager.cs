/*
 * Holds a unit's spear slots: each registered location gets a dictionary key from 0 upward, mapped
 * to the Spear attached there or to null when empty. CreateNewSpear clones the registered template
 * into the lowest empty slot, and the registered SpearTriggerParent calls EnemyIsClose and
 * NoEnemiesClose to switch the colliders of every attached spear. Start derives both spear costs
 * from the unit's capacity, and the slot checks read keys below maxSpears.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSpearManager : Component {
  public List<GameObject> spearLocations = new List<GameObject>();
  public Dictionary<int, Spear> spears = new Dictionary<int, Spear>();
  public int maxSpears = 9;
  /// <summary>
  /// Stays at int.MaxValue until Start runs, so no inventory can pay for a spear before then.
  /// </summary>
  public int costMutagen1 = int.MaxValue;
  public int costNutrient = int.MaxValue;
  public SpearTriggerParent parentTrigger;
  public Spear templateSpear;
  /// <summary>
  /// Shared by all instances; holds the costs from whichever instance ran Start last.
  /// </summary>
  public static int lastMutagenCost;
  public static int lastNutrientCost;

  /// <summary>
  /// Reads keys 0 to maxSpears-1, so at least maxSpears locations must be registered first or the
  /// lookup throws KeyNotFoundException.
  /// </summary>
  public bool HasEmptySpearSlot() {
    for (int i = 0; i < maxSpears; i++) {
      if (spears[i] == null) return true;
    }
    return false;
  }

  public void DissolveAllAttachedSpears() {
    for (int i = 0; i < maxSpears; i++) {
      if (spears[i] != null) (spears[i] as SoldierSpear).Dissolve();
    }
  }

  public int AmountOfEmptySpearSlots() {
    int count = 0;
    for (int i = 0; i < maxSpears; i++) {
      if (spears[i] == null) count++;
    }
    return count;
  }

  public void Start() {
    // Cost is capacity over five rounded up: capacity 12 gives 2.4, so 3 of each.
    costMutagen1 = Mathf.CeilToInt(components.Get<UnitStats>().Capacity / 5f);
    costNutrient = Mathf.CeilToInt(components.Get<UnitStats>().Capacity / 5f);
    lastMutagenCost = costMutagen1;
    lastNutrientCost = costNutrient;
  }

  public bool CreateNewSpear() {
    bool hasEmptyIndex = false;
    int index = -1;
    // Takes the lowest empty index; returns false without creating anything when all maxSpears
    // slots hold spears.
    for (int i = 0; i < maxSpears; i++) {
      if (spears[i] == null) {
        hasEmptyIndex = true;
        index = i;
        break;
      }
    }

    if (!hasEmptyIndex) return false;

    if (templateSpear == null) {
      throw new System.Exception("TemplateSpear was not registed yet!");
    }
    var newSpearGo = Instantiate(templateSpear.gameObject, Vector3.zero, Quaternion.Euler(0,0,0)) as GameObject;
    Spear newSpear = newSpearGo.GetComponent<Spear>();
    // worldPositionStays false keeps the zero position as a local offset, so the spear sits
    // exactly on its slot's location.
    newSpearGo.transform.SetParent(spearLocations[index].transform, false);
    spears[index] = newSpear;
    newSpear.registerSpearManager(this);

    
    // New spears match the trigger's current state, since EnemyIsClose only reached spears that
    // existed when it ran.
    if (parentTrigger.hasSomeoneInTrigger) {
      newSpear.EnableColliders();
    } else {
      newSpear.DisableColliders();
    }

    return true;
  }

  /// <summary>
  /// Clears only the first slot holding this spear; an unknown spear leaves all slots unchanged.
  /// </summary>
  public void RemoveSpear(Spear s) {
    for (int i = 0; i < spears.Count; i++) {
      if (spears[i] == s) {
        spears[i] = null;
        return;
      }
    }
  }
  
  public void RegisterParentTrigger(SpearTriggerParent parentTrigger) {
    this.parentTrigger = parentTrigger;
    parentTrigger.RegisterManager(this);
  }
  
  public void RegisterSpearLocation(GameObject go) {
    spearLocations.Add(go);
    // The key equals the location's index in spearLocations, keeping the two aligned.
    spears.Add(spears.Count, null);
  }

  public void RegisterTemplateSpear(Spear templateSpear) {
    this.templateSpear = templateSpear;
  }

  /// <summary>
  /// Called by SpearTriggerParent when the first enemy enters; walks every registered slot, not
  /// just the first maxSpears.
  /// </summary>
  public void EnemyIsClose() {
    for (int i = 0; i < spears.Count; i++) {
      Spear spear = spears[i];
      if (spear == null) continue;

      spear.EnableColliders();
    }
  }

  public void NoEnemiesClose() {
    for (int i = 0; i < spears.Count; i++) {
      Spear spear = spears[i];
      if (spear == null) continue;

      spear.DisableColliders();
    }
  }
}
