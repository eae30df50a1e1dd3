/*
 * Static front for the per-type handler lists. Call queues an event object and Update later runs
 * each queued event, while CallSync runs one at once.
 */
using System.Collections.Generic;

public class Events
{
    private static List<EventBaseParent> execList = new List<EventBaseParent>();
    private static List<EventBaseParent> backList = new List<EventBaseParent>();

    public delegate void EventDelegate<T>(T eventObject) where T : EventBase<T>;

    public static void Subscribe<T>(EventDelegate<T> del) where T : EventBase<T>
    {
        EventBase<T>.Subscribe(del);
    }

    public static void Unsubscribe<T>(EventDelegate<T> del) where T : EventBase<T>
    {
        EventBase<T>.Unsubscribe(del);
    }

    public static void Call<T>(T eventObject) where T : EventBase<T>
    {
        execList.Add(eventObject);
    }

    public static void CallSync<T>(T eventObject) where T : EventBase<T>
    {
        eventObject.CallSync();
    }

    public static void Update()
    {
        // The lists are swapped before running. Events that handlers queue during this pass go
        // into the fresh list and run on the next Update, instead of changing the list being
        // iterated.
        var lastList = execList;
        execList = backList;
        backList = lastList;


        foreach (var eventBase in backList)
        {
            eventBase.CallSync();
        }
        backList.Clear();
    }
}
