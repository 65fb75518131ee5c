/*
 * Moves the attached camera across the horizontal plane with the arrow keys, by a fixed step each
 * physics tick.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class JalranoCameraMove : MonoBehaviour
{
    Camera _cam;
    [SerializeField][Range(0.01f, 1f)]
    private float movementFactor = 0.08f;

    void Start()
    {
        _cam = GetComponent<Camera>();
    }

    void FixedUpdate()
    {
        Vector3 movement = Vector3.zero;

        if (Input.GetKey(KeyCode.UpArrow))
        {
            movement += _cam.transform.forward * movementFactor;
        }

        if (Input.GetKey(KeyCode.DownArrow))
        {
            movement += -_cam.transform.forward * movementFactor;
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            movement += _cam.transform.right * movementFactor;
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            movement += -_cam.transform.right * movementFactor;
        }

        float magnitude = movement.magnitude;

        // Height is dropped but the full length kept, so a tilted camera moves as fast as a level
        // one: forward (0, -0.6, 0.8) times 0.08 becomes a step of (0, 0, 0.08); opposite keys
        // cancel to zero.
        _cam.transform.localPosition += new Vector3(movement.x, 0f, movement.z).normalized * magnitude;
    }
}
