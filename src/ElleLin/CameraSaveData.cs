/*
 * Stores a camera position and zoom for FullSerializer under the name CameraSaveData_v1; a new
 * instance starts at the zero vector with zoom -1.
 */
using UnityEngine;
using FullSerializer;

namespace ElleLin
{
    [fsObject("CameraSaveData_v1")]
    public class CameraSaveData
    {
        public static readonly string SerializationKey = "CameraSaveDatas";

        public CameraSaveData()
        {
            Position = new Vector3();
            Zoom = -1;
        }

        [SerializeField]
        public Vector3 Position { get; set; }
        [SerializeField]
        public float Zoom { get; set; }
	}
}
