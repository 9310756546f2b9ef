using UnityEngine;

//Used for the storage and accessability of all assets.
public class AssetManifest : MonoBehaviour {

  //Singleton design, using staticly typed script
  public static AssetManifest Assets;
  //Definitions of the object folders.
  [Header("Folders")]
  public GameObject LevelFolder;
  public GameObject CameraFolder;
  public GameObject UnitsFolder;
  public GameObject MapPlayerFolder;
  public GameObject PlayerFolder;
  public GameObject EnemyPlayerFolder;
  public GameObject WorldObjectsFolder;
  public GameObject BackgroundObjectsFolder;
  public GameObject ForegroundObjectsFolder;
  public GameObject ActiveObjectsFolder;
  public GameObject LightsFolder;
  public GameObject BoundsFolder;
  public GameObject ThemesFolder;
  public GameObject MapUnitIconFolder;
  public GameObject MapFowIconFolder;
  

  //Variables for staticlly typed assets.
  [Header("Global Assets")]
  public Camera MainCamera;
  public Camera FOWCamera;
  public Camera BackgroudCamera;
  public Light ZoneLight;

  [Header("Unit Assets")]
  public GameObject FOWPlane;

  [Header("Units")]
  public GameObject Colonizer;
  public GameObject Soldier;

  [Header("Unit Abilities")]
  public GameObject ColonizerCloudObject;

  [Header("UI Map")]
  public GameObject CameraIcon;
  public GameObject FowIcon;
  public GameObject UnitIcon;

  [Header("UI")]
  public GUISkin selectionSkin;

  //Used if a unit type just needs a generic asset.
  public static GameObject GetUnit(Unit.UnitType type) {
    switch (type) {
    case Unit.UnitType.Colonizer:
      return Assets.Colonizer;
    case Unit.UnitType.Soldier:
      return Assets.Soldier;
    default:
      throw new System.Exception("Unit requested, but type was not found! Type: " + type);
    }
  }
  

  void Awake() {
    // The last instance to wake becomes the shared one; nothing is reached before this runs.
    Assets = this;
  }
}
