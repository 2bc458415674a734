/*
 * Image loader that takes a bundle and asset name from the inspector or from SetTexture and loads
 * them in Start, or at once when Start has already run.
 */
using UnityCommon;
using UnityEngine;
using LuaInterface;
using AssetBundleBuilder;
using Loaders;
using GameCore;

namespace CSGUI
{
    public class CSGUIImageLoader : CSGUIImage 
    {
        public string assetBundleNameToLoad;
        public string assetNameToLoad;
        
        protected bool _hasStarted = false;

        // 重载这个方法，不调用基类的Start
        protected void Start()
        {
            // Set first, so any SetTexture call after this point loads immediately instead of
            // being stored.
            _hasStarted = true;
            // A bundle name selects a bundle sprite; with only an asset name, that name is used as
            // an icon name.
            if(!string.IsNullOrEmpty(assetBundleNameToLoad))
            {
                SetSprite(assetBundleNameToLoad, assetNameToLoad);
            }
            else if(!string.IsNullOrEmpty(assetNameToLoad))
            {
                SetIcon(assetNameToLoad);
            }
        }

        public override void SetTexture(string ab, string asset)
        {
            // An empty bundle name clears the shown sprite instead of loading one.
            if (string.IsNullOrEmpty(ab))
                IconImage.overrideSprite = null;
            else
            {
                // Before Start the names are only stored for Start to load, so a later call before
                // Start overwrites an earlier one.
                if (!_hasStarted)
                {
                    assetBundleNameToLoad = ab;
                    assetNameToLoad = asset;
                    return;
                }

                LoadSpriteAsset(ab,asset);
            } 
        }
    }
}
