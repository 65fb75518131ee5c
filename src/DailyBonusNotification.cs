using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ElleLin;
using Zenject;

/// <summary>
/// Menu badge shown while a daily bonus card, the monthly one or a bought one, has a reward ready
/// to claim.
/// </summary>
public class DailyBonusNotification : MenuNotification<DailyBonusCardData>
{
	private DailyBonusDataRepository dailyBonusDataRepository;

	/// <summary>
	/// The cards whose changes are followed; renewed whenever the set of cards changes.
	/// </summary>
	private List<DailyBonusCardData> watchedCards = new List<DailyBonusCardData>();

	[Inject]
	public void Construct(DailyBonusDataRepository dailyBonusDataRepository)
	{
		this.dailyBonusDataRepository = dailyBonusDataRepository;
	}

	protected override void setUp()
	{
		dailyBonusDataRepository.Data.PropertyChanged += onDailyBonusDataChanged;
		watchCards();
	}

	protected override void tearDown()
	{
		dailyBonusDataRepository.Data.PropertyChanged -= onDailyBonusDataChanged;
		unwatchCards();
	}

	private IEnumerable<DailyBonusCardData> cards
	{
		get
		{
			var data = dailyBonusDataRepository.Data;
			var all = new List<DailyBonusCardData>(data.BoughtDailyBonusCards);
			if (data.MonthlyDailyBonusCard != null)
			{
				all.Add(data.MonthlyDailyBonusCard);
			}
			return all;
		}
	}

	private void watchCards()
	{
		watchedCards = cards.ToList();
		foreach (DailyBonusCardData card in watchedCards)
		{
			card.PropertyChanged += onCardChanged;
		}
	}

	private void unwatchCards()
	{
		foreach (DailyBonusCardData card in watchedCards)
		{
			card.PropertyChanged -= onCardChanged;
		}
		watchedCards.Clear();
	}

	private void onDailyBonusDataChanged(object obj, PropertyChangedEventArgs args)
	{
		unwatchCards();
		watchCards();
		update();
	}

	private void onCardChanged(object obj, PropertyChangedEventArgs args)
	{
		update((DailyBonusCardData) obj);
	}

	public override bool ShouldShowNotification
	{
		get
		{
			bool shouldShow = cards.Any(c => !c.Expired && c.DailyBonusClaimable && c.RewardsClaimedAmount < c.Rewards.Count);
			return shouldShow;
		}
	}
}
