/*
 * Reparents the subclass's reward entries under _entriesHook and orders them by SortingPosition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ElleLin
{
    public abstract class RewardEntriesList : MonoBehaviour
    {
        [SerializeField] protected RectTransform _entriesHook;

        public abstract List<RewardEntry> Entries { get; }

        protected virtual void OnDestroy()
        {
            // Stops coroutines that subclasses started on this component.
            StopAllCoroutines();
        }

        protected void updateEntries()
        {
            // Sorting, reversing, then moving each entry to index 0 ends in ascending order.
            // Positions 3,1,2 sort to 1,2,3 and reverse to 3,2,1; putting 3, then 2, then 1 first
            // gives 1,2,3.
            List<RewardEntry> sortedList = Entries.OrderBy(entry => entry.SortingPosition).ToList();
            sortedList.Reverse();

            foreach (RewardEntry rewardEntry in sortedList)
            {
                rewardEntry.transform.SetParent(_entriesHook.transform);
                rewardEntry.transform.SetAsFirstSibling();
                rewardEntry.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
