/*
 * Groups items into one list per key, creating a key's list on its first add. OnItemAdded and
 * OnItemRemoved receive the item alone, not the key it was filed under.
 */
namespace ElleLin
{
    using CalraNex;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;


    [Serializable]
    public class DictionaryListContainer<S, T>
    {
        public event Action<T> OnItemAdded;
        public event Action<T> OnItemRemoved;

        [SerializeField]
        private Dictionary<S, List<T>> _items = new Dictionary<S, List<T>>();

        /// <summary>
        /// Duplicates are allowed: the same item can appear twice in one list or under several
        /// keys, and each add raises OnItemAdded.
        /// </summary>
        public void AddItem(S key, T data)
        {
            List<T> list;
            if(!_items.TryGetValue(key, out list)) {
                list = new List<T>();
                _items[key] = list;
            }
            list.Add(data);
            if (OnItemAdded != null)
                OnItemAdded(data);
        }

        /// <summary>
        /// Removes the first equal item from that key's list. A list left empty stays in the
        /// dictionary, so GetAllItems can return empty lists. A removal that fails only logs and
        /// raises no event.
        /// </summary>
        public void RemoveItem(S key, T data)
        {
            List<T> items;
            if (!_items.TryGetValue(key, out items)) {
                DevDebug.Log(string.Format("There are now powerups for target value {0}", key.ToString()));
                return;
            }

            if (!items.Remove(data)) {
                DevDebug.Log(string.Format("The popup list of target value {0} does not contain {1}", key.ToString(), data.ToString()));
                return;
            }

            if (OnItemRemoved != null)
                OnItemRemoved(data);
        }

        /// <summary>
        /// Returns the stored list itself, so edits made to it bypass both events. An unknown key
        /// gets a new empty list that is never stored.
        /// </summary>
        public List<T> GetItemsOf(S key)
        {
            List<T> items;
            _items.TryGetValue(key, out items);
            if (items == null)
                items = new List<T>();
            return items;
        }

        /// <summary>
        /// The array is new, but its elements are the same list objects the container holds.
        /// </summary>
        public List<T>[] GetAllItems()
        {
            return _items.Values.ToArray();
        }
    }
}
