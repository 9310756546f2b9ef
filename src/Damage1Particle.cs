/*
 * Damage particle whose SetPercentage, after the base zero check, sets its material's tint alpha
 * to 0.7 times the amount, so 0.5 gives 0.35.
 */
using UnityEngine;

public class Damage1Particle : ChemicalParticle {
  private Material particleMaterial;

  public override void Awake() {
    base.Awake();
    particleMaterial = GetComponent<Renderer>().material;
  }

  public override void SetPercentage (float p) {
    base.SetPercentage (p);
    Color startColor = particleMaterial.GetColor("_TintColor");
    startColor.a = p * .7f;
    particleMaterial.SetColor("_TintColor", startColor);
  }
}
