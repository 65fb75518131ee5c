/*
 * Serializable pair of strings used as a key; with default struct equality, pairs holding equal
 * strings in the same order compare equal, while swapped order does not.
 */
using System;
using UnityEngine;

namespace ElleLin
{
	[Serializable]
	public struct StringPair
	{
		[SerializeField] private string _firstString;
		[SerializeField] private string _secondString;

		public StringPair(string first, string second)
		{
			_firstString = first;
			_secondString = second;
		}

		public string FirstString => _firstString;
		public string SecondString => _secondString;
	}
}
