/*
 * Registers the loader component closed over GameObject as a Lua class based on MonoBehaviour,
 * binding the __eq and __tostring metamethods between BeginClass and EndClass.
 */
using System;
using LuaInterface;

public class Loaders_AssetRefLoaderGenericMono_UnityEngine_GameObjectWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Loaders.AssetRefLoaderGenericMono<UnityEngine.GameObject>), typeof(UnityEngine.MonoBehaviour), "AssetRefLoaderGenericMono_UnityEngine_GameObject");
		L.RegFunction("__eq", new LuaCSFunction(Loaders_AssetRefLoaderGenericMono_UnityEngine_GameObjectWrap.op_Equality));
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	/// <summary>
	/// Marks the method as a native callback so that Lua can call it under ahead-of-time
	/// compilation.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool b = lhs == rhs;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			result = 1;
		}
		catch (Exception ex)
		{
			// An argument that is not a UnityEngine.Object fails the cast and ends up here, where
			// the exception becomes a Lua error.
			result = LuaInterface.LuaDLL.toluaL_exception(L, ex, null);
		}
		return result;
	}
}
