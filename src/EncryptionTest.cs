/*
 * Debug check on wake: saves a new Config carrying the application version, loads it back and logs
 * its version.
 */
using Teldator.Config;
using UnityEngine;

public class EncryptionTest : MonoBehaviour
{
    [SerializeField] private ConfigRepository repository;

    private void Awake()
    {
        repository.Save(new Config(Version.FromApplication()));
        var config = repository.Load();
        Debug.Log("Config Version " + config.ConfigVersion);
    }
}
