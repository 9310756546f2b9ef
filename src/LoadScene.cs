using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    public static void LoadMainMenu()
    {
        Application.LoadLevel(0);
    }

    public static void LoadGame()
    {
        GameInput.userInteractionEnabled = true;
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Only returning to scene 0, the main menu, calls UnitPosition.ClearGrids.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (level == 0)
        {
            UnitPosition.ClearGrids();
        }
    }
}
