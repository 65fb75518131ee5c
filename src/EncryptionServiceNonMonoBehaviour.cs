/*
 * Encrypts text under a passphrase and decrypts it back. Encrypt draws a fresh random salt and IV
 * and derives a 32-byte key from the passphrase and salt with PBKDF2 at 1000 iterations. It
 * encrypts the UTF-8 bytes with Rijndael in CBC mode with PKCS7 padding and returns Base64 of the
 * salt, the IV and the ciphertext, joined in that order. Decrypt splits the decoded bytes at the
 * same 32-byte offsets and derives the key again, so the passphrase is the only thing both sides
 * must share besides this layout and the two constants.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using Teldator.Encryption;

/// <summary>
/// EncryptionService without the MonoBehaviour base, for plain services: the same Base64 text of
/// salt, IV and ciphertext, so either one decrypts what the other wrote.
/// </summary>
public class EncryptionServiceNonMonoBehaviour
{
    /// <summary>
    /// This is in bits and serves as both the key size and the block size; Keysize / 8 = 32 is the
    /// byte length of the key, the salt and the IV alike, and Decrypt splits at these offsets.
    /// </summary>
    private const int Keysize = 256;
    /// <summary>
    /// Every derived key depends on this count, so text written under another count no longer
    /// decrypts.
    /// </summary>
    private const int DerivationIterations = 1000;

    public string Encrypt(string plainText, string passPhrase)
    {
        // The salt and IV are new on each call, so the same text and passphrase give a different
        // result every time.
        var saltStringBytes = Generate256BitsOfRandomEntropy();
        var ivStringBytes = Generate256BitsOfRandomEntropy();
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        using (var password = new Rfc2898DeriveBytesDisposable(passPhrase, saltStringBytes, DerivationIterations))
        {
            var keyBytes = password.GetBytes(Keysize / 8);
            using (var symmetricKey = new RijndaelManaged())
            {
                // With a 256-bit block the IV must be 32 bytes, which is the length the random IV
                // has.
                symmetricKey.BlockSize = Keysize;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes))
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                        {
                            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                            // This writes the final padded block; without it the last block would
                            // be missing when memoryStream is read below.
                            cryptoStream.FlushFinalBlock();
                            // The layout is 32 bytes of salt, 32 bytes of IV, then the ciphertext.
                            // A 10-byte text pads to one 32-byte block, giving 96 bytes and 128
                            // Base64 characters; an empty text still gives one full padding block.
                            var cipherTextBytes = saltStringBytes
                                .Concat(ivStringBytes)
                                .ToArray()
                                .Concat(memoryStream.ToArray())
                                .ToArray();
                            memoryStream.Close();
                            cryptoStream.Close();
                            return Convert.ToBase64String(cipherTextBytes);
                        }
                    }
                }
            }
        }
    }

    public string Decrypt(string cipherText, string passPhrase)
    {
        // Text that is not valid Base64 throws FormatException here.
        var cipherTextBytesWithSaltAndIv = Convert.FromBase64String(cipherText);
        var saltStringBytes = cipherTextBytesWithSaltAndIv.Take(Keysize / 8).ToArray();
        var ivStringBytes = cipherTextBytesWithSaltAndIv.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
        // Everything after the first 64 bytes (salt plus IV) is ciphertext.
        var cipherTextBytes = cipherTextBytesWithSaltAndIv.Skip((Keysize / 8) * 2).Take(cipherTextBytesWithSaltAndIv.Length - ((Keysize / 8) * 2)).ToArray();
        using (var password = new Rfc2898DeriveBytesDisposable(passPhrase, saltStringBytes, DerivationIterations))
        {
            var keyBytes = password.GetBytes(Keysize / 8);
            using (var symmetricKey = new RijndaelManaged())
            {
                symmetricKey.BlockSize = Keysize;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
                {
                    using (var memoryStream = new System.IO.MemoryStream(cipherTextBytes))
                    {
                        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            // The plaintext is never longer than the ciphertext, so a buffer of
                            // that length holds it, and decryptedByteCount excludes the room left
                            // by the stripped padding.
                            var plainTextBytes = new byte[cipherTextBytes.Length];
                            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                            memoryStream.Close();
                            cryptoStream.Close();
                            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// These 32 bytes from the cryptographic random generator serve as both the salt and the IV.
    /// </summary>
    private static byte[] Generate256BitsOfRandomEntropy()
    {
        var randomBytes = new byte[32];
        using (var rngCsp = new RNGCryptoServiceProvider())
        {
            rngCsp.GetBytes(randomBytes);
        }
        return randomBytes;
    }
}
