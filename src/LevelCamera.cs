/*
 * Drives a level camera. Edge scrolling moves the focus targets and the scroll wheel moves a
 * target zoom distance. Update keeps the focus far enough from the level edges that the view stays
 * inside the level, then eases the camera's local x and z toward the focus and its local y toward
 * the zoom distance. Static helpers give the current view size, and Lock/Unlock let any object
 * turn mouse-driven movement off until every lock is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(Camera))]
public class LevelCamera : MonoBehaviour {

	/// <summary>
	/// Assigned in Start; GameInput and Hover project the mouse through it, so they depend on Start
	/// having run.
	/// </summary>
	public static Camera levelCamera;
	public static LevelCamera singleton;

    [Tooltip("How close to the edge of the screen the user must move their mouse to move the camera.")]
    public int movementAreaBuffer = 10;

    [Tooltip("The camera movement speed while moving when the mouse is at the edge of screen.")]
    public float cameraMovementSpeed = 20f;

    [Tooltip("The speed the camera will slow down once not being moved. Bigger number is faster slowdown.")]
	public float cameraSlowDownSpeed = 10f;

    [Tooltip("The camera zoom speed.")]
    public float cameraScrollZoomAmount = 120f;

    [Tooltip("The camera zoom slow down speed.")]
    public float cameraZoomSpeed = 5f;

    [Tooltip("The maximum zoom distance.")]
    public int maximumZoomDistance = 200;

    [Tooltip("The minimum zoom distance.")]
    public int minimumZoomDistance = 50;

    /// <summary>
    /// Visible width (x) and height (y) at the camera's current height, refreshed by updateFrustum.
    /// </summary>
    public static Vector2 Frustum = new Vector2();

    /// <summary>
    /// Target height, kept between minimumZoomDistance and maximumZoomDistance by
    /// mouseInMovementArea.
    /// </summary>
    private float currentZoomDistance = 90f;

    [Tooltip("Where the camera wants to go.")]
    public float focusX;
    /// <summary>
    /// Target world z; the y in its name refers to screen up, not world height.
    /// </summary>
    public float focusY;
	// Use this for initialization
	private void Start () {
        levelCamera = GetComponent<Camera>();
		singleton = this;
	}

    /// <summary>
    /// Objects currently holding a movement lock. Adding the same object twice stores it twice, and
    /// each Unlock removes only one entry.
    /// </summary>
    static private List<GameObject> locklist = new List<GameObject>();
    private static bool mouseMoveEnabled = true;

	private void Update () {
        
	    // While locked, edge scrolling and wheel zoom stop, but clamping and easing toward the
	    // last targets continue.
	    if (mouseMoveEnabled) {
	        mouseInMovementArea();
	    }
        fixFocusArea();
        
        // The camera trails its targets instead of jumping, with speed factors scaled by frame
        // time.
        levelCamera.transform.localPosition = new Vector3(Mathfx.Lerp(levelCamera.transform.localPosition.x, focusX, Time.deltaTime * cameraSlowDownSpeed), Mathfx.Lerp(levelCamera.transform.localPosition.y, currentZoomDistance, Time.deltaTime * cameraZoomSpeed), Mathfx.Lerp(levelCamera.transform.localPosition.z, focusY, Time.deltaTime * cameraSlowDownSpeed));

        // Fog start follows the camera height, so zooming out pushes the fog back.
        RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, levelCamera.transform.localPosition.y, Time.deltaTime * cameraZoomSpeed);

	}

    private void mouseInMovementArea() {
        
		// Moving the mouse within movementAreaBuffer pixels of an edge scrolls toward that edge at
		// cameraMovementSpeed world units per second.
		if (Input.mousePosition.x < movementAreaBuffer) {
			focusX -= cameraMovementSpeed * Time.deltaTime;
		}
        if (Input.mousePosition.x > Screen.width - movementAreaBuffer)
        {
			focusX += cameraMovementSpeed * Time.deltaTime;
		}
		if (Input.mousePosition.y < movementAreaBuffer) {
			focusY -= cameraMovementSpeed * Time.deltaTime;
		}
        if (Input.mousePosition.y > Screen.height - movementAreaBuffer)
        {
			focusY += cameraMovementSpeed * Time.deltaTime;
		}

        // Scrolling up gives a positive axis and lowers the target, which zooms in; e.g. 0.1 × 120
        // moves it 12 units closer.
        currentZoomDistance -= Input.GetAxis("Mouse ScrollWheel") * cameraScrollZoomAmount;

        if (currentZoomDistance > maximumZoomDistance)
        {
            currentZoomDistance = maximumZoomDistance;
        }
        if (currentZoomDistance < minimumZoomDistance)
        {
            currentZoomDistance = minimumZoomDistance;
        }
    }

    /// <summary>
    /// Keeps the focus half a view from each level edge, e.g. level 500 and view width 100 give
    /// focusX in 50..450. If the view is wider than the level, the upper check runs last and wins:
    /// width 600 first gives 300, then 200.
    /// </summary>
    private void fixFocusArea(){
        // Uses the camera's actual height, not the zoom target, so the limits follow the camera as
        // it eases in or out.
        updateFrustum();
        if(focusX < Frustum.x / 2f)
        {
            focusX = Frustum.x / 2f;
        }
        if(focusX > LevelGenerator.currentTheme.levelSize - (Frustum.x / 2f))
        {
            focusX = LevelGenerator.currentTheme.levelSize - (Frustum.x / 2f);
        }
        if(focusY < Frustum.y / 2f)
        {
            focusY = Frustum.y / 2f;
        }
        if(focusY > LevelGenerator.currentTheme.levelSize - (Frustum.y / 2f))
        {
            focusY = LevelGenerator.currentTheme.levelSize - (Frustum.y / 2f);
        }
    }

	public static void updateFrustum(){
		Frustum.y = getFrustumHeight ();
		Frustum.x = getFrustumWidth (Frustum.y);
	}
	public static float getFrustumHeight(){
		return getFrustumHeight (levelCamera.transform.localPosition.y);
	}
	public static float getFrustumHeight(float distanceFromCamera)
	{
		// Height = 2 · d · tan(fov/2), with Unity's fieldOfView as the vertical angle; e.g. fov 60
		// and d 90 give about 103.9.
		return distanceFromCamera * Mathf.Tan(levelCamera.fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
	}
	public static float getFrustumWidth(){
		return getFrustumWidth (getFrustumHeight());
	}
    public static float getFrustumWidth(float frustumHeight){
		// Width follows from height through the camera's aspect ratio.
		return frustumHeight * levelCamera.aspect;
	}

    public static void Lock(GameObject g) {
        lock (locklist) {
            locklist.Add(g);
            // After an Add the list is never empty, so any lock turns mouse movement off.
            mouseMoveEnabled = locklist.Count == 0;
        }
    }

    public static void Unlock(GameObject g)
    {
        lock (locklist)
        {
            if (locklist.Contains(g))
            {
                locklist.Remove(g);
            }
            // Movement returns only when no lock remains.
            mouseMoveEnabled = locklist.Count == 0;
        }
    }
    public static void UnlockForce() {
        lock (locklist)
        {
            // Drops every lock, whoever added it, and turns mouse movement back on.
            locklist.Clear();
            mouseMoveEnabled = locklist.Count == 0;
        }
    }
}
