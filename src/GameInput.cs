/*
 * Turns left and right mouse button releases into unit selection and orders. A left press records
 * the world point under the cursor and starts a drag. The release builds a rectangle on the world
 * x/z plane from that point to Hover.WorldMousePosition. A narrow rectangle counts as a click on
 * Hover.AlliedHover, and a wider one selects every living owned unit inside it. A right release
 * gives each selected unit its default command and plays a sound chosen from Hover's statics.
 * While dragging, LateUpdate recomputes a screen-space rectangle that OnGUI paints as a
 * translucent box.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameInput : MonoBehaviour {

    /// <summary>
    /// Screen-space rectangle painted by drawSelectionArea; LateUpdate rewrites it every frame
    /// while drawing is true, including the frame of the press itself.
    /// </summary>
    private Rect selectionArea = new Rect(50, 50, 100, 100);
    /// <summary>
    /// One-pixel texture tinted with selectionAreaColor in Start, used as the drag box background.
    /// </summary>
    private Texture2D selectionTexture;
    /// <summary>
    /// World point under the cursor at the moment of the left press; the fixed corner of the drag
    /// rectangle.
    /// </summary>
    private Vector3 initialSelectionPosition;
    /// <summary>
    /// True from a left press until the next left release; it gates both the release handling and
    /// the GUI drawing, and is public static so other code can read it.
    /// </summary>
    public static bool drawing = false;

    private Color selectionAreaColor = new Color(0, 1, 0, 0.2f);
    private GUIStyle selectionBox = new GUIStyle();

    /// <summary>
    /// When false, LateUpdate returns at once, so presses, releases and drag updates are all
    /// ignored; Hover also checks it before changing the cursor and details panel.
    /// </summary>
    public static bool userInteractionEnabled = true;
    
    /// <summary>
    /// Time and unit of the last single-unit click, compared on the next click to detect a double
    /// click.
    /// </summary>
    public DateTime lastSingleSelectedTime = DateTime.MinValue;
    public Unit lastSingleSelectedUnit = null;

    private void Start() {
        // Apply uploads the pixel change so the GUI style shows the tint.
        selectionTexture = new Texture2D(1, 1);
        selectionTexture.SetPixel(0, 0, selectionAreaColor);
        selectionTexture.Apply();
        selectionBox.normal.background = selectionTexture;
        // Begins the level with an empty selection.
        Selection.Select(new Unit[0], -1);
    }
    
    private void LateUpdate() {
        if (!userInteractionEnabled) {
            return;
        }

		if (Input.GetMouseButtonDown(0)) {
            // The camera's own y is used as the screen point's depth, so the point is projected
            // that far from the camera, the same way Hover computes WorldMousePosition.
            initialSelectionPosition = LevelCamera.levelCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, LevelCamera.levelCamera.transform.position.y));
            drawing = true;
        }
        if (Input.GetMouseButtonUp(0)) {
            // A release with no recorded press returns here, which also skips the right-button and
            // drag handling for this frame.
            if (!drawing) {
                return;
            }
            var finalSelectionPosition = Hover.WorldMousePosition;
            // Rect x maps to world x and Rect y to world z. This local shadows the screen-space
            // field of the same name.
            var selectionArea = new Rect(initialSelectionPosition.x, initialSelectionPosition.z, finalSelectionPosition.x - initialSelectionPosition.x, finalSelectionPosition.z - initialSelectionPosition.z);
            // Flips negative extents, e.g. press at x=30, release at x=10 gives x=30, width=-20,
            // which becomes x=10, width=20.
            if (selectionArea.width < 0f) {
                selectionArea.x += selectionArea.width;
                selectionArea.width *= -1f;
            }
            if (selectionArea.height < 0f) {
                selectionArea.y += selectionArea.height;
                selectionArea.height *= -1f;
            }

            drawing = false;
            List<Unit> selectionlist = new List<Unit>();
            // Only the width is compared, so anything narrower than 5 world units in x is handled
            // as a click, whatever its height.
            if (selectionArea.width < 5) {
                if (Hover.AlliedHover == null) {
                    Selection.Select(new Unit[0], -1);
                } else {
                    // A second click on the same unit within 500 ms selects every owned unit of
                    // that type that is currently on screen.
                    if (DateTime.Now.Subtract(lastSingleSelectedTime).TotalMilliseconds < 500 && lastSingleSelectedUnit == Hover.AlliedHover) {
                        foreach (var unitCheck in UnitOwnership.OwnedUnits[Player.Main]) {
                            if (unitCheck.type == Hover.AlliedHover.type && unitCheck.GetComponent<UnitVisible>().IsOnScreen()) {
                                selectionlist.Add(unitCheck);
                            }
                        }
                        SoundManager.PlaySound(SoundManager.Assets.PartySelect);
                        Selection.Select(selectionlist.ToArray(), -1);
                    } else {
                        SoundManager.PlaySound(SoundManager.Assets.UnitSelect);
                        Selection.Select(new Unit[] { Hover.AlliedHover }, -1);
                    }
                    // Updated after both branches, so a quick third click on the same unit counts
                    // as another double click.
                    lastSingleSelectedTime = DateTime.Now;
                    lastSingleSelectedUnit = Hover.AlliedHover;
                }
            } else {
                // Units carrying a UnitDeath component are skipped, so dying units are never
                // box-selected.
                lock (UnitOwnership.OwnedUnits[Player.Main]) {
                    foreach (var unit in UnitOwnership.OwnedUnits[Player.Main]) {
                        if (unit.components.Has<UnitDeath>()) continue;
                        var position = unit.transform.position;
                        if (!selectionArea.Contains(new Vector2(position.x, position.z))) continue;
                        selectionlist.Add(unit);
                    }
                }
                Selection.Select(selectionlist.ToArray(), -1);
                SoundManager.PlaySound(SoundManager.Assets.PartySelect);
            }
        }
        // With a selection, the sound depends on Hover: enemy first, then dead unit, then empty
        // ground with a position marker; hovering an allied unit plays no sound.
        if (Input.GetMouseButtonUp(1)) {
            var selectedUnits = Selection.GetSelectedUnits();
            if (selectedUnits.Length > 0) {
                foreach (var unit in selectedUnits) {
                    unit.IssuedDefaultCommand();
                }
                if (Hover.EnemyHover != null) {
                    if (Hover.EnemyHover.components.Has<UnitVisible>())
                    {
                        Hover.EnemyHover.components.Get<UnitVisible>().AttackFlash();
                    }
                    SoundManager.PlaySound(SoundManager.Assets.AttackConfirm);
                }
                else if (Hover.DeadHover != null)
                {
                    SoundManager.PlaySound(SoundManager.Assets.DigestionConfirm);
                }
                else if (Hover.ClosestHover == null)
                {
                    SoundManager.PlaySound(SoundManager.Assets.MoveConfirm);
                    // The marker is placed at world x/z truncated toward zero to integers.
                    PositionMarker.ShowAt((int)Hover.WorldMousePosition.x, (int)Hover.WorldMousePosition.z);
                }
            }
        }
        if (Input.GetMouseButtonUp(2)) {
            
        }
		if (!drawing) return;
		// Mouse positions count y from the bottom of the screen but GUI rects count it from the
		// top, hence the flips. E.g. Screen.height 600, anchor at screen y 400, mouse at y 300
		// gives rect y 200 and height 100.
		var out1 = LevelCamera.levelCamera.WorldToScreenPoint (initialSelectionPosition);
		selectionArea.x = out1.x;
		selectionArea.y = Screen.height - out1.y;
		selectionArea.width = Input.mousePosition.x - out1.x;
		selectionArea.height = out1.y - Input.mousePosition.y;
	}
	void OnGUI() {
        drawSelectionArea();
	}

    /// <summary>
    /// Draws an empty GUILayout area whose style background is the tinted texture, which gives the
    /// visible box.
    /// </summary>
    private void drawSelectionArea() {
        if (!drawing) return;
        GUILayout.BeginArea(selectionArea, selectionBox);
        GUILayout.EndArea();
    }
}
