using UnityEngine;
using UnityEngine.UI;
using UnitSampleGameScripts;

/// <summary>
/// Shows which mutagens, nutrients and damage regions the hovered spot holds, its temperature, and
/// the world cursor position.
/// </summary>
public class EnvironmentalHover : MonoBehaviour
{
    public Text m1;
    public Text m2;
    public Text m3;

    public Text n1;
    public Text n2;

    public Text d1;
    public Text d2;

    public Text temperature;
    public Text position;

    /// <summary>
    /// Labels are fixed here; Update toggles which ones are visible and fills in the temperature.
    /// </summary>
    public void Start()
    {
        m1.text = "Sulphur";
        m2.text = "Calcium";
        m3.text = "Magnesium";

        n1.text = "Glucose";
        n2.text = "Protein";

        d1.text = "Arsenic";
        d2.text = "Alchohol";
    }

    public void Update()
    {
        // While the hover is visible the temperature label shows the level temperature plus the
        // cell's offset under the mouse.
        if (Hover.isHoverVisible)
        {
            temperature.gameObject.SetActive(true);
            temperature.text = (Theme.levelTemperature + Hover.MouseTemperature) + "°";

            m1.gameObject.SetActive(Hover.hasMutagen1);
            m2.gameObject.SetActive(Hover.hasMutagen2);
            m3.gameObject.SetActive(Hover.hasMutagen3);

            n1.gameObject.SetActive(Hover.hasNutrient1);
            n2.gameObject.SetActive(Hover.hasNutrient2);

            d1.gameObject.SetActive(Hover.hasDamageRegion1);
            d2.gameObject.SetActive(Hover.hasDamageRegion2);
        }
        else
        {
            m1.gameObject.SetActive(false);
            m2.gameObject.SetActive(false);
            m3.gameObject.SetActive(false);

            n1.gameObject.SetActive(false);
            n2.gameObject.SetActive(false);

            d1.gameObject.SetActive(false);
            d2.gameObject.SetActive(false);

            temperature.gameObject.SetActive(false);
        }

        // Uses world z as the displayed y because the level lies on the XZ plane; values are
        // truncated toward zero.
        position.text = "x:" + ((int)Hover.WorldMousePosition.x) + " y:" + ((int)Hover.WorldMousePosition.z);
    }
}
