/*
 * Scales emission rate by 20 and start size by 1, skipping the base zero check.
 */
using UnityEngine;

public class Nutrient1Particle : ChemicalParticle {
  public override void SetPercentage (float p) {
    particle.emissionRate = p * 20;
    particle.startSize = p * 1;
  }
}
