/*
 * Shows one randomly chosen loading-screen prefab at a time under this object, forwards progress
 * to it, and hides it and then destroys it after a short delay.
 */
using UnityEngine;

public class Loading : MonoBehaviour
{
    [SerializeField] private LoadingScreen[] loadingScreenPrefabs;

    private LoadingScreen current;

    private LoadingScreen randomLoadingScreen
    {
        // Scales Random.value by the number of prefabs and truncates; with three prefabs, a value
        // of 0.5 gives index 1.
        get { return loadingScreenPrefabs[(int) (loadingScreenPrefabs.Length * Random.value)]; }
    }

    public float Progress
    {
        set
        {
            if (current == null) return;
            current.Progress = value;
        }
    }

    public void ShowLoadingScreen()
    {
        if (current != null) return;
        current = Instantiate(randomLoadingScreen, transform);
        current.Show();
    }

    public void HideLoadingScreen()
    {
        if (current == null) return;
        current.Hide();
        // The 0.3-second delay gives the hide animation time to play before the object is removed.
        Destroy(current.gameObject, 0.3f);
    }
}
