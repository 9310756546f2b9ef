/*
 * Tracks enemy units inside a soldier's spear trigger and tells the registered UnitSpearManager
 * when the first one enters and when the last one leaves, so the spears' colliders are on only
 * while enemies are near.
 */
using UnityEngine;
using System.Collections.Generic;


public class SpearTriggerParent : MonoBehaviour {
  private UnitSpearManager manager;
  public bool hasSomeoneInTrigger = false;
  public List<Unit> unitsInTrigger = new List<Unit>();

  public void RegisterManager(UnitSpearManager manager) {
    this.manager = manager;
  }
  
  public void OnTriggerEnter(Collider collider) {
    Unit unit = collider.gameObject.GetComponent<Unit>();
    if (unit == null) {
      return;
    }

    // Units with the same owner as the manager's unit are ignored, both on entry and on exit.
    if (unit.components.GetComponent<UnitOwnership>().owner == manager.components.Get<UnitOwnership>().owner) {
      return;
    }

    hasSomeoneInTrigger = true;

    //If this is the first person to walk in.
    if (unitsInTrigger.Count == 0) {
      if (manager == null) {
        throw new System.Exception("No manager has registered this speartriggerparent.");
      }
      manager.EnemyIsClose();
    }

    unitsInTrigger.Add(unit);
  }

  public void OnTriggerExit(Collider collider) {
    Unit unit = collider.gameObject.GetComponent<Unit>();
    if (unit == null) {
      return;
    }

    if (unit.components.GetComponent<UnitOwnership>().owner == manager.components.Get<UnitOwnership>().owner) {
      return;
    }

    // List.Remove drops one entry per exit, so a unit that entered twice must exit twice before
    // the count reaches zero.
    unitsInTrigger.Remove(unit);

    if (unitsInTrigger.Count == 0) {
      hasSomeoneInTrigger = false;
      if (manager == null) {
        throw new System.Exception("No manager has registered this speartriggerparent.");
      }
      manager.NoEnemiesClose();
    }
  }
}
