using UnityEngine;

/// <summary>
/// A colonizer casting its cloud: spawns the cloud at the unit and feeds it once a second while this
/// lasts. Once this is cancelled the cloud shrinks and goes by itself, and the cooldown starts.
/// </summary>
public class ColonizerCloud : Component
{
	ColonizerCloudObject cloud;
	const float maxTimer = 1.0f;
	float currentTimer = 0f;

	void Start()
	{
		GameObject cloudObject = Instantiate(AssetManifest.Assets.ColonizerCloudObject, transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
		cloud = cloudObject.GetComponent<ColonizerCloudObject>();
		cloud.SetCreator(components.Get<Unit>());
		components.Get<UnitAnimation>().Play(AnimationType.ColonizerCloud);
		cloud.Grow(components.Get<Unit>());
	}

	/// <summary>
	/// The three-second cooldown between clouds starts when the cast ends, unless the unit is dying.
	/// </summary>
	void OnDestroy()
	{
		if (!components.Has<UnitDeath>() && !components.Has<ColonizerCloudCooldown>()) {
			components.Add<ColonizerCloudCooldown>();
		}
	}

	void Update()
	{
		if (cloud == null) {
			components.Remove<ColonizerCloud>();
			return;
		}
		currentTimer += Time.deltaTime;
		if (currentTimer >= maxTimer) {
			currentTimer = 0f;
			cloud.Grow(components.Get<Unit>());
		}
	}
}
