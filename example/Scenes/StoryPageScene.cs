/*
 * Builds level 1, the swim page, from code. Build makes a hidden world-space game view with the
 * story armatures, the targets of five drag tools, the bin and the pool, and the finish story. It
 * then adds a canvas UI with top buttons, a bar of cleaner toggles and a first bar of tools. Each
 * tool comes from BarTool with its hover callback and target colliders and is wrapped in a
 * UIToolCompleteCheck, so the view drives all of them through one array. Prefabs builds the
 * add-swim popup, which shares Lock with the cleaner toggles and Pool with the game view.
 */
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
    /// <summary>
    /// Makes a named object with the extra components, adds a collider of type T and places it at
    /// x, y in the parent's local space, which is world units under GameView.
    /// </summary>
    static T Body<T>(string name, Transform parent, float x, float y, params Type[] components) where T : Collider2D
    {
        T c = Add<T>(Obj(name, parent, components));
        c.transform.localPosition = new Vector3(x, y, 0);
        return c;
    }

    // The third icon of a bar is locked until all contents are bought.
    static void Lock(GameObject icon, int i)
    {
        ToolIconButton lockButton = Add<ToolIconButton>(icon);
        // Every icon gets a ToolIconButton, but only index 2 is marked locked and given a Lock
        // child as its lockIcon.
        if (i == 2)
        {
            Set(lockButton, "locked", true);
            lockButton.lockIcon = UI("Lock", icon.transform);
        }
    }

    // The pool armature: balloon, chair and garnish slots with three displays each, none shown.
    static void Pool(Transform parent)
    {
        // The true flag also reaches inactive slots, so every slot of the armature gets Display0
        // to Display2.
        foreach (Bone2D.Slot slot in Arm("Pool", parent, new[] { "idle" }, 1f, "small4", "chair9", "big3").GetComponentsInChildren<Bone2D.Slot>(true))
        {
            for (int i = 0; i < 3; i++)
            {
                Obj("Display" + i, slot.transform);
            }
            slot.displayIndex = -1;
        }
    }

    public static void Build()
    {
        // LevelPage supplies the page manager on the canvas, and its transform parents all
        // canvas-space UI below.
        SwimPageManager page = LevelPage<SwimPageManager>();
        Transform canvas = page.transform;

        GameObject viewObject = Obj("GameView");
        // The object is deactivated before the controller is added, so the controller's Awake does
        // not run while the view is still being filled in.
        viewObject.SetActive(false);
        SwimGameViewController view = Add<SwimGameViewController>(viewObject);
        page.gameViewController = view;
        Transform v = viewObject.transform;
        // One head sprite, shared by the story and the finish story.
        Sprite[] heads = { Resources.Load<Sprite>("Head/mia") };
        BottomText bottom = Bottom(canvas);

        Level1Story story = Child<Level1Story>("Story", v);
        view.story = story;
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/Level1Story");
        story.headIcons = heads;
        // Eight animations, named walk0 to walk7.
        story.mainArmature = Arm("Mia", story.transform, Enumerable.Range(0, 8).Select(i => "walk" + i).ToArray(), 2f);
        // The same hurt armature is given to both the story and the view, and it starts hidden.
        story.mainArmature2 = view.mainArmature2 = Arm("MiaHurt", v, Enumerable.Range(0, 6).Select(i => "hurt" + i).ToArray(), 2f);
        view.mainArmature2.gameObject.SetActive(false);
        Btn("SkipBtn", canvas, story.SkipAll);

        // Targets of the five tools; the sponge and the rod fade their targets' sprites.
        Transform stains = Obj("Stains", v).transform;
        // Three stains at (0, 4.5), (0, 3) and (2.5, 3.75), each with a sprite for the sponge to
        // fade.
        Collider2D[] stainBoxes = { Body<BoxCollider2D>("Stain1", stains, 0, 4.5f, typeof(SpriteRenderer)), Body<BoxCollider2D>("Stain2", stains, 0, 3, typeof(SpriteRenderer)),
            Body<BoxCollider2D>("Stain3", stains, 2.5f, 3.75f, typeof(SpriteRenderer)) };
        view.trashParent = Obj("Trash", v).transform;
        // The grabber is the second tool, at y 1.5, and the bin is at (5.25, 1.5). The pile sits
        // at their midpoint: (-8.75 + 5.25) / 2 = -1.75.
        view.trashParent.localPosition = new Vector3(-1.75f, 1.5f, 0);
        // Ten pieces, Trash_1 to Trash_10, all start at the parent's origin, and each is tagged
        // Level1TrashObj.
        Collider2D[] trash = Enumerable.Range(1, 10).Select(i => (Collider2D)Body<CircleCollider2D>("Trash_" + i, view.trashParent, 0, 0, typeof(SpriteRenderer))).ToArray();
        foreach (Collider2D t in trash)
        {
            t.gameObject.tag = "Level1TrashObj";
        }
        // The grabber shows the last two pieces open: their second child's sprite.
        foreach (Collider2D t in trash.Skip(8))
        {
            // Closed is made first, so Open is the second child.
            Obj("Closed", t.transform);
            Obj("Open", t.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level1/trash_open");
        }
        // A 1.5-unit trigger square. TrashTriggerEnter is added to it further down, with the
        // grabber and the trash parent.
        BoxCollider2D bin = Body<BoxCollider2D>("Bin", v, 5.25f, 1.5f);
        bin.isTrigger = true;
        bin.size = Vector2.one * 1.5f;
        Obj("Obj", bin.transform).transform.localPosition = new Vector3(0, 0.3f, 0);
        view.trashAnim = Arm("TrashCan", v, new[] { "idle", "open" });
        view.trashAnim.transform.localPosition = new Vector3(-6, -4.5f, 0);
        // The net destroys a leaf's first child (its ripple) and carries the leaf by its body.
        Transform leaves = Obj("Leaves", v).transform;
        Collider2D[] leafBodies = Enumerable.Range(1, 5).Select(i =>
        {
            Transform leaf = Obj("Leaf_" + i, leaves).transform;
            // Leaves sit at x 2.2, 3.4, 4.6, 5.8 and 7 (1 + 1.2 i for i from 1 to 5), all at y
            // -0.8.
            leaf.localPosition = new Vector3(1 + 1.2f * i, -0.8f, 0);
            // Ripple is made before Body, so it is the first child, the one the net removes.
            Obj("Ripple", leaf);
            return (Collider2D)Body<CircleCollider2D>("Body", leaf, 0, 0);
        }).ToArray();
        view.leafPos = Obj("LeafPos", v).transform;
        view.leafPos.localPosition = new Vector3(0, -4, 0);
        Transform floatItem = Obj("Float", v).transform;
        floatItem.localPosition = new Vector3(0, -2.2f, 0);
        // A 3 by 0.8 box at y -2.2. The besom targets it.
        BoxCollider2D floatBody = Body<BoxCollider2D>("Body", floatItem, 0, 0);
        floatBody.size = new Vector2(3, 0.8f);
        // The rod is the fourth tool in the bar, at y -1.5 (450 - 150 × 4 = -150 pixels), so its
        // target is on the same row.
        CircleCollider2D rodTarget = Body<CircleCollider2D>("RodTarget", v, 3, -1.5f, typeof(SpriteRenderer));
        view.diyPOS = Obj("DIYPos", v).transform;
        view.diyPOS.localPosition = new Vector3(3, -3.5f, 0);
        // The pool collider sits on DIYPos itself. Its 1.5 height covers y -4.25 to -2.75, which
        // includes the fifth tool's row at y -3.
        BoxCollider2D pool = Add<BoxCollider2D>(view.diyPOS.gameObject);
        pool.size = new Vector2(3, 1.5f);
        Pool(view.diyPOS);

        // The finish story starts inactive and reuses the bottom text and the head sprites.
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
        // The finish story is handed the object that the pool armature is built under.
        fin.diyPos = view.diyPOS.gameObject;

        // The UI sits at the left edge, where its bars are anchored.
        SwimUIController ui = Add<SwimUIController>(UI("UI", canvas));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        TopButtons(ui);
        ui.secondBar = SecondBar(ui.transform);
        GameObject close = Btn("CloseBtn", ui.secondBar, ui.HideSecondBar).gameObject;
        // The close button starts hidden and is passed to Toggles together with ChangeCleaner.
        close.SetActive(false);
        // ChangeCleaner shows the icon (a toggle's second child) on the rod.
        RectTransform cleaners = Toggles("Cleaners", ui.transform, view.ChangeCleaner, close, "Cleaner1", "Cleaner2", "Cleaner3");
        // Bg is added before Icon, so Icon is the second child. The sprite is chosen by sibling
        // index (cleaner1 to cleaner3), and Lock locks index 2.
        foreach (Transform toggle in cleaners)
        {
            UI("Bg", toggle);
            Add<Image>(UI("Icon", toggle)).sprite = Resources.Load<Sprite>("Level1/cleaner" + (toggle.GetSiblingIndex() + 1));
            Lock(toggle.gameObject, toggle.GetSiblingIndex());
        }
        ui.SecondIcons = new[] { cleaners };

        ui.firstBar = FirstBar(ui.transform);
        SelfBtn("Progress", ui.transform, ui.ShowProgressPopup);
        // Each call places the new tool at x 0 and y 450 - 150 × the bar's current child count, so
        // tools stack 150 pixels (1.5 units) apart in call order. With one child already in the
        // bar, the sponge lands at 300 (y 3) and the DIY tool at -300 (y -3). Every tool also gets
        // a TriggerPos child as its drager's trigger point.
        CollisionTriggerTool BarTool(string name, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
        {
            CollisionTriggerTool tool = Tool(name, ui.firstBar, 0, 450 - 150 * ui.firstBar.childCount, hover, targets);
            tool.drager.triggerPos = UI("TriggerPos", tool.transform).transform;
            return tool;
        }
        CollisionTriggerTool sponge = BarTool("Tool1", view.OnTool1Hover, stainBoxes);
        // Tool2End takes back a held piece: the grabber's fourth child.
        CollisionTriggerTool grabber = BarTool("Tool2", view.OnTool2Hover, trash);
        Arm("Clip", grabber.transform, new[] { "idle", "grab" });
        UI("Shadow", grabber.transform);
        // Touch begin and end on the grabber call the view's Tool2Start and Tool2End.
        On(grabber.onTouchBegin, t => view.Tool2Start());
        On(grabber.onTouchEnd, t => view.Tool2End());
        TrashTriggerEnter binTrigger = Add<TrashTriggerEnter>(bin.gameObject);
        binTrigger.toolClip = grabber.gameObject;
        binTrigger.trashParent = view.trashParent.gameObject;
        CollisionTriggerTool net = BarTool("Tool3", view.OnTool3Hover, leafBodies);
        Arm("nets", net.transform, new[] { "idle", "catch" }, 1f, "3");
        CollisionTriggerTool rod = BarTool("Tool4", view.OnTool4Hover, rodTarget);
        Add<Image>(UI("Image", rod.transform));
        Child<ParticleSystem>("Spray", rod.transform);
        CollisionTriggerTool diy = BarTool("Tool5", view.OnTool5Hover, pool);
        diy.hoverOnce = true;
        // Tools are listed in bar order, and the besom is not among them. Only the first, the
        // sponge, starts with touchEnable on.
        view.tools = new[] { sponge, grabber, net, rod, diy }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        view.tools[0].touchEnable = true;

        // The besom takes the net's place once the net has caught its five pieces.
        CollisionTriggerTool besom = BarTool("Besom", view.OnBesomHover, floatBody);
        ((RectTransform)besom.transform).anchoredPosition = net.transform.localPosition;
        besom.gameObject.SetActive(false);
        view.besomTool = besom.gameObject;
    }

    public static void Prefabs()
    {
        // Every part below goes under the popup's container c.
        AddSwimPopupController popup = Popup<AddSwimPopupController>("AddSwimPopup");
        Transform c = popup.container;
        popup.swim = Rect("Swim", c, 0, 150);
        Pool(popup.swim);
        popup.secondContent = Rect("SecondContent", c, 0, -300);
        // Each bar is 600 by 150 at y -300 and holds three self-passing buttons, for example
        // Balloon0 to Balloon2, with the third one locked. A tab named by swapping Icons for Tab,
        // such as BalloonTab, gets a persistent listener that calls ShowSecondBar with the bar.
        RectTransform Icons(string name, string icon, UnityAction<GameObject> add)
        {
            RectTransform bar = Rect(name, c, 0, -300);
            bar.sizeDelta = new Vector2(600, 150);
            for (int i = 0; i < 3; i++)
            {
                Lock(SelfBtn(icon + i, bar, add).gameObject, i);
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
