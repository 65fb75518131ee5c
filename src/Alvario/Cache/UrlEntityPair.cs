/*
 * Pairs a URL key with its CacheEntity; Key and Obj come from the base.
 */
using System;
using Alvario.Various;

namespace Alvario.Cache
{
    [Serializable]
    public class UrlEntityPair : StringObjectPair<CacheEntity>
    {
    }
}
