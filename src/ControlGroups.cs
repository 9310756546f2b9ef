/*
 * Implements ten numbered unit groups bound to the top-row digit keys. Releasing a digit with
 * LeftControl held stores the current selection in that group. Releasing it alone reselects the
 * group, and releasing the same digit again within one second centres the camera on the group's
 * next unit in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ControlGroups : MonoBehaviour
{
    Dictionary<int, List<Unit>> Groups = new Dictionary<int, List<Unit>>();
    Dictionary<int, KeyCode> GroupKeys = new Dictionary<int, KeyCode>();
    KeyCode addKey = KeyCode.LeftControl;
    KeyCode lastGroupSelected;
    int lastSelectedIndex = 0;
    DateTime lastSelectedTime = DateTime.Now;

	void Start ()
    {
        for (int i = 0; i < 10; i++)
        {
            Groups.Add(i, new List<Unit>());
            GroupKeys.Add(i, KeyCode.Alpha0 + i);
        }
    }
	
	void Update ()
    {
        foreach (var k in GroupKeys)
        {
            if (Input.GetKeyUp(k.Value))
            {
                // Example with three units in group 2: the first release sets the index to -1, and
                // later quick releases give 0, 1, 2 and then wrap to 0. A pause over 1000 ms or a
                // different digit starts over.
                if (k.Value == lastGroupSelected && DateTime.Now.Subtract(lastSelectedTime).TotalMilliseconds < 1000 &&
                    Groups[k.Key].Count > 0)
                {
                    lastSelectedIndex++;

                    if (lastSelectedIndex >= Groups[k.Key].Count)
                        lastSelectedIndex = 0;

                    var unit = Groups[k.Key][lastSelectedIndex];
                    // The camera's focusY takes the unit's z coordinate.
                    LevelCamera.singleton.focusX = unit.transform.position.x;
                    LevelCamera.singleton.focusY = unit.transform.position.z;
                }
                else
                {
                    lastSelectedIndex = -1;
                }

                lastSelectedTime = DateTime.Now;
                lastGroupSelected = k.Value;

                if (Input.GetKey(addKey))
                {
                    Groups[k.Key].Clear();
                    var s = Selection.GetSelectedUnits();

                    Groups[k.Key].AddRange(s);
                    Selection.Select(s, k.Key);
                    SoundManager.PlaySound(SoundManager.Assets.ControlGroupSet);
                }
                else if (Groups[k.Key].Count > 0)
                    Selection.Select(Groups[k.Key].ToArray(), k.Key);
            }
        }
	}
}
