using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

// Level 5. The canvas is scaled to 100 px a world unit, so positions below are screen pixels from the centre.
static class ClassPageScene
{
    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        ClassPageManager page = Add<ClassPageManager>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinish", canvas.transform);
        page.quanpingParticle = Child<ParticleSystem>("Quanping", canvas.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmall", canvas.transform);

        ClassGameViewController view = Add<ClassGameViewController>(UI("GameView", canvas.transform));
        page.gameViewController = view;
        Transform v = view.transform;
        Collider2D board = Spot("Board", v, 0, 350, 200);
        Collider2D dna = Spot("Dna", v, -300, 350, 200);
        Collider2D desk = Spot("Desk", v, 500, 350, 200);
        Collider2D spot = Spot("Spot", v, 300, 50);
        GameObject arrow = UI("Arrow", v);
        Pos(arrow, 300, 150);
        arrow.SetActive(false);
        Collider2D[] puddles = Enumerable.Range(1, 4).Select(i => Spot("Puddle" + i, v, -400 + 200 * i, -400)).ToArray();
        foreach (Collider2D p in puddles)
        {
            Add<Bone2D.Slot>(p.gameObject);
            UI("Water", p.transform, typeof(Image));
        }
        view.handUI = UI("HandUI", v, typeof(Image)).GetComponent<RectTransform>();
        view.handUI.gameObject.SetActive(false);

        ClassUIController ui = Add<ClassUIController>(UI("UI", canvas.transform));
        page.uiController = ui;
        Pos(ui.gameObject, -800, 0);
        ui.btnHome = UI("Home", ui.transform).GetComponent<RectTransform>();
        ui.btnStore = UI("Store", ui.transform).GetComponent<RectTransform>();
        ui.btnMoregame = UI("Moregame", ui.transform).GetComponent<RectTransform>();
        ui.firstBar = UI("FirstBar", ui.transform).GetComponent<RectTransform>();
        ui.firstBar.anchoredPosition = new Vector2(-90, 0);
        ui.secondBar = UI("SecondBar", ui.transform).GetComponent<RectTransform>();
        UI("Content", UI("Viewport", UI("ScrollBar", ui.secondBar).transform).transform);
        Transform bar = ui.firstBar;
        UI("Bg", bar);
        CollisionTriggerTool trashCan = null;
        view.tools = new[]
        {
            Tool("ClassJigsaw", bar, 0, 300, view.OnTool1HoverTarget, board),
            trashCan = Tool("TrashCan", bar, 0, 150, view.OnTool2HoverTarget, spot),
            Tool("Mop", bar, 0, 0, view.OnTool3Hover, puddles),
            Tool("Spray", bar, 0, -150, view.Open4, desk),
            Tool("DnaJigsaw", bar, 0, -300, view.OnTool5HoverTarget, dna)
        }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        view.tools[0].touchEnable = true;
        foreach (int i in new[] { 0, 3, 4 })
        {
            view.tools[i].GetComponent<CollisionTriggerTool>().hoverOnce = true;
        }
        Arm("Armature", trashCan.transform, new[] { "close", "open" });
        Collider2D mouth = Spot("Mouth", trashCan.transform, 0, 60);
        view.upPOs = mouth.transform;
        trashCan.draggingTips = new[] { arrow };

        view.toolTrashObjGo = UI("Trash", v).transform;
        view.tashObj = Tool("Bag", view.toolTrashObjGo, 250, -250, view.OnGarbagebag, mouth).transform;
        foreach (string item in new[] { "Paper", "Bottle", "Can", "Apple" })
        {
            CollisionTriggerTool t = Tool(item, view.toolTrashObjGo, -550 + 150 * view.toolTrashObjGo.childCount, -250, view.OnOtherTrash, mouth);
            t.GetComponent<Image>().raycastTarget = false;
            UI("Show", t.transform).SetActive(false);
        }

        BottomText bottom = Add<BottomText>(UI("BottomText", canvas.transform));
        bottom.panel = UI("Panel", bottom.transform);
        bottom.headIcon = UI("Head", bottom.panel.transform, typeof(Image)).GetComponent<Image>();
        bottom.headIcon.transform.localPosition = new Vector3(-700, 0, 0);
        bottom.text = UI("Text", bottom.panel.transform, typeof(Text)).GetComponent<Text>();
        Btn("Next", bottom.panel.transform, bottom.OnClickNext);

        Level5Story story = Add<Level5Story>(UI("Story", v));
        view.story = story;
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/Level5Story");
        story.headIcons = new[] { Resources.Load<Sprite>("Level5/head_girl"), Resources.Load<Sprite>("Level5/head_teacher") };
        story.mainArmature = Arm("Main", story.transform, Enumerable.Range(0, 10).Select(i => "story" + i).ToArray(), 2f);
        Btn("SkipBtn", canvas.transform, story.SkipAll);
        view.gameObject.SetActive(false);
    }

    public static void Prefabs()
    {
        Jigsaw("ClassPopup", 4);
        Jigsaw("JigsawDNAPopup", 3);

        KillPopupController kill = Popup<KillPopupController>("KillPopup");
        Transform c = kill.container;
        kill.secondContent = UI("SecondContent", c).GetComponent<RectTransform>();
        kill.secondContent.anchoredPosition = new Vector2(0, -420);
        kill.cleanrIcons = UI("CleanrIcons", c).GetComponent<RectTransform>();
        kill.cleanrIcons.sizeDelta = new Vector2(450, 150);
        for (int i = 0; i < 3; i++)
        {
            GameObject icon = Btn("Spray" + (i + 1), kill.cleanrIcons, null).gameObject;
            Pos(icon, -150 + 150 * i, 0);
            icon.GetComponent<Button>().onClick.AddPersistentListener<GameObject>(kill.Change, icon);
        }
        Collider2D[] insects = Enumerable.Range(0, 5)
            .Select(i => Spot("insect" + (i + 1), c, -400 + 200 * i, i == 2 ? 250 : i % 2 == 1 ? 200 : 100)).ToArray();
        CollisionTriggerTool clearn = Tool("Clearn", c, 0, -250, kill.KillHover, insects);
        kill.clearn = clearn.GetComponent<RectTransform>();
        Bone2D.Slot spray = Arm("Armature", clearn.transform, new[] { "idle", "spray" }, 1f, "insectifuge_1")
            .transform.Find("slots/insectifuge_1").GetComponent<Bone2D.Slot>();
        for (int i = 1; i <= 3; i++)
        {
            UI("Spray" + i, spray.transform, typeof(Image));
        }
        clearn.gameObject.SetActive(false);
        kill.handUI = UI("HandUI", c, typeof(Image)).GetComponent<RectTransform>();
        kill.handUI.gameObject.SetActive(false);
        kill.handUIPos = UI("HandUIPos", c).GetComponent<RectTransform>();
        kill.handUIPos.anchoredPosition = new Vector2(-400, 100);
    }

    // A jigsaw popup: piece i goes straight up onto spot i.
    static void Jigsaw(string name, int count)
    {
        JigsawSecondPopController jigsaw = Popup<JigsawSecondPopController>(name);
        jigsaw.pieces = Enumerable.Range(1, count).Select(i =>
        {
            float x = -450 + 900f * (i - 1) / (count - 1);
            return Tool("Piece" + i, jigsaw.container, x, -300, null, Spot("Spot" + i, jigsaw.container, x, 150));
        }).ToArray();
    }

    static CollisionTriggerTool Tool(string name, Transform parent, float x, float y, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(UGUIDrag));
        Pos(go, x, y);
        CollisionTriggerTool tool = Add<CollisionTriggerTool>(go);
        tool.targets.AddRange(targets);
        if (hover != null)
        {
            On(tool.onHover, hover);
        }
        return tool;
    }

    static Collider2D Spot(string name, Transform parent, float x, float y, float size = 100)
    {
        GameObject go = UI(name, parent);
        Pos(go, x, y);
        BoxCollider2D box = Add<BoxCollider2D>(go);
        box.size = new Vector2(size, size);
        return box;
    }

    static void Pos(GameObject go, float x, float y)
    {
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }
}
