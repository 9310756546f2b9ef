/*
 * Fills a blood-themed map after the base Theme generation. It first scales each doodad count by
 * the inherited multiplier, then places resource cells, platelet objects, and background and
 * foreground doodads. Each placement takes the next empty cell of a grid, jitters the cell's
 * center, instantiates the prefab, parents it under a scene folder and records it in that grid so
 * the cell counts as taken.
 */
using UnityEngine;

public class BloodTheme : Theme {

	public GameObject plateletDoodad;

	public GameObject bloodCellDoodad;

	public GameObject backgroundPlane;

	public GameObject plateletAO;

	public int plateletDoodadCount;
	public int bloodCellDoodadCount;

	public int plateletDoodadBGCount;
	public int bloodCellDoodadBGCount;

	public int plateletAOCount;

	public override void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		base.Generate(mapSize, mapResources, mapHostility, difficulty);

		// Rounding up keeps any nonzero count at 1 or more: 5 at a multiplier of 0.3 gives 1.5,
		// which becomes 2.
		plateletDoodadCount = Mathf.CeilToInt(plateletDoodadCount*doodadMultiplier);
		bloodCellDoodadCount = Mathf.CeilToInt(bloodCellDoodadCount*doodadMultiplier);
		plateletDoodadBGCount = Mathf.CeilToInt(plateletDoodadBGCount*doodadMultiplier);
		bloodCellDoodadBGCount = Mathf.CeilToInt(bloodCellDoodadBGCount*doodadMultiplier);
		plateletAOCount = Mathf.CeilToInt(plateletAOCount*doodadMultiplier);



		// resources
		for (int i = 0; i < resourceCellAmount; ++i)
		{
			// convert to world space and spawn a cell
			// dump it in the folder of all the other resources.
			string id = AO100.GetNextEmpty();
			int x, y;
			AO100.GetCenterPositionInGridID(id, out x, out y);
			// The integer Random.Range leaves out its maximum, so each axis moves by -30 to 29.
			x += Random.Range(-30,30);
			y += Random.Range(-30,30);
			// Resource cells stand on the y 0 plane with no rotation, while the doodads below get
			// random heights and rotations.
			GameObject res = (GameObject)GameObject.Instantiate(resourceCell, new Vector3(x, 0, y), Quaternion.Euler(0,0,0)); 

			Unit u = res.GetComponent<Unit>();
			// HoverMenu labels units owned by the world as a resource.
			u.components.Get<UnitOwnership>().SetOwner(Player.World);

			res.transform.parent = AssetManifest.Assets.MapPlayerFolder.transform;
			
			
			// These are generated with AO. 
			AO100.Add(res,id);
		}

		// AO 
		for(int i =0; i < plateletAOCount; i++)
		{
			// Platelet objects use the 60 grid with a jitter of -15 to 14, stand at y 0 and go
			// under the active objects folder.
			string id = AO60.GetNextEmpty();
			int x, y;
			AO60.GetCenterPositionInGridID(id, out x, out y);
			x += Random.Range(-15,15);
			y += Random.Range(-15,15);

			GameObject res = (GameObject)GameObject.Instantiate(plateletAO, new Vector3(x, 0, y), Random.rotation); 
			res.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;  
			AO60.Add(res,id);
		}

		for(int i =0; i < bloodCellDoodadBGCount; i++)
		{
			string id = BGDoodad100.GetNextEmpty();
			int x, y;
			BGDoodad100.GetCenterPositionInGridID(id, out x, out y);
			x += Random.Range(-30,30);
			y += Random.Range(-30,30);
			// Background blood cells are placed below the plane, at a negative height between -250
			// and -15.
			GameObject res = (GameObject)GameObject.Instantiate(bloodCellDoodad, new Vector3(x, Random.Range(-15,-250), y), Random.rotation); 
			res.transform.parent = AssetManifest.Assets.BackgroundObjectsFolder.transform; 
			
			// set layering.
			Transform[] tts = res.GetComponentsInChildren<Transform>();
			// GetComponentsInChildren includes the root, so the whole instance, children included,
			// moves to layer 9.
			for(int a = 0; a < tts.Length; a++)
			{
				tts[a].gameObject.layer = 9;
			}

			BGDoodad100.Add(res,id);
		}
		
		for(int i =0; i < plateletDoodadBGCount; i++)
		{
			string id = BGDoodad40.GetNextEmpty();
			int x, y;
			BGDoodad40.GetCenterPositionInGridID(id, out x, out y);
			x += Random.Range(-15,15);
			y += Random.Range(-15,15);

			GameObject res = (GameObject)GameObject.Instantiate(plateletDoodad, new Vector3(x, Random.Range(-15,-250), y), Random.rotation); 
			res.transform.parent = AssetManifest.Assets.BackgroundObjectsFolder.transform; 

			// set layering.
			Transform[] tts = res.GetComponentsInChildren<Transform>();
			for(int a = 0; a < tts.Length; a++)
			{
				tts[a].gameObject.layer = 9;
			}

			BGDoodad40.Add(res,id);

		}
		
		// Foreground doodads go above the plane and keep the layers set in their prefabs.
		for(int i =0; i < plateletDoodadCount; i++)
		{
			string id = FGDoodad40.GetNextEmpty();
			int x, y;
			FGDoodad40.GetCenterPositionInGridID(id, out x, out y);
			x += Random.Range(-15,15);
			y += Random.Range(-15,15);
			
			GameObject res = (GameObject)GameObject.Instantiate(plateletDoodad, new Vector3(x, Random.Range(50,110), y), Random.rotation); 
			res.transform.parent = AssetManifest.Assets.ForegroundObjectsFolder.transform; 

			FGDoodad40.Add(res,id);
		}
		
		for(int i =0; i < bloodCellDoodadCount; i++)
		{
			string id = FGDoodad100.GetNextEmpty();
			int x, y;
			FGDoodad100.GetCenterPositionInGridID(id, out x, out y);
			x += Random.Range(-30,30);
			y += Random.Range(-30,30);
			GameObject res = (GameObject)GameObject.Instantiate(bloodCellDoodad, new Vector3(x, Random.Range(60,200), y), Random.rotation); 
			res.transform.parent = AssetManifest.Assets.ForegroundObjectsFolder.transform; 
			FGDoodad100.Add(res,id);
		}

	}
	
}
