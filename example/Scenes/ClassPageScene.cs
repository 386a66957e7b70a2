/*
 * Build puts together level 5's page. It makes a game view with board, DNA, desk, spot and four
 * puddle targets. It adds a left bar of five tools, each bound to one of the view's hover handlers
 * and its target colliders. A trash can has a mouth spot that the bag and four loose items are
 * dropped on. A story plays the level's dialogue. Prefabs builds the popups the page opens: two
 * jigsaws, and the kill popup with three sprays and five insect spots. The view is wired
 * completely before it is deactivated at the end of Build.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// Level 5. The canvas is scaled to 100 px a world unit, so positions below are screen pixels from the centre.
static class ClassPageScene
{
    public static void Build()
    {
        ClassPageManager page = LevelPage<ClassPageManager>();
        Transform canvas = page.transform;

        ClassGameViewController view = Add<ClassGameViewController>(UI("GameView", canvas));
        page.gameViewController = view;
        Transform v = view.transform;
        // The board, DNA and desk spots take size 200 and sit on one row at y 350. The trash spot
        // keeps the default size of 100.
        Collider2D board = Spot("Board", v, 0, 350, 200);
        Collider2D dna = Spot("Dna", v, -300, 350, 200);
        Collider2D desk = Spot("Desk", v, 500, 350, 200);
        Collider2D spot = Spot("Spot", v, 300, 50);
        GameObject arrow = UI("Arrow", v);
        arrow.SetActive(false);
        // With i from 1 to 4, x = -400 + 200i gives puddles at -200, 0, 200 and 400 on the row y =
        // -400.
        Collider2D[] puddles = Enumerable.Range(1, 4).Select(i => Spot("Puddle" + i, v, -400 + 200 * i, -400)).ToArray();
        // The mop fades a puddle (its Slot) and pulses its water (first child).
        foreach (Collider2D p in puddles)
        {
            Add<Bone2D.Slot>(p.gameObject);
            UI("Water", p.transform);
        }
        view.handUI = Rect("HandUI", v, 0, 0);
        view.handUI.gameObject.SetActive(false);

        ClassUIController ui = Add<ClassUIController>(UI("UI", canvas));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-800, 0, 0);
        TopButtons(ui);
        ui.firstBar = FirstBar(ui.transform);
        ui.secondBar = SecondBar(ui.transform);
        Transform bar = ui.firstBar;
        CollisionTriggerTool trashCan = null;
        // The order of this array matters: the indices used below pick tools by position. The
        // assignment inside the initializer keeps the trash can for wiring after the array is
        // built.
        view.tools = new[]
        {
            Tool("ClassJigsaw", bar, 0, 300, view.OnTool1HoverTarget, board),
            trashCan = Tool("TrashCan", bar, 0, 150, view.OnTool2HoverTarget, spot),
            Tool("Mop", bar, 0, 0, view.OnTool3Hover, puddles),
            Tool("Spray", bar, 0, -150, view.Open4, desk),
            Tool("DnaJigsaw", bar, 0, -300, view.OnTool5HoverTarget, dna)
        }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        // Only the first tool, ClassJigsaw, starts touchable.
        view.tools[0].touchEnable = true;
        // Indices 0, 3 and 4 are ClassJigsaw, Spray and DnaJigsaw. TrashCan and Mop keep the
        // default.
        foreach (int i in new[] { 0, 3, 4 })
        {
            view.tools[i].GetComponent<CollisionTriggerTool>().hoverOnce = true;
        }
        Arm("Armature", trashCan.transform, new[] { "close", "open" });
        // The mouth is parented to the can, so it moves with it. The bag and every trash item
        // target it, and view.upPOs points at it.
        Collider2D mouth = Spot("Mouth", trashCan.transform, 0, 60);
        view.upPOs = mouth.transform;
        // This is the arrow that was created hidden in the game view.
        trashCan.draggingTips = new[] { arrow };

        view.toolTrashObjGo = UI("Trash", v).transform;
        view.tashObj = Tool("Bag", view.toolTrashObjGo, 250, -250, view.OnGarbagebag, mouth).transform;
        foreach (string item in new[] { "Paper", "Bottle", "Can", "Apple" })
        {
            // childCount is read before Tool adds the item, and the bag is already the first
            // child. Paper therefore lands at x -400, Bottle at -250, Can at -100 and Apple at 50.
            CollisionTriggerTool t = Tool(item, view.toolTrashObjGo, -550 + 150 * view.toolTrashObjGo.childCount, -250, view.OnOtherTrash, mouth);
            // The items take no pointer raycasts, so only the bag responds directly to touch.
            t.GetComponent<Image>().raycastTarget = false;
            UI("Show", t.transform).SetActive(false);
        }

        Level5Story story = Add<Level5Story>(UI("Story", v));
        view.story = story;
        story.bottomText = Bottom(canvas);
        story.dialogueCsv = Text("Dialogue/Level5Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level5/head_girl"), Resources.Load<Sprite>("Level5/head_teacher") };
        story.mainArmature = Arm("Main", story.transform, Enumerable.Range(0, 10).Select(i => "story" + i).ToArray(), 2f);
        Btn("SkipBtn", canvas, story.SkipAll);
        view.gameObject.SetActive(false);
    }

    public static void Prefabs()
    {
        // ClassPopup gets four pieces and JigsawDNAPopup gets three.
        Jigsaw("ClassPopup", 4);
        Jigsaw("JigsawDNAPopup", 3);

        KillPopupController kill = Popup<KillPopupController>("KillPopup");
        Transform c = kill.container;
        kill.secondContent = Rect("SecondContent", c, 0, -420);
        kill.cleanrIcons = Rect("CleanrIcons", c, 0, 0);
        kill.cleanrIcons.sizeDelta = new Vector2(450, 150);
        for (int i = 0; i < 3; i++)
        {
            // Three spray buttons, each passing itself to kill.Change. They match the Spray1 to
            // Spray3 children built under the spray slot below.
            SelfBtn("Spray" + (i + 1), kill.cleanrIcons, kill.Change);
        }
        // x runs -400 to 400 in steps of 200. y is 250 for the middle insect, 200 for odd indices
        // and 100 otherwise, so the heights are 100, 200, 250, 200 and 100.
        Collider2D[] insects = Enumerable.Range(0, 5)
            .Select(i => Spot("insect" + (i + 1), c, -400 + 200 * i, i == 2 ? 250 : i % 2 == 1 ? 200 : 100)).ToArray();
        CollisionTriggerTool clearn = Tool("Clearn", c, 0, -250, kill.KillHover, insects);
        kill.clearn = (RectTransform)clearn.transform;
        // The extra name becomes a slot under the armature's "slots" child, which is then found by
        // that path.
        Bone2D.Slot spray = Arm("Armature", clearn.transform, new[] { "idle", "spray" }, 1f, "insectifuge_1")
            .transform.Find("slots/insectifuge_1").GetComponent<Bone2D.Slot>();
        for (int i = 1; i <= 3; i++)
        {
            UI("Spray" + i, spray.transform);
        }
        clearn.gameObject.SetActive(false);
        kill.handUI = Rect("HandUI", c, 0, 0);
        kill.handUI.gameObject.SetActive(false);
        // (-400, 100) is where the first insect spot sits.
        kill.handUIPos = Rect("HandUIPos", c, -400, 100);
    }

    // A jigsaw popup: piece i goes straight up onto spot i.
    static void Jigsaw(string name, int count)
    {
        JigsawSecondPopController jigsaw = Popup<JigsawSecondPopController>(name);
        jigsaw.pieces = Enumerable.Range(1, count).Select(i =>
        {
            // Spreads the pieces evenly from -450 to 450. For 4 pieces that gives -450, -150, 150
            // and 450; for 3 it gives -450, 0 and 450. The divisor count - 1 means count must be
            // at least 2.
            float x = -450 + 900f * (i - 1) / (count - 1);
            // A null hover handler is passed. Each spot sits at its piece's x, 450 px above it.
            return Tool("Piece" + i, jigsaw.container, x, -300, null, Spot("Spot" + i, jigsaw.container, x, 150));
        }).ToArray();
    }

    /// <summary>
    /// A Box given a RectTransform, so it can be placed among UI children. Its size defaults to
    /// 100.
    /// </summary>
    static Collider2D Spot(string name, Transform parent, float x, float y, float size = 100)
    {
        return Box(name, parent, x, y, size, typeof(RectTransform));
    }
}
