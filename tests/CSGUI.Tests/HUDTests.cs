/*
 * Drives the HUD number canvas by hand. The constructor builds the manager and the canvas, fills
 * in the prefab lists and sends Awake. Frames sends Update, and DOTween.ManualUpdate advances the
 * tweens by a set time. The tests run one at a time because they change static state:
 * GameFrame.hasMapCamera, Console.Error and the named pools that PoolManager keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSGUI;
using DG.Tweening;
using GameCore;
using Helpers;
using PoolSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CSGUI.Tests
{
    public class HUDTests
    {
        const int Critical = (int)SkillDamageType.Critical;
        /// <summary>
        /// A kind outside SkillDamageType, registered below only through NewHUDPrefab.
        /// </summary>
        const int NewKind = 100;

        readonly CSGUIHUDTextCanvas mHud;

        public HUDTests()
        {
            // Spawns are dropped while this is false, as the second test shows, so each test
            // starts with it true.
            GameFrame.hasMapCamera = true;
            // Awake is sent by hand here and on the canvas below, to take the place of the
            // engine's call.
            new GameObject("CSGUIManager").AddComponent<CSGUIManager>().gameObject.SendMessage("Awake");
            var obj = new GameObject("HUD");
            obj.AddComponent<RectTransform>();
            obj.AddComponent<Canvas>();
            mHud = obj.AddComponent<CSGUIHUDTextCanvas>();
            // The first test expects "-12" to show as "xI2", so with this key and value "-" shows
            // as "x" and "1" as "I".
            mHud.SpriteTextPrefabsData = new List<HUDControllerPrefab>
            {
                new HUDControllerPrefab { type = SkillDamageType.Critical, prefab = Program.MakeHUDPrefab("Crit"), key = "1-", value = "Ix" },
            };
            mHud.NewHUDPrefab = new List<NewHUDControllerPrefab>
            {
                new NewHUDControllerPrefab { type = NewKind, prefab = Program.MakeHUDPrefab("New"), key = "", value = "" },
            };
            // Sent only after both prefab lists are set.
            obj.SendMessage("Awake");
        }

        CSGUIHUDController[] Shown(Component root = null)
        {
            return (root ?? mHud).GetComponentsInChildren<CSGUIHUDController>();
        }

        static string TextOf(CSGUIHUDController hud)
        {
            return hud.HUDText.GetComponent<Text>().text;
        }

        void Spawn(int which, string number, int parentIndex = 0)
        {
            // Starts at (5, 10) with an offset of (0, 30). The first test finds the number halfway
            // along, at (5, 25), after 0.5 s, and back in the pool after 1 s.
            mHud.SpawnSpriteText(which, new Vector3(5, 10, 0), number, new Vector3(0, 30, 0), parentIndex);
        }

        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                mHud.gameObject.SendMessage("Update");
        }

        [Fact]
        public void SpawnedNumbersShowOneAFrameMoveAndReturnToThePool()
        {
            Spawn(Critical, "-12");
            Spawn(Critical, "3");
            // Spawns wait in a buffer and one is shown per Update: after one frame, only the first
            // of the two is on screen.
            Frames(1);
            var first = Assert.Single(Shown());
            Assert.Equal("xI2", TextOf(first));
            Assert.Equal(new Vector2(5, 10), first.this_rectTransform.anchoredPosition);
            Assert.True(first.gameObject.activeSelf);

            Frames(1);
            var both = Shown();
            Assert.Equal(2, both.Length);
            // The two arguments are the scaled and unscaled time steps.
            DOTween.ManualUpdate(0.5f, 0.5f);
            Assert.Equal(new Vector2(5, 25), first.this_rectTransform.anchoredPosition);
            DOTween.ManualUpdate(0.5f, 0.5f);
            Assert.Empty(Shown());
            // Each instance that returns to the pool is both marked unspawned and deactivated.
            Assert.All(both, hud => Assert.False(hud.IsSpawned || hud.gameObject.activeSelf));

            Spawn(Critical, "1");
            Frames(1);
            // The new number reuses one of the two despawned instances instead of making a new
            // one.
            Assert.Contains(Assert.Single(Shown()), both);
        }

        [Fact]
        public void UnknownKindsMissingMapCameraAndTheLimitShowNothingMore()
        {
            var error = new StringWriter();
            var stderr = Console.Error;
            // The unknown kind is reported on Console.Error, so that stream is swapped for a
            // StringWriter and restored before the asserts.
            Console.SetError(error);
            Spawn(7, "1");
            Frames(1);
            Console.SetError(stderr);
            Assert.Empty(Shown());
            Assert.Contains("unable to find 7", error.ToString());

            GameFrame.hasMapCamera = false;
            Spawn(Critical, "1");
            // The flag is turned back on before Update, so the drop shown here happens at spawn
            // time.
            GameFrame.hasMapCamera = true;
            Frames(1);
            Assert.Empty(Shown());

            mHud.limitCount = 1;
            Spawn(Critical, "7");
            Spawn(Critical, "8");
            Spawn(Critical, "9");
            Frames(3);
            // With limitCount 1, three spawns over three frames leave only "8" and "9" on screen,
            // in child order; "7" is gone.
            Assert.Equal(new[] { "8", "9" }, Shown().Select(TextOf));

            Spawn(NewKind, "-1");
            Frames(1);
            Assert.Equal("-1", TextOf(Shown().Last()));
        }

        [Fact]
        public void PreloadLeavesThatManyInstancesInThePool()
        {
            // The pool is named "#HUDText". Counting its children before preloading keeps earlier
            // tests' instances out of the sum.
            var pool = PoolManager.GetSpawnPool("#HUDText").transform;
            var before = pool.childCount;
            mHud.PreloadSpriteText(3, Critical);
            mHud.PreloadSpriteText(2, NewKind);
            // Three of one kind plus two of the other add five pooled children, and none of them
            // is shown.
            Assert.Equal(before + 5, pool.childCount);
            Assert.Empty(Shown());
        }

        [Fact]
        public void HUDRootsSwitchHideAndShow()
        {
            Spawn(Critical, "1");
            Frames(1);
            var shown = Assert.Single(Shown());
            var other = new GameObject("Other").AddComponent<RectTransform>();
            mHud.SetHUDParent(1, other);
            // Setting a HUD root despawns the number already shown.
            Assert.False(shown.IsSpawned);

            // A parentIndex of 1 puts the number under the root just set.
            Spawn(Critical, "2", 1);
            Frames(1);
            Assert.Single(Shown(other));
            // Pause empties the extra root and deactivates it; Resume activates it again.
            mHud.Pause();
            Assert.Empty(Shown(other));
            Assert.False(other.gameObject.activeSelf);
            mHud.Resume();
            Assert.True(other.gameObject.activeSelf);

            mHud.EnableMainHUD(false);
            // With the main HUD disabled, a spawn on root 0 shows nothing.
            Spawn(Critical, "3");
            Frames(1);
            Assert.Empty(Shown());
            mHud.EnableMainHUD(true);
            Spawn(Critical, "4");
            // ClearBuffer drops the spawns that are still waiting for an Update, so "4" never
            // appears but "5" does.
            mHud.ClearBuffer();
            Frames(1);
            Assert.Empty(Shown());
            Spawn(Critical, "5");
            Frames(1);
            Assert.Single(Shown());
        }

        [Fact]
        public void SystemTextSetsItsText()
        {
            var obj = new GameObject("Text");
            var rect = obj.AddComponent<RectTransform>();
            var hudText = obj.AddComponent<CSGUIHUDTextSystemText>();
            hudText.mText = obj.AddComponent<Text>();
            // Initialize is called with null, then the cached rect transform is checked against
            // the object's own RectTransform.
            hudText.Initialize(null);
            hudText.SetText("12");
            hudText.SetColor(Color.black);
            Assert.Same(rect, hudText.this_rectTransform);
            Assert.Equal("12", hudText.mText.text);
            Assert.Equal(Color.black, hudText.mText.color);
        }

        [Fact]
        public void DespawnedInstancesAboveCullAboveAreCulledOncePerDelay()
        {
            var pool = PoolManager.GetSpawnPool("CullTest");
            // A pool of its own, so its child count does not mix with the HUD pool that the other
            // tests fill.
            var prefabPool = SpawnPoolCreator.CreateNOOPPrefabPool(Program.MakeHUDPrefab("Cull").transform);
            prefabPool.cullDespawned = true;
            prefabPool.cullAbove = 2;
            prefabPool.cullDelay = 1000;
            prefabPool.preloadAmount = 4;
            pool.SetupPrefabPool(prefabPool);
            pool.CreatePrefabPool(prefabPool);
            // culled to 2 at the third, not again within the delay at the fourth
            Assert.Equal(3, pool.transform.childCount);
        }
    }
}
