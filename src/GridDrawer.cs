/*
 * Debug overlay that paints a Grid as a square of GUI boxes near the top-left of the screen. Draw
 * adds a new GridDrawer to the main camera and gives it the grid. Awake sizes the square and
 * builds four one-pixel textures. OnGUI then draws the backdrop and grid lines, followed by the
 * optional temperature, glucose and occupied-cell layers. Later layers cover earlier ones in the
 * same cell.
 */
using System;
using UnityEngine;

public class GridDrawer : MonoBehaviour
{
    /// <summary>
    /// The range only limits inspector edits; Awake replaces the value with Screen.height - 20.
    /// </summary>
    [Range(25, 1024)]
    public int size;
    public bool drawTemperature = true;
    public bool drawObjects = true;
    public bool drawNutrients = true;
    Grid grid;
    GUIStyle background;
    GUIStyle foreground;
    GUIStyle temperature;
    GUIStyle nutrients;

    /// <summary>
    /// Each call adds another component, so calling it twice leaves two overlays drawing.
    /// </summary>
    public static void Draw(Grid grid) {
        var gridDrawer =Camera.main.gameObject.AddComponent<GridDrawer>();
        gridDrawer.grid = grid;
    }
    public void Awake() {
        Debug.Log("Grid Drawer Started!");
        // Leaves a 10-pixel margin above and below the square.
        size = Screen.height - 20;
        background = new GUIStyle();
        foreground = new GUIStyle();
        temperature = new GUIStyle();
        nutrients = new GUIStyle();
        Texture2D texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color32(0, 0, 0, 126));
        texture.Apply();
        background.normal.background = texture;

        texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color32(0, 255, 0, 255));
        texture.Apply();
        foreground.normal.background = texture;

        texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color32(255, 0, 0, 255));
        texture.Apply();
        temperature.normal.background = texture;

        texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, new Color32(0, 255, 255, 255));
        texture.Apply();
        nutrients.normal.background = texture;
    }
    public void OnGUI()
    {
        if (grid == null)
        {
            return;
        }
        GUI.Box(new Rect(10, 10, size, size), string.Empty, background);
        // Pixels per cell, e.g. size 580 and 29 cells give 20. The loop runs one step past the
        // last cell so both outer edges get a line.
        float gap = (float)size / (float)grid.totalCellsLong;
        for (int i = 0; i <= grid.totalCellsLong; i++) {
            GUI.Box(new Rect(10, 10 + (i * gap), size, 1), string.Empty, background);
            GUI.Box(new Rect(10 + (i * gap), 10, 1, size), string.Empty, background);
        }
        if (drawTemperature)
        {
            foreach (var pair in grid.properties) {
                if (pair.Value.ContainsKey("temp")) {
                    // The shared texture is re-tinted and re-applied for each cell just before its
                    // box is drawn, so each box takes that cell's colour.
                    temperature.normal.background.SetPixel(0, 0, GetTemperature(pair.Value["temp"]));
                    temperature.normal.background.Apply();
                    int x;
                    int y;
                    // Converts the cell key into column and row; the row grows downward on screen.
                    grid.IdToInt(pair.Key, out x, out y);
                    GUI.Box(new Rect(10 + (x * gap), 10 + (y * gap), gap, gap), string.Empty, temperature);
                }
            }
        }
        if (drawNutrients)
        {
            foreach (var pair in grid.properties)
            {
                if (pair.Value.ContainsKey("Glucose"))
                {
                    nutrients.normal.background.SetPixel(0, 0, GetNutrients(pair.Value["Glucose"]));
                    nutrients.normal.background.Apply();
                    int x;
                    int y;
                    grid.IdToInt(pair.Key, out x, out y);
                    GUI.Box(new Rect(10 + (x * gap), 10 + (y * gap), gap, gap), string.Empty, nutrients);
                }
            }
        }
        if (drawObjects)
        {
            // Every key in cellContents is painted the same green, whatever it holds.
            foreach (var pair in grid.cellContents)
            {
                int x;
                int y;
                grid.IdToInt(pair.Key, out x, out y);
                GUI.Box(new Rect(10 + (x * gap), 10 + (y * gap), gap, gap), string.Empty, foreground);
            }
        }
    }
    public Color GetTemperature(int t) {
        // Maps -50 to blue, 50 to red and 0 to the midpoint; Color.Lerp clamps its factor, so
        // values outside -50..50 stay at the end colours.
        return Color.Lerp(Color.blue, Color.red, ((float)t + 50f) / 100f);
    }
    public Color GetNutrients(int t)
    {
        // 0 gives dark green (0.2), 1000 gives 0.6 and 2000 or more gives full green.
        return Color.Lerp(new Color(0, 0.2f, 0), new Color(0, 1, 0), ((float)t )/ 2000f);
    }
}
