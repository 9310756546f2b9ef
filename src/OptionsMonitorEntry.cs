/*
 * A monitor list entry: it stores its display index and shows it as its label; clicking saves the
 * index to player prefs, activates that display and switches fullscreen off and on at the current
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMonitorEntry : MonoBehaviour 
{
    public int monitor;

    public void SetProperties(int monitor)
    {
        this.monitor = monitor;
        GetComponentInChildren<Text>().text = monitor + string.Empty;
    }

    public void OnClicked()
    {
        PlayerPrefs.SetInt("UnitySelectMonitor", monitor);
        Display.displays[monitor].Activate();
        Screen.SetResolution(Screen.width, Screen.height,false);
        Screen.SetResolution(Screen.width, Screen.height, true);
    }
}
