/*
 * Builds one procedural level from a map size, resource level and hostility level. Generate first
 * rolls every count from those settings, then creates the static grid layers, picks a start point
 * and fences off cells around it with a "starting" mark. It then seeds, grows, dissipates and
 * draws each chemical and the temperature field before it places the walls, colours and light. The
 * grids, ThemeAssets and startingPositions are static and shared. They are replaced on each
 * Generate call, so code that reads them must run after it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Theme : MonoBehaviour
{
	//Inspector
	public MapSize mapSize;
	public MapResources mapResources;
	public MapHostility mapHostility;
		
	public Color backgroundColor;

	/// <summary>
	/// Copied to RenderSettings at the end of Generate.
	/// </summary>
	public Color fogColor;
	public float fogStartDistance;
	public float fogEndDistance;
	
	public Color lightColor;
	public float lightIntensity;
	/// <summary>
	/// Upper bound of the random pitch given to the zone light; the lower bound is fixed at -10.
	/// </summary>
	public float lightRotation;

	/// <summary>
	/// Each region prefab is instantiated once per grid cell holding its key and must carry a
	/// ChemicalParticle component, because SetPercentage is called on the result of GetComponent.
	/// </summary>
	public GameObject damageRegion1;
	public GameObject damageRegion2;

	public GameObject mutagenRegion1;
	public GameObject mutagenRegion2;
	public GameObject mutagenRegion3;

	public GameObject hotRegion;
	public GameObject coldRegion;

	public GameObject resourceCell;
	public GameObject nutrientRegion1;
	public GameObject nutrientRegion2;

	public GameObject predatorUnit;

	
	//Internal
	internal float doodadMultiplier;

	/// <summary>
	/// Both start equal after GenerateResourceCellAmount; the Current copy is the one meant to
	/// change.
	/// </summary>
	internal int resourceCellAmount;
	internal int resourceCellAmountCurrent;

	/// <summary>
	/// Zero when hostility is None, because the multiplier is 0 there.
	/// </summary>
	internal int predatorUnitSpawnAmount;

	/// <summary>
	/// Seed counts, one seed cell per unit, before growth adds neighbour cells.
	/// </summary>
	internal int nutrientRegionAmount;
	internal int mutagen1RegionAmount;
	internal int mutagen2RegionAmount;
	internal int mutagen3RegionAmount;
		
	internal int damage1RegionAmount;
	internal int damage2RegionAmount;
	internal int temperatureRegionAmount;

	
	public static int levelTemperature = 70;
	/// <summary>
	/// World width and depth of the square level in units, taken from MapSizeToGameUnits; the
	/// grids, start range and bounds are all sized from it.
	/// </summary>
	public int levelSize;


	/// <summary>
	/// Each layer has one GridManager sized to the level, with grids of different cell sizes built
	/// on it. These grids are rebuilt on every Generate call, so references to them held from an
	/// earlier call point at the old grids.
	/// </summary>
	internal GridManager backgroundDoodads;
	public static Grid BGDoodad20;
	public static Grid BGDoodad40;
	public static Grid BGDoodad60;
	public static Grid BGDoodad100;

	internal GridManager forgroundDoodads;
	public static Grid FGDoodad20;
	public static Grid FGDoodad40;
	public static Grid FGDoodad60;
	public static Grid FGDoodad100;

	internal GridManager activeObjects;
	public static Grid AO20;
	public static Grid AO40;
	public static Grid AO60;
	public static Grid AO100;

	/// <summary>
	/// A single 50-unit grid holds every chemical, each under its own property key, so one cell can
	/// carry several chemicals and get one particle per chemical.
	/// </summary>
	internal GridManager chempockets;
	public static Grid chempocket50;

	internal GridManager temperature;
	public static Grid temperature50; 
	
	
	/// <summary>
	/// Set to the instance that last ran Generate.
	/// </summary>
	public static Theme ThemeAssets;
	/// <summary>
	/// Filled with exactly one point per Generate call, in world space with grid y on world z.
	/// </summary>
	public static List<Vector3> startingPositions;
	
	/// <summary>
	/// Runs in a fixed order: counts, grids, start zone, the six chemicals, temperature, then
	/// bounds and render settings. Each stage reads what an earlier stage wrote, so the order
	/// matters.
	/// </summary>
	public virtual void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		Debug.Log("Currently generating theme");
		ThemeAssets = this;
		
		this.mapSize = mapSize;
		this.mapResources = mapResources;
		this.mapHostility = mapHostility;
		// levelSize must be set before the GridManagers are built and before the start range is
		// computed.
		this.levelSize = MapSizeToGameUnits(mapSize);

		// All counts are rolled before any grid exists, so the placement loops below read final
		// values.
		GenerateResourceCellAmount();
		GeneratePredatorUnitSpawnAmount();
		GenerateNutrientRegionAmount();
		GenerateMutagen1RegionAmount();
		GenerateMutagen2RegionAmount();
		GenerateMutagen3RegionAmount();
		GenerateDamage1RegionAmount();
		GenerateDamage2RegionAmount();
		GenerateTemperatureRegionAmount();
		
		GenerateDoodadMultiplier();
		
		//Create gridmanagers
		backgroundDoodads = new GridManager(levelSize);
		// Four cell sizes share one manager; only AO100 among these receives a property in this
		// method.
		BGDoodad20 = new Grid(20, backgroundDoodads);
		BGDoodad40 = new Grid(40, backgroundDoodads);
		BGDoodad60 = new Grid(60, backgroundDoodads);
		BGDoodad100 = new Grid(100, backgroundDoodads);
		
		forgroundDoodads = new GridManager(levelSize);
		FGDoodad20 = new Grid(20, forgroundDoodads);
		FGDoodad40 = new Grid(40, forgroundDoodads);
		FGDoodad60 = new Grid(60, forgroundDoodads);
		FGDoodad100 = new Grid(100, forgroundDoodads);
		
		activeObjects = new GridManager(levelSize);
		AO20 = new Grid(20, activeObjects);
		AO40 = new Grid(40, activeObjects);
		AO60 = new Grid(60, activeObjects);
		AO100 = new Grid(100, activeObjects);
		
		chempockets = new GridManager(levelSize);
		chempocket50 = new Grid(50, chempockets); 
		
		temperature = new GridManager(levelSize);
		temperature50 = new Grid(50, temperature);
		// Gives temperature cells a default of 0, and the drawing loop at the end skips cells at
		// 0.
		temperature50.SetDefaultProperty("temp", 0);

		// Replaced on each call, so positions from a previous level are dropped.
		startingPositions = new List<Vector3>();

		// Runs once per start point; the a-- on a clash makes it retry instead of placing fewer
		// points.
		for(int a = 0; a < 1; a++)
		{
			// Keeps the start inside the middle 40% of the map; for Medium, 2000 gives x and y in
			// 600..1399, since the int Range excludes its upper bound.
			int x = UnityEngine.Random.Range((int)((float)levelSize * 0.3f), (int)((float)levelSize * 0.7f));
			int y = UnityEngine.Random.Range((int)((float)levelSize * 0.3f), (int)((float)levelSize * 0.7f));
			string gridID = chempocket50.GetGridID(x, y);
			// The grid is created just above, so a clash only arises if a mark was already written
			// to that cell; the roll is then repeated.
			if(chempocket50.HasProperty(gridID, "starting")) 
			{
				a--;
				continue;
			}
			
			// Number of rings around the start cell to fence off: Small 2, Medium 3, Large 4, Huge
			// 5, and 1 for any other size.
			int buffer = 1;
			if(mapSize == MapSize.Small)
				buffer = 2;
			if(mapSize == MapSize.Medium)
				buffer = 3;
			if(mapSize == MapSize.Large)
				buffer = 4;
			if(mapSize == MapSize.Huge)
				buffer = 5;
			
			// Ring i comes from GetNineGridBorderCells(gridID, i), and each returned cell gets the
			// "starting" mark. Every later seed and growth step checks that mark and leaves those
			// cells empty.
			for(int i = 0; i < buffer; i++)
			{
				var cells = chempocket50.GetNineGridBorderCells(gridID, i);
				for(int b = 0; b < cells.Length; b++)
				{
					chempocket50.SetProperty(cells[b], "starting", -1);
				}
			}

			// Grid x and y become world x and z, with the level lying on the y = 0 plane.
			startingPositions.Add(new Vector3(x, 0, y));

			chempocket50.SetProperty(gridID, "starting", -1);
			// The start cell is also marked on the 100-unit active-object grid, and the start cell
			// itself is marked after its rings.
			AO100.SetProperty(AO100.GetGridID(x, y), "starting", -1);
		}
		
		//Generate Nutrient regions 
		List<string> nutrientIDS = new List<string>();
		// One seed per region; its strength comes from GenerateNutrientAmount.
		for(int i = 0; i < nutrientRegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Glucose");
			// A seed that lands on the start zone is dropped, but it still uses up a loop pass, so
			// the region count can come out below nutrientRegionAmount.
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Glucose", GenerateNutrientAmount());
			nutrientIDS.Add(gridID);
		}
		// One growth budget for all nutrient seeds together, not per seed; each pass adds one cell
		// through GetEmptyNeighbor with a fresh random amount.
		int nutrientCellAmount = GenerateNutrientShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			// The second out value is not used here; the temperature section uses it to copy a
			// value.
			string gridID = chempocket50.GetEmptyNeighbor("Glucose", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Glucose", GenerateNutrientAmount());
			nutrientIDS.Add(gridID);
		}
		// Dissipate runs from every seed and grown cell at rate 500. Marked start cells are not in
		// the list.
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Glucose", 500);
		}
		// Draws one particle for each cell holding a Glucose key, whichever step wrote it.
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Glucose"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				// The 90-degree x rotation turns the particle to face up from the ground plane.
				GameObject instGO = Instantiate(nutrientRegion1, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				// Parented under the active-objects folder from AssetManifest, which must already
				// exist.
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				// Display strength is the stored amount over 1000, so 200 shows as 0.2 and 1500 as
				// 1.5; High resources can exceed 1.
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Glucose")/1000f);
			}
		}

		
		
		//Generate Mutagen regions 
		nutrientIDS = new List<string>();
		// Same seed, grow, dissipate and draw steps as the nutrients, with its own list so
		// Dissipate only touches Sulphur cells. Growth uses GenerateChemicalShapeAmount, which is
		// smaller than the nutrient budget.
		for(int i = 0; i < mutagen1RegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Sulphur");
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Sulphur", GenerateMutagen1Amount());
			nutrientIDS.Add(gridID);
		}
		nutrientCellAmount = GenerateChemicalShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			string gridID = chempocket50.GetEmptyNeighbor("Sulphur", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Sulphur", GenerateMutagen1Amount());
			nutrientIDS.Add(gridID);
		}
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Sulphur", 500);
		}
		// This pass walks every cell again, but only those holding a Sulphur key produce a
		// particle, so earlier Glucose cells are not drawn twice.
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Sulphur"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				GameObject instGO = Instantiate(mutagenRegion1, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Sulphur")/1000f);
			}
		}
		
		
		//Generate Mutagen2 regions 
		nutrientIDS = new List<string>();
		// Calcium repeats the Sulphur steps with GenerateMutagen2Amount values and the
		// mutagenRegion2 prefab.
		for(int i = 0; i < mutagen2RegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Calcium");
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Calcium", GenerateMutagen2Amount());
			nutrientIDS.Add(gridID);
		}
		nutrientCellAmount = GenerateChemicalShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			string gridID = chempocket50.GetEmptyNeighbor("Calcium", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Calcium", GenerateMutagen2Amount());
			nutrientIDS.Add(gridID);
		}
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Calcium", 500);
		}
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Calcium"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				GameObject instGO = Instantiate(mutagenRegion2, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Calcium")/1000f);
			}
		}
		
		
		
		//Generate Mutagen3 regions 
		nutrientIDS = new List<string>();
		// Magnesium repeats the same steps with GenerateMutagen3Amount values and the
		// mutagenRegion3 prefab.
		for(int i = 0; i < mutagen3RegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Magnesium");
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Magnesium", GenerateMutagen3Amount());
			nutrientIDS.Add(gridID);
		}
		nutrientCellAmount = GenerateChemicalShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			string gridID = chempocket50.GetEmptyNeighbor("Magnesium", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Magnesium", GenerateMutagen3Amount());
			nutrientIDS.Add(gridID);
		}
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Magnesium", 500);
		}
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Magnesium"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				GameObject instGO = Instantiate(mutagenRegion3, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Magnesium")/1000f);
			}
		}
		
		
		
		//Generate Damage1 regions 
		nutrientIDS = new List<string>();
		// The damage chemicals take their seed counts and amounts from hostility rather than
		// resources, but their growth budget still comes from the resource level.
		for(int i = 0; i < damage1RegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Arsenic");
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Arsenic", GenerateDamage1Amount());
			nutrientIDS.Add(gridID);
		}
		nutrientCellAmount = GenerateChemicalShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			string gridID = chempocket50.GetEmptyNeighbor("Arsenic", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Arsenic", GenerateDamage1Amount());
			nutrientIDS.Add(gridID);
		}
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Arsenic", 500);
		}
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Arsenic"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				GameObject instGO = Instantiate(damageRegion1, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Arsenic")/1000f);
			}
		}
		
		
		//Generate Damage2 regions 
		nutrientIDS = new List<string>();
		// Alcohol repeats the Arsenic steps with its own count and amount roll and the
		// damageRegion2 prefab.
		for(int i = 0; i < damage2RegionAmount; i++)
		{
			string gridID = chempocket50.GetNextEmpty("Alcohol");
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Alcohol", GenerateDamage2Amount());
			nutrientIDS.Add(gridID);
		}
		nutrientCellAmount = GenerateChemicalShapeAmount();
		for(int i = 0; i < nutrientCellAmount; i++)
		{
			string additionalNeighbor;
			string gridID = chempocket50.GetEmptyNeighbor("Alcohol", out additionalNeighbor);
			if(chempocket50.HasProperty(gridID, "starting"))
				continue;
			chempocket50.SetProperty(gridID, "Alcohol", GenerateDamage2Amount());
			nutrientIDS.Add(gridID);
		}
		for(int i = 0; i < nutrientIDS.Count; i++)
		{
			chempocket50.Dissipate(nutrientIDS[i], "Alcohol", 500);
		}
		foreach(var cell in chempocket50.properties)
		{
			string gridID = cell.Key;
			if(cell.Value.ContainsKey("Alcohol"))
			{
				int x,y;
				chempocket50.GetCenterPositionInGridID(gridID, out x, out y);
				GameObject instGO = Instantiate(damageRegion2, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
				ParticleSystem ps = instGO.GetComponent<ParticleSystem>();
				ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
				
				instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
				chempocket50.Add(cp, gridID);
				cp.SetPercentage(chempocket50.GetProperty(gridID, "Alcohol")/1000f);
			}
		}

		//Generate Temperature regions 
		// The two grids share their 50-unit cells, so the start area is marked on the temperature
		// grid too; seeds, growth and Dissipate then all leave it alone.
		foreach(string cell in chempocket50.GetCellsWithProperty("starting"))
		{
			// Start marks must be copied before any temperature seed is placed, or seeds could
			// land in the start zone.
			temperature50.SetProperty(cell, "starting", -1);
		}
		List<string> temperatureIDS = new List<string>();
		// A seed on the start zone is skipped and its growth loop never runs, so that region is
		// lost rather than moved.
		for(int i = 0; i < temperatureRegionAmount; i++)
		{
			string gridID = temperature50.GetNextEmpty("temp");
			if(temperature50.HasProperty(gridID, "starting"))
				continue;
			temperature50.SetProperty(gridID, "temp", GenerateRandomTemperature());
			temperatureIDS.Add(gridID);
			// Each region grows cell by cell, every new cell taking the temp of the cell it borders.
			int temperatureCellAmount = GenerateRandomTemperatureSize();
			// Unlike the chemicals, each temperature region gets its own growth budget from
			// GenerateRandomTemperatureSize.
			for(int j = 0; j < temperatureCellAmount; j++)
			{
				string neighbour;
				string newID = temperature50.GetEmptyNeighbor("temp", out neighbour);
				if(temperature50.HasProperty(newID, "starting"))
					continue;
				// The new cell takes the value of the neighbour returned with it, so a grown area
				// keeps one sign and size before dissipation.
				temperature50.SetProperty(newID, "temp", temperature50.GetProperty(neighbour, "temp"));
			}
		}
		// Only seed cells are in the list, so Dissipate runs from seeds and not from grown cells.
		for(int i = 0; i < temperatureIDS.Count; i++)
		{
			// The default rate; Dissipate moves negative values toward zero as well.
			temperature50.Dissipate(temperatureIDS[i], "temp");
		}
		foreach(var cell in temperature50.properties)
		{
			string gridID = cell.Key;
			// A missing key or a value of 0 draws nothing, which covers untouched cells at the
			// default and a seed rolled as 0.
			if(!cell.Value.ContainsKey("temp") || cell.Value["temp"] == 0)
				continue;
			int x,y;
			temperature50.GetCenterPositionInGridID(gridID, out x, out y);
			// Warm cells get the hot particle and cold cells the cold one; 50 degrees off is drawn as full.
			GameObject region = cell.Value["temp"] > 0 ? hotRegion : coldRegion;
			GameObject instGO = Instantiate(region, new Vector3((float)x, 0f, (float)y), Quaternion.Euler(90, 0, 0)) as GameObject;
			ChemicalParticle cp = instGO.GetComponent<ChemicalParticle>();
			
			instGO.transform.parent = AssetManifest.Assets.ActiveObjectsFolder.transform;
			temperature50.Add(cp, gridID);
			// For example, -30 picks coldRegion at 0.6, and a Dangerous seed of 49 shows at 0.98.
			cp.SetPercentage(Mathf.Abs(cell.Value["temp"]) / 50f);
		}

		// Bounds are sized from levelSize, which is already set.
		GenerateBounds();

		// Camera, fog and light are set last and use the inspector values of this Theme.
		AssetManifest.Assets.BackgroudCamera.backgroundColor = backgroundColor;

		RenderSettings.fogColor = fogColor;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;

		AssetManifest.Assets.ZoneLight.color = lightColor;
		AssetManifest.Assets.ZoneLight.intensity = lightIntensity;
		// Pitch is a float roll from -10 to lightRotation and yaw from 0 to 359, so the light
		// angle differs on each generation.
		AssetManifest.Assets.ZoneLight.transform.rotation = Quaternion.Euler(
			UnityEngine.Random.Range(-10f,lightRotation),
			UnityEngine.Random.Range(0f,359f),
			0f
		);

	}
	
	
	
	
	///helpers
	internal int MapSizeToGameUnits(MapSize mapSize)
	{
		// Converts the size setting into the level's edge length in world units.
		switch(mapSize)
		{
		case MapSize.Huge:
			return 4000;
		case MapSize.Large:
			return 3000;
		case MapSize.Medium:
			return 2000;
		case MapSize.Small:
			return 1000;
		}
		
		// Any size value not listed falls back to 1500.
		return 1500;
	}
	
	
	/// <summary>
	/// Builds four walls along the level edges. Each is a cube primitive with its renderer turned
	/// off, so it is invisible but keeps the collider that CreatePrimitive adds. A kinematic,
	/// gravity-free Rigidbody keeps physics from moving it.
	/// </summary>
	internal void GenerateBounds()
	{
		GameObject bottomBound = GameObject.CreatePrimitive (PrimitiveType.Cube);
		bottomBound.name = "Bottom";
		bottomBound.transform.parent = AssetManifest.Assets.BoundsFolder.transform;
		Renderer boundRenderer = bottomBound.GetComponent<Renderer> ();
		boundRenderer.enabled = false;
		// Centred on the edge it guards; for levelSize 2000 the bottom wall sits at (1000, 0, 0)
		// with scale (2000, 10, 10), so it spans x 0..2000 and is 10 units thick.
		bottomBound.transform.position = new Vector3((int)((float)levelSize * .5f), 0f, 0f);
		bottomBound.transform.localScale = new Vector3(levelSize, 10,10);
		Rigidbody rb;
		rb = bottomBound.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.isKinematic = true;
		
		GameObject topBound = GameObject.CreatePrimitive (PrimitiveType.Cube);
		topBound.name = "Top";
		topBound.transform.parent = AssetManifest.Assets.BoundsFolder.transform;
		boundRenderer = topBound.GetComponent<Renderer> ();
		boundRenderer.enabled = false;
		topBound.transform.position = new Vector3((int)((float)levelSize * .5f), 0f, levelSize);
		topBound.transform.localScale = new Vector3(levelSize, 10,10);
		rb = topBound.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.isKinematic = true;
		
		GameObject westBound = GameObject.CreatePrimitive (PrimitiveType.Cube);
		westBound.name = "Left";
		westBound.transform.parent = AssetManifest.Assets.BoundsFolder.transform;
		boundRenderer = westBound.GetComponent<Renderer> ();
		boundRenderer.enabled = false;
		// The side walls swap axes: they are long on z and sit at x = 0 and x = levelSize.
		westBound.transform.position = new Vector3(0, 0f, (int)((float)levelSize * .5f));
		westBound.transform.localScale = new Vector3(10,10, levelSize);
		rb = westBound.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.isKinematic = true;
		
		GameObject eastBound = GameObject.CreatePrimitive (PrimitiveType.Cube);
		eastBound.name = "Right";
		eastBound.transform.parent = AssetManifest.Assets.BoundsFolder.transform;
		boundRenderer = eastBound.GetComponent<Renderer> ();
		boundRenderer.enabled = false;
		eastBound.transform.position = new Vector3(levelSize, 0f, (int)((float)levelSize * .5f));
		eastBound.transform.localScale = new Vector3(10,10, levelSize);
		rb = eastBound.AddComponent<Rigidbody> ();
		rb.useGravity = false;
		rb.isKinematic = true;
	}
	
	
	
	///generators
	private void GenerateResourceCellAmount()
	{
		// Base count from size; the int Range excludes its upper bound, so Huge gives 42..59 and
		// Small 6..17.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(42,60);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(24,42);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(12,30);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(6,18);
			break;
		}
		
		
		// A resource value not listed leaves the multiplier at 0, which makes the count 0.
		float b = 0;
		switch(mapResources)
		{
		case MapResources.High:
			b = 1.5f;
			break;
		case MapResources.Medium:
			b = 1f;
			break;
		case MapResources.Low:
			b = 0.5f;
			break;
		}
		
		// Rounded up, so Low on Small with a = 7 gives ceil(3.5) = 4, and High on Huge with a = 59
		// gives 89.
		resourceCellAmountCurrent = resourceCellAmount = Mathf.CeilToInt(a * b);
	}
	
	
	private void GenerateNutrientRegionAmount()
	{
		// Same size-roll and resource-multiplier pattern; for example, Small on Low gives
		// ceil(15..19 × 0.5) = 8..10 seeds.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(20,40);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(20,30);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(15,25);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(15,20);
			break;
		}
		
		
		float b = 0;
		switch(mapResources)
		{
		case MapResources.High:
			b = 1.5f;
			break;
		case MapResources.Medium:
			b = 1f;
			break;
		case MapResources.Low:
			b = 0.5f;
			break;
		}
		
		nutrientRegionAmount = Mathf.CeilToInt(a * b);
	}
	
	
	private void GenerateMutagen1RegionAmount()
	{
		// Same pattern; Small on Low rolls 2..5 and halves it, giving 1..3 seeds.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(6,12);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(6,10);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(4,8);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(2,6);
			break;
		}
		
		
		float b = 0;
		switch(mapResources)
		{
		case MapResources.High:
			b = 1.5f;
			break;
		case MapResources.Medium:
			b = 1f;
			break;
		case MapResources.Low:
			b = 0.5f;
			break;
		}
		
		mutagen1RegionAmount = Mathf.CeilToInt(a * b);
	}
	
	
	private void GenerateMutagen2RegionAmount()
	{
		// Small rolls 1..4 here, so Low resources still give at least 1 seed after rounding up.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(4,10);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(4,8);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(2,6);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(1,5);
			break;
		}
		
		
		float b = 0;
		switch(mapResources)
		{
		case MapResources.High:
			b = 1.5f;
			break;
		case MapResources.Medium:
			b = 1f;
			break;
		case MapResources.Low:
			b = 0.5f;
			break;
		}
		
		mutagen2RegionAmount = Mathf.CeilToInt(a * b);
	}
	
	private void GenerateMutagen3RegionAmount()
	{
		// Medium and Small can roll a single seed, which rounds up to 1 on any multiplier other
		// than 0.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(3,8);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(2,6);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(1,4);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(1,3);
			break;
		}
		
		
		float b = 0;
		switch(mapResources)
		{
		case MapResources.High:
			b = 1.5f;
			break;
		case MapResources.Medium:
			b = 1f;
			break;
		case MapResources.Low:
			b = 0.5f;
			break;
		}
		
		mutagen3RegionAmount = Mathf.CeilToInt(a * b);
	}
	
	
	private void GenerateDamage1RegionAmount()
	{
		// The multiplier comes from hostility; an unlisted hostility value leaves it at 0.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(4,10);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(3,8);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(2,6);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(1,4);
			break;
		}
		
		
		float b = 0;
		switch(mapHostility)
		{
		case MapHostility.Dangerous:
			b = 1.5f;
			break;
		case MapHostility.Medium:
			b = 1f;
			break;
		case MapHostility.Low:
			b = 0.5f;
			break;
		// At 0.1 any roll of 1..9 rounds up to 1, so a None map still gets one Arsenic seed.
		case MapHostility.None:
			b = 0.1f;
			break;
		}
		
		damage1RegionAmount = Mathf.CeilToInt(a * b);
	}
	
	private void GenerateDamage2RegionAmount()
	{
		// Same ranges as Damage1; only the None multiplier differs.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(4,10);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(3,8);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(2,6);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(1,4);
			break;
		}
		
		
		float b = 0;
		switch(mapHostility)
		{
		case MapHostility.Dangerous:
			b = 1.5f;
			break;
		case MapHostility.Medium:
			b = 1f;
			break;
		case MapHostility.Low:
			b = 0.5f;
			break;
		// With 0.3, a Huge roll of 9 gives ceil(2.7) = 3 seeds, while small rolls give 1.
		case MapHostility.None:
			b = 0.3f;
			break;
		}
		
		damage2RegionAmount = Mathf.CeilToInt(a * b);
	}
	
	
	private void GeneratePredatorUnitSpawnAmount()
	{
		// Huge 10..29, Large 6..19, Medium 6..14, Small 6..9 before scaling.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(10,30);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(6,20);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(6,15);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(6,10);
			break;
		}
		
		
		float b = 0;
		switch(mapHostility)
		{
		case MapHostility.Dangerous:
			b = 1.5f;
			break;
		case MapHostility.Medium:
			b = 1f;
			break;
		case MapHostility.Low:
			b = 0.5f;
			break;
		// A multiplier of 0 makes the spawn count 0 for every size.
		case MapHostility.None:
			b = 0f;
			break;
		}
		
		predatorUnitSpawnAmount = Mathf.CeilToInt(a * b);
	}
	
	private void GenerateTemperatureRegionAmount()
	{
		// Not scaled by resources or hostility; every listed size starts at 2, and Small gives
		// only 2 or 3 regions.
		int a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(2,10);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(2,8);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(2,6);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(2,4);
			break;
		}
		
		temperatureRegionAmount = a;
	}
	
	private void GenerateDoodadMultiplier()
	{
		// The float overload of Range includes both ends, so Huge gives 1.8 to 2.0 and an unlisted
		// size gives 0.
		float a = 0;
		switch(mapSize)
		{
		case MapSize.Huge:
			a = UnityEngine.Random.Range(1.8f,2f);
			break;
		case MapSize.Large:
			a = UnityEngine.Random.Range(1.3f,1.7f);
			break;
		case MapSize.Medium:
			a = UnityEngine.Random.Range(0.8f,1.2f);
			break;
		case MapSize.Small:
			a = UnityEngine.Random.Range(0.4f,0.5f);
			break;
		}
		
		doodadMultiplier = a;
	}
	
	
	private int GenerateNutrientAmount()
	{
		// Seed strength read later as amount over 1000: High 200..1999, Medium 200..999, Low
		// 200..499.
		switch(mapResources)
		{
		case MapResources.High:
			return UnityEngine.Random.Range(200,2000);
		case MapResources.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapResources.Low:
			return UnityEngine.Random.Range(200,500);
		}
		// Any other resource value uses the Medium range.
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateMutagen1Amount()
	{
		// Same ranges and fallback as GenerateNutrientAmount, here for Sulphur.
		switch(mapResources)
		{
		case MapResources.High:
			return UnityEngine.Random.Range(200,2000);
		case MapResources.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapResources.Low:
			return UnityEngine.Random.Range(200,500);
		}
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateMutagen2Amount()
	{
		switch(mapResources)
		{
		case MapResources.High:
			return UnityEngine.Random.Range(200,2000);
		case MapResources.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapResources.Low:
			return UnityEngine.Random.Range(200,500);
		}
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateMutagen3Amount()
	{
		switch(mapResources)
		{
		case MapResources.High:
			return UnityEngine.Random.Range(200,2000);
		case MapResources.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapResources.Low:
			return UnityEngine.Random.Range(200,500);
		}
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateDamage1Amount()
	{
		// Keyed on hostility; the None case gives 1..99, so its particles show at most 0.099.
		switch(mapHostility)
		{
		case MapHostility.Dangerous:
			return UnityEngine.Random.Range(200,2000);
		case MapHostility.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapHostility.Low:
			return UnityEngine.Random.Range(200,500);
		case MapHostility.None:
			return UnityEngine.Random.Range(1,100);
		}
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateDamage2Amount()
	{
		switch(mapHostility)
		{
		case MapHostility.Dangerous:
			return UnityEngine.Random.Range(200,2000);
		case MapHostility.Medium:
			return UnityEngine.Random.Range(200,1000);
		case MapHostility.Low:
			return UnityEngine.Random.Range(200,500);
		case MapHostility.None:
			return UnityEngine.Random.Range(1,100);
		}
		return UnityEngine.Random.Range(200,1000);
	}
	
	private int GenerateRandomTemperature()
	{
		// Magnitude grows with hostility: None 10..19, Low 10..29, Medium 10..39, Dangerous
		// 10..49.
		if(mapHostility == MapHostility.None)
		{
			int a = UnityEngine.Random.Range(10,20);
			// Range(0, 2) yields 0 or 1, so warm and cold regions are equally likely.
			a = UnityEngine.Random.Range(0,2) == 0 ? a : -a;
			return a;
		}
		
		if(mapHostility == MapHostility.Low)
		{
			int a = UnityEngine.Random.Range(10,30);
			a = UnityEngine.Random.Range(0,2) == 0 ? a : -a;
			return a;
		}
		
		if(mapHostility == MapHostility.Medium)
		{
			int a = UnityEngine.Random.Range(10,40);
			a = UnityEngine.Random.Range(0,2) == 0 ? a : -a;
			return a;
		}
		
		if(mapHostility == MapHostility.Dangerous)
		{
			int a = UnityEngine.Random.Range(10,50);
			a = UnityEngine.Random.Range(0,2) == 0 ? a : -a;
			return a;
		}
		
		// An unlisted hostility gives 0, which the drawing loop skips.
		return 0;
	}
	
	private int GenerateRandomTemperatureSize()
	{
		// Growth steps per temperature region: Small 10..14, Medium 15..24, Large 15..29, Huge
		// 15..39; an unlisted size gives 0, so regions stay a single cell.
		if(mapSize == MapSize.Small)
			return UnityEngine.Random.Range(10,15);
		if(mapSize == MapSize.Medium)
			return UnityEngine.Random.Range(15,25);
		if(mapSize == MapSize.Large)
			return UnityEngine.Random.Range(15,30);
		if(mapSize == MapSize.Huge)
			return UnityEngine.Random.Range(15,40);
		
		return 0;
	}
	
	private int GenerateNutrientShapeAmount()
	{
		// Total growth steps shared by all nutrient seeds: Low 15..19, Medium 20..29, High 30..49,
		// and 0 otherwise.
		if(mapResources == MapResources.Low)
			return UnityEngine.Random.Range(15,20);
		if(mapResources == MapResources.Medium)
			return UnityEngine.Random.Range(20,30);
		if(mapResources == MapResources.High)
			return UnityEngine.Random.Range(30,50);
		
		return 0;
	}
	
	private int GenerateChemicalShapeAmount()
	{
		// Shared growth steps for each non-nutrient chemical: Low 5..9, Medium 6..14, High 10..19,
		// and 0 otherwise.
		if(mapResources == MapResources.Low)
			return UnityEngine.Random.Range(5,10);
		if(mapResources == MapResources.Medium)
			return UnityEngine.Random.Range(6,15);
		if(mapResources == MapResources.High)
			return UnityEngine.Random.Range(10,20);
		
		return 0;
	}
	
}
