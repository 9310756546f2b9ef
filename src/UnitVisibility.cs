/*
 * Sizes a fog-of-war plane, parented to the unit, to the unit's sight radius. Each resize removes
 * and re-adds FOWScale before scaling the plane. OnDestroy shrinks the plane to zero.
 */
using UnityEngine;

public class UnitVisibility : Component
{
	public int sightRadius;

	public GameObject FOWPlane;

	void Start ()
	{
		// For example, an Awarness of 5 gives a sightRadius of 10, and the plane is scaled to 20.
		this.sightRadius = Mathf.CeilToInt(components.Get<UnitStats>().Awarness * 4 / 2);

		this.FOWPlane = GameObject.Instantiate(AssetManifest.Assets.FOWPlane);
		this.FOWPlane.transform.SetParent(this.gameObject.transform, false);

		if (components.Has<FOWScale>()) {
			components.Remove<FOWScale>();
		}
		components.Add<FOWScale>();
		components.Get<FOWScale>().ScaleToRadius(sightRadius * 2, this.FOWPlane);
	}

	public void OnDestroy()
	{
		if (components.Has<FOWScale>()) {
			components.Remove<FOWScale>();
		}
		components.Add<FOWScale>();
		if (components.Has<FOWScale>()) {
			components.Get<FOWScale>().ScaleToRadius(0, this.FOWPlane);
		}
	}

	/// <summary>
	/// sightReduced multiplies the radius before rounding up; with a radius of 10 and a factor of
	/// 0.5 the plane is scaled to 10.
	/// </summary>
	public void Blind(float sightReduced)
	{
		if (components.Has<FOWScale>()) {
			components.Remove<FOWScale>();
		}
		components.Add<FOWScale>();
		// Doubled as in Start, since the plane is scaled by diameter.
		components.Get<FOWScale>().ScaleToRadius(Mathf.CeilToInt(sightRadius * sightReduced) * 2, this.FOWPlane);
	}

}
