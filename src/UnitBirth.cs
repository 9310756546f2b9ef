using UnityEngine;

/// <summary>
/// Marker component: present on a fission twin while it is being born.
/// </summary>
public class UnitBirth : Component
{
}
