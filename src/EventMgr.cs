/*
 * Event handlers kept per owner (a window passes its name) and event type. FireEvent calls every
 * handler of the type; UnregisterEvent drops all of an owner's handlers.
 */
using System;
using System.Collections.Generic;

public static class EventMgr
{
    private static Dictionary<string, Dictionary<EventMgrEventType, Action<EventMgrEventType, MixedValue>>> mHandlers
        = new Dictionary<string, Dictionary<EventMgrEventType, Action<EventMgrEventType, MixedValue>>>();

    public static void RegisterEvent(string owner, EventMgrEventType type, Action<EventMgrEventType, MixedValue> handler)
    {
        Dictionary<EventMgrEventType, Action<EventMgrEventType, MixedValue>> handlers;
        if (!mHandlers.TryGetValue(owner, out handlers))
        {
            handlers = new Dictionary<EventMgrEventType, Action<EventMgrEventType, MixedValue>>();
            mHandlers.Add(owner, handlers);
        }
        handlers[type] = handler;
    }

    public static void UnregisterEvent(string owner)
    {
        mHandlers.Remove(owner);
    }

    public static void FireEvent(EventMgrEventType type, MixedValue para = null)
    {
        // Collected first, as a handler may unregister (e.g. by closing its window).
        List<Action<EventMgrEventType, MixedValue>> toCall = new List<Action<EventMgrEventType, MixedValue>>();
        foreach (var handlers in mHandlers.Values)
        {
            Action<EventMgrEventType, MixedValue> handler;
            if (handlers.TryGetValue(type, out handler) && handler != null)
            {
                toCall.Add(handler);
            }
        }

        for (int i = 0; i < toCall.Count; i++)
        {
            toCall[i](type, para);
        }
    }
}
