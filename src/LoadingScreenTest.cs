/*
 * Debug harness: ticking shouldShowLoadingScreen in the inspector runs a ten-second loading-screen
 * demo once and then clears the flag.
 */
using System.Collections;
using UnityEngine;

public class LoadingScreenTest : MonoBehaviour
{
    [SerializeField] private Loading loading;

    [SerializeField] private bool shouldShowLoadingScreen;

    private IEnumerator loadingTest()
    {
        loading.ShowLoadingScreen();
        for (var i = 0; i < 10; ++i)
        {
            // Progress steps through 0, 0.1 and so on up to 0.9, one second apart, before the
            // final value of 1.
            loading.Progress = i / 10f;
            yield return new WaitForSeconds(1f);
        }

        loading.Progress = 1f;
        loading.HideLoadingScreen();
    }

    void Update()
    {
        if (shouldShowLoadingScreen)
        {
            shouldShowLoadingScreen = false;
            StartCoroutine(loadingTest());
        }
    }
}
