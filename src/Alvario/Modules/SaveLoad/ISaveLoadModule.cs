using Alvario.Modules.AdvancedEncryption;
using Alvario.Modules.ChecksumChecker;
using Alvario.Modules.Core;

namespace Alvario.Modules.SaveLoad
{
	/// <inheritdoc cref="IModule" />
	public interface ISaveLoadModule : IModule
	{
		/// <summary>
		/// True once UseEncryption has supplied an encryption module to the save system.
		/// </summary>
		bool UsesEncryption { get; }
		/// <summary>
		/// True once UseKeyHashing has supplied a checksum checker to the save system.
		/// </summary>
		bool UsesKeyHashing { get; }
		/// <summary>
		/// Gives the save system an encryption module to use. Its Password property supplies the
		/// default password when none is passed.
		/// </summary>
		void UseEncryption(IAdvancedEncryptionModule encryption);
		/// <summary>
		/// Gives the save system a checksum checker used to hash keys. Its Create methods can hash
		/// keys without storing anything.
		/// </summary>
		void UseKeyHashing(IChecksumCheckerModule checker);

		/// <summary>
		/// Saves and adds a value to an existing key or a new one.
		/// </summary>
		/// <typeparam name="T">Generic type.</typeparam>
		/// <param name="key">The key of the pair.</param>
		/// <param name="value">The value of the pair.</param>
		void Set<T>(string key, T value);
		/// <summary>
		/// Fetches a value through a key.
		/// </summary>
		/// <typeparam name="T">Generic type.</typeparam>
		/// <param name="key">Key to fetch value.</param>
		T Get<T>(string key);
		/// <summary>
		/// Fetches a value through a key with a fallback value if the key wasn't found.
		/// </summary>
		/// <typeparam name="T">Generic Type.</typeparam>
		/// <param name="key">Key to fetch value.</param>
		/// <param name="fallback">Value if fetching the value has failed.</param>
		T Get<T>(string key, T fallback);
		/// <summary>
		/// Clears/removes all previously saved values, excluding paramter initial values.
		/// </summary>
		void Clear();

		/// <summary>
		/// Saves all values to hard memory.
		/// </summary>
		void Save();
		/// <summary>
		///  Loads all previously saved values to memory.
		/// </summary>
		void Load();
	}
}
