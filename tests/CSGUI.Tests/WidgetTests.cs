/*
 * Tests the list and click widgets by calling their handlers directly. The pointer handlers get an
 * empty PointerEventData. The clipper test builds rects by hand and calls RefreshVisible, then
 * checks which items stay active and which indexes were refreshed. LateUpdate is sent by hand to
 * show that the clipper reclips only once NeedUpdateClip is set.
 */
using System.Collections.Generic;
using CSGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CSGUI.Tests
{
    public class WidgetTests
    {
        class RefreshRecorder : CSGUIListClipper
        {
            /// <summary>
            /// Records each index that OnItemRefresh is called with.
            /// </summary>
            public List<int> Refreshed = new List<int>();

            public override void OnItemRefresh(RectTransform rect, int index)
            {
                Refreshed.Add(index);
            }
        }

        static RectTransform Rect(float x, float y, float width, float height)
        {
            var rect = new GameObject("Rect").AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }

        [Fact]
        public void ClickerRaisesItsEvents()
        {
            var clicker = new GameObject("Clicker").AddComponent<CSGUIImageClicker>();
            var raised = new List<string>();
            clicker.OnDownEvent.AddListener(() => raised.Add("down"));
            clicker.OnClickEvent.AddListener(() => raised.Add("click"));
            clicker.OnUpEvent.AddListener(() => raised.Add("up"));
            clicker.OnExitEvent.AddListener(() => raised.Add("exit"));
            var data = new PointerEventData();
            clicker.OnPointerDown(data);
            clicker.OnPointerClick(data);
            clicker.OnPointerUp(data);
            clicker.OnPointerExit(data);
            // Each handler raises its matching event, in the order the handlers were called.
            Assert.Equal(new[] { "down", "click", "up", "exit" }, raised);
        }

        // Five items of 10 in a viewport of 25
        [Theory]
        [InlineData(true, true, 0, 12, -10, 1, 3)]
        [InlineData(true, false, 0, -12, 10, 1, 3)]
        [InlineData(false, true, -12, 0, 10, 1, 3)]
        public void ClipperHidesTheItemsOutsideTheViewport(bool vertical, bool topDown, float contentX, float contentY, float step, int top, int bottom)
        {
            var clipper = new GameObject("List").AddComponent<RefreshRecorder>();
            clipper.IsVertical = vertical;
            clipper.IsTopDown = topDown;
            clipper.ViewPort = Rect(0, 0, 25, 25);
            clipper.Content = Rect(contentX, contentY, 50, 50);
            for (int i = 0; i < 5; i++)
                clipper.ItemList.Add(vertical ? Rect(0, i * step, 10, 10) : Rect(i * step, 0, 10, 10));

            clipper.RefreshVisible();
            Assert.Equal(top, clipper.TopBound);
            Assert.Equal(bottom, clipper.BottomBound);
            for (int i = 0; i < 5; i++)
                Assert.Equal(i >= top && i <= bottom, clipper.ItemList[i].gameObject.activeSelf);
            Assert.Equal(bottom - top + 1, clipper.Refreshed.Count);

            clipper.ItemList.ForEach(item => item.gameObject.SetActive(true));
            // Without NeedUpdateClip, LateUpdate leaves the reactivated items alone.
            clipper.gameObject.SendMessage("LateUpdate");
            Assert.True(clipper.ItemList[4].gameObject.activeSelf);
            clipper.NeedUpdateClip = true;
            clipper.gameObject.SendMessage("LateUpdate");
            // With NeedUpdateClip set, LateUpdate clips again and hides item 4.
            Assert.False(clipper.ItemList[4].gameObject.activeSelf);
        }

        [Fact]
        public void ColumnGivesItsCell()
        {
            var column = new GameObject("Column").AddComponent<CSGUIListColumn>();
            column.Cells = new[] { new GameObject("A").AddComponent<CSGUIListItem>(), new GameObject("B").AddComponent<CSGUIListItem>() };
            // GetItem returns the cell at that index.
            Assert.Same(column.Cells[1], column.GetItem(1));
        }
    }
}
