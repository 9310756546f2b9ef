/*
 * At Start, clones the template once per connected display, gives each clone its index, parents it
 * under the dropdown and activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMonitorManager : MonoBehaviour 
{
    public GameObject template;
    public GameObject dropdown;

    void Start()
    {
        for (int i = 0; i < Display.displays.Length; i++)
        {
            GameObject p = GameObject.Instantiate(template);
            p.GetComponent<OptionsMonitorEntry>().SetProperties(i);
            p.transform.SetParent(dropdown.transform, false);
            p.gameObject.SetActive(true);
        }
    }
}
