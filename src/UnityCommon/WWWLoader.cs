/*
 * StartDownload queues asset bundle downloads in priority order. Update is run once per frame.
 * When it is idle it takes the head of the queue and opens a WWW on that bundle's URL. On later
 * frames it polls that WWW until it is done, then writes the bytes under the bundle's name in the
 * local bundle folder, or logs the error. Instance is set only in Awake, so it is null until the
 * component has woken.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using AssetBundleBuilder;
using UpdateSystem;

namespace UnityCommon
{
    public enum WWWKeyPriority
    {
        Low,
        Normal,
        High,
    }

    // Downloads bundles into AssetBundleCacheManager.LocalPath, one at a time, higher priority first
    public class WWWLoader : MonoBehaviour
    {
        public static WWWLoader Instance { get; private set; }

        /// <summary>
        /// Kept sorted from highest to lowest priority, with equal priorities in arrival order.
        /// </summary>
        readonly List<KeyValuePair<AssetBundleInfo, sbyte>> mQueue = new List<KeyValuePair<AssetBundleInfo, sbyte>>();
        AssetBundleInfo mLoading;
        WWW mWWW;

        private void Awake()
        {
            Instance = this;
        }

        public void StartDownload(AssetBundleInfo abi, sbyte priority)
        {
            // A name that is already queued is ignored, even at a higher priority. The bundle
            // being downloaded has already left the queue, so its name can be queued again.
            if (mQueue.Exists(e => e.Key.Name == abi.Name))
                return;
            // The entry goes in before the first lower-priority entry, or at the end if there is
            // none. For example, with [High, Normal] queued, a new High goes in at index 1, after
            // the older High.
            var index = mQueue.FindIndex(e => e.Value < priority);
            mQueue.Insert(index < 0 ? mQueue.Count : index, new KeyValuePair<AssetBundleInfo, sbyte>(abi, priority));
        }

        private void Update()
        {
            if (mWWW == null)
            {
                if (mQueue.Count == 0)
                    return;
                mLoading = mQueue[0].Key;
                mQueue.RemoveAt(0);
                mWWW = new WWW(mLoading.URL);
            }
            if (!mWWW.isDone)
                return;
            if (mWWW.error != null)
                Debug.LogErrorFormat("WWWLoader: {0} failed: {1}", mLoading.URL, mWWW.error);
            else
                File.WriteAllBytes(Path.Combine(AssetBundleCacheManager.Instance.LocalPath, mLoading.Name), mWWW.bytes);
            // Clearing the WWW lets the next Update start the next queued bundle, whether this one
            // succeeded or failed.
            mWWW = null;
        }
    }
}
