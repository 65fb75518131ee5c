/*
 * Polls Unity's internet reachability flag on a fixed interval while the component is enabled, and
 * raises OnConnectivityChange only when the result differs from the last recorded state.
 */
using System;
using System.Collections;
using UnityEngine;

public class Connection : MonoBehaviour
{
    [SerializeField] private string ip;
    [Header("Debug")]
    [SerializeField] private bool connected;
    [SerializeField] private float checkInterval = 1f;
    public event Action<bool> OnConnectivityChange;

    private void Awake()
    {
        // Seeding with the opposite of the current state makes the first check, one interval after
        // enabling or on an explicit CheckReachability call, raise the event once, unless
        // reachability flipped in between.
        connected = !IsReachable;
    }

    public bool IsReachable
    {
        get
        {
            return (Application.internetReachability != NetworkReachability.NotReachable);
        }
    }

    public void CheckReachability()
    {
        checkReachability();
    }
    
    private void checkReachability()
    {
        var isReachable = IsReachable;
        if (isReachable != connected)
        {
            connected = isReachable;
            OnConnectivityChange?.Invoke(connected);
        }
    }

    private void OnEnable()
    {
        StartCoroutine(checkReachabilityRoutine());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator checkReachabilityRoutine()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(checkInterval);
            checkReachability();
        }
    }
}
