/*
 * List item holding child cells; GetItem returns the cell at an index and throws when it is out of
 * range.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;
using LuaInterface;

namespace CSGUI
{
    public class CSGUIListColumn : CSGUIListItem
    {
        [NoToLua]
        public CSGUIListItem[] Cells;

        public CSGUIListItem GetItem(int index)
        {
            return Cells[index];
        }
    }
}
