/*
 * At Start, adds an entry under the dropdown for each resolution the screen reports with a width
 * of at least 1024. Narrower ones are skipped, and entries with the same width and height are not
 * merged.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsResolutionManager : MonoBehaviour 
{
    public GameObject template;
    public GameObject dropdown;

    void Start()
    {
        Resolution[] rs = Screen.resolutions;

        foreach (Resolution r in rs)
        {
            if (r.width >= 1024)
            {
                GameObject p = GameObject.Instantiate(template);
                p.GetComponent<OptionsResolutionEntry>().SetProperties(r.width, r.height);
                p.transform.SetParent(dropdown.transform, false);
                p.gameObject.SetActive(true);
            }
        }
    }
}
