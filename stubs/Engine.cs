// Stand-in for the Unity engine (UnityEngine): the host-side frame loop that drives the replacement engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        internal static string pendingScene;
        internal static bool building;
        static bool inEndOfFrame;
        internal static double time;

        public static event Action<float> LateTick;
        public static event Action Resetting;
        public static bool InFrame { get; private set; }

        internal static bool Immediate => !building;

        public static void Step(float deltaTime = 1f / 60)
        {
            InFrame = true;
            try
            {
                Time.frameCount++;
                Time.deltaTime = deltaTime;
                time += deltaTime;
                Input.BeginFrame();
                foreach (Behaviour b in ActiveComponents<Behaviour>())
                {
                    if (b.enabledState && !b.started)
                    {
                        b.started = true;
                        object r = Call(b, "Start");
                        if (r is IEnumerator e && b is MonoBehaviour m)
                        {
                            StartCoroutine(m, e, null);
                        }
                    }
                }
                Physics2D.CheckTriggers();
                // Only Update is sent to behaviours in this step; Unity also calls FixedUpdate and
                // LateUpdate on them, which this step does not send.
                Message("Update");
                foreach (Animator a in ActiveComponents<Animator>())
                {
                    if (a.enabledState)
                    {
                        a.Tick(deltaTime);
                    }
                }
                AudioSource.Tick();
                RunCoroutines(false);
                foreach (Delegate d in LateTick?.GetInvocationList() ?? new Delegate[0])
                {
                    try
                    {
                        ((Action<float>)d)(deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                inEndOfFrame = true;
                RunCoroutines(true);
                inEndOfFrame = false;
                ProcessDestroyQueue();
                if (pendingScene != null)
                {
                    string s = pendingScene;
                    pendingScene = null;
                    SceneManager.LoadNow(s);
                }
            }
            finally
            {
                inEndOfFrame = false;
                InFrame = false;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++)
            {
                Step(1f / 60);
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentValue == null)
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            building = false;
            time = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0;
            PlayerPrefs.Clear();
            Resources.Clear();
            Input.Clear();
            AudioSource.Clear();
            Physics2D.Clear();
            Camera.fallback = null;
            Random.rng = new System.Random(0);
            Application.runningPlatform = Application.defaultPlatform;
            AudioListener.volume = 1;
            EventSystems.EventSystem.current = null;
            AndroidJavaObject.Clear();
            SceneManager.Clear();
            Resetting?.Invoke();
        }

        // The components of type T on the active objects among gos (all objects if none given).
        internal static List<T> ActiveComponents<T>(IEnumerable<GameObject> gos = null) =>
            (gos ?? objects).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        static void Message(string name)
        {
            foreach (Behaviour b in ActiveComponents<Behaviour>())
            {
                if (b.enabledState && b.started && !b.destroyed)
                {
                    Call(b, name);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            (Type, string, int) key = (type, name, paramCount);
            if (methods.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == paramCount);
                if (found != null)
                {
                    break;
                }
            }
            methods[key] = found;
            return found;
        }

        // The method taking one argument when one is given, else none; failing that, the other.
        internal static MethodInfo FindReceiver(Type type, string name, bool withArg) =>
            FindMethod(type, name, withArg ? 1 : 0) ?? FindMethod(type, name, withArg ? 0 : 1);

        internal static object Call(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Invoke(m, target, null);
        }

        // Passes arg if the method takes one.
        internal static object Invoke(MethodInfo m, object target, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                MethodInfo m = FindReceiver(c.GetType(), name, hasValue);
                if (m != null)
                {
                    Invoke(m, c, value);
                }
            }
        }

        // Lifecycle

        internal static void WakeBehaviour(Behaviour b)
        {
            if (b.destroyed || !b.go.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enabledState && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enabledState = true;
                Call(b, "OnEnable");
            }
        }

        internal static void DisableBehaviour(Behaviour b)
        {
            if (b.enabledState)
            {
                b.enabledState = false;
                Call(b, "OnDisable");
            }
        }

        // Stops a behaviour's coroutines and runs its OnDisable.
        static void Stop(Behaviour b)
        {
            if (b is MonoBehaviour m)
            {
                StopCoroutines(m, c => true);
            }
            DisableBehaviour(b);
        }

        static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (Transform c in root.transform.children.ToArray())
            {
                foreach (GameObject g in Hierarchy(c.gameObject))
                {
                    yield return g;
                }
            }
        }

        static void Activate(GameObject root)
        {
            foreach (Behaviour b in ActiveComponents<Behaviour>(Hierarchy(root)))
            {
                WakeBehaviour(b);
            }
        }

        static void Deactivate(GameObject root)
        {
            foreach (GameObject g in Hierarchy(root).ToList())
            {
                foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                {
                    Stop(b);
                }
            }
        }

        // Wakes or disables the behaviours under go when a change turned it on or off in the hierarchy.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was && !now)
            {
                Deactivate(go);
            }
            else if (!was && now && Immediate)
            {
                Activate(go);
            }
        }

        // Wakes what a scene builder built (nothing wakes while building).
        internal static void Sync()
        {
            foreach (Behaviour b in ActiveComponents<Behaviour>())
            {
                WakeBehaviour(b);
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + t));
            }
        }

        static bool Due(double at) => at <= time + 1e-4;

        static void ProcessDestroyQueue()
        {
            List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(p => Due(p.Value));
            destroyQueue.RemoveAll(p => Due(p.Value));
            foreach (KeyValuePair<Object, double> p in due)
            {
                DestroyNow(p.Key);
            }
        }

        /// <summary>
        /// A Transform matches none of the branches below and is left untouched with no message,
        /// whereas Unity refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go).ToList();
                Deactivate(go);
                foreach (GameObject g in all)
                {
                    foreach (Behaviour b in g.components.OfType<Behaviour>().ToArray())
                    {
                        if (b.awoken)
                        {
                            Call(b, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                    objects.Remove(g);
                }
                if (go.transform.parentValue != null)
                {
                    go.transform.parentValue.children.Remove(go.transform);
                }
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is Behaviour b)
                {
                    Stop(b);
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        internal static void MarkDontDestroy(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root of the hierarchy is marked, so a child passed in keeps its whole tree
                // across scene loads; Unity applies DontDestroyOnLoad only to root objects and
                // warns when given anything else.
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentValue == null && !go.dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            destroyQueue.RemoveAll(p => p.Key.destroyed);
        }

        internal static GameObject Find(string name)
        {
            if (!name.Contains("/"))
            {
                return objects.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
            }
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = path.Substring(0, slash);
            string rest = path.Substring(slash + 1);
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.transform.parentValue == null && g.name == first && g.activeSelf)
                {
                    Transform t = g.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner && !c.done && match(c))
                {
                    c.done = true;
                    coroutines.Remove(c);
                }
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.wait;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame && Time.frameCount >= co.waitFrame;
            }
            if (endOfFrame || Time.frameCount <= co.waitFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Due(co.resumeTime);
            }
            if (w is Coroutine c)
            {
                return c.done;
            }
            if (w is CustomYieldInstruction y)
            {
                return !y.keepWaiting;
            }
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    co.wait = null;
                    Advance(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (co.done)
                {
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                    }
                    continue;
                }
                object cur = top.Current;
                co.waitFrame = Time.frameCount;
                if (cur is WaitForSeconds s)
                {
                    co.resumeTime = time + s.seconds;
                }
                else if (cur is WaitForEndOfFrame)
                {
                    co.waitFrame = InFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                else if (cur is Coroutine c && c.done)
                {
                    continue;
                }
                else if (cur is CustomYieldInstruction y)
                {
                    if (!y.keepWaiting)
                    {
                        continue;
                    }
                }
                else if (cur is IEnumerator e)
                {
                    co.stack.Push(e);
                    continue;
                }
                co.wait = cur;
                return;
            }
            coroutines.Remove(co);
            foreach (Coroutine waiter in coroutines.ToArray())
            {
                if (waiter.wait == co && !waiter.done && waiter.owner && waiter.owner.gameObject.activeInHierarchy)
                {
                    waiter.wait = null;
                    Advance(waiter);
                }
            }
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<object, object> p in map.ToList())
                {
                    if (p.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, (Component)p.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, false);
                }
            }
            finally
            {
                building = wasBuilding;
            }
            if (Immediate && clone.activeInHierarchy)
            {
                Activate(clone);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name, source.transform is RectTransform);
            g.tag = source.tag;
            g.layer = source.layer;
            g.activeSelfValue = source.activeSelfValue;
            g.transform.CopyFrom(source.transform);
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n.go = g;
                    g.components.Add(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.parentValue = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        // A type's instance fields, its own and its bases' below Component (or object).
        static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                }
                found = fields[type] = list.ToArray();
            }
            return found;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    continue;
                }
                object v = f.GetValue(from);
                if (Copyable(v))
                {
                    f.SetValue(to, CloneValue(v, map));
                }
            }
        }

        static bool Copyable(object v)
        {
            if (v == null || v is string || v is Object || v is Array || v is UnityEventBase)
            {
                return true;
            }
            Type t = v.GetType();
            return t.IsValueType || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || OwnSerializable(t);
        }

        static bool OwnSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out object m) ? m : o;
            }
            if (v is UnityEventBase ev)
            {
                return ev.Clone(map);
            }
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(CloneValue(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in list)
                {
                    n.Add(CloneValue(x, map));
                }
                return n;
            }
            if (OwnSerializable(v.GetType()))
            {
                object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
                foreach (FieldInfo f in Fields(v.GetType()))
                {
                    f.SetValue(n, CloneValue(f.GetValue(v), map));
                }
                return n;
            }
            return v;
        }
    }
}
