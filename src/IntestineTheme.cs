/*
 * Theme with an intestine lining prefab; Generate logs a start message, then runs the base Theme
 * generation.
 */
using UnityEngine;

public class IntestineTheme : Theme{

	public GameObject intestineLining;

	public override void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		Debug.Log("Intestine theme has been initiated!");
		base.Generate(mapSize, mapResources, mapHostility, difficulty);
	}

}
