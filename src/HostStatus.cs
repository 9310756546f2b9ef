/*
 * Each frame shows two colored percentages: the remaining resource cells over the theme's total,
 * and the enemy's owned-unit count over the scenario's pathogen total.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnitSampleGameScripts;

public class HostStatus : MonoBehaviour
{
    public Text healthAmount;
    public Text pathogenAmount;

    void Start()
    {
        // Rich text must be on for the color tags built below to render as colors.
        healthAmount.supportRichText = true;
        pathogenAmount.supportRichText = true;
    }

    void Update()
    {
        healthAmount.text = SetPercentFormatting(((float)Theme.ThemeAssets.resourceCellAmountCurrent) / (float)Theme.ThemeAssets.resourceCellAmount);
        pathogenAmount.text = SetPercentFormatting(((float)UnitOwnership.OwnedUnits[Player.Enemy1].Count) / (float)DemoScenario.PathogenTotal);
    }

    /// <summary>
    /// Below 0.2 is red, below 0.7 orange, otherwise green; the number is rounded up, so 0.123
    /// shows as 13%, and a ratio above 1 is shown as it is.
    /// </summary>
    private string SetPercentFormatting(float p)
    {
        string color; 
        if (p < 0.2f)
        {
            color = "#ff0000";
        }
        else if (p < 0.7f)
        {
            color = "#ff9e48";
        }
        else
        {
            color = "#00ff00";
        }

        return "<color=" + color + ">" + Mathf.CeilToInt(p * 100) + "%</color>";
    }
}
