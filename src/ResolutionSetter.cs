/*
 * Stores a serialized target resolution, 608 by 1080 by default; its Start method is empty.
 */
using UnityEngine;

public class ResolutionSetter : MonoBehaviour
{
    [SerializeField]
    private Vector2 targetResolution = new Vector2(608, 1080);
    void Start()
    {
    }
}
