using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using ZentaRa.Client;
using ZentaRa.ConnectionManager;
using Debug = ZentaRa.Debug;

/// <summary>
/// The lessons' asset bundles on this device: each downloaded bundle is a file named by its id
/// under RootLocalURL, and its version is kept by BundleVersionManager.
/// </summary>
public class AssetBundleLoadManager : ZentaRa.Singleton<AssetBundleLoadManager>
{
    private const string tracePrefix = "[ASSETBUNDLE LOAD] - ";
    private static readonly HttpClient http = new HttpClient();

    private BundleVersionManager bundleVersionManager;

    /// <summary>
    /// Folder of the bundles and of the lessons catalogue (teachless.bb), ending in a slash.
    /// </summary>
    public static string RootLocalURL
    {
        get
        {
            string root = Application.persistentDataPath + "/AssetBundles/";
            Directory.CreateDirectory(root);
            return root;
        }
    }

    public BundleVersionManager BundleVersionManager
    {
        get
        {
            if (bundleVersionManager == null)
                bundleVersionManager = new BundleVersionManager(RootLocalURL + "bundlesversions.bb");
            return bundleVersionManager;
        }
    }

    public static bool ExistsLocalAssetBundle(string _bundleId)
    {
        return File.Exists(RootLocalURL + _bundleId);
    }

    public static void DeleteLocalAssetBundle(string _bundleId)
    {
        if (ExistsLocalAssetBundle(_bundleId))
            File.Delete(RootLocalURL + _bundleId);
    }

    /// <summary>
    /// True when the local bundle is as new as the server's.
    /// </summary>
    public static bool CheckAssetBundleVersion(int _localVersion, int _serverVersion)
    {
        return _localVersion >= _serverVersion;
    }

    /// <summary>
    /// Finds the bundle's path in the server's list of bundles, downloads it from the server and
    /// keeps it with its version. The server calls run on worker threads while the coroutine
    /// waits; a failure is logged and leaves the bundle as it was.
    /// </summary>
    public IEnumerator DownloadAssetBundle(string _bundleId, int _version)
    {
        Task<List<AssetBundleBB>> bundles = Task.Run(() => ConnectionHelper<UserHelper>.Instance.User.getAssetBundlesBB());
        while (!bundles.IsCompleted)
            yield return null;

        if (bundles.IsFaulted)
        {
            Debug.Log(tracePrefix + "Error while reading the asset bundles. " + bundles.Exception);
            yield break;
        }

        AssetBundleBB bundle = bundles.Result.Find(x => x.IdAssetBundle.ToString() == _bundleId);
        if (bundle == null)
        {
            Debug.Log(tracePrefix + "No asset bundle " + _bundleId + " on the server");
            yield break;
        }

        Task<byte[]> download = http.GetByteArrayAsync(APIZentaRa.ServerURL + "/" + bundle.Path);
        while (!download.IsCompleted)
            yield return null;

        if (download.IsFaulted)
        {
            Debug.Log(tracePrefix + "Error while downloading asset bundle " + _bundleId + ". " + download.Exception);
            yield break;
        }

        File.WriteAllBytes(RootLocalURL + _bundleId, download.Result);
        BundleVersionManager.SetBundleVersion(_bundleId, _version);
        BundleVersionManager.SaveBundlesVersions();
        Debug.Log(tracePrefix + "Asset bundle " + _bundleId + " version " + _version + " saved to " + RootLocalURL);
    }
}

/// <summary>
/// Versions of the bundles on this device, by bundle id, kept in one file.
/// </summary>
public class BundleVersionManager
{
    private readonly string path;
    private Dictionary<string, int> versions;

    public BundleVersionManager(string _path)
    {
        path = _path;
        versions = new Dictionary<string, int>();
        if (File.Exists(path))
        {
            try
            {
                using (FileStream file = File.Open(path, FileMode.Open))
                    versions = (Dictionary<string, int>)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(file);
            }
            catch (Exception e)
            {
                Debug.Log("Error while loading bundles versions. " + e);
            }
        }
    }

    /// <summary>
    /// -1 for a bundle with no version kept.
    /// </summary>
    public int GetBundleVersion(string _bundleId)
    {
        int version;
        return versions.TryGetValue(_bundleId, out version) ? version : -1;
    }

    public void SetBundleVersion(string _bundleId, int _version)
    {
        versions[_bundleId] = _version;
    }

    public void RemoveBundleVersion(string _bundleId)
    {
        versions.Remove(_bundleId);
    }

    public void SaveBundlesVersions()
    {
        using (FileStream file = File.Create(path))
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, versions);
    }
}
