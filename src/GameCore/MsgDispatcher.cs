/*
 * Keeps one multicast listener per global event type. Adding combines the new delegate onto any
 * already stored, starting from null, and removing subtracts it, so a listener added twice needs
 * two removals. Removing from a type that was never added does nothing.
 */
using System.Collections.Generic;

namespace GameCore
{
    public enum GlobalEventType
    {
        APP_PAUSE,
    }

    public delegate void EventListener(params object[] args);

    public static class MsgDispatcher
    {
        static readonly Dictionary<GlobalEventType, EventListener> mListeners = new Dictionary<GlobalEventType, EventListener>();

        public static void AddEventListener(GlobalEventType type, EventListener listener)
        {
            EventListener listeners;
            mListeners.TryGetValue(type, out listeners);
            mListeners[type] = listeners + listener;
        }

        public static void RemoveEventListener(GlobalEventType type, EventListener listener)
        {
            EventListener listeners;
            if (mListeners.TryGetValue(type, out listeners))
                mListeners[type] = listeners - listener;
        }
    }
}
