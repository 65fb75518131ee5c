/*
 * Plays a burst of random clips through the scene's SoundService each time the injected town data
 * notifies one of the configured options. Each subscription key is the enum member's name, added
 * on enable and removed on disable. Every notification starts its own coroutine, so bursts can
 * overlap; each burst plays a random number of clips one after another, waiting for each clip's
 * length plus a random gap.
 */
using System.Collections;
using System.Collections.Generic;
using ElleLin;
using UnityEngine;
using Zenject;

public class TownSound : MonoBehaviour
{
	public enum SoundOption
	{
		MoneyAdded,
		WorkerAdded,
		GloryAdded,
		MoneySpent,
		WorkerSpent, 
		GlorySpent,
		TownLevel,
        TownHallUnlockedChange,
        MultiBuildUnlocked,
        DistributeWorkersUnlocked
    }


    [SerializeField]
	private SoundOption[] options;

	[SerializeField]
	private AudioClip[] clips;

    /// <summary>
    /// x and y are the lower and upper ends of the count range.
    /// </summary>
    [SerializeField]
    private Vector2 playAmount = new Vector2(4, 8);

    /// <summary>
    /// x and y bound the extra seconds waited after each clip, drawn anew per clip.
    /// </summary>
    [SerializeField]
    private Vector2 playDelay = new Vector2(.1f, 1f);

	private TownData townData;
    private SoundService soundService;
	/// <summary>
	/// Looked up lazily with FindObjectOfType and cached; if none exists it stays null and no burst
	/// starts.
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
    public void Construct(TownData townData)
    {
        this.townData = townData;
    }

	private void OnEnable()
	{
		foreach (var soundOption in options)
		{
			townData.addObserver(soundOption.ToString(), playRandomClips);
		}
	}

	private void OnDisable()
	{
		foreach (var soundOption in options)
		{
			townData.removeObserver(soundOption.ToString(), playRandomClips);
		}
	}

	private void playRandomClips()
	{
		if (SoundService != null && clips.Length > 0)
		{
            StartCoroutine(playRandomClipsRoutine());
		}
	}

    IEnumerator playRandomClipsRoutine()
    {
        // The float Range includes both ends and is then truncated, so (4, 8) gives 4 to 7, and 8
        // only when exactly 8 is drawn.
        int clipsPlayAmount = (int)UnityEngine.Random.Range(playAmount.x, playAmount.y);  

        for (int i = 0;  i < clipsPlayAmount;  i++)
        {
            var clipsPlayDelay = UnityEngine.Random.Range(playDelay.x, playDelay.y);
            var audioClip = randomAudioClip;
            SoundService.PlayInstancedSound(audioClip);
            // The wait covers the clip plus the gap, e.g. a 0.5 s clip with a 0.3 s gap waits 0.8
            // s.
            yield return new WaitForSeconds(audioClip.length + clipsPlayDelay);
        }
    }

	/// <summary>
	/// Random.value scaled by the clip count and truncated, e.g. 0.6 with 3 clips picks index 1.
	/// </summary>
	AudioClip randomAudioClip { get { return clips[(int) (UnityEngine.Random.value*clips.Length)]; } }

}
