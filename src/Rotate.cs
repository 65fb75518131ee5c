/*
 * Rotates the target every frame by speed per second, scaled by the frame time.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    [SerializeField] private Transform rotateTransform;
    [SerializeField] private Vector3 speed;

    void Update()
    {
        rotateTransform.Rotate(speed * Time.deltaTime);
    }
}
