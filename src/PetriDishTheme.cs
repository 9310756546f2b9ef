/*
 * Theme that holds bubble prefabs and doodad counts for the foreground, background and
 * active-object layers. Generate logs that the petri theme started, then passes all four of its
 * arguments unchanged to the base Theme generation.
 */
using UnityEngine;

public class PetriDishTheme : Theme {

	public GameObject largeBubbleDoodad;

	public GameObject smallBubbleDoodad;
	
	public GameObject warpBubble1Doodad;

	public GameObject warpBubble2Doodad;
	
	public GameObject smallBubbleAO;
	
	public int smallBubbleDoodadCount;
	public int smallBubbleDoodad1Count;
	public int warpBubble2Doodad2Count;
	
	public int largeBubbleDoodadBGCount;
	public int smallBubbleDoodadBGCount;
	public int smallBubbleDoodad1BGCount;
	public int warpBubble2Doodad2BGCount;
	
	public int smallBubbleAOCount;

	public override void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		Debug.Log("Petri theme has been initiated!");
		base.Generate(mapSize, mapResources, mapHostility, difficulty);
	}
	
}
