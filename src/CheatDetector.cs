/*
 * Flags the player when the last save time is ahead of the synced server time by more than the
 * leeway, and shows a marker image if so.
 */
using System;
using ElleLin;
using UnityEngine;
using Zenject;

public class CheatDetector : MonoBehaviour
{
    [SerializeField]
    private GameObject image;

    private bool isCheater = false;
    [SerializeField]
    private int leewayInS = 60;

    [Inject]
    public void Construct(KingdomDataRepository kdRepository)
    {
        DateTime saveTime = kdRepository.Data.DateSinceLastSave;
        DateTime serverTime = TimeSyncService.Instance.Now;
        // Example: with 60 s of leeway, a save 90 s ahead of server time is flagged and one 30 s
        // ahead is not.
        isCheater = saveTime > serverTime + new TimeSpan(0, 0, leewayInS);
        Debug.LogError(string.Format("SaveTime {0} / ServerTime {1} / Cheater {2}", saveTime.ToString(), serverTime.ToString(), isCheater));
        this.image.gameObject.SetActive(isCheater);
    }
}
