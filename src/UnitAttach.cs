using UnityEngine;

/// <summary>
/// Keeps the unit at the offset it had from its host when SetHost was called.
/// </summary>
public class UnitAttach : Component
{
	GameObject host;
	Vector3 offset;

	public void SetHost(GameObject host)
	{
		this.host = host;
		offset = transform.position - host.transform.position;
	}

	void LateUpdate()
	{
		if (host == null) return;
		transform.position = host.transform.position + offset;
	}
}
