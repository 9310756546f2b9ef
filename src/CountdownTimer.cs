/*
 * Counts down from twenty minutes and rewrites the label as MM:SS only when the whole-second value
 * changes. At zero it shows the lose screen through WinLose.ShowLose and removes this component,
 * so the check cannot fire again.
 */
using UnitSampleGameScripts;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour
{
    public Text text;

    float runningTime;
    int last = -1;

    void Start()
    {
        runningTime = 120 * 10;
        // The extra second makes the first shown value 20:00 rather than 19:59: after one frame
        // 1201 minus the frame time is about 1200.98, and the cast truncates that to 1200.
        runningTime++;
    }

    void Update() 
    {
        runningTime -= Time.deltaTime;

        if (last != (int)runningTime)
        {
            last = (int)runningTime;
            int minutes = Mathf.FloorToInt(last / 60F);
            int seconds = last % 60;

            string minuteString = minutes.ToString();
            while (minuteString.Length < 2)
            {
                minuteString = "0" + minuteString;
            }

            string secondString = seconds.ToString();
            while (secondString.Length < 2)
            {
                secondString = "0" + secondString;
            }

            text.text = minuteString + ":" + secondString;

            if (last <= 0)
            {
                WinLose.ShowLose();
                Destroy(this);
            }
        }
    }
}
