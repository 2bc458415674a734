/*
 * Icon widget that loads a sprite through its loader base class and shows it on selfImage. When
 * needAlphe0 is set, the image is made fully transparent in Awake and opaque again once a non-null
 * sprite arrives, so no blank image shows while loading.
 */
using AdvancedInspector;
using AssetBundleBuilder;
using UnityCommon;
using UnityEngine.Events;
using LuaInterface;
using UnityEngine;
using Loaders;
using GameCore;
using UnityEngine.UI;

namespace CSGUI
{
	public class CSGUIIcon : AssetRefSpriteLoaderMono
	{
		[Inspect]
		[Group("components")]
		public Image selfImage;

		[Inspect]
		[Group("components")]
		public bool needAlphe0=true;

		[Inspect]
		[Group("test")]
		[Descriptor(Name = "SetIcon")]
		void SetIcon()
		{
			// Inspector test button that loads the icon for item id 150.
			SetIcon(150);
		}

		internal void Awake(){
			if(selfImage !=null && needAlphe0){
				selfImage.SetNativeSize();
				var temp = selfImage.color;
				selfImage.color =new Color(temp.r,temp.g,temp.b,0);
			}
		}

		private bool _isRegistedCallBack = false;

		protected override void OnSpriteLoaded(Sprite sprite){

			// A null sprite or a missing image leaves the sprite and alpha unchanged, so a hidden
			// icon stays hidden.
			if(sprite!=null && selfImage !=null){	
				selfImage.overrideSprite = sprite;
				if(needAlphe0){
					var temp = selfImage.color;
					selfImage.color =new Color(temp.r,temp.g,temp.b,1);
				}
			}
		}

        public void SetIcon(int id)
        {
            string iconName = GameState.ItemsModel.GetItemIconName(id);
            // An id with no icon name returns without loading and keeps the previous sprite.
            if (iconName == null)
                return;

            // 加载图标都是先尝试直接锁定底包
            LoadIconAsset(iconName);
        }
		public void SetIcon(string assetbundleName , string imageName)
		{
            // Returns only when both names are null; a single null name is still passed to the
            // loader.
            if (assetbundleName == null && imageName == null)
                return;
            LoadSpriteAsset(assetbundleName, imageName);
		}
	}
}
