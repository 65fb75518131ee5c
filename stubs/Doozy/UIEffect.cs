// UI stand-in (DoozyUI): UIEffect; the code only keeps references to it.
using UnityEngine;

namespace DoozyUI
{
    public class UIEffect : MonoBehaviour
    {
    }
}
