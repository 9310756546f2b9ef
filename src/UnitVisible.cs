/*
 * Shows the unit on the map with an owner-colored marker and draws a GUI box of the same color
 * around it. Main-player units get a box only while selected. AttackFlash starts a short blink of
 * the box, which Update drives. OnDestroy removes the map marker.
 */
using UnityEngine;

public class UnitVisible : Component
{
	private Map.MapLocation m;
	private float curTime = 0;
	private float maxTime = 0.25f;
	private bool isAttackFlash = false;
	private Color guicolor;
	

	public void Start()
	{
		m = new Map.MapLocation(this.gameObject, components.Get<Unit>().footprint);
		if (components.Has<UnitVisibility>()) {
			// The map sight is set only if UnitVisibility exists when Start runs, and it uses
			// twice the sight radius.
			m.setSight(components.Get<UnitVisibility>().sightRadius * 2);
		}
		switch (components.Get<UnitOwnership>().owner)
		{
		case Player.Main:
			m.setColor(Color.green);
			this.guicolor = Color.green;
			break;
		case Player.Enemy1:
		case Player.Enemy2:
			m.setColor(Color.red);
			this.guicolor = Color.red;
			break;
        case Player.World:
            Color orange = new Color(1.0f, 0.67f, 0.15f);
			m.setColor(orange);
            this.guicolor = orange;
			break;
        case Player.Totec:
            m.setColor(Color.cyan);
            // Totec units get a cyan map marker but a clear GUI color, so their box is drawn with
            // no visible color.
            this.guicolor = Color.clear;
            break;
		}

		m.show();
	}

	void OnGUI()
	{
		// Boxes for Main units appear only while they are selected, and boxes for all other owners
		// are always drawn.
		if (components.Get<UnitOwnership>().owner == Player.Main && !Selection.HasUnit(components.Get<Unit>())) {
			return;
		}

		Vector3 screenPointLowerLeft = LevelCamera.levelCamera.WorldToScreenPoint(transform.position);
		Vector3 screenPointUpperRight = LevelCamera.levelCamera.WorldToScreenPoint(transform.position + new Vector3(components.Get<Unit>().footprint,0,0));

		// The box width is the on-screen width of one footprint along world x, and the box is
		// centered on the unit.
		float screenSize = (screenPointUpperRight - screenPointLowerLeft).x;
		
		// The y value is flipped because screen points start at the bottom left and GUI rects
		// start at the top left.
		Rect screenRect = new Rect(screenPointLowerLeft.x - screenSize/2, Screen.height - screenPointLowerLeft.y - screenSize/2, screenSize, screenSize);

		GUI.skin = AssetManifest.Assets.selectionSkin;
		GUI.color = this.guicolor;
		GUI.Box(screenRect, string.Empty);
	}

	public Vector2 ScreenPosition()
	{
		Vector3 screenPoint = LevelCamera.levelCamera.WorldToScreenPoint(transform.position);
		return new Vector2(screenPoint.x, screenPoint.y);
	}

	public bool IsOnScreen()
	{
		Vector2 screenPoint = this.ScreenPosition();
		
		// Points exactly on an edge still count as on screen.
		if (screenPoint.x < 0) return false;
		if (screenPoint.x > Screen.width) return false;
		
		if (screenPoint.y < 0) return false;
		if (screenPoint.y > Screen.height) return false;
		
		return true;
	}

	void Update()
	{
		if (isAttackFlash) {
			curTime += Time.deltaTime;
			// Alpha switches every 0.1 seconds: 0 for the first 0.1, 1 for the next 0.1, and 0
			// again until maxTime, when it is reset to 1.
			this.guicolor.a = Mathf.FloorToInt(curTime / 0.1f) % 2 == 0 ? 0 : 1;
			if (curTime >= this.maxTime) {
				isAttackFlash = false;
                this.guicolor.a = 1;
			}
		}
	}

	public void AttackFlash()
	{
		isAttackFlash = true;
		this.curTime = 0;
		// This 0.5 lasts only until the next Update, which overwrites alpha with 0.
		this.guicolor.a = 0.5f;
	}

	public void OnDestroy()
	{
		m.remove();
	}
}
