/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace ElleLin
{
    public class ShadowEditorDeactivator : MonoBehaviour
    {
    }
}
