/*
 * Gives each event class T its own static handler list, because EventBase<T> is a separate type
 * for each T. CallSync runs every handler by reflection with the event object and logs any
 * handler's exception so the rest still run. LockCount drops a call that arrives while handlers
 * for the same T are running.
 */
using System;
using System.Reflection;

public abstract class EventBaseParent
{
    /// <summary>
    /// A single one-element argument array is reused for every reflective invoke, which avoids an
    /// allocation per handler.
    /// </summary>
    protected static object[] objectArrayForOptimization = new object[1];

    public abstract void CallSync();
}

public class EventBase<T> : EventBaseParent where T : EventBase<T>
{
    private static Events.EventDelegate<T> events = null;

    private static int LockCount = 0;

    public override void CallSync()
    {
        if (events == null)
            return;

        // A nested call for this T made from inside a handler is dropped, not queued.
        if (LockCount > 0)
            return;

        MakeCall();
    }

    public static void Subscribe(Events.EventDelegate<T> del)
    {
        // A handler that is already subscribed is refused, so it never runs twice.
        if(events != null)
			if(Array.IndexOf(events.GetInvocationList(), del) >= 0)
				return;
        events += del;
    }

    public static void Unsubscribe(Events.EventDelegate<T> del)
    {
        events -= del;
    }

    private void MakeCall()
    {
		LockCount++;
        foreach (var eventDelegate in events.GetInvocationList())
        {
            objectArrayForOptimization[0] = this;
            try
            {
                // An exception thrown by the handler arrives wrapped in TargetInvocationException,
                // so the inner exception's message and method are logged.
                eventDelegate.Method.Invoke(eventDelegate.Target, objectArrayForOptimization);
            }
            catch (TargetInvocationException e)
            {
                UnityEngine.Debug.LogError("EventSystem. Exception \"" + e.InnerException.Message + "\" occurs in invocation event \"" +
                                        eventDelegate.Method.Name + "\" for \"" + eventDelegate.Method.DeclaringType.Name +
                                        "\". Exception occurs in function \"" + e.InnerException.TargetSite.Name +
                                        "\" in \"" + e.InnerException.TargetSite.DeclaringType + "\".");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("EventSystem. Exception in subscriber invoke: " + e.Message + Environment.NewLine + e.StackTrace);
            }
        }
		LockCount--;
    }
}
