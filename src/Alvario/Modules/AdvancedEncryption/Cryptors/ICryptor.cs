using System;

namespace Alvario.Modules.AdvancedEncryption.Cryptors
{
	/// <summary>
	/// Interface voor encryptors van het AdvancedEncryption package.
	/// </summary>
	public interface ICryptor
	{
		/// <summary>
		/// Decrypteert data met een gegeven wachtwoord.
		/// </summary>
		byte[] Decrypt(byte[] bytesToBeDecrypted, byte[] passwordBytes);
		/// <summary>
		/// Encrypteert data met een gegeven wachtwoord.
		/// </summary>
		byte[] Encrypt(byte[] bytesToBeEncrypted, byte[] passwordBytes);

		/// <summary>
		/// Decrypts a base64 encoded string with a given password.
		/// </summary>
		/// <param name="text">Base64 string input.</param>
		/// <param name="password">The used password for the decryption.</param>
		/// <param name="decompressText">If set to true the decoded text will be decompressed.</param>
		/// <returns>Returns the base64 encoded string as the decrypted string.</returns>
		string DecryptString(string text, string password, bool decompressText = true);

		/// <summary>
		/// Encrypts a given string with the given password into base64 encoded string.
		/// </summary>
		/// <param name="text">String that will be encrypted.</param>
		/// <param name="password">Password used for encrypting.</param>
		/// <param name="compressText">If set to true, the given text will be compressed.</param>
		/// <returns>Returns an base64 encoded encrypted string.</returns>
		string EncryptString(string text, string password, bool compressText = true);

		/// <summary>
		/// Encrypts a file through the given filepath and returns it
		/// as byte-array.
		/// </summary>
		/// <param name="filePath">File path to file.</param>
		/// <param name="password">Password used for encrypting.</param>
		/// <returns>Returns encrypted byte array</returns>
		byte[] EncryptFile(string filePath, string password);

		/// <summary>
		/// Decrypts a file through the given filepath and returns it
		/// as a byte array.
		/// </summary>
		/// <param name="filePath">File path to file.</param>
		/// <param name="password">Password used for decrypting.</param>
		/// <returns>Returns decrypted byte array.</returns>
		byte[] DecryptFile(string filePath, string password);
	}
}
