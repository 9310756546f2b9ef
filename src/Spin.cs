/*
 * Rotates its object each frame by the given degrees per second around x, y and z.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public float speedX, speedY, speedZ;
    void Update()
    {
        transform.Rotate(
            speedX * Time.deltaTime,
            speedY * Time.deltaTime,
            speedZ * Time.deltaTime
            );
    }
}
