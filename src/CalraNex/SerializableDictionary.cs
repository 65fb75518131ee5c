using System;
using UnityEngine;
using System.Collections.Generic;

namespace CalraNex
{
    /// <summary>
    /// Base class for serializable dictionaries.
    /// </summary>
    /// <typeparam name="K">The key type.</typeparam>
    /// <typeparam name="V">The type of the value.</typeparam>
    public abstract class SerializableDictionary<K, V> : ISerializationCallbackReceiver
    {
        [SerializeField]
        private K[] keys;

        [SerializeField]
        private V[] values;

        /// <summary>
        /// The runtime dictionary holding all entries.
        /// </summary>
        public Dictionary<K, V> dictionary;

        /// <summary>
        /// Creates and initializes a <see cref="SerializableDictionary{K,V}"/> instance.
        /// </summary>
        /// <typeparam name="T">The Type which shall derive from <see cref="SerializableDictionary{K,V}"/>.</typeparam>
        /// <returns>A new instance of <see cref="SerializableDictionary{K,V}"/>.</returns>
        public static T New<T>() where T : SerializableDictionary<K, V>, new()
        {
            // The parameterless constructor leaves dictionary null. New<T> gives a usable empty
            // instance before any deserialization.
            T serializableDictionary = new T();

            serializableDictionary.dictionary = new Dictionary<K, V>();

            return serializableDictionary;
        }

        /// <summary>
        /// Deserializes this object by initializing <see cref="dictionary"/> with <see cref="keys"/> and <see cref="values"/>.
        /// </summary>
        public void OnAfterDeserialize()
        {
            // keys and values are parallel arrays; values must be at least as long as keys.
            int keyCount = keys.Length;

            dictionary = new Dictionary<K, V>(keyCount);

            for (int i = 0; i < keyCount; i++)
            {
                // Uses indexer assignment, so a duplicated key keeps its last value instead of
                // throwing.
                dictionary[keys[i]] = values[i];
            }

            // This stops the duplication of data between the
            // editor where these are used, and the run-time build.
            keys = null;

            values = null;
        }

        /// <summary>
        /// Serializes this object by initializing <see cref="keys"/>/<see cref="values"/> with <see cref="dictionary"/>.
        /// </summary>
        public void OnBeforeSerialize()
        {
            // Both arrays are rebuilt from dictionary on each serialize, in enumeration order, so
            // each key and its value share an index.
            int entryCount = dictionary.Count;

            keys = new K[entryCount];

            values = new V[entryCount];

            int i = 0;

            foreach (KeyValuePair<K, V> entry in dictionary)
            {
                keys[i] = entry.Key;

                values[i] = entry.Value;

                i++;
            }
        }
    }
}
