/*
 * Loads a sprite into IconImage either by icon name or from an asset bundle, using the loading
 * provided by AssetRefSpriteLoaderMono and receiving the result in OnSpriteLoaded. SetIcon hides
 * the image while a new icon loads, and OnSpriteLoaded shows it again. When the image was already
 * visible and fadeTime is above zero, the color is instead tweened from black to fadeColor.
 * SetSprite may start a high-priority download for the bundle and return without loading it.
 */
using System;
using AdvancedInspector;
using AssetBundleBuilder;
using UnityCommon;
using UnityEngine.Events;
using LuaInterface;
using UnityEngine;
using Loaders;
using GameCore;
using UnityEngine.UI;
using DG.Tweening;
using UpdateSystem;


namespace CSGUI
{
    public class CSGUIImage : AssetRefSpriteLoaderMono
    {
        //因为NGUI拿到的是UIATLAS 这里拿到的是UISprite
        [SerializeField]
        public Image IconImage;

        //是否覆盖图片原本的宽高显示效果
        public bool IsSetNativeSize = false;

        //记录一下当前的图片名字
        public string IconName;

        //是否进行锚点的重设
        public bool IsOverridePivot = false;

        /// <summary>
        /// Seconds for the black-to-fadeColor tween; zero or less turns the fade off in
        /// OnSpriteLoaded.
        /// </summary>
        public float fadeTime = 0f;

        /// <summary>
        /// 其他颜色都是在black的基础上做乘法。
        /// </summary>
        public Color fadeColor = Color.white;

        /// <summary>
        /// 优先加载本地资源
        /// </summary>
        public bool waitForDownload = false;

        /// <summary>
        /// Controls whether OnSpriteLoaded looks up m_thisRectTransform with GetComponent before
        /// changing the pivot.
        /// </summary>
        protected bool m_hasRectTransform = false;

        protected RectTransform m_thisRectTransform = null;

        /// <summary>
        /// The running color tween, killed before a new one is started so two tweens do not drive
        /// the color at once.
        /// </summary>
        protected Tween m_colorTween;

        protected virtual void Awake()
        {
        }

        [NoToLua]
        protected override void OnSpriteLoaded(UnityEngine.Sprite sprite)
        {
            // A null sprite changes nothing, so the image stays as it was, possibly still disabled
            // by SetIcon.
            if(sprite!=null)
            {
                IconName = sprite.name;

                // An image disabled by SetIcon is simply shown again; the fade applies only to an
                // image that was already visible.
                if (!IconImage.enabled)
                {
                    IconImage.enabled = true;
                }
                else
                {
                    if (fadeTime > 0f)
                    {
                        IconImage.color = Color.black;

                        if (m_colorTween != null)
                        {
                            // Kill(false) stops the tween without jumping to its end color.
                            m_colorTween.Kill(false);
                        }

                        m_colorTween = IconImage.DOColor(fadeColor, fadeTime);
                    }
                }

                // overrideSprite takes precedence over Image.sprite, which is left untouched.
                IconImage.overrideSprite = sprite;

                //必须继续使用覆盖的方式，因为我们的图片现在都是用带边的为主，需要计算出内部图片按照Mask的效果来说
                if(IsSetNativeSize)
                    IconImage.SetNativeSize();

                //子类重载，两个锚点并不一定在一起。
                if (IsOverridePivot)
                {
                    //快速重设锚点，根据元宝和锁定的形状修正
                    if (!m_hasRectTransform)
                        m_thisRectTransform = IconImage.GetComponent<RectTransform>();

                    // Converts the sprite's pivot from pixels to a normalized pivot: a pivot of
                    // (32, 16) in a 64x64 rect gives (0.5, 0.25).
                    m_thisRectTransform.pivot = new Vector2(sprite.pivot.x / sprite.rect.width, sprite.pivot.y / sprite.rect.height);
                }
            }
        }

        public void SetIcon(string icon)
        {
            // Returns early when the requested name matches the sprite already shown, which avoids
            // reloading it.
            if (IconImage.overrideSprite != null && string.Equals(icon,IconImage.overrideSprite.name))
            {
                 return;
            }
            IconName = icon;
            if (string.IsNullOrEmpty(icon))
            {
                IconImage.overrideSprite = null;
            }
            else
            {
                // Hidden until OnSpriteLoaded enables it again, so the old icon is not shown while
                // the new one loads.
                if (IconImage.enabled)
                    IconImage.enabled = false;

                LoadIconAsset(icon);
            } 
        }

        /// <summary>
        /// 设置远程大图
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="asset"></param>
        public virtual void SetTexture(string ab, string asset)
        {
            // An empty bundle name clears the override sprite; otherwise asset is loaded from
            // bundle ab.
            if (string.IsNullOrEmpty(ab))
                IconImage.overrideSprite = null;
            else
                LoadSpriteAsset(ab,asset);
        }

        /// <summary>
        /// 设置远程大图
        /// </summary>
        /// <param name="ab"></param>
        /// <param name="asset"></param>
        public void SetSprite(string ab, string asset)
        {
            // Unless waitForDownload is set, the cache manager is queried first. When it reports
            // isExistInURL, a high-priority download starts and the method returns without
            // loading. Otherwise an enabled image with a fade time is set to black and loading
            // continues below.
            if (waitForDownload == false)
            {
                bool isExistInURL = false;
                AssetBundleInfo abi;
                AssetBundleCacheManager.Instance.SearchAssetbundleURL(ab, out isExistInURL, out abi);

                if (isExistInURL)
                {
                    if (IconImage.enabled && fadeTime > 0f)
                    {
                        IconImage.color = Color.black;

                        if (m_colorTween != null)
                        {
                            m_colorTween.Kill(false);
                        }

                        m_colorTween = IconImage.DOColor(fadeColor, -fadeTime);
                    }

                    //加入了会被中断的Download接口
                    WWWLoader.Instance.StartDownload(abi, (sbyte)WWWKeyPriority.High);
                    return;
                }
                else
                {
                    if (IconImage.enabled && fadeTime > 0f)
                    {
                        IconImage.color = Color.black;
                    }
                }
            }
            

            if (string.IsNullOrEmpty(ab))
                IconImage.overrideSprite = null;
            else
                LoadSpriteAsset(ab, asset);
        }
    }// CSGUIImage
}
