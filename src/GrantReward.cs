/*
 * Grants each claimed achievement's reward as hard currency by subscribing to the Achievements
 * OnClaim event on Start; the subscription is never removed.
 */
using UnityEngine;
using ElleLin;

public class GrantReward : MonoBehaviour
{
    [SerializeField]
    private Achievements achievements;

    HardCurrencyService currencyService;

    [Zenject.Inject]
    void Construct(HardCurrencyService currencyService)
    {
        this.currencyService = currencyService;
    }

    void Start()
    {
        achievements.OnClaim += (achievement) =>
        {
            currencyService.AddHardCurrency(achievement.Reward);
        };
    }
}
