/*
 * Shows or hides a DoozyUI element depending on an unlock condition looked up by type in Start.
 * With no condition, or one already fulfilled, the element is shown instantly. Otherwise it is
 * hidden instantly and waits for OnConditionFulfilledChange. On fulfilment it plays the animated
 * show, unsubscribes, and optionally spawns a particle effect. OnDestroy also unsubscribes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using Zenject;

namespace ElleLin
{
	public class UnlockUIElementOnCondition : MonoBehaviour 
	{
		private UnlockConditionsTemplateRepository _unlockConditionsTemplateRepository;
		private FeatureUnlockedParticleSystem.Factory _featureUnlockedEffectFactory;

		[SerializeField] private bool _playFeatureUnlockedEffect;

		[SerializeField] private UIElement _uIElementToUnlock;
		[SerializeField] private UnlockConditionType _unlockConditionType;

		private Condition _unlockCondition;

		[Inject]
		private void Construct(UnlockConditionsTemplateRepository unlockConditionsTemplateRepository, FeatureUnlockedParticleSystem.Factory particleSystemFactory)
		{
			_unlockConditionsTemplateRepository = unlockConditionsTemplateRepository;
			_featureUnlockedEffectFactory = particleSystemFactory;
		}

		private void Start()
		{
			_unlockCondition = _unlockConditionsTemplateRepository.GetUnlockConditionByUnlockConditionType (_unlockConditionType);

			initConditionCheck ();
		}

		private void OnDestroy()
		{
			cleanConditionCheck ();
		}

		private void initConditionCheck()
		{
			// A missing condition counts as fulfilled, so unconditioned elements are always shown.
			bool showElement = _unlockCondition == null || (_unlockCondition != null && _unlockCondition.ConditionFulfilled);

			// The instant show or hide is delayed until the coroutine resumes; the comment below
			// gives the reason.
			StartCoroutine (objectInstantVisabilityCoroutine (showElement));

			// Only a still-locked element listens for changes; a shown one never needs to.
			if (_unlockCondition != null && !showElement) 
				_unlockCondition.OnConditionFulfilledChange += checkShouldUnlockUIElement;
		}

		private void cleanConditionCheck()
		{
			if (!_unlockCondition)
				return;

			_unlockCondition.OnConditionFulfilledChange -= checkShouldUnlockUIElement;
		}
			
		private IEnumerator objectInstantVisabilityCoroutine(bool show)
		{
			// waiting because otherwise it won't show up
			yield return new WaitForSeconds (0);

			toggle (show, true);
		}
			
		private void checkShouldUnlockUIElement()
		{
			if (!_unlockCondition.ConditionFulfilled)
				return;

			unlockUIElement ();
		}

		private void unlockUIElement()
		{
			// Not instant, so the unlock plays the element's show animation.
			toggle (true);

			cleanConditionCheck ();

			checkShouldCreateFeatureUnlockedEffect ();
		}

		private void toggle(bool show, bool instantAction = false)
		{
			if (show)
				_uIElementToUnlock.Show (instantAction);
			else
				_uIElementToUnlock.Hide (instantAction);
		}

		private void checkShouldCreateFeatureUnlockedEffect()
		{
			// The effect is created only when the serialized flag is set and the condition still
			// holds.
			if (!_unlockCondition.ConditionFulfilled || !_playFeatureUnlockedEffect)
				return;

			createFeatureUnlockedEffect ();
		}

		private void createFeatureUnlockedEffect()
		{
			var effect = _featureUnlockedEffectFactory.Create ();
			// Passing false keeps the effect's local transform under the element's parent instead
			// of keeping its world position.
			effect.transform.SetParent (_uIElementToUnlock.transform.parent, false);
			effect.StartParticleSystemAndDeleteAfterwards ();
		}
	}
}
