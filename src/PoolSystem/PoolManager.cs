using System.Collections.Generic;
using UnityEngine;

namespace PoolSystem
{
    public static class PoolManager
    {
        /// <summary>
        /// One pool per name for the life of the process; entries are never removed.
        /// </summary>
        static readonly Dictionary<string, SpawnPool> mSpawnPools = new Dictionary<string, SpawnPool>();

        // Made on first call, on its own GameObject that holds the despawned instances
        public static SpawnPool GetSpawnPool(string name)
        {
            SpawnPool pool;
            // Asking again for the same name returns the existing pool rather than a second one.
            if (!mSpawnPools.TryGetValue(name, out pool))
            {
                pool = new GameObject(name).AddComponent<SpawnPool>();
                mSpawnPools[name] = pool;
            }
            return pool;
        }
    }

    public static class SpawnPoolCreator
    {
        // Our pools send no spawn or despawn messages at all
        public static PrefabPool CreateNOOPPrefabPool(Transform prefab)
        {
            return new PrefabPool(prefab);
        }
    }
}
