/*
 * Gives static access to the canvas scale factor through the instance set in Awake;
 * ConvertToScreenScale turns 100 into 150 at a factor of 1.5.
 */
using UnityEngine;

public class CombatCanvas : MonoBehaviour {

    public static CombatCanvas Assets;

	public RectTransform rectTransform;
	public Canvas canvas;

    public void Awake() {
        Assets = this;
    }

	public static float GetScreenScale()
	{
		return Assets.canvas.scaleFactor;
	}

	public static float ConvertToScreenScale(float width) {
		return width * GetScreenScale();
	}
}
