using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// Asset listing the one-time UI animation prefabs, looked up by identifier.
    /// </summary>
    [CreateAssetMenu(fileName = "OneTimeUIAnimations", menuName = "OneTimeUIAnimations")]
    public class OneTimeUIAnimations : IdentifiablePrefabCollection<OneTimeUIAnimation>
    {
    }
}
