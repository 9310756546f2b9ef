/*
 * Drives the minimap: it converts screen pixels on the map to world x/z, lets a left press on the
 * map steer the level camera, sends selected units to a right-clicked point, and draws a rectangle
 * for the camera's view. Each tracked object owns a MapLocation, which holds its map icon and an
 * optional fog icon. Map.Update refreshes only a slice of those locations per frame, round-robin.
 * Start must run before any MapLocation is built, because the constructor reads MapRectTransform
 * and adds itself to MapLocations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitSampleGameScripts;
using UnityEngine.EventSystems;

public class Map : MonoBehaviour
{
    /// <summary>
    /// Every live MapLocation; constructors add themselves and remove() takes them out.
    /// </summary>
    public static List<MapLocation> MapLocations;
    public static Map Singleton;
    public static RectTransform MapRectTransform;
    public static RectTransform ParentMapRectTransform;
    public RectTransform parentMapRectTransform;

    private bool isMouseOver;
    private bool isMovingCamera;

    public static float MapSize;

    public RectTransform localCameraIcon;
    public static RectTransform LocalCameraIcon;

    /// <summary>
    /// Position of the next MapLocation to refresh; it carries over between frames, so each pass
    /// resumes where the last one stopped.
    /// </summary>
    private int updateIndex = 0;

    void Start()
    {
        Singleton = this;
        MapLocations = new List<MapLocation>();
        MapRectTransform = GetComponent<RectTransform>();
        MapSize = MapRectTransform.sizeDelta.x;
        LocalCameraIcon = localCameraIcon;
        ParentMapRectTransform = parentMapRectTransform;
    }

    /// <summary>
    /// While the pointer is over the map, world interaction is turned off; if GameInput.drawing is
    /// set, the method returns early and leaves interaction as it is.
    /// </summary>
    public void OnMouseOver()
    {
        if (GameInput.drawing)
        {
            return;
        }

        GameInput.userInteractionEnabled = false;
        isMouseOver = true;
    }

    public void OnMouseOut()
    {
        GameInput.userInteractionEnabled = true;
        isMouseOver = false;
    }

    /// <summary>
    /// A right click cancels each selected unit's current components and moves it to the world
    /// point under the cursor; a left press starts camera dragging, which Update follows until
    /// OnMouseUp.
    /// </summary>
    public void OnMouseDown()
    {
        if (Input.GetMouseButtonDown(1))
        {
            float outX, outY;
            MapToWorldCoordinates(
                Input.mousePosition.x,
                Input.mousePosition.y,
                out outX,
                out outY
            );

            Unit[] units = Selection.GetSelectedUnits();

            foreach (Unit unit in units)
            {
                unit.components.Cancel();
                unit.components.AddCancelable<UnitMovement>();
                unit.components.Get<UnitMovement>().MoveTo((int)outX, (int)outY);
            }
        }
        if (Input.GetMouseButtonDown(0))
        {
            isMovingCamera = true;
        }
    }

    public void OnMouseUp()
    {
        isMovingCamera = false;
    }

    /// <summary>
    /// Turns a screen pixel into world x/z. The parent map's offset and the map size are scaled by
    /// the canvas screen scale, the pixel becomes a fraction of the map, and the fraction is
    /// multiplied by the level size. Example: scale 1, MapSize 200, offset (10, 10), level size
    /// 1000, pixel (110, 60) gives fractions 0.5 and 0.25, so world (500, 250). Pixels outside the
    /// map give fractions outside 0 to 1, and these are not clamped.
    /// </summary>
    public void MapToWorldCoordinates(float inX, float inY, out float outX, out float outY)
    {
        float screenScale = CombatCanvas.GetScreenScale();

        float sizeInPixels = MapSize * screenScale;

        float xOffset = ParentMapRectTransform.anchoredPosition.x * screenScale;
        float yOffset = ParentMapRectTransform.anchoredPosition.y * screenScale;

        float percentX = (inX - xOffset) / sizeInPixels;
        float percentY = (inY - yOffset) / sizeInPixels;

        outX = LevelGenerator.currentTheme.levelSize * percentX;
        outY = LevelGenerator.currentTheme.levelSize * percentY;
    }

    void Update()
    {
        // About a tenth of the locations are refreshed per frame, capped at 20. With 57 locations,
        // ceil(5.7) = 6 per frame, so each icon moves about every ten frames; 500 locations hit
        // the cap and take 25 frames per pass.
        int updateCount = Mathf.CeilToInt(MapLocations.Count * 0.1f);

        if (updateCount > 20) updateCount = 20;

        for (int i = 0; i < updateCount; i++)
        {
            // The wrap is checked before indexing because remove() may have shrunk the list since
            // the last frame; an empty list gives an update count of 0, so nothing is indexed.
            if (updateIndex >= MapLocations.Count)
            {
                updateIndex = 0;
            }

            MapLocations[updateIndex].update();

            updateIndex++;
        }

        // The camera rectangle's size is the frustum's share of the level in map pixels; its
        // position is the camera's x/z share of the level.
        float sizeX = LevelCamera.Frustum.x / Theme.ThemeAssets.levelSize * MapSize;
        float sizeY = LevelCamera.Frustum.y / Theme.ThemeAssets.levelSize * MapSize;


        float percentX = (LevelCamera.levelCamera.transform.position.x / Theme.ThemeAssets.levelSize) * MapSize;
        float percentY = (LevelCamera.levelCamera.transform.position.z / Theme.ThemeAssets.levelSize) * MapSize;

        // Map y is shifted down by MapSize, so a z fraction of 0 lands at y = -MapSize and a
        // fraction of 1 at y = 0; MapLocation.update places icons the same way.
        LocalCameraIcon.localPosition = new Vector3(
            percentX,
            percentY - MapSize,
            0
        );

        LocalCameraIcon.sizeDelta = new Vector2(sizeX, sizeY);

        // While dragging, the camera focus follows the cursor's world position every frame.
        if (isMovingCamera)
        {
            float outX, outY;
            MapToWorldCoordinates(
                Input.mousePosition.x,
                Input.mousePosition.y,
                out outX,
                out outY
            );
            LevelCamera.singleton.focusX = outX;
            LevelCamera.singleton.focusY = outY;
        }
    }

    /// <summary>
    /// One tracked object on the minimap. The unit icon is created hidden; update() shows and
    /// positions it only while isVisible is true and the target is still set. The fog icon is
    /// created by the first setSight call.
    /// </summary>
    public class MapLocation
    {
        public GameObject target;
        public Image unitIcon;
        public Image fowIcon;
        /// <summary>
        /// Set once setSight has created fowIcon; update() checks this flag rather than testing
        /// fowIcon for null.
        /// </summary>
        private bool isFowIconEnabled;

        public bool isVisible;

        public MapLocation(GameObject target, float sizeInWorld)
        {
            this.target = target;

            RectTransform t = (Instantiate(
                AssetManifest.Assets.UnitIcon,
                Vector3.zero,
                Quaternion.Euler(0, 0, 0)
            ) as GameObject).GetComponent<RectTransform>();
            t.SetParent(AssetManifest.Assets.MapUnitIconFolder.transform, false);

            // World size becomes map pixels by the same ratio as positions: size 10 in a 1000-wide
            // level on a 200-pixel map gives a 2-pixel icon.
            float sizeInMap = sizeInWorld / Theme.ThemeAssets.levelSize * Map.MapRectTransform.sizeDelta.x;

            t.sizeDelta = new Vector2(
                sizeInMap,
                sizeInMap
            );

            unitIcon = t.gameObject.GetComponent<Image>();

            Map.MapLocations.Add(this);

            // Starts hidden; isVisible stays false until show() is called, and the next update()
            // then activates the icon.
            unitIcon.gameObject.SetActive(false);
        }

        public void setIconImage(Sprite s)
        {
            unitIcon.sprite = s;
        }

        public void setColor(Color c)
        {
            unitIcon.color = c;
        }

        /// <summary>
        /// The first call creates the fog icon hidden and sizes it from the world sight size; later
        /// calls only resize it. It becomes active on the next update() that finds the location
        /// visible.
        /// </summary>
        public void setSight(float sizeInWorld)
        {
            if (isFowIconEnabled == false)
            {
                RectTransform t = (Instantiate(
                    AssetManifest.Assets.FowIcon,
                    Vector3.zero,
                    Quaternion.Euler(0, 0, 0)
                ) as GameObject).GetComponent<RectTransform>();
                t.SetParent(AssetManifest.Assets.MapFowIconFolder.transform, false);

                float sizeInMap = sizeInWorld / Theme.ThemeAssets.levelSize * Map.MapRectTransform.sizeDelta.x;

                t.sizeDelta = new Vector2(
                    sizeInMap,
                    sizeInMap
                );

                fowIcon = t.gameObject.GetComponent<Image>();

                fowIcon.gameObject.SetActive(false);

                isFowIconEnabled = true;
            }
            else
            {
                float sizeInMap = sizeInWorld / Theme.ThemeAssets.levelSize * Map.MapRectTransform.sizeDelta.x;

                fowIcon.rectTransform.sizeDelta = new Vector2(
                    sizeInMap,
                    sizeInMap
                );
            }
        }

        public void setSize(float sizeInWorld)
        {
            float sizeInMap = sizeInWorld / Theme.ThemeAssets.levelSize * Map.MapRectTransform.sizeDelta.x;

            unitIcon.rectTransform.sizeDelta = new Vector2(
                sizeInMap,
                sizeInMap
            );
        }

        /// <summary>
        /// Takes the location out of MapLocations so Map.Update stops refreshing it, destroys both
        /// icon objects and clears target.
        /// </summary>
        public void remove()
        {
            lock (Map.MapLocations)
            {
                isVisible = false;
                Map.MapLocations.Remove(this);
                if (unitIcon != null)
                {
                    unitIcon.gameObject.SetActive(false);
                }
                if (fowIcon != null)
                {
                    fowIcon.gameObject.SetActive(false);
                    Destroy(fowIcon.gameObject);
                }
                if (unitIcon != null)
                {
                    Destroy(unitIcon.gameObject);
                }

                target = null;
            }
        }

        public void hide()
        {
            isVisible = false;
        }

        public void show()
        {
            isVisible = true;
        }

        /// <summary>
        /// Hidden or targetless locations deactivate their icons; otherwise both icons move to the
        /// target's map position. Each SetActive call happens only when the icon's active state
        /// would change.
        /// </summary>
        public void update()
        {
            if (isVisible == false || target == null)
            {
                if (unitIcon.gameObject.activeSelf == true)
                {
                    unitIcon.gameObject.SetActive(false);
                }
                if (isFowIconEnabled == true && fowIcon.gameObject.activeSelf == true)
                {
                    fowIcon.gameObject.SetActive(false);
                }
                return;
            }

            if (unitIcon.gameObject.activeSelf == false)
            {
                unitIcon.gameObject.SetActive(true);
            }

            Vector2 percent = getPercent();

            Vector3 position = new Vector3(percent.x * Map.MapSize, percent.y * Map.MapSize - Map.MapSize, 0);
            unitIcon.rectTransform.localPosition = position;

            if (isFowIconEnabled == true)
            {
                fowIcon.rectTransform.localPosition = position;

                if (fowIcon.gameObject.activeSelf == false)
                {
                    fowIcon.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Gives the target's world x and z as fractions of the level size: (250, y, 750) in a 1000
        /// level gives (0.25, 0.75). A missing target gives (0, 0).
        /// </summary>
        public Vector2 getPercent()
        {
            if (target == null) return Vector2.zero;

            int levelSize = Theme.ThemeAssets.levelSize;

            return new Vector2(target.transform.position.x / levelSize, target.transform.position.z / levelSize);
        }
    }
}
