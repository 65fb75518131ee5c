using Alvario.Modules.Core;

namespace Alvario.Modules.ChecksumChecker
{
	/// <inheritdoc cref="IModule" />
	public interface IChecksumCheckerModule : IModule
	{
		/// <summary>
		/// Creates a serialized string to json which represents the hashes.
		/// </summary>
		string JsonRepresentation { get;}

		/// <summary>
		/// Initializes itself from the given json.
		/// </summary>
		/// <param name="json">Json which represents checker values.</param>
		void InitializeFromJson(string json);
		/// <summary>
		/// Returns the results of specific file/string hash check through id.
		/// </summary>
		/// <param name="id">Unique string identifier which represents specific check.</param>
		/// <returns>Returns specific check results.</returns>
		string GetChecksumById(string id);
		/// <summary>
		/// Returns the checksum of a file through url.
		/// </summary>
		/// <param name="url">File path to file.</param>
		/// <returns>Returns checksum of specific file.</returns>
		string GetChecksumByFile(string url);

		/// <summary>
		/// Adds a hash value for a file; can be used for checking later.
		/// </summary>
		/// <param name="identifier">Unique string identifier which represents specific check.</param>
		/// <param name="fileUrl">Url to file.</param>
		/// <param name="algorithm">String enum of hash algorithms.</param>
		void AddHashForFile(string identifier, string fileUrl, string algorithm);
		/// <summary>
		/// Initialize a hash value for a string instance; can be used for checking later.
		/// </summary>
		/// <param name="identifier">Unique string identifier which represents specific check.</param>
		/// <param name="content">String content.</param>
		/// <param name="algorithm">String enum of hash algorithms.</param>
		void AddHashForString(string identifier, string content, string algorithm);
		/// <summary>
		/// Removes an instance of a hash.
		/// </summary>
		/// <param name="identifier">Unique string identifier of previously initialized checksum instance.</param>
		void RemoveHash(string identifier);
		/// <summary>
		/// Removes all unchecked hashes from the checker.
		/// </summary>
		void ClearHashes();

		/// <summary>
		/// Returns whether hashing the given content matches the hash stored under the identifier.
		/// The identifier must have been added first with AddHashForString.
		/// </summary>
		bool CheckString(string identifier, string contentToHash);
		/// <summary>
		/// Returns whether the file at fileToCheck matches the hash registered for fileUrl. The
		/// first argument is a url, not an identifier, unlike CheckString.
		/// </summary>
		bool CheckFile(string fileUrl, string fileToCheck);

		/// <summary>
		/// Hashes the file at the given path with the named algorithm and returns the hash as a
		/// string. Nothing is stored in the checker.
		/// </summary>
		string CreateHashFromFile(string filePath, string algorithm);
		/// <summary>
		/// Hashes the given string with the named algorithm and returns the result as a string. It
		/// does not register the hash under any identifier.
		/// </summary>
		string CreateHashFromString(string toHash, string algorithm);
	}
}
