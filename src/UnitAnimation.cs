using UnityEngine;

/// <summary>
/// Plays the unit's clips and keeps the last one played; the colour and dissolve members are the
/// unit type's own.
/// </summary>
public abstract class UnitAnimation : Component
{
	public AnimationType last;

	public virtual void Start()
	{
	}

	public virtual void Play(AnimationType type)
	{
		last = type;
		components.GetAnimation().CrossFade(type.type);
	}

	public abstract void SetMainPlayerColor();

	public abstract void SetEnemyPlayerColor();

	public abstract void SetDamageColor(float p);

	public abstract void SetDisolve(float p);
}
