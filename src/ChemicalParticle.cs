/*
 * Base for chemical particle effects: each Awake sorts its renderer below the previous one, and
 * SetPercentage at zero or below stops emission.
 */
using UnityEngine;

public class ChemicalParticle : MonoBehaviour {
  [HideInInspector]
  public ParticleSystem particle;
  public static int particleNumber = -1;

  public virtual void Awake() {
    particle = gameObject.GetComponent<ParticleSystem>();
    particle.GetComponent<Renderer>().sortingOrder = particleNumber--;
  }

  public virtual void SetPercentage(float p) {
    if (p <= 0) {
      particle.enableEmission = false;
    }
  }
}
