/*
 * Holds a reward tile's position and owning card, injected as ConstructionData when the tile is
 * created. It exposes them, plus the reward they point to, to sibling components on the tile.
 */
using System;
using UnityEngine;
using Zenject;
using Teldator.Config;

namespace ElleLin
{
	public class DailyBonusRewardEntry : MonoBehaviour
	{
		[SerializeField] private UIGridElement _gridElement;

		public UIGridElement GridElement
		{
			get
			{
				return _gridElement;
			}
		}

		public RewardConfig Reward
		{
			get
			{
				// Looks up the card's reward list at this tile's index, so Index must lie within
				// Rewards.
				return _constructionData.DailyBonusCardData.Rewards[_constructionData.Index];
			}
		}

		public DailyBonusCardData DailyBonusCardData
		{
			get
			{
				return _constructionData.DailyBonusCardData;
			}
		}

		public int Index
		{
			get
			{
				return _constructionData.Index;
			}
		}

		private ConstructionData _constructionData;
		[Inject]
		private void Construct(ConstructionData constructionData)
		{
			_constructionData = constructionData;
		}

		public class ConstructionData
		{
			public ConstructionData(int index, DailyBonusCardData dailyBonusCardData)
			{
				Index = index;
				DailyBonusCardData = dailyBonusCardData;
			}
			public int Index { get; private set; }
			public DailyBonusCardData DailyBonusCardData { get; private set; }
		}
	}
}
