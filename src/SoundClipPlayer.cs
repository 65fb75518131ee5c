/*
 * Plays its single configured clip through SoundService as an instanced sound each time the object
 * is enabled; OnEnable is virtual so subclasses can extend it.
 */
using UnityEngine;
using Zenject;

public class SoundClipPlayer : MonoBehaviour
{
    private SoundService _soundService;

    [SerializeField]
    private AudioClip _clip;
    
    [Inject]
    private void Construct(SoundService soundService)
    {
        _soundService = soundService;
    }

    protected virtual void OnEnable()
    {
        _soundService.PlayInstancedSound(_clip);
    }
}
