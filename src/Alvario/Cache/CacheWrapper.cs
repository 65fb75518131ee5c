/*
 * JSON-serializable list of URL-to-entry pairs that AbstractCache saves as its cache config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.Cache
{
    [Serializable]
    public class CacheWrapper
    {
        [SerializeField]
        public List<UrlEntityPair> CachedFiles = new List<UrlEntityPair>();
    }
}
