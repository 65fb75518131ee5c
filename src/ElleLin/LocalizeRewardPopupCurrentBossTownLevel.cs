/*
 * Text that shows the boss town's current level, read from the data of the referenced reward
 * entry. It signals a refresh at Start and again whenever CurrentBossTownLevel changes.
 */
using System.ComponentModel;
using UnityEngine;

namespace ElleLin
{
    public class LocalizeRewardPopupCurrentBossTownLevel : Localizable
    {
        [SerializeField]
        private BossTownRewardEntry _entry;

        public override string LocalizedText
        {
            get
            {
                // The level is read on every access, so each refresh shows the current value.
                return _entry.BossTownData.CurrentBossTownLevel.ToString();
            }
        }

        protected virtual void Start()
        {
            _entry.BossTownData.PropertyChanged += onBossTownDataChanged;
            invokeOnLocalized();
        }

        protected virtual void OnDestroy()
        {
            // This unsubscribes from the data object the entry holds now, which matches the
            // subscription as long as the entry's BossTownData stays the same.
            _entry.BossTownData.PropertyChanged -= onBossTownDataChanged;
        }

        private void onBossTownDataChanged(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != BossTownData.ObservableOptions.CurrentBossTownLevel)
            {
                return;
            }
            invokeOnLocalized();
        }
    }
}
