/*
 * Drives a soldier's look from animation requests. Start caches the renderers for the body, three
 * tails and DNA, plus the digestion particle system. Play ignores requests after Die, switches
 * digestion emission, calls the base Play, and then sets one ripple speed and height on all three
 * tails.
 */
using UnityEngine;

public class SoldierAnimation : UnitAnimation{
	Renderer tail1Renderer;
	Renderer tail2Renderer;
	Renderer tail3Renderer;
	Renderer bodyRenderer;
	Renderer dnaRenderer;

	ParticleSystem digestionParticleSystem;

	public override void Start () {
		base.Start();
		Soldier soldier = components.Get<Soldier> ();

		tail1Renderer = soldier.tail1.GetComponent<Renderer> ();
		tail2Renderer = soldier.tail2.GetComponent<Renderer> ();
		tail3Renderer = soldier.tail3.GetComponent<Renderer> ();
		bodyRenderer = soldier.body.GetComponent<Renderer> ();
		dnaRenderer = soldier.dna.GetComponent<Renderer> ();
		digestionParticleSystem = soldier.digestionParticleSystem;

		// Each material instance gets its own random seed between 50 and 300. The DNA renderer
		// gets no seed.
		bodyRenderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
		tail1Renderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
		tail2Renderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
		tail3Renderer.material.SetFloat("_Seed", Random.Range(50f, 300f));
	}
	
	public override void Play(AnimationType type) {

		// After Die has played, every later request is ignored.
		if(last == AnimationType.Die) {
			return;
		}

		// Unlike the colonizer, a soldier's Die is never turned into Burst.
		if(last == AnimationType.Digestion && type != AnimationType.Digestion) {
			digestionParticleSystem.enableEmission = false;
		}
		if(type == AnimationType.Digestion) {
			digestionParticleSystem.enableEmission = true;
		}
		
		base.Play(type);
		changeTailSpeed(type);
	}

	void changeTailSpeed(AnimationType animationName) {
		// Unlisted types keep 100 and 3. For example, Right or Left give speed 100 and height 5.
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
		if(tail1Renderer == null) {
			// Refetches every renderer if Play runs before Start has cached them.
			Soldier soldier = components.Get<Soldier> ();

			tail1Renderer = soldier.tail1.GetComponent<Renderer>();
			tail2Renderer = soldier.tail2.GetComponent<Renderer>();
			tail3Renderer = soldier.tail3.GetComponent<Renderer>();
			bodyRenderer = soldier.body.GetComponent<Renderer>();
			dnaRenderer = soldier.dna.GetComponent<Renderer>();
		}
		// Only Die slows the tails to 25 with height 6, sets a negative body ripple and darkens
		// the body and tail rims.
		if (animationName == AnimationType.Die) {
			speed = 25f;
			height = 6f;

			bodyRenderer.material.SetFloat("_Speed", 100f);
			bodyRenderer.material.SetFloat("_RippleHeight", -0.4f);
			bodyRenderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
			tail1Renderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
			tail2Renderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
			tail3Renderer.material.SetColor("_RimColor", new Color(0.01f, 0.01f, 0.01f));
		}
		
		// All three tails get the same speed and height, so they move in step.
		tail1Renderer.material.SetFloat("_Speed", speed);
		tail1Renderer.material.SetFloat("_RippleHeight", height);
		tail2Renderer.material.SetFloat("_Speed", speed);
		tail2Renderer.material.SetFloat("_RippleHeight", height);
		tail3Renderer.material.SetFloat("_Speed", speed);
		tail3Renderer.material.SetFloat("_RippleHeight", height);
	}

	public override void SetDamageColor(float p) {
		// Red and alpha both equal p. The DNA renderer is not tinted.
		Color c = new Color(p, 0, 0, p);
		bodyRenderer.material.SetColor("_WorldColor", c);
		tail1Renderer.material.SetColor("_WorldColor", c);
		tail2Renderer.material.SetColor("_WorldColor", c);
		tail3Renderer.material.SetColor("_WorldColor", c);
	}
	
	public override void SetDisolve(float p) {
		// The remaining fraction is inverted, so 1 means no dissolve. The DNA renderer dissolves
		// along with the body and tails.
		p = 1 - p;
		bodyRenderer.material.SetFloat("_DissolveAmount", p);
		tail1Renderer.material.SetFloat("_DissolveAmount", p);
		tail2Renderer.material.SetFloat("_DissolveAmount", p);
		tail3Renderer.material.SetFloat("_DissolveAmount", p);
		dnaRenderer.material.SetFloat("_DissolveAmount", p);
	}

	/// <summary>
	/// The detail layer is hidden for the main player and shown at alpha 1 for enemies.
	/// </summary>
	public override void SetMainPlayerColor() {
		bodyRenderer.material.SetFloat("_Detail1Alpha", 0);
	}

	public override void SetEnemyPlayerColor() {
		bodyRenderer.material.SetFloat("_Detail1Alpha", 1);
	}
}
