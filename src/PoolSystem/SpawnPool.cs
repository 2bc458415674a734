/*
 * Pools instances of prefabs. SpawnPool keeps a PrefabPool per prefab and remembers which pool
 * made each instance, so Despawn needs only the instance. When preloadAmount is above zero,
 * SetupPrefabPool must bind the pool before CreatePrefabPool registers it, since preloading
 * already despawns under spawnPool.transform. Spawn reuses the most recently despawned instance,
 * or instantiates a new one when none are left, and sets it active as activeWhenSpawn says.
 * Despawn deactivates an instance and parents it under the SpawnPool. With cullDespawned on, it
 * destroys the oldest extras above cullAbove, at most once per cullDelay seconds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PoolSystem
{
    public class PrefabPool
    {
        public Transform prefab;
        public int cullAbove = 50;
        public float cullDelay = 60;
        public bool cullDespawned = false;
        public bool activeWhenSpawn = true;
        public int preloadAmount = 0;
        public string prefabPoolName;

        internal SpawnPool spawnPool;
        internal List<Transform> despawned = new List<Transform>();
        /// <summary>
        /// Starts at float.MinValue, so cullDelay never holds back the first cull.
        /// </summary>
        float mLastCullTime = float.MinValue;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            prefabPoolName = prefab.name;
        }

        internal void Despawn(Transform instance)
        {
            instance.gameObject.SetActive(false);
            instance.SetParent(spawnPool.transform, false);
            despawned.Add(instance);

            if (!cullDespawned || despawned.Count <= cullAbove || Time.time - mLastCullTime < cullDelay)
                return;
            mLastCullTime = Time.time;
            // Example: with cullAbove 50 and 53 despawned, the three oldest, at the front, are
            // destroyed.
            while (despawned.Count > cullAbove)
            {
                Object.Destroy(despawned[0].gameObject);
                despawned.RemoveAt(0);
            }
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        readonly Dictionary<Transform, PrefabPool> mPrefabPools = new Dictionary<Transform, PrefabPool>();
        readonly Dictionary<Transform, PrefabPool> mInstances = new Dictionary<Transform, PrefabPool>();

        public void SetupPrefabPool(PrefabPool pool)
        {
            pool.spawnPool = this;
        }

        public void CreatePrefabPool(PrefabPool pool)
        {
            mPrefabPools[pool.prefab] = pool;
            for (int i = 0; i < pool.preloadAmount; i++)
                pool.Despawn(NewInstance(pool));
        }

        public Transform Spawn(Transform prefab)
        {
            var pool = mPrefabPools[prefab];
            Transform instance;
            if (pool.despawned.Count > 0)
            {
                instance = pool.despawned[pool.despawned.Count - 1];
                pool.despawned.RemoveAt(pool.despawned.Count - 1);
            }
            else
            {
                instance = NewInstance(pool);
            }
            instance.gameObject.SetActive(pool.activeWhenSpawn);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            mInstances[instance].Despawn(instance);
        }

        Transform NewInstance(PrefabPool pool)
        {
            var instance = Object.Instantiate(pool.prefab);
            instance.name = pool.prefabPoolName;
            mInstances[instance] = pool;
            return instance;
        }
    }
}
