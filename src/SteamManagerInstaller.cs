using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Removes its own GameObject one frame after Start runs.
/// </summary>
public class SteamManagerInstaller : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Waits one frame before destroying.
        yield return 0;
        Destroy(gameObject);
    }
}
