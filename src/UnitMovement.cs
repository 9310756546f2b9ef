using UnityEngine;

/// <summary>
/// Turns toward a point or a unit and moves there at the Speed stat. At a point it stops within its
/// footprint and removes itself; a unit is followed until this is cancelled or the unit is gone.
/// </summary>
public class UnitMovement : Component
{
	Vector3 goal;
	Unit target;
	bool hasGoal;
	bool followsUnit;

	public void MoveTo(float x, float z)
	{
		MoveTo(new Vector3(x, 0, z));
	}

	public void MoveTo(Vector3 position)
	{
		goal = new Vector3(position.x, 0, position.z);
		followsUnit = false;
		hasGoal = true;
	}

	public void MoveTo(Unit unit)
	{
		target = unit;
		followsUnit = true;
		hasGoal = true;
	}

	void Update()
	{
		if (!hasGoal) return;

		float reach = components.Get<Unit>().footprint;
		if (followsUnit) {
			if (target == null) {
				Stop();
				return;
			}
			goal = new Vector3(target.transform.position.x, 0, target.transform.position.z);
			reach += target.footprint;
		}

		Vector3 toGoal = goal - new Vector3(transform.position.x, 0, transform.position.z);
		if (toGoal.magnitude <= reach) {
			if (!followsUnit) {
				Stop();
			}
			else {
				Play(AnimationType.Idle);
			}
			return;
		}

		UnitStats stats = components.Get<UnitStats>();
		// UnitTurnTowards turns (Manoeuvrability + Speed) / 15 degrees a frame; at 30 frames a second
		// that is twice the sum each second.
		float turnSpeed = (stats.Manoeuvrability + stats.Speed) * 2f;
		float angle = AngleTest.AngleSigned(transform.forward, toGoal, Vector3.up);
		float turn = Mathf.Clamp(angle, -turnSpeed * Time.deltaTime, turnSpeed * Time.deltaTime);
		transform.Rotate(0, turn, 0);

		if (Mathf.Abs(angle) > 45f) {
			Play(angle > 0 ? AnimationType.Right : AnimationType.Left);
			return;
		}

		Play(AnimationType.Forward);
		float step = Mathf.Min(stats.Speed * Time.deltaTime, toGoal.magnitude);
		transform.position += transform.forward * step;
	}

	void Play(AnimationType type)
	{
		if (components.Has<UnitAnimation>() && components.Get<UnitAnimation>().last != type) {
			components.Get<UnitAnimation>().Play(type);
		}
	}

	void Stop()
	{
		Play(AnimationType.Idle);
		components.Remove<UnitMovement>();
	}
}
