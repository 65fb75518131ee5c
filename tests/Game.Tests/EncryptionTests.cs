/*
 * Checks EncryptionService: the same text encrypted twice gives different ciphertexts, the right
 * passphrase restores it, and a wrong one either throws CryptographicException (counted as null)
 * or yields different text.
 */
using System.Security.Cryptography;
using Teldator.Encryption;
using Xunit;

namespace Game.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void ConfigFileEncryptionRoundTripsOnlyWithItsPassphrase()
        {
            var service = new EncryptionService();
            var cipher = service.Encrypt("{\"version\":\"1.0.0\"}", "passphrase");

            Assert.NotEqual(cipher, service.Encrypt("{\"version\":\"1.0.0\"}", "passphrase"));
            Assert.Equal("{\"version\":\"1.0.0\"}", service.Decrypt(cipher, "passphrase"));
            string other;
            try { other = service.Decrypt(cipher, "another"); }
            catch (CryptographicException) { other = null; }
            Assert.NotEqual("{\"version\":\"1.0.0\"}", other);
        }
    }
}
