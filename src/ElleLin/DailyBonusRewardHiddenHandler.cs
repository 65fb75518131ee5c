/*
 * Runs the scratch-to-reveal interaction for a hidden reward tile. While the tile's index is in
 * the card's hidden list, each tap either opens the buy popup (card not claimable) or advances one
 * scratch step. Once every gift sprite has been shown, the next tap removes the index from the
 * hidden list. checkRemoveGift syncs the animator and reveal particles with the hidden list at
 * start and whenever indices are added or removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Teldator.Config;

namespace ElleLin
{
	public class DailyBonusRewardHiddenHandler : MonoBehaviour
	{
        private SoundService _soundService;
        private PrefabFactory _prefabFactory;

		[SerializeField] private DailyBonusRewardEntry _entry;
		[SerializeField] private AnimatedButton _button;
		[SerializeField] private List<Sprite> _giftStates;
		[SerializeField] private Image _giftImage;
		[SerializeField] private GameObject _revealParticleSystemContainer;
		[SerializeField] private List<ParticleSystem> _revealParticleSystems;
		[SerializeField] private List<AudioClip> _scratchClips = new List<AudioClip>();
		[SerializeField] private Animator _giftAnimator;
		[SerializeField] private Animator _rewardAnimator;
		[SerializeField] private List<ParticleSystem> _scratchParticleSystems;
        [SerializeField] private BuyDailyBonusRewardPopup _buyDailyBonusRewardPopupPrefab;

		/// <summary>
		/// Number of scratch steps done; it also indexes _giftStates and _scratchClips.
		/// </summary>
		private int _scratshCount = 0;

        [Inject]
        private void Construct(SoundService soundService, PrefabFactory prefabFactory)
        {
            _soundService = soundService;
			// Reveal effects stay off until checkRemoveGift or a finished scratch turns them on.
			_revealParticleSystemContainer.gameObject.SetActive(false);
            _prefabFactory = prefabFactory;
        }

		protected virtual void Start()
		{
			if (_entry.DailyBonusCardData.IndecesOfHiddenRewards.Contains(_entry.Index))
			{
				_button.OnClick += checkScatch;
			}

			checkRemoveGift();

			_entry.DailyBonusCardData.PropertyChanged += onDailyBonusCardChanged;
		}

		protected virtual void OnDestroy()
		{
			// A finished scratch has already unsubscribed and removed the index, so the handler is
			// only removed here while the reward is still hidden.
			if (_entry.DailyBonusCardData.IndecesOfHiddenRewards.Contains(_entry.Index))
			{
				_button.OnClick -= checkScatch;
			}

			_entry.DailyBonusCardData.PropertyChanged -= onDailyBonusCardChanged;
		}

		private void onDailyBonusCardChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
		{
			if (args.PropertyName == DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsAdded ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsRemoved)
			{
				checkRemoveGift();
			}
		}

		private void checkScatch()
		{
			if(_entry.DailyBonusCardData.DailyBonusClaimable)
			{
				scratch();
			}
			else
			{
				var popup = _prefabFactory.Create<BuyDailyBonusRewardPopup, BuyDailyBonusRewardPopup.ConstructionData>(
					_buyDailyBonusRewardPopupPrefab,
					new BuyDailyBonusRewardPopup.ConstructionData(_entry.DailyBonusCardData, _entry.Index)
				);
				popup.StartInAnimation();
			}
		}

		private void scratch()
		{
			// Example with three gift sprites: taps one to three show sprites 0, 1 and 2, and the
			// fourth tap reveals the reward.
			if(_scratshCount == _giftStates.Count)
			{
				_entry.DailyBonusCardData.RemoveIndecesOfHiddenRewards(_entry.Index);
				_button.OnClick -= checkScatch;
				_rewardAnimator.SetBool("Small", false);
				_revealParticleSystemContainer.gameObject.SetActive(true);
				_revealParticleSystems.ForEach(p => p.Play());
			}
			else
			{
				_scratchParticleSystems.ForEach(p => p.Play());
				_giftImage.sprite = _giftStates[_scratshCount];
				_giftAnimator.SetTrigger("Blink");

				// When clips are set there must be at least one per gift state, since they are
				// read by the same counter.
				if (_scratchClips.Count > 0)
				{
					_soundService.PlayInstancedSound(_scratchClips[_scratshCount]);
				}
				
				_scratshCount++;
			}
		}

		private void checkRemoveGift()
		{
			var hidden = _entry.DailyBonusCardData.IndecesOfHiddenRewards.Contains(_entry.Index);
			_rewardAnimator.SetBool("Small", hidden);
			_revealParticleSystemContainer.gameObject.SetActive(!hidden);

			if (!hidden)
			{
				_revealParticleSystems.ForEach(p => p.Play());
			}
		}
	}
}
