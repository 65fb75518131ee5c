/*
 * Exposes one lazily created, process-wide instance of each of six .NET hash algorithms through
 * static getters. Each getter builds its instance on first access and returns that same object on
 * every later access, so all callers share it.
 */
using System.Security.Cryptography;

namespace Alvario.Modules.ChecksumChecker
{
  public static class HashAlgorithms
  {
    /// <summary>
    /// Each field stays null until its property is first read; nothing here resets or disposes it.
    /// </summary>
    private static HashAlgorithm md5;
    private static HashAlgorithm sha1;
    private static HashAlgorithm sha256;
    private static HashAlgorithm sha384;
    private static HashAlgorithm sha512;

    private static HashAlgorithm ripemd160;

    public static HashAlgorithm MD5
    {
      get
      {
        if (md5 == null)
        {
          // MD5 is built from the CryptoServiceProvider class, while the other five getters build
          // managed classes.
          md5 = new MD5CryptoServiceProvider();
        }

        return md5;
      }
    }

    public static HashAlgorithm SHA1
    {
      get
      {
        if (sha1 == null)
        {
          sha1 = new SHA1Managed();
        }

        return sha1;
      }
    }

    public static HashAlgorithm SHA256
     {
      get
      {
        if (sha256 == null)
        {
          sha256 = new SHA256Managed();
        }

        return sha256;
      }
    }

    public static HashAlgorithm SHA384
    {
      get
      {
        if (sha384 == null)
        {
          sha384 = new SHA384Managed();
        }

        return sha384;
      }
    }

    public static HashAlgorithm SHA512
    {
       get
      {
        if (sha512 == null)
        {
          sha512 = new SHA512Managed();
        }

        return sha512;
      }
    }

    public static HashAlgorithm RIPEMD160
    {
      get
      {
        if (ripemd160 == null)
        {
          // RIPEMD-160 produces a 160-bit digest, the same length as SHA-1.
          ripemd160 = new RIPEMD160Managed();
        }

        return ripemd160;
      }
    }
  }
}
