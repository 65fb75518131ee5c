using Alvario.Modules.Core;

namespace Alvario.Modules.AdvancedEncryption
{
	/// <inheritdoc cref="IModule" />
	public interface IAdvancedEncryptionModule : IModule
	{
		/// <summary>
		/// Variabele to store last used password.
		/// </summary>
		string Password { get; set; }

		/// <summary>
		/// Encrypts a string through the given password.
		/// </summary>
		/// <param name="text">String to encrypt.</param>
		/// <param name="password">Password used for encrypting.</param>
		/// <param name="compressText">Sets if the given string should be compressed first.</param>
		/// <returns>Returns an encrypted base64 encoded string.</returns>
		string EncryptString(string text, string password = "", bool compressText = false);
		/// <summary>
		/// Decrypts a base64 encoded string with a given password.
		/// </summary>
		/// <param name="text">Base64 string input.</param>
		/// <param name="password">The used password for the decryption.</param>
		/// <param name="decompressText">If set to true the decoded text will be decompressed.</param>
		/// <returns>Returns the base64 encoded string as the decrypted string.</returns>
		string DecryptString(string text, string password = "", bool decompressText = false);

		/// <summary>
		/// Encrypts a byte array with a given password.
		/// </summary>
		/// <param name="data">Byte array that will be encrypted.</param>
		/// <param name="password">The used password.</param>
		/// <returns>Return an encrypted byte array.</returns>
		byte[] Encrypt(byte[] data, string password = "");

		/// <summary>
		/// Decrypts a byte array with a given password.
		/// </summary>
		/// <param name="data">Encrypted byte array.</param>
		/// <param name="password">The used password.</param>
		/// <returns>Returns the descrypted byte array.</returns>
		byte[] Decrypt(byte[] data, string password = "");

		/// <summary>
		/// Encrypts a file through the given filepath.
		/// </summary>
		/// <remarks>
		/// If no password is given, the last used password in
		/// EncryptString or DecryptString will be used.
		/// </remarks>
		/// <param name="filePath">File path to file.</param>
		/// <param name="password">Password used for encrypting.</param>
		/// <returns>Returns encrypted byte array</returns>
		byte[] EncryptFile(string filePath, string password);

		/// <summary>
		/// Decrypts a file through the given filepath.
		/// </summary>
		/// <remarks>
		/// If no password is given, the last used password in
		/// EncryptString or DecryptString will be used.
		/// </remarks>
		/// <param name="filePath">File path to file.</param>
		/// <param name="password">Password used for decrypting.</param>
		/// <returns>Returns decrypted byte array.</returns>
		byte[] DecryptFile(string filePath, string password);
	}
}
