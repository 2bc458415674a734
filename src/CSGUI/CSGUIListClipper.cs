/*
 * Hides list items that lie outside the viewport by comparing each item's anchored position and
 * size with the content's scroll offset and the viewport size. Setting NeedUpdateClip schedules
 * one pass in the next LateUpdate. Each pass walks ItemList, calls OnItemClipped for every item
 * and records the first and last visible indices in TopBound and BottomBound, which RefreshVisible
 * then walks with OnItemRefresh. Both hooks are virtual, and the default OnItemClipped toggles the
 * item's GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using AdvancedInspector;
using LuaInterface;

namespace CSGUI
{
    public class CSGUIListClipper : MonoBehaviour
    {
        protected bool mNeedUpdateClip = false;

        [NoToLua]
        public List<RectTransform> ItemList = new List<RectTransform>();

        public RectTransform ViewPort;
        public RectTransform Content;

        [NoToLua]
        public int TopBound = -1;
        [NoToLua]
        public int BottomBound = -1;

        [NoToLua]
        public bool IsVertical = true;
        /// <summary>
        /// Chooses between the two vertical formulas; ignored when IsVertical is false.
        /// </summary>
        [NoToLua]
        public bool IsTopDown = true;

        private float fTimePassed = 0f;

        public bool NeedUpdateClip { get { return mNeedUpdateClip; } set { mNeedUpdateClip = value; } }
        protected virtual void Awake() {}

        protected virtual void LateUpdate()
        {
            UpdateClip();
        }

        protected void UpdateClip()
        {
            // Does at most one pass per call, and only when flagged; the flag is cleared before
            // the pass.
            if (!mNeedUpdateClip)
                return;

            mNeedUpdateClip = false;
            if (IsVertical)
                ClipVertical();
            else
                ClipHorizontal();
        }

        void ClipVertical()
        {
            if (IsTopDown)
            {
                var contentPos = Content.anchoredPosition;
                var viewportHeight = ViewPort.rect.height;
                var displayTop = contentPos.y;
                TopBound = -1;
                BottomBound = -1;
                for (var i = 0; i < ItemList.Count; i++)
                {
                    var item = ItemList[i];
                    var itemPos = item.anchoredPosition;

                    // Hidden when its bottom, measured down from the content top, is above the
                    // scrolled offset, or its top is below the viewport. With content y 200 and
                    // viewport height 300: an item at y -100, height 50, ends at 150 < 200 and is
                    // hidden; an item at y -600 gives 400 > 300 and is hidden.
                    if (-(itemPos.y - item.sizeDelta.y) < displayTop || -(contentPos.y + itemPos.y) > viewportHeight)
                    {
                        OnItemClipped(item, i, false);
                    }
                    else
                    {
                        // TopBound is set only once, at the first visible index, while BottomBound
                        // keeps moving to the latest visible index; hidden items between them
                        // don't change either bound.
                        if (i > TopBound && TopBound < 0)
                        {
                            TopBound = i;
                        }

                        if (i > BottomBound)
                        {
                            BottomBound = i;
                        }

                        OnItemClipped(item, i, true);
                    }
                }
            }
            else
            {
                var contentPos = Content.anchoredPosition;
                var viewportHeight = ViewPort.rect.height;
                var displayBottom = contentPos.y;

                TopBound = -1;
                BottomBound = -1;

                for (var i = 0; i < ItemList.Count; i++)
                {
                    var item = ItemList[i];
                    var itemPos = item.anchoredPosition;

                    // Content grows upward: an item is below the view when its top (y + height) is
                    // under -contentPos.y, and above it when its offset position is past the
                    // viewport height.
                    if (itemPos.y + item.sizeDelta.y < -displayBottom || contentPos.y + itemPos.y > viewportHeight)
                    {
                        OnItemClipped(item, i, false);
                    }
                    else
                    {
                        if (i > TopBound && TopBound < 0)
                        {
                            TopBound = i;
                        }

                        if (i > BottomBound)
                        {
                            BottomBound = i;
                        }

                        OnItemClipped(item, i, true);
                    }
                }
            }
        }

        public void RefreshVisible()
        {
            // When no bounds are recorded, runs a clip pass now instead of waiting for LateUpdate;
            // if nothing is visible after it, there is nothing to refresh.
            if (TopBound == -1 || BottomBound == -1)
            {
                NeedUpdateClip = true;
                UpdateClip();

                if (TopBound == -1 || BottomBound == -1)
                    return;
            }

            // Refreshes every index from the first to the last visible item, including any hidden
            // ones in between.
            for (var i = TopBound; i <= BottomBound; i++)
            {
                var item = ItemList[i];
                OnItemRefresh(item, i);
            }
        }

        void ClipHorizontal()
        {
            var contentPos = Content.anchoredPosition;
            var viewportWidth = ViewPort.rect.width;

            var displayLeft = contentPos.x;

            TopBound = -1;
            BottomBound = -1;

            for (var i = 0; i < ItemList.Count; i++)
            {
                var item = ItemList[i];
                var itemPos = item.anchoredPosition;

                // Hidden when its right edge (x + width) is left of -contentPos.x, or its left
                // edge, shifted by the content, starts past the viewport width. For example, with
                // content x -300, an item at x 100 with width 150 ends at 250 < 300 and is hidden.
                if (itemPos.x + item.sizeDelta.x < -displayLeft || contentPos.x + itemPos.x > viewportWidth)
                {
                    OnItemClipped(item, i, false);
                }
                else
                {
                    if (i > TopBound && TopBound < 0)
                    {
                        TopBound = i;
                    }

                    if (i > BottomBound)
                    {
                        BottomBound = i;
                    }

                    OnItemClipped(item, i, true);
                }
            }

        }

        /// <summary>
        /// Default hook shows the item's GameObject when result is true and hides it when false.
        /// </summary>
        public virtual void OnItemClipped(RectTransform rect, int index, bool result)
        {
            rect.gameObject.SetActive(result);
        }

        /// <summary>
        /// Empty hook that RefreshVisible calls for each index in the visible range.
        /// </summary>
        public virtual void OnItemRefresh(RectTransform rect, int index)
        {
        }
    }
}
