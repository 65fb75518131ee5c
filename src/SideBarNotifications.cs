/*
 * Combines four child badges into one sidebar badge that is visible when any of them would be.
 * Each child's OnUpdate marks this badge dirty, so it re-evaluates on a frame after a child has
 * recomputed.
 */
using UnityEngine;
using ElleLin;

public class SideBarNotifications : MenuNotification<object>
{
	[SerializeField] private BluePrintsNotification bluePrintNotification;
	[SerializeField] private AchievementNotification achievementNotification;
	[SerializeField] private DailyBonusNotification dailyBonusNotification;
	[SerializeField] private AccountNotification accountNotification;

	protected override void setUp()
	{
		bluePrintNotification.OnUpdate += update;
		achievementNotification.OnUpdate += update;
		dailyBonusNotification.OnUpdate += update;
		accountNotification.OnUpdate += update;
	}

	protected override void tearDown()
	{
		bluePrintNotification.OnUpdate -= update;
		achievementNotification.OnUpdate -= update;
		dailyBonusNotification.OnUpdate -= update;
		accountNotification.OnUpdate -= update;
	}

	public override bool ShouldShowNotification
	{
		get
		{
			bool bluePrints = bluePrintNotification.ShouldShowNotification;
			bool achievements = achievementNotification.ShouldShowNotification;
			bool dailyBonus = dailyBonusNotification.ShouldShowNotification;
			bool login = accountNotification.ShouldShowNotification;

			// Reads each child's condition directly rather than its visible state, so the result
			// doesn't depend on whether a child has processed its own dirty flag yet.
			bool shouldShow = bluePrints || achievements || dailyBonus || login;
			return shouldShow;
		}
	}
}
