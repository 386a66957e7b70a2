/*
 * Keeps one multicast delegate per event name. Adding chains a listener onto it, and dispatching
 * calls the chain only when its stored type is the delegate type asked for.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Named game-wide events: listeners are added by name and called when that name is dispatched.
/// </summary>
public static class Messenger
{
    static Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

    public static void AddEventListener(string name, Action listener)
    {
        Delegate current;
        listeners.TryGetValue(name, out current);
        // Combining with a null current starts a new chain. Adding the same listener twice makes
        // it run twice.
        listeners[name] = Delegate.Combine(current, listener);
    }

    public static void DispatchEvent(string name)
    {
        Action call = Find(name) as Action;
        if (call != null)
        {
            call();
        }
    }

    public static void DispatchEvent<T1, T2>(string name, T1 arg1, T2 arg2)
    {
        // The cast is null unless the stored chain is an Action<T1, T2>. In that case nothing runs
        // and no error is raised.
        Action<T1, T2> call = Find(name) as Action<T1, T2>;
        if (call != null)
        {
            call(arg1, arg2);
        }
    }

    static Delegate Find(string name)
    {
        Delegate call;
        listeners.TryGetValue(name, out call);
        return call;
    }
}
