/*
 * Shows frames per second through IMGUI, counting frames against real time over each
 * UpdateFrequency interval in a coroutine started on enable.
 */
using System.Collections;
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    protected float fps;
    public float UpdateFrequency = 0.5f;

    protected GUIStyle style = new GUIStyle();

    void OnEnable()
    {
        StartCoroutine(UpdateFps());
    }

    IEnumerator UpdateFps()
    {
        while (true)
        {
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;

            // The wait runs on scaled time, but the span is measured in real time, so the rate
            // stays correct under any time scale.
            yield return new WaitForSeconds(UpdateFrequency);

            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;
            // For example, 31 frames over 0.52 s gives 59.6, which rounds to 60.
            fps = Mathf.RoundToInt(frameCount / timeSpan);
        }
    }

    void OnGUI()
    {
        style.fontSize = 40;
        style.normal.textColor = Color.white;
        GUILayout.Label(fps + " fps", style);
    }
}
