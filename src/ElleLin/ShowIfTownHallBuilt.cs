/*
 * Shows the target RectTransform's GameObject only while the town hall is unlocked. Start applies
 * the current state before subscribing to TownHallUnlockedChange, and OnDestroy removes that
 * handler.
 */
using UnityEngine;

namespace ElleLin
{
    public class ShowIfTownHallBuilt : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;

        TownData town;

        [Zenject.Inject]
        private void Construct(TownData town)
        {
            this.town = town;
        }

        private void Start()
        {
            onTownHallUnlockedChange();
            town.addObserver(TownData.ObservableOptions.TownHallUnlockedChange, onTownHallUnlockedChange);
        }

        private void OnDestroy()
        {
            town.removeObserver(TownData.ObservableOptions.TownHallUnlockedChange, onTownHallUnlockedChange);
        }

        private void onTownHallUnlockedChange()
        {
            // Reads the current flag rather than any event data, so calling it more than once
            // gives the same result.
            rectTransform.gameObject.SetActive(town.TownHallUnlocked);
        }

    }
}
