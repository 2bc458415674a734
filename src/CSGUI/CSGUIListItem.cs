/*
 * List entry with its position and a dirty flag that starts set.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using LuaInterface;

namespace CSGUI
{
    public class CSGUIListItem : CSGUIWidgetBase
    {
        public int Index;
        public bool IsDirty = true;
    }
}
