// Replacement for tolua's runtime (LuaInterface): the calls the generated wraps make, handing the Lua work on to KeraLua.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t)
        {
        }
    }

    public class NoToLuaAttribute : Attribute
    {
    }

    public class LuaState
    {
        // lua_error would longjmp over .NET frames: a function's error is raised by this Lua wrapper instead
        const string WrapChunk = @"local err = {}
return err, function(f)
    return function(...)
        local r = table.pack(f(...))
        if r[1] == err then error(r[2], 2) end
        return table.unpack(r, 1, r.n)
    end
end";

        readonly Lua m_Lua = new Lua(true);
        readonly List<LuaFunction> m_Functions = new List<LuaFunction>();

        public LuaState()
        {
            m_Lua.DoString(WrapChunk);
            m_Lua.SetField((int)LuaRegistry.Index, "tolua_wrap");
            m_Lua.SetField((int)LuaRegistry.Index, "tolua_error");
        }

        public object this[string name]
        {
            set
            {
                ToLua.Push(m_Lua.Handle, value);
                m_Lua.SetGlobal(name);
            }
        }

        public void BeginClass(Type t, Type baseType, string name)
        {
            name = name ?? t.Name;
            ToLua.s_Classes[t] = name;
            m_Lua.NewMetaTable(name);
            m_Lua.PushCopy(-1);
            m_Lua.SetField(-2, "__index");
            string baseName;
            if (baseType != null && ToLua.s_Classes.TryGetValue(baseType, out baseName))
                m_Lua.SetMetaTable(baseName);
        }

        public void RegFunction(string name, LuaCSFunction func)
        {
            var function = new LuaFunction(func);
            m_Functions.Add(function);
            m_Lua.GetField(LuaRegistry.Index, "tolua_wrap");
            m_Lua.PushCFunction(function);
            m_Lua.Call(1, 1);
            m_Lua.SetField(-2, name);
        }

        public void EndClass()
        {
            m_Lua.Pop(1);
        }

        public T DoString<T>(string chunk)
        {
            var top = m_Lua.GetTop();
            // A failed load or run comes out here as a plain Exception carrying the Lua message,
            // where tolua throws its own LuaException.
            if (m_Lua.DoString(chunk))
                throw new Exception(m_Lua.ToString(-1));
            var index = top + 1;
            object result;
            switch (m_Lua.Type(index))
            {
                case LuaType.Boolean: result = m_Lua.ToBoolean(index); break;
                case LuaType.Number: result = m_Lua.ToNumber(index); break;
                case LuaType.String: result = m_Lua.ToString(index); break;
                default: result = ToLua.ToObject(m_Lua.Handle, index); break;
            }
            m_Lua.SetTop(top);
            return (T)result;
        }
    }

    public static class ToLua
    {
        internal static readonly Dictionary<Type, string> s_Classes = new Dictionary<Type, string>();
        static readonly List<object> s_Objects = new List<object>();

        // A userdata holding the object's index, with the metatable of the nearest registered class
        public static void Push(IntPtr L, object obj)
        {
            var lua = Lua.FromIntPtr(L);
            // Each push makes a new userdata with a new index, so one object pushed twice gives
            // two different Lua values. tolua instead reuses one userdata for each live object.
            Marshal.WriteInt32(lua.NewUserData(sizeof(int)), s_Objects.Count);
            s_Objects.Add(obj);
            for (var t = obj.GetType(); t != null; t = t.BaseType)
            {
                string name;
                if (s_Classes.TryGetValue(t, out name))
                {
                    lua.SetMetaTable(name);
                    break;
                }
            }
        }

        public static object ToObject(IntPtr L, int index)
        {
            var data = Lua.FromIntPtr(L).ToUserData(index);
            return data == IntPtr.Zero ? null : s_Objects[Marshal.ReadInt32(data)];
        }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            var top = Lua.FromIntPtr(L).GetTop();
            if (top != count)
                throw new Exception(string.Format("no overload for method takes '{0}' arguments", top));
        }

        public static int op_ToString(IntPtr L)
        {
            Lua.FromIntPtr(L).PushString(ToObject(L, 1).ToString());
            return 1;
        }
    }

    public static class LuaDLL
    {
        public static void lua_pushboolean(IntPtr L, bool value)
        {
            Lua.FromIntPtr(L).PushBoolean(value);
        }

        // Hands the error to the Lua wrapper of the calling function, which raises it
        public static int toluaL_exception(IntPtr L, Exception e, string msg)
        {
            var lua = Lua.FromIntPtr(L);
            lua.GetField(LuaRegistry.Index, "tolua_error");
            lua.PushString(msg ?? e.Message);
            // tolua raises the Lua error right here. This stub raises nothing: it returns the
            // error marker and the message as two results, and the wrapper turns them into
            // error(msg, 2).
            return 2;
        }
    }
}
