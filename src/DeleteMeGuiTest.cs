using UnityEngine;

public class DeleteMeGuiTest : MonoBehaviour {

	public RectTransform r;
	public Canvas c;



	// Update is called once per frame
	void Update () {
		// Logs the canvas scale factor on left mouse release.
		if (Input.GetMouseButtonUp(0))
			Debug.Log(c.scaleFactor);
	}
}
