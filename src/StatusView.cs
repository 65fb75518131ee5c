using UnityEngine;

/// <summary>
/// A status panel of the loading scene (loading, try again, no connection ...): shown by
/// activating its object, hidden by deactivating it.
/// </summary>
public class StatusView : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
