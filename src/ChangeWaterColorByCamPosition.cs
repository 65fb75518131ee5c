/*
 * Switches the water animation between two states according to the region camera's target
 * position, and re-evaluates on every position change.
 */
using ElleLin;
using UnityEngine;
using Zenject;

public class ChangeWaterColorByCamPosition : MonoBehaviour
{
    [SerializeField] private Animator waterAnimator;
    [SerializeField] private float yChangeThreshold;

    private RegionViewCameraHandler camHandler;

    [Inject]
    public void Construct(RegionViewCameraHandler camHandler)
    {
        this.camHandler = camHandler;
    }

    void OnEnable()
    {
        camHandler.OnPositionChange += changeWaterColor;
        changeWaterColor(camHandler.TargetPosition);
    }
    void OnDisable()
    {
        camHandler.OnPositionChange -= changeWaterColor;
    }

    void changeWaterColor(Vector3 position)
    {
        // Compares the z coordinate with the threshold: above it sets Island to 0, and at or below
        // it sets 1.
        waterAnimator.SetInteger("Island", position.z > yChangeThreshold ? 0 : 1);
    }
}
