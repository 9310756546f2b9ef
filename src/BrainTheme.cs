/*
 * Theme with a neuron prefab and two neuron counts; Generate runs the base Theme generation, then
 * logs a start message.
 */
using UnityEngine;

public class BrainTheme : Theme{

	public GameObject neuron;

	public int neuronCount;
	public int neuronBGCount;


	public override void Generate(MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		base.Generate(mapSize, mapResources, mapHostility, difficulty);
		Debug.Log("Brain theme has been initiated!");
	}

}
