using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host: builds each scene's objects when it loads, builds the prefabs, and runs typed commands.
public static class Host
{
    public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
    static GameObject prefabs;

    // Call once after Engine.Reset (the program calls it once at start).
    public static void Start()
    {
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "src", "Game.csproj")))
        {
            repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
        }
        Resources.Folder = Path.Combine(repo, "src", "Resources");
        Application.streamingAssetsPath = Path.Combine(repo, "src", "StreamingAssets");
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (Scenes.TryGetValue(scene.name, out Action build))
            {
                build();
            }
        };
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        foreach (Type t in typeof(Host).Assembly.GetTypes())
        {
            MethodInfo build = t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes);
            if (t.Name.EndsWith("Scene") && build != null)
            {
                Scenes[t.Name.Substring(0, t.Name.Length - 5)] = (Action)build.CreateDelegate(typeof(Action));
            }
            t.GetMethod("Prefabs", BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes)?.Invoke(null, null);
        }
    }

    // ---- helpers for scene builders ----

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = components.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type c in components)
        {
            go.AddComponent(c);
        }
        return go;
    }

    // A UI object: Obj with a RectTransform.
    public static GameObject UI(string name, Transform parent, params Type[] components)
    {
        return Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
    }

    // A UI button whose click calls call (null: not wired).
    public static Button Btn(string name, Transform parent, UnityAction call, params Type[] components)
    {
        Button b = UI(name, parent, components.Append(typeof(Button)).ToArray()).GetComponent<Button>();
        if (call != null)
        {
            On(b.onClick, call);
        }
        return b;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static T Child<T>(string name, Transform parent) where T : Component
    {
        return Add<T>(Obj(name, parent));
    }

    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
                | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static void On(UnityEvent e, UnityAction call)
    {
        e.AddPersistentListener(call);
    }

    public static void On<T>(UnityEvent<T> e, UnityAction<T> call)
    {
        e.AddPersistentListener(call);
    }

    // Adds one state to the object's Animator (added when missing).
    public static Animator Anim(GameObject go, string state, float length, string next = null)
    {
        Animator a = go.GetComponent<Animator>();
        if (a == null)
        {
            a = go.AddComponent<Animator>();
        }
        a.AddState(state, length, next);
        return a;
    }

    public static Bone2D.Armature Arm(string name, Transform parent, string[] anims, float length = 1f, params string[] slots)
    {
        GameObject go = Obj(name, parent);
        foreach (string s in anims)
        {
            Anim(go, s, length);
        }
        Bone2D.Armature arm = Add<Bone2D.Armature>(go);
        Set(arm, "anims", anims);
        if (slots.Length > 0)
        {
            Transform holder = Obj("slots", go.transform).transform;
            foreach (string s in slots)
            {
                Child<Bone2D.Slot>(s, holder);
            }
        }
        return arm;
    }

    public static GameObject Prefab(string name, params Type[] components)
    {
        GameObject go = Obj(name, prefabs.transform, components);
        Resources.Register(name, go);
        return go;
    }

    // A popup prefab: root with T and its container (children go under popup.container).
    public static T Popup<T>(string name) where T : PelriVik.BasePopUp
    {
        T popup = Add<T>(Prefab(name, typeof(RectTransform)));
        popup.container = UI("container", popup.transform).GetComponent<RectTransform>();
        return popup;
    }

    public static TextAsset Text(string path)
    {
        return Resources.Load<TextAsset>(path);
    }

    public static GameObject Find(string path)
    {
        int i = path.IndexOf('/');
        string root = i < 0 ? path : path.Substring(0, i);
        foreach (Transform t in Roots().Where(r => r.name == root))
        {
            Transform f = i < 0 ? t : t.Find(path.Substring(i + 1));
            if (f != null && f.gameObject.activeInHierarchy)
            {
                return f.gameObject;
            }
        }
        return null;
    }

    // ---- commands ----

    // Runs one typed command; false on quit.
    public static bool Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return true;
        }
        GameObject go = a.Length > 1 && a[0] != "wait" && a[0] != "key" ? Lookup(a[1]) : null;
        GameObject target = a.Length > 2 && a[0] == "drag" ? Lookup(a[2]) : null;
        switch (a[0])
        {
            case "wait":
                Engine.Run(float.Parse(a[1], CultureInfo.InvariantCulture));
                break;
            case "click" when go != null:
                Click(go);
                break;
            case "drag" when go != null && target != null:
                Drag(go, target, a.Length > 3 ? float.Parse(a[3], CultureInfo.InvariantCulture) : 0.5f);
                break;
            case "key":
                Input.PressKey(Enum.Parse<KeyCode>(a[1], true));
                Engine.Step();
                break;
            case "tree" when go != null || a.Length == 1:
                foreach (Transform t in go != null ? new[] { go.transform } : Roots())
                {
                    Tree(t, "");
                }
                break;
            case "quit":
                return false;
            case "click":
            case "drag":
            case "tree":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    static GameObject Lookup(string path)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("no such object: " + path);
        }
        return go;
    }

    static IEnumerable<Transform> Roots()
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
    }

    static void Tree(Transform t, string indent)
    {
        IEnumerable<string> comps = t.GetComponents<Component>().Where(c => !(c is Transform))
            .Select(c => (c is Behaviour b && !b.enabled ? "-" : "") + c.GetType().Name);
        Console.WriteLine(indent + t.name + (comps.Any() ? " [" + string.Join(", ", comps) + "]" : ""));
        foreach (Transform c in t)
        {
            if (c.gameObject.activeSelf)
            {
                Tree(c, indent + "  ");
            }
        }
    }

    static Vector2 ScreenPos(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    // Like the event system: the first object from go upwards with an enabled handler gets the event.
    static void Send<T>(GameObject go, Action<T> call)
    {
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
        {
            List<T> handlers = t.GetComponents<Component>().OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();
            if (handlers.Count > 0)
            {
                handlers.ForEach(call);
                return;
            }
        }
    }

    static PointerEventData Pointer(Vector2 pos)
    {
        PointerEventData e = new PointerEventData(EventSystem.current);
        e.position = pos;
        e.pressPosition = pos;
        return e;
    }

    static void Click(GameObject go)
    {
        PointerEventData e = Pointer(ScreenPos(go));
        Input.SetMouse(e.position, true);
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
        Engine.Step();
        Input.SetMouse(e.position, false);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
        Engine.Step();
    }

    static void Drag(GameObject go, GameObject target, float hold)
    {
        Vector2 from = ScreenPos(go);
        Vector2 to = ScreenPos(target);
        PointerEventData e = Pointer(from);
        Input.SetMouse(from, true);
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
        Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
        Engine.Step();
        for (int i = 1; i <= 10; i++)
        {
            e.delta = (to - from) / 10;
            e.position = Vector2.Lerp(from, to, i / 10f);
            Input.SetMouse(e.position, true);
            Send<IDragHandler>(go, h => h.OnDrag(e));
            Engine.Step();
        }
        Engine.Run(hold);
        Input.SetMouse(to, false);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
        Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
        Engine.Step();
    }
}
