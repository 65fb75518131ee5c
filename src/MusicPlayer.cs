/*
 * Keeps music playing or stopped in step with SoundService's music setting. On enable it
 * subscribes to OnMusicChange and applies the current value; on disable it unsubscribes.
 */
using UnityEngine;
using Zenject;
#pragma warning disable 0618

[RequireComponent(typeof(SoundService))]
public class MusicPlayer : MonoBehaviour
{
    SoundService soundService;

    [Inject]
    public void Construct(SoundService soundService)
    {
        this.soundService = soundService;
    }

    void OnEnable()
    {
        soundService.OnMusicChange += toggleMusic;
        // Applies the current setting at once, so the music matches it without waiting for a
        // change event.
        toggleMusic(soundService.Music);
    }

    void OnDisable()
    {
        soundService.OnMusicChange -= toggleMusic;
    }
    
    void toggleMusic(bool state)
    {
        if (state)
        {
            soundService.PlayMusic();
        }
        else
        {
            soundService.StopMusic();
        }
    }
}
