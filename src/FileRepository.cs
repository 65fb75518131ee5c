/*
 * Stores one value of type T as a text file under Application.persistentDataPath, using
 * SerializationService and EncryptionService components that are looked up lazily on the same
 * GameObject. Save serializes the value to JSON, encrypts it when useEncryption is on and an
 * EncryptionService exists, and then overwrites the file. Load reverses that path, checking at
 * each step for the file, the serializer and non-empty text, and throwing FileNotFoundException or
 * IOException when a check fails. Load, Save and FilePath are virtual, so subclasses can change
 * where and how the data is stored.
 */
using System.IO;
using UnityEngine;
using Teldator.Encryption;

/// <summary>
/// Unity adds both components when this one is added, so the lazy GetComponent lookups below
/// normally find them.
/// </summary>
[RequireComponent(typeof(SerializationService)), RequireComponent(typeof(EncryptionService))]
public class FileRepository<T> : MonoBehaviour
{
    private SerializationService serializationService;
    private EncryptionService encryptionService;

    [SerializeField] private string fileName = "file.json";
    /// <summary>
    /// Load decrypts only under the same condition under which Save encrypts, so both calls must
    /// see the same setting for a file to round-trip.
    /// </summary>
    [SerializeField] private bool useEncryption = true;

    public string FileName
    {
        get { return fileName; }
    }
    public bool HasFile
    {
        get { return File.Exists(FilePath); }
    }

    public virtual string FilePath
    {
        get { return Application.persistentDataPath + Path.DirectorySeparatorChar + FileName; }
    }

    public SerializationService SerializationService
    {
        get
        {
            if (serializationService == null)
            {
                serializationService = GetComponent<SerializationService>();
            }

            return serializationService;
        }
    }
    public EncryptionService EncryptionService
    {
        get
        {
            if (encryptionService == null)
            {
                encryptionService = GetComponent<EncryptionService>();
            }

            return encryptionService;
        }
    }

    public virtual T Load()
    {
        if (!HasFile)
            throw new FileNotFoundException(GetType() + " - No File At " + FilePath);

        if (SerializationService == null)
            throw new IOException(GetType() + " - No Serializer");

        string json = File.ReadAllText(FilePath);

        if (json == null || json.Length == 0)
            throw new IOException(GetType() + " - Encrypted Data Length 0");

        if (useEncryption && EncryptionService != null)
        {
            json = EncryptionService.Decrypt(json, FileName);

            if (json == null || json.Length == 0)
                throw new IOException(GetType() + " - Decrypted Data Length 0");
        }

        return SerializationService.Deserialize<T>(json);
    }
    public virtual void Save(T data)
    {
        if (data == null)
            throw new IOException(GetType() + " - No Data");

        if (SerializationService == null)
            throw new IOException(GetType() + " - No Serializer");

        string encryptedJson = SerializationService.Serialize(data);

        if (useEncryption && EncryptionService != null)
        {
            encryptedJson = EncryptionService.Encrypt(encryptedJson, FileName);
        }

        File.WriteAllText(FilePath, encryptedJson);
    }
}
