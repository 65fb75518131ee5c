using System.Collections.Generic;
using System.ComponentModel;
using ElleLin.Backend;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Loads the daily bonus data lazily on first access and writes it back through the remote save
    /// service. It also keeps each card's expired and claimable flags in step with the clock: the
    /// flags are worked out from the card times on load, when a card comes in and on every tick
    /// (claimability is not saved).
    /// </summary>
    public class DailyBonusDataRepository : ITickable
    {
        private RemoteSaveLoadService _saveLoadService;

        private DailyBonusData _data;

        public DailyBonusDataRepository(RemoteSaveLoadService saveLoadService)
        {
            _saveLoadService = saveLoadService;
        }

        public void SaveData()
        {
            _saveLoadService.Set(Data, DailyBonusData.SerializationKey);
        }

        public void Tick()
        {
            // Nothing to check before anyone has asked for the data.
            if (_data == null) return;
            updateCardStates();
        }

        private void loadDailyBonusData()
        {
            _data = _saveLoadService.Get<DailyBonusData>(DailyBonusData.SerializationKey);
            // Nothing stored yet means no cards and a monthly card still to be made.
            if (_data == null)
            {
                _data = new DailyBonusData();
            }
            updateCardStates();
            // Subscribed first, so a new card has its flags before other listeners hear of it.
            _data.PropertyChanged += onDailyBonusDataChange;
        }

        private void onDailyBonusDataChange(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == DailyBonusData.ObservableOptions.MonthlyDailyBonusCard ||
                args.PropertyName == DailyBonusData.ObservableOptions.BoughtDailyBonusCardAdded)
            {
                updateCardStates();
            }
        }

        /// <summary>
        /// A card expires once ExpiresOn has passed; its next reward becomes claimable once
        /// NextRewardOn has passed. Claimability is only ever switched on here: claiming switches it
        /// off again.
        /// </summary>
        private void updateCardStates()
        {
            var now = TimeSyncService.Instance.Now;
            // A copy, because a flag change can lead a listener to replace or remove cards.
            var cards = new List<DailyBonusCardData>(_data.BoughtDailyBonusCards);
            if (_data.MonthlyDailyBonusCard != null)
            {
                cards.Add(_data.MonthlyDailyBonusCard);
            }

            foreach (var card in cards)
            {
                if (!card.Expired && card.ExpiresOn <= now)
                {
                    card.Expired = true;
                }
                if (!card.Expired && !card.DailyBonusClaimable &&
                    card.RewardsClaimedAmount < card.Rewards.Count && card.NextRewardOn <= now)
                {
                    card.DailyBonusClaimable = true;
                }
            }
        }

        public DailyBonusData Data
        {
            get
            {
                if (_data != null)
                    return _data;
                loadDailyBonusData();
                return _data;
            }
        }
    }
}
