/*
 * Drives one daily bonus reward tile's claim button. The tile is enabled and highlighted only when
 * its index is the card's next unclaimed reward. A tap either claims through DailyBonusService or,
 * when the card is not claimable yet, opens the buy popup. Card property changes re-run
 * checkActivateButton, which moves the claim handler on or off the button. Update turns the
 * animator's Active flag on and off from _shouldBlink and a short cooldown that every tap resets.
 */
using System;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class DailyBonusRewardClaimer : MonoBehaviour
	{
		private DailyBonusService _dailyBonusService;
		private SoundService _soundService;
        private PrefabFactory _prefabFactory;

		[SerializeField] private DailyBonusRewardEntry _entry;
		[SerializeField] private Animator _activeAnimator;
		[SerializeField] private DoozyUIAnimatedButton _animatedButton;
		[SerializeField] private AudioClip _explosionOnClaim;
		[SerializeField] private float _blinkCooldownAfterButtonTapInSeconds = 3f;

        [SerializeField] private BuyDailyBonusRewardPopup _buyDailyBonusRewardPopupPrefab;

        public event Action OnClaim;
		/// <summary>
		/// Highlighting stays off until Now passes this time; Construct starts it at the current
		/// time so highlighting can begin on the next frames.
		/// </summary>
		private DateTime _cooldownDate;
		private bool _blink;
		private bool _shouldBlink;

		[Inject]
		private void Construct(DailyBonusService dailyBonusService, SoundService soundService, PrefabFactory prefabFactory)
		{
            _cooldownDate = TimeSyncService.Instance.Now;
            _dailyBonusService = dailyBonusService;
            _soundService = soundService;
            _prefabFactory = prefabFactory;
		}

		protected virtual void Start()
		{
			_entry.DailyBonusCardData.PropertyChanged += onDailyBonusCardChanged;
			_animatedButton.OnClick += setCooldown;
			checkActivateButton();
		}

		protected virtual void OnDestroy()
		{
			_animatedButton.OnClick -= checkClaimReward;
			_animatedButton.OnClick -= setCooldown;
			_entry.DailyBonusCardData.PropertyChanged -= onDailyBonusCardChanged;
		}

		protected virtual void Update()
		{
			// Example: a tap at time T sets the cooldown to T+3 s, so the next frame clears
			// Active; from T+3 s on, Active turns back on if the tile is still claimable.
			if (_shouldBlink && !_blink && _cooldownDate < TimeSyncService.Instance.Now)
			{
				_blink = true;
				_activeAnimator.SetBool("Active", true);
			}
			else if ((_blink && _cooldownDate > TimeSyncService.Instance.Now) ||
				(!_shouldBlink && _blink))
			{
				_blink = false;
				_activeAnimator.SetBool("Active", false);
			}
		}

		private void onDailyBonusCardChanged(object obj, System.ComponentModel.PropertyChangedEventArgs args)
		{
			if (args.PropertyName == DailyBonusCardData.ObservableOptions.DailyBonusClaimable ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.RewardsClaimedAmount ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.Expired ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsAdded ||
				args.PropertyName == DailyBonusCardData.ObservableOptions.IndecesOfHiddenRewardsRemoved)
			{
				checkActivateButton();
			}
		}

		private void checkActivateButton()
		{
			// Only the next reward in sequence may be claimed: with two rewards claimed, only the
			// entry with Index 2 qualifies.
			var allowClaim = _entry.Index == _entry.DailyBonusCardData.RewardsClaimedAmount
				&& !_entry.DailyBonusCardData.Expired;
			var rewardIsHidden = _entry.DailyBonusCardData.IndecesOfHiddenRewards.Contains(_entry.Index);

			if (allowClaim && !rewardIsHidden)
			{
				// Removing before adding keeps a single subscription when this runs several times.
				_animatedButton.OnClick -= checkClaimReward;
				_animatedButton.OnClick += checkClaimReward;
			}
			else
			{
				_animatedButton.OnClick -= checkClaimReward;
			}

			// Interactability and highlighting follow allowClaim alone, so a hidden reward that is
			// due stays active while claiming waits until it is revealed.
			_animatedButton.UiButton.Interactable = allowClaim;
			_shouldBlink = allowClaim;
		}

		private void checkClaimReward()
		{
			if (_entry.DailyBonusCardData.DailyBonusClaimable)
			{
				claimReward();
				checkActivateButton();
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

		private void claimReward()
		{
            OnClaim?.Invoke();
			_dailyBonusService.Claim(_entry.DailyBonusCardData);
			_soundService.PlayInstancedSound(_explosionOnClaim);
		}

		private void setCooldown()
		{
			_cooldownDate = TimeSyncService.Instance.Now + TimeSpan.FromSeconds(_blinkCooldownAfterButtonTapInSeconds);
		}
	}
}
