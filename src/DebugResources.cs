/*
 * Static singleton that holds three sprites and is assigned in Start.
 */
using UnityEngine;

public class DebugResources : MonoBehaviour {
    public static DebugResources singleton;

    public Sprite CureSquare;
    public Sprite CureLogo;
    public Sprite SmallIcon;

    void Start() {
        singleton = this;
    }
}
