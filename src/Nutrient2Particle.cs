/*
 * Stops emission at zero through the base, then scales emission rate by 20 and size by 1.
 */
using UnityEngine;

public class Nutrient2Particle : ChemicalParticle {
  public override void SetPercentage (float p) {
    base.SetPercentage (p);
    particle.emissionRate = p * 20;
    particle.startSize = p * 1;
  }
}
