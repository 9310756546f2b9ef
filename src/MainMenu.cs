/*
 * Button handlers for the main menu: start loads the game scene through LoadScene, exit quits, and
 * the three quality buttons pick quality levels 0, 2 and 5, applying expensive changes
 * immediately.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
    public void StartGame()
    {
        LoadScene.LoadGame();
    }

    public void OptionsClicked()
    {
    }

    public void ExitClicked()
    {
        Application.Quit();
    }

    public void LowQuality()
    {
        QualitySettings.SetQualityLevel(0, true);
    }

    public void MediumQuality()
    {
        QualitySettings.SetQualityLevel(2, true);
    }

    public void HighQuality()
    {
        QualitySettings.SetQualityLevel(5, true);
    }
}
