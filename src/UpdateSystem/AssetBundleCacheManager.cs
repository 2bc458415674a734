using System.Collections.Generic;
using System.IO;
using UnityEngine;
using AssetBundleBuilder;

namespace UpdateSystem
{
    public class AssetBundleCacheManager
    {
        public static readonly AssetBundleCacheManager Instance = new AssetBundleCacheManager();

        // the folder of bundles on this device
        public string LocalPath;

        // where the bundles that are not in LocalPath are downloaded from
        public string URL;

        readonly Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();

        public void SearchAssetbundleURL(string ab, out bool isExistInURL, out AssetBundleInfo abi)
        {
            isExistInURL = !string.IsNullOrEmpty(ab) && !File.Exists(Path.Combine(LocalPath, ab));
            abi = new AssetBundleInfo { Name = ab, URL = URL + "/" + ab };
        }

        // Loaded once; null while the bundle is not on this device
        public AssetBundle LoadAssetBundle(string ab)
        {
            AssetBundle bundle;
            if (!mBundles.TryGetValue(ab, out bundle))
            {
                bundle = AssetBundle.LoadFromFile(Path.Combine(LocalPath, ab));
                if (bundle != null)
                    mBundles[ab] = bundle;
            }
            return bundle;
        }
    }
}
