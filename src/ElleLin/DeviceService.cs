/*
 * Scales a pixel position to fractions of the current screen size: (960, 540) on a 1920x1080
 * screen gives (0.5, 0.5).
 */
using UnityEngine;

namespace ElleLin
{
    public class DeviceService
    {
        public Vector2 normalizeScreenSpaceVector2(Vector2 value)
        {
            return new Vector2()
            {
                x = value.x / Screen.width,
                y = value.y / Screen.height
            };
        }
    }
}
