/*
 * Drives a colonizer's look from animation requests. Start caches the body and tail renderers and
 * the particle systems from the Colonizer component, then seeds both materials. Play ignores
 * requests once Die has played, switches digestion and cloud emission, hands the request to the
 * base class, and then retunes the tail ripple.
 */
using UnityEngine;
using UnitSampleGameScripts;

public class ColonizerAnimation : UnitAnimation {
		Renderer tailRenderer;
		Renderer bodyRenderer;
		ParticleSystem digestionParticleSystem;
		ParticleSystem cloudParticleSystem;
		ParticleSystem absorbNutrient1ParticleSystem;
		ParticleSystem absorbNutrient2ParticleSystem;
		ParticleSystem absorbMutation1ParticleSystem;
		ParticleSystem absorbMutation2ParticleSystem;
		ParticleSystem absorbMutation3ParticleSystem;
		
		public override void Start() {
				base.Start();
				Colonizer colonizer = components.Get<Colonizer>();
				tailRenderer = colonizer.tail.GetComponent<Renderer>();
				bodyRenderer = colonizer.body.GetComponent<Renderer>();

				digestionParticleSystem = colonizer.digestionParticleSystem;
				cloudParticleSystem = colonizer.cloudParticleSystem;
				absorbNutrient1ParticleSystem = colonizer.absorbNutrient1ParticleSystem;
				absorbNutrient2ParticleSystem = colonizer.absorbNutrient2ParticleSystem;
				absorbMutation1ParticleSystem = colonizer.absorbMutation1ParticleSystem;
				absorbMutation2ParticleSystem = colonizer.absorbMutation2ParticleSystem;
				absorbMutation3ParticleSystem = colonizer.absorbMutation3ParticleSystem;

				// Renderer.material returns a material instance for this renderer alone, so each
				// colonizer gets its own seed between 50 and 300, and its body and tail ripple out
				// of step.
				bodyRenderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
				tailRenderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
		}

		public override void SetMainPlayerColor() {
				bodyRenderer.material.SetFloat("_Detail0Alpha", 0);
		}

		public override void SetEnemyPlayerColor() {
				bodyRenderer.material.SetFloat("_Detail0Alpha", 1);
		}

		public override void Play(AnimationType type) {

				// After Die has played, every later request is dropped, so a dying unit is never
				// pulled back into another animation.
				if(last == AnimationType.Die) {
						return;
				}

				// The integer Random.Range leaves out its upper bound and returns 0 or 1, so half
				// of all deaths play as Burst.
				if(type == AnimationType.Die && Random.Range(0, 2) == 1) {
						type = AnimationType.Burst;
				}

				// Emission is switched off only when leaving Digestion, so repeated Digestion
				// requests leave the same particles running.
				if(last == AnimationType.Digestion && type != AnimationType.Digestion) {
						digestionParticleSystem.enableEmission = false;
				}
				if(type == AnimationType.Digestion) {
						digestionParticleSystem.enableEmission = true;
				}

				if(last == AnimationType.ColonizerCloud && type != AnimationType.ColonizerCloud) {
						cloudParticleSystem.enableEmission = false;
				}
				if(type == AnimationType.ColonizerCloud) {
						cloudParticleSystem.enableEmission = true;
				}

				base.Play(type);
				changeTailSpeed(type);
		}

		void changeTailSpeed(AnimationType animationName) {
				// Idle and any other unlisted type keep speed 100 and height 3. For example,
				// Forward ends with speed 600 and height 2.
				float speed = 100.0f;
				float height = 3f;

				if (animationName == AnimationType.Right || animationName == AnimationType.Left) {
						speed = 100f;
						height = 5f;
				}

				if (animationName == AnimationType.Digestion) {
						speed = 300.0f;
						height = 3f;
				}
				if (animationName == AnimationType.Forward) {
						speed = 600f;
						height = 2f;
				}
				//Need to set the rippleVar
				if(tailRenderer == null) {
						// Fetches the renderers here if Play runs before Start has cached them.
						Colonizer colonizer = components.Get<Colonizer>();
						tailRenderer = colonizer.tail.GetComponent<Renderer>();
						bodyRenderer = colonizer.body.GetComponent<Renderer>();
				}
				// Die and Burst slow the tail to 25 at height 6, set a negative body ripple and
				// darken both rim colours.
				if (animationName == AnimationType.Die || animationName == AnimationType.Burst) {
						speed = 25f;
						height = 6f;

						bodyRenderer.material.SetFloat("_Speed", 100f);
						bodyRenderer.material.SetFloat("_RippleHeight", -0.4f);
						bodyRenderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
						tailRenderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
				}

				tailRenderer.material.SetFloat("_Speed", speed);
				tailRenderer.material.SetFloat("_RippleHeight", height);
		}

		public override void SetDamageColor(float p) {
						// The damage level p drives both red and alpha: 0.5 gives (0.5, 0, 0,
						// 0.5), and 0 gives a clear tint.
						Color c = new Color(p, 0, 0, p);
						bodyRenderer.material.SetColor("_WorldColor", c);
						tailRenderer.material.SetColor("_WorldColor", c);
				}

		public override void SetDisolve(float p) {
				// Callers pass the fraction left, so the value is inverted: 1 leaves the unit
				// whole, and 0.25 dissolves it by 0.75.
				p = 1 - p;
				bodyRenderer.material.SetFloat("_DissolveAmount", p);
			tailRenderer.material.SetFloat("_DissolveAmount", p);
		}
}
