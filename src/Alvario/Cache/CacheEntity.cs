/*
 * Serializable record for one cached file: its URL, local path, SHA-256 hex hash and optional
 * expiry string.
 */
using System;
using UnityEngine;

namespace Alvario.Cache
{
    [Serializable]
    public class CacheEntity
    {
        [SerializeField]
        public string ExpireDate;
        [SerializeField]
        public string Hash;
        [SerializeField]
        public string Url;
        [SerializeField]
        public string PathToFile;
    }
}
