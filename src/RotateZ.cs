/*
 * Rotates the object by rotateSpeed degrees every frame, without scaling by frame time.
 */
using UnityEngine;

public class RotateZ : MonoBehaviour
{

    public Vector3 rotateSpeed = Vector3.zero;

    void Update()
    {
        transform.Rotate(rotateSpeed);
    }
}
