/*
 * A resolution list entry: it shows its width and height as its label and, when clicked, switches
 * the screen to that size in fullscreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsResolutionEntry : MonoBehaviour 
{
    public int width, height;

    public void SetProperties(int width, int height)
    {
        this.width = width;
        this.height = height;

        GetComponentInChildren<Text>().text = width + "x" + height;
    }

    public void OnClicked()
    {
        Screen.SetResolution(width, height, true);
    }
}
