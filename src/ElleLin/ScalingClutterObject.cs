/*
 * A clutter entry that appears and disappears by tweening a GameObject's scale with DOTween.
 * Toggle(true) activates the object, snaps it to inactiveScale and tweens it up to activeScale.
 * Toggle(false) snaps it to activeScale, tweens it down, and deactivates it only when that tween
 * completes. Both tweens first wait tweenDelay seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	public class ScalingClutterObject : TownClutterObject
	{
		[SerializeField] private GameObject _scalingObject;
		[SerializeField] private float tweenDelay;
		[SerializeField] private float tweenDuration = 1;
		[SerializeField] private Vector3 inactiveScale = new Vector3(0, 0, 0);
		[SerializeField] private Vector3 activeScale = new Vector3(1, 1, 1);

		public ScalingClutterObject(int requiredTownLevel) : base(requiredTownLevel)
		{
		}

		/// <summary>
		/// Excludes tweenDelay, so a full visible transition lasts tweenDelay plus this value, for
		/// example 0.5 + 1 = 1.5 seconds.
		/// </summary>
		public float GetAnimationDuration()
		{
			return tweenDuration;
		}

		public override void ToggleInstant(bool isActive)
		{
			if (_scalingObject != null) _scalingObject.SetActive(isActive);
		}

		public override void Toggle(bool isActive)
		{
			if (isActive)
			{
				FadeIn();
			}
			else
			{
				FadeOut();
			}
		}

		private void FadeIn()
		{
			if (_scalingObject == null) return;

			_scalingObject.SetActive(true);
			_scalingObject.transform.localScale = inactiveScale;
			_scalingObject.transform.DOScale(activeScale, tweenDuration).SetDelay(tweenDelay);
		}

		private void FadeOut()
		{
			if (_scalingObject == null) return;

			// An already hidden object is shown again at activeScale and then shrinks.
			_scalingObject.SetActive(true);
			_scalingObject.transform.localScale = activeScale;
			_scalingObject.transform.DOScale(inactiveScale, tweenDuration).SetDelay(tweenDelay).OnComplete(() => { ToggleInstant(false); });
		}
	}
}
