/*
 * Loads the game config from the backend, caches it in a file repository, and picks which server
 * config version this build of the game can use. Load starts the process. When no cached file
 * exists or it is corrupt, the loader fetches the version list, keeps the active entries, orders
 * them highest first, takes the first one the app can run, and downloads it. When a cached config
 * exists, it asks whether that version is still active, then reloads only if the best active
 * version differs. isLoading is set only while load's download is in flight. Outcomes are reported
 * through the four events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teldator.Config;
using UnityEngine;
using Version = Teldator.Config.Version;

public class ConfigLoader : MonoBehaviour
{
    [SerializeField]
    private Teldator.Backend.Alvario.AlvarioBackend backend;

    [SerializeField]
    private ConfigRepository repository;

    private bool isLoading;

    public bool IsConfigLoaded { get; private set; }

    public event Action<Version> OnVersion;
    public event Action OnUpgradeNeeded;
    public event Action OnError;
    public event Action<Config> OnLoadFinished;

    /// <summary>
    /// The config is saved to the repository before IsConfigLoaded is set and success runs, so
    /// finishLoading can reread it from disk. A failed request clears isLoading and calls error,
    /// which leaves IsConfigLoaded false.
    /// </summary>
    private void load(Version version, Action<Config> success, Action error)
    {
        this.isLoading = true;

        this.IsConfigLoaded = false;
        this.backend.GetConfig(version.ToString(), result =>
        {
            var config = this.repository.SerializationService.Deserialize<Config>(result);
            this.repository.Save(config);

            this.isLoading = false;
            this.IsConfigLoaded = true;
            success?.Invoke(config);
        }, e =>
        {
            this.isLoading = false;
            error?.Invoke();
        });
    }

    private void loadNewActiveVersion()
    {
        Debug.Log("Load New Active Version");
        this.getVersionInfo(versionInfo =>
        {
            var activeVersions = this.createActiveVersionsList(versionInfo);
            // Null means createActiveVersionsList has already raised OnError, so nothing more is
            // done here.
            if (activeVersions == null)
            {
                return;
            }

            var activeVersion = this.chooseActiveVersion(activeVersions);
            this.loadConfig(activeVersion);
        });
    }

    private void loadConfig(Version activeVersion)
    {
        this.OnVersion?.Invoke(activeVersion);

        Debug.Log("Load Config Version " + activeVersion.ToString());
        // The app's own version is checked against the chosen config; a config that needs a newer
        // game is never downloaded.
        if (this.needsGameUpdate(Teldator.Config.Version.FromApplication(), activeVersion))
        {
            this.OnUpgradeNeeded?.Invoke();
            return;
        }

        this.load(activeVersion, _ => this.finishLoading(), () => this.OnError?.Invoke());
    }

    private List<Version> createActiveVersionsList(List<AlvarioMetaInfo> metaInfo)
    {
        var activeMetaInfo = metaInfo.Where(mi => mi.Active).ToList();
        // When no entry is active, OnError is raised and null is returned; every caller stops on
        // null.
        if (activeMetaInfo == null || activeMetaInfo.Count() == 0 || activeMetaInfo[0] == null)
        {
            this.OnError?.Invoke();
            return null;
        }
        var activeVersions = new List<Version>();
        activeMetaInfo.ForEach(mi => activeVersions.Add(Teldator.Config.Version.FromString(mi.Version)));
        return activeVersions;
    }

    private Version chooseActiveVersion(List<Version> versions)
    {
        Debug.Log("Active Versions");
        versions.ForEach(v => Debug.Log(v.ToString()));
        // Sorting with Version.Compare and then reversing puts the highest version first.
        versions.Sort(Teldator.Config.Version.Compare);
        versions.Reverse();
        Version highest = null;
        // The loop stops at the first version that needs no game update. If every version needs
        // one, the lowest version is kept. Example with app 1.2 and active versions 2.0, 1.3, 1.1:
        // 2.0 fails on major, 1.3 fails on minor, so 1.1 is chosen.
        foreach (var version in versions)
        {
            highest = version;
            if (!this.needsGameUpdate(Teldator.Config.Version.FromApplication(), version))
            {
                break;
            }
        }
        Debug.Log("Chose " + highest.ToString());
        return highest;
    }

    public void Load()
    {
        if (this.isLoading)
        {
            return;
        }

        if (!this.repository.HasFile)
        {
            Debug.Log("No Repository File - Load Fresh");
            this.loadNewActiveVersion();
            return;
        }

        var repoConfig = this.repository.Load();
        if (repoConfig == null || repoConfig.ConfigVersion == null)
        {
            Debug.Log("Corrupt Repository File - Load Fresh");
            this.loadNewActiveVersion();
            return;
        }

        // OnVersion fires with the cached version before the backend confirms it.
        this.OnVersion?.Invoke(repoConfig.ConfigVersion);
        this.getMetaInfo(repoConfig.ConfigVersion, (metaInfo) =>
        {
            // Missing or inactive meta info means the cached config is stale, so a fresh version
            // is chosen.
            if (metaInfo != null && metaInfo.Active)
            {
                Debug.Log("Config Is Active - Do Nothing");
                this.checkConfigUpdate(metaInfo);
            }
            else
            {
                Debug.Log("Config Is Not Active - Load Fresh");
                this.loadNewActiveVersion();
            }
        });
    }

    private void checkConfigUpdate(AlvarioMetaInfo info)
    {
        this.getVersionInfo(versionInfo =>
        {
            var currentVersion = Teldator.Config.Version.FromString(info.Version);

            var activeVersions = this.createActiveVersionsList(versionInfo);
            if (activeVersions == null)
            {
                return;
            }

            var activeVersion = this.chooseActiveVersion(activeVersions);

            // Any difference, higher or lower, goes through loadConfig, which may raise
            // OnUpgradeNeeded. Equal versions finish with the cached file.
            if (Teldator.Config.Version.Compare(currentVersion, activeVersion) != 0)
            {
                this.loadConfig(activeVersion);
                return;
            }

            this.finishLoading();
        });
    }

    /// <summary>
    /// On a request failure this logs and finishes loading with the cached config; the callback
    /// never fires.
    /// </summary>
    private void getMetaInfo(Version version, Action<AlvarioMetaInfo> metaInfo)
    {
        this.backend.GetMeta(version.ToString(), result =>
        {
            var info = this.repository.SerializationService.Deserialize<AlvarioMetaInfo>(result);
            metaInfo.Invoke(info);
        }, error =>
        {
            Debug.LogError("MetaInfo Error");
            this.finishLoading();
        });
    }

    private void getVersionInfo(Action<List<AlvarioMetaInfo>> versionInfo)
    {
        this.backend.GetVersions(result =>
        {
            var list = this.repository.SerializationService.Deserialize<List<AlvarioMetaInfo>>(result);
            versionInfo.Invoke(list);
        }, error =>
        {
            Debug.LogError("Version Error");
            // A failed version list request reports OnError, so no version callback runs.
            this.OnError?.Invoke();
        });
    }

    private void finishLoading()
    {
        // Stops every coroutine on the backend component before reporting completion.
        this.backend.StopAllCoroutines();
        this.IsConfigLoaded = true;
        // The config is read back from the repository, not taken from the download, so both the
        // fresh and the cached paths deliver the same thing.
        this.OnLoadFinished?.Invoke(this.repository.Load());
    }

    /// <summary>
    /// Only major and minor are compared; the third part is ignored. Game 1.4 against config 1.5
    /// gives true, game 2.0 against config 1.9 gives false, and game 1.4 against config 1.4.7 gives
    /// false.
    /// </summary>
    private bool needsGameUpdate(Teldator.Config.Version gameVersion, Teldator.Config.Version configVersion)
    {
        if (gameVersion.Major < configVersion.Major)
        {
            return true;
        }
        if (gameVersion.Major > configVersion.Major)
        {
            return false;
        }
        if (gameVersion.Minor < configVersion.Minor)
        {
            return true;
        }
        return false;
    }

    public void Upgrade()
    {
        this.backend.OpenMarket();
    }
}
