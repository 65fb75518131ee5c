/*
 * Serializable wrapper around a string array; Get returns the stored array itself, not a copy.
 */
using System;
using UnityEngine;

[Serializable]
public class StringCollection
{
	[SerializeField] private string[] _locations;

	public StringCollection(string[] locations)
	{
		_locations = locations;
	}

	public string[] Get()
	{
		return _locations;
	}
}
