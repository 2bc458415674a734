/*
 * Binds the generated wraps into a LuaState and sets loader components as Lua globals. From Lua it
 * checks that __eq compares the objects behind the values. It also checks that tostring gives the
 * object's name and type, and that a wrapped function called with the wrong number of arguments
 * raises an error that pcall can catch.
 */
using CSGUI;
using Loaders;
using LuaInterface;
using UnityEngine;
using Xunit;

namespace CSGUI.Tests
{
    public class LuaTests
    {
        [Fact]
        public void BoundLoadersCompareAndNameThemselvesInLua()
        {
            var lua = new LuaState();
            LuaBinder.Bind(lua);
            var image = new GameObject("Icon").AddComponent<CSGUIImage>();
            lua["a"] = image;
            // The same object set as two globals gives two userdata, so "a == b" holds only
            // through __eq.
            lua["b"] = image;
            lua["c"] = new GameObject("Other").AddComponent<CSGUIImage>();
            lua["g"] = new GameObject("Prefab").AddComponent<AssetRefLoaderGenericMono<GameObject>>();
            lua["s"] = new GameObject("Anim").AddComponent<AssetRefLoaderGenericMono<SpriteAnimation>>();

            Assert.True(lua.DoString<bool>("return a == b"));
            Assert.False(lua.DoString<bool>("return a == c or g == s or s == g"));
            Assert.Equal("Icon (CSGUIImage)", lua.DoString<string>("return tostring(a)"));
            Assert.Equal("Anim (AssetRefLoaderGenericMono`1)", lua.DoString<string>("return tostring(s)"));

            // __eq is called with one argument, so the count check fails and pcall returns the
            // message.
            var error = lua.DoString<string>("local ok, err = pcall(getmetatable(a).__eq, a) return err");
            Assert.Contains("'1' arguments", error);
        }
    }
}
