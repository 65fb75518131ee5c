/*
 * Queues sound requests during the frame and plays them in LateUpdate, either on the shared
 * soundPrefab source or on instantiated copies that are capped in number and destroyed once their
 * clip ends. Sound and music on/off flags live in the SoundSettings taken from the repository's
 * user data at injection; changing a flag reapplies volumes and raises the matching change event.
 * SoundSettings is a serializable pair of flags that both default to on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using ElleLin;
using UnityEngine;
using Zenject;

public class SoundService : MonoBehaviour
{
	public event Action<bool> OnSoundChange;
	public event Action<bool> OnMusicChange;
	

    [SerializeField]
	private AudioSource soundPrefab;

	[SerializeField]
	private AudioSource musicPrefab;

	[SerializeField]
	private bool _allowSameSoundMultipleTimes;

    [SerializeField]
    private int _maximalNumberOfSoundInstances = 8; 
    

	private SoundSettings soundSettings;

	/// <summary>
	/// Requests gathered since the last LateUpdate; the list is emptied after each flush.
	/// </summary>
	private List<PlaySoundCommand> _commands = new List<PlaySoundCommand>();
    /// <summary>
    /// Destroyed objects compare equal to null in Unity, which is how finished copies are pruned
    /// before each play.
    /// </summary>
    private List<GameObject> _activeSoundInstances = new List<GameObject>();

	[Inject]
	public void Construct(KingdomDataRepository kdRepository)
	{
		soundSettings = kdRepository.Data.UserData.SoundSettings;
		update();
	}

	/// <summary>
	/// Flushing late in the frame lets requests made during Update collect and be deduplicated
	/// before anything plays.
	/// </summary>
	public void LateUpdate()
	{
		foreach (var command in _commands)
		{
			Play(command);
		}
		_commands.Clear();
	}

	/// <summary>
	/// Requests made while sound is off are discarded, not kept for later; a null transform falls
	/// back to this object's, which then parents the copy.
	/// </summary>
	public void PlayInstancedSound(AudioSource audioSource, AudioClip audioClip, Transform transform = null)
	{
		if (!Sound || audioClip == null || audioSource == null)
				return;
        if (transform == null)
            transform = this.transform;
        addSoundCommand(audioSource, audioClip, transform, true, true);

	}

    public void PlayInstancedSound(AudioClip audioClip, Transform transform)
    {
        PlayInstancedSound(soundPrefab, audioClip, transform);
    }

    public void PlayInstancedSound(AudioClip audioClip)
    {
        PlayInstancedSound(audioClip, transform);
    }

    /// <summary>
    /// Plays on soundPrefab itself rather than on a copy, so a later shared-source request in the
    /// same flush replaces the clip and restarts playback.
    /// </summary>
    public void PlaySound(AudioClip audioClip)
    {
        if (!Sound || audioClip == null)
            return;
        addSoundCommand(soundPrefab, audioClip, transform, false, false);
    }

    /// <summary>
    /// Only the given source's clip is used; playback still happens on soundPrefab, not on
    /// audioSource.
    /// </summary>
    public void PlaySound(AudioSource audioSource)
    {
        if (!Sound || audioSource == null)
            return;
        addSoundCommand(soundPrefab, audioSource.clip, transform, false, false);
    }

	private void Play(PlaySoundCommand command)
	{
        // Pruning runs first so the count below holds only copies that still exist.
        _activeSoundInstances.RemoveAll(item => item == null);
        if (command.IsToInstantiate && _activeSoundInstances.Count >= _maximalNumberOfSoundInstances)
        {
            return;
        }
        // Copies are parented to the command's transform; shared-source commands reuse the given
        // AudioSource.
        var sound = command.IsToInstantiate ? Instantiate(command.AudioSource, command.Transform) : command.AudioSource;
		if(command.IsToInstantiate)
            _activeSoundInstances.Add(sound.gameObject);
        sound.clip = command.AudioClip;
		sound.Play();
		// The delay equals the clip length, e.g. a 1.5 s clip is destroyed 1.5 s after it starts.
		if (command.DestroyAfterwards)
			Destroy(sound.gameObject, sound.clip.length);
	}

	private void addSoundCommand(AudioSource audioSource, AudioClip audioClip, Transform transform, bool destroyAfterwards, bool isToInstantiate)
	{
		// Duplicates are compared by clip reference among pending commands only, not against
		// sounds already playing.
		if (!this._allowSameSoundMultipleTimes && _commands.FirstOrDefault(c => c.AudioClip==audioClip) != null)
			return;
		_commands.Add(new PlaySoundCommand(audioSource, audioClip, transform, destroyAfterwards, isToInstantiate));
	}

    /// <summary>
    /// Ignores the Music flag; when music is off, update() has set this source's volume to 0, so it
    /// plays silently.
    /// </summary>
    public void PlayMusic()
    {
        this.musicPrefab.Play();
    }

    public void StopMusic()
    {
        this.musicPrefab.Stop();
    }

    /// <summary>
    /// Setting an unchanged value returns early, so OnSoundChange fires only on a real change.
    /// </summary>
    public bool Sound
	{
		get { return soundSettings.Sound; }
		set
		{
			if (soundSettings.Sound == value) return;
			soundSettings.Sound = value;
			update();
			if (OnSoundChange != null) OnSoundChange(value);
		}
	}

	public bool Music
	{
		get { return soundSettings.Music; }
		set
		{
			if (soundSettings.Music == value) return;
			soundSettings.Music = value;
			update();
			if (OnMusicChange != null) OnMusicChange(value);
		}
	}

	public void ToggleSound()
	{
		Sound = !Sound;
	}

	public void ToggleMusic()
	{
		Music = !Music;
	}

	/// <summary>
	/// Gating is all-or-nothing, volume 1 or 0; the Soundy master volume follows the Sound flag,
	/// not the Music flag.
	/// </summary>
	private void update()
	{
		this.soundPrefab.volume = this.soundSettings.Sound ? 1 : 0;
		this.musicPrefab.volume = this.soundSettings.Music ? 1 : 0;
		DoozyUI.UIManager.Soundy.masterVolume = this.soundSettings.Sound ? 1 : 0;
	}

	private class PlaySoundCommand
	{
		public PlaySoundCommand(AudioSource audioSource, AudioClip audioClip, Transform transform, bool destroyAfterwards, bool isToInstantiate)
		{
			AudioSource = audioSource;
			AudioClip = audioClip;
			Transform = transform;
			DestroyAfterwards = destroyAfterwards;
            IsToInstantiate = isToInstantiate;
		}

		public AudioSource AudioSource { get; private set; }
		public AudioClip AudioClip { get; private set; }
		public Transform Transform {get; private set; }
		public bool DestroyAfterwards { get; private set; }
        public bool IsToInstantiate { get; private set; }
	}
}

namespace ElleLin
{
    /// <summary>
    /// The fsObject name tags this shape for FullSerializer.
    /// </summary>
    [fsObject("SoundSettings_v1")]
	public class SoundSettings
	{
        [SerializeField]
		private bool sound = true;

        [SerializeField]
		private bool music = true;

		public bool Sound
		{
			get { return sound; }
			set { sound = value; }
		}

		public bool Music
		{
			get { return music; }
			set { music = value; }
		}
    }
}
