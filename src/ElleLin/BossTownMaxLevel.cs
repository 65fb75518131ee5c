/*
 * Keeps a text label showing the HighestLevelReached of one configured boss town, a value the boss
 * town service only raises and resets leave as it is. On enable it fetches that boss town's data,
 * draws once and subscribes to PropertyChanged; on disable it unsubscribes from the same kept
 * instance.
 */
using System;
using System.ComponentModel;
using TMPro;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    /// <summary>
    /// Shows the highest level a boss town reached in any session and redraws when it rises.
    /// </summary>
    public class BossTownMaxLevel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        [SerializeField]
        protected BossTownType _bossTownType;

        private BossTownDataRepository _bossTownDataRepository;

        private BossTownData _bossTownData;

        [Inject]
        private void Construct(BossTownDataRepository bossTownDataRepository)
        {
            _bossTownDataRepository = bossTownDataRepository;
        }

        protected virtual void OnEnable()
        {
            // BossTownType.None has no boss town data, since the repository skips it, so an unset
            // field fails at once on enable.
            if (_bossTownType == BossTownType.None)
            {
                throw new Exception("No boss island type set to level display!");
            }
            _bossTownData = _bossTownDataRepository.Data.GetBossTownData(_bossTownType);
            updateText();
            _bossTownData.PropertyChanged += onBossTownChange;
        }

        protected virtual void OnDisable()
        {
            _bossTownData.PropertyChanged -= onBossTownChange;
        }

        protected virtual void Reset()
        {
            _text = GetComponent<TextMeshProUGUI>();
        }

        private void onBossTownChange(object obj, PropertyChangedEventArgs args)
        {
            // A level change that does not beat the highest level raises only CurrentBossTownLevel
            // and is skipped.
            if (args.PropertyName != BossTownData.ObservableOptions.HighestLevelReached)
            {
                return;
            }
            updateText();
        }

        private void updateText()
        {
            _text.text = _bossTownData.HighestLevelReached.ToString();
        }
    }
}
