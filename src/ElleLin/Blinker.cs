/*
 * Abstract base for components that switch a blinking effect on or off.
 */
using UnityEngine;

namespace ElleLin {
    public abstract class Blinker : MonoBehaviour {
        public abstract void Blink(bool blink);
    }
}
