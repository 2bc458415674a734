/*
 * Loads sprites for derived components. LoadIconAsset reads from the icon bundle, while
 * LoadSpriteAsset asks AssetBundleCacheManager for the bundle and hands OnSpriteLoaded the named
 * sprite, or null when the bundle is not found. Derived classes override OnSpriteLoaded to use the
 * sprite.
 */
using UnityEngine;
using UpdateSystem;

namespace Loaders
{
    public class AssetRefHolderMono : MonoBehaviour
    {
    }

    public class AssetRefLoaderGenericMono<T> : MonoBehaviour
    {
    }

    public class AssetRefSpriteLoaderMono : AssetRefHolderMono
    {
        // the base package's icon bundle
        public const string IconBundleName = "icons";

        protected void LoadSpriteAsset(string ab, string asset)
        {
            var bundle = AssetBundleCacheManager.Instance.LoadAssetBundle(ab);
            OnSpriteLoaded(bundle != null ? bundle.LoadAsset<Sprite>(asset) : null);
        }

        protected void LoadIconAsset(string iconName)
        {
            LoadSpriteAsset(IconBundleName, iconName);
        }

        protected virtual void OnSpriteLoaded(Sprite sprite)
        {
        }
    }
}
