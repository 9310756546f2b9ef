/*
 * Builds a demo level on start: loads it with fixed settings, gives the main player two Colonizers
 * at the first starting position, scatters enemy groups near cells from Theme.chempocket50, and
 * centres the camera there.
 */
using UnityEngine;

public class DemoScenario : MonoBehaviour
{
  public Theme bloodtheme;

  /// <summary>
  /// Count of enemy units spawned by the demo; Start resets it to zero before spawning, so it holds
  /// only the latest run's total.
  /// </summary>
  public static int PathogenTotal = 0;

  void Start ()
  {
    LevelGenerator.LoadLevel (bloodtheme, MapSize.Medium, MapResources.Medium, MapHostility.Low, 0.5f);

    GameObject GO;
    GO = Instantiate (AssetManifest.Assets.Colonizer, Theme.startingPositions [0], Quaternion.Euler (0, 0, 0)) as GameObject;
    GO.GetComponent<UnitOwnership> ().SetOwner (Player.Main);
    GO.name = "Unit 1";

    GO = Instantiate (AssetManifest.Assets.Colonizer, Theme.startingPositions [0], Quaternion.Euler (0, 0, 0)) as GameObject;
    GO.GetComponent<UnitOwnership> ().SetOwner (Player.Main);
    GO.name = "Unit 1";
    
    
    //demo
    PathogenTotal = 0;
    for (int i = 0; i < 15; i++)
    {
      int x;
      int y;
      // GetEmptyPropertyNeighbor can return string.Empty, which has no centre: that group is skipped.
      string gridID = Theme.chempocket50.GetEmptyPropertyNeighbor ();
      if (gridID == string.Empty) continue;
      Theme.chempocket50.GetCenterPositionInGridID (gridID,out x, out y);
      // Integer Range excludes its upper bound, so each group has 1 to 6 units.
      int random = UnityEngine.Random.Range (1, 7);
      for (int j = 0; j < random; j++)
      {
        // Range(0, 2) gives 0 or 1, an even chance of Soldier or Colonizer; offsets run from -10
        // to 9, and the grid's y becomes world z.
        if (UnityEngine.Random.Range (0, 2) == 0)
        {
          GO = Instantiate(AssetManifest.Assets.Soldier,new Vector3(x+UnityEngine.Random.Range(-10,10),0,y+UnityEngine.Random.Range(-10,10)),Quaternion.Euler(0,UnityEngine.Random.Range(0,360),0)) as GameObject;
          GO.GetComponent<UnitOwnership> ().SetOwner (Player.Enemy1);
          GO.name = "Unit 4"; 
        }
        else
        {
          GO = Instantiate(AssetManifest.Assets.Colonizer,new Vector3(x+UnityEngine.Random.Range(-10,10),0,y+UnityEngine.Random.Range(-10,10)),Quaternion.Euler(0,UnityEngine.Random.Range(0,360),0)) as GameObject;
          GO.GetComponent<UnitOwnership> ().SetOwner (Player.Enemy1);
          GO.name = "Unit 4";
        }
        PathogenTotal++;
      }
    }
    // Keeps the camera's current height and moves it over the start's x and z.
    LevelCamera.levelCamera.transform.localPosition = new Vector3 (Theme.startingPositions [0].x, LevelCamera.levelCamera.transform.position.y, Theme.startingPositions [0].z);
      //centered camera
      LevelCamera.singleton.focusX = Theme.startingPositions [0].x;
      LevelCamera.singleton.focusY = Theme.startingPositions [0].z;
  }
}
