/*
 * Stores the theme in currentTheme before asking it to generate the level from the given settings.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
	public static Theme currentTheme = null;

	public static void LoadLevel(Theme theme, MapSize mapSize, MapResources mapResources, MapHostility mapHostility, float difficulty)
	{
		currentTheme = theme;
		theme.Generate (mapSize, mapResources, mapHostility, difficulty);
	}
}
