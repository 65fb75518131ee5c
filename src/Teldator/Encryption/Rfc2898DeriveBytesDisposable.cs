using System.Security.Cryptography;

namespace Teldator.Encryption
{
    /// <summary>
    /// Password-based key derivation (PBKDF2) that can stand in a using block.
    /// </summary>
    public class Rfc2898DeriveBytesDisposable : Rfc2898DeriveBytes
    {
        public Rfc2898DeriveBytesDisposable(string password, byte[] salt, int iterations)
            : base(password, salt, iterations)
        {
        }
    }
}
