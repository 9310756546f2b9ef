using UnityEngine;

/// <summary>
/// Has no behaviour; the units only add it.
/// </summary>
public class UnitBuffManager : Component
{
}
