using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// One layer of square cells, all of the same cellSize, covering the manager's square world;
/// several layers of different sizes nest through the GridManager. Cell IDs are "x,y" strings of
/// column and row indices. An object may sit in one cell here and in several cells of a finer
/// layer.
/// </summary>
public class Grid
{
	/// <summary>
	/// Upper bound for a nutrient value in one cell; AddNutrients never raises a cell above it.
	/// </summary>
	public const int maxNutriencePerCell = 1000;
	public int cellSize;
	GridManager gridManager;
	public int totalCellsLong = 0;
	public Dictionary<string, List<object>> cellContents = new Dictionary<string, List<object>> ();
	/// <summary>
	/// Reverse index of cellContents: for each object, the IDs of every cell on this layer that
	/// holds it. Add and Move keep the two dictionaries in step.
	/// </summary>
	public Dictionary<object, List<string>> objectCell = new Dictionary<object, List<string>> ();
	public Dictionary<string, Dictionary<string, int>> properties = new Dictionary<string, Dictionary<string, int>> ();
	public Dictionary<string, int> defaultProperties = new Dictionary<string, int> ();

	public Grid (int cellSize, GridManager gridManager)
	{
		this.cellSize = cellSize;
		this.gridManager = gridManager;
		// determine grid id count
		totalCellsLong = (int)Mathf.Ceil (((float)gridManager.worldSize / cellSize));
		// The grid registers itself here, so creating it is enough to make it a parent or child of
		// the other layers.
		gridManager.RegisterGrid (this);
	}

	/// <summary>
	/// Gets the grid ID that contains the following location
	/// </summary>
	/// <returns>The grid I.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public string GetGridID (int x, int y)
	{
		// determine Y
		int yGrid = (int)Mathf.Floor ((y / cellSize));
		// bound Min && Max
		if (yGrid < 0) {
			yGrid = 0;
		}
		// The clamp allows index totalCellsLong, one past the last full cell, so a point exactly
		// on the far world edge still gets a cell.
		if (yGrid > totalCellsLong) {
			yGrid = totalCellsLong;
		}

		// determine X
		int xGrid = (int)Mathf.Floor ((x / cellSize));
		// bound Min && Max
		if (xGrid < 0) {
			xGrid = 0;
		}
		if (xGrid > totalCellsLong) {
			xGrid = totalCellsLong;
		}

		return xGrid + "," + yGrid;
	}

	/// <summary>
	/// Gets the grid identifier containing the object in this grid
	/// </summary>
	/// <returns>The grid identifier.</returns>
	/// <param name="o">The object to find on this grid.</param>
	public string GetGridID (object o)
	{
		if (!objectCell.ContainsKey (o)) {
			throw new System.Exception ("The requested object is not being tracked on this grid. " + o.ToString ());
		}
		// Returns only the first cell; on a finer layer where the object spans several cells, the
		// others are ignored.
		return objectCell [o] [0];
	}

	/// <summary>
	/// Determines whether this grid contains an object
	/// </summary>
	/// <returns><c>true</c> if this instance contains the specified o; otherwise, <c>false</c>.</returns>
	/// <param name="o">The object to check against</param>
	public bool Contains (object o)
	{
		return objectCell.ContainsKey (o);
	}

	/// <summary>
	/// Gets the grid IDs for an object.
	/// </summary>
	/// <returns>All the grid IDs for the object on this grid level.</returns>
	/// <param name="o">The object to return all the grids for.</param>
	public string[] GetGridIDs (object o)
	{
		// Throws if the object is not tracked on this grid.
		return objectCell [o].ToArray ();
	}

	/// <summary>
	/// Finds the correct parent grid to this grid level. This can be yourself if no parent grid is avaiable.
	/// </summary>
	/// <returns>The parent grid.</returns>
	public Grid GetParent ()
	{
		return gridManager.GetParentGrid (this);
	}

	/// <summary>
	/// Finds the correct child grid to this grid level. This can be yourself if no child grid is avaiable.
	/// </summary>
	/// <returns>The child grid.</returns>
	public Grid GetChild ()
	{
		return gridManager.GetChildGrid (this);
	}

	/// <summary>
	/// Puts the object in the cell holding (x, y), in the matching cell of every coarser layer, and
	/// in all the finer-layer cells that fall inside this cell's bounds. Calling it twice for the
	/// same object adds duplicate entries.
	/// </summary>
	public void Add (object o, int x, int y)
	{
		lock (objectCell) {
			// get the id
			string gridID = GetGridID (x, y);
			// add object as grid id content
			ReadyCell (gridID);		
			cellContents [gridID].Add (o);

			// track object to new ID
			if (!objectCell.ContainsKey (o)) {
				objectCell.Add (o, new List<string> ());
			}
			objectCell [o].Add (gridID);

			// track on all bigger grids
			Grid parent = GetParent ();
			Grid lastParent = null;
			// GetParent returns this grid when no coarser layer exists. The lastParent check stops
			// the loop if a parent comes back to itself.
			while (parent != this && lastParent != parent) {
				// get parents id
				string grid = parent.GetGridID (x, y);
				// add object as grid id content
				parent.ReadyCell (grid);
				parent.cellContents [grid].Add (o);
				// track object to the parent id
				if (!parent.objectCell.ContainsKey (o)) {
					parent.objectCell.Add (o, new List<string> ());
				}
				parent.objectCell [o].Add (grid);

				// set up for next state
				lastParent = parent;
				parent = lastParent.GetParent ();
			}

			// get cell edges
			int startX;
			int startY;
			// Only this cell's own bounds are handed to the finer layers, so on those layers the
			// object covers the whole area of this cell and not just the point.
			GetStartPositionInGridID (gridID, out startX, out startY);
			int endX;
			int endY;
			GetEndPositionInGridID (gridID, out endX, out endY);

			Grid child = GetChild ();
			Grid lastChild = null;
			while (child != this && lastChild != child) {
				string[] grids = child.GetIdsWithinBounds (startX, startY, endX, endY);
				// make a list of lower cells that this cell uses for tracking.
				for (int i = 0; i < grids.Length; i++) {
					
					// add object as grid id content
					child.ReadyCell (grids [i]);
					child.cellContents [grids [i]].Add (o);
					// track object to the child id
					if (!child.objectCell.ContainsKey (o)) {
						child.objectCell.Add (o, new List<string> ());
					}
					child.objectCell [o].Add (grids [i]);
				}
				// set up for next state
				lastChild = child;
				child = lastChild.GetChild ();
			}
		}
	}
	/// <summary>
	/// Adds a world object to the grid. Use when the the object is already know to be in the center of the cell
	/// </summary>
	/// <param name="o">The object to add to a grid cell.</param>
	/// <param name="gridID">The grid ID.</param>
	public void Add (object o, string gridID)
	{
		int x;
		int y;
		GetCenterPositionInGridID (gridID, out x, out y);
		Add (o, x, y);
	}

	/// <summary>
	/// Removes an object from the grid.
	/// </summary>
	/// <param name="o">The object to remove from the grid.</param>
	public void Remove (object o)
	{	
		// The per-object cell list must exist; an untracked object throws a KeyNotFoundException.
		// Only this layer is cleared, not the parent or child layers.
		lock (objectCell) {
			for (int i = 0; i < objectCell [o].Count; i++) {
				string grid = objectCell [o] [i];
				lock (cellContents) {
					if (cellContents.ContainsKey (grid)) {
						cellContents [grid].Remove (o);
					}
				}
			}
			objectCell.Remove (o);
		}
	}

	/// <summary>
	/// Moves an object to the following values
	/// </summary>
	/// <param name="o">The object to move.</param>
	/// <param name="x">The new x position of the object.</param>
	/// <param name="y">The new y position of the object.</param>
	public void Move (object o, int x, int y)
	{
		// get new id
		string newGridID = GetGridID (x, y);

		if (!objectCell.ContainsKey (o)) {
			throw new System.Exception ("Object does not exist in this grid to move. Object: " + o.ToString ());
		}

		// An object tracked in several cells here was added from a coarser layer, so the move is
		// handed upward until a layer holds it in one cell.
		if (objectCell [o].Count != 1) {
			// find highest grid
			Grid parent = GetParent ();
			if (parent == this) {
				throw new System.Exception ("The highest level grid does not hold the object in a single cell. This object is located in multiple grids at the same time.");
			}
			parent.Move (o, x, y);
		} else {
			Grid lastGrid = null;
			// handle all the parents
			Grid currentGrid = GetParent ();
			while (currentGrid != this && lastGrid != currentGrid) {

				// get parent id
				string newGrid = currentGrid.GetGridID (x, y);

				// get current id
				string currentID = currentGrid.objectCell [o] [0];

				// remove from old id
				if (!currentGrid.objectCell.ContainsKey (o)) {
					throw new System.Exception ("The given parent does not have the given object in it at all.");
				}

				// A coarser layer whose cell is unchanged keeps it; the layers below still move.
				if (newGrid != currentID) {
					currentGrid.ReadyCell (newGrid);
					lock (currentGrid.cellContents) {
						currentGrid.cellContents [currentID].Remove (o);

						// add to new id
						currentGrid.cellContents [newGrid].Add (o);
					}

					// track to new id
					currentGrid.objectCell [o] = new List<string> { newGrid };
				}

				lastGrid = currentGrid;
				currentGrid = currentGrid.GetParent ();
			}

			// handle ourselves
			int newGridStartX;
			int newGridStartY;
			GetStartPositionInGridID (newGridID, out newGridStartX, out newGridStartY);

			int newGridEndX;
			int newGridEndY;
			GetEndPositionInGridID (newGridID, out newGridEndX, out newGridEndY);
			// handle all the children
			Grid lastChild = null;
			currentGrid = GetChild ();
			while (currentGrid != this && lastChild != currentGrid) {

				// get the edge cells of the current grids new id.
				if (!currentGrid.objectCell.ContainsKey (o)) {
					throw new System.Exception ("The given child does not have the given object in it at all.");
				}

				string[] grids = currentGrid.GetIdsWithinBounds (
                        newGridStartX, newGridStartY,
                        newGridEndX, newGridEndY);
				
								
				              
				// The object is first cleared from all its old finer cells, then added to the
				// cells covered by its new coarse cell.
				string[] childrenGrids = currentGrid.objectCell [o].ToArray ();
				for (int i = 0; i < childrenGrids.Length; i++) {
					lock (currentGrid.cellContents) {
						currentGrid.cellContents [childrenGrids [i]].Remove (o);
					}
				}

                // remove all the current tracking of the object
                currentGrid.objectCell[o] = new List<string>();

                // make a list of lower cells that this cell uses for tracking.
                for (int i = 0; i < grids.Length; i++) {
					// add object as grid id content
					currentGrid.ReadyCell (grids [i]);
					currentGrid.cellContents [grids [i]].Add (o);

					// track object to the child id
					currentGrid.objectCell [o].Add (grids [i]);
				}
				

				lastChild = currentGrid;
				currentGrid = currentGrid.GetChild ();
			}

			// Move our gridID tracking now
			string currentGrid2 = objectCell [o] [0];
			// if the current grid ID is the same as the new one to move to, dont do anything.
			if (newGridID == currentGrid2) {
				return;
			}
			// ready the new grid
			ReadyCell (newGridID);

			// lock the grid to be thread safe
			// remove the item from the grid it is currently in
			lock (cellContents) {
				cellContents [currentGrid2].Remove (o);
				// add the object to the new grid
				cellContents [newGridID].Add (o);

			}
            // track object to new ID
            objectCell[o] = new List<string> { newGridID };
        }
	}

    /// <summary>
    /// Gets the grid ids that contain the values of the given bounds. This can select in negative numbers as well.
    /// </summary>
    /// <returns>All grid IDs that are within the bounds of the given values</returns>
    /// <param name="x1">The x pos 1.</param>
    /// <param name="y1">The y pos 1.</param>
    /// <param name="x2">The x pos 2.</param>
    /// <param name="y2">The y pos 2.</param>
    string[] GetIdsWithinBounds (int x1, int y1, int x2, int y2)
    {
        // Bounds are inclusive on both ends. With cellSize 10, the range x 0 to 19 covers columns
        // 0 and 1. The IDs are not clamped, so they can be negative or lie outside the world.
        List<string> grids = new List<string> ();
		
        int x1c = (int)(Mathf.Floor ((float)x1 / cellSize));
        int x2c = (int)(Mathf.Floor ((float)x2 / cellSize));
        int y1c = (int)(Mathf.Floor ((float)y1 / cellSize));
        int y2c = (int)(Mathf.Floor ((float)y2 / cellSize));
        			        
        for (int x = x1c; x <= x2c; x++)
        {
            for (int y = y1c; y <= y2c; y++)
            {
                grids.Add (x + "," + y);
            }
        }

        return grids.ToArray ();
    }

	/// <summary>
	/// Makes sure the cell id exists in the dictionary lists so it doesnt cause a problem trying to access it.
	/// </summary>
	/// <param name="id">The id of the cell to access.</param>
	void ReadyCell (string id)
	{
		if (!cellContents.ContainsKey (id)) {
			cellContents.Add (id, new List<object> ());
		}
	}

	/// <summary>
	/// Gets all of the contents of the grid cell id.
	/// </summary>
	/// <returns>All contents of the given cell id.</returns>
	/// <param name="cellID">The cell ID to find the contents of.</param>
	public object[] GetCellContents (string cellID)
	{
		lock (cellContents) {
			if (cellContents.ContainsKey (cellID)) {
				return cellContents [cellID].ToArray ();
			} else {
				return new object[0];
			}
		}
	}

	/// <summary>
	/// Gets the cell contents in the cell and tries to parse to the following type.
	/// </summary>
	/// <returns>The cell contents parsed into type T</returns>
	/// <param name="cellID">Cell ID.</param>
	/// <typeparam name="T">The type checker returner</typeparam>
	public T[] GetCellContents<T> (string cellID)
	{
		List<T> specialObjects = new List<T> ();
		object[] contents = GetCellContents (cellID);
		for (int i = 0; i < contents.Length; i++) {
			if (contents [i] is T) {
				specialObjects.Add ((T)contents [i]);
			}
		}
		return specialObjects.ToArray ();
	}

    /// <summary>
    /// Gets the relative cell.
    /// </summary>
    /// <returns>The relative cell.</returns>
    /// <param name="cellID">Cell ID.</param>
    /// <param name="cellsDown">Cells down.</param>
    /// <param name="cellsRight">Cells right.</param>
    public string GetRelativeCell (string cellID, int cellsDown, int cellsRight)
	{
		// disect the ID
		string[] cs = cellID.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
		int[] cell = new int[2];
		// try parse the current cell ID
		if (!int.TryParse (cs [0], out cell [0]) || !int.TryParse (cs [1], out cell [1])) {
			throw new System.Exception ("Cell ID is not formated properly: " + cellID);
		}
		// add the correct incrementers to the cell addresses
		cell [0] += cellsRight;
		cell [1] += cellsDown;
		cs [0] = cell [0].ToString ();
		cs [1] = cell [1].ToString ();
		// filter out values that are unobtainable
		if (cell [0] > totalCellsLong || cell [0] < 0 || cell [1] > totalCellsLong || cell [1] < 0) {
			return string.Empty;
		} else {
			return cs [0] + "," + cs [1];
		}
	}

	/// <summary>
	/// Gets all the containing objects within a nine grid surrounding the given cell ID.
	/// </summary>
	/// <returns>The contents of all the grids in a nine grid pattern around the given cell id.</returns>
	/// <param name="cellID">The cell ID to use to as the center of the nine grid</param>
	/// <param name="amount">The amount of squares wide and tall to look</param>
	public object[] GetNineGridContents (string cellID, int amount = 1)
	{
		List<object> objects = new List<object> ();
		for (int y = -amount; y <= amount; y++) {
			for (int x = -amount; x <= amount; x++) {
				objects.AddRange (GetCellContents (GetRelativeCell (cellID, y, x)));
			}
		}
	
		return objects.ToArray ();
	}

	/// <summary>
	/// <see cref="Grid.GetNineGridContents(string, int)"/>
	/// </summary>
	/// <param name="cellID">Cell ID.</param>
	/// <param name="amount">Amount.</param>
	/// <typeparam name="T">The type being parsed to.</typeparam>
	public T[] GetNineGridContents<T> (string cellID, int amount = 1)
	{
		List<T> specialObjects = new List<T> ();
		object[] contents = GetNineGridContents (cellID, amount);
		for (int i = 0; i < contents.Length; i++) {
			if (contents [i] is T) {
				specialObjects.Add ((T)contents [i]);
			}
		}
		return specialObjects.ToArray ();
	}

	/// <summary>
	/// Gets the grids within a nine grid patter of the given cell id.
	/// </summary>
	/// <returns>The ids in a nine grid pattern around hte given cell.</returns>
	/// <param name="cellID">The cell to search around.</param>
	/// <param name="includeSelf">Should the returned array include the given cell ID or not.</param>
	/// <param name="amount">The amount of squares wide and height to look.</param>
	public string[] GetNineGrids (string cellID, bool includeSelf = true, int amount = 1)
	{
		List<string> ints = new List<string> ();
		for (int y = -amount; y <= amount; y++) {
			for (int x = -amount; x <= amount; x++) {
				// Should we exclude ourselves?
				if (!includeSelf && y == 0 && x == 0) {
					continue;
				}
				// Off-world cells are added as string.Empty entries; callers must skip them.
				ints.Add (GetRelativeCell (cellID, y, x));
			}
		}
		return ints.ToArray ();
	}

	/// <summary>
	/// Gets the ids of the border of the given cell ID with the given amount of border grids
	/// </summary>
	/// <returns>The ids of the border of the given cell ID with the given amount of border grids</returns>
	/// <param name="cellID">The cell ID used to find the border</param>
	/// <param name="amount">The amount of grids to go out for the border. 1 == the sourounding grids, 2 == one more grid style outside 1 then so on.</param>
	public string[] GetNineGridBorderCells (string cellID, int amount = 1)
	{
		List<string> ints = new List<string> ();
		int startX;
		int startY;
		IdToInt (cellID, out startX, out startY);
		int cx = startX - amount;
		int cy;
		for (int y = -amount; y <= amount; y++) {
			cy = startY + y;
			if (cx < 0 || cx > totalCellsLong || cy < 0 || cy > totalCellsLong) {
				continue;
			}
			ints.Add (cx + "," + cy);
		}
		// With amount 0 the border is the centre alone, which the column above already holds.
		if (amount == 0) {
			return ints.ToArray ();
		}
		cx = startX + amount;
		for (int y = -amount; y <= amount; y++) {
			cy = startY + y;
			if (cx < 0 || cx > totalCellsLong || cy < 0 || cy > totalCellsLong) {
				continue;
			}
			ints.Add (cx + "," + cy);
		}
		cy = startY + amount;
		// The columns already include the corners, so the rows run only between them.
		for (int x = -amount + 1; x < amount; x++) {
			cx = startX + x;
			if (cx < 0 || cx > totalCellsLong || cy < 0 || cy > totalCellsLong) {
				continue;
			}
			ints.Add (cx + "," + cy);
		}
		cy = startY - amount;
		for (int x = -amount + 1; x < amount; x++) {
			cx = startX + x;
			if (cx < 0 || cx > totalCellsLong || cy < 0 || cy > totalCellsLong) {
				continue;
			}
			ints.Add (cx + "," + cy);
		}

		return ints.ToArray ();
	}


	string getRandomGridID ()
	{
		// Random.Range with int arguments excludes the upper bound, so the clamp column and row at
		// index totalCellsLong are never picked.
		return Random.Range (0, totalCellsLong) + "," + Random.Range (0, totalCellsLong);
	}

	/// <summary>
	/// Gets the next empty (with max amount of content) by going in order down each column. Starting at index 0
	/// </summary>
	/// <returns>The next empty.</returns>
	/// <param name="max">The maximun amount of each cell allowed. 0 (default) indicates it must be completely empty.</param>
	public string GetNextEmpty (int max = 0)
	{
		// attempt random sampling first
		int maxTriesRandom = 0;
		int maxRetriesRandom = totalCellsLong * totalCellsLong;
		// for random sampling
		while (maxTriesRandom++ > -1) {

			string RGID = getRandomGridID ();
			if (GetCellContents (RGID).Length <= max) {
				if (!HasProperty (RGID, "starting")) {
					return RGID;
				}
			}
			if (maxTriesRandom >= maxRetriesRandom) {
				break;
			}
		}

		// for full lookup
		for (int i = 0; i < totalCellsLong; i++) {
			for (int j = 0; j < totalCellsLong; j++) {
				if (GetCellContents (i + "," + j).Length <= max) {
					if (!HasProperty (i + "," + j, "starting")) {
						return i + "," + j;
					}
				}
			}
		}
		// return empty
		throw new System.Exception ("There are no empty grids!");
	}

	/// <summary>
	/// Finds a cell that has neither the given property nor "starting", using the same
	/// sample-then-scan order as the other overload.
	/// </summary>
	public string GetNextEmpty (string property)
	{
		int maxTriesRandom = 0;
		int maxRetriesRandom = totalCellsLong * totalCellsLong;
		// for random sampling
		while (maxTriesRandom++ > -1) {

			string RGID = getRandomGridID ();
			if (!HasProperty (RGID, property) && !HasProperty (RGID, "starting")) {
				return RGID;
			}

			if (maxTriesRandom >= maxRetriesRandom) {
				break;
			}
		}

		// for full lookup
		for (int i = 0; i < totalCellsLong; i++) {
			for (int j = 0; j < totalCellsLong; j++) {
				// dont consider starting gridIDs
				if (!HasProperty (i + "," + j, "starting")) {
					if (!HasProperty (i + "," + j, property)) {
						return i + "," + j;
					}
				}
			}
		}
        // return empty
        throw new System.Exception ("There are no empty grids without that property!");
	}

    /// <summary>
    /// Finds an empty grid with the property that is neighboring a grid without the property. Looking away from the given grid ID
    /// </summary>
    /// <returns>Grid ID that holds the property.</returns>
    /// <param name="property">The property to look away.</param>
    /// <param name="neighborID">The neighbor ID that does not have the property and can be passed to the return of this method. Will be string.Empty if one can not be found.</param>
    public string GetEmptyNeighbor (string property, out string neighborID)
	{
		// Find empty grids with the property
		List<string> grids = new List<string> (); 
		for (int i = 0; i < totalCellsLong; i++) {
			for (int j = 0; j < totalCellsLong; j++) {
				if (HasProperty (i + "," + j, property)) {
					grids.Add (i + "," + j);
				}
			}
		}
		// throw an exception if we couldnt find an empty one.
		if (grids.Count == totalCellsLong * totalCellsLong) {
			throw new System.Exception ("There are no empy grid neighbors without that property");
		}

		if (grids.Count == 0) {
			throw new System.Exception ("There are no grids with that property currently");
		}

		// grab one from the list
		while (grids.Count > 0) {
			
			int index = Random.Range (0, grids.Count);
			string gridTaken = grids [index];
			string ret = gridTaken;
			grids.RemoveAt (index);

			// Off-world neighbours arrive as string.Empty and are skipped below.
			List<string> neighbors = new List<string> (GetNineGrids (gridTaken, false,1));
			while (neighbors.Count > 0) {
				index = Random.Range (0, neighbors.Count);
				gridTaken = neighbors [index];
				neighbors.RemoveAt (index);

				if (gridTaken == string.Empty) {
					continue;
				}
				// Empty Grid found
				if (!HasProperty (gridTaken, property)) {
					// neighborID is only assigned on this path; every other path throws instead.
					neighborID = ret;
					return gridTaken;
				}
			}
		}
		throw new System.Exception ("There are no empty grid neighbors");
	}

	/// <summary>
	/// Gets an empty grid directly neighboring another grid with the current property.
	/// </summary>
	/// <returns>The ID of the grid that is neighbor to a grid with this property.</returns>
	public string GetEmptyPropertyNeighbor ()
	{
		// Get the cells with properties
		List<string> propertyIDs = new List<string> (properties.Keys);
		// if we have none to begin with, return empty
		if (propertyIDs.Count == 0) {
			return string.Empty;
		}

		// are they all covered, return empty
		if (propertyIDs.Count == totalCellsLong * totalCellsLong) {
			return string.Empty;
		}

		// The number of random picks is capped at totalCellsLong squared; after that the method
		// returns string.Empty.
		int maxTimes = totalCellsLong * totalCellsLong;
		// pick randomly from them
		while (maxTimes-- > 0) {
			string id = propertyIDs [Random.Range (0, propertyIDs.Count)];

			// Find its nine grids
			List<string> neighbors = new List<string> (GetNineGridBorderCells (id, 1));

			// randomly select their empty neighbors
			while (neighbors.Count > 0) {

				string neighbor = neighbors [Random.Range (0, neighbors.Count)];
				if (!propertyIDs.Contains (neighbor)) {
					return neighbor;
				}

				neighbors.Remove (neighbor);
			}

		}
		// found no empty grid
		return string.Empty;
	}

	/// <summary>
	/// Gets the start (top-left) of the given grid id in world coordinates
	/// </summary>
	/// <param name="gridID">Grid I.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void GetStartPositionInGridID (string gridID, out int x, out int y)
	{		
		// Rejects anything that is not exactly two integer parts; the out values are set to -1
		// before the throw.
		string[] ids = gridID.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
		if (ids.Length != 2) {
			x = -1;
			y = -1;
			throw new System.Exception ("Can not parse gridID: " + gridID);
		}
		if (!int.TryParse (ids [0], out x)) {
			x = -1;
			y = -1;
			throw new System.Exception ("Can not parse gridID: " + gridID);
		}
		if (!int.TryParse (ids [1], out y)) {
			x = -1;
			y = -1;
			throw new System.Exception ("Can not parse gridID: " + gridID);
		}

		x = x * cellSize;
		y = y * cellSize;
	}

	/// <summary>
	/// Gets a position inside a of a grid cell
	/// </summary>
	/// <param name="gridID">Grid I.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void GetRandomPositionInGridID (string gridID, out int x, out int y)
	{		
		// get the left corner of the grid id
		GetStartPositionInGridID (gridID, out x, out y);
		// get a random value between 0 and cell size
		x += Random.Range (0, cellSize);
		// add y value
		y += Random.Range (0, cellSize);
	}

	/// <summary>
	/// Gets the center of a grid cell.
	/// </summary>
	/// <param name="gridID">Grid I.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void GetCenterPositionInGridID (string gridID, out int x, out int y)
	{		
		GetStartPositionInGridID (gridID, out x, out y);
		// cellSize is an int, so an odd size rounds down, e.g. 25 gives an offset of 12.
		int half = Mathf.FloorToInt ((cellSize / 2));
		// add x value
		x += half;
		// add y value
		y += half;
	}

	/// <summary>
	/// Gets the end (bottom-right) of a grid cell.
	/// </summary>
	/// <param name="gridID">Grid I.</param>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public void GetEndPositionInGridID (string gridID, out int x, out int y)
	{		
		GetStartPositionInGridID (gridID, out x, out y);
		// add x value
		x += (cellSize - 1);
		// add y value
		y += (cellSize - 1);		

	}

	/// <summary>
	/// Turns the given cell ID into an int value for x and y representing the respective grid cell
	/// </summary>
	/// <param name="cellID">The cellID to turn into a length in a direction</param>
	/// <param name="x">The x value of the cellID</param>
	/// <param name="y">The y value of the cellID</param>
	public void IdToInt (string cellID, out int x, out int y)
	{
		string[] splits = cellID.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
		x = 0;
		y = 0;
		// An empty ID, as GetRelativeCell returns for off-world cells, maps to 0,0 without an
		// error.
		if (cellID == string.Empty) {
			return;
		}
		if (splits.Length != 2) {
			throw new System.Exception ("The IdToInt failed to parse. " + splits.Length + " : " + cellID);
		}
		// A part that fails to parse leaves its coordinate at 0 rather than throwing.
		int.TryParse (splits [0], out x);
		int.TryParse (splits [1], out y);
	}

	/// <summary>
	/// Finds the difference from two given gridID's from their cellID. This is used in conjuction with HasProperty to find the direction the property is pointing to (GridA having the property) 
	/// </summary>
	/// <param name="gridA">The first grid position</param>
	/// <param name="gridB">The second grid position</param>
	/// <param name="difX">The difference in X</param>
	/// <param name="difY">The difference in Y</param>
	public void Difference (string gridA, string gridB, out int difX, out int difY)
	{
		int x1;
		int y1;

		IdToInt (gridA, out x1, out y1);

		int x2;
		int y2;
		IdToInt (gridB, out x2, out y2);

		difX = x2 - x1;
		difY = y2 - y1;
	}

	/// <summary>
	/// Sets the default property.
	/// </summary>
	/// <param name="property">The given Property.Ex ("SpawnColors")</param>
	/// <param name="value">The Value.Ex 300</param>
	public void SetDefaultProperty (string property, int value)
	{
		if (!defaultProperties.ContainsKey (property)) {
			defaultProperties.Add (property, value);
		} else {
			defaultProperties [property] = value;
		}
	}
		
	/// <summary>
	/// Gets the property.
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="cellID">Cell ID.</param>
	/// <param name="property">Property.</param>
	public int GetProperty (string cellID, string property)
	{
		// A value set on the cell wins over the default. HasProperty ignores defaults, so it can
		// return false even when GetProperty succeeds.
		if (properties.ContainsKey (cellID)) {
			if (properties [cellID].ContainsKey (property)) {
				return properties [cellID] [property];
			}
		} 
		// no property and no default
		if (!defaultProperties.ContainsKey (property)) {
			throw new System.Exception ("The requested property does not exist and no default value has been specified. Property: " + property + " @ GRIDID: " + cellID);
		}
		// return the default property
		return defaultProperties [property];
	}

	/// <summary>
	/// Gets the property.
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="property">The property type</param>
	public int GetProperty (int x, int y, string property)
	{
		return GetProperty (GetGridID (x, y), property);
	}

	/// <summary>
	/// Determines whether the specified cellID has the specified property.
	/// </summary>
	/// <returns><c>true</c> if this instance has the specified cellID property; otherwise, <c>false</c>.</returns>
	/// <param name="cellID">Cell I.</param>
	/// <param name="property">Property.</param>
	public bool HasProperty (string cellID, string property)
	{
		// Check the cell ID has the property in the cell
		return properties.ContainsKey (cellID) && properties [cellID].ContainsKey (property);
	}


	/// <summary>
	/// Determines whether the specified x y grid ID has the specified property.
	/// </summary>
	/// <returns><c>true</c> if this instance has the specified x y grid ID property; otherwise, <c>false</c>.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="property">Property.</param>
	public bool HasProperty (int x, int y, string property)
	{
		return HasProperty (GetGridID (x, y), property);
	}

	/// <summary>
	/// Sets the property.
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="cellID">Cell I.</param>
	/// <param name="property">Property.</param>
	/// <param name="value">Value.</param>
	public void SetProperty (string cellID, string property, int value)
	{
		if (!properties.ContainsKey (cellID)) {
			properties.Add (cellID, new Dictionary<string, int> ());
		}

		if (!properties [cellID].ContainsKey (property)) {
			properties [cellID].Add (property, value);
		} else {
			properties [cellID] [property] = value;
		}
	}


	/// <summary>
	/// Sets the property.
	/// </summary>
	/// <returns>The property.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="property">Property.</param>
	/// <param name="value">Value.</param>
	public void SetProperty (int x, int y, string property, int value)
	{
		SetProperty (GetGridID (x, y), property, value);
	}

	/// <summary>
	/// Removes the property.
	/// </summary>
	/// <param name="cellID">Cell I.</param>
	/// <param name="property">Property.</param>
	public void RemoveProperty (string cellID, string property)
	{
		if (!properties.ContainsKey (cellID)) {
			return;
		}
		if (!properties [cellID].ContainsKey (property)) {
			return;
		}
		properties [cellID].Remove (property);
	}

	/// <summary>
	/// Gets a random cell with the set property
	/// </summary>
	/// <returns>The random cell.</returns>
	/// <param name="property">Value.</param>
	public string GetRandomCellWithProperty (string property)
	{
		List<string> cells = new List<string> ();
		foreach (KeyValuePair<string,Dictionary<string,int>> pair in properties) {
			foreach (KeyValuePair<string,int> pair2 in pair.Value) {
				if (pair2.Key == property) {
					cells.Add (pair.Key);
				}
			}
		}
		// if no cells return empty
		if (cells.Count == 0) {
			return string.Empty;
		}

		// return the random selected cell
		return cells [Random.Range (0, cells.Count)];
	}

	/// <summary>
	/// Gets all the cells that contain that given property.
	/// </summary>
	/// <returns>The cells with property.</returns>
	/// <param name="property">The property.</param>
	public string[] GetCellsWithProperty (string property)
	{
		List<string> cells = new List<string> ();
		foreach (KeyValuePair<string,Dictionary<string,int>> pair in properties) {
			foreach (KeyValuePair<string,int> pair2 in pair.Value) {
				if (pair2.Key == property) {
					cells.Add (pair.Key);
				}
			}
		}
		return cells.ToArray ();
	}

	/// <summary>
	/// Gets a random cell without a set property. This is irreguardless of other properties
	/// </summary>
	/// <returns>The cell without property.</returns>
	/// <param name="property">Property.</param>
	public string GetCellWithoutProperty (string property)
	{
		// get all cells with the property to exclude them from the group
		List<string> exludeCells = new List<string> (GetCellsWithProperty (property));

		// check if all cells contain the property
		if (exludeCells.Count == totalCellsLong * totalCellsLong) {
			// return a random cell instead of over doing it
			return Random.Range (0, totalCellsLong) + "," + Random.Range (0, totalCellsLong);
		}
		int maxTries = totalCellsLong * totalCellsLong;
		while (maxTries-- > 0) {
			string test = Random.Range (0, totalCellsLong) + "," + Random.Range (0, totalCellsLong);
			if (!exludeCells.Contains (test)) {
				return test;
			}
		}
		// found no cell without the propert.
		return string.Empty;

	}

	/// <summary>
	/// Adds the nutrients to a grids and its neighbors
	/// </summary>
	/// <param name="gridID">The center grid ID</param>
	/// <param name="amount">The amount of Nutrients being added (to split up between the grids)</param>
	/// <param name="type">The property title telling the entity what nutrient type to search for.</param>
	public void AddNutrients (string gridID, int amount, string type)
	{		
		// max is the ring index: 0 is the centre cell, then each ring outward, until all of amount
		// has been placed or the rings pass the world's edge.
		int max = 0;
		while (amount > 0) {
			string[] nineGrids = GetNineGridBorderCells (gridID, max);
			// A ring wholly past the world's edge means every cell is full.
			if (nineGrids.Length == 0) {
				return;
			}
			// get our average for this cycle
			int spaceAvaiable = 0;
			int avaiableCells = 0;
			for (int i = 0; i < nineGrids.Length; i++) {
				// if property does not exist
				if (!HasProperty (nineGrids [i], type)) {
					// we have this amount to add into
					spaceAvaiable += maxNutriencePerCell;
					// thus a new cell totally
					avaiableCells++;
				} else {
					int value = GetProperty (nineGrids [i], type);
					spaceAvaiable += (maxNutriencePerCell - value);
					avaiableCells++;
				}
			}

			// If the amount would overfill the whole ring, every cell is filled to the cap.
			// Otherwise the amount is shared over the ring's cells.
			int average = (amount > spaceAvaiable) ? (maxNutriencePerCell) : (Mathf.CeilToInt ((float)amount / avaiableCells));

			// loop again and set properties
			for (int i = 0; i < nineGrids.Length; i++) {
				
				// if property doesnt currently exist
				if (!HasProperty (nineGrids [i], type)) {
					// take away our average.
					amount -= average;
					SetProperty (nineGrids [i], type, average);
				} else {
					int value = GetProperty (nineGrids [i], type);
					if (value + average > maxNutriencePerCell) {
						int amountToGet = maxNutriencePerCell - value;
						SetProperty (nineGrids [i], type, maxNutriencePerCell);
						amount -= amountToGet;
					} else {
						SetProperty (nineGrids [i], type, value + average);
						amount -= average;
					}
				}
			}

			// fill up the cells that are not full yet with what is left
			for (int i = 0; i < nineGrids.Length; i++) {
				int value = GetProperty (nineGrids [i], type);
				if (value == maxNutriencePerCell) {
					continue;
				}
				// Returns only from this loop; the amount can go negative in the loop above, and
				// that ends the outer while.
				if (amount <= 0) {
					return;
				}
				int amountToGet = maxNutriencePerCell - value;
				SetProperty (nineGrids [i], type, maxNutriencePerCell);
				amount -= amountToGet;
			}
			max++;
		}
	}

	/// <summary>
	/// Spreads the property of the given grid out over its surrounding border rings, changing by the rate of change on each ring.
	/// </summary>
	/// <param name="gridID">The center grid ID</param>
	/// <param name="property">The property to spread.</param>
	/// <param name="rateOfChange">The amount the value changes per ring.</param>
	public void Dissipate (string gridID, string property, int rateOfChange = 5)
	{
		if (!HasProperty (gridID, property)) {
			return;
		}
		int value = GetProperty (gridID, property);
		// Number of rings before the value would reach zero, e.g. value 23 with rate 5 gives 5, so
		// rings 1 to 4 are written. A rateOfChange of 0 is not guarded.
		int rings = Mathf.CeilToInt (Mathf.Abs ((float)value / rateOfChange));
		for (int ring = 1; ring < rings; ring++) {
			// Moves the value toward zero by rate per ring, e.g. value 23 and rate 5 give 18, 13,
			// 8 and 3.
			int ringValue = value - ring * (value < 0 ? -rateOfChange : rateOfChange);
			foreach (string cell in GetNineGridBorderCells (gridID, ring)) {
				// starting cells are left alone
				if (HasProperty (cell, "starting")) {
					continue;
				}
				if (HasProperty (cell, property)) {
					int current = GetProperty (cell, property);
					int combined = current + ringValue;
					// positive values never grow past the bigger of the two
					if (current > 0 && ringValue > 0) {
						if (current > ringValue) {
							if (combined > current) {
								combined = current;
							}
						} else if (combined > ringValue) {
							combined = ringValue;
						}
					}
					// negative values never sink past the smaller of the two
					if (current < 0 && ringValue < 0) {
						if (current < ringValue) {
							if (combined < current) {
								combined = current;
							}
						} else if (combined < ringValue) {
							combined = ringValue;
						}
					}
					SetProperty (cell, property, combined);
				} else {
					SetProperty (cell, property, ringValue);
				}
			}
		}
	}
}
