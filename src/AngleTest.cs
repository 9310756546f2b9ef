/*
 * Holds two scene points and gives the signed angle in degrees from v1 to v2 around axis n.
 */
using UnityEngine;

public class AngleTest : MonoBehaviour {

    public GameObject point1;
    public GameObject point2;

    static public float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
   
}
