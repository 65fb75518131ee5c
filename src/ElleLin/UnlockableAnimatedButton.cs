/*
 * Makes a button interactable only once its unlock condition, looked up by type in Start, is
 * fulfilled. A missing condition leaves the button enabled. A locked button listens for condition
 * changes until it unlocks, and OnDestroy removes that listener.
 */
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class UnlockableAnimatedButton : MonoBehaviour 
	{
		private UnlockConditionsTemplateRepository _unlockRepository;

		[SerializeField] private AnimatedButton _targetButton;
		[SerializeField] private UnlockConditionType _unlockType;

		private Condition _unlockCondition;

		[Inject]
		private void Construct(UnlockConditionsTemplateRepository unlockRepository)
		{
			_unlockRepository = unlockRepository;
		}

		protected virtual void Start()
		{
			initUnlockCheck ();
		}

		private void OnDestroy()
		{
			if (_unlockCondition != null)
				_unlockCondition.OnConditionFulfilledChange -= checkUnlock;
		}

		private void initUnlockCheck()
		{
			_unlockCondition = _unlockRepository.GetUnlockConditionByUnlockConditionType (_unlockType);

			if (_unlockCondition == null || _unlockCondition.ConditionFulfilled)
				_targetButton.Button.interactable = true;
			else 
			{
				_unlockCondition.OnConditionFulfilledChange += checkUnlock;

				_targetButton.Button.interactable = false;
			}
		}

		public void checkUnlock()
		{
			// Follows the condition in both directions while subscribed. Once fulfilled, it
			// unsubscribes, so a later loss of the condition does not lock the button again.
			_targetButton.Button.interactable = _unlockCondition.ConditionFulfilled;

			if (_unlockCondition.ConditionFulfilled)
				_unlockCondition.OnConditionFulfilledChange -= checkUnlock;
		}
	}
}
