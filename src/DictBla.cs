/*
 * Wraps a private string dictionary, seeded with one entry, that Json.NET writes through its
 * opt-in JsonProperty and reads back through a get-only indexer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public class DictBla
{
    [SerializeField][JsonProperty] private Dictionary<string, string> dict;

    public DictBla()
    {
        dict = new Dictionary<string, string> { { "hello", "world" } };
    }

    public string this[string index] 
    {
        get { return dict[index]; }
    }
}
