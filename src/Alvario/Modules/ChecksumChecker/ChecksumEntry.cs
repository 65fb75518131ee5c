/*
 * One serializable checksum record holding an identifier, a hex digest, the algorithm name and,
 * for file hashes, the path. Equality compares identifiers only, so an entry also equals a plain
 * string holding its identifier.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.ChecksumChecker
{
  [Serializable]
  internal class ChecksumEntry
  {
    [SerializeField]
    public string Identifier;
    [SerializeField]
    public string Checksum;
    [SerializeField]
    public string FileUrl; //Empty for String Hashing
    [SerializeField]
    public string Algorithm;

    public ChecksumEntry(string identifier, string checksum, string algorithm)
    {
      Identifier = identifier;
      Checksum = checksum;
      Algorithm = algorithm;
      FileUrl = string.Empty;
    }

    public ChecksumEntry(string identifier, string fileUrl, string checksum, string algorithm)
    {
      Identifier = identifier;
      Checksum = checksum;
      Algorithm = algorithm;
      FileUrl = fileUrl;
    }

    public override bool Equals(object obj)
    {
      if(obj != null && obj is ChecksumEntry) {
        // Two entries with the same Identifier are equal even if their checksum or algorithm
        // differs.
        return ((ChecksumEntry) obj).Identifier.Equals(Identifier);
      }

      if(obj != null && obj is string) {
        return ((string)obj).Equals(Identifier);
      }


      // Any other object falls back to reference equality.
      return base.Equals(obj);
    }
  }
}
