/*
 * Publishes the scene's instance in the static Assets field at Start, so other code can reach its
 * three text labels.
 */
using UnityEngine;
using UnityEngine.UI;
using UnitSampleGameScripts;

public class GroupComp : MonoBehaviour
{
    public static GroupComp Assets;

    public Text groupHeader;
    public Text colonizer;
    public Text soldier;

    void Start()
    {
        Assets = this;
    }
}
