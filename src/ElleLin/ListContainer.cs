/*
 * Wraps a list and raises OnItemAdded and OnItemRemoved as items are added and removed. A removal
 * that finds nothing only logs.
 */
namespace ElleLin
{
    using CalraNex;
    using System;
    using System.Collections.Generic;
    using UnityEngine;


    [Serializable]
    public class ListContainer<T>
    {
        public event Action<T> OnItemAdded;
        public event Action<T> OnItemRemoved;

        [SerializeField]
        private List<T> _items = new List<T>();        

        public void AddItem(T item)
        {
            _items.Add(item);
            if (OnItemAdded != null)
                OnItemAdded(item);
        }

        /// <summary>
        /// List.Remove drops only the first equal item, so an item added twice needs two calls to
        /// be gone.
        /// </summary>
        public void RemoveItem( T item )
        {
            if (!_items.Remove(item)) {
                DevDebug.Log(string.Format("The item list does not contain {0}", item.ToString()));
                return;
            }
            if (OnItemRemoved != null)
                OnItemRemoved(item);
        }

        /// <summary>
        /// Returns a copy; changing the array leaves the container untouched.
        /// </summary>
        public T[] GetAllItems()
        {
            return _items.ToArray();
        }
    }
}
