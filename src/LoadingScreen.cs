/*
 * A loading screen whose visibility is driven by the animator's visible flag and whose bar shows
 * progress as a whole percentage.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField] private TextProgressBar progressBar;
    [SerializeField] private Animator animator;

    public float Progress
    {
        set
        {
            Debug.Log("Progress " + value);
            progressBar.Progress = value;
            // The percentage is truncated, so 0.456 shows as 45%.
            progressBar.ProgressText = string.Format("{0}%", (int) (value * 100));
        }
    }

    public void Show()
    {
        Debug.Log("Show Loading Screen");
        animator.SetBool("visible", true);
    }

    public void Hide()
    {
        Debug.Log("Hide Loading Screen");
        animator.SetBool("visible", false);
    }
}
