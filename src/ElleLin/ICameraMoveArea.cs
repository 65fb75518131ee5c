using UnityEngine;

namespace ElleLin
{
    /// <summary>
    /// The ground area the camera may move over.
    /// </summary>
    public interface ICameraMoveArea
    {
        bool DoesAreaContainPosition(Vector3 pos);

        float DistanceToBorder(Vector3 pos);

        Vector3 NextBorderPosition(Vector3 pos);

        Vector3 GetInnerNormalOfNextBorderPosition(Vector3 pos);
    }
}
