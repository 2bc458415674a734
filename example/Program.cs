/*
 * Builds a CSGUI manager, a loader, a HUD canvas with one damage-number prefab and an icon image,
 * then hands each number, from the arguments or three defaults, to the canvas's SpawnSpriteText.
 * Each frame of the loop prints a controller the first time it appears under the canvas, steps the
 * tweens by 1/30 second and prints those no longer spawned. Last it loads the icon of item 150
 * through the item table and the bundle folder, and compares images bound into Lua.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSGUI;
using DG.Tweening;
using GameCore;
using Helpers;
using LuaInterface;
using UnityCommon;
using UnityEngine;
using UnityEngine.UI;
using UpdateSystem;

// Does the Unity engine's part: makes what a scene would hold, sends Awake and Start, runs frames.
public static class Program
{
    /// <summary>
    /// Builds a prefab by hand: a root holding the controller and its RectTransform, and a child
    /// "Text" whose text component the controller writes through HUDText. When it is instantiated,
    /// fields that point inside the tree are moved to the copy's own objects.
    /// </summary>
    public static CSGUIHUDController MakeHUDPrefab(string name)
    {
        var prefab = new GameObject(name);
        var controller = prefab.AddComponent<CSGUIHUDController>();
        controller.this_rectTransform = prefab.AddComponent<RectTransform>();
        var text = new GameObject("Text");
        // Parenting puts the child among the root's children, which is how GetComponentsInChildren
        // and Instantiate reach it.
        text.AddComponent<RectTransform>().SetParent(prefab.transform, false);
        var systemText = text.AddComponent<CSGUIHUDTextSystemText>();
        systemText.mText = text.AddComponent<Text>();
        controller.HUDText = systemText;
        return controller;
    }

    static void Main(string[] args)
    {
        var numbers = args.Length > 0 ? args : new[] { "120", "-35", "999" };

        var manager = new GameObject("CSGUIManager").AddComponent<CSGUIManager>();
        manager.BottomCamera = new GameObject("BottomCamera").AddComponent<Camera>();
        var loader = new GameObject("WWWLoader").AddComponent<WWWLoader>();

        var hudObject = new GameObject("HUDCanvas");
        hudObject.AddComponent<RectTransform>();
        hudObject.AddComponent<Canvas>();
        var hud = hudObject.AddComponent<CSGUIHUDTextCanvas>();
        hud.SpriteTextPrefabsData = new List<HUDControllerPrefab>
        {
            new HUDControllerPrefab { type = SkillDamageType.Normal, prefab = MakeHUDPrefab("Damage"), key = "0123456789-", value = "⁰¹²³⁴⁵⁶⁷⁸⁹⁻" },
        };
        hud.NewHUDPrefab = new List<NewHUDControllerPrefab>
        {
            new NewHUDControllerPrefab { type = 100, prefab = MakeHUDPrefab("NewDamage"), key = "", value = "" },
        };

        GameState.ItemsModel.Load(Path.Combine(AppContext.BaseDirectory, "Data", "items.txt"));
        AssetBundleCacheManager.Instance.LocalPath = Path.Combine(AppContext.BaseDirectory, "Bundles");
        var imageObject = new GameObject("Icon");
        imageObject.AddComponent<RectTransform>();
        var image = imageObject.AddComponent<CSGUIImage>();
        image.IconImage = imageObject.AddComponent<Image>();
        image.IsSetNativeSize = true;

        // Every object gets Awake before any gets Start, so CSGUIManager.Instance is already set
        // when a Start runs.
        var scene = new[] { manager.gameObject, loader.gameObject, hudObject, imageObject };
        foreach (var message in new[] { "Awake", "Start" })
            foreach (var obj in scene)
                obj.SendMessage(message);
        // the map's camera is up
        GameFrame.hasMapCamera = true;

        for (int i = 0; i < numbers.Length; i++)
            hud.SpawnSpriteText((int)SkillDamageType.Normal, new Vector3(0, 24 * i, 0), numbers[i], new Vector3(0, 60, 0), 0);

        var shown = new HashSet<CSGUIHUDController>();
        // Runs at least one frame per number, then keeps going while any number it has printed is
        // still spawned.
        for (int frame = 1; shown.Count > 0 || frame <= numbers.Length; frame++)
        {
            foreach (var obj in scene)
                obj.SendMessage("Update");
            // HashSet.Add is true only for a controller not yet in the set, so each one is printed
            // once, in the frame it first appears.
            foreach (var number in hud.GetComponentsInChildren<CSGUIHUDController>().Where(shown.Add))
                Console.WriteLine("frame {0}: spawned \"{1}\" at {2}", frame, number.HUDText.GetComponent<Text>().text, number.this_rectTransform.anchoredPosition);
            // Tweens step after the spawn print, so a number is printed where it stood before this
            // frame's step.
            DOTween.ManualUpdate(1f / 30, 1f / 30);
            // ToList takes a copy, because removing from the set while enumerating it would throw.
            foreach (var number in shown.Where(n => !n.IsSpawned).ToList())
            {
                Console.WriteLine("frame {0}: \"{1}\" moved to {2}, returned to the pool", frame, number.HUDText.GetComponent<Text>().text, number.this_rectTransform.anchoredPosition);
                shown.Remove(number);
            }
        }

        image.SetIcon(GameState.ItemsModel.GetItemIconName(150));
        Console.WriteLine("icon loaded: {0}, size {1}", image.IconImage.overrideSprite.name, image.IconImage.rectTransform.sizeDelta);

        var lua = new LuaState();
        LuaBinder.Bind(lua);
        lua["a"] = image;
        lua["b"] = image;
        lua["c"] = new GameObject("OtherIcon").AddComponent<CSGUIImage>();
        Console.WriteLine("Lua: a == b (one image twice): {0}", lua.DoString<bool>("return a == b"));
        Console.WriteLine("Lua: a == c (two images): {0}", lua.DoString<bool>("return a == c"));
        Console.WriteLine("Lua: tostring(a): {0}", lua.DoString<string>("return tostring(a)"));
    }
}
