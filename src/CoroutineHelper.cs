/*
 * MonoBehaviour host letting non-component classes run coroutines through a GameObject.
 */
using System.Collections;
using UnityEngine;

public class CoroutineHelper : MonoBehaviour
{
    public CoroutineHelper()
    {
    }

    public void StartCoroutin(IEnumerator coroutine)
    {
        StartCoroutine(coroutine);
    }
}
