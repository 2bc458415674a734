using UnityEngine;

namespace PoolSystem
{
    // Base of the pooled components: bound to the pool it was spawned from
    public class PooledAsset : MonoBehaviour
    {
        SpawnPool mSpawnPool;

        public bool IsSpawned { get; private set; }

        public static T Create<T>(SpawnPool pool, Transform trans) where T : PooledAsset
        {
            var asset = trans.GetComponent<T>();
            asset.mSpawnPool = pool;
            asset.IsSpawned = true;
            return asset;
        }

        public virtual void Despawn()
        {
            IsSpawned = false;
            mSpawnPool.Despawn(transform);
        }
    }
}
