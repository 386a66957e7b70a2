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
    static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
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

    // A UI object at an anchored position.
    public static RectTransform Rect(string name, Transform parent, float x, float y, params Type[] components)
    {
        RectTransform r = UI(name, parent, components).GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        return r;
    }

    // A square target collider at local (x, y).
    public static BoxCollider2D Box(string name, Transform parent, float x, float y, float size, params Type[] components)
    {
        BoxCollider2D box = Add<BoxCollider2D>(Obj(name, parent, components));
        box.transform.localPosition = new Vector3(x, y, 0);
        box.size = Vector2.one * size;
        return box;
    }

    // A drag tool at (x, y) that raises hover (when given) over its targets.
    public static CollisionTriggerTool Tool(string name, Transform parent, float x, float y, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
    {
        CollisionTriggerTool tool = Add<CollisionTriggerTool>(Rect(name, parent, x, y, typeof(Image), typeof(UGUIDrag)).gameObject);
        tool.targets.AddRange(targets);
        if (hover != null)
        {
            On(tool.onHover, hover);
        }
        return tool;
    }

    // A button that passes its own object to call (the scene's object argument, remapped in clones).
    public static Button SelfBtn(string name, Transform parent, UnityAction<GameObject> call)
    {
        Button b = Btn(name, parent, null);
        b.onClick.AddPersistentListener(call, b.gameObject);
        return b;
    }

    // A button that passes its own transform to call (a popup opener: the popup grows from it).
    public static Button SelfBtn(string name, Transform parent, UnityAction<Transform> call)
    {
        Button b = Btn(name, parent, null);
        b.onClick.AddPersistentListener(call, b.transform);
        return b;
    }

    // ---- parts that every level page has ----

    // A level page on its canvas (scaled 0.01, so UI positions are pixels, 100 to a world unit),
    // with its celebration particles.
    public static T LevelPage<T>() where T : GamePageManager
    {
        GameObject canvas = UI("Canvas", null);
        canvas.transform.localScale = Vector3.one * 0.01f;
        T page = Add<T>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinishParticle", page.transform);
        page.quanpingParticle = Child<ParticleSystem>("QuanpingParticle", page.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmallParticle", page.transform);
        return page;
    }

    // The story text bar: a panel with the speaker's head (ShowText moves it to the speaker's side),
    // the line and the next button.
    public static BottomText Bottom(Transform canvas, string next = "Next")
    {
        BottomText bottom = Add<BottomText>(UI("BottomText", canvas));
        bottom.panel = UI("Panel", bottom.transform);
        bottom.headIcon = Add<Image>(UI("Head", bottom.panel.transform));
        bottom.headIcon.transform.localPosition = new Vector3(-600, 0, 0);
        bottom.text = Add<Text>(UI("Text", bottom.panel.transform));
        Btn(next, bottom.panel.transform, bottom.OnClickNext);
        return bottom;
    }

    // The btnHome, btnStore and btnMoregame of a UI controller, which it only slides in.
    public static void TopButtons(Component ui)
    {
        foreach (string name in new[] { "Home", "Store", "Moregame" })
        {
            Set(ui, "btn" + name, UI(name, ui.transform).GetComponent<RectTransform>());
        }
    }

    // A UI controller's hand hint, hidden until shown; the controller fades its Image.
    public static RectTransform HandTip(Transform ui)
    {
        RectTransform hand = Rect("HandTip", ui, 0, 0, typeof(Image));
        hand.gameObject.SetActive(false);
        return hand;
    }

    // The plate the tweezers drop pieces on: below the screen, with count hidden pieces.
    public static TweezerPlate Plate(Transform canvas, int count)
    {
        TweezerPlate plate = Add<TweezerPlate>(Rect("Plate", canvas, 0, -700).gameObject);
        plate.showPosition = new Vector2(0, -420);
        plate.pieces = UI("Pieces", plate.transform).transform;
        for (int i = 0; i < count; i++)
        {
            Rect("Piece" + (i + 1), plate.pieces, 40 * i - 20 * (count - 1), 0).gameObject.SetActive(false);
        }
        plate.gameObject.SetActive(false);
        return plate;
    }

    // The first tool bar: ShowUI slides in its children from 1 on (the tools); child 0 stays.
    public static RectTransform FirstBar(Transform ui)
    {
        RectTransform bar = Rect("FirstBar", ui, -90, 0);
        UI("Bg", bar);
        return bar;
    }

    // The second tool bar: its controller shows one icon set at a time in ScrollBar/Viewport/Content.
    public static RectTransform SecondBar(Transform ui)
    {
        RectTransform bar = Rect("SecondBar", ui, -120, 0);
        UI("Content", UI("Viewport", UI("ScrollBar", bar).transform).transform);
        return bar;
    }

    // An icon set of the second bar: toggles in one group, each passing itself to change when
    // switched (and switching close, when given, on or off with it).
    public static RectTransform Toggles(string name, Transform ui, UnityAction<GameObject> change, GameObject close, params string[] icons)
    {
        RectTransform set = Rect(name, ui, 0, 0, typeof(ToggleGroup));
        set.sizeDelta = new Vector2(150, 450);
        foreach (string icon in icons)
        {
            Toggle toggle = Add<Toggle>(UI(icon, set));
            toggle.group = set.GetComponent<ToggleGroup>();
            On(toggle.onValueChanged, on => change(toggle.gameObject));
            if (close != null)
            {
                On(toggle.onValueChanged, close.SetActive);
            }
        }
        return set;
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
            case "click" when Takes(go):
                Click(go);
                break;
            case "drag" when target != null && Takes(go):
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

    // Like the event system's raycast: a press passes by an object whose graphics all have it off.
    static bool Takes(GameObject go)
    {
        if (go == null)
        {
            return false;
        }
        Graphic[] graphics = go.transform.GetComponents<Graphic>();
        if (graphics.Length > 0 && !graphics.Any(g => g.enabled && g.raycastTarget))
        {
            Console.WriteLine("nothing took the pointer: " + go.name + " has no raycast target on");
            return false;
        }
        return true;
    }

    static Vector2 ScreenPos(GameObject go)
    {
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    // Like the event system: the first object from go upwards with an enabled handler gets the event.
    static void Send<T>(GameObject go, Action<T> call)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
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
        e.delta = (to - from) / 10;
        for (int i = 1; i <= 10; i++)
        {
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
