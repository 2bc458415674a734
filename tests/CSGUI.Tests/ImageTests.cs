/*
 * Tests the image components against bundles made on disk. Each test instance gets a fresh temp
 * folder holding a local bundle folder and a remote one. AssetBundleCacheManager is pointed at the
 * local folder, and at a file URI of the remote one as its download URL. Downloads run on a
 * background task, so UpdateLoaderUntil sends the loader's Update again and again, sleeping
 * between calls, until a condition holds.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using AssetBundleBuilder;
using CSGUI;
using DG.Tweening;
using GameCore;
using UnityCommon;
using UnityEngine;
using UnityEngine.UI;
using UpdateSystem;
using Xunit;

namespace CSGUI.Tests
{
    public class ImageTests
    {
        readonly string mLocal;
        readonly string mRemote;
        readonly WWWLoader mLoader;

        public ImageTests()
        {
            // xUnit makes a new instance for each test, so each test gets its own folders and
            // files.
            var root = Directory.CreateTempSubdirectory().FullName;
            mLocal = Directory.CreateDirectory(Path.Combine(root, "local")).FullName;
            mRemote = Directory.CreateDirectory(Path.Combine(root, "remote")).FullName;
            // "icons" holds two sprites. Only the local bundles can be loaded without a download.
            WriteBundle(Path.Combine(mLocal, "icons"), "icon_a", "icon_item_150");
            WriteBundle(Path.Combine(mLocal, "textures"), "bg");
            // "far" exists only in the remote folder, so "map" must be downloaded before it can
            // load.
            WriteBundle(Path.Combine(mRemote, "far"), "map");
            AssetBundleCacheManager.Instance.LocalPath = mLocal;
            // A file URI, so the download URL of "far" is this URI plus "/far", read from disk.
            AssetBundleCacheManager.Instance.URL = new Uri(mRemote).AbsoluteUri;
            mLoader = new GameObject("WWWLoader").AddComponent<WWWLoader>();
            // Sets WWWLoader.Instance.
            mLoader.gameObject.SendMessage("Awake");
        }

        // A bundle: a zip whose entries hold a 32x16 PNG header
        static void WriteBundle(string path, params string[] sprites)
        {
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var sprite in sprites)
                {
                    using (var stream = zip.CreateEntry(sprite + ".png").Open())
                        stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 32, 0, 0, 0, 16 });
                }
            }
        }

        // A bundle that is neither on this device nor at the URL
        static AssetBundleInfo MissingBundle()
        {
            bool isExistInURL;
            AssetBundleInfo abi;
            // The URL becomes the remote URI plus "/missing", and no such file exists there, so a
            // download of it fails.
            AssetBundleCacheManager.Instance.SearchAssetbundleURL("missing", out isExistInURL, out abi);
            return abi;
        }

        // Sends the loader Update, as the engine does each frame, until done
        void UpdateLoaderUntil(Func<bool> done)
        {
            // Capped at 500 calls of about 10 ms each, so a download that never ends stops the
            // loop and leaves the asserts after it to fail.
            for (int frame = 0; frame < 500 && !done(); frame++)
            {
                mLoader.gameObject.SendMessage("Update");
                Thread.Sleep(10);
            }
        }

        static T Make<T>() where T : Component, new()
        {
            var obj = new GameObject("Image");
            // The RectTransform and the Image are added before the component under test.
            obj.AddComponent<RectTransform>();
            obj.AddComponent<Image>();
            var component = obj.AddComponent<T>();
            return component;
        }

        static CSGUIImage MakeImage()
        {
            var image = Make<CSGUIImage>();
            image.IconImage = image.GetComponent<Image>();
            return image;
        }

        [Fact]
        public void SetIconShowsTheIconAtItsNativeSizeAndPivot()
        {
            var image = MakeImage();
            image.IsSetNativeSize = true;
            image.IsOverridePivot = true;
            image.SetIcon("icon_a");
            var sprite = image.IconImage.overrideSprite;
            Assert.Equal("icon_a", sprite.name);
            Assert.True(image.IconImage.enabled);
            // At native size the RectTransform takes the 32 by 16 sprite size. The pivot (16, 8)
            // divided by that size gives (0.5, 0.5).
            Assert.Equal(new Vector2(32, 16), image.IconImage.rectTransform.sizeDelta);
            Assert.Equal(new Vector2(0.5f, 0.5f), image.IconImage.rectTransform.pivot);

            image.SetIcon("icon_a");
            // Setting the same name again keeps the same sprite object.
            Assert.Same(sprite, image.IconImage.overrideSprite);
            image.SetIcon("");
            // An empty name clears the sprite.
            Assert.Null(image.IconImage.overrideSprite);
        }

        [Fact]
        public void TexturesAndSpritesLoadLocallyOrAreDownloadedFirst()
        {
            var image = MakeImage();
            image.fadeTime = 0.5f;
            image.SetTexture("textures", "bg");
            Assert.Equal("bg", image.IconImage.overrideSprite.name);
            // With a fadeTime of 0.5, the colour starts black and is white after 0.5 s of
            // tweening.
            Assert.Equal(Color.black, image.IconImage.color);
            DOTween.ManualUpdate(0.5f, 0.5f);
            Assert.Equal(Color.white, image.IconImage.color);

            // queued after a Low one, downloaded first at High
            mLoader.StartDownload(MissingBundle(), (sbyte)WWWKeyPriority.Low);
            // "far" is not local, so this queues it at High, ahead of the Low entry, and the image
            // stays black until it is loaded.
            image.SetSprite("far", "map");
            Assert.Equal(Color.black, image.IconImage.color);
            UpdateLoaderUntil(() => File.Exists(Path.Combine(mLocal, "far")));
            // The second call finds the downloaded bundle in the local folder and shows "map".
            image.SetSprite("far", "map");
            Assert.Equal("map", image.IconImage.overrideSprite.name);

            image.SetSprite(null, null);
            // Null names clear the sprite.
            Assert.Null(image.IconImage.overrideSprite);
        }

        [Fact]
        public void FailedDownloadsAreLogged()
        {
            var error = new StringWriter();
            var stderr = Console.Error;
            Console.SetError(error);
            mLoader.StartDownload(MissingBundle(), (sbyte)WWWKeyPriority.Low);
            UpdateLoaderUntil(() => error.ToString().Contains("missing"));
            Console.SetError(stderr);
            Assert.Contains("missing", error.ToString());
            // A failed download logs an error whose text contains the name, and writes no file.
            Assert.False(File.Exists(Path.Combine(mLocal, "missing")));
        }

        [Fact]
        public void ImageLoaderLoadsOnStart()
        {
            var loader = Make<CSGUIImageLoader>();
            loader.IconImage = loader.GetComponent<Image>();
            loader.SetTexture("textures", "bg");
            // The loader only records the texture request; nothing is shown until Start.
            Assert.Null(loader.IconImage.overrideSprite);
            loader.gameObject.SendMessage("Start");
            Assert.Equal("bg", loader.IconImage.overrideSprite.name);

            var iconLoader = Make<CSGUIImageLoader>();
            iconLoader.IconImage = iconLoader.GetComponent<Image>();
            // With only an asset name set, Start loads that icon.
            iconLoader.assetNameToLoad = "icon_a";
            iconLoader.gameObject.SendMessage("Start");
            Assert.Equal("icon_a", iconLoader.IconImage.overrideSprite.name);
        }

        [Fact]
        public void ItemIconShowsTheItemsIcon()
        {
            // The item table is read from the Data folder beside the test binaries.
            GameState.ItemsModel.Load(Path.Combine(AppContext.BaseDirectory, "Data", "items.txt"));
            var icon = Make<CSGUIIcon>();
            icon.selfImage = icon.GetComponent<Image>();
            icon.gameObject.SendMessage("Awake");
            // After Awake the image is fully transparent.
            Assert.Equal(0, icon.selfImage.color.a);

            icon.SetIcon(99999);
            // An item id with no entry in the table leaves no sprite.
            Assert.Null(icon.selfImage.overrideSprite);
            // the inspector button
            icon.gameObject.SendMessage("SetIcon");
            // The SetIcon call with no arguments, reached by name, shows "icon_item_150" and sets
            // the alpha to 1.
            Assert.Equal("icon_item_150", icon.selfImage.overrideSprite.name);
            Assert.Equal(1, icon.selfImage.color.a);
            // The overload that takes a bundle and an asset name loads from that bundle directly.
            icon.SetIcon("textures", "bg");
            Assert.Equal("bg", icon.selfImage.overrideSprite.name);
        }
    }
}
