/*
 * Controls one spear that fades in through a dissolve shader, waits, and fades out. During the
 * grow phase it ignores hits. After that, the first enemy unit it touches takes 5 damage and a
 * push, and the spear sticks to that unit, leaves its manager and starts a 3-second timer before
 * dissolving and destroying itself. Dissolve switches straight to the fade-out.
 */
using UnityEngine;

public class SoldierSpear : Spear {
	public SphereCollider tip;

	private Renderer r;

	public Texture disolve2;

	public bool isTriggered;

	private SoldierSpearPhase phase = SoldierSpearPhase.grow;

	enum SoldierSpearPhase {
		grow, wait, shrink
	}

	/// <summary>
	/// Example: fade runs from 0 to 1. Grow adds 0.005 per frame (200 frames) and shrink subtracts
	/// 0.01 (100 frames), both regardless of frame time.
	/// </summary>
	private float fade = 0;

	private float curWaitAmount = 0;
	/// <summary>
	/// Seconds, counted with Time.deltaTime only after the spear has hit something.
	/// </summary>
	private float maxWaitAmount = 3;

	public override void DisableColliders () {
		this.tip.enabled = false;
	}

	public override void EnableColliders () {
		this.tip.enabled = true;
	}

	private void Start () {
		this.r = this.GetComponent<Renderer> ();
		// Starts at fade 0, which the shader receives as _DissolveAmount 1.
		SetDissolvePercent (0);
	}

	public override void OnTriggerEnter(Collider c) {
		// Only the first hit counts, and none count until growing has finished.
		if (this.isTriggered) { return; }
		if (this.phase == SoldierSpearPhase.grow) { return; }

		var u = c.gameObject.GetComponent<Unit> ();
		if (u == null) { return; }

		if (u.components.Has<UnitDeath> ()) { return; }

		if (this.manager.components.Has<UnitDeath> ()) { return; }

		// Hits on units with the same owner are ignored, and so are World units hit by an Enemy1
		// spear.
		if (u.components.Get<UnitOwnership>().owner == this.manager.components.Get<UnitOwnership>().owner) { return; }

		if (u.components.Get<UnitOwnership>().owner == Player.World && this.manager.components.Get<UnitOwnership>().owner == Player.Enemy1) { return; }

		// Parenting with worldPositionStays true keeps the spear where it is while it moves with
		// the hit unit.
		this.gameObject.transform.SetParent (c.gameObject.transform, true);
		this.manager.RemoveSpear (this);

		this.isTriggered = true;
		u.components.Get<UnitHealth>().Damage(5);
		// Moves the spear 2.5 units along its forward axis, then pushes the hit unit with a force
		// of 2000 along that axis, applied at the spear's new position.
		this.gameObject.transform.position = this.gameObject.transform.position + this.gameObject.transform.forward * 2.5f;

		u.components.GetRigidbody ().AddForceAtPosition(this.gameObject.transform.forward * 2000, this.transform.position);
	}

	public void Dissolve () {
		phase = SoldierSpearPhase.shrink;
	}

	public void Update () {
		switch (phase) {
		case SoldierSpearPhase.grow:
			this.fade += 0.005f;
			SetDissolvePercent (this.fade);
			if (this.fade >= 1) {
				this.phase = SoldierSpearPhase.wait;
			}
			break;
		case SoldierSpearPhase.wait:
			// An untriggered spear waits here with no time limit. After a hit, just over 3 s of
			// wait switches to shrink and swaps in the second dissolve texture.
			if (!this.isTriggered) { return; }

			this.curWaitAmount += Time.deltaTime;
			if (this.curWaitAmount > this.maxWaitAmount) {
                phase = SoldierSpearPhase.shrink;
                r.material.SetTexture("_DissolveTex", disolve2);
			}
			break;
		case SoldierSpearPhase.shrink:
			this.fade -= 0.01f;
			SetDissolvePercent (this.fade);
			if (fade <= 0) {
				Object.Destroy (this.gameObject);
			}
			break;
		}
	}

	public void SetDissolvePercent (float p) {
		// Clamps p to the range 0..1 and inverts it before sending it to the shader: p 0.25 sends
		// _DissolveAmount 0.75.
		if (p > 1) {
			p = 1;
		}

		if (p < 0) {
			p = 0;
		}

		p = 1 - p;

		this.r.material.SetFloat ("_DissolveAmount", p);
	}

	public override void OnTriggerExit(Collider c) {

	}
}
