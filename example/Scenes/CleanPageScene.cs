/*
 * Build puts together level 3's page. Mia's armature has six named slots that hold the foam,
 * splinter, rash and ointment targets. Face and thorn boxes sit beside it. Two stories share one
 * bottom text and one pair of head icons. A left bar holds five tools, and a shower tool takes
 * over the soap's foams. A hidden phone message view rounds out the page. Prefabs builds the send
 * and receive message bubbles, each with a head icon and text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host;

// Level 3. The canvas is scaled 0.01, so UI positions are pixels and the game view is in world units.
// The targets of one tool stand in one column, so a drag from the left bar crosses none of the others.
static class CleanPageScene
{
    /// <summary>
    /// Returns "anim0" up to "anim{count-1}". Anims(3) gives anim0, anim1 and anim2.
    /// </summary>
    static string[] Anims(int count)
    {
        return Enumerable.Range(0, count).Select(i => "anim" + i).ToArray();
    }

    public static void Build()
    {
        CleanPageManager page = LevelPage<CleanPageManager>();
        Transform canvas = page.transform;

        GameObject viewObject = Obj("GameView");
        viewObject.SetActive(false);
        CleanGameViewController view = Add<CleanGameViewController>(viewObject);
        page.gameViewController = view;
        view.container = Obj("Container", viewObject.transform).transform;
        // The six extra names become slots in this order. GetChild(0) to GetChild(5) below rely on
        // it: indices 0 and 1 are the foams, 2 and 3 the splinters, 4 the rash and 5 the ointment.
        view.mainArmature = Arm("Mia", view.container, new[] { "0mask", "1clean" }, 1f,
            "Foam1", "Foam2", "Splinter1", "Splinter2", "Rash", "Ointment");
        view.mainArmature.gameObject.SetActive(false);
        Transform slots = view.mainArmature.transform.Find("slots");
        BoxCollider2D face = Box("Face", view.container, 0, 0.6f, 2);
        // The colliders go on the foam slots themselves, so they are moved into place rather than
        // created at a position.
        BoxCollider2D[] foams = { Add<BoxCollider2D>(slots.GetChild(0).gameObject), Add<BoxCollider2D>(slots.GetChild(1).gameObject) };
        foams[0].transform.localPosition = new Vector3(-0.6f, 1.2f, 0);
        foams[1].transform.localPosition = new Vector3(-0.6f, 0, 0);
        foreach (BoxCollider2D foam in foams)
        {
            // Foam boxes are 0.6 units square, the same size as the thorn, splinter and rash
            // boxes.
            foam.size = Vector2.one * 0.6f;
        }
        // The plier twists a thorn's first child; HandleTarget shows and hides its Arrow.
        BoxCollider2D[] thorns = { Box("Thorn1", view.container, 0.6f, 1.2f, 0.6f), Box("Thorn2", view.container, 0.6f, 0, 0.6f) };
        foreach (BoxCollider2D thorn in thorns)
        {
            Add<HandleTarget3>(thorn.gameObject);
            // Thorn is created before Arrow, so it is the thorn's first child. That order is what
            // the plier relies on.
            Obj("Thorn", thorn.transform);
            Add<HandleTarget>(thorn.gameObject).arrow = Obj("Arrow", thorn.transform);
        }
        // The splinter boxes are parented to slots 2 and 3, so they follow those slots.
        BoxCollider2D[] splinters = { Box("Piece", slots.GetChild(2), 1.6f, 1.2f, 0.6f), Box("Piece", slots.GetChild(3), 1.6f, 0, 0.6f) };
        BoxCollider2D rash = Box("Spot", slots.GetChild(4), -1.6f, 0.6f, 0.6f);
        view.ointmentParent = slots.GetChild(5);
        // Inactive template that Foam() hands to every FoamCleanTool as its foamPrefab.
        GameObject foamTemplate = Obj("Foam", view.container);
        foamTemplate.SetActive(false);
        Transform foamContainer = Obj("Foams", view.container).transform;

        BottomText bottom = Bottom(canvas);
        Sprite[] heads = { Resources.Load<Sprite>("Head/mia"), Resources.Load<Sprite>("Head/eric") };

        Level3Story story = Child<Level3Story>("Story", viewObject.transform);
        view.story = story;
        story.bottomText = bottom;
        story.dialogueCsv = Text("Dialogue/Level3Story");
        story.headIcons = heads;
        story.mainArmature = Arm("StoryMia", story.transform, new[] { "45_1", "45_2" }, 2f);
        // The finish story and the view share the same Mia armature.
        story.mainArmature2 = view.mainArmature;
        story.mainArmature3 = Arm("StoryBed", story.transform, Anims(1));
        Btn("SkipBtn", canvas, story.SkipAll);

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
        // HappyMia (mainArmature3) is the only finish armature left active.
        foreach (Bone2D.Armature arm in new[] { finish.mainArmature, finish.mainArmature2, finish.upPhone })
        {
            arm.gameObject.SetActive(false);
        }

        // The bars are anchored at the screen's left edge.
        CleanUIController ui = Add<CleanUIController>(UI("Bars", canvas));
        page.uiController = ui;
        ui.transform.localPosition = new Vector3(-960, 0, 0);
        TopButtons(ui);
        ui.handTip = HandTip(ui.transform);
        ui.secondBar = SecondBar(ui.transform);
        // The close button starts hidden and is handed to Toggles along with the cream icons.
        GameObject close = Btn("CloseBtn", ui.secondBar, ui.HideSecondBar).gameObject;
        close.SetActive(false);
        view.ointmentIcons = Toggles("OintmentIcons", ui.transform, view.ChangeOintment, close, "Cream1", "Cream2", "Cream3");
        ui.SecondIcons = new[] { view.ointmentIcons };

        ui.firstBar = FirstBar(ui.transform);
        SelfBtn("Progress", ui.transform, ui.ShowProgressPopup);
        // Gives a tool a FoamCleanTool that shares one template and one container. Both soap and
        // shower use it.
        FoamCleanTool Foam(CollisionTriggerTool tool)
        {
            FoamCleanTool foam = Add<FoamCleanTool>(tool.gameObject);
            foam.foamPrefab = foamTemplate;
            foam.foamContainer = foamContainer;
            return foam;
        }
        // Bar tools are spaced 150 px apart, from y 300 down to -300.
        CollisionTriggerTool mask = Tool("Mask", ui.firstBar, 0, 300, view.OnTool1Hover, face);
        Arm("MaskAnim", mask.transform, new[] { "0mask" });
        // Soap has no hover handler. Its completion comes only from onAllFoamed, which calls
        // OnSoapToolComplete.
        CollisionTriggerTool soap = Tool("Soap", ui.firstBar, 0, 150, null, foams);
        On(Foam(soap).onAllFoamed, view.OnSoapToolComplete);
        CollisionTriggerTool plier = Tool("Plier", ui.firstBar, 0, 0, view.OnTool3Hover, thorns);
        CollisionTriggerTool tweezers = Tool("Tweezers", ui.firstBar, 0, -150, view.OnTool4Hover, splinters);
        Arm("TweezerAnim", tweezers.transform, new[] { "0idle", "1pinch" }, 0.5f);
        CollisionTriggerTool ointment = Tool("Ointment", ui.firstBar, 0, -300, view.OnTool5Hover, rash);
        Arm("Tube", ointment.transform, new[] { "0idle", "1ready", "2squeeze", "3done" });
        // Only these five get a UIToolCompleteCheck. Index 0, the mask, starts touchable.
        view.tools = new[] { mask, soap, plier, tweezers, ointment }.Select(t => Add<UIToolCompleteCheck>(t.gameObject)).ToArray();
        view.tools[0].touchEnable = true;
        // The shower comes in where the soap was.
        CollisionTriggerTool shower = Tool("Shower", ui.transform, 85, 150, view.OnTool1ShowerHover, foams);
        shower.hoverSound = "Sounds/LV3/shower";
        Foam(shower);
        view.tool1Shower = (RectTransform)shower.transform;
        shower.gameObject.SetActive(false);

        view.plate = Plate(canvas, 2);
        view.imageTweezer = Rect("ImageTweezer", canvas, 0, -300);
        view.imageTweezer.gameObject.SetActive(false);

        MessageView phone = Add<MessageView>(UI("Phone", canvas));
        view.messageView = phone;
        phone.messageCsv = Text("Dialogue/MessageView");
        // The Content rect sits inside a Mask rect that also carries Image and UITouchScale, and
        // it is sized 500 by 250.
        RectTransform content = Rect("Content", Rect("Mask", phone.transform, 0, 0, typeof(Image), typeof(UITouchScale)), 0, 0);
        content.sizeDelta = new Vector2(500, 250);
        phone.handClickTip = Rect("HandClickTip", phone.transform, 0, 0);
        phone.handClickTip.gameObject.SetActive(false);
        phone.gameObject.SetActive(false);
    }

    public static void Prefabs()
    {
        foreach (string name in new[] { "MessageSend", "MessageRecieve" })
        {
            // Each bubble nests its Text under TextBG, next to the HeadIcon image.
            GameObject box = Prefab(name, typeof(RectTransform), typeof(NewMessageBox));
            UI("HeadIcon", box.transform, typeof(Image));
            UI("Text", UI("TextBG", box.transform).transform, typeof(Text));
        }
    }
}
