/*
 * Wraps the list of checksum entries so that Unity's JsonUtility can serialize it, and offers
 * lookups by identifier or by file path. Each lookup returns the first match, or null when there
 * is none. Nothing in this class blocks duplicate entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace Alvario.Modules.ChecksumChecker
{
  [Serializable]
  internal class Checksums
  {
    [SerializeField]
    private List<ChecksumEntry> entries;

    public Checksums()
    {
      entries = new List<ChecksumEntry>();
    }

    public Checksums(string json)
    {
      // FromJsonOverwrite fills the private list through its SerializeField attribute; the list is
      // not set here first, so its contents come from the JSON.
      JsonUtility.FromJsonOverwrite(json, this);
    }

    internal ChecksumEntry GetById(string id)
    {
      return entries.Where(e => e.Identifier == id).FirstOrDefault();
    }

    internal ChecksumEntry GetByUrl(string url)
    {
      // String entries have an empty FileUrl, so an empty url returns the first of them.
      return entries.Where(e => e.FileUrl == url).FirstOrDefault();
    }

    public void Add(ChecksumEntry entry)
    {
      entries.Add(entry);
    }

    public void Remove(ChecksumEntry entry)
    {
      // List.Remove uses ChecksumEntry.Equals, so it removes the first entry with the same
      // identifier.
      entries.Remove(entry);
    }

    internal bool Contains(ChecksumEntry entry)
    {
      return entries.Contains(entry);
    }

    internal bool Contains(string identifier)
    {
      return entries.Select(e => e.Identifier).Contains(identifier);
    }

    internal void Clear()
    {
      entries.Clear();
    }

    private class ChecksumsException : Exception
    {
      public ChecksumsException(string message) : base(message)
      {
      }
    }
  }
}
