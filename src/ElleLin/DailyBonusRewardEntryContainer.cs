/*
 * Builds the reward tiles of a daily bonus card on Start. For each reward index it picks a prefab
 * from the template's reward type at that index. It then creates the tile through PrefabFactory
 * with that index and the card's data, and adds it to the grid. The template's type list is read
 * by the same index as the card's rewards, so it needs at least as many entries as the card has
 * rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
	public class DailyBonusRewardEntryContainer : MonoBehaviour
	{
		[SerializeField] private DailyBonusCard _card;
		[SerializeField] private UIGrid _gridLayout;
		[SerializeField] private DailyBonusRewardEntry _smallRevealedEntryPrefab;
		[SerializeField] private DailyBonusRewardEntry _smallHiddenEntryPrefab;
		[SerializeField] private DailyBonusRewardEntry _mediumRevealedEntryPrefab;
		[SerializeField] private DailyBonusRewardEntry _mediumHiddenEntryPrefab;
		[SerializeField] private DailyBonusRewardEntry _largeRevealedEntryPrefab;

		private DailyBonusCardTemplate _cardTemplate;
		private PrefabFactory _prefabFactory;
        private List<DailyBonusRewardEntry> _enties = new List<DailyBonusRewardEntry>();

		[Inject]
		private void Construct(DailyBonusCardTemplate cardTemplate, PrefabFactory prefabFactory)
		{
			_cardTemplate = cardTemplate;
			_prefabFactory = prefabFactory;
		}

		protected virtual void Start()
		{
			for (int i = 0; i < _card.DailyBonusCardData.Rewards.Count; i++)
			{
				// Cards built by DailyBonusService get one reward per template type, so the two
				// lists line up index for index.
				createEntry(i, choosePrefab(_cardTemplate.DailyBonusRewardTypes[i]));
			}
		}

		private DailyBonusRewardEntry choosePrefab(DailyBonusRewardType type)
		{
			switch (type)
			{
				case DailyBonusRewardType.SmallRevealed:
					{
						return _smallRevealedEntryPrefab;
					}
				case DailyBonusRewardType.SmallHidden:
					{
						return _smallHiddenEntryPrefab;
					}
				case DailyBonusRewardType.MediumRevealed:
					{
						return _mediumRevealedEntryPrefab;
					}
				case DailyBonusRewardType.MediumHidden:
					{
						return _mediumHiddenEntryPrefab;
					}
				case DailyBonusRewardType.LargeRevealed:
					{
						return _largeRevealedEntryPrefab;
					}
				default:
					{
						// Any type without a case here throws, which ends the Start loop for the
						// remaining tiles.
						throw new ArgumentException(string.Format("The DailyBonusRewardType {0} is not handled by choosePrefab", type));
					}
			}
		}

		private void createEntry(int index, DailyBonusRewardEntry prefab)
		{
			DailyBonusRewardEntry entry = _prefabFactory.Create(prefab, new DailyBonusRewardEntry.ConstructionData(index, _card.DailyBonusCardData));
            _enties.Add(entry);
			_gridLayout.AddElement(entry.GridElement);
		}
	}
}
