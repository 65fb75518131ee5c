/*
 * Turns the object each frame to face the same way as the main camera, matching its forward and
 * up, so it stays flat to the view.
 */
using UnityEngine;

namespace ElleLin
{
    public class Billboard : MonoBehaviour
    {
        private Camera _camera;

        void Start()
        {
            _camera = Camera.main;
        }

        void Update()
        {
            if (_camera != null)
            {
                this.transform.LookAt(transform.position + _camera.transform.rotation * Vector3.forward, _camera.transform.rotation * Vector3.up);
            }
        }

    }
}
