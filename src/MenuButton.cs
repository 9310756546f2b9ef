/*
 * Controls the in-game pause screens. Escape opens the pause menu when none of the three panels is
 * open, and closes everything otherwise. Opening a panel sets its flag, turns on the blackout and
 * disables world interaction through GameInput; HideMenuOptions clears all three flags and panels
 * and turns interaction back on. The quality buttons apply the level, then hide and reshow the
 * pause menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnitSampleGameScripts;

public class MenuButton : MonoBehaviour
{
    public GameObject Blackout;
    public GameObject Menus;
    public GameObject Options;
    public GameObject Keybindings;

    public bool isMenuActive;
    public bool isOptionsActive;
    public bool isKeybindingsActive;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (isMenuActive == false && isOptionsActive == false && isKeybindingsActive == false)
            {
                ShowMenuOptions();
            }
            else
            {
                HideMenuOptions();
            }
        }
    }

    /// <summary>
    /// Does not touch Keybindings or the other two flags; each call in this class comes when they
    /// are already off, either from Escape with all flags false or right after HideMenuOptions.
    /// </summary>
    public void ShowMenuOptions()
    {
        isMenuActive = true;
        GameInput.userInteractionEnabled = false;
        Blackout.SetActive(true);
        Menus.SetActive(true);
        Options.SetActive(false);
    }

    public void HideMenuOptions()
    {
        isMenuActive = false;
        isOptionsActive = false;
        isKeybindingsActive = false;

        GameInput.userInteractionEnabled = true;
        Blackout.SetActive(false);
        Menus.SetActive(false);
        Options.SetActive(false);
        Keybindings.SetActive(false);
    }

    /// <summary>
    /// Closing everything first clears the other flags, so only the options panel and the blackout
    /// end up active.
    /// </summary>
    public void OptionsPressed()
    {
        HideMenuOptions();

        isOptionsActive = true;
        GameInput.userInteractionEnabled = false;
        Options.SetActive(true);
        Blackout.SetActive(true);
    }

    /// <summary>
    /// Same pattern as OptionsPressed: close everything first, then open only the keybindings panel
    /// and the blackout.
    /// </summary>
    public void KeybindingPressed()
    {
        HideMenuOptions();
        isKeybindingsActive = true;
        GameInput.userInteractionEnabled = false;
        Keybindings.SetActive(true);
        Blackout.SetActive(true);
    }

    public void SurrenderPressed()
    {
        LoadScene.LoadMainMenu();
    }

    public void ReturnPressed()
    {
        HideMenuOptions();
    }

    /// <summary>
    /// Hide then Show leaves only the main pause menu open after the change, whichever panel was
    /// showing before.
    /// </summary>
    public void LowQuality()
    {
        QualitySettings.SetQualityLevel(0, true);
        HideMenuOptions();
        ShowMenuOptions();
    }

    public void MediumQuality()
    {
        QualitySettings.SetQualityLevel(2, true);
        HideMenuOptions();
        ShowMenuOptions();
    }

    public void HighQuality()
    {
        QualitySettings.SetQualityLevel(5, true);
        HideMenuOptions();
        ShowMenuOptions();
    }
}
