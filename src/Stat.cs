/*
 * The untyped base lets one dictionary hold stats of any type, while Stat<T> carries the
 * serialized value.
 */
using System;
using UnityEngine;

[Serializable]
public class Stat
{
}

[Serializable]
public class Stat<T> : Stat
{
    [field: SerializeField]
    public T Value { get; set; }
}
