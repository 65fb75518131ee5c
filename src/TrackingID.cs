using UnityEngine;

/// <summary>
/// Names what a DiamondCostsButton on the same GameObject buys, for Tracking.
/// </summary>
public class TrackingID : MonoBehaviour
{
    [SerializeField]
    private string _id;

    public string ID
    {
        get { return _id; }
    }
}
