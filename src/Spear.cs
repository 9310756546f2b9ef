/*
 * Base component for a spear attached to a soldier's spear slot: it keeps the UnitSpearManager
 * that created it through registerSpearManager, and each collider and trigger method throws unless
 * a subclass overrides it.
 */
using UnityEngine;

public class Spear : MonoBehaviour {
  [HideInInspector]
  public UnitSpearManager manager;

  public void registerSpearManager(UnitSpearManager manager) {
    this.manager = manager;
  }

  public virtual void EnableColliders() {
    throw new System.Exception("Enable Colliders has not been overridden, and it needs to be.");
  }

  public virtual void DisableColliders() {
    throw new System.Exception("Disable Colliders has not been overridden, and it needs to be.");
  }

  public virtual void OnTriggerEnter(Collider c) {
    throw new System.Exception("OnTriggerEnter has not been overridden, and it needs to be.");
  }

  public virtual void OnTriggerExit(Collider c) {
    throw new System.Exception("OnTriggerExit has not been overridden, and it needs to be.");
  }
}
