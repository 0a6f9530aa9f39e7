/*
 * The game's events (Common/EventListening.cs): a window registers what to do when an event of a
 * kind happens, for one of its listener kinds (a badge to draw, a part to refresh); whoever makes
 * the event happen sends a notice, and every listener of that kind of event runs with the notice's
 * value. A window that registers on every redraw asks for one listener of that event and listener
 * kind (isOnly), so the last registration replaces the ones before.
 */
using System;
using System.Collections.Generic;
using Common;

public class AppEvtMgr
{
    private static AppEvtMgr mInstance;

    public static AppEvtMgr Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AppEvtMgr();
            }
            return mInstance;
        }
    }

    private class Listener
    {
        public EvtListenerType Type;
        public Action<object> Callback;
    }

    private readonly Dictionary<EvtType, List<Listener>> mListeners = new Dictionary<EvtType, List<Listener>>();

    public void Register(EvtItemData item, EvtListenerType listenerType, Action<object> callback, bool isOnly = false)
    {
        List<Listener> list;
        if (!mListeners.TryGetValue(item.EventType, out list))
        {
            list = new List<Listener>();
            mListeners[item.EventType] = list;
        }
        if (isOnly)
        {
            list.RemoveAll(l => l.Type == listenerType);
        }
        list.Add(new Listener { Type = listenerType, Callback = callback });
    }

    /// <summary>Runs the listeners of the event's kind with the value, or with the event's data when no value is given.</summary>
    public void SendNotice(EvtItemData item, object value = null)
    {
        List<Listener> list;
        if (!mListeners.TryGetValue(item.EventType, out list))
        {
            return;
        }
        foreach (Listener listener in list.ToArray())
        {
            listener.Callback(value ?? item.Data);
        }
    }
}
