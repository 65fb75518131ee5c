/*
 * A town clutter entry driven by an Animator's "Display" bool, whose state machine plays the show
 * and hide transitions. Toggle only sets that bool, falling back to ToggleInstant when no Animator
 * is assigned; ToggleInstant sets both the GameObject's active state and the bool. The duration
 * helpers read clip lengths by name from the Animator's controller, so callers can time waits
 * around the in and out animations.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	public class AnimatedClutterObject : TownClutterObject
	{
		private const string _animatorDisplayParameter = "Display";
		private const string _animatorInAnimationName = "HiddenToDisplayed";
		private const string _animatorOutAnimationName = "DisplayedToHidden";

		[SerializeField] private Animator _animator;

		public AnimatedClutterObject(int requiredTownLevel) : base(requiredTownLevel)
		{
		}

		public Animator Animator => _animator;

		public float GetInAnimationDuration()
		{
			return GetDurationOfAnimationByName(_animatorInAnimationName);
		}

		public float GetOutAnimationDuration()
		{
			return GetDurationOfAnimationByName(_animatorOutAnimationName);
		}

		/// <summary>
		/// Linear search of the controller's clips by exact name; returns the first match's length
		/// in seconds, or 0 when no Animator is set or no clip matches.
		/// </summary>
		public float GetDurationOfAnimationByName(string _animationName)
		{
			if (Animator == null)
			{
				return 0;
			}

			float animationDuration = 0f;

			RuntimeAnimatorController animatorController = _animator.runtimeAnimatorController;
			for (int i = 0; i < animatorController.animationClips.Length; i++)
			{
				if (animatorController.animationClips[i].name == _animationName)
				{
					animationDuration = animatorController.animationClips[i].length;
					return animationDuration;
				}
			}

			return animationDuration;
		}

		public override void ToggleInstant(bool isActive)
		{
			if (ClutterObject != null) ClutterObject.SetActive(isActive);
			if (Animator != null) Animator.SetBool(_animatorDisplayParameter, isActive);
		}

		public override void Toggle(bool isActive)
		{
			// Toggle never calls SetActive, so an object hidden with ToggleInstant(false) stays
			// inactive until something else activates it.
			if (Animator != null)
			{
				Animator.SetBool(_animatorDisplayParameter, isActive);
			}
			else
			{
				ToggleInstant(isActive);
			}
		}
	}
}
