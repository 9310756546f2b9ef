/*
 * Runs a particle cloud with a trigger sphere that grows when fed, shrinks when left alone, and
 * finally destroys itself. SetCreator sizes the cloud from the creating unit's stats. Grow adds to
 * currentSize up to maxSize and resets every timer. Update waits out the sustain time, then takes
 * 5 off the size each maxTimerShrinking seconds; once the size is zero it waits maxTimerDelete
 * seconds, detaches from units and destroys the object. Trigger events tag units by owner with
 * UnitInAlliedCloud or UnitInEnemyCloud and keep this cloud's two unit lists.
 */
using UnityEngine;

using System.Collections.Generic;

public class ColonizerCloudObject : MonoBehaviour
{
	public ParticleSystem _particle;
	public SphereCollider sphereCollider;

	/// <summary>
	/// Assigned in SetCreator; SetRadius writes the particle radius through it, so SetCreator must
	/// run before Grow.
	/// </summary>
	ParticleSystem.ShapeModule shape;

	public float maxSize;
	public float currentSize;
	public float maxTimerSustain;
	float maxTimerSustainBase;
	float maxTimerShrinking = 1f;
	float maxTimerDelete = 8f;

	float curTimerShrinking;
	float curTimerSustain;
	float curTimerDelete;

	bool hasGrownSinceLastCheck;

	public List<Unit> alliedUnitsInCloud = new List<Unit>();
	public List<Unit> enemyUnitsInCloud = new List<Unit>();

	public Player owner;
	public Unit owningUnit;

	public float damage;

	public void SetCreator(Unit u)
	{
		if (u == null) { return; }

		owningUnit = u;
		// For example, Capacity 10 gives maxSize 50 and a base sustain of about 3.3 seconds.
		maxSize = u.components.Get<UnitStats>().Capacity * 5f;
		maxTimerSustainBase = u.components.Get<UnitStats>().Capacity / 3f;
		maxTimerSustain = 0.1f;
		shape = _particle.shape;
		maxSize = u.components.Get<UnitStats>().Capacity * 5f;

		owner = u.components.Get<UnitOwnership>().owner;

		damage = u.components.Get<UnitStats>().Potency / 20f;

		// currentSize stays 0 here, so Update counts toward deletion until the first Grow. With
		// maxSize 50, a radius of 10 gives an emission of 10/50*95+5 = 24.
		SetRadius(u.footprint * 2f);

		if (u.components.Get<UnitOwnership>().owner == Player.Enemy1)
		{
			GetComponent<Renderer>().material.SetColor( "_TintColor", new Color(0.47f, 0.32f, 0.14f, .25f));
		}
	}

	void SetRadius(float r)
	{
		if (r > maxSize) { r = maxSize; }

		shape.radius = r;
		sphereCollider.radius = r;

		// Emission runs from 5 at radius 0 to 100 at maxSize. Sustain scales with the radius the
		// same way, so smaller clouds start shrinking sooner.
		_particle.emissionRate = ((r / maxSize) * 95) + 5;
		maxTimerSustain = maxTimerSustainBase*(r / maxSize);
	}

	void OnTriggerEnter(Collider col)
	{
		Unit newUnit = col.gameObject.GetComponent<Unit>();
		if (newUnit == null) { return; }

		// A unit with the same owner is an ally; any other owner counts as an enemy.
		if (newUnit.components.Get<UnitOwnership>().owner == owner)
		{
			// The marker component is created on first entry, and it lists every cloud the unit is
			// inside.
			if (!newUnit.components.Has<UnitInAlliedCloud>()) { newUnit.components.Add<UnitInAlliedCloud>(); }
			newUnit.components.Get<UnitInAlliedCloud>().AddCloud(this);
			alliedUnitsInCloud.Add(newUnit);
		}
		else
		{
			if (!newUnit.components.Has<UnitInEnemyCloud>()) { newUnit.components.Add<UnitInEnemyCloud>(); }
			newUnit.components.Get<UnitInEnemyCloud>().AddCloud(this);
			enemyUnitsInCloud.Add(newUnit);
		}
	}

	void OnTriggerExit(Collider col)
	{
		Unit newUnit = col.gameObject.GetComponent<Unit>();
		if (newUnit == null) { return; }

		if (newUnit.components.Get<UnitOwnership>().owner == owner)
		{
			if (newUnit.components.Has<UnitInAlliedCloud>())
			{
				newUnit.components.Get<UnitInAlliedCloud>().RemoveCloud(this);
				// The marker is removed only once the unit has left every cloud.
				if (newUnit.components.Get<UnitInAlliedCloud>().clouds.Count == 0)
				{
					newUnit.components.Remove<UnitInAlliedCloud>();
				}
				alliedUnitsInCloud.Remove(newUnit);
			}
		}
		else
		{
			if (newUnit.components.Has<UnitInEnemyCloud>())
			{
				newUnit.components.Get<UnitInEnemyCloud>().RemoveCloud(this);
				if (newUnit.components.Get<UnitInEnemyCloud>().clouds.Count == 0)
				{
					newUnit.components.Remove<UnitInEnemyCloud>();
				}
				enemyUnitsInCloud.Remove(newUnit);
			}
		}
	}

	public void Grow(Unit grower)
	{
		// Feeding an empty cloud switches emission back on.
		if (currentSize <= 0)
		{
			_particle.enableEmission = true;
		}

		// For example, a feeder with Metabolism 30 adds 3 to currentSize.
		currentSize += grower.components.Get<UnitStats>().Metabolism / 10f;
		if (currentSize > maxSize)
		{
			currentSize = maxSize;
		}
		
		hasGrownSinceLastCheck = true;
		// Feeding resets the timers, so a fed cloud never shrinks and its delete wait starts anew.
		curTimerSustain = 0f;
		curTimerShrinking = 0f;
		curTimerDelete = 0f;

		SetRadius(currentSize);
	}

	void Update()
	{
		// An empty cloud counts toward deletion, and Grow zeroes this timer.
		if (currentSize <= 0)
		{
			curTimerDelete += Time.deltaTime;
			if (curTimerDelete > maxTimerDelete)
			{
				// Units are detached from this cloud before it is destroyed, but their marker
				// components stay.
				for (int u = 0; u < alliedUnitsInCloud.Count; u++)
				{
					if (alliedUnitsInCloud[u].components.Has<UnitInAlliedCloud>())
					{
						alliedUnitsInCloud[u].components.Get<UnitInAlliedCloud>().RemoveCloud(this);
					}
				}
				for (int u = 0; u < enemyUnitsInCloud.Count; u++)
				{
					if (enemyUnitsInCloud[u].components.Has<UnitInEnemyCloud>())
					{
						enemyUnitsInCloud[u].components.Get<UnitInEnemyCloud>().RemoveCloud(this);
					}
				}
				Object.Destroy(gameObject);
			}

			return;
		}

		// Wait until our sustain time has elapsed.
		if (curTimerSustain >= maxTimerSustain)
		{
			// If we grew during the sustain time, do not shrink.
			if (hasGrownSinceLastCheck)
			{
				// Clearing the flag and the timer starts a fresh sustain window.
				hasGrownSinceLastCheck = false;

				curTimerSustain = 0f;

				return;
			}

			// Otherwise, do some timing.
			curTimerShrinking += Time.deltaTime;
			if (curTimerShrinking >= maxTimerShrinking)
			{
				curTimerShrinking = 0f;
				// For example, a size of 12 drops to 7, then 2, then clamps to 0 and stops
				// emitting.
				currentSize -= 5;
				if (currentSize <= 0)
				{
					currentSize = 0f;
					curTimerSustain = 0f;
					_particle.enableEmission = false;
				}
				SetRadius(currentSize);
			}
		}
		else
		{
			curTimerSustain += Time.deltaTime;
		}
	}
}
