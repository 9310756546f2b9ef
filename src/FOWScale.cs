using UnityEngine;

/// <summary>
/// Eases the fog plane's x and z scale to the given size, then removes itself.
/// </summary>
public class FOWScale : Component
{
	GameObject plane;
	float startSize;
	float size;
	float curTime;
	const float maxTime = 0.5f;

	public void ScaleToRadius(float size, GameObject plane)
	{
		this.plane = plane;
		this.size = size;
		curTime = 0f;
		if (plane != null) {
			startSize = plane.transform.localScale.x;
		}
	}

	void Update()
	{
		if (plane == null) {
			components.Remove<FOWScale>();
			return;
		}
		curTime += Time.deltaTime;
		float s = Mathf.Lerp(startSize, size, curTime / maxTime);
		plane.transform.localScale = new Vector3(s, plane.transform.localScale.y, s);
		if (curTime >= maxTime) {
			components.Remove<FOWScale>();
		}
	}
}
