using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

static class WashPageScene
{
    // The page sits on the canvas (scaled to world units), so popups open under Canvas. The girl
    // and her targets are world objects under GameView.
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        WashPageManager page = Add<WashPageManager>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinish", canvas.transform);
        page.quanpingParticle = Child<ParticleSystem>("Quanping", canvas.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmall", canvas.transform);

        WashGameViewController view = page.gameViewController = Add<WashGameViewController>(Obj("GameView"));
        Transform box = Obj("Container", view.transform).transform;
        Level4Story story = view.story = Add<Level4Story>(Obj("StoryView", box));
        story.mainArmatureGetUp = Arm("lv4getup", story.transform, new[] { "getup0", "getup1" });
        story.mainArmatureStandby = Arm("lv4standby", story.transform, new[] { "standby" }, 1f, "Mhair0", "Mhiar0_1");
        story.mainArmatureStandby.gameObject.SetActive(false);
        story.dialogueCsv = Text("Dialogue/Level4Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level4/head_mia"), Resources.Load<Sprite>("Level4/head_mom") };
        view.mainArmature = Arm("Girl", box, new[] { "idle", "ouch", "happy" }, 1f,
            "Mhair5", "Mhair0", "Mhiar0_1", "lipstickcolor_11", "Mbrow0", "eyelash1", "eye shadow2");
        Collider2D mouth = Box("Mouth", box, new Vector2(0, -1), 1);
        Collider2D drink = Box("Drink", box, new Vector2(0, -1), 1);
        Arm("DrinkArm", drink.transform, new[] { "idle", "drink" }, 1f, "cup_2").gameObject.SetActive(false);
        Collider2D hair = Box("Hair", box, new Vector2(0, 3), 1);
        Collider2D face = Box("Face", box, new Vector2(0, 0.5f), 1);
        Transform pimples = Obj("Pimples", box).transform;
        Collider2D[] spots = Enumerable.Range(1, 4).Select(i =>
        {
            Transform p = Obj("Pimple" + i, pimples).transform;
            Obj("Spot", p);
            return Box("Target", p, new Vector2(2, 2.5f - i), 0.6f);
        }).ToArray();
        view.oldMouse = Obj("OldMouse", box).transform;
        view.mousePos = Obj("MousePos", box).transform;
        view.mousePos.position = mouth.transform.position;

        WashUIController ui = page.uiController = Add<WashUIController>(UI("UI", canvas.transform));
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        ui.firstBar = Rect("FirstBar", ui.transform, new Vector2(-90, 0));
        UI("Progress", ui.firstBar); // ShowUI keeps the first child still; the tools are children 1 to 5
        view.tools = new[]
        {
            Tool("Brush", ui.firstBar, new Vector2(0, 300), view.OnTool1Hover, mouth),
            Tool("Cream", ui.firstBar, new Vector2(0, 150), view.OnTool2Hover, hair),
            Tool("Pimple", ui.firstBar, new Vector2(0, 0), view.OnTool3Hover, spots),
            Tool("Juice", ui.firstBar, new Vector2(0, -150), view.OnTool5Hover, drink),
            Tool("Makeup", ui.firstBar, new Vector2(0, -300), t => view.OnTool4Hover(), face),
        }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        view.tools[0].touchEnable = true;
        view.creamTool = view.tools[1];
        view.tools[3].clickTool = true;
        On(view.tools[3].onClick, view.ShowMakeJuicePopup);
        Arm("Cup", view.tools[3].transform, new[] { "idle" }, 1f, "cup_2").transform.SetAsFirstSibling();
        view.tools[4].GetComponent<CollisionTriggerTool>().hoverOnce = true;
        view.gameObject.SetActive(false);

        ui.secondBar = Rect("SecondBar", ui.transform, new Vector2(-120, 0));
        UI("Content", UI("Viewport", UI("ScrollBar", ui.secondBar).transform).transform);
        Btn("Close", ui.secondBar, ui.HideSecondBar);
        RectTransform styles = Rect("HairStyles", ui.transform, Vector2.zero);
        ToggleGroup group = Add<ToggleGroup>(styles.gameObject);
        UnityAction[] hairs = { view.One, view.Two, view.Three, view.Four };
        string[] names = { "One", "Two", "Three", "Four" };
        for (int i = 0; i < 4; i++)
        {
            Toggle toggle = Add<Toggle>(UI(names[i], styles));
            toggle.group = group;
            UnityAction style = hairs[i];
            On(toggle.onValueChanged, on => { if (on) style(); });
        }
        ui.SecondIcons = new[] { styles };

        ui.mouseRed = Rect("MouseRed", ui.transform, new Vector2(0, -200));
        ui.secondContent = UI("Content", ui.mouseRed).GetComponent<RectTransform>();
        ui.mouseRedIconParent = UI("Icons", ui.mouseRed).transform;
        Transform tabs = UI("Tabs", ui.mouseRed).transform;
        var looks = new (string name, UnityAction<GameObject> change)[]
        {
            ("Lipstick", view.ChangeLipstickIcons), ("Brow", view.ChangeEyebrowIcons),
            ("Liner", view.ChangeEyelinerIcons), ("Shadow", view.ChangeEyeshadowicons),
        };
        foreach (var look in looks)
        {
            RectTransform bar = Rect(look.name + "s", ui.mouseRedIconParent, Vector2.zero);
            for (int i = 1; i <= 3; i++)
            {
                Button icon = Btn(look.name + i, bar, null);
                On(icon.onClick, () => look.change(icon.gameObject));
            }
            Btn(look.name, tabs, () => ui.ShowMouseBar(bar));
        }
        Btn("ClearAll", ui.mouseRed, view.ClearAll);
        Btn("OK", ui.mouseRed, view.OkMouse);
        ui.mouseRed.gameObject.SetActive(false);

        ui.handTip = UI("HandTip", ui.transform).GetComponent<RectTransform>();
        UI("Hand", ui.handTip, typeof(Image));
        ui.handTip.gameObject.SetActive(false);
        ui.btnHome = Rect("Home", ui.transform, new Vector2(100, 600));
        ui.btnStore = Rect("Store", ui.transform, new Vector2(200, 600));
        ui.btnMoregame = Rect("More", ui.transform, new Vector2(300, 600));

        BottomText text = story.bottomText = Add<BottomText>(UI("BottomText", canvas.transform));
        text.panel = UI("Panel", text.transform);
        text.headIcon = UI("Head", text.panel.transform, typeof(Image)).GetComponent<Image>();
        text.headIcon.transform.localPosition = new Vector3(-600, 0, 0);
        text.text = UI("Text", text.panel.transform, typeof(Text)).GetComponent<Text>();
        Btn("Next", text.panel.transform, text.OnClickNext);
        Btn("SkipBtn", canvas.transform, story.SkipAll);
    }

    static RectTransform Rect(string name, Transform parent, Vector2 pos)
    {
        RectTransform r = UI(name, parent).GetComponent<RectTransform>();
        r.anchoredPosition = pos;
        return r;
    }

    // A target: size in world units for world objects, in pixels on the canvas.
    static Collider2D Box(string name, Transform parent, Vector2 pos, float size)
    {
        BoxCollider2D c = Child<BoxCollider2D>(name, parent);
        c.transform.localPosition = pos;
        c.size = Vector2.one * size;
        return c;
    }

    // A drag tool: on its targets it raises hover.
    static CollisionTriggerTool Tool(string name, Transform parent, Vector2 pos, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
    {
        RectTransform r = Rect(name, parent, pos);
        r.gameObject.AddComponent<Image>();
        Add<UGUIDrag>(r.gameObject);
        CollisionTriggerTool tool = Add<CollisionTriggerTool>(r.gameObject);
        tool.targets = targets.ToList();
        On(tool.onHover, hover);
        return tool;
    }

    // A button whose click passes its own Image (the scene's call with an object argument).
    static Image ImageBtn(string name, Transform parent, UnityAction<Image> call)
    {
        Button b = Btn(name, parent, null, typeof(Image));
        ImageArg arg = Add<ImageArg>(b.gameObject);
        arg.arg = b.GetComponent<Image>();
        arg.arg.raycastTarget = false;
        On(arg.call, call);
        On(b.onClick, arg.Invoke);
        return arg.arg;
    }

    public static void Prefabs()
    {
        Prefab("DropDirty", typeof(RectTransform), typeof(Image));

        BrushTeethPopupController teeth = Popup<BrushTeethPopupController>("BrushTeethPopup");
        Transform c = teeth.container;
        teeth.handTip = Rect("HandTip", c, Vector2.zero);
        teeth.blingbling = Child<ParticleSystem>("Bling", c);
        teeth.doneParticle = Child<ParticleSystem>("Done", c);
        Transform stain = Child<Bone2D.Slot>("Stain", c).transform;
        UI("StainImg", stain, typeof(Image));
        Collider2D hook = Box("HookTarget", stain, new Vector2(0, 100), 100);
        Transform hole = UI("Hole", c).transform;
        UI("HoleImg", hole, typeof(Image));
        UI("Glue", hole, typeof(Image)).transform.localScale = Vector3.zero;
        Collider2D gun = Box("GunTarget", hole, new Vector2(150, 100), 100);
        teeth.hookTool = Tool("Hook", c, new Vector2(468, -200), teeth.OnHookHoverTarget, hook).GetComponent<RectTransform>();
        Arm("Arm", teeth.hookTool, new[] { "idle", "pull" }, 0.5f);
        teeth.gunTool = Tool("Gun", c, new Vector2(468, -200), teeth.OnGunHoverTarget, gun).GetComponent<RectTransform>();
        Arm("Arm", teeth.gunTool, new[] { "idle", "squeeze" });

        PopPimplePopupController pimple = Popup<PopPimplePopupController>("PopPimplePopup");
        pimple.handTip = Rect("HandTip", pimple.container, Vector2.zero);
        pimple.handClickTip = Rect("HandClickTip", pimple.container, Vector2.zero);
        pimple.doneParticle = Child<ParticleSystem>("Done", pimple.container);
        pimple.glove = Arm("Glove", pimple.container, new[] { "idle" });
        pimple.pimple = Arm("PimpleArm", pimple.container, new[] { "pop" });
        ImageBtn("Pimple", pimple.container, pimple.OnPopPimp).raycastTarget = true;

        MakeJuicePopupController juice = Popup<MakeJuicePopupController>("MakeJuicePopup");
        c = juice.container;
        juice.handTip = Rect("HandTip", c, Vector2.zero);
        juice.handClickTip = Rect("HandClickTip", c, Vector2.zero);
        juice.doneParticle = Child<ParticleSystem>("Done", c);
        juice.mainArmature = Arm("Juicer", c, Enumerable.Range(0, 6).Select(i => "juice" + i).ToArray(), 1f,
            "juicer2_1", "juicer1", "Milk_2", "juicer2_2", "juicer3", "cup_2");
        Transform slots = juice.mainArmature.transform.Find("slots");
        Image fruit = UI("fruit", slots.Find("juicer2_1"), typeof(Image)).GetComponent<Image>();
        fruit.color = new Color(1, 1, 1, 0);
        Collider2D juicer = Box("Target", fruit.transform, new Vector2(200, 0), 200);
        ImageBtn("JuicerCupClick", slots.Find("juicer2_1"), juice.OnJuicerCupClick);
        ImageBtn("JuicerBtnClick", slots.Find("juicer1"), juice.OnJuicerBtnClick);
        ImageBtn("MilkClick", slots.Find("Milk_2"), juice.OnMilkClick);
        juice.fruitContainer = Rect("Fruits", c, new Vector2(-500, -300));
        string[] colors = System.Enum.GetNames(typeof(ColorFruit.FruitJuiceColor));
        for (int i = 0; i < colors.Length; i++)
        {
            CollisionTriggerTool f = Tool(colors[i], juice.fruitContainer, new Vector2(150 * i, 0), juice.OnFruitHover, juicer);
            Add<ColorFruit>(f.gameObject).juiceColor = (ColorFruit.FruitJuiceColor)i;
            UI("Shadow", f.transform);
            Child<ParticleSystem>("Pour", f.transform).gameObject.SetActive(false);
        }
        juice.toolIce = Tool("Ice", c, new Vector2(-1068, 0), juice.OnToolIceHover, juicer).GetComponent<RectTransform>();
        juice.toolIce.gameObject.SetActive(false);

        HairPopupController hairPopup = Popup<HairPopupController>("HairPopup");
        foreach (UnityAction style in new UnityAction[] { hairPopup.One, hairPopup.Two, hairPopup.Three, hairPopup.Four, hairPopup.OnFinish })
        {
            Btn(style.Method.Name, hairPopup.container, style);
        }
    }
}

// The persistent call of a button with an Image argument; a cloned popup's copy points at its own Image.
class ImageArg : MonoBehaviour
{
    public Image arg;
    public UnityEvent<Image> call = new UnityEvent<Image>();

    public void Invoke()
    {
        call.Invoke(arg);
    }
}
