using UnityEngine;

/// <summary>
/// Shows the move marker at a ground point for a moment.
/// </summary>
public class PositionMarker : MonoBehaviour
{
	static PositionMarker Assets;

	public GameObject marker;
	public float showTime = 1f;

	float timeLeft;

	void Awake()
	{
		Assets = this;
		marker.SetActive(false);
	}

	public static void ShowAt(int x, int z)
	{
		Assets.marker.transform.position = new Vector3(x, 0, z);
		Assets.marker.SetActive(true);
		Assets.timeLeft = Assets.showTime;
	}

	void Update()
	{
		if (timeLeft <= 0) return;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0) {
			marker.SetActive(false);
		}
	}
}
