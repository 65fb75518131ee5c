/*
 * A component whose Start and Update are empty, so it currently has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tabs : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
