/*
 * Theme with pond terrain and algae stem settings; Generate logs a start message, then runs the
 * base Theme generation unchanged.
 */
using UnityEngine;

public class PondTheme : Theme {
	
	public GameObject pondTerrain;
	
	public GameObject algaeStem;
	
	public int algaeStemCount;
	
	public int algaeStemBGCount;

	public override void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		Debug.Log("Pond theme has been initiated!");
		base.Generate(mapSize, mapResources, mapHostility, difficulty);
	}
	
}
