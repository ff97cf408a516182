using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public static class ExtensionMethods
{
    /// <summary>
    /// A random element, through UnityEngine.Random. The list must not be empty.
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void AddEvent(this EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> handler)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(handler);
        trigger.triggers.Add(entry);
    }
}
