using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a text (its UTF-8 bytes): as lower-case hex for request signatures, or as a number for
/// ids derived from a text such as the device id.
/// </summary>
public static class MD5Hash
{
    public static string GenerateString(string input)
    {
        var builder = new StringBuilder();
        foreach (var b in compute(input))
        {
            builder.Append(b.ToString("x2"));
        }
        return builder.ToString();
    }

    /// <summary>
    /// The first four bytes of the hash, little-endian; the same text always gives the same number,
    /// which may be negative.
    /// </summary>
    public static int GenerateInt(string input)
    {
        return BitConverter.ToInt32(compute(input), 0);
    }

    private static byte[] compute(string input)
    {
        using (var md5 = MD5.Create())
        {
            return md5.ComputeHash(Encoding.UTF8.GetBytes(input));
        }
    }
}
