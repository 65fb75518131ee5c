/*
 * Hands the AudioSource on the same object to SoundService.PlaySound each time the object is
 * enabled; RequireComponent makes sure that source exists.
 */
using UnityEngine;
using Zenject;
#pragma warning disable 0618

[RequireComponent(typeof(AudioSource))]
public class SoundPlayer : MonoBehaviour
{
    SoundService soundService;

    [Inject]
    public void Construct(SoundService soundService)
    {
        this.soundService = soundService;
    }

    void OnEnable()
    {
        soundService.PlaySound(GetComponent<AudioSource>());
    }
}
