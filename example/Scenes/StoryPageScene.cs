using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

// Level 1. The canvas is scaled 0.01, so UI positions are pixels and the game view is in world units.
// The tools sit in the first bar at x -8.75, y 3 down to -3 (1.5 apart); each target lies where a
// straight drag from its tool reaches it, the trash pile halfway from the grabber to the bin.
static class StoryPageScene
{
    static RectTransform Rect(string name, Transform parent, float x, float y, params Type[] components)
    {
        RectTransform r = UI(name, parent, components).GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        return r;
    }

    static T Body<T>(string name, Transform parent, float x, float y) where T : Collider2D
    {
        T c = Add<T>(Obj(name, parent, typeof(SpriteRenderer)));
        c.transform.localPosition = new Vector3(x, y, 0);
        return c;
    }

    // The third icon of a bar is locked until all contents are bought.
    static void Lock(GameObject icon, int i)
    {
        ToolIconButton lockButton = Add<ToolIconButton>(icon);
        if (i == 2)
        {
            Set(lockButton, "locked", true);
            lockButton.lockIcon = UI("Lock", icon.transform, typeof(Image));
        }
    }

    // The pool armature: balloon, chair and garnish slots with three displays each, none shown.
    static void Pool(Transform parent, Type display)
    {
        foreach (Bone2D.Slot slot in Arm("Pool", parent, new[] { "idle" }, 1f, "small4", "chair9", "big3").GetComponentsInChildren<Bone2D.Slot>(true))
        {
            for (int i = 0; i < 3; i++)
            {
                Obj("Display" + i, slot.transform, display);
            }
            slot.displayIndex = -1;
        }
    }

    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        SwimPageManager page = Add<SwimPageManager>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinishParticle", canvas.transform);
        page.quanpingParticle = Child<ParticleSystem>("QuanpingParticle", canvas.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmallParticle", canvas.transform);

        GameObject viewObject = Obj("GameView");
        viewObject.SetActive(false);
        SwimGameViewController view = Add<SwimGameViewController>(viewObject);
        page.gameViewController = view;
        Transform v = viewObject.transform;
        Sprite[] heads = { Resources.Load<Sprite>("Head/mia") };

        BottomText bottom = Add<BottomText>(UI("BottomText", canvas.transform));
        bottom.panel = UI("Panel", bottom.transform);
        bottom.headIcon = Add<Image>(UI("Head", bottom.panel.transform));
        bottom.headIcon.transform.localPosition = new Vector3(-700, -450, 0);
        bottom.text = Add<Text>(UI("Text", bottom.panel.transform));
        Btn("Next", bottom.panel.transform, bottom.OnClickNext);

        Level1Story story = Child<Level1Story>("Story", v);
        view.story = story;
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/Level1Story");
        story.headIcons = heads;
        story.mainArmature = Arm("Mia", story.transform, Enumerable.Range(0, 8).Select(i => "walk" + i).ToArray(), 2f);
        story.mainArmature2 = view.mainArmature2 = Arm("MiaHurt", v, Enumerable.Range(0, 6).Select(i => "hurt" + i).ToArray(), 2f);
        view.mainArmature2.gameObject.SetActive(false);
        Btn("SkipBtn", canvas.transform, story.SkipAll);

        // Targets of the five tools.
        Transform stains = Obj("Stains", v).transform;
        Collider2D[] stainBoxes = { Body<BoxCollider2D>("Stain1", stains, 0, 4.5f), Body<BoxCollider2D>("Stain2", stains, 0, 3), Body<BoxCollider2D>("Stain3", stains, 2.5f, 3.75f) };
        view.trashParent = Obj("Trash", v).transform;
        view.trashParent.localPosition = new Vector3(-1.75f, 1.5f, 0);
        Collider2D[] trash = Enumerable.Range(1, 10).Select(i => (Collider2D)Body<CircleCollider2D>("Trash_" + i, view.trashParent, 0, 0)).ToArray();
        foreach (Collider2D t in trash)
        {
            t.gameObject.tag = "Level1TrashObj";
        }
        foreach (Collider2D t in trash.Skip(8))
        {
            Obj("Closed", t.transform, typeof(SpriteRenderer));
            Obj("Open", t.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level1/trash_open");
        }
        BoxCollider2D bin = Body<BoxCollider2D>("Bin", v, 5.25f, 1.5f);
        bin.isTrigger = true;
        bin.size = Vector2.one * 1.5f;
        Obj("Obj", bin.transform).transform.localPosition = new Vector3(0, 0.3f, 0);
        view.trashAnim = Arm("TrashCan", v, new[] { "idle", "open" });
        view.trashAnim.transform.localPosition = new Vector3(-6, -4.5f, 0);
        Transform leaves = Obj("Leaves", v).transform;
        Collider2D[] leafBodies = Enumerable.Range(1, 5).Select(i =>
        {
            Transform leaf = Obj("Leaf_" + i, leaves).transform;
            leaf.localPosition = new Vector3(1 + 1.2f * i, -0.8f, 0);
            Obj("Ripple", leaf, typeof(SpriteRenderer));
            return (Collider2D)Body<CircleCollider2D>("Body", leaf, 0, 0);
        }).ToArray();
        view.leafPos = Obj("LeafPos", v).transform;
        view.leafPos.localPosition = new Vector3(0, -4, 0);
        Transform floatItem = Obj("Float", v).transform;
        floatItem.localPosition = new Vector3(0, -2.2f, 0);
        BoxCollider2D floatBody = Body<BoxCollider2D>("Body", floatItem, 0, 0);
        floatBody.size = new Vector2(3, 0.8f);
        CircleCollider2D rodTarget = Body<CircleCollider2D>("RodTarget", v, 3, -1.5f);
        view.diyPOS = Obj("DIYPos", v).transform;
        view.diyPOS.localPosition = new Vector3(3, -3.5f, 0);
        BoxCollider2D pool = Add<BoxCollider2D>(view.diyPOS.gameObject);
        pool.size = new Vector2(3, 1.5f);
        Pool(view.diyPOS, typeof(SpriteRenderer));

        Level1StoryFin fin = Child<Level1StoryFin>("FinishStory", v);
        fin.gameObject.SetActive(false);
        view.finishStory = fin;
        fin.bottomText = bottom;
        fin.dialogueCsv = Text("Dialogue/Level1StoryFin");
        fin.headIcons = heads;
        fin.story2 = Arm("MiaSwim", fin.transform, new[] { "swim", "fall" }, 2f);
        fin.storyChange = Arm("Change", fin.transform, new[] { "change" }, 4f);
        fin.storyChange.gameObject.SetActive(false);
        fin.chang = Child<ParticleSystem>("Chang", fin.transform);
        fin.papWater = Child<ParticleSystem>("PapWater", fin.transform);
        fin.papWater.gameObject.SetActive(false);
        fin.water1 = Obj("Water1", fin.transform);
        fin.water1.SetActive(false);
        fin.diyPos = view.diyPOS.gameObject;

        // The UI sits at the left edge, where its bars are anchored.
        SwimUIController ui = Add<SwimUIController>(UI("UI", canvas.transform));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        ui.btnHome = Rect("Home", ui.transform, 1100, 640);
        ui.btnStore = Rect("Store", ui.transform, 1250, 640);
        ui.btnMoregame = Rect("More", ui.transform, 1400, 640);
        ui.secondBar = Rect("SecondBar", ui.transform, -120, 0);
        Rect("Content", Rect("Viewport", Rect("ScrollBar", ui.secondBar, 0, 0), 0, 0), 0, 0);
        GameObject close = Btn("CloseBtn", ui.secondBar, ui.HideSecondBar).gameObject;
        close.SetActive(false);
        RectTransform cleaners = Rect("Cleaners", ui.transform, 0, 0, typeof(ToggleGroup));
        cleaners.sizeDelta = new Vector2(150, 450);
        ui.SecondIcons = new[] { cleaners };
        for (int i = 0; i < 3; i++)
        {
            Toggle toggle = Add<Toggle>(UI("Cleaner" + (i + 1), cleaners));
            toggle.group = cleaners.GetComponent<ToggleGroup>();
            UI("Bg", toggle.transform, typeof(Image));
            Add<Image>(UI("Icon", toggle.transform)).sprite = Resources.Load<Sprite>("Level1/cleaner" + (i + 1));
            On(toggle.onValueChanged, on => view.ChangeCleaner(toggle.gameObject));
            On(toggle.onValueChanged, close.SetActive);
            Lock(toggle.gameObject, i);
        }

        ui.firstBar = Rect("FirstBar", ui.transform, -90, 0);
        UI("Bg", ui.firstBar);
        CollisionTriggerTool Tool(string name, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
        {
            RectTransform r = Rect(name, ui.firstBar, 0, 450 - 150 * ui.firstBar.childCount, typeof(Image), typeof(UGUIDrag));
            r.GetComponent<UGUIDrag>().triggerPos = UI("TriggerPos", r).transform;
            CollisionTriggerTool tool = Add<CollisionTriggerTool>(r.gameObject);
            tool.targets.AddRange(targets);
            On(tool.onHover, hover);
            Add<UIToolCompleteCheck>(r.gameObject);
            return tool;
        }
        CollisionTriggerTool sponge = Tool("Tool1", view.OnTool1Hover, stainBoxes);
        CollisionTriggerTool grabber = Tool("Tool2", view.OnTool2Hover, trash);
        Arm("Clip", grabber.transform, new[] { "idle", "grab" });
        UI("Shadow", grabber.transform, typeof(Image));
        On(grabber.onTouchBegin, t => view.Tool2Start());
        On(grabber.onTouchEnd, t => view.Tool2End());
        TrashTriggerEnter binTrigger = Add<TrashTriggerEnter>(bin.gameObject);
        binTrigger.toolClip = grabber.gameObject;
        binTrigger.trashParent = view.trashParent.gameObject;
        CollisionTriggerTool net = Tool("Tool3", view.OnTool3Hover, leafBodies);
        Arm("nets", net.transform, new[] { "idle", "catch" }, 1f, "3");
        CollisionTriggerTool rod = Tool("Tool4", view.OnTool4Hover, rodTarget);
        Add<Image>(UI("Image", rod.transform));
        Child<ParticleSystem>("Spray", rod.transform);
        CollisionTriggerTool diy = Tool("Tool5", view.OnTool5Hover, pool);
        diy.hoverOnce = true;
        view.tools = new[] { sponge, grabber, net, rod, diy }.Select(t => t.GetComponent<UIToolCompleteCheck>()).ToArray();
        view.tools[0].touchEnable = true;

        // The besom takes the net's place once the net has caught its five pieces.
        RectTransform besom = Rect("Besom", ui.firstBar, 0, net.transform.localPosition.y, typeof(Image), typeof(UGUIDrag));
        besom.GetComponent<UGUIDrag>().triggerPos = UI("TriggerPos", besom).transform;
        CollisionTriggerTool besomTool = Add<CollisionTriggerTool>(besom.gameObject);
        besomTool.targets.Add(floatBody);
        On(besomTool.onHover, view.OnBesomHover);
        besom.gameObject.SetActive(false);
        view.besomTool = besom.gameObject;
    }

    public static void Prefabs()
    {
        AddSwimPopupController popup = Popup<AddSwimPopupController>("AddSwimPopup");
        Transform c = popup.container;
        popup.swim = Rect("Swim", c, 0, 150);
        Pool(popup.swim, typeof(Image));
        popup.secondContent = Rect("SecondContent", c, 0, -300);
        RectTransform Icons(string name, string icon, UnityAction<GameObject> add)
        {
            RectTransform bar = Rect(name, c, 0, -300);
            bar.sizeDelta = new Vector2(600, 150);
            for (int i = 0; i < 3; i++)
            {
                Button b = Btn(icon + i, bar, null, typeof(Image));
                b.onClick.AddPersistentListener(add, b.gameObject);
                Lock(b.gameObject, i);
            }
            Btn(name.Replace("Icons", "Tab"), c, null).onClick.AddPersistentListener(popup.ShowSecondBar, bar);
            return bar;
        }
        popup.balloonsIcons = Icons("BalloonIcons", "Balloon", popup.AddBalloons);
        popup.chairIcons = Icons("ChairIcons", "Chair", popup.AddChair);
        popup.garnishIcons = Icons("GarnishIcons", "Garnish", popup.AddGarnish);
        Btn("ClearAll", c, popup.ClearAll);
        Btn("Close", c, popup.Close);
    }
}
