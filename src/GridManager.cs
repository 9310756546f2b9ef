using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the grid layers for one square world; a layer's parent and child are found by comparing
/// cellSize.
/// </summary>
public class GridManager
{
	// representing the total grid-cell-able area in unity units as a square
	public int worldSize = 0;
	// current grids registered
	public List<Grid> grids = new List<Grid> ();

	/// <summary>
	/// Initializes a new instance of the <see cref="GridManager"/> class with the given world size as area.
	/// </summary>
	/// <param name="worldSize">The square size of unity units.</param>
	public GridManager (int worldSize)
	{
		this.worldSize = worldSize;
	}

	/// <summary>
	/// Registers the grid to the grid manager
	/// </summary>
	/// <param name="grid">The grid to add</param>
	public void RegisterGrid (Grid grid)
	{
		grids.Add (grid);
	}
	/// <summary>
	/// Removes a grid from the grid manager. Can cause errors if used without due diligence
	/// </summary>
	/// <param name="grid">The grid to remove</param>
	public void UnRegisterGrid (Grid grid)
	{
		grids.Remove (grid);
	}


	/// <summary>
	/// Gets the grid with the closest cell resolution in grids.
	/// </summary>
	/// <returns>The closest grid resolution.</returns>
	/// <param name="size">Size.</param>
	public Grid ClosestGridResolution (int size)
	{
		Grid retGrid = null;
		int grad = int.MaxValue;
		lock (grids) {
			for (int i = 0; i < grids.Count; i++) {
				// Ties go to the grid registered first.
				int newGrad = System.Math.Abs (grids [i].cellSize - size);
				if (newGrad < grad) {
					retGrid = grids [i];
					grad = newGrad;
				}
			}
		}

		if (retGrid == null) {
			throw new System.Exception ("There are no valid grids to check against.");
		}
		return retGrid;
	}

	/// <summary>
	/// Gets the parent grid to the given grid. This can be the same grid if no parent is found.
	/// </summary>
	/// <returns>The parent grid.</returns>
	/// <param name="currentGrid">The current grid to find the parent of.</param>
	public Grid GetParentGrid (Grid currentGrid)
	{
		Grid retGrid = null;

		lock (grids) {
			for (int i = 0; i < grids.Count; i++) {
				// dont compare ourselves
				if (grids [i] == currentGrid) {
					continue;
				}
				// ignore anything smaller than myself
				if (grids [i].cellSize < currentGrid.cellSize) {
					continue;
				}
				// if no return grid is found
				if (retGrid == null) {
					retGrid = grids [i];
				} else if (grids[i].cellSize < retGrid.cellSize){
					retGrid = grids[i];
				}

			}
		}
		if (retGrid == null) {
			retGrid = currentGrid;
		}
		return retGrid;
	}


	/// <summary>
	/// Gets the child grid to the given grid. This can be the same grid if no child is found.
	/// </summary>
	/// <returns>The child grid.</returns>
	/// <param name="currentGrid">The current grid to find the child of.</param>
	public Grid GetChildGrid (Grid currentGrid)
	{
		Grid retGrid = null;
		lock (grids) {
			for (int i = 0; i < grids.Count; i++) {
				// dont compare ourselves
				if (grids [i] == currentGrid) {
					continue;
				}
				// ignore anything bigger than myself
				if (grids [i].cellSize > currentGrid.cellSize) {
					continue;
				}
				// if no return grid is found
				if (retGrid == null) {
					retGrid = grids [i];
				} else if (grids[i].cellSize > retGrid.cellSize){
					retGrid = grids[i];
				}
			}
		}
		if (retGrid == null) {
			retGrid = currentGrid;
		}
		return retGrid;
	}


	/// <summary>
	/// Gets the top grid in grids.
	/// </summary>
	/// <returns>The top grid.</returns>
	public Grid GetTopGrid ()
	{
		Grid retGrid = null;
		lock (grids) {
			for (int i = 0; i < grids.Count; i++) {
				if (retGrid == null) {
					retGrid = grids [i];
				} else if (grids [i].cellSize > retGrid.cellSize) {
					retGrid = grids [i];
				}
			}
		}
		// Returns null when no grids are registered; GetBottomGrid does the same.
		return retGrid;
	}


	/// <summary>
	/// Gets the bottom grid in grids.
	/// </summary>
	/// <returns>The bottom grid.</returns>
	public Grid GetBottomGrid ()
	{
		Grid retGrid = null;
		lock (grids) {
			for (int i = 0; i < grids.Count; i++) {
				if (retGrid == null) {
					retGrid = grids [i];
				} else if (grids [i].cellSize < retGrid.cellSize) {
					retGrid = grids [i];
				}
			}
		}
		return retGrid;
	}



}
