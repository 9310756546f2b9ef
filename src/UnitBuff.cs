/*
 * Base for buffs: each holds its UnitBuffType and may override Start.
 */
using UnityEngine;

public class UnitBuff : Component
{
	public UnitBuffType type;

	public virtual void Start()
	{
	}
}
