/*
 * Spear cooldown component whose timer is set to half a second when it is added.
 */
using UnityEngine;

public class SoldierSpearCooldown : AbilityCooldown {
  public void Awake() 
  {
    SetTime(0.5f);
  }
}
