/*
 * Registers the three loader wrapper classes with the given Lua state.
 */
using LuaInterface;

public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		Loaders_AssetRefSpriteLoaderMonoWrap.Register(L);
		Loaders_AssetRefLoaderGenericMono_SpriteAnimationWrap.Register(L);
		Loaders_AssetRefLoaderGenericMono_UnityEngine_GameObjectWrap.Register(L);
	}
}
