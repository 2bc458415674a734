/*
 * Floating HUD text, such as damage numbers and sprites, is queued by SpawnSpriteText and emitted
 * by Update one item per frame. Each item is spawned from a shared SpawnPool, parented under one
 * of several root transforms, placed at a born position and tweened along a direction. Awake
 * builds two lookup tables keyed by an integer type: SpriteTextPrefabsData is tried first, and any
 * type missing there falls through to the NewHUDPrefab table. Both tables give each prefab a pool
 * name and an optional character remapping that the spawned controller receives. SetHUDParent,
 * EnableMainHUD, Pause and Resume swap or toggle roots and clear queued and spawned text, so
 * nothing from the old root lingers. PreloadSpriteText warms the pool by spawning instances and
 * then despawning them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AdvancedInspector;
using Helpers;
using LuaInterface;
using UnityCommon;
using UpdateSystem;
using GameCore;
using DG.Tweening;
using PoolSystem;

namespace CSGUI
{
    /// <summary>
    /// One inspector entry that maps a damage type to a prefab; the NonSerialized fields stay unset
    /// until CSGUIHUDTextCanvas.Awake fills them in.
    /// </summary>
    [Serializable]
    public class HUDControllerPrefab
    {
        public string key;
        public CSGUIHUDController prefab;

        [NonSerialized]
        internal string prefabPoolName;
        [NonSerialized]
        internal Dictionary<char, char> remapping;
        [NonSerialized]
        internal Transform transform;
        /// <summary>
        /// Cast to int, this becomes the key in SpriteTextPrefabsLookup; if two entries share a
        /// type, the later one stays in the table.
        /// </summary>
        public Helpers.SkillDamageType type;
        public string value;
    }

    /// <summary>
    /// Same shape as HUDControllerPrefab, but keyed directly by the integer type, and looked up
    /// only when a type is missing from the older table.
    /// </summary>
    [Serializable]
    public class NewHUDControllerPrefab
    {
        public int type;

        public CSGUIHUDController prefab;

        [NonSerialized]
        internal string prefabPoolName;
        [NonSerialized]
        internal Dictionary<char, char> remapping;
        [NonSerialized]
        internal Transform transform;

        public string key;
        public string value;
    }


    /// <summary>
    /// struct for storing onsceen hud content
    /// </summary>
    public class FlowText
    {
        /// <summary>
        /// Handed to the controller's SetDirection when Update finally spawns the item.
        /// </summary>
        public Vector3 direction;
        //string content
        public string number;
        //which parent hud
        public int parentIndex;
        /// <summary>
        /// Passed to SetBornPosition at spawn time.
        /// </summary>
        public Vector3 position;
        //key
        public int which;
    }

    [AdvancedInspector.AdvancedInspector()]
    public class CSGUIHUDTextCanvas : MonoBehaviour
    {
        public static CSGUIHUDTextCanvas Instance { get; private set; }

        /// <summary>
        /// Index into hud_roots of the root in use; SetHUDParent, Pause and Resume clear this
        /// root's content.
        /// </summary>
        protected int ActiveHUDIndex = 0;

        /// <summary>
        /// CullAbove and CullDelay are copied into each prefab pool created in Awake, so changing
        /// them afterwards does not affect pools that already exist.
        /// </summary>
        public int CullAbove = 5;

        public int CullDelay = 5;

        /// <summary>
        /// Cap on pending queued requests, checked in SpawnSpriteText; a negative value turns the
        /// cap off.
        /// </summary>
        [Inspect]
        [AdvancedInspector.Descriptor(Name = "限制最大个数")]
        public int limitCount = 60;

        /// <summary>
        /// FlowText objects recycled by Update, which SpawnSpriteText reuses before creating new
        /// ones.
        /// </summary>
        protected Queue<FlowText> FlowTextPool = new Queue<FlowText>();

        /// <summary>
        /// Pending spawn requests in arrival order; Update drains one per frame.
        /// </summary>
        protected Queue<FlowText> FlowTextQueue = new Queue<FlowText>();

        /// <summary>
        /// Length of hud_roots, fixed in Awake; any parentIndex must be below it or indexing
        /// throws.
        /// </summary>
        [AdvancedInspector.Inspect]
        public int HUDRootCount = 3;

        protected Transform hud_main_root;

        [AdvancedInspector.Inspect]
        protected Transform[] hud_roots;

        public float OffsetY = 24;

        [Inspect]
        private SpawnPool mSpawnPool;

        [AdvancedInspector.Inspect]
        [SerializeField]
        public List<HUDControllerPrefab> SpriteTextPrefabsData;
        /// <summary>
        /// Keyed by (int)type, and filled only with entries whose prefab is set.
        /// </summary>
        protected Dictionary<int, HUDControllerPrefab> SpriteTextPrefabsLookup = new Dictionary<int, HUDControllerPrefab>();

        /// <summary>
        /// 对新版f伤害数字hud的解析
        /// </summary>
        [AdvancedInspector.Inspect]
        [SerializeField]
        public List<NewHUDControllerPrefab> NewHUDPrefab;
        protected Dictionary<int, NewHUDControllerPrefab> NewSpriteTextPrefabsLookup = new Dictionary<int, NewHUDControllerPrefab>();

        private void Awake()
        {
            //搜索主Root对象
            hud_main_root = GetComponent<RectTransform>();

            //创建Root数组
            hud_roots = new Transform[HUDRootCount];

            //设置主root引用
            //Root数组是一个Key为Which的Lookup表
            hud_roots[0] = hud_main_root;

            //创建专门的SpawnPool用于缓存预置
            var hudSpawnPool = PoolManager.GetSpawnPool("#HUDText");

            // Maps each distinct prefab transform to the pool made for it, so entries from either
            // table that share a prefab also share one pool and pool name.
            Dictionary<Transform, string> dicTransform2Pool = new Dictionary<Transform, string>();

            for (int i = 0; i < SpriteTextPrefabsData.Count; i++)
            {
                var data = SpriteTextPrefabsData[i];
                if (data.prefab == null) continue;//是空的话则不进行预置缓存

                //搜索
                var hudTrans = data.prefab.transform;
                string poolName;
                if (!dicTransform2Pool.TryGetValue(hudTrans, out poolName))
                {
                    var prefabPool = SpawnPoolCreator.CreateNOOPPrefabPool(hudTrans);

                    // The pool is named after the index of the first entry that uses this prefab.
                    poolName = i.ToString();

                    prefabPool.cullAbove = CullAbove;
                    prefabPool.cullDelay = CullDelay;
                    prefabPool.cullDespawned = true;
                    prefabPool.activeWhenSpawn = false;
                    prefabPool.preloadAmount = 0;
                    prefabPool.prefabPoolName = poolName;

                    hudSpawnPool.SetupPrefabPool(prefabPool);
                    hudSpawnPool.CreatePrefabPool(prefabPool);

                    dicTransform2Pool.Add(hudTrans, poolName);
                }

                data.prefabPoolName = poolName;
                data.transform = hudTrans;

                //装载remapping映射表
                if (data.key.Length > 0)
                {
                    // value must be at least as long as key, or this loop throws; if a key
                    // character repeats, its last mapping wins.
                    var r = new Dictionary<char, char>();
                    for (int j = 0; j < data.key.Length; j++)
                    {
                        r[data.key[j]] = data.value[j];
                    }
                    data.remapping = r;
                }

                SpriteTextPrefabsLookup[(int)data.type] = data;
            }

            // The index continues past the old table so new-table pool names don't collide: with 3
            // old entries, NewHUDPrefab[0] gets i = 3 and pool name "3".
            for (int i = SpriteTextPrefabsData.Count; i < SpriteTextPrefabsData.Count + NewHUDPrefab.Count; i++)
            {
                var data = NewHUDPrefab[i - SpriteTextPrefabsData.Count];
                if (data.prefab == null) continue;//是空的话则不进行预置缓存

                //搜索
                var hudTrans = data.prefab.transform;
                string poolName;
                if (!dicTransform2Pool.TryGetValue(hudTrans, out poolName))
                {
                    var prefabPool = SpawnPoolCreator.CreateNOOPPrefabPool(hudTrans);

                    poolName = i.ToString();

                    prefabPool.cullAbove = CullAbove;
                    prefabPool.cullDelay = CullDelay;
                    prefabPool.cullDespawned = true;
                    prefabPool.activeWhenSpawn = false;
                    prefabPool.preloadAmount = 0;
                    prefabPool.prefabPoolName = poolName;

                    hudSpawnPool.SetupPrefabPool(prefabPool);
                    hudSpawnPool.CreatePrefabPool(prefabPool);

                    dicTransform2Pool.Add(hudTrans, poolName);
                }

                data.prefabPoolName = poolName;
                data.transform = hudTrans;

                //装载remapping映射表
                if (data.key.Length > 0)
                {
                    var r = new Dictionary<char, char>();
                    for (int j = 0; j < data.key.Length; j++)
                    {
                        r[data.key[j]] = data.value[j];
                    }
                    data.remapping = r;
                }

                NewSpriteTextPrefabsLookup[data.type] = data;
            }

            mSpawnPool = hudSpawnPool;
            // Instance is published only after both lookup tables are built.
            Instance = this;
            GameCore.MsgDispatcher.AddEventListener(GameCore.GlobalEventType.APP_PAUSE, OnAppPause);

            Canvas tempCanvas = GetComponent<Canvas>();
            // Dereferences CSGUIManager.Instance, so that manager must exist before this Awake
            // runs.
            CSGUIManager.Instance.SetCanvasCameraToBottom(tempCanvas);
        }

        private void Update()
        {
            //每帧最多产生一次消耗发生
            if (this.FlowTextQueue.Count > 0)
            {
                // Draining one request per frame spreads a burst of hits over several frames; the
                // FlowText goes back to FlowTextPool once its fields have been passed to the spawn
                // call.
                var obj = this.FlowTextQueue.Dequeue();
                this._SpawnSpriteText(obj.which, obj.position, obj.number, obj.direction, obj.parentIndex);

                this.FlowTextPool.Enqueue(obj);
            }
        }

        private void OnDestroy()
        {
            GameCore.MsgDispatcher.RemoveEventListener(GameCore.GlobalEventType.APP_PAUSE, OnAppPause);
        }

        private void OnAppPause(params object[] args)
        {
        }

        public void SpawnSprite(int which, Vector3 position, Vector3 dir, int parentIndex = 0)
        {
            // Sprite-only item: number is null, so no text is set on the controller.
            SpawnSpriteText(which, position, null, dir, parentIndex);
        }

        /// <summary>
        /// Queues rather than spawns. Nothing is queued when there is no map camera or the chosen
        /// root is null; otherwise the request waits for Update.
        /// </summary>
        public void SpawnSpriteText(int which, Vector3 position, string number, Vector3 direction, int parentIndex)
        {
            if (GameFrame.hasMapCamera == false)
                return;
            
            var tempTransform = this.hud_roots[parentIndex];
            if (tempTransform == null)
            {
                return;
            }

            FlowText flowObj = null;
            if (this.FlowTextPool.Count == 0)
            {
                flowObj = new FlowText();
            }
            else
            {
                flowObj = this.FlowTextPool.Dequeue();
            }

            flowObj.which = which;
            flowObj.position = position;
            flowObj.number = number;
            flowObj.direction = direction;
            flowObj.parentIndex = parentIndex;

            // When over the cap, the oldest pending request is dropped before the new one is
            // added; with limitCount 60 and 61 queued, one is removed and the queue is back at 61,
            // so it peaks at limitCount + 1.
            if (limitCount >= 0 && this.FlowTextQueue.Count > limitCount)
            {
                this.FlowTextQueue.Dequeue();
            }

            this.FlowTextQueue.Enqueue(flowObj);
        }

        /// <summary>
        /// Looks up which in the older table first and hands off to _NewSpawnSpriteText if it is
        /// not there; the root is checked again because SetHUDParent may have set it to null since
        /// the request was queued.
        /// </summary>
        private void _SpawnSpriteText(int which, Vector3 position, string number, Vector3 direction, int whichParent = 0)
        {
            var parent = hud_roots[whichParent];
            if (parent == null) return;

            //根据Which取预置
            HUDControllerPrefab prefab;

            //如果没找到，则跳转到新的处理逻辑
            if (!SpriteTextPrefabsLookup.TryGetValue(which, out prefab))
            {
                _NewSpawnSpriteText(which, position, number, direction, whichParent);
                return;
            }

            // Takes an instance from the prefab's pool in mSpawnPool; the controller returned by
            // PooledAsset.Create is the one that ClearHUD and the preload methods later Despawn.
            var newTrans = mSpawnPool.Spawn(prefab.transform);

            //pooled asset
            var SpriteController = PooledAsset.Create<CSGUIHUDController>(mSpawnPool, newTrans);
            // Assigned even when null, because instances of a prefab shared by several entries
            // come from one pool and may carry another entry's mapping.
            SpriteController.CharRemapping = prefab.remapping;
            if (!string.IsNullOrEmpty(number))
            {
                SpriteController.SetText(number);
            }

            //store and setup parent
            SpriteController.this_rectTransform.SetParent(parent, false);
            // Being the last sibling draws this text above earlier HUD text under the same root.
            SpriteController.this_rectTransform.SetAsLastSibling();

            //设置出生点
            SpriteController.SetBornPosition(position);

            SpriteController.SetDirection(direction);

            // Started last, once text, parent, born position and direction are in place.
            SpriteController.StartTween();
        }

        /// <summary>
        /// Same steps as _SpawnSpriteText but against the new table; an unknown which is logged as
        /// an error and nothing is spawned.
        /// </summary>
        private void _NewSpawnSpriteText(int which, Vector3 position, string number, Vector3 direction, int whichParent = 0)
        {
            var parent = hud_roots[whichParent];
            if (parent == null) return;

            NewHUDControllerPrefab prefab;
            if (!NewSpriteTextPrefabsLookup.TryGetValue(which, out prefab))
            {
                Debug.LogErrorFormat("NewSpriteTextPrefabsLookup unable to find {0}", which);
                return;
            }

            var newTrans = mSpawnPool.Spawn(prefab.transform);

            //pooled asset
            var SpriteController = PooledAsset.Create<CSGUIHUDController>(mSpawnPool, newTrans);
            SpriteController.CharRemapping = prefab.remapping;
            if (!string.IsNullOrEmpty(number))
            {
                SpriteController.SetText(number);
            }

            //store and setup parent
            SpriteController.this_rectTransform.SetParent(parent, false);
            SpriteController.this_rectTransform.SetAsLastSibling();

            //设置出生点
            SpriteController.SetBornPosition(position);

            SpriteController.SetDirection(direction);

            SpriteController.StartTween();
        }


        /// <summary>
        /// Drops every pending request and every recycled FlowText; text already on screen is left
        /// alone.
        /// </summary>
        public void ClearBuffer()
        {
            this.FlowTextQueue.Clear();
            this.FlowTextPool.Clear();
        }
        /// <summary>
        /// Clears buffered requests for all roots, since the queue is shared, then despawns the
        /// spawned controllers under the given root; GetComponentsInChildren is called without
        /// includeInactive, so only active ones are found.
        /// </summary>
        private void ClearHUD(int index)
        {
            Instance.ClearBuffer();
            var parent = hud_roots[index];
            if (parent != null)
            {
                var children = parent.GetComponentsInChildren<CSGUIHUDController>();
                foreach (var obj in children)
                {
                    if (obj.IsSpawned)
                        obj.Despawn();
                }

                this.FlowTextQueue.Clear();
            }
        }

        /// <summary>
        /// A null t clears both the active root and the target slot and leaves ActiveHUDIndex
        /// unchanged. A non-null t clears the previously active root and makes index the active
        /// one; for example, with 0 active, SetHUDParent(2, t) clears root 0, sets ActiveHUDIndex
        /// to 2 and stores t in hud_roots[2].
        /// </summary>
        public void SetHUDParent(int index, Transform t)
        {
            if (t == null)
            {
                this.ClearHUD(ActiveHUDIndex);
                this.ClearHUD(index);
            }
            else
            {
                this.ClearHUD(ActiveHUDIndex);
                ActiveHUDIndex = index;
            }
            hud_roots[index] = t;
        }

        public void EnableMainHUD(bool flag)
        {
            // Switches root 0 between the canvas's own RectTransform and null; while it is null,
            // the null-root checks reject new and queued requests for parent 0.
            if (flag)
            {
                this.SetHUDParent(0, hud_main_root);
            }
            else
            {
                this.SetHUDParent(0, null);
            }
        }


        public void Resume()
        {
            // Clears the active root before showing it again, so text spawned before the pause
            // does not come back.
            this.ClearHUD(ActiveHUDIndex);
            var trans = hud_roots[ActiveHUDIndex];
            if (trans != null)
            {
                trans.gameObject.SetActive(true);
            }
        }

        public void Pause()
        {
            // Clears the active root, including all queued requests, and then deactivates it.
            this.ClearHUD(ActiveHUDIndex);
            var trans = hud_roots[ActiveHUDIndex];
            if (trans != null)
            {
                trans.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Warms the pool by spawning preloadCount instances under the root and then despawning
        /// them all; a count of zero does nothing. If which is not in the older table, the first
        /// iteration hands the whole job to PreloadNewSpriteText.
        /// </summary>
        public void PreloadSpriteText(int preloadCount, int which, int whichParent = 0)
        {
            var hudArr = new CSGUIHUDController[preloadCount];
            for (int i = 0; i < preloadCount; i++)
            {
                var parent = hud_roots[whichParent];
                if (parent == null) return;

                HUDControllerPrefab prefab;

                if (!SpriteTextPrefabsLookup.TryGetValue(which, out prefab))
                {
                    PreloadNewSpriteText(preloadCount, which, whichParent);
                    return;
                }

                var newTrans = mSpawnPool.Spawn(prefab.transform);

                //pooled asset
                var SpriteController = PooledAsset.Create<CSGUIHUDController>(mSpawnPool, newTrans);
                SpriteController.CharRemapping = prefab.remapping;

                //store and setup parent
                SpriteController.this_rectTransform.SetParent(parent, false);
                SpriteController.this_rectTransform.SetAsLastSibling();

                hudArr[i] = SpriteController;
            }
            // Despawning waits until every instance has been spawned; despawning inside the first
            // loop would let Spawn return the same instance each time.
            for (int i = 0; i < preloadCount; i++)
            {
                if (hudArr[i] != null)
                {
                    hudArr[i].Despawn();
                }
            }
        }

        /// <summary>
        /// Same as PreloadSpriteText but for the new table; an unknown which just returns, with
        /// nothing logged.
        /// </summary>
        private void PreloadNewSpriteText(int preloadCount, int which, int whichParent = 0)
        {
            var hudArr = new CSGUIHUDController[preloadCount];
            for (int i = 0; i < preloadCount; i++)
            {
                var parent = hud_roots[whichParent];
                if (parent == null) return;

                NewHUDControllerPrefab prefab;
                if (!NewSpriteTextPrefabsLookup.TryGetValue(which, out prefab))
                {
                    return;
                }

                var newTrans = mSpawnPool.Spawn(prefab.transform);

                //pooled asset
                var SpriteController = PooledAsset.Create<CSGUIHUDController>(mSpawnPool, newTrans);
                SpriteController.CharRemapping = prefab.remapping;
                
                //store and setup parent
                SpriteController.this_rectTransform.SetParent(parent, false);
                SpriteController.this_rectTransform.SetAsLastSibling();

                hudArr[i] = SpriteController;
            }

            for (int i = 0; i < preloadCount; i++)
            {
                if (hudArr[i] != null)
                {
                    hudArr[i].Despawn();
                }
            }
        }
    }
}
