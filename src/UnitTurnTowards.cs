/*
 * Turns the unit about its vertical axis each frame toward a target unit or a fixed ground point.
 * The turn is limited to turnSpeed degrees per frame, and the component removes itself once the
 * unit faces the target or a target unit disappears.
 */
using UnityEngine;

public class UnitTurnTowards : Component
{

	private Unit target;
	private int targetX;
	private int targetY;

	private bool hasTarget = false;
	private bool targetUnit = false;
	public float turnSpeed;

	public void SetTarget(Unit target)
	{
		UnitStats stats = components.Get<UnitStats> ();
		// For example, a Manoeuvrability of 20 and a Speed of 10 give 2 degrees per frame.
		turnSpeed = (stats.Manoeuvrability + stats.Speed) / 15;
		this.target = target;
		this.hasTarget = true;
		this.targetUnit = true;
	}

	public void SetTarget(float x, float y)
	{
		UnitStats stats = components.Get<UnitStats> ();
		turnSpeed = (stats.Manoeuvrability + stats.Speed) / 15;
		this.targetX = (int)x;
		this.targetY = (int)y;
		this.hasTarget = true;
		this.targetUnit = false;
	}

	private void Update ()
	{
		if (!this.hasTarget) {
			return;
		}

		if (targetUnit) {
			// A target destroyed meanwhile ends the turn.
			if (target == null) {
				this.components.Remove<UnitTurnTowards>();
				return;
			}
			Turn((int)target.transform.position.x, (int)target.transform.position.z);
		}
		else {
			Turn(targetX, targetY);
		}
	}

	private void Turn(int x, int y)
	{
		Vector3 forward = transform.forward;
		Vector3 right = Vector3.Cross(Vector3.up, forward);
		Vector3 targetDir;
		// Level with the unit, so its height never keeps the angle from reaching zero.
		targetDir = new Vector3(x, transform.position.y, y) - transform.position;
		float angle = Vector3.Angle(targetDir, forward);
		// Cross(up, forward) points to the unit's right, so a positive dot product means the
		// target is on the right and the positive yaw below turns toward it.
		float sign = Mathf.Sign(Vector3.Dot(targetDir, right));
		float amountToTurn = sign * angle;
		// The step is clamped to the angle left, so the turn never overshoots; with 1.5 degrees
		// left and a turnSpeed of 2, it turns exactly 1.5.
		if (amountToTurn > 0) {
			transform.Rotate(0, turnSpeed < amountToTurn ? turnSpeed : amountToTurn, 0);
		}
		else if (amountToTurn < 0) {
			transform.Rotate(0, -turnSpeed > amountToTurn ? -turnSpeed : amountToTurn, 0);
		}
		else {
			// Only an angle of exactly zero ends the turn and removes the component.
			this.components.Remove<UnitTurnTowards>();
		}
	}
}
