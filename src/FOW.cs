using UnityEngine;

/// <summary>
/// The fog of war; mat is the fog material whose _Amount the console's fow command switches.
/// </summary>
public class FOW : MonoBehaviour
{
	public static FOW Assets;

	public bool isActive = true;
	public Material mat;

	void Awake()
	{
		Assets = this;
	}
}
