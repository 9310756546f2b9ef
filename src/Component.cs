using UnityEngine;

/// <summary>
/// Base of every unit behaviour; ComponentManager sets components when it registers the behaviour.
/// </summary>
public class Component : MonoBehaviour
{
	[HideInInspector]
	public ComponentManager components;
}
