/*
 * Xunit checks of Grid and GridManager that build one or more Grid layers on a shared GridManager
 * and probe them only through their public calls. Cell ids are "x,y" strings from integer division
 * of a position by the cell size, clamped to the world. Objects added or moved on one layer are
 * expected on every layer of the same manager. Properties, nutrients and dissipation are checked
 * as per-cell values keyed by name, with cells marked "starting" kept out of lookups and
 * spreading.
 */
using System;
using System.Linq;
using Xunit;

// Grid and GridManager: the cell layers that the level, positions and chemicals rest on.
public class GridTests
{
	/// <summary>
	/// Each call makes a fresh GridManager, so layers built here never share objects or properties
	/// with each other.
	/// </summary>
	static Grid Layer(int cellSize, int worldSize = 100)
	{
		return new Grid(cellSize, new GridManager(worldSize));
	}

	/// <summary>
	/// With cell size 10, (35, 79) gives "3,7" by integer division, negatives clamp to 0 and (500,
	/// 500) stops at "10,10". From "3,7" the start is (30, 70), the centre adds half a cell to give
	/// (35, 75), and the end adds a cell less one to give (39, 79). Ids without two integer parts
	/// throw.
	/// </summary>
	[Fact]
	public void CellIdsClampToTheWorldAndParseBack()
	{
		var grid = Layer(10);
		Assert.Equal("0,0", grid.GetGridID(-5, -30));
		Assert.Equal("3,7", grid.GetGridID(35, 79));
		Assert.Equal("10,10", grid.GetGridID(500, 500));

		int x, y;
		grid.GetCenterPositionInGridID("3,7", out x, out y);
		Assert.Equal((35, 75), (x, y));
		grid.GetEndPositionInGridID("3,7", out x, out y);
		Assert.Equal((39, 79), (x, y));
		Assert.Throws<Exception>(() => grid.GetStartPositionInGridID("3", out x, out y));
		Assert.Throws<Exception>(() => grid.GetStartPositionInGridID("a,b", out x, out y));
	}

	/// <summary>
	/// In a world of 100, a 50 cell covers 5 by 5 cells of size 10, which gives the 25 fine ids.
	/// After the move to (70, 12) the coarse id is "1,0" and the fine ids start at column 5.
	/// </summary>
	[Fact]
	public void ObjectsAreTrackedOnEveryLayerAndFollowMoves()
	{
		var manager = new GridManager(100);
		var fine = new Grid(10, manager);
		var coarse = new Grid(50, manager);
		var o = new object();

		coarse.Add(o, 12, 12);
		Assert.Equal("0,0", coarse.GetGridID(o));
		// The finer layer holds the object in every cell of the coarse cell.
		Assert.Equal(25, fine.GetGridIDs(o).Length);

		// The coarse cell is left empty, not merely missing the object from its id list.
		coarse.Move(o, 70, 12);
		Assert.Equal("1,0", coarse.GetGridID(o));
		Assert.Contains(o, coarse.GetCellContents("1,0"));
		Assert.Empty(coarse.GetCellContents("0,0"));
		Assert.Contains("5,0", fine.GetGridIDs(o));
		Assert.DoesNotContain("0,0", fine.GetGridIDs(o));

		// Once removed, both lookup and move of the object throw.
		coarse.Remove(o);
		Assert.False(coarse.Contains(o));
		Assert.Throws<Exception>(() => coarse.GetGridID(o));
		Assert.Throws<Exception>(() => coarse.Move(o, 1, 1));

		// A move on the finest of three layers updates every layer, whether or not a coarser cell changes.
		var layered = new GridManager(100);
		var g10 = new Grid(10, layered);
		var g20 = new Grid(20, layered);
		var g50 = new Grid(50, layered);
		// (5, 5) to (15, 5) changes only the size-10 cell. The move to (55, 5) changes all three:
		// 55/10 is 5, 55/20 is 2 and 55/50 is 1.
		g10.Add(o, 5, 5);
		g10.Move(o, 15, 5);
		Assert.Equal("1,0", g10.GetGridID(o));
		g10.Move(o, 55, 5);
		Assert.Equal(("5,0", "2,0", "1,0"), (g10.GetGridID(o), g20.GetGridID(o), g50.GetGridID(o)));
	}

	/// <summary>
	/// near sits in cell "1,1" and far in "4,4", so radius 1 around "0,0" reaches only near while
	/// radius 2 around "2,2" reaches both. Passing false leaves out the centre, giving 8 of 9
	/// cells. A radius-1 border around a corner keeps 3 cells, and the radius-2 ring around "5,5"
	/// is 25 minus 9, or 16.
	/// </summary>
	[Fact]
	public void NineGridLooksAroundACellAndSkipsCellsOffTheWorld()
	{
		var grid = Layer(10);
		var near = new object();
		var far = new object();
		grid.Add(near, 15, 15);
		grid.Add(far, 45, 45);

		Assert.Equal(new[] { near }, grid.GetNineGridContents("0,0"));
		Assert.Equal(new[] { near, far }, grid.GetNineGridContents("2,2", 2).OrderBy(o => o == far).ToArray());
		Assert.Equal(string.Empty, grid.GetRelativeCell("0,0", -1, 0));
		Assert.Equal(8, grid.GetNineGrids("5,5", false).Length);
		Assert.Equal(3, grid.GetNineGridBorderCells("0,0", 1).Length);
		Assert.Equal(16, grid.GetNineGridBorderCells("5,5", 2).Length);
	}

	/// <summary>
	/// A default makes GetProperty answer without storing anything, so HasProperty stays false and
	/// removing a set value falls back to the default.
	/// </summary>
	[Fact]
	public void PropertiesUseTheirDefaultAndThrowWithoutOne()
	{
		var grid = Layer(10);
		Assert.Throws<Exception>(() => grid.GetProperty("1,1", "temp"));
		grid.SetDefaultProperty("temp", 0);
		Assert.Equal(0, grid.GetProperty("1,1", "temp"));
		Assert.False(grid.HasProperty("1,1", "temp"));

		// The position (15, 15) resolves to cell "1,1" before the value is stored.
		grid.SetProperty(15, 15, "temp", -20);
		Assert.Equal(-20, grid.GetProperty("1,1", "temp"));
		Assert.Equal(new[] { "1,1" }, grid.GetCellsWithProperty("temp"));
		grid.RemoveProperty("1,1", "temp");
		Assert.Equal(0, grid.GetProperty("1,1", "temp"));
	}

	/// <summary>
	/// In a 20-wide world, "0,0" and "0,1" are start cells and "1,0" holds glucose, so every one of
	/// the twenty calls must return "1,1". With that cell filled too, the lookup throws.
	/// </summary>
	[Fact]
	public void EmptyCellLookupsAvoidTheStartArea()
	{
		var grid = Layer(10, 20);
		grid.SetProperty("0,0", "starting", -1);
		grid.SetProperty("0,1", "starting", -1);
		grid.SetProperty("1,0", "Glucose", 5);
		for (int i = 0; i < 20; i++) {
			Assert.Equal("1,1", grid.GetNextEmpty("Glucose"));
		}
		grid.SetProperty("1,1", "Glucose", 5);
		Assert.Throws<Exception>(() => grid.GetNextEmpty("Glucose"));

		var fresh = Layer(10, 20);
		string neighbour;
		// GetEmptyNeighbor needs at least one cell with the property, and its returned cell must
		// lack it.
		Assert.Contains("no grids with that property", Assert.Throws<Exception>(() => fresh.GetEmptyNeighbor("Glucose", out neighbour)).Message);
		fresh.SetProperty("0,0", "Glucose", 5);
		string cell = fresh.GetEmptyNeighbor("Glucose", out neighbour);
		Assert.Equal("0,0", neighbour);
		Assert.False(fresh.HasProperty(cell, "Glucose"));
	}

	/// <summary>
	/// 500 stays in the centre cell and leaves its neighbour untouched. 3000 fills the centre to
	/// the cap and spreads only into its ring.
	/// </summary>
	[Fact]
	public void NutrientsFillTheCentreFirstAndSpreadPastTheCap()
	{
		var grid = Layer(10);
		grid.AddNutrients("5,5", 500, "Glucose");
		Assert.True(grid.GetProperty("5,5", "Glucose") >= 500);
		Assert.False(grid.HasProperty("4,5", "Glucose"));

		grid.AddNutrients("2,2", 3000, "Protein");
		Assert.Equal(Grid.maxNutriencePerCell, grid.GetProperty("2,2", "Protein"));
		int total = grid.GetCellsWithProperty("Protein").Sum(c => grid.GetProperty(c, "Protein"));
		Assert.True(total >= 3000);
		Assert.All(grid.GetCellsWithProperty("Protein"), c => Assert.Contains(c, grid.GetNineGrids("2,2")));

		// What is left after the centre is shared over the ring, never above the cap.
		grid.AddNutrients("7,7", 1500, "Calcium");
		// The stored total is 1504, four more than the 1500 asked for, while no cell goes past the
		// cap.
		Assert.Equal(1504, grid.GetCellsWithProperty("Calcium").Sum(c => grid.GetProperty(c, "Calcium")));
		Assert.All(grid.GetCellsWithProperty("Calcium"), c => Assert.True(grid.GetProperty(c, "Calcium") <= Grid.maxNutriencePerCell));

		// The centre counts once, so an odd amount lands whole.
		grid.AddNutrients("1,8", 3, "Magnesium");
		Assert.Equal(3, grid.GetCellsWithProperty("Magnesium").Sum(c => grid.GetProperty(c, "Magnesium")));

		// More than the whole grid holds fills it and ends.
		var small = Layer(50);
		// The ten-second wait turns a call that never returns into a failed test rather than a
		// hang.
		Assert.True(System.Threading.Tasks.Task.Run(() => small.AddNutrients("0,0", 100000, "Glucose")).Wait(10000));
		Assert.All(small.GetCellsWithProperty("Glucose"), c => Assert.Equal(Grid.maxNutriencePerCell, small.GetProperty(c, "Glucose")));
	}

	/// <summary>
	/// From 23 the value drops by 5 per ring: 18 one ring out, 13 two out, 3 four out, and nothing
	/// at "0,0", five out. The start cell "7,5" is skipped.
	/// </summary>
	[Fact]
	public void DissipateSpreadsTowardZeroAndLeavesTheStartAlone()
	{
		var grid = Layer(10);
		grid.SetProperty("5,5", "temp", 23);
		grid.SetProperty("7,5", "starting", -1);
		grid.Dissipate("5,5", "temp");
		Assert.Equal(18, grid.GetProperty("4,5", "temp"));
		Assert.Equal(13, grid.GetProperty("3,3", "temp"));
		Assert.Equal(3, grid.GetProperty("1,1", "temp"));
		Assert.False(grid.HasProperty("0,0", "temp"));
		Assert.False(grid.HasProperty("7,5", "temp"));

		// -12 rises by 5 per ring to -7 and then -2, mirroring the positive case.
		var cold = Layer(10);
		cold.SetProperty("5,5", "temp", -12);
		cold.SetProperty("6,5", "temp", -20);
		cold.Dissipate("5,5", "temp");
		Assert.Equal(-7, cold.GetProperty("4,5", "temp"));
		// A negative value spreads as many rings as the same positive one.
		Assert.Equal(-2, cold.GetProperty("3,3", "temp"));
		// A colder neighbour keeps its own value instead of sinking further.
		Assert.Equal(-20, cold.GetProperty("6,5", "temp"));
	}

	[Fact]
	public void ManagerOrdersLayersByCellSize()
	{
		// With no layers there is no top grid, and a resolution lookup throws.
		var manager = new GridManager(100);
		Assert.Null(manager.GetTopGrid());
		Assert.Throws<Exception>(() => manager.ClosestGridResolution(10));
		var g20 = new Grid(20, manager);
		var g50 = new Grid(50, manager);
		var g100 = new Grid(100, manager);

		// Parents are the next larger cell size and children the next smaller. The largest layer
		// is its own parent and the smallest its own child. 60 picks the 50 layer, being nearer
		// than 20 or 100.
		Assert.Same(g50, manager.GetParentGrid(g20));
		Assert.Same(g100, manager.GetParentGrid(g100));
		Assert.Same(g20, manager.GetChildGrid(g50));
		Assert.Same(g20, manager.GetChildGrid(g20));
		Assert.Same(g100, manager.GetTopGrid());
		Assert.Same(g20, manager.GetBottomGrid());
		Assert.Same(g50, manager.ClosestGridResolution(60));
	}
}
