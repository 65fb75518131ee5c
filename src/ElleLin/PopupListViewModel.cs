/*
 * Instantiates one ListPopupEntry per added text under a container and tracks every entry created,
 * so that Clear can remove them all.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ElleLin 
{
    public class PopupListViewModel : MonoBehaviour 
    {
        [SerializeField] private RectTransform _entryContainer;
        [SerializeField] private ListPopupEntry _entryPrefab;

        private List<ListPopupEntry> _entries = new List<ListPopupEntry>();

        public void AddEntry(string text) {
            var newEntry = Instantiate(_entryPrefab, _entryContainer);
            newEntry.SetText(text);
            _entries.Add(newEntry);
        }

        /// <summary>
        /// Destroying each entry and then emptying the list keeps the tracked entries in step with
        /// the spawned ones.
        /// </summary>
        public void Clear() {
            foreach (ListPopupEntry entry in _entries) {
                Destroy(entry.gameObject);
            }
			_entries.Clear();
        }
    }
}
