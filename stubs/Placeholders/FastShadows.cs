// Fast Shadows stand-in (FS_ShadowManager, FS_ShadowSimple): the called members; no shadows are drawn.
using UnityEngine;

public class FS_ShadowManager : MonoBehaviour
{
    public void RecalculateShadows()
    {
    }
}

public class FS_ShadowSimple : MonoBehaviour
{
    public bool isStatic;
}
