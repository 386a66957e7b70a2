using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host;

// Level 3. The canvas is scaled 0.01, so UI positions are pixels and the game view is in world units.
// The targets of one tool stand in one column, so a drag from the left bar crosses none of the others.
static class CleanPageScene
{
    static RectTransform Rect(string name, Transform parent, float x, float y, params Type[] components)
    {
        RectTransform r = UI(name, parent, components).GetComponent<RectTransform>();
        r.anchoredPosition = new Vector2(x, y);
        return r;
    }

    static BoxCollider2D Box(string name, Transform parent, float x, float y, float size = 0.6f)
    {
        BoxCollider2D box = Add<BoxCollider2D>(Obj(name, parent, typeof(SpriteRenderer)));
        box.transform.localPosition = new Vector3(x, y, 0);
        box.size = Vector2.one * size;
        return box;
    }

    static string[] Anims(int count)
    {
        return Enumerable.Range(0, count).Select(i => "anim" + i).ToArray();
    }

    public static void Build()
    {
        GameObject canvas = UI("Canvas", null, typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        CleanPageManager page = Add<CleanPageManager>(canvas);
        page.levelfinishParticle = Child<ParticleSystem>("LevelFinishParticle", canvas.transform);
        page.quanpingParticle = Child<ParticleSystem>("QuanpingParticle", canvas.transform);
        page.quanpingsmallParticle = Child<ParticleSystem>("QuanpingSmallParticle", canvas.transform);

        GameObject viewObject = Obj("GameView");
        viewObject.SetActive(false);
        CleanGameViewController view = Add<CleanGameViewController>(viewObject);
        page.gameViewController = view;
        view.container = Obj("Container", viewObject.transform).transform;
        view.mainArmature = Arm("Mia", view.container, new[] { "0mask", "1clean" }, 1f,
            "Foam1", "Foam2", "Splinter1", "Splinter2", "Rash", "Ointment");
        view.mainArmature.gameObject.SetActive(false);
        Transform slots = view.mainArmature.transform.Find("slots");
        BoxCollider2D face = Box("Face", view.container, 0, 0.6f, 2);
        BoxCollider2D[] foams = { Add<BoxCollider2D>(slots.GetChild(0).gameObject), Add<BoxCollider2D>(slots.GetChild(1).gameObject) };
        foams[0].transform.localPosition = new Vector3(-0.6f, 1.2f, 0);
        foams[1].transform.localPosition = new Vector3(-0.6f, 0, 0);
        foreach (BoxCollider2D foam in foams)
        {
            foam.size = Vector2.one * 0.6f;
        }
        BoxCollider2D[] thorns = { Box("Thorn1", view.container, 0.6f, 1.2f), Box("Thorn2", view.container, 0.6f, 0) };
        foreach (BoxCollider2D thorn in thorns)
        {
            Add<HandleTarget3>(thorn.gameObject);
            Obj("Thorn", thorn.transform, typeof(SpriteRenderer));
            Obj("Arrow", thorn.transform);
        }
        BoxCollider2D[] splinters = { Box("Piece", slots.GetChild(2), 1.6f, 1.2f), Box("Piece", slots.GetChild(3), 1.6f, 0) };
        BoxCollider2D rash = Box("Spot", slots.GetChild(4), -1.6f, 0.6f);
        view.ointmentParent = slots.GetChild(5);
        for (int i = 0; i < 3; i++)
        {
            Obj("Cream" + (i + 1), view.ointmentParent, typeof(SpriteRenderer));
        }
        view.ointmentParent.GetComponent<Bone2D.Slot>().displayIndex = -1;
        GameObject foamTemplate = Obj("Foam", view.container, typeof(SpriteRenderer));
        foamTemplate.SetActive(false);
        Transform foamContainer = Obj("Foams", view.container).transform;

        BottomText bottom = Add<BottomText>(UI("BottomText", canvas.transform));
        bottom.panel = UI("Panel", bottom.transform);
        bottom.headIcon = Add<Image>(UI("Head", bottom.panel.transform));
        bottom.headIcon.transform.localPosition = new Vector3(-700, -450, 0);
        bottom.text = Add<Text>(UI("Text", bottom.panel.transform));
        Btn("Next", bottom.panel.transform, bottom.OnClickNext);
        Sprite[] heads = { Resources.Load<Sprite>("Head/mia"), Resources.Load<Sprite>("Head/eric") };

        Level3Story story = Child<Level3Story>("Story", viewObject.transform);
        view.story = story;
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/Level3Story");
        story.headIcons = heads;
        story.mainArmature = Arm("StoryMia", story.transform, new[] { "45_1", "45_2" }, 2f);
        story.mainArmature2 = view.mainArmature;
        story.mainArmature3 = Arm("StoryBed", story.transform, Anims(1));
        Btn("SkipBtn", canvas.transform, story.SkipAll);

        Level3FinishStory finish = Child<Level3FinishStory>("FinishStory", viewObject.transform);
        finish.gameObject.SetActive(false);
        view.finishStory = finish;
        finish.bottomText = bottom;
        finish.dialogueCsv = Text("Dialogue/Level3FinishStory");
        finish.headIcons = heads;
        finish.mainArmature3 = Arm("HappyMia", finish.transform, Anims(3), 2f);
        finish.mainArmature = Arm("Mia", finish.transform, Anims(5), 2f);
        finish.mainArmature2 = Arm("Eric", finish.transform, Anims(4), 2f);
        finish.upPhone = Arm("UpPhone", finish.transform, Anims(1));
        foreach (Bone2D.Armature arm in new[] { finish.mainArmature, finish.mainArmature2, finish.upPhone })
        {
            arm.gameObject.SetActive(false);
        }

        // The bars are anchored at the screen's left edge, the top buttons at its top.
        CleanUIController ui = Add<CleanUIController>(UI("Bars", canvas.transform));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        Transform top = Rect("Top", ui.transform, 960, 540);
        ui.btnHome = Rect("Home", top, -200, 60);
        ui.btnStore = Rect("Store", top, 0, 60);
        ui.btnMoregame = Rect("More", top, 200, 60);
        ui.handTip = Rect("HandTip", ui.transform, 0, 0, typeof(Image));
        ui.handTip.gameObject.SetActive(false);
        ui.secondBar = Rect("SecondBar", ui.transform, -120, 0);
        Rect("Content", Rect("Viewport", Rect("ScrollBar", ui.secondBar, 0, 0), 0, 0), 0, 0);
        GameObject close = Btn("CloseBtn", ui.secondBar, ui.HideSecondBar).gameObject;
        close.SetActive(false);
        view.ointmentIcons = Rect("OintmentIcons", ui.transform, 2000, 2000, typeof(ToggleGroup));
        view.ointmentIcons.sizeDelta = new Vector2(150, 450);
        ui.SecondIcons = new[] { view.ointmentIcons };
        for (int i = 0; i < 3; i++)
        {
            Toggle toggle = Add<Toggle>(UI("Cream" + (i + 1), view.ointmentIcons, typeof(Image)));
            toggle.group = view.ointmentIcons.GetComponent<ToggleGroup>();
            On(toggle.onValueChanged, on => view.ChangeOintment(toggle.gameObject));
            On(toggle.onValueChanged, close.SetActive);
        }

        ui.firstBar = Rect("FirstBar", ui.transform, -90, 0);
        UI("Bg", ui.firstBar);
        CollisionTriggerTool Tool(string name, Transform parent, float y, UnityAction<CollisionTriggerTool> hover, params Collider2D[] targets)
        {
            RectTransform r = Rect(name, parent, 0, y, typeof(Image), typeof(UGUIDrag));
            CollisionTriggerTool tool = Add<CollisionTriggerTool>(r.gameObject);
            tool.targets.AddRange(targets);
            if (hover != null)
            {
                On(tool.onHover, hover);
            }
            On(tool.onTouchBegin, view.OnToolTouchBegin);
            On(tool.onTouchEnd, view.OnToolTouchEnd);
            return tool;
        }
        FoamCleanTool Foam(CollisionTriggerTool tool)
        {
            FoamCleanTool foam = Add<FoamCleanTool>(tool.gameObject);
            foam.foamPrefab = foamTemplate;
            foam.foamContainer = foamContainer;
            return foam;
        }
        CollisionTriggerTool mask = Tool("Mask", ui.firstBar, 300, view.OnTool1Hover, face);
        Arm("MaskAnim", mask.transform, new[] { "0mask" });
        CollisionTriggerTool soap = Tool("Soap", ui.firstBar, 150, null, foams);
        On(Foam(soap).onAllFoamed, view.OnSoapToolComplete);
        CollisionTriggerTool plier = Tool("Plier", ui.firstBar, 0, view.OnTool3Hover, thorns);
        CollisionTriggerTool tweezers = Tool("Tweezers", ui.firstBar, -150, view.OnTool4Hover, splinters);
        Arm("TweezerAnim", tweezers.transform, new[] { "0idle", "1pinch" }, 0.5f);
        CollisionTriggerTool ointment = Tool("Ointment", ui.firstBar, -300, view.OnTool5Hover, rash);
        Arm("Tube", ointment.transform, new[] { "0idle", "1ready", "2squeeze", "3done" });
        view.tools = new[] { mask, soap, plier, tweezers, ointment }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        view.tools[0].touchEnable = true;
        // The shower comes in where the soap was.
        CollisionTriggerTool shower = Tool("Shower", ui.transform, 150, view.OnTool1ShowerHover, foams);
        ((RectTransform)shower.transform).anchoredPosition = new Vector2(85, 150);
        shower.hoverSound = "Sounds/LV3/shower";
        Foam(shower);
        view.tool1Shower = (RectTransform)shower.transform;
        shower.gameObject.SetActive(false);

        view.plate = Add<TweezerPlate>(UI("Plate", canvas.transform));
        ((RectTransform)view.plate.transform).anchoredPosition = new Vector2(0, -700);
        view.plate.showPosition = new Vector2(0, -420);
        view.plate.pieces = UI("Pieces", view.plate.transform).transform;
        for (int i = 0; i < 2; i++)
        {
            Rect("Piece" + (i + 1), view.plate.pieces, i * 40 - 20, 0).gameObject.SetActive(false);
        }
        view.plate.gameObject.SetActive(false);
        view.imageTweezer = Rect("ImageTweezer", canvas.transform, 0, -300, typeof(Image));
        view.imageTweezer.gameObject.SetActive(false);

        MessageView phone = Add<MessageView>(UI("Phone", canvas.transform));
        view.messageView = phone;
        phone.messageCsv = Text("Dialogue/MessageView");
        RectTransform content = Rect("Content", Rect("Mask", phone.transform, 0, 0, typeof(Image), typeof(UITouchScale)), 0, 0);
        content.sizeDelta = new Vector2(500, 250);
        phone.handClickTip = Rect("HandClickTip", phone.transform, 0, 0, typeof(Image));
        phone.handClickTip.gameObject.SetActive(false);
        phone.gameObject.SetActive(false);
    }

    // PresentPopup and StarAnimImage, which every level opens, are built once elsewhere.
    public static void Prefabs()
    {
        foreach (string name in new[] { "MessageSend", "MessageRecieve" })
        {
            GameObject box = Prefab(name, typeof(RectTransform), typeof(NewMessageBox));
            UI("HeadIcon", box.transform, typeof(Image));
            UI("Text", UI("TextBG", box.transform, typeof(Image)).transform, typeof(Text));
        }
    }
}
