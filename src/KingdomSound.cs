/*
 * Plays one random clip through the scene's SoundService whenever the injected kingdom data
 * notifies any of the configured options. Each subscription key is the enum member's name, e.g.
 * "HardCurrency". Observers are added on enable and removed on disable with the same method, so
 * only an enabled component reacts.
 */
using ElleLin;
using UnityEngine;
using Zenject;

public class KingdomSound : MonoBehaviour
{
    public enum SoundOption
    {
        HardCurrency,
        Level,
        ActionEventsPlayed
    }


    [SerializeField]
    private SoundOption[] options;

    [SerializeField]
    private AudioClip[] clips;

    private KingdomData kingdomData;

    private SoundService soundService;
    /// <summary>
    /// Looked up lazily with FindObjectOfType and cached; if none exists it stays null and plays
    /// are skipped.
    /// </summary>
    public SoundService SoundService
    {
        get
        {
            if (soundService == null)
            {
                soundService = FindObjectOfType<SoundService>();
            }

            return soundService;
        }
    }

    [Inject]
    public void Construct(KingdomDataRepository kingdomDataRepository)
    {
        kingdomData = kingdomDataRepository.Data;
    }

    private void OnEnable()
    {
        foreach (var soundOption in options)
        {
            kingdomData.addObserver(soundOption.ToString(), playRandomClip);
        }
    }

    /// <summary>
    /// Removal passes the same method group as OnEnable, which compares equal to the delegate added
    /// there.
    /// </summary>
    private void OnDisable()
    {
        foreach (var soundOption in options)
        {
            kingdomData.removeObserver(soundOption.ToString(), playRandomClip);
        }
    }

    /// <summary>
    /// The empty-array guard matters because Random.Range(0, 0) returns 0, and clips[0] would then
    /// be out of range.
    /// </summary>
    private void playRandomClip()
    {
        if(SoundService != null && clips.Length>0)
        {
            SoundService.PlayInstancedSound(randomAudioClip);
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the index stays below clips.Length.
    /// </summary>
    AudioClip randomAudioClip { get { return clips[UnityEngine.Random.Range(0, clips.Length)]; } }

}
