/*
 * Plays a burst of randomly chosen clips through SoundService each time the object is enabled.
 * After initialDelay, a coroutine plays a random number of clips. Between clips it waits a
 * fraction of the clip's length plus a random extra delay, so consecutive clips can overlap.
 */
using System.Collections;
using UnityEngine;
using Zenject;

public class InstancedSoundPlayer : MonoBehaviour
{
    SoundService soundService;
    [SerializeField]
    AudioClip[] clips;
    [SerializeField]
    Vector2 playAmount = new Vector2(4f, 8f);
    [SerializeField]
    Vector2 playDelay = new Vector2(0.1f, 1f);
    [Range(0.1f, 1f)]
    [SerializeField]
    float initialDelay = 0.2f;
    [Range(0f, 1f)]
    [SerializeField]
    float nextSoundStartFactor = 0.5f;

    [Inject]
    public void Construct(SoundService soundService)
    {
        this.soundService = soundService;
    }

    void OnEnable()
    {
        playRandomClips();
    }

    void playRandomClips()
    {
        // With no service or an empty array nothing starts; with no clips, randomAudioClip would
        // index out of range.
        if (soundService != null && clips.Length > 0)
        {
            StartCoroutine(playRandomClipsRoutine());
        }
    }

    IEnumerator playRandomClipsRoutine()
    {
        // Float Random.Range includes both ends and the cast truncates, so with (4, 8) the count
        // is 4 to 7, and 8 only when the exact maximum comes out.
        int clipsPlayAmount = (int) Random.Range(playAmount.x, playAmount.y);
        yield return new WaitForSeconds(initialDelay);

        for (int i = 0; i < clipsPlayAmount; i++)
        {
            float clipsPlayDelay = Random.Range(playDelay.x, playDelay.y);
            AudioClip audioClip = randomAudioClip;
            soundService.PlayInstancedSound(audioClip);
            // Example: a 2 s clip, factor 0.5 and a 0.3 s delay give a 1.3 s wait, so the next
            // clip starts while this one still plays.
            yield return new WaitForSeconds(audioClip.length * nextSoundStartFactor + clipsPlayDelay);
        }
    }

    AudioClip randomAudioClip
    {
        get
        {
            // Integer Random.Range excludes the upper bound, so indices run from 0 to Length - 1.
            return clips[Random.Range(0, clips.Length)];
        }
    }

  
}
