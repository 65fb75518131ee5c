/*
 * A three-part version number, serialized for JSON and Unity, with parsing from dotted text, value
 * equality and ordering.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Teldator.Config
{
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class Version
	{
		[JsonProperty]
		[SerializeField]
		private int major;

		[JsonProperty]
		[SerializeField]
		private int minor;

		[JsonProperty]
		[SerializeField]
		private int increment;

		public int Major => major;

		public int Minor => minor;

		public int Increment => increment;

		public Version(int major, int minor, int increment)
		{
			this.major = major;
			this.minor = minor;
			this.increment = increment;
		}

		public static Version FromString(string s)
		{
			// Example: "0.1.15" gives 0, 1 and 15. Fewer than three parts, or non-numeric parts,
			// throw; parts after the third are ignored.
			string[] array = s.Split('.');
			int major = int.Parse(array[0]);
			int minor = int.Parse(array[1]);
			int increment = int.Parse(array[2]);
			return new Version(major, minor, increment);
		}

		public static Version FromApplication()
		{
			return FromString(Application.version);
		}

		public override string ToString()
		{
			return $"{major}.{minor}.{increment}";
		}

		/// <summary>
		/// Equal only when all three numbers match; GetHashCode mixes the same three fields, so
		/// equal versions hash alike.
		/// </summary>
		public override bool Equals(object obj)
		{
			Version version = obj as Version;
			if (version != null && major == version.major && minor == version.minor)
			{
				return increment == version.increment;
			}
			return false;
		}

		public override int GetHashCode()
		{
			int num = 352297246;
			num = num * -1521134295 + major.GetHashCode();
			num = num * -1521134295 + minor.GetHashCode();
			return num * -1521134295 + increment.GetHashCode();
		}

		/// <summary>
		/// Orders by major, then minor, then increment, and returns -1, 0 or 1. Example: 1.2.9
		/// against 1.3.0 gives -1 because minor 2 is lower, whatever the increment.
		/// </summary>
		public static int Compare(Version versionOne, Version versionTwo)
		{
			if (versionOne.Major == versionTwo.Major && versionOne.Minor == versionTwo.Minor && versionOne.Increment == versionTwo.Increment)
			{
				return 0;
			}
			if (versionOne.Major > versionTwo.Major || (versionOne.Major == versionTwo.Major && versionOne.Minor > versionTwo.Minor) || (versionOne.Major == versionTwo.Major && versionOne.Minor == versionTwo.Minor && versionOne.Increment > versionTwo.Increment))
			{
				return 1;
			}
			return -1;
		}
	}
}
