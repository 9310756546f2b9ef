/*
 * Every 27th frame, because the counter must pass 25 before it resets, shows FPS and milliseconds
 * from that single frame's delta time.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class FpsDisplay : MonoBehaviour {
    public Text t;
    private int count = 0;
    private int maxPerCount = 25;

    void Update () {
        if (count++>maxPerCount)
        {
            t.text = "FPS: " + (int)(1.0f / Time.deltaTime) + " (" + Math.Round((Time.deltaTime * 1000), 1) + "ms)";
            count = 0;
        }
	}
}
