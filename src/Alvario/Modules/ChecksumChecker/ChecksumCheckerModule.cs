/*
 * Keeps a collection of named checksums, computes hex digests of files and strings, and checks
 * content against the stored values. AddHashForFile and AddHashForString reject duplicate
 * identifiers, hash through a shared cache of algorithm instances and store the result with its
 * algorithm name. The collection can be saved as JSON and restored with InitializeFromJson. The
 * Check methods find an entry by identifier or url, re-hash the given content with that entry's
 * algorithm and compare the two strings; a missing entry throws the nested exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;

using Alvario.Modules.Core;

namespace Alvario.Modules.ChecksumChecker
{
  public class ChecksumCheckerModule : IChecksumCheckerModule
  {
    /// <summary>
    /// Replaced as a whole by InitializeFromJson and serialized by JsonRepresentation.
    /// </summary>
    private Checksums checksums;
    /// <summary>
    /// Keyed by the exact name passed in, so each distinct name creates one instance that every
    /// later hash with that name reuses.
    /// </summary>
    private Dictionary<string, HashAlgorithm> algorithms = new Dictionary<string, HashAlgorithm>();

    public ChecksumCheckerModule()
    {
      checksums = new Checksums();
    }

    #region Properties
    public string JsonRepresentation
    {
      get { return JsonUtility.ToJson(checksums, true); }
    }
    #endregion

    #region IChecksumCheckerModule

    public void InitializeFromJson(string json)
    {
      // Null or empty input keeps the current set, which starts empty from the constructor.
      if (string.IsNullOrEmpty(json) == false)
      {
        checksums = new Checksums(json);
      }
    }

    #region Add Hash

    public void AddHashForFile(string identifier, string fileUrl, string algorithm)
    {
      // Throws before the file is read, so nothing is hashed or added.
      if (checksums.Contains(identifier)) { throw new ChecksumCheckerException("Entry '" + identifier + "' already exists!"); }

      string hash = CreateHashFromFile(fileUrl, algorithm);
      // Storing fileUrl lets GetChecksumByFile and CheckFile find this entry later by url.
      checksums.Add(new ChecksumEntry(identifier, fileUrl, hash, algorithm));
    }

    public void AddHashForString(string identifier, string content, string algorithm)
    {
      if (checksums.Contains(identifier)) { throw new ChecksumCheckerException("Entry '" + identifier + "' already exists!"); }

      string hash = CreateHashFromString(content, algorithm);
      // This entry has no url, so only lookups by identifier reach it.
      checksums.Add(new ChecksumEntry(identifier, hash, algorithm));
    }

    public void RemoveHash(string identifier)
    {
      if (checksums.Contains(identifier) == false) { throw new ChecksumCheckerException("Entry '" + identifier + "' doesn't exists!"); }

      ChecksumEntry entry = checksums.GetById(identifier);
      checksums.Remove(entry);
    }

    public void ClearHashes()
    {
      checksums.Clear();
    }

    #endregion

    #region Create Hash

    public string CreateHashFromFile(string filePath, string algorithm)
    {
      HashAlgorithm hashAlgorithm = GetAlgorithm(algorithm);
      // Reads through a 100000-byte buffer; the using block closes the file even if hashing
      // throws.
      using (var stream = new BufferedStream(File.OpenRead(filePath), 100000))
      {
        // BitConverter gives hyphen-separated uppercase pairs, e.g. bytes 0x0A,0xFF become
        // "0A-FF", then "0AFF".
        return BitConverter.ToString(hashAlgorithm.ComputeHash(stream)).Replace("-", string.Empty);
      }
    }

    public string CreateHashFromString(string strData, string algorithm)
    {
      HashAlgorithm hashAlgorithm = GetAlgorithm(algorithm);
      return BitConverter.ToString(hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(strData))).Replace("-", string.Empty);
    }

    #endregion

    #region Check Hash
    public string GetChecksumById(string id)
    {
      var entry = checksums.GetById(id);
      if(entry == null){ throw new ChecksumCheckerException("Unable to find a entry for identifier = " + id);}

      return entry.Checksum;
    }

    public string GetChecksumByFile(string url)
    {
      var entry = checksums.GetByUrl(url);
      if(entry == null){ throw new ChecksumCheckerException("Unable to find a entry for url = " + url);}

      return entry.Checksum;
    }

    public bool CheckString(string identifier, string contentToHash)
    {
      var entry = checksums.GetById(identifier);
      if(entry == null){ throw new ChecksumCheckerException("Unable to find a entry for identifier = " + identifier);}
      
      // Equals is ordinal and case-sensitive, so a stored lowercase hex string never matches the
      // uppercase hash.
      return entry.Checksum.Equals( CreateHashFromString(contentToHash, entry.Algorithm) );
    }

    public bool CheckFile(string fileUrl, string fileToCheck)
    {
      var entry = checksums.GetByUrl(fileUrl);
      if(entry == null){ throw new ChecksumCheckerException("Unable to find a entry for url = " + fileUrl);}
      
      // fileUrl only selects the stored entry; fileToCheck is the path actually hashed, and the
      // two may differ.
      return entry.Checksum.Equals( CreateHashFromFile(fileToCheck, entry.Algorithm) );
    }
    #endregion
    
    private HashAlgorithm GetAlgorithm(string algorithm)
    {
      // "SHA256" and "sha256" become two separate cache entries.
      if (algorithms.ContainsKey(algorithm) == false) { algorithms.Add(algorithm, HashAlgorithm.Create(algorithm)); }

      return algorithms[algorithm];
    }
    #endregion

    #region IModule
    public void OnRegister()
    {
    }

    public void OnGameInitialized()
    {
    }

    public void Dispose()
    {
      // After clearing, the next hash call creates a new instance.
      algorithms.Clear();
    }
    #endregion

    #region Exception
    private class ChecksumCheckerException : Exception
    {
      public ChecksumCheckerException(string message) : base(message)
      {
      }
    }
    #endregion
  }
}
