using System;
using System.Collections.Generic;

/// <summary>
/// Named events: handlers take (id, param), where id is the event's own (int)EventName.
/// </summary>
public class EventMgr
{
    private Dictionary<EventName, List<Action<int, object>>> m_DicEvent = new Dictionary<EventName, List<Action<int, object>>>();

    public void AddEvent(EventName eventName, Action<int, object> callBack)
    {
        List<Action<int, object>> listCallBack;
        if (!m_DicEvent.TryGetValue(eventName, out listCallBack))
        {
            listCallBack = new List<Action<int, object>>();
            m_DicEvent.Add(eventName, listCallBack);
        }
        listCallBack.Add(callBack);
    }

    /// <summary>
    /// Removes one registration; a method group passed again compares equal to the one added.
    /// </summary>
    public void RemoveEvent(EventName eventName, Action<int, object> callBack)
    {
        List<Action<int, object>> listCallBack;
        if (m_DicEvent.TryGetValue(eventName, out listCallBack))
        {
            listCallBack.Remove(callBack);
        }
    }

    /// <summary>
    /// Runs over a copy of the handlers, since a handler may close a view and so remove handlers
    /// while the event is being dispatched.
    /// </summary>
    public void DisEvent(EventName eventName, object param = null)
    {
        List<Action<int, object>> listCallBack;
        if (!m_DicEvent.TryGetValue(eventName, out listCallBack))
        {
            return;
        }
        List<Action<int, object>> copy = new List<Action<int, object>>(listCallBack);
        for (int i = 0; i < copy.Count; i++)
        {
            copy[i]((int)eventName, param);
        }
    }
}
