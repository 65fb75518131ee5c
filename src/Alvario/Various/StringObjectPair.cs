using System;
using UnityEngine;

namespace Alvario.Various
{
    /// <summary>
    /// A value stored under a string key, in a form Unity's serializer keeps (dictionaries it does
    /// not).
    /// </summary>
    [Serializable]
    public class StringObjectPair<T>
    {
        [SerializeField]
        public string Key;
        [SerializeField]
        public T Obj;
    }
}
