// Stand-in for the Unity engine (UnityEngine.Events): plain replacement so the game's scripts run on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Unity also defines EditorAndRuntime = 1, which this stub leaves out.
    /// </summary>
    public enum UnityEventCallState
    {
        Off = 0,
        RuntimeOnly = 2
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal class Persistent
        {
            public Delegate call;
            public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
            public object[] argument;
        }

        internal List<Persistent> persistent = new List<Persistent>();
        internal List<Delegate> runtime = new List<Delegate>();

        public void SetPersistentListenerState(int index, UnityEventCallState state) => persistent[index].state = state;

        internal void AddPersistent(Delegate call) => persistent.Add(new Persistent { call = call });

        internal UnityEventBase Clone(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = new List<Persistent>();
            copy.runtime = new List<Delegate>();
            foreach (Persistent p in persistent)
            {
                Delegate call = p.call;
                if (call.Target is Object t && map.TryGetValue(t, out object mapped))
                {
                    call = Delegate.CreateDelegate(call.GetType(), mapped, call.Method);
                }
                object[] argument = p.argument == null ? null : new[] { p.argument[0] is Object a && map.TryGetValue(a, out object m) ? m : p.argument[0] };
                copy.persistent.Add(new Persistent { call = call, state = p.state, argument = argument });
            }
            return copy;
        }

        internal void InvokeAll(object[] args)
        {
            List<(Delegate, object[])> calls = new List<(Delegate, object[])>();
            foreach (Persistent p in persistent)
            {
                if (p.state != UnityEventCallState.Off && (!(p.call.Target is Object o) || o))
                {
                    calls.Add((p.call, p.argument ?? args));
                }
            }
            calls.AddRange(runtime.Select(d => (d, args)));
            foreach ((Delegate d, object[] a) in calls)
            {
                try
                {
                    d.DynamicInvoke(a);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        /// <summary>
        /// Unity's UnityEvent has no such method; adding persistent listeners there goes through
        /// the editor-only UnityEventTools.
        /// </summary>
        public void AddPersistentListener(UnityAction call) => AddPersistent(call);
        // HOST: a persistent call with a fixed argument (the scene's object parameter), remapped in clones.
        public void AddPersistentListener<T>(UnityAction<T> call, T argument) => persistent.Add(new Persistent { call = call, argument = new object[] { argument } });
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistent(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}
