/*
 * Abstract base that fills a PopupListViewModel at Start with the strings supplied by
 * getEntryTexts. Subclasses can call setupList again to rebuild the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace ElleLin
{
    public abstract class ListPopupViewModel : DoozyUIPopupViewModel
    {
        protected abstract List<string> getEntryTexts();

        [Inject]
        private void Construct()
        {
        }
        protected override void Start()
        {
            base.Start();
            setupList();
        }
        protected void setupList()
        {
            // Clearing before adding lets setupList run repeatedly without duplicating entries.
            _list.Clear();
            foreach (var entry in getEntryTexts())
            {
                this._list.AddEntry(entry);
            }
        }

        [SerializeField] private PopupListViewModel _list;
    }
    
}
