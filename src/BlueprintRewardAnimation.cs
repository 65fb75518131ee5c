/*
 * Plays a claim reward: a sound, particles textured with the blueprint's sprite, and a move of
 * this view to the screen center and back.
 */
using ElleLin;
using DG.Tweening;
using System;
using System.Collections;
using UiParticles;
using UnityEngine;
using Zenject;

public class BlueprintRewardAnimation : MonoBehaviour
{
	private SoundService _soundService;

    [Inject]
    private void Construct(SoundService soundService)
    {
        _soundService = soundService;
    }

    [SerializeField]
	private ParticleSystem particleSystem;

	[SerializeField]
	private UiParticles.UiParticles uiParticles;

	[SerializeField]
	private Material material;

	[SerializeField]
	private Sprite[] sprites;

	[SerializeField]
	private AudioClip _claimSoundClip;

	[SerializeField]
	[Range(0f, 1f)]
	private float inFactor = 0.25f;

	[SerializeField]
	[Range(0f, 1f)]
	private float stayFactor = 0.5f;

	[SerializeField]
	[Range(0f, 1f)]
	private float outFactor = 0.25f;

	public void PlayForBluePrint(BluePrint bluePrint)
	{
		StartCoroutine(play(bluePrint, GetComponent<RectTransform>()));
	}

	private IEnumerator play(BluePrint bluePrint, RectTransform view)
	{
		_soundService.PlayInstancedSound(_claimSoundClip);
		// Config.Sprite is used as an index into the sprites array, so it must be within the
		// array's bounds.
		material.mainTexture = sprites[bluePrint.Config.Sprite].texture;
		uiParticles.SetMaterialDirty();
		yield return new WaitForEndOfFrame();
		// Tweens from the current position through three waypoints: to the center, a hold at the
		// center, then back to the start position captured here. Example: a particle duration of 2
		// s with factors 0.25, 0.5 and 0.25 gives 0.5 s in, 1 s hold and 0.5 s out, so the move
		// matches the particle duration when the factors sum to 1.
		DOTween.ToArray(delegate
		{
			return view.position;
		}, delegate(Vector3 v)
		{
			view.position = v;
		}, new Vector3[3]
		{
			new Vector3(Screen.width / 2, Screen.height / 2),
			new Vector3(Screen.width / 2, Screen.height / 2),
			view.transform.position
		}, new float[3]
		{
			inFactor * particleSystem.main.duration,
			stayFactor * particleSystem.main.duration,
			outFactor * particleSystem.main.duration
		});
		particleSystem.Play();
	}
}
